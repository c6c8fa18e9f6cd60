// Stand-in for the Unity engine: Debug, printing one console line per call.
using System;
using System.Globalization;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's Debug logging by writing each message as one console line, prefixed by its
    /// type, and passing it on to Application's log event; plain messages are formatted with the
    /// invariant culture.
    /// </summary>
    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4,
    }

    public static class Debug
    {
        /// <summary>This stands in for a release player.</summary>
        public static bool isDebugBuild { get { return false; } }

        static string Text(object message)
        {
            if (message == null) return "Null";
            if (message is IFormattable f) return f.ToString(null, CultureInfo.InvariantCulture);
            return message.ToString();
        }

        internal static void Write(LogType type, string message, string stackTrace)
        {
            string prefix;
            switch (type)
            {
                case LogType.Warning: prefix = "Warning: "; break;
                case LogType.Error: prefix = "Error: "; break;
                case LogType.Assert: prefix = "Assert: "; break;
                case LogType.Exception: prefix = "Exception: "; break;
                default: prefix = ""; break;
            }
            Console.WriteLine(prefix + message);
            Application.RaiseLogMessage(message, stackTrace ?? "", type);
        }

        public static void Log(object message) { Write(LogType.Log, Text(message), null); }
        public static void Log(object message, Object context) { Write(LogType.Log, Text(message), null); }
        public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args), null); }
        public static void LogFormat(Object context, string format, params object[] args) { Write(LogType.Log, string.Format(format, args), null); }

        public static void LogWarning(object message) { Write(LogType.Warning, Text(message), null); }
        public static void LogWarning(object message, Object context) { Write(LogType.Warning, Text(message), null); }
        public static void LogWarningFormat(string format, params object[] args) { Write(LogType.Warning, string.Format(format, args), null); }
        public static void LogWarningFormat(Object context, string format, params object[] args) { Write(LogType.Warning, string.Format(format, args), null); }

        public static void LogError(object message) { Write(LogType.Error, Text(message), null); }
        public static void LogError(object message, Object context) { Write(LogType.Error, Text(message), null); }
        public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, string.Format(format, args), null); }
        public static void LogErrorFormat(Object context, string format, params object[] args) { Write(LogType.Error, string.Format(format, args), null); }

        public static void LogException(Exception exception) { LogException(exception, null); }

        public static void LogException(Exception exception, Object context)
        {
            if (exception == null) return;
            var line = exception.GetType().FullName + ": " + exception.Message;
            var inner = exception.InnerException;
            if (inner != null) line += " ---> " + inner.GetType().FullName + ": " + inner.Message;
            var stack = exception.StackTrace ?? "";
            var firstFrame = stack.Split('\n')[0].Trim();
            if (firstFrame.Length > 0) line += " (" + firstFrame + ")";
            Write(LogType.Exception, line.Replace("\r", " ").Replace("\n", " "), stack);
        }

        public static void Assert(bool condition)
        {
            if (!condition) Write(LogType.Assert, "Assertion failed", null);
        }

        public static void Assert(bool condition, object message)
        {
            if (!condition) Write(LogType.Assert, Text(message), null);
        }

        public static void Assert(bool condition, Object context)
        {
            if (!condition) Write(LogType.Assert, "Assertion failed", null);
        }

        public static void Assert(bool condition, object message, Object context)
        {
            if (!condition) Write(LogType.Assert, Text(message), null);
        }

        public static void DrawLine(Vector3 start, Vector3 end) { DrawLine(start, end, Color.white, 0f, true); }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { DrawLine(start, end, color, 0f, true); }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { DrawLine(start, end, color, duration, true); }

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest)
        {
            // This stub only prints a line: nothing is drawn and duration and depthTest are
            // ignored, unlike Unity, which draws the line in the Scene view.
            Console.WriteLine("DrawLine " + start + " -> " + end + " " + color);
        }

        public static void DrawRay(Vector3 start, Vector3 dir) { DrawRay(start, dir, Color.white, 0f, true); }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { DrawRay(start, dir, color, 0f, true); }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { DrawRay(start, dir, color, duration, true); }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest)
        {
            Console.WriteLine("DrawRay " + start + " dir " + dir + " " + color);
        }

        public static void Break()
        {
            // This stub only prints, unlike Unity, which pauses the editor.
            Console.WriteLine("Debug.Break");
        }
    }
}
