// Stand-in for Unity's UnityEngine Debug: log lines to standard output, warnings and errors marked.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        private static void Write(string prefix, object message) => Console.Out.WriteLine(prefix + (message ?? "Null"));
        public static void Log(object message, Object context = null) => Write("", message);
        public static void LogWarning(object message, Object context = null) => Write("Warning: ", message);
        public static void LogError(object message, Object context = null) => Write("Error: ", message);
        public static void LogException(Exception exception, Object context = null) => Write("Exception: ", exception.Message);
    }
}
