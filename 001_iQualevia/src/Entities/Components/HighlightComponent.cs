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

        /// <summary>
        /// This property and the ones below it have setters only; after assignment, their effect
        /// can be observed only through State and CurrentHighlightColor.
        /// </summary>
        public float InTime
        {
            set
            {
                
            }
        }

        public float OutTime
        {
            set
            {
                
            }
        }

        public InterpolationFormula InFormula
        {
            set
            {
               
            }
        }

        public InterpolationFormula OutFormula
        {
            set
            {
             
            }
        }

        public float Timeout
        {
            set
            {
                
            }
        }

        public HighlightMode Mode
        {
            set
            {
               
            }
        }

        public Color HighlightColor
        {
            set
            {
               
            }
        }

        public HighlightSource Source
        {
            set
            {
               
            }
        }

        public Texture2D Texture
        {
            set
            {
                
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
            
        }

        internal override void SetEnable(bool enable)
        {
            
        }

        public void Highlight()
        {
            
        }

        public override void Load(XElement xmlElement, bool readRealtimeData)
        {
           
        }

        protected override void LocalUpdate(GameTime gameTime)
        {
            
        }

        protected override void LocalDraw(GameTime gameTime)
        {
            
        }

        protected internal override void LoadContent()
        {
            
        }

        /// <summary>
        /// Comes from IDisposable, so an owner can release the component in a using block or
        /// through any code that handles IDisposable objects.
        /// </summary>
        public void Dispose()
        {
            
        }
    }
}
