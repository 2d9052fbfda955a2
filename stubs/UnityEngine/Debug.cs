// Stand-in for the Unity engine: Debug (console log, kept for the host in EngineHost.LogLines).
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            string s = message == null ? "Null" : message.ToString();
            if (EngineHost.EchoLog) Console.Out.WriteLine(s);
            EngineHost.LogLines.Add(s);
        }

        public static void LogException(Exception exception)
        {
            Log(exception.GetType().Name + ": " + exception.Message);
            Console.Error.WriteLine(exception);
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
    }
}
