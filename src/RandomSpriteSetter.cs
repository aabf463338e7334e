/*
 * On Awake, gives this object's sprite renderer a sprite picked uniformly from spritePool; the int
 * form of Random.Range excludes the upper bound.
 */
using Sirenix.OdinInspector;
using System.Collections.Generic;
using UnityEngine;

public class RandomSpriteSetter : MonoBehaviour
{
    public SpriteRenderer mySpriteRenderer;
    public List<Sprite> spritePool;

    void Awake()
    {
        mySpriteRenderer = GetComponent<SpriteRenderer>();
        mySpriteRenderer.sprite = (spritePool[Random.Range(0, spritePool.Count)]);
    }
}
