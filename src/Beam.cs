/*
 * Stretches the beam's middle collider and particle emission shape along local x so they reach the
 * end piece, recomputed each time the component is enabled or UpdateColliderLength is called.
 */
using UnityEngine;

public class Beam : MonoBehaviour
{
    public GameObject beamStart;
    public GameObject beamMiddle;
    public GameObject beamEnd;

    public BoxCollider2D beamMiddleCollider2D;
    public ParticleSystem particleSystem;

    private void Awake()
    {
        beamMiddleCollider2D = beamMiddle.GetComponent<BoxCollider2D>();
    }

    private void OnEnable()
    {
        // Awake runs before OnEnable, so the collider has already been fetched when this sizes it.
        UpdateColliderLength();
    }

    private void Update()
    {
    }

    public void UpdateColliderLength()
    {
        if (beamStart == null ||
            beamMiddle == null ||
            beamEnd == null ||
            beamMiddleCollider2D == null)
        {
            return;
        }

        float length = beamEnd.transform.localPosition.x - beamStart.transform.localPosition.x;
        // Example: beamEnd at local x 6 gives a middle length of 5, so the collider becomes 5 by 1
        // with offset 2.5, centring it half way along that span.
        float middleLength = beamEnd.transform.localPosition.x - 1;

        beamMiddleCollider2D.size = new Vector2(middleLength, 1);
        beamMiddleCollider2D.offset = new Vector2(middleLength / 2, 0);

        ParticleSystem.ShapeModule particleShape = particleSystem.shape;
        particleShape.scale = new Vector2(middleLength, 1);
        particleShape.position = new Vector2(middleLength / 2, 0);
    }
}
