/*
 * Knocks characters away from the trap's centre whenever its PerceptionSensor reports a valid
 * collision, and fires a "Bump" animation trigger when an Animator is present.
 */
using UnityEngine;
using BayatGames.SaveGamePro;

public class BumperTrap : MonoBehaviour
{
    private PerceptionSensor myPerceptionSensor;
    private Animator myAnimator;
    
    private float m_knockbackPower = 40; // Normally should be times 50

    public float KnockbackPower { get => m_knockbackPower * Weapon.KNOCKBACK_MULTIPLIER; set => m_knockbackPower = value; }

    private void Awake()
    {
        myPerceptionSensor = GetComponent<PerceptionSensor>();
        myAnimator = GetComponent<Animator>();

        if (myPerceptionSensor != null)
        {
            // Without a PerceptionSensor the handler is never subscribed, and the trap does
            // nothing by itself.
            myPerceptionSensor.collidedWithValidTargetEvent += KnockBackTargets;
        }
    }

    public void KnockBackTargets(GameObject target)
    {
        Character character = target.GetComponent<Character>();
        if (character == null || character.movementSystem == null)
            return;
        
        character.movementSystem.isUnderKnockbackEffect = true;
        character.movementSystem.knockbackPower = KnockbackPower;
        // The direction points from the trap to the character, so the push always goes outward. If
        // both positions match, normalized yields a zero vector.
        character.movementSystem.knockDirection = (character.transform.position - transform.position).normalized;
        character.movementSystem.HandleKnockback();

        if (myAnimator != null)
        {
            myAnimator.SetTrigger("Bump");
        }
    }
}
