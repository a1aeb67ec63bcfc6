// Stand-in for Unity's Input (engine not rebuilt): no device; a test sets keys for the next frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { None = 0, Escape = 27 }

    public static partial class Input
    {
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

        /// <summary>The key is pressed during the next frame (or the current one), then released.</summary>
        public static void SetKeyDown(KeyCode key) { down.Add(key); }

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }

        internal static void EndFrame() { down.Clear(); }

        internal static void Clear() { down.Clear(); }
    }
}
