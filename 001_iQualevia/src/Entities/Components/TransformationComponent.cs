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
using iQualevia.Extensions;
using System.Collections.Generic;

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
        Vector2 _position;
        Vector2 _initialPosition;
        Vector2 _origin;
        Rectangle _bounds;

        static Dictionary<string, int> attributesAndElements = new Dictionary<string, int>
        {
            {"x", 1}, {"y", 1}, {"rotation", 0}, {"scale", 0}, {"width", 0}, {"height", 0}, {"originX", 0}, {"originY", 0}
        };

        internal override void Initialize(IGameContext context)
        {
            ResetAdjustments();
            UpdateTransformations();
        }

        private void ResetAdjustments()
        {
            _rotationAdjustment = 0;
            _scaleAdjustment = 0;
        }

        public override void Load(XElement xmlElement, bool readRealtimeData)
        {
            xmlElement.CheckAttributes(attributesAndElements);
            SetInitialPosition(xmlElement.GetInt("x"), xmlElement.GetInt("y"));
            _rotation = MathHelper.ToRadians(xmlElement.GetFloat("rotation"));
            _scale = xmlElement.GetFloat("scale", 1);
            _width = xmlElement.GetInt("width");
            _height = xmlElement.GetInt("height");
            _origin = new Vector2(xmlElement.GetFloat("originX"), xmlElement.GetFloat("originY"));
            UpdateTransformations();
        }

        protected override void LocalUpdate(GameTime gameTime)
        {
            // Adjustments last one frame: the components that make them make them again.
            ResetAdjustments();
            UpdateTransformations();
        }

        private void UpdateTransformations()
        {
            // The bounds are the scaled size, placed so that the origin lies on the position.
            float scale = CurrentScale;
            _bounds = new Rectangle((int)(_position.X - _origin.X * scale), (int)(_position.Y - _origin.Y * scale),
                (int)(_width * scale), (int)(_height * scale));
        }

        public void SetPosition(Vector2 position)
        {
            _position = position;
            UpdateTransformations();
        }

        public void SetInitialPosition(int x, int y)
        {
            _initialPosition = new Vector2(x, y);
            SetPosition(_initialPosition);
        }

        public void SetPosition(int x, int y)
        {
            SetPosition(new Vector2(x, y));
        }

        public void AdjustPosition(Vector2 position)
        {
            SetPosition(_position + position);
        }

        public void SetRotation(float angle)
        {
            _rotation = angle;
        }

        public void AdjustRotation(float angle)
        {
            _rotationAdjustment += angle;
        }

        public void SetScale(float scale)
        {
            _scale = scale;
            UpdateTransformations();
        }

        public void AdjustScale(float scale)
        {
            _scaleAdjustment += scale;
            UpdateTransformations();
        }

        public void SetWidth(int width)
        {
            _width = width;
            UpdateTransformations();
        }

        public void AdjustWidth(int width)
        {
            SetWidth(_width + width);
        }

        public void SetHeight(int height)
        {
            _height = height;
            UpdateTransformations();
        }

        public void AdjustHeight(int height)
        {
            SetHeight(_height + height);
        }

        public void SetOrigin(Vector2 origin)
        {
            _origin = origin;
            UpdateTransformations();
        }

        public void AdjustOrigin(Vector2 origin)
        {
            SetOrigin(_origin + origin);
        }

        public void SetBounds(Rectangle bounds)
        {
            // The bounds give the size and, with the origin, the position; the scale stays.
            float scale = CurrentScale;
            _width = (int)(bounds.Width / scale);
            _height = (int)(bounds.Height / scale);
            SetPosition(new Vector2(bounds.X + _origin.X * scale, bounds.Y + _origin.Y * scale));
        }

        public void AdjustBounds(Rectangle bounds)
        {
            SetBounds(new Rectangle(_bounds.X + bounds.X, _bounds.Y + bounds.Y, _bounds.Width + bounds.Width, _bounds.Height + bounds.Height));
        }

        /// <summary>
        /// Only the base values have getters; _rotationAdjustment and _scaleAdjustment cannot be
        /// read from outside.
        /// </summary>
        public Vector2 Position
        {
            get { return _position; }
        }

        public Vector2 InitialPosition
        {
            get { return _initialPosition; }
        }

        public Vector2 Origin
        {
            get { return _origin; }
        }

        public Rectangle Bounds
        {
            get { return _bounds; }
        }

        /// <summary>The rotation and scale drawn this frame, adjustments included.</summary>
        internal float CurrentRotation
        {
            get { return _rotation + _rotationAdjustment; }
        }

        internal float CurrentScale
        {
            get { return _scale + _scaleAdjustment; }
        }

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
            TransformationComponent target = (TransformationComponent)component;
            target._initialPosition = _initialPosition;
            target._position = _position;
            target._rotation = _rotation;
            target._scale = _scale;
            target._width = _width;
            target._height = _height;
            target._origin = _origin;
            target.UpdateTransformations();
        }
    }
}
