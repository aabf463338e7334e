using UnityEngine;

/// <summary>
/// Each belt stores its own speed and one of four directions: U, R, D or L.
/// </summary>
public class ConveyorBelt : MonoBehaviour
{
    public float speed; // a float for the speed of the belt
    public Direction conveyorDirection; // direction of the belt

    void FixedUpdate()
    {
         switch (conveyorDirection)
        {
            case Direction.U:
                break;
            case Direction.R:
                break;
            case Direction.D:
                break;
            case Direction.L:
                break;
        }
    }

    void OnTriggerStay2D(Collider2D target)
    {
    }
}
