/*
 * Holds the current and previous mouse and touch snapshots in internal fields, which GameScreen
 * reads directly through the manager's InputState. The constructor takes no arguments, and Update
 * is the per-frame step.
 */
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace iQualevia.States
{
    public class InputState
    {
        internal MouseState _previousMouseState;
        internal MouseState _mouseState;
        internal TouchCollection _previousTouchState;
        internal TouchCollection _touchState;

        public InputState()
        {
            
        }
        
        public void Update()
        {
            _previousMouseState = _mouseState;
            _mouseState = Mouse.GetState();
            _previousTouchState = _touchState;
            _touchState = TouchPanel.GetState();
        }
    }
}
