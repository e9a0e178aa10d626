// Stand-in for the Unity engine: Input, holding only what the host or a test presses.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Escape = 27,
        Space = 32,
        Return = 13,
        Mouse0 = 323,
        Mouse1 = 324,
        Mouse2 = 325
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> pendingDown = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> pendingUp = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> releaseAfter = new HashSet<KeyCode>();

        public static bool multiTouchEnabled { get; set; } = true;
        /// <summary>
        /// Unity reads the real pointer position here, but in this stub the value changes only
        /// through MoveMouse and keeps whatever z the caller passed.
        /// </summary>
        public static Vector3 mousePosition { get; private set; }
        /// <summary>
        /// This is always 0, so no touch is ever reported and GetTouch throws for every index,
        /// unlike Unity, which reports the touches currently on the screen.
        /// </summary>
        public static int touchCount => 0;

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);

        public static Touch GetTouch(int index)
        {
            throw new ArgumentOutOfRangeException(nameof(index), "Index out of bounds: no touch is down.");
        }

        /// <summary>The key (or mouse button, KeyCode.Mouse0..2) is down in the next frame only, up in the one after.</summary>
        public static void PressKey(KeyCode key)
        {
            pendingDown.Add(key);
            releaseAfter.Add(key);
        }

        /// <summary>The key goes down in the next frame and stays held until ReleaseKey.</summary>
        public static void HoldKey(KeyCode key)
        {
            pendingDown.Add(key);
        }

        /// <summary>The key goes up in the next frame.</summary>
        public static void ReleaseKey(KeyCode key)
        {
            pendingUp.Add(key);
        }

        public static void MoveMouse(Vector3 position)
        {
            mousePosition = position;
        }

        internal static void NextFrame()
        {
            down.Clear();
            up.Clear();
            foreach (KeyCode k in pendingUp)
            {
                if (held.Remove(k))
                {
                    up.Add(k);
                }
            }
            pendingUp.Clear();
            foreach (KeyCode k in pendingDown)
            {
                if (held.Add(k))
                {
                    down.Add(k);
                }
            }
            pendingDown.Clear();
            pendingUp.UnionWith(releaseAfter);
            releaseAfter.Clear();
        }
    }
}
