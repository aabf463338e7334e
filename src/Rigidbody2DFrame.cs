using UnityEngine;

/// <summary>
/// Plain data holder for a set of Rigidbody2D settings, not a component.
/// </summary>
public class RigidBody2DFrame
{
    public float mass;
    public float linearDrag;
    public float angularDrag;
    public float gravityScale;
}
