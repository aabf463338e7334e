/*
 * Dash for a player character: when stamina covers the cost, it spends the stamina and starts a
 * coroutine that pushes the rigidbody along the raw input direction for dashDuration. An optional
 * second coroutine spawns short-lived sprite copies behind the character. If the Dash button is
 * still held after a dash and stamina is above the cost, the coroutine pays again and chains
 * another dash before the action ends. The animator's MoveX/MoveY follow the rigidbody velocity on
 * each physics step, and LastMove keeps the previous facing.
 */
using UnityEngine;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using System.Collections;

[Category("✫ IXLANO")]
public class DashAction : ActionTask
{
    public BBParameter<Character> character;
    public BBParameter<bool> showGhosts;

    protected override void OnExecute()
    {
        // The check uses >=, so stamina exactly equal to the cost still allows a dash. With too
        // little stamina the action ends as a success without moving.
        if(character.value.staminaSystem.CurrentStamina >= character.value.movementSystem.dashStaminaCost)
        {
            Dash();
        }
        else
        {
            EndAction(true);
        }
    }

    void Dash()
    {
        // Stamina is paid once here, before any movement. A chained dash pays separately inside
        // DashRoutine.
        UseStamina(character.value.movementSystem.dashStaminaCost);
        StartCoroutine(DashRoutine());
        if(showGhosts.value == true)
        {
            StartCoroutine(SpawnGhostRoutine());
        }
    }
    
    IEnumerator DashRoutine()
    {
        float passedTime = 0;
        // The direction is read once per dash, so turning mid-dash has no effect until a chained
        // dash reads input again. Normalizing keeps diagonals as fast as straight dashes, e.g.
        // input (1,1) becomes about (0.707,0.707) before scaling by DashSpeed. With no input,
        // Unity's Normalize gives zero, so no force is applied, but the stamina is already spent
        // and the loop still runs for the full duration.
        Vector3 velocity = Vector3.Normalize(new Vector3(character.value.player.GetAxisRaw("Horizontal"), character.value.player.GetAxisRaw("Vertical"))) * character.value.movementSystem.DashSpeed;
        while(passedTime < character.value.movementSystem.dashDuration)
        {
            passedTime += Time.deltaTime;
            // An impulse is added on every physics step of the dash, not just once, so the push
            // keeps acting for the whole duration.
            character.value.movementSystem.myRigidbody2D.AddForce(velocity, ForceMode2D.Impulse);
            // The animator is fed the resulting rigidbody velocity, not the input vector, so
            // knockback or collisions show up in the facing.
            UpdateAnimator(character.value.movementSystem.myRigidbody2D.velocity);
            yield return new WaitForFixedUpdate();
        }
        if (character.value.player.GetButton("Dash"))
        {
            // This uses a strict > while OnExecute uses >=. With stamina exactly equal to the
            // cost, a first dash is allowed but a chained one is not.
            if (character.value.staminaSystem.CurrentStamina > character.value.movementSystem.dashStaminaCost)
            {
                UseStamina(character.value.movementSystem.dashStaminaCost);
                // The nested run reads the input again and repeats this hold check, so holding the
                // button keeps chaining dashes while stamina lasts.
                yield return DashRoutine();
            }
        }
        EndAction(true);
    }

    void UseStamina(float staminaAmount)
    {
        character.value.staminaSystem.LooseStamina(staminaAmount);
    }
    
    IEnumerator SpawnGhostRoutine()
    {
        // Ghosts are spread evenly over the dash, e.g. a duration of 0.3 with 3 ghosts spawns one
        // every 0.1 seconds.
        float timeBetweenGhosts = character.value.movementSystem.dashDuration / character.value.movementSystem.dashGhostsNumber;
        float opacity = 255 / character.value.movementSystem.dashGhostsNumber;
        for (int i = 0; i < character.value.movementSystem.dashGhostsNumber; i++)
        {
            GameObject ghost = new GameObject();
            ghost.name = "Player Dash Ghost";
            ghost.transform.position = character.value.transform.position;
            ghost.transform.localScale = character.value.transform.localScale;
            // The sprite is copied at spawn time, so each ghost freezes the animation frame shown
            // at that moment.
            ghost.AddComponent<SpriteRenderer>().sprite = character.value.GetComponent<SpriteRenderer>().sprite;
            Color ghostColor = ghost.GetComponent<SpriteRenderer>().color;
            ghostColor.a = 30 / opacity;
            ghost.GetComponent<SpriteRenderer>().color = ghostColor;
            ghost.GetComponent<SpriteRenderer>().sortingLayerName = character.value.GetComponent<SpriteRenderer>().sortingLayerName;
            // Moving upward or standing still draws the ghost one sorting order above the
            // character; moving downward draws it one below.
            if (character.value.movementSystem.myRigidbody2D.velocity.y >= 0)
            {
                ghost.GetComponent<SpriteRenderer>().sortingOrder = character.value.GetComponent<SpriteRenderer>().sortingOrder + 1;
            }
            else
            {
                ghost.GetComponent<SpriteRenderer>().sortingOrder = character.value.GetComponent<SpriteRenderer>().sortingOrder - 1;
            }
            // Each ghost removes itself 0.15 seconds after it is created, whatever the spacing
            // between ghosts.
            Object.Destroy(ghost, .15f);
            yield return new WaitForSeconds(timeBetweenGhosts);
        }
    }

    /// <summary>
    /// The old non-zero MoveX and MoveY are copied into LastMove before being overwritten, so this
    /// order must stay.
    /// </summary>
    void UpdateAnimator(Vector3 velocity)
    {
        velocity = Vector3.Normalize(velocity);
        float prevMoveX = character.value.animationSystem.myAnimator.GetFloat("MoveX");
        float prevMoveY = character.value.animationSystem.myAnimator.GetFloat("MoveY");
        if (prevMoveX != 0f || prevMoveY != 0f)
        {
            character.value.animationSystem.SetFloat("LastMoveX", prevMoveX);
            character.value.animationSystem.SetFloat("LastMoveY", prevMoveY);
        }
        character.value.animationSystem.SetFloat("MoveX", velocity.x);
        character.value.animationSystem.SetFloat("MoveY", velocity.y);
    }
}
