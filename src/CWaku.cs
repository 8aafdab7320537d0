/*
 * Holds the position, size, color and draw flag of a rectangular on-screen frame. A button variant
 * adds a hit test of the current mouse position against that area. The test takes its top-left
 * corner from Position and only the width and height from Rect, so Rect's own X and Y do not move
 * the area.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace orekaji
{

    //---------------------------------------------------------------------
    // waku
    //
    //---------------------------------------------------------------------
    class CWaku
    {
        private Vector2 pos;
        private Rectangle rect;
        private System.Boolean b_draw;

        public Color Color { get; set; }
        public Vector2 Position { get { return pos; } set { pos = value; } }
        public Rectangle Rect { get { return rect; } set { rect = value; } }
        public System.Boolean IsDraw { get { return b_draw; } set { b_draw = value; } }
    }

    //---------------------------------------------------------------------
    // button
    //
    //---------------------------------------------------------------------
    class CButton : CWaku
    {
        /// <summary>
        /// Reads the mouse state at call time and checks both axes with inclusive bounds. For
        /// example, with Position (10,20) and a Rect 50 wide and 30 tall, it returns true for X
        /// from 10 to 60 and Y from 20 to 50. IsDraw is not consulted.
        /// </summary>
        public Boolean is_mouse_on()
        {
            MouseState mouse = Mouse.GetState();

            if (mouse.X >= Position.X)
            {
                if (mouse.X <= Position.X + Rect.Right - Rect.Left)
                {
                    if (mouse.Y >= Position.Y)
                    {
                        if (mouse.Y <= Position.Y + Rect.Bottom - Rect.Top)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }
    }

}
