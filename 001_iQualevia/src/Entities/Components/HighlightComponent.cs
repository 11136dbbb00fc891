/*
 * Drawable component that holds highlight settings and progress for one entity. It tracks a
 * HighlightState and an elapsed highlight time, separate in and out durations each paired with its
 * own InterpolationFormula, a highlight amount, and a timeout with its running counter. It also
 * keeps a target color and the color currently in use, a mode, a source, a texture given by name
 * or as an object, and the entity's InteractionComponent. Settings arrive through write-only
 * properties or through Load from XML, and only State and CurrentHighlightColor can be read back.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using System.Xml.Linq;
using iQualevia.States;
using iQualevia.Managers;
using iQualevia.Behaviours;
using iQualevia.Maths;
using iQualevia.Extensions;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Input;

namespace iQualevia.Entities.Components
{
    class HighlightComponent : DrawableEntityComponent, IDisposable
    {
        HighlightState _state;
        float _currentHighlightTime;
        /// <summary>
        /// The in and out phases each have their own duration and formula, so the rise and the fall
        /// of the highlight can be timed and shaped independently.
        /// </summary>
        float inHighlightTime;
        float outHighlightTime;
        Color _currentHighlightColor;
        InterpolationFormula inFormula;
        InterpolationFormula outFormula;
        float _highlightAmount;
        /// <summary>
        /// The configured timeout is a float while its running counter is a double, so the running
        /// value keeps more precision as time accumulates.
        /// </summary>
        double _currentTimeout;
        float _timeout;
        string _textureName;
        HighlightMode _mode;
        DrawableEntity _entity;
        Color _highlightColor;
        HighlightSource _source;
        InteractionComponent _interaction;
        Texture2D _texture;
        IGameContext _context;

        static Dictionary<string, int> attributesAndElements = new Dictionary<string, int>
        {
            {"mode", 0}, {"source", 0}, {"color", 0}, {"texture", 0}, {"inTime", 0}, {"outTime", 0},
            {"inFormula", 0}, {"outFormula", 0}, {"timeout", 0}
        };

        private static float Interpolate(InterpolationFormula formula, float t)
        {
            t = MathHelper.Clamp(t, 0, 1);
            switch (formula)
            {
                case InterpolationFormula.Quadratic: return t * t;
                case InterpolationFormula.Sine: return (float)Math.Sin(t * MathHelper.PiOver2);
                default: return t;
            }
        }

        private bool SourceActive
        {
            get
            {
                switch (_source)
                {
                    case HighlightSource.Pointed: return _interaction.IsPointed;
                    case HighlightSource.Holded: return _interaction.IsHolded;
                    default: return _interaction.IsClickedOrTapped;
                }
            }
        }

        /// <summary>
        /// This property and the ones below it have setters only; after assignment, their effect
        /// can be observed only through State and CurrentHighlightColor.
        /// </summary>
        public float InTime
        {
            set
            {
                inHighlightTime = value;
            }
        }

        public float OutTime
        {
            set
            {
                outHighlightTime = value;
            }
        }

        public InterpolationFormula InFormula
        {
            set
            {
                inFormula = value;
            }
        }

        public InterpolationFormula OutFormula
        {
            set
            {
                outFormula = value;
            }
        }

        public float Timeout
        {
            set
            {
                _timeout = value;
            }
        }

        public HighlightMode Mode
        {
            set
            {
                _mode = value;
            }
        }

        public Color HighlightColor
        {
            set
            {
                _highlightColor = value;
            }
        }

        public HighlightSource Source
        {
            set
            {
                _source = value;
            }
        }

        public Texture2D Texture
        {
            set
            {
                _texture = value;
            }
        }

        public HighlightState State
        {
            get
            {
                return _state;
            }
        }

        public Color CurrentHighlightColor
        {
            get
            {
                return _currentHighlightColor;
            }
        }

        internal override void Initialize(IGameContext context)
        {
            _context = context;
            _entity = Entity as DrawableEntity;
            _interaction = Entity.GetComponent<InteractionComponent>();
        }

        internal override void SetEnable(bool enable)
        {
            base.SetEnable(enable);
            if (!enable)
            {
                _state = HighlightState.None;
                _highlightAmount = 0;
                _currentHighlightColor = Color.Transparent;
            }
        }

        public void Highlight()
        {
            // Comes on from where it is, so a highlight going out turns back smoothly.
            _state = HighlightState.In;
            _currentHighlightTime = _highlightAmount * inHighlightTime;
            _currentTimeout = 0;
        }

        public override void Load(XElement xmlElement, bool readRealtimeData)
        {
            xmlElement.CheckAttributes(attributesAndElements);
            _mode = xmlElement.GetEnum<HighlightMode>("mode", HighlightMode.Color);
            _source = xmlElement.GetEnum<HighlightSource>("source", HighlightSource.Pointed);
            string[] rgba = xmlElement.GetString("color", "255,255,255,255").Split(',');
            _highlightColor = new Color(int.Parse(rgba[0]), int.Parse(rgba[1]), int.Parse(rgba[2]), rgba.Length > 3 ? int.Parse(rgba[3]) : 255);
            _textureName = xmlElement.GetString("texture");
            inHighlightTime = xmlElement.GetFloat("inTime", 200);
            outHighlightTime = xmlElement.GetFloat("outTime", 200);
            inFormula = xmlElement.GetEnum<InterpolationFormula>("inFormula", InterpolationFormula.Linear);
            outFormula = xmlElement.GetEnum<InterpolationFormula>("outFormula", InterpolationFormula.Linear);
            _timeout = xmlElement.GetFloat("timeout");
        }

        protected override void LocalUpdate(GameTime gameTime)
        {
            // In rises by the in formula over the in time, Out falls by the out formula over the out
            // time. A pointed or held highlight goes out when the pointer leaves or lets go; a
            // clicked one, and any with a timeout, goes out once it has been full that long (ms).
            float elapsed = (float)gameTime.ElapsedGameTime.TotalMilliseconds;
            bool active = _interaction != null && SourceActive;
            bool released = _source != HighlightSource.ClickedOrTapped && !active;
            if (active && (_state == HighlightState.None || _state == HighlightState.Out))
                Highlight();
            switch (_state)
            {
                case HighlightState.In:
                    _currentHighlightTime += elapsed;
                    _highlightAmount = inHighlightTime > 0 ? Interpolate(inFormula, _currentHighlightTime / inHighlightTime) : 1;
                    if (_highlightAmount >= 1)
                    {
                        _state = HighlightState.Highlighted;
                        _currentTimeout = 0;
                    }
                    else if (released && _interaction != null)
                        GoOut();
                    break;
                case HighlightState.Highlighted:
                    _currentTimeout += elapsed;
                    if ((_timeout > 0 && _currentTimeout >= _timeout) || (released && _interaction != null))
                        GoOut();
                    break;
                case HighlightState.Out:
                    _currentHighlightTime += elapsed;
                    _highlightAmount = outHighlightTime > 0 ? _outFrom * (1 - Interpolate(outFormula, _currentHighlightTime / outHighlightTime)) : 0;
                    if (_highlightAmount <= 0)
                    {
                        _highlightAmount = 0;
                        _state = HighlightState.None;
                    }
                    break;
            }
            _currentHighlightColor = _highlightColor * _highlightAmount;
        }

        private float _outFrom;

        private void GoOut()
        {
            _state = HighlightState.Out;
            _outFrom = _highlightAmount;
            _currentHighlightTime = 0;
        }

        protected override void LocalDraw(GameTime gameTime)
        {
            if (_highlightAmount <= 0)
                return;
            // Colour mode tints the entity's sprite over itself; texture mode lays the texture on it.
            TransformationComponent transformation = Entity.GetComponent<TransformationComponent>();
            if (_mode == HighlightMode.Texture)
            {
                Rectangle bounds = transformation.Bounds;
                _context.Screen.SpriteBatch.Draw(_texture, bounds, Color.White * _highlightAmount * _context.Screen.TransitionAlpha);
                return;
            }
            SpriteComponent sprite = Entity.GetComponent<SpriteComponent>();
            if (sprite != null && sprite.CurrentTexture != null)
                _context.Screen.SpriteBatch.Draw(sprite.CurrentTexture, transformation.Bounds, _currentHighlightColor * _context.Screen.TransitionAlpha);
        }

        protected internal override void LoadContent()
        {
            if (_textureName != null)
                _texture = _context.Content.Load<Texture2D>(_textureName);
        }

        /// <summary>
        /// Comes from IDisposable, so an owner can release the component in a using block or
        /// through any code that handles IDisposable objects.
        /// </summary>
        public void Dispose()
        {
            // The texture belongs to the screen's content or to whoever gave it; only the links go.
            _texture = null;
            _interaction = null;
        }
    }
}
