// Stand-in for Unity's UnityEngine Input and KeyCode: keys and mouse set by the host between frames.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Mouse0 = 323, Mouse1, Mouse2
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), previous = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; private set; }
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !previous.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !held.Contains(key) && previous.Contains(key);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);
        public static void SetMousePosition(Vector3 screenPoint) => mousePosition = screenPoint;

        public static void SetKey(KeyCode key, bool down)
        {
            if (down)
                held.Add(key);
            else
                held.Remove(key);
        }

        internal static void EndFrame()
        {
            previous.Clear();
            previous.UnionWith(held);
        }

        internal static void Clear()
        {
            held.Clear();
            previous.Clear();
            mousePosition = Vector3.zero;
        }
    }
}
