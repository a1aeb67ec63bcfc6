// Stand-in for Unity's Debug (engine not rebuilt): prints to the console and keeps the lines in EngineHost.Log.
using System;

namespace UnityEngine
{
    public static partial class Debug
    {
        static void Write(string kind, object message)
        {
            string line = kind + ": " + (message == null ? "Null" : message.ToString());
            EngineHost.Log.Add(line);
            Console.WriteLine(line);
        }

        public static void Log(object message) { Write("Log", message); }
        public static void LogWarning(object message) { Write("Warning", message); }
        public static void LogError(object message) { Write("Error", message); }
        public static void LogException(Exception exception) { Write("Exception", exception); }
    }
}
