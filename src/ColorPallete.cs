/*
 * Holds a palette of colours taken from a source texture, with a parallel list of replacements.
 * ResetPallete collects the source's distinct, fully opaque colours into both lists, and GetColor
 * maps a colour to the replacement at the same index.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

[System.Serializable]
public class ColorPallete : ScriptableObject
{
    public Texture2D source;
    public Texture2D cachedTexture;

    public List<Color> pallete = new List<Color>();
    public List<Color> newPallete = new List<Color>();

    List<Color> BuildPallet(Texture2D texture)
    {
        List<Color> pixelsFromTexture = new List<Color>();
        Color[] pixels = texture.GetPixels();

        foreach (var pixel in pixels)
        {
            // Pixels with alpha below 1 are skipped, and first-seen order is kept so indices stay
            // aligned with newPallete.
            if (!pixelsFromTexture.Contains(pixel) && pixel.a == 1)
            {
                pixelsFromTexture.Add(pixel);
            }
        }

        return pixelsFromTexture;
    }

    public void ResetPallete()
    {
        pallete = BuildPallet(source);
        newPallete = new List<Color>(pallete);
    }

    public Color GetColor(Color color)
    {
        for (int i = 0; i < pallete.Count; i++)
        {
            var storedColor = pallete[i];

            if (Mathf.Approximately(color.r, storedColor.r) &&
                Mathf.Approximately(color.g, storedColor.g) &&
                Mathf.Approximately(color.b, storedColor.b) &&
                Mathf.Approximately(color.a, storedColor.a))
            {
                return newPallete[i];
            }
        }

        // Colours not found in the palette come back unchanged.
        return color;
    }
}
