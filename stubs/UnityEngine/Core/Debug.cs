// Stand-in for Unity's Debug (engine not available here): one line per message on standard output.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message == null ? "Null" : message.ToString()); }

        public static void LogWarning(object message) { Console.WriteLine("WARNING: " + message); }

        public static void LogError(object message) { Console.WriteLine("ERROR: " + message); }

        public static void LogException(Exception exception)
        {
            string where = exception.TargetSite == null ? "" : " (at " + exception.TargetSite.DeclaringType?.Name + "." + exception.TargetSite.Name + ")";
            Console.WriteLine("ERROR: " + exception.GetType().Name + ": " + exception.Message + where);
        }

        /// <summary>
        /// Unity draws these lines in the Scene view, but every Draw method here does nothing.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
    }
}
