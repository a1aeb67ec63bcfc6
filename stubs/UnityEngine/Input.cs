// Stand-in for Unity's Input (engine not rebuilt): no device; a test sets keys for the next frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Menu = 319 }

    public static partial class Input
    {
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>(), held = new HashSet<KeyCode>();

        /// <summary>The key is pressed during the next frame (or the current one), then released.</summary>
        public static void SetKeyDown(KeyCode key) { down.Add(key); held.Add(key); }

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }

        internal static void EndFrame()
        {
            up.Clear();
            foreach (KeyCode k in down) { held.Remove(k); up.Add(k); }
            down.Clear();
        }

        internal static void Clear() { down.Clear(); up.Clear(); held.Clear(); }
    }
}
