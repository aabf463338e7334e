/*
 * Holds the image and text references for one earned item display.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class EarnedItem : MonoBehaviour
{
    public Image image;
    public TextMeshProUGUI text;
}
