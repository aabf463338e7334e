/*
 * Flings anything with a Rigidbody2D that enters its trigger, in a fixed or randomly chosen
 * direction. On entry it switches the PointEffector2D off and waits a frame. It then applies
 * knockback through the target's movement system, or as a physics impulse if the target has none.
 * After 0.25 seconds it switches the effector back on. Every entry starts its own coroutine, so
 * the first one to finish its wait re-enables the effector.
 */
using System.Collections;
using UnityEngine;

public class BlackHoleTrap : MonoBehaviour
{
    public PointEffector2D pointEffector2D;
    public Direction shootingDirection;
    public bool randomDirection;

    private Vector2 shootingDirectionInVector;
    private float m_knockbackPower = 40; // Normally should be times 50

    /// <summary>
    /// The setter stores the raw value and the getter multiplies it, so setting 40 reads back as 40
    /// times Weapon.KNOCKBACK_MULTIPLIER.
    /// </summary>
    public float KnockbackPower { get => m_knockbackPower * Weapon.KNOCKBACK_MULTIPLIER; set => m_knockbackPower = value; }

    private void Awake()
    {
        if (randomDirection)
        {
            System.Array directionArray = System.Enum.GetValues(typeof(Direction));
            // Random.Range with int arguments excludes the upper bound, so each Direction value
            // has an equal chance.
            shootingDirection = (Direction)directionArray.GetValue(Random.Range(0, directionArray.Length));
        }
        shootingDirectionInVector = Utility.GetVectorDirection(shootingDirection);
    }

    private void ShootInDirection(GameObject target)
    {
        Rigidbody2D targetRigidbody2D = target.GetComponent<Rigidbody2D>();
        if (targetRigidbody2D == null)
            return;
        pointEffector2D.enabled = false;
        StartCoroutine(ShootInDirectionRoutine(targetRigidbody2D));
    }

    private IEnumerator ShootInDirectionRoutine(Rigidbody2D targetRigidbody2D)
    {
        yield return null; // Wait one frame for point effector disabling to account.
        // The rigidbody may be destroyed during the one-frame wait; Unity's null check catches
        // that case and ends the routine.
        if (targetRigidbody2D == null)
            yield break;
        Character targetCharacter = targetRigidbody2D.GetComponent<Character>();
        if (targetCharacter != null)
        {
            targetCharacter.movementSystem.isUnderKnockbackEffect = true;
            targetCharacter.movementSystem.knockbackPower = KnockbackPower;
            targetCharacter.movementSystem.knockDirection = shootingDirectionInVector.normalized;
            targetCharacter.movementSystem.HandleKnockback();
        }
        else
        {
            targetRigidbody2D.AddForce(shootingDirectionInVector * KnockbackPower, ForceMode2D.Impulse);
        }

        yield return new WaitForSeconds(.25f);
        pointEffector2D.enabled = true;
    }

    private void OnTriggerEnter2D(Collider2D target)
    {
        ShootInDirection(target.gameObject);
    }

    private void OnDestroy()
    {
        StopAllCoroutines();
    }
}
