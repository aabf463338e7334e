/*
 * Holds inspector settings for a popup object: an always-disabled flag, a key trigger, and a tag
 * trigger (default Player) whose tag field is editable only while isTriggeredByTag is on.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public class PopupSystem : MonoBehaviour
{
    public bool alwaysDisabled;
    public bool isTriggeredByKey;

    public bool isTriggeredByTag = true;
    [EnableIf("isTriggeredByTag")]
    public string triggerTag = "Player";

    public GameObject popupObject;
}
