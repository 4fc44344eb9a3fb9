// Stand-in for the Unity engine (UnityEngine.Debug): log calls write their message to standard output.
using System;

namespace UnityEngine {
    /// <summary>
    /// The engine's log: every message goes to Console.Out, errors marked as such.
    /// </summary>
    public static class Debug {
        public static void Log(object message) {
            Console.Out.WriteLine(Text(message));
        }

        public static void LogFormat(string format, params object[] args) {
            Console.Out.WriteLine(string.Format(format, args));
        }

        public static void LogError(object message) {
            Console.Out.WriteLine("Error: " + Text(message));
        }

        /// <summary> The engine prints a null message as "Null". </summary>
        private static string Text(object message) {
            return message == null ? "Null" : message.ToString();
        }
    }
}
