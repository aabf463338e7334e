/*
 * Caches the SpriteRenderer and Animator on the same GameObject in Awake, overwriting any values
 * assigned beforehand.
 */
using UnityEngine;

public class SpriteSystem : MonoBehaviour
{
    public SpriteRenderer mySpriteRenderer;
    public Animator myAnimator;



    private void Awake()
    {
        GetReferences();
    }

    private void GetReferences()
    {
        mySpriteRenderer = GetComponent<SpriteRenderer>();
        myAnimator = GetComponent<Animator>();
    }
}
