/*
 * Entity component that holds the entity's rotation, scale, width and height, plus separate
 * rotation and scale adjustments. Position, rotation, scale, width, height, origin and bounds each
 * have a Set method and an Adjust method, and position can also be given as an initial value
 * through SetInitialPosition. ResetAdjustments and UpdateTransformations are private steps, and
 * CopyChangesTo transfers state to another component but rejects a null target.
 */
using System;
using Microsoft.Xna.Framework;
using System.Xml.Linq;
using iQualevia.Maths;

namespace iQualevia.Entities.Components
{
    class TransformationComponent : EntityComponent
    {
        float _rotation;
        float _scale;
        int _width;
        int _height;
        /// <summary>
        /// The adjustments are stored apart from _rotation and _scale, so a base value and its
        /// adjustment can be changed independently.
        /// </summary>
        float _rotationAdjustment;
        float _scaleAdjustment;

        internal override void Initialize(IGameContext context)
        {
            
        }

        private void ResetAdjustments()
        {
            
        }

        public override void Load(XElement xmlElement, bool readRealtimeData)
        {
            
        }

        protected override void LocalUpdate(GameTime gameTime)
        {
            
        }

        private void UpdateTransformations()
        {
            
        }

        public void SetPosition(Vector2 position)
        {
        }

        public void SetInitialPosition(int x, int y)
        {
            
        }

        public void SetPosition(int x, int y)
        {
            
        }

        public void AdjustPosition(Vector2 position)
        {
            
        }

        public void SetRotation(float angle)
        {
            
        }

        public void AdjustRotation(float angle)
        {
            
        }

        public void SetScale(float scale)
        {
            
        }

        public void AdjustScale(float scale)
        {
            
        }

        public void SetWidth(int width)
        {
            
        }

        public void AdjustWidth(int width)
        {
            
        }

        public void SetHeight(int height)
        {
            
        }

        public void AdjustHeight(int height)
        {
            
        }

        public void SetOrigin(Vector2 origin)
        {
            
        }

        public void AdjustOrigin(Vector2 origin)
        {
            
        }

        public void SetBounds(Rectangle bounds)
        {
            
        }

        public void AdjustBounds(Rectangle bounds)
        {
            
        }

        /// <summary>
        /// Only the base values have getters; _rotationAdjustment and _scaleAdjustment cannot be
        /// read from outside.
        /// </summary>
        public float Rotation
        {
            get { return _rotation; }
        }

        public float Scale
        {
            get { return _scale; }
        }

        public int Width
        {
            get { return _width; }
        }

        public int Height
        {
            get { return _height; }
        }

        internal override void CopyChangesTo(EntityComponent component)
        {
            // The null check comes first, so a missing target fails at once with an
            // ArgumentNullException that names the parameter, rather than with a
            // NullReferenceException later on.
            if (component == null)
            {
                throw new ArgumentNullException("component");
            }
        }
    }
}
