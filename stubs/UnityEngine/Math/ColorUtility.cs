// Stand-in for UnityEngine.ColorUtility (Unity engine), written from what src/ calls.
using System;

namespace UnityEngine
{
    public static class ColorUtility
    {
        // "RRGGBBAA" in upper-case hex, each channel clamped to [0, 1] and rounded to a byte as Color32 does.
        public static string ToHtmlStringRGBA(Color color)
        {
            return ToByte(color.r).ToString("X2") + ToByte(color.g).ToString("X2") + ToByte(color.b).ToString("X2") + ToByte(color.a).ToString("X2");
        }

        private static byte ToByte(float channel)
        {
            return (byte)Math.Round(Mathf.Clamp01(channel) * 255f);
        }
    }
}
