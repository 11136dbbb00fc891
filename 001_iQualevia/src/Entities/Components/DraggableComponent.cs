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

namespace iQualevia.Entities.Components
{
    class DraggableComponent : EntityComponent
    {
        bool _isInDragMode;
        TransformationComponent _transformation;
        InteractionComponent _interaction;
        bool _returnToStart;
        bool _validDragEntry;

        public bool IsInDragMode
        {
            get { return _isInDragMode; }
        }

        internal override void Initialize(IGameContext context)
        {
            
        }

        internal override void SetEnable(bool enable)
        {
            
        }

        public override void Load(XElement xmlElement, bool readRealtimeData)
        {
            
        }

        protected override void LocalUpdate(GameTime gameTime)
        {
            
        }

        private void ToggleDragMode(bool activate, bool returnToStart)
        {
            
        }

        /// <summary>
        /// Write-only from outside; the value can be set here but not read back.
        /// </summary>
        public bool ReturnToStart
        {
            set
            {
                
            }
        }
    }
}
