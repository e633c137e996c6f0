// Stand-in for the XNA Framework 3.1: keyboard, mouse and game pad state fed by the game window's events.
using System;
using System.Collections.Generic;
using System.Linq;
using WinForms = System.Windows.Forms;

namespace Microsoft.Xna.Framework.Input
{
    // Values are Windows virtual-key codes, as in XNA.
    public enum Keys { Enter = 13, Escape = 27, Space = 32, D = 68, LeftAlt = 164, RightAlt = 165 }
    public enum ButtonState { Released, Pressed }

    public struct KeyboardState
    {
        readonly Keys[] down;
        internal KeyboardState(Keys[] down) { this.down = down; }
        public bool IsKeyDown(Keys key) => down != null && Array.IndexOf(down, key) >= 0;
        public bool IsKeyUp(Keys key) => !IsKeyDown(key);
    }

    public static class Keyboard
    {
        static readonly HashSet<Keys> down = new HashSet<Keys>();
        public static KeyboardState GetState() { lock (down) return new KeyboardState(down.ToArray()); }

        internal static void Attach(WinForms.Form form)
        {
            lock (down) down.Clear();
            form.KeyDown += (s, e) => { lock (down) down.Add(Map(e.KeyCode)); };
            form.KeyUp += (s, e) => { lock (down) down.Remove(Map(e.KeyCode)); };
        }

        /// <summary>
        /// Either Alt key arrives as Menu and is reported as LeftAlt, so RightAlt is never down
        /// here; XNA tells the two apart.
        /// </summary>
        static Keys Map(WinForms.Keys key) => key == WinForms.Keys.Menu ? Keys.LeftAlt : (Keys)(int)key;
    }

    public struct MouseState
    {
        internal MouseState(int x, int y, ButtonState leftButton) { X = x; Y = y; LeftButton = leftButton; }
        public int X { get; }
        public int Y { get; }
        public ButtonState LeftButton { get; }
    }

    public static class Mouse
    {
        static int x, y;
        static bool left;
        public static MouseState GetState() => new MouseState(x, y, left ? ButtonState.Pressed : ButtonState.Released);

        internal static void Attach(WinForms.Form form)
        {
            x = y = 0;
            left = false;
            form.MouseMove += (s, e) => { x = e.X; y = e.Y; };
            form.MouseDown += (s, e) => { x = e.X; y = e.Y; if (e.Button == WinForms.MouseButtons.Left) left = true; };
            form.MouseUp += (s, e) => { x = e.X; y = e.Y; if (e.Button == WinForms.MouseButtons.Left) left = false; };
        }
    }

    public struct GamePadButtons
    {
        public ButtonState Back => ButtonState.Released;
    }

    public struct GamePadState
    {
        public GamePadButtons Buttons => new GamePadButtons();
    }

    public static class GamePad
    {
        public static GamePadState GetState(PlayerIndex playerIndex) => new GamePadState();
    }
}
