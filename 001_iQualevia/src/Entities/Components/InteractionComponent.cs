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

        internal override void SetEnable(bool enable)
        {
            
        }

        internal override void Initialize(IGameContext context)
        {
            
        }

        private void UpdateInteractionBounds()
        {
            
        }

        protected override void LocalUpdate(GameTime gameTime)
        {
            
        }
    }
}
