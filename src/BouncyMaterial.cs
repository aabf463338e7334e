/*
 * Reflects a rigidbody off colliders on the listed layers, up to maxNumOfBounces times; the count
 * resets to zero when the object is disabled, so a pooled projectile gets its bounces back.
 */
using System.Collections.Generic;
using UnityEngine;

public class BouncyMaterial : MonoBehaviour
{
    private Rigidbody2D myRigidBody2D;
    private Collider2D myCollider2D;

    public List<int> bouncyLayers = new List<int> { 8, 9, 10, 12, 13, 14, 17, 19, 20, 21, 22, 23 };

    public bool isProjectileSpriteDrawedDiagonaly;
    public int maxNumOfBounces = 3;
    public int currentNumOfBounces = 0;
    public float accelerateKoeficient = 1f;

    private void Awake()
    {
        myRigidBody2D = GetComponent<Rigidbody2D>();
        myCollider2D = GetComponent<Collider2D>();
    }

    private void OnCollisionEnter2D(Collision2D target)
    {
        if (currentNumOfBounces >= maxNumOfBounces || !bouncyLayers.Contains(target.gameObject.layer))
        {
            return;
        }

        Bounce(target);
    }

    private void Bounce(Collision2D target)
    {
        // Only the first contact's normal is used, and the direction is normalized, so each bounce
        // sets speed to 5 × accelerateKoeficient (5 by default) whatever the incoming speed.
        Vector3 reflection = Vector3.Reflect(myRigidBody2D.velocity.normalized, target.contacts[0].normal);
        myRigidBody2D.velocity = reflection * (5f * accelerateKoeficient);
        currentNumOfBounces++;
    }

    private void OnDisable()
    {
        currentNumOfBounces = 0;
    }
}
