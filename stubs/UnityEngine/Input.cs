// Stand-in for Unity's legacy Input keys and KeyCode (UnityEngine.InputLegacyModule).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36, Percent = 37, Ampersand = 38, Quote = 39, LeftParen = 40,
        RightParen = 41, Asterisk = 42, Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47, Alpha0 = 48,
        Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56,
        Alpha9 = 57, Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64,
        LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96, A = 97, B = 98,
        C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106,
        K = 107, L = 108, M = 109, N = 110, O = 111, P = 112, Q = 113, R = 114,
        S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
        LeftCurlyBracket = 123, Pipe = 124, RightCurlyBracket = 125, Tilde = 126, Delete = 127, Keypad0 = 256, Keypad1 = 257, Keypad2 = 258,
        Keypad3 = 259, Keypad4 = 260, Keypad5 = 261, Keypad6 = 262, Keypad7 = 263, Keypad8 = 264, Keypad9 = 265, KeypadPeriod = 266,
        KeypadDivide = 267, KeypadMultiply = 268, KeypadMinus = 269, KeypadPlus = 270, KeypadEnter = 271, KeypadEquals = 272, UpArrow = 273, DownArrow = 274,
        RightArrow = 275, LeftArrow = 276, Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281, F1 = 282,
        F2 = 283, F3 = 284, F4 = 285, F5 = 286, F6 = 287, F7 = 288, F8 = 289, F9 = 290,
        F10 = 291, F11 = 292, F12 = 293, F13 = 294, F14 = 295, F15 = 296, Numlock = 300, CapsLock = 301,
        ScrollLock = 302, RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308, RightCommand = 309,
        RightApple = 309, LeftCommand = 310, LeftApple = 310, LeftWindows = 311, RightWindows = 312, AltGr = 313, Help = 315, Print = 316,
        SysReq = 317, Break = 318, Menu = 319, Mouse0 = 323, Mouse1 = 324, Mouse2 = 325, Mouse3 = 326, Mouse4 = 327,
        Mouse5 = 328, Mouse6 = 329, JoystickButton0 = 330, JoystickButton1 = 331, JoystickButton2 = 332, JoystickButton3 = 333, JoystickButton4 = 334, JoystickButton5 = 335,
        JoystickButton6 = 336, JoystickButton7 = 337, JoystickButton8 = 338, JoystickButton9 = 339, JoystickButton10 = 340, JoystickButton11 = 341, JoystickButton12 = 342, JoystickButton13 = 343,
        JoystickButton14 = 344, JoystickButton15 = 345, JoystickButton16 = 346, JoystickButton17 = 347, JoystickButton18 = 348, JoystickButton19 = 349
    }

    /// <summary>
    /// Keys (mouse buttons are KeyCode.Mouse0..Mouse6) pressed by the host with Press: down and held in that frame, released the
    /// frame after; pressing again every frame holds the key (GetKeyDown only in the first). Axes come from keys
    /// (Horizontal: A/D, arrows; Vertical: W/S, arrows) or from SetAxis; named buttons from Unity's default keys or PressButton.
    /// </summary>
    public static partial class Input
    {
        static readonly Dictionary<object, (int first, int last)> s_Down = new Dictionary<object, (int, int)>();
        static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();

        static int PressFrame => EngineLoop.CurrentPhase == null ? Time.frameCount + 1 : Time.frameCount;
        static void Down(object key)
        {
            int f = PressFrame;
            s_Down[key] = s_Down.TryGetValue(key, out var d) && d.last >= f - 1 ? (d.first, f) : (f, f);
        }
        static bool Held(object key) => s_Down.TryGetValue(key, out var d) && d.last == Time.frameCount;
        static bool Began(object key) => s_Down.TryGetValue(key, out var d) && d.first == Time.frameCount;
        static bool Ended(object key) => s_Down.TryGetValue(key, out var d) && d.last + 1 == Time.frameCount;

        /// <summary>Stand-in only: presses a key; called between frames it is down in the next frame, during a frame in this one.</summary>
        public static void Press(KeyCode key) => Down(key);
        /// <summary>Stand-in only: presses a virtual button by name (as Press does for a key), e.g. "Fire1", "ButtonStickR".</summary>
        public static void PressButton(string buttonName) => Down(buttonName);
        /// <summary>Stand-in only: sets an axis ("Mouse X", "Mouse ScrollWheel", "HorizontalR", ...) until set again; 0 clears it.</summary>
        public static void SetAxis(string axisName, float value) => s_Axes[axisName] = value;
        /// <summary>Stand-in only: moves the mouse (pixels from the bottom-left of the screen).</summary>
        public static void MoveMouse(Vector2 position) => mousePosition = position;
        static (int frame, string text) s_Typed;
        /// <summary>Stand-in only: types text, the frame's characters (as Press, in the next frame or this one); '\b' is a backspace.</summary>
        public static void Type(string text) => s_Typed = (PressFrame, text);
        public static string inputString => s_Typed.frame == Time.frameCount ? s_Typed.text ?? "" : "";

        public static bool GetKey(KeyCode key) => Held(key);
        public static bool GetKeyDown(KeyCode key) => Began(key);
        public static bool GetKeyUp(KeyCode key) => Ended(key);

        public static Vector3 mousePosition { get; private set; }
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);

        static KeyCode[] ButtonKeys(string name) => name switch
        {
            "Fire1" => new[] { KeyCode.LeftControl, KeyCode.Mouse0 },
            "Fire2" => new[] { KeyCode.LeftAlt, KeyCode.Mouse1 },
            "Fire3" => new[] { KeyCode.LeftShift, KeyCode.Mouse2 },
            "Jump" => new[] { KeyCode.Space },
            "Submit" => new[] { KeyCode.Return, KeyCode.KeypadEnter, KeyCode.Space },
            "Cancel" => new[] { KeyCode.Escape },
            _ => Array.Empty<KeyCode>(),
        };
        public static bool GetButton(string buttonName) => Held(buttonName) || Array.Exists(ButtonKeys(buttonName), k => GetKey(k));
        public static bool GetButtonDown(string buttonName) => Began(buttonName) || Array.Exists(ButtonKeys(buttonName), k => GetKeyDown(k));

        /// <summary>The value set by SetAxis if not 0, else -1/0/1 from the keys held (Horizontal, Vertical).</summary>
        public static float GetAxis(string axisName)
        {
            if (s_Axes.TryGetValue(axisName, out var v) && v != 0f) return v;
            return axisName switch
            {
                "Horizontal" => KeyAxis(KeyCode.LeftArrow, KeyCode.A, KeyCode.RightArrow, KeyCode.D),
                "Vertical" => KeyAxis(KeyCode.DownArrow, KeyCode.S, KeyCode.UpArrow, KeyCode.W),
                _ => 0f,
            };
        }
        public static float GetAxisRaw(string axisName) => Math.Sign(GetAxis(axisName));
        static float KeyAxis(KeyCode neg1, KeyCode neg2, KeyCode pos1, KeyCode pos2) =>
            (GetKey(pos1) || GetKey(pos2) ? 1f : 0f) - (GetKey(neg1) || GetKey(neg2) ? 1f : 0f);
    }
}
