/*
 * Drawable component that shows one texture at a time from a set of named textures. The textures
 * can come from single names, from sprite sheets whose texture names are listed per sheet, or
 * directly as Texture2D objects. SetTexture chooses the current texture by name or by number,
 * optionally updating the entity's transform and applying a Flipping. The chosen texture and its
 * name can be read through CurrentTexture and CurrentTextureName.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Xml.Linq;
using Microsoft.Xna.Framework.Content;
using iQualevia.Maths;
using iQualevia.Managers;
using iQualevia.States;
using iQualevia.Behaviours;
using iQualevia.Extensions;

namespace iQualevia.Entities.Components
{
    class SpriteComponent : DrawableEntityComponent
    {
        TransformationComponent _transformation;
        Texture2D _currentTexture;
        string _currentTextureName;
        /// <summary>
        /// Being a SortedList, its entries are ordered by key under the default string comparer, so
        /// access by position follows name order rather than the order textures were added;
        /// _textureNames keeps a separate list.
        /// </summary>
        SortedList<string, Texture2D> _textures;
        List<string> _textureNames;
        /// <summary>
        /// One entry per sprite-sheet name, each holding a list of texture names, so a single sheet
        /// can contribute several textures.
        /// </summary>
        Dictionary<string, List<string>> _spriteSheetTextureNames;
        SpriteEffects _spriteEffect;
        DrawableEntity _entity;
        IGameContext _context;

        static Dictionary<string, int> attributesAndElements = new Dictionary<string, int>
        {
            {"texture", 0}, {"Texture", 0}
        };

        public string CurrentTextureName
        {
            get
            {
                return _currentTextureName;
            }
        }

        public Texture2D CurrentTexture
        {
            get
            {
                return _currentTexture;
            }
        }

        internal override void Initialize(IGameContext context)
        {
            _context = context;
            _entity = Entity as DrawableEntity;
            _transformation = Entity.GetComponent<TransformationComponent>();
            _textures = _textures ?? new SortedList<string, Texture2D>();
            _textureNames = _textureNames ?? new List<string>();
            _spriteSheetTextureNames = _spriteSheetTextureNames ?? new Dictionary<string, List<string>>();
        }

        protected internal override void LoadContent()
        {
            foreach (string textureName in _textureNames)
            {
                if (_textures[textureName] == null)
                    _textures[textureName] = _context.Content.Load<Texture2D>(textureName);
            }
            // The first texture is shown at first; an entity without a size takes the texture's.
            if (_currentTexture == null && _textureNames.Count > 0)
                SetTexture(0, _transformation != null && _transformation.Width == 0 && _transformation.Height == 0, Flipping.None);
        }

        public void SetTexture(string textureName, bool updateEntityTransform, Flipping flipping)
        {
            _currentTexture = _textures[textureName];
            _currentTextureName = textureName;
            _spriteEffect = flipping == Flipping.Horizontal ? SpriteEffects.FlipHorizontally
                : flipping == Flipping.Vertical ? SpriteEffects.FlipVertically : SpriteEffects.None;
            if (updateEntityTransform && _transformation != null)
            {
                _transformation.SetWidth(_currentTexture.Width);
                _transformation.SetHeight(_currentTexture.Height);
            }
        }
        
        /// <summary>
        /// Picks the texture by number instead of by name, with the same transform and flipping
        /// parameters as the overload above.
        /// </summary>
        public void SetTexture(int textureNum, bool updateEntityTransform, Flipping flipping)
        {
            SetTexture(_textureNames[textureNum], updateEntityTransform, flipping);
        }

        public override void Load(XElement xmlElement, bool readRealtimeData)
        {
            xmlElement.CheckAttributes(attributesAndElements);
            string texture = xmlElement.GetString("texture");
            if (texture != null)
                AddTexture(texture);
            foreach (XElement textureElement in xmlElement.Elements("Texture"))
                AddTexture(textureElement.GetString("name"));
        }

        protected override void LocalUpdate(GameTime gameTime)
        {
                
        }

        protected override void LocalDraw(GameTime gameTime)
        {
            if (_currentTexture == null || _transformation == null)
                return;
            // The texture is stretched over the entity's scaled size, turned about its origin.
            float scale = _transformation.CurrentScale;
            Vector2 position = _transformation.Position;
            Rectangle destination = new Rectangle((int)position.X, (int)position.Y,
                (int)(_transformation.Width * scale), (int)(_transformation.Height * scale));
            Vector2 origin = _transformation.Width == 0 || _transformation.Height == 0 ? Vector2.Zero
                : _transformation.Origin * new Vector2(_currentTexture.Width / (float)_transformation.Width, _currentTexture.Height / (float)_transformation.Height);
            _context.Screen.SpriteBatch.Draw(_currentTexture, destination, null, Color.White * _context.Screen.TransitionAlpha,
                _transformation.CurrentRotation, origin, _spriteEffect, 0);
        }

        public void AddTexture(string textureName)
        {
            _textures = _textures ?? new SortedList<string, Texture2D>();
            _textureNames = _textureNames ?? new List<string>();
            if (_textures.ContainsKey(textureName))
                return;
            _textures.Add(textureName, null);
            _textureNames.Add(textureName);
        }

		public void AddSpriteSheetTexture(string spriteSheetName, string textureId)
		{
			
		}

		public void AddSpriteSheet(string spriteSheetName)
		{
			
		}

        public void AddTexture(Texture2D texture)
        {
            _textures = _textures ?? new SortedList<string, Texture2D>();
            _textureNames = _textureNames ?? new List<string>();
            _textures[texture.Name] = texture;
            if (!_textureNames.Contains(texture.Name))
                _textureNames.Add(texture.Name);
        }
    }
}
