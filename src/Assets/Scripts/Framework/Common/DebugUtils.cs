/*
 * These are thin wrappers over Unity's Debug logging. The debugType argument takes no part in the
 * calls, so every message goes out unfiltered.
 */
namespace Framework.Common
{
    public static class DebugUtils
    {
        public static void Log(string message, DebugType debugType = DebugType.Default)
        {
            UnityEngine.Debug.Log(message);
        }

        public static void LogWarning(string message, DebugType debugType = DebugType.Default)
        {
            UnityEngine.Debug.LogWarning(message);
        }

        public static void LogError(string message)
        {
            UnityEngine.Debug.LogError(message);
        }
    }
}
