// Stand-in for XNA 3.1's Microsoft.Xna.Framework.Input: the state is what the game window's mouse and
// key events last set; a test may set it the same way through Mouse.State and Keyboard.State.
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Input
{
    public enum ButtonState
    {
        Released,
        Pressed,
    }

    // XNA's key values (the same as the Windows virtual-key codes).
    public enum Keys
    {
        D = 68,
    }

    public struct MouseState
    {
        private int x;
        private int y;
        private ButtonState left;
        private ButtonState right;

        public MouseState(int x, int y, ButtonState leftButton, ButtonState rightButton)
        {
            this.x = x;
            this.y = y;
            left = leftButton;
            right = rightButton;
        }

        public int X { get { return x; } }
        public int Y { get { return y; } }
        public ButtonState LeftButton { get { return left; } }
        public ButtonState RightButton { get { return right; } }
    }

    public struct KeyboardState
    {
        private Keys[] pressed;

        public KeyboardState(params Keys[] keys)
        {
            pressed = keys;
        }

        public bool IsKeyDown(Keys key)
        {
            return pressed != null && System.Array.IndexOf(pressed, key) >= 0;
        }

        internal KeyboardState with(Keys key, bool down)
        {
            List<Keys> keys = new List<Keys>(pressed ?? new Keys[0]);
            keys.Remove(key);
            if (down)
            {
                keys.Add(key);
            }
            return new KeyboardState(keys.ToArray());
        }
    }

    public static class Mouse
    {
        public static MouseState State { get; set; }

        public static MouseState GetState()
        {
            return State;
        }
    }

    public static class Keyboard
    {
        public static KeyboardState State { get; set; }

        public static KeyboardState GetState()
        {
            return State;
        }
    }
}
