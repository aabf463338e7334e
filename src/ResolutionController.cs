/*
 * Holds a scale factor of 1 and a 368 by 208 base size, and Awake runs the canvas scale step after
 * the singleton setup.
 */
using UnityEngine;

public class ResolutionController : Singleton<ResolutionController>
{
    public float scaleFactor = 1;
    private int baseWidth = 368;
    private int baseHeight = 208;
    public override void Awake()
    {
        base.Awake();
        AssignTheBestCanvasScaleFactor();
    }

    void AssignTheBestCanvasScaleFactor()
    {
    }
}
