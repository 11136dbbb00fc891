/*
 * Entity component for dragging that keeps references to the entity's TransformationComponent and
 * InteractionComponent, plus flags for drag mode, for returning to the start position and for
 * whether the current drag began validly. Drag mode can be read through IsInDragMode and is
 * switched by the private ToggleDragMode, which takes whether to activate and whether to return to
 * the start.
 */
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using System.Xml.Linq;
using iQualevia.Entities.Components;
using iQualevia.Maths;
using iQualevia.Managers;
using iQualevia.States;
using iQualevia.Extensions;

namespace iQualevia.Entities.Components
{
    class DraggableComponent : EntityComponent
    {
        bool _isInDragMode;
        TransformationComponent _transformation;
        InteractionComponent _interaction;
        bool _returnToStart;
        bool _validDragEntry;
        Vector2 _lastPointerPosition;
        GameScreen _screen;

        static System.Collections.Generic.Dictionary<string, int> attributesAndElements = new System.Collections.Generic.Dictionary<string, int>
        {
            {"returnToStart", 0}
        };

        public bool IsInDragMode
        {
            get { return _isInDragMode; }
        }

        internal override void Initialize(IGameContext context)
        {
            _screen = context.Screen;
            _transformation = Entity.GetComponent<TransformationComponent>();
            _interaction = Entity.GetComponent<InteractionComponent>();
        }

        internal override void SetEnable(bool enable)
        {
            base.SetEnable(enable);
            if (!enable && _isInDragMode)
                ToggleDragMode(false, _returnToStart);
        }

        public override void Load(XElement xmlElement, bool readRealtimeData)
        {
            xmlElement.CheckAttributes(attributesAndElements);
            _returnToStart = xmlElement.GetBool("returnToStart");
        }

        protected override void LocalUpdate(GameTime gameTime)
        {
            // A drag begins when the entity is held (the press began on it), follows the pointer
            // while it stays down, wherever it goes, and ends when it is lifted.
            if (!_isInDragMode)
            {
                if (_interaction.IsHolded)
                {
                    _validDragEntry = true;
                    _lastPointerPosition = _interaction.PointerPosition;
                    ToggleDragMode(true, false);
                }
                return;
            }
            if (!_interaction.IsPressed || !_validDragEntry)
            {
                ToggleDragMode(false, _returnToStart);
                return;
            }
            _transformation.AdjustPosition(_interaction.PointerPosition - _lastPointerPosition);
            _lastPointerPosition = _interaction.PointerPosition;
            _screen.IsDragHandled = true;
        }

        private void ToggleDragMode(bool activate, bool returnToStart)
        {
            _isInDragMode = activate;
            _screen.IsDragActive = activate;
            if (!activate)
            {
                _validDragEntry = false;
                if (returnToStart)
                    _transformation.SetPosition(_transformation.InitialPosition);
            }
        }

        /// <summary>
        /// Write-only from outside; the value can be set here but not read back.
        /// </summary>
        public bool ReturnToStart
        {
            set
            {
                _returnToStart = value;
            }
        }
    }
}
