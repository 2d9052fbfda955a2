// Stand-in for the Unity engine: Debug (the console log).
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Out.WriteLine(message == null ? "Null" : message.ToString());
        }

        public static void LogException(Exception exception)
        {
            Log(exception.GetType().Name + ": " + exception.Message);
            Console.Error.WriteLine(exception);
        }

        /// <summary>
        /// Draws nothing here; Unity shows the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
    }
}
