/*
 * Configures a wind zone from components on the same object. Awake fetches the BoxCollider2D,
 * ParticleSystem and AreaEffector2D, and InitArea then sizes the collider to a given collider,
 * sets the effector's force and angle for one of four directions, and points the particles the
 * same way. InitArea must be called after Awake, since it uses the fetched references.
 */
using UnityEngine;

public class WindyArea : MonoBehaviour
{
    public Direction direction;
    public float windForce;
    public float windVariation;

    private BoxCollider2D myBoxCollider2D;
    private ParticleSystem myParticleSystem;
    private AreaEffector2D myAreaEffector2D;

    public WindyArea()
    {
    }

    private void Awake()
    {
        GetReferences();
    }

    private void GetReferences()
    {
        myBoxCollider2D = GetComponent<BoxCollider2D>();
        myParticleSystem = GetComponent<ParticleSystem>();
        myAreaEffector2D = GetComponent<AreaEffector2D>();
    }

    public void InitArea(Direction direction, float windForce, float windVariation, BoxCollider2D targetCollider2D)
    {
        gameObject.transform.position = myBoxCollider2D.transform.position;

        // The collider must be marked usedByEffector for the AreaEffector2D to push objects inside
        // it.
        myBoxCollider2D.usedByEffector = true;
        // Only the size is copied, not the target collider's offset or position.
        myBoxCollider2D.size = targetCollider2D.size;

        ParticleSystem.ShapeModule shapeModule = myParticleSystem.shape;
        // The particle shape takes the collider's world-space bounds size.
        shapeModule.scale = new Vector3(myBoxCollider2D.bounds.size.x, myBoxCollider2D.bounds.size.y);

        myAreaEffector2D.forceMagnitude = windForce;
        // Example: a windForce of 10 gives a force variation of 2.
        myAreaEffector2D.forceVariation = windForce / 5;

        ParticleSystem.VelocityOverLifetimeModule velocityOverLifetimeModule = myParticleSystem.velocityOverLifetime;
        ParticleSystem.ForceOverLifetimeModule forceOverLifetimeModule = myParticleSystem.forceOverLifetime;

        // A speedModifier of 2 doubles the unit velocities set in the switch below.
        velocityOverLifetimeModule.speedModifier = 2;

        float shapeX = myBoxCollider2D.bounds.size.x;
        float shapeY = myBoxCollider2D.bounds.size.y;

        // Each case sets the effector angle in degrees from +x, a unit particle velocity along the
        // wind and a particle force of 0.5 along the same axis; a value other than U, R, D or L
        // leaves the angle and both particle modules unchanged.
        switch (direction)
        {
            case (Direction.U):
                myAreaEffector2D.forceAngle = 90;

                velocityOverLifetimeModule.x = 0;
                velocityOverLifetimeModule.y = 1;

                forceOverLifetimeModule.x = 0;
                forceOverLifetimeModule.y = 0.5f;
                break;

            case (Direction.R):
                myAreaEffector2D.forceAngle = 0;

                velocityOverLifetimeModule.x = 1;
                velocityOverLifetimeModule.y = 0;

                forceOverLifetimeModule.x = 0.5f;
                forceOverLifetimeModule.y = 0;
                break;

            case (Direction.D):
                myAreaEffector2D.forceAngle = -90;

                velocityOverLifetimeModule.x = 0;
                velocityOverLifetimeModule.y = -1;

                forceOverLifetimeModule.x = 0;
                forceOverLifetimeModule.y = -0.5f;
                break;

            case (Direction.L):
                myAreaEffector2D.forceAngle = 180;

                velocityOverLifetimeModule.x = -1;
                velocityOverLifetimeModule.y = 0;

                forceOverLifetimeModule.x = -0.5f;
                forceOverLifetimeModule.y = 0;
                break;
        }
    }
}
