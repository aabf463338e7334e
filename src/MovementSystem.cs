/*
 * Tracks a character's rigidbody velocity, mirrors the character horizontally to match its
 * direction, and applies timed knockback impulses. Each frame Update copies velocity into the
 * speed fields and, for the character named "Reynard", flips from the animator's MoveX and MoveY
 * values. All four Flip methods share the facingRight flag and negate the character transform's x
 * scale together, so the flag and the scale stay in step only if nothing else changes either.
 * Knockback reads knockDirection, knockbackPower and isUnderKnockbackEffect, which callers set
 * before HandleKnockback; a coroutine clears them after knockbackRecoveryDuration.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;
using Pathfinding;

public class MovementSystem : MonoBehaviour
{
    #region Fields
    [BoxGroup("Character")]
    public Character character;

    [BoxGroup("Movement", true, false)]
    public GameObject target;

    [BoxGroup("Movement", true, false)]
    public Rigidbody2D myRigidbody2D;

    [BoxGroup("Movement", true, false)]
    public float currentHSpeed;

    [BoxGroup("Movement", true, false)]
    public float currentVSpeed;

    [BoxGroup("Movement", true, false)]
    public bool isMovingByItsWill;
    
    [BoxGroup("Movement", true, false)]
    public List<MovementManipulationType> immuneTo;

    [BoxGroup("Movement", true, false)]
    public List<ChangeMovementSpeed> currentMovementEffects;
    #endregion

    #region Knockback
    [BoxGroup("Knockback", true, false)]
    public bool canGetKnockedback;

    [BoxGroup("Knockback", true, false)]
    public bool isUnderKnockbackEffect;

    [BoxGroup("Knockback", true, false)]
    public Vector3 knockDirection;
    
    [BoxGroup("Knockback", true, false)]
    public float knockbackPower;
    
    [BoxGroup("Knockback", true, false)]
    public float knockbackRecoveryDuration = .2f;

    [BoxGroup("Knockback", true, false)]
    public float knockedBackTime;
    #endregion

    [BoxGroup("Movement", true, false)]
    public float m_moveSpeed = 2f;

    [BoxGroup("Movement", true, false)]
    public float m_moveSpeedK = 1f;

    [BoxGroup("Movement", true, false)]
    public float aimMoveSpeed = 1f;
    
    /// <summary>
    /// The getter scales the base speed by m_moveSpeedK but the setter writes only the base, so
    /// setting 3 with m_moveSpeedK 0.5 then reading gives 1.5.
    /// </summary>
    [BoxGroup("Movement", true, false)]
    public float MoveSpeed
    {
        get { return m_moveSpeed * m_moveSpeedK; }
        set { m_moveSpeed = value; }
    }

    [BoxGroup("Movement", true, false)]
    public float m_dashSpeedK = 2.2f;
    
    /// <summary>
    /// Reads MoveSpeed × m_dashSpeedK, 2 × 1 × 2.2 = 4.4 by default; the setter replaces the
    /// multiplier, not the resulting dash speed.
    /// </summary>
    [BoxGroup("Movement", true, false)]
    public float DashSpeed { get { return MoveSpeed * m_dashSpeedK; } set { m_dashSpeedK = value; } }

    [BoxGroup("Movement", true, false)]
    public float dashDuration = 1f;
    
    [BoxGroup("Movement", true, false)]
    public int dashGhostsNumber = 3;
    
    [BoxGroup("Movement", true, false)]
    public float dashGhostsDuration = .2f;
    
    [BoxGroup("Movement", true, false)]
    public float dashStaminaCost = 2f;
    
    [BoxGroup("Movement", true, false)]
    public bool facingRight = true;

    /// <summary>
    /// Looks up this GameObject's Rigidbody2D only when none was assigned in the inspector; Update
    /// and every other method dereference it.
    /// </summary>
    public void Start()
    {
        if (myRigidbody2D == null)
        {
            myRigidbody2D = gameObject.GetComponent<Rigidbody2D>();
        }
    }

    public void Update()
    {
        currentHSpeed = myRigidbody2D.velocity.x;
        currentVSpeed = myRigidbody2D.velocity.y;

        if (character != null)
        {
            if (character.characterName.Equals("Reynard"))
            {
                // The animator's MoveX and MoveY act as the move vector, and FlipBasedOnInput's
                // 0.2 dead zone keeps small values from flipping.
                FlipBasedOnInput(new Vector3(
                    character.animationSystem.myAnimator.GetFloat("MoveX"),
                    character.animationSystem.myAnimator.GetFloat("MoveY")));
            }
        }
    }

    /// <summary>
    /// Zeroes velocity and both animator move parameters; unlike Update, this does not check
    /// character for null.
    /// </summary>
    public void StopMoving()
    {
        myRigidbody2D.velocity = Vector2.zero;
        character.animationSystem.SetFloat("MoveX", 0);
        character.animationSystem.SetFloat("MoveY", 0);
    }

    /// <summary>
    /// Flips only when horizontal speed passes 0.5 against the current facing while
    /// isMovingByItsWill is true, so motion with that flag false never turns the character.
    /// </summary>
    public void FlipBasedOnVelocity()
    {
        Vector2 rigidBodyVelocity = myRigidbody2D.velocity;

        if ((rigidBodyVelocity.x > 0.5f && !facingRight && isMovingByItsWill) ||
            (myRigidbody2D.velocity.x < -0.5f && facingRight && isMovingByItsWill))
        {
            facingRight = !facingRight;
            Vector3 theScale = character.transform.localScale;
            // Negating x scale mirrors the character transform along with all its children.
            theScale.x *= -1;
            character.transform.localScale = theScale;
        }
    }

    /// <summary>
    /// Moving right (lastPosition.x 1, currentPosition.x 2) while facing left flips to the right;
    /// equal x values never flip.
    /// </summary>
    public void FlipBasedOnLastPosition(Vector3 currentPosition, Vector3 lastPosition)
    {
        if ((lastPosition.x < currentPosition.x && !facingRight && isMovingByItsWill) ||
            (lastPosition.x > currentPosition.x && facingRight && isMovingByItsWill))
        {
            facingRight = !facingRight;
            Vector3 theScale = character.transform.localScale;
            theScale.x *= -1;
            character.transform.localScale = theScale;
        }
    }

    public void FlipBasedOnInput(Vector3 move)
    {
        if ((move.x > .2f && !facingRight && isMovingByItsWill) ||
            (move.x < -.2f && facingRight && isMovingByItsWill))
        {
            facingRight = !facingRight;
            Vector3 theScale = character.transform.localScale;
            theScale.x *= -1;
            character.transform.localScale = theScale;
        }
    }

    /// <summary>
    /// Turns toward the target: a target left of currentPosition while facing right, or right of it
    /// while facing left, causes a flip.
    /// </summary>
    public void FlipBasedOnTargetPosition(Vector3 currentPosition, Vector3 targetPosition)
    {

        if ((targetPosition.x < currentPosition.x && facingRight && isMovingByItsWill) ||
            (targetPosition.x > currentPosition.x && !facingRight && isMovingByItsWill))
        {
            facingRight = !facingRight;
            Vector3 theScale = character.transform.localScale;
            theScale.x *= -1;
            character.transform.localScale = theScale;
        }
    }

    /// <summary>
    /// Does nothing unless isUnderKnockbackEffect was already set true by the caller, knockback is
    /// allowed and a character is assigned.
    /// </summary>
    public void HandleKnockback()
    {
        if (!isUnderKnockbackEffect || !canGetKnockedback || character == null)
        {
            return;
        }

        isUnderKnockbackEffect = true;

        // Disables the AIPath component, if present, so it stops driving the character; nothing in
        // HandleKnockbackRoutine turns it back on.
        if(character.GetComponent<AIPath>() != null)
        {
            character.GetComponent<AIPath>().enabled = false;
        }

        // An impulse changes velocity at once by force divided by mass, so direction (1, 0), power
        // 5 and mass 1 add 5 units per second along x.
        myRigidbody2D.AddForce(knockDirection * knockbackPower, ForceMode2D.Impulse);
        StartCoroutine(HandleKnockbackRoutine());
    }

    /// <summary>
    /// After knockbackRecoveryDuration (0.2 s by default) clears power, direction and the flag, so
    /// the next knockback needs all three set again.
    /// </summary>
    IEnumerator HandleKnockbackRoutine()
    {
        yield return new WaitForSeconds(knockbackRecoveryDuration);

        knockbackPower = 0f;
        knockDirection = Vector3.zero;
        isUnderKnockbackEffect = false;
    }

    /// <summary>
    /// Stops any knockback routine still waiting, so it never runs against a destroyed object.
    /// </summary>
    private void OnDestroy()
    {
        StopAllCoroutines();
    }
}
