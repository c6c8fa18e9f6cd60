using UnityEngine;

namespace sdolib
{
    /// <summary>
    /// The game's log, written to the engine's console.
    /// </summary>
    public static class DebugerLog
    {
        public static void Log(object message)
        {
            Debug.Log(message);
        }

        public static void LogWarning(object message)
        {
            Debug.LogWarning(message);
        }

        public static void LogError(object message)
        {
            Debug.LogError(message);
        }
    }
}
