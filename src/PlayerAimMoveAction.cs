/*
 * Player movement while aiming: on each physics step, the raw input axes become an impulse scaled
 * by aimMoveSpeed, and the animator's Move/LastMove values are updated. The handler is added to
 * MonoManager's fixed update on start and removed in OnStop. The action never ends itself, so it
 * runs until the graph stops it.
 */
using UnityEngine;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using ParadoxNotion.Services;

[Category("✫ IXLANO")]
public class PlayerAimMoveAction : ActionTask
{
    public BBParameter<Character> character;
    
    protected override void OnExecute()
    {
        MonoManager.current.onFixedUpdate += OnFixedUpdate;
    }

    protected override void OnStop()
    {
        MonoManager.current.onFixedUpdate -= OnFixedUpdate;
    }

    void OnFixedUpdate()
    {
        Movement();
    }
    void Movement()
    {
        // Normalizing keeps diagonal input as fast as straight input. With no input, Unity's
        // Normalize returns zero, so no force is added.
        Vector3 velocity = Vector3.Normalize(new Vector3(character.value.player.GetAxisRaw("Horizontal"), character.value.player.GetAxisRaw("Vertical"))) * character.value.movementSystem.aimMoveSpeed;
        character.value.movementSystem.myRigidbody2D.AddForce(velocity, ForceMode2D.Impulse);
        // The animator gets the input-based velocity, not the rigidbody velocity.
        UpdateAnimator(velocity);
    }
    void UpdateAnimator(Vector3 velocity)
    {
        velocity = Vector3.Normalize(velocity);
        // The previous non-zero Move values are kept as LastMove before being overwritten, so the idle pose
        // faces the last direction.
        float prevMoveX = character.value.animationSystem.myAnimator.GetFloat("MoveX");
        float prevMoveY = character.value.animationSystem.myAnimator.GetFloat("MoveY");
        // Skipping zero values means releasing the stick leaves LastMove on the last real
        // direction instead of resetting it.
        if (prevMoveX != 0f || prevMoveY != 0f)
        {
            character.value.animationSystem.SetFloat("LastMoveX", prevMoveX);
            character.value.animationSystem.SetFloat("LastMoveY", prevMoveY);
        }
        character.value.animationSystem.SetFloat("MoveX", velocity.x);
        character.value.animationSystem.SetFloat("MoveY", velocity.y);
    }
}
