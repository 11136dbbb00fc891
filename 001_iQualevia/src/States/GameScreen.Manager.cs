/*
 * The other part of GameScreen: its transition times, its manager and the matrix that scales the
 * platform's layout to the window.
 */
using System;
using Microsoft.Xna.Framework;
using iQualevia.Managers;

namespace iQualevia.States
{
    public abstract partial class GameScreen
    {
        private TimeSpan _transitionOnTime = TimeSpan.Zero;
        private TimeSpan _transitionOffTime = TimeSpan.Zero;
        private ScreenManager _screenManager;
        private Matrix _screenMatrix = Matrix.Identity;

        protected Matrix ScreenMatrix
        {
            get { return _screenMatrix; }
        }

        /// <summary>Shows the screen fully at once, for a screen that another one reveals.</summary>
        internal void SkipTransitionOn()
        {
            _transitionPosition = 0;
        }

        /// <summary>Whether an entity above took this frame's click or tap, or the pointer.</summary>
        internal bool ClickOrTapHandled
        {
            get { return _isClickOrTapHandled; }
        }

        internal bool PointedHandled
        {
            get { return _isPointedHandled; }
        }

        /// <summary>A point in window pixels, in the platform's layout.</summary>
        internal Vector2 ToScreenPoint(Vector2 windowPoint)
        {
            return Vector2.Transform(windowPoint, Matrix.Invert(Platform.ScreenMatrix));
        }
    }
}
