// Stand-in for Unity's Debug (UnityEngine): logging to the console.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Logs to the console: messages to standard output, warnings and errors to standard error.
    /// </summary>
    public sealed class Debug
    {
        /// <summary>True: the stand-in runs as a development build.</summary>
        public static bool isDebugBuild { get { return true; } }

        /// <summary>Writes the message to standard output.</summary>
        public static void Log(object message) { Console.WriteLine(message ?? "Null"); }

        /// <summary>Writes the message to standard error.</summary>
        public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + (message ?? "Null")); }

        /// <summary>Writes the message to standard error.</summary>
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + (message ?? "Null")); }

        /// <summary>Writes the exception to standard error.</summary>
        public static void LogException(Exception exception) { Console.Error.WriteLine("Exception: " + exception); }
    }
}
