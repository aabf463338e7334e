// Stand-in for UnityEngine.Input (Unity engine, legacy input): buttons and keys read the state that the
// start feeds (Headless/InputState.cs).
using UnityEngine.Headless;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Space = 32,
        Alpha0 = 48,
        Alpha9 = 57
    }

    public static class Input
    {
        public static bool GetButtonDown(string buttonName)
        {
            return InputState.GetButtonDown(buttonName);
        }

        public static bool GetKey(KeyCode key)
        {
            return InputState.GetButton(key.ToString());
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return InputState.GetButtonDown(key.ToString());
        }

        public static void ResetInputAxes()
        {
            InputState.ResetAll();
        }
    }
}
