// Stand-in for the Input System package (Keyboard, Mouse, their controls) and UnityEngine.Input, written for this
// project: headless, not Unity. The host sets keys, buttons and the mouse before it runs the frames they last.
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    public class ButtonControl
    {
        private int _pressFrame = -1;

        public bool isPressed { get; private set; }

        public bool wasPressedThisFrame => isPressed && _pressFrame == Time.frameCount;

        /// <summary>Host-side: presses or releases it from the next frame on.</summary>
        public void Set(bool down)
        {
            if (down && !isPressed) _pressFrame = Time.frameCount + 1;
            isPressed = down;
        }
    }

    public class KeyControl : ButtonControl
    {
    }

    public class Vector2Control
    {
        private Vector2 _value;
        private int _frame = -1;
        private readonly bool _perFrame;

        internal Vector2Control(bool perFrame) => _perFrame = perFrame;

        public Vector2 ReadValue() => !_perFrame || _frame == Time.frameCount ? _value : Vector2.zero;

        internal void Set(Vector2 value)
        {
            _value = value;
            _frame = Time.frameCount + 1;
        }
    }

    public class Keyboard
    {
        public static Keyboard current { get; internal set; } = new Keyboard();

        private readonly Dictionary<string, KeyControl> _keys = new Dictionary<string, KeyControl>();

        private KeyControl Key(string name) => _keys.TryGetValue(name, out KeyControl k) ? k : _keys[name] = new KeyControl();

        /// <summary>Host-side: a key by its name (e, r, escape, w, a, s, d, up, down, left, right), or null.</summary>
        public KeyControl this[string name] => _keys.ContainsKey(name) || Names.Contains(name) ? Key(name) : null;

        private static readonly HashSet<string> Names = new HashSet<string> { "e", "r", "escape", "w", "a", "s", "d", "up", "down", "left", "right" };

        public KeyControl eKey => Key("e");
        public KeyControl rKey => Key("r");
        public KeyControl escapeKey => Key("escape");
        public KeyControl wKey => Key("w");
        public KeyControl aKey => Key("a");
        public KeyControl sKey => Key("s");
        public KeyControl dKey => Key("d");
        public KeyControl upArrowKey => Key("up");
        public KeyControl downArrowKey => Key("down");
        public KeyControl leftArrowKey => Key("left");
        public KeyControl rightArrowKey => Key("right");
    }

    public class Mouse
    {
        public static Mouse current { get; internal set; } = new Mouse();

        public Vector2Control delta { get; } = new Vector2Control(true);
        public Vector2Control position { get; } = new Vector2Control(false);
        public ButtonControl leftButton { get; } = new ButtonControl();

        /// <summary>Host-side: moves the mouse by (dx, dy) during the next frame; the pointer follows.</summary>
        public void Move(Vector2 by)
        {
            delta.Set(by);
            position.Set(position.ReadValue() + by);
        }

        /// <summary>Host-side: puts the pointer at a screen point.</summary>
        public void Warp(Vector2 to) => position.Set(to);
    }
}

namespace UnityEngine
{
    public static class Input
    {
        public static Vector3 mousePosition => InputSystem.Mouse.current.position.ReadValue();
    }
}
