using Quamerio.Helpers;
using UnityEngine;

public class DirectionSystem : MonoBehaviour
{
    public Rigidbody2D myRigidbody2D;
    public Animator myAnimator;
    public bool rotateTowardsMovement;

    // Start is called before the first frame update
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
        if (rotateTowardsMovement)
        {
            RotateTowardsMovement();
        }
        else
        {
            RotateTowardsLastAnimationMove();
        }
    }

    private void RotateTowardsMovement()
    {
        // Skipped at zero velocity, so the sprite keeps its last facing instead of snapping to a
        // default.
        if (myRigidbody2D.velocity.x != 0 || myRigidbody2D.velocity.y != 0)
        {
            transform.up = myRigidbody2D.velocity;
        }
    }

    private void RotateTowardsLastAnimationMove()
    {
        // Reads the same animator floats the movement animation uses, so the facing matches the
        // sprite.
        Vector3 moveDir = new Vector3(myAnimator.GetFloat("MoveX"), myAnimator.GetFloat("MoveY"));

        // this is used for no input, will handle animator to say weapon looking at same dir as last direction
        if (moveDir == Vector3.zero)
        {
            moveDir = new Vector3(myAnimator.GetFloat("LastMoveX"), myAnimator.GetFloat("LastMoveY"));
        }
        // Negated, so the transform's down axis points along the move direction.
        transform.up = -moveDir;
    }

    private void FourDirectionRotationOnly()
    {
    }
}
