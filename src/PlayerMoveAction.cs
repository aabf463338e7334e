/*
 * Moves a player from raw axis input on every physics step while the action is running, and feeds
 * the same input into the animator's move parameters.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using ParadoxNotion.Services;
using UnityEngine;

[Category("✫ IXLANO")]
public class PlayerMoveAction : ActionTask{
    public BBParameter<Character> character;

    protected override void OnUpdate(){
    }

    protected override void OnExecute(){
        // The handler hooks into MonoManager's fixed update so the force is applied in step with
        // physics rather than per frame. OnStop removes it, so the subscription lasts exactly as
        // long as the action.
        MonoManager.current.onFixedUpdate += OnFixedUpdate;
    }

    protected override void OnStop(){
        MonoManager.current.onFixedUpdate -= OnFixedUpdate;
    }

    private void OnFixedUpdate(){
        Movement();
    }

    private void Movement(){
        // The input is normalized, so diagonals are no faster: (1,1) becomes about (0.707,0.707)
        // times MoveSpeed. No input normalizes to zero and adds no force.
        Vector3 inputVelocity = Vector3.Normalize(new Vector3(character.value.player.GetAxisRaw("Horizontal"), character.value.player.GetAxisRaw("Vertical"))) * character.value.movementSystem.MoveSpeed;

        character.value.movementSystem.myRigidbody2D.AddForce(inputVelocity, ForceMode2D.Impulse);
        UpdateAnimator(new Vector3(character.value.player.GetAxisRaw("Horizontal"), character.value.player.GetAxisRaw("Vertical")));
    }

    private void UpdateAnimator(Vector3 velocity){
        // The current MoveX/MoveY are copied into LastMoveX/LastMoveY before being overwritten, so
        // the Last values always hold the previous physics step's direction.
        character.value.animationSystem.SetFloat("LastMoveX", character.value.animationSystem.myAnimator.GetFloat("MoveX"));
        character.value.animationSystem.SetFloat("LastMoveY", character.value.animationSystem.myAnimator.GetFloat("MoveY"));
        character.value.animationSystem.SetFloat("MoveX", velocity.normalized.x);
        character.value.animationSystem.SetFloat("MoveY", velocity.normalized.y);
    }
}
