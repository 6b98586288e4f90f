// Stand-in for the Unity engine (UnityEngine.Debug, LogType): log lines go to standard error and to Application.logMessageReceived.
using System;

namespace UnityEngine
{
    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }

    public static class Debug
    {
        public static void Log(object message) => Write(message, LogType.Log);
        public static void LogFormat(string format, params object[] args) => Write(string.Format(format, args), LogType.Log);
        public static void LogWarning(object message) => Write(message, LogType.Warning);
        public static void LogError(object message) => Write(message, LogType.Error);
        public static void LogErrorFormat(string format, params object[] args) => Write(string.Format(format, args), LogType.Error);
        public static void LogException(Exception exception) => Write(exception, LogType.Exception);

        private static void Write(object message, LogType type)
        {
            string text = message?.ToString() ?? "Null";
            Console.Error.WriteLine($"[{type}] {text}");
            // Unity passes an exception's own stack trace; this stub passes the current call
            // stack.
            Application.RaiseLog(text, type == LogType.Exception || type == LogType.Error ? Environment.StackTrace : "", type);
        }
    }
}
