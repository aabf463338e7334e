/*
 * Holds the text, slider, price and image references for an unlockable's information panel.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class InfoPanel : MonoBehaviour
{
    public TextMeshProUGUI unlockableName;
    public TextMeshProUGUI unlockableDescription;
    public Slider unlockableSlider;
    public TextMeshProUGUI unlockablePriceText;
    public Image unlockableImage;
}
