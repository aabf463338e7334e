// Stand-in for UnityEngine.Debug (Unity engine): the log goes to standard output; lines drawn for the
// editor's scene view have nothing to draw on.
using System;
using UnityEngine.Headless;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Engine.WriteLog(message?.ToString() ?? "Null");
        }

        public static void LogWarning(object message)
        {
            Engine.WriteLog("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Engine.WriteLog("Error: " + message);
        }

        public static void LogException(Exception exception)
        {
            Engine.Exceptions.Add(exception);
            Engine.WriteLog("Exception: " + exception);
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color)
        {
        }
    }
}
