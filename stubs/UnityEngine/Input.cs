// Part of the stand-in for the Unity engine (not Unity itself): Input and KeyCode, written from the calls
// the game scripts make. The host sets the held state before Engine.Frame, which computes the edges.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), wasHeld = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        private static readonly bool[] mouseHeld = new bool[3], mouseWasHeld = new bool[3], mouseDown = new bool[3], mouseUp = new bool[3];
        private static float scrollPending, scroll;

        // Screen pixels, origin bottom-left.
        public static Vector3 mousePosition { get; set; }

        // ---- host side ----
        public static void SetKey(KeyCode key, bool isHeld) { if (isHeld) held.Add(key); else held.Remove(key); }
        public static void SetMouseButton(int button, bool isHeld) { mouseHeld[button] = isHeld; }
        public static void SetScrollWheel(float delta) { scrollPending = delta; }

        // ---- script side ----
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKey(string name) => held.Contains(KeyFromName(name));
        public static bool GetMouseButton(int button) => mouseHeld[button];
        public static bool GetMouseButtonDown(int button) => mouseDown[button];
        public static bool GetMouseButtonUp(int button) => mouseUp[button];
        public static float GetAxis(string axisName) => axisName == "Mouse ScrollWheel" ? scroll : 0f;

        // Engine.Frame step 2: edges from this frame's held state versus the previous frame's.
        internal static void NextFrame()
        {
            down.Clear();
            foreach (KeyCode k in held) if (!wasHeld.Contains(k)) down.Add(k);
            wasHeld.Clear(); wasHeld.UnionWith(held);
            for (int i = 0; i < 3; i++)
            {
                mouseDown[i] = mouseHeld[i] && !mouseWasHeld[i];
                mouseUp[i] = !mouseHeld[i] && mouseWasHeld[i];
                mouseWasHeld[i] = mouseHeld[i];
            }
            scroll = scrollPending;
            scrollPending = 0f;
        }

        internal static void Reset()
        {
            held.Clear(); wasHeld.Clear(); down.Clear();
            Array.Clear(mouseHeld); Array.Clear(mouseWasHeld); Array.Clear(mouseDown); Array.Clear(mouseUp);
            scroll = scrollPending = 0f;
            mousePosition = Vector3.zero;
        }

        private static Dictionary<string, KeyCode> names;

        // Unity's key names: "a", "1", "[1]" (keypad), "up", "left shift", "escape", "f1", ...
        private static KeyCode KeyFromName(string name)
        {
            if (names == null)
            {
                var n = new Dictionary<string, KeyCode>
                {
                    ["backspace"] = KeyCode.Backspace, ["tab"] = KeyCode.Tab, ["return"] = KeyCode.Return,
                    ["escape"] = KeyCode.Escape, ["space"] = KeyCode.Space, ["delete"] = KeyCode.Delete,
                    ["enter"] = KeyCode.KeypadEnter, ["insert"] = KeyCode.Insert, ["home"] = KeyCode.Home,
                    ["end"] = KeyCode.End, ["page up"] = KeyCode.PageUp, ["page down"] = KeyCode.PageDown,
                    ["up"] = KeyCode.UpArrow, ["down"] = KeyCode.DownArrow, ["left"] = KeyCode.LeftArrow,
                    ["right"] = KeyCode.RightArrow, ["right shift"] = KeyCode.RightShift, ["left shift"] = KeyCode.LeftShift,
                    ["right ctrl"] = KeyCode.RightControl, ["left ctrl"] = KeyCode.LeftControl,
                    ["right alt"] = KeyCode.RightAlt, ["left alt"] = KeyCode.LeftAlt,
                    ["right cmd"] = KeyCode.RightCommand, ["left cmd"] = KeyCode.LeftCommand,
                };
                for (char c = 'a'; c <= 'z'; c++) n[c.ToString()] = KeyCode.A + (c - 'a');
                for (int i = 0; i <= 9; i++) { n[i.ToString()] = KeyCode.Alpha0 + i; n["[" + i + "]"] = KeyCode.Keypad0 + i; }
                for (int i = 1; i <= 15; i++) n["f" + i] = KeyCode.F1 + (i - 1);
                names = n;
            }
            if (names.TryGetValue(name, out KeyCode key)) return key;
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }
    }

    // Unity's key codes and values (joystick buttons left out).
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36, Percent = 37, Ampersand = 38, Quote = 39,
        LeftParen = 40, RightParen = 41, Asterisk = 42, Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64,
        LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        LeftCurlyBracket = 123, Pipe = 124, RightCurlyBracket = 125, Tilde = 126, Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadPeriod = 266, KeypadDivide = 267, KeypadMultiply = 268, KeypadMinus = 269, KeypadPlus = 270,
        KeypadEnter = 271, KeypadEquals = 272,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15,
        Numlock = 300, CapsLock = 301, ScrollLock = 302, RightShift = 303, LeftShift = 304,
        RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
        RightCommand = 309, RightApple = 309, LeftCommand = 310, LeftApple = 310,
        LeftWindows = 311, RightWindows = 312, AltGr = 313, Help = 315, Print = 316, SysReq = 317, Break = 318, Menu = 319,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
    }
}
