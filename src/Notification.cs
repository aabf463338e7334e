/*
 * Holds references to a notification's icon image and TextMeshPro message text.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Notification : MonoBehaviour
{
    public Image notificationIconUI;
    public TextMeshProUGUI notificationMessageUI;


}
