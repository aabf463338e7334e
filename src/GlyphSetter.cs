/*
 * Shows the input glyph sprite for one named action on this object's Image each time the object is
 * enabled. It takes the player's last active controller, falling back to the first joystick and
 * then the keyboard. It then finds the first mapped element bound to the action and looks up its
 * sprite in the input glyph map held in the GameController config.
 */
using System.Linq;
using Rewired.Integration.UnityUI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GlyphSetter : MonoBehaviour
{
    TextMeshProUGUI text;
    Image image;

    public string actionName;

    private void Awake()
    {
        image = GetComponent<Image>();
    }

    /// <summary>
    /// Runs on every enable, so showing the object again refreshes the glyph after the player
    /// switches device.
    /// </summary>
    private void OnEnable()
    {
        // GLYPH MANAGEMENT

        if (image == null || string.IsNullOrEmpty(actionName)) return; // Nothing to do

        // Set glyph
        Rewired.Player player = Rewired.ReInput.players.GetPlayer(0);
        Rewired.Controller controller = player.controllers.GetLastActiveController();

        var actionID = Rewired.ReInput.mapping.GetAction(actionName);

        // If no controller has been used yet, a connected joystick is preferred over the keyboard.
        if (controller == null)
        {
            if (player.controllers.joystickCount > 0)
            {
                controller = player.controllers.Joysticks[0];
            }
            else
            {
                controller = player.controllers.Keyboard;
            }
        }

        // Mouse and other controller types match no case and leave the sprite unchanged.
        switch (controller.type)
        {
            case Rewired.ControllerType.Joystick:
                // The device entry is matched against the joystick's hardware type GUID in string
                // form. An unlisted controller leaves the current sprite in place.
                var inputDevice = Singleton<GameController>.Instance.config.inputGlyphs.inputDevices
                    .Where(currentInputDevice => currentInputDevice.guid == (controller as Rewired.Joystick).hardwareTypeGuid.ToString())
                    .FirstOrDefault();

                if(inputDevice == null)
                {
                    return;
                }

                var elementMap = player.controllers.maps.GetFirstElementMapWithAction(Rewired.ControllerType.Joystick, actionID.id, true);

                if(elementMap == null)
                {
                    return;
                }

                // The element identifier id must be a key in the device's dictionary, or the
                // lookup throws.
                image.sprite = inputDevice.spriteByElementIdentifier[elementMap.elementIdentifierId];

                break;
            case Rewired.ControllerType.Keyboard:

                // An entry named Keyboard must exist even though the sprite itself comes from
                // spriteByKeyboardKey.
                var keyboardDevice = Singleton<GameController>.Instance.config.inputGlyphs.inputDevices
                        .Where(currentInputDevice => currentInputDevice.deviceName == "Keyboard")
                        .FirstOrDefault();

                if (keyboardDevice == null)
                {
                    return;
                }

                var keyboardMap = player.controllers.maps.GetFirstElementMapWithAction(Rewired.ControllerType.Keyboard, actionID.id, true);

                if (keyboardMap == null)
                {
                    return;
                }

                // Keys are element identifier names. An unknown name keeps the previous sprite.
                if(Singleton<GameController>.Instance.config.inputGlyphs.spriteByKeyboardKey.ContainsKey(keyboardMap.elementIdentifierName))
                {
                    image.sprite = Singleton<GameController>.Instance.config.inputGlyphs.spriteByKeyboardKey[keyboardMap.elementIdentifierName];
                }

                break;
        }
    }
}
