using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

/// <summary>
/// Container for list of supported input devices (controllers)
/// </summary>
[CreateAssetMenu(menuName = "Input Glyph Map")]
public class InputDeviceGlyphMapSO : SerializedScriptableObject
{
    /// <summary>
    /// Joysticks are looked up by guid. The keyboard is looked up by deviceName "Keyboard".
    /// </summary>
    public List<InputDevice> inputDevices = default;

    /// <summary>
    /// Keyed by Rewired element identifier name.
    /// </summary>
    public Dictionary<string, Sprite> spriteByKeyboardKey = new Dictionary<string, Sprite>();
}

/// <summary>
/// Container of mapping for input glyph/controller
/// </summary>
public class InputDevice
{
    public string deviceName;
    public string guid;
    /// <summary>
    /// Keyed by Rewired element identifier id.
    /// </summary>
    public Dictionary<int, Sprite> spriteByElementIdentifier;
}
