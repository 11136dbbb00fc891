/*
 * Entity component that tracks touch interaction with its entity. It keeps the previous
 * TouchLocation, a minimal interaction width and height, and a TransformationComponent reference
 * used by the private UpdateInteractionBounds step. It exposes three read-only flags for being
 * pointed at, tapped or clicked, and held, and it records whether the interaction began validly.
 */
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using iQualevia.Entities.Components;
using iQualevia.Maths;
using iQualevia.States;
using iQualevia.Managers;
using iQualevia.Extensions;
using System.Collections.Generic;
using System.Xml.Linq;

namespace iQualevia.Entities.Components
{
    class InteractionComponent : EntityComponent
    {
        TransformationComponent _transformation;
        /// <summary>
        /// TouchLocation is a struct, so this starts as its default value, whose State is Invalid,
        /// until a real touch is stored.
        /// </summary>
        TouchLocation _previousTouchLocation = new TouchLocation();
        int _minimalInteractionWidth;
        int _minimalInteractionHeight;
        bool _isPointed;
        bool _isClickedOrTapped;
        bool _isHolded;
        bool _validInteractionEntry;
        Rectangle _interactionBounds;
        bool _isPressed;
        Vector2 _pointerPosition;
        GameScreen _screen;

        static Dictionary<string, int> attributesAndElements = new Dictionary<string, int>
        {
            {"minimalWidth", 0}, {"minimalHeight", 0}
        };

        public override void Load(XElement xmlElement, bool readRealtimeData)
        {
            xmlElement.CheckAttributes(attributesAndElements);
            _minimalInteractionWidth = xmlElement.GetInt("minimalWidth");
            _minimalInteractionHeight = xmlElement.GetInt("minimalHeight");
        }

        public bool IsClickedOrTapped
        {
            get { return _isClickedOrTapped; }
        }

        public bool IsHolded
        {
            get { return _isHolded; }
        }

        public bool IsPointed
        {
            get { return _isPointed; }
        }

        /// <summary>Whether the pointer is down this frame, and where it is in the platform's layout.</summary>
        internal bool IsPressed
        {
            get { return _isPressed; }
        }

        internal Vector2 PointerPosition
        {
            get { return _pointerPosition; }
        }

        internal override void SetEnable(bool enable)
        {
            base.SetEnable(enable);
            if (!enable)
            {
                _isPointed = false;
                _isClickedOrTapped = false;
                _isHolded = false;
                _validInteractionEntry = false;
            }
        }

        internal override void Initialize(IGameContext context)
        {
            _screen = context.Screen;
            _transformation = Entity.GetComponent<TransformationComponent>();
        }

        private void UpdateInteractionBounds()
        {
            Rectangle bounds = _transformation.Bounds;
            int width = System.Math.Max(bounds.Width, _minimalInteractionWidth);
            int height = System.Math.Max(bounds.Height, _minimalInteractionHeight);
            _interactionBounds = new Rectangle(bounds.Center.X - width / 2, bounds.Center.Y - height / 2, width, height);
        }

        protected override void LocalUpdate(GameTime gameTime)
        {
            UpdateInteractionBounds();
            // A hidden entity takes no pointer.
            if (Entity is DrawableEntity drawable && !drawable.Visible)
            {
                _isPointed = _isClickedOrTapped = _isHolded = _validInteractionEntry = false;
                return;
            }
            // The first touch counts when there is one, else the mouse's left button.
            TouchCollection touches = _screen.TouchState;
            bool pressed, wasPressed;
            Vector2 point;
            if (touches.Count > 0)
            {
                TouchLocation touch = touches[0];
                pressed = touch.State == TouchLocationState.Pressed || touch.State == TouchLocationState.Moved;
                wasPressed = _previousTouchLocation.State == TouchLocationState.Pressed || _previousTouchLocation.State == TouchLocationState.Moved;
                point = touch.Position;
                _previousTouchLocation = touch;
            }
            else
            {
                pressed = _screen.MouseState.LeftButton == ButtonState.Pressed;
                wasPressed = _screen.PreviousMouseState.LeftButton == ButtonState.Pressed;
                point = new Vector2(_screen.MouseState.X, _screen.MouseState.Y);
                _previousTouchLocation = new TouchLocation();
            }
            Vector2 screenPoint = _screen.ToScreenPoint(point);
            _isPressed = pressed;
            _pointerPosition = screenPoint;
            bool inside = _interactionBounds.Contains((int)screenPoint.X, (int)screenPoint.Y);
            // A press counts for the entity only when it began on it; an entity updated earlier
            // that took the pointer or the click keeps it from the ones after it.
            if (pressed && !wasPressed)
                _validInteractionEntry = inside;
            _isPointed = inside && !_screen.PointedHandled;
            if (_isPointed)
                _screen.IsPointedHandled = true;
            _isHolded = pressed && _validInteractionEntry && inside;
            _isClickedOrTapped = !pressed && wasPressed && _validInteractionEntry && inside && !_screen.ClickOrTapHandled;
            if (_isClickedOrTapped)
                _screen.IsClickOrTapHandled = true;
            if (!pressed)
                _validInteractionEntry = false;
        }
    }
}
