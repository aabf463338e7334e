/*
 * Puts a random entry of hints into hintText, skipping when either is unset or hints is empty.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class HintSystem : MonoBehaviour
{
    public TextMeshProUGUI hintText;
    public List<string> hints;
    public void ShowRandomHint()
    {
        if (hintText != null && hints != null && hints.Count > 0)
        {
            // The integer overload excludes the upper bound.
            int random = Random.Range(0, hints.Count);
            hintText.text = hints[random];
        }
    }
}
