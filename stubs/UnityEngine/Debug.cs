// Stand-in for UnityEngine's Debug: logs go to stdout and to Application.logMessageReceived.
using System;

namespace UnityEngine
{
    public enum LogType { Error, Log, Exception }

    public static class Debug
    {
        /// <summary>
        /// Always false here, where Unity gives true in the Editor and in development builds.
        /// </summary>
        public static bool isDebugBuild => false;

        public static void Log(object message) => Write(message, LogType.Log);
        public static void LogError(object message) => Write(message, LogType.Error);
        public static void LogException(Exception exception)
        {
            Application.Logged(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", LogType.Exception);
            Console.WriteLine("[{0,7:0.00}] Exception: {1}", Time.realtimeSinceStartup, exception);
        }

        private static void Write(object message, LogType type)
        {
            string text = message?.ToString() ?? "Null";
            Application.Logged(text, "", type);
            Console.WriteLine("[{0,7:0.00}] {1}", Time.realtimeSinceStartup, type == LogType.Log ? text : type + ": " + text);
        }
    }
}
