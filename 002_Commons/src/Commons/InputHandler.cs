using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

namespace Commons
{
    /// <summary>
    /// Pointer input of the current and the previous update, from the mouse's left button or the
    /// first touch; a point of (0,0) means nothing is pressed.
    /// </summary>
    public static class InputHandler
    {
        private static Point touchedPoint;

        /// <summary>The pressed point of the previous update.</summary>
        public static Point LastTouchPoint { get; private set; }

        public static void Update(MouseState mouse)
        {
            LastTouchPoint = touchedPoint;
            touchedPoint = Point.Zero;
            if (mouse.LeftButton == ButtonState.Pressed)
                touchedPoint = new Point(mouse.X, mouse.Y);
            TouchCollection touches = TouchPanel.GetState();
            if (touchedPoint == Point.Zero && touches.Count > 0)
                touchedPoint = touches[0].Position.ToPoint();
        }

        /// <summary>The pressed point in window pixels, or (0,0).</summary>
        public static Point GetTouchedPoint()
        {
            return touchedPoint;
        }

        public static bool IsTouchedNow()
        {
            return touchedPoint != Point.Zero;
        }

        /// <summary>True in the update where a press ended.</summary>
        public static bool IsReleasedNow()
        {
            return touchedPoint == Point.Zero && LastTouchPoint != Point.Zero;
        }
    }
}
