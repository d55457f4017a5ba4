// Stand-in for UnityEngine.Debug, LogType and Application's log callbacks: prints to the console and feeds the registered handlers.
using System;
using System.Diagnostics;

namespace UnityEngine
{
    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public static partial class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        static LogCallback s_LogHandler;
        static LogCallback s_LogHandlerThreaded;

        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;

        public static void RegisterLogCallback(LogCallback handler)
        {
            s_LogHandler = handler;
        }

        public static void RegisterLogCallbackThreaded(LogCallback handler)
        {
            s_LogHandlerThreaded = handler;
        }

        internal static void ResetLogCallbacks()
        {
            s_LogHandler = null;
            s_LogHandlerThreaded = null;
            logMessageReceived = null;
            logMessageReceivedThreaded = null;
        }

        internal static void CallLogCallbacks(string condition, string stackTrace, LogType type)
        {
            LogCallback[] handlers = { s_LogHandler, s_LogHandlerThreaded, logMessageReceived, logMessageReceivedThreaded };
            foreach (LogCallback h in handlers)
            {
                if (h == null)
                    continue;
                try
                {
                    h(condition, stackTrace, type);
                }
                catch (Exception e)
                {
                    Console.WriteLine("Exception in log callback: " + e);
                }
            }
        }
    }

    public sealed partial class Debug
    {
        public static bool isDebugBuild
        {
            // Always true in this stub, whatever the build; in Unity it is false in release
            // players.
            get { return true; }
        }

        static void Write(LogType type, string condition, string stackTrace)
        {
            Console.WriteLine(type == LogType.Log ? condition : type + ": " + condition);
            Application.CallLogCallbacks(condition, stackTrace, type);
        }

        static string Text(object message)
        {
            return message == null ? "Null" : message.ToString();
        }

        public static void Log(object message)
        {
            Write(LogType.Log, Text(message), "");
        }

        public static void Log(object message, Object context)
        {
            // The context object is ignored in this stub, so nothing is highlighted or pinged,
            // unlike the Unity Editor.
            Log(message);
        }

        public static void LogFormat(string format, params object[] args)
        {
            Log(string.Format(format, args));
        }

        public static void LogWarning(object message)
        {
            Write(LogType.Warning, Text(message), "");
        }

        public static void LogWarning(object message, Object context)
        {
            LogWarning(message);
        }

        public static void LogWarningFormat(string format, params object[] args)
        {
            LogWarning(string.Format(format, args));
        }

        public static void LogError(object message)
        {
            Write(LogType.Error, Text(message), new StackTrace(1, false).ToString());
        }

        public static void LogError(object message, Object context)
        {
            LogError(message);
        }

        public static void LogErrorFormat(string format, params object[] args)
        {
            LogError(string.Format(format, args));
        }

        public static void LogException(Exception exception)
        {
            Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");
        }

        public static void LogException(Exception exception, Object context)
        {
            LogException(exception);
        }

        /// <summary>
        /// Draws nothing in this stub; Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration)
        {
        }

        /// <summary>
        /// Does nothing in this stub; in Unity it pauses the Editor.
        /// </summary>
        public static void Break()
        {
        }
    }
}
