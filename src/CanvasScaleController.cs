/*
 * Switches the canvas's CanvasScaler to constant pixel size and sets its scale factor to the main
 * camera's PixelPerfectCamera pixel ratio, so a ratio of 3 draws each UI pixel as 3 screen pixels.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;

[RequireComponent(typeof(Canvas))]
public class CanvasScaleController : MonoBehaviour
{
    CanvasScaler canvasScaler;
    
    private void Start()
    {
        ScaleCanvasCorrectly();
    }

    private void ScaleCanvasCorrectly()
    {
        StartCoroutine(ScaleCanvasCorrectlyRoutine());
    }

    IEnumerator ScaleCanvasCorrectlyRoutine()
    {
        // Waits one frame so the ratio is read after the first frame's Start calls.
        yield return null;

        canvasScaler = GetComponent<CanvasScaler>();

        canvasScaler.uiScaleMode = CanvasScaler.ScaleMode.ConstantPixelSize;
        canvasScaler.scaleFactor = Camera.main.GetComponent<PixelPerfectCamera>().pixelRatio;
    }
}
