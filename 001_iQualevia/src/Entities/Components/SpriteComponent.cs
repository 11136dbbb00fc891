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
            {"texture", 0}, {"Texture", 0}, {"SpriteSheet", 0}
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
            foreach (KeyValuePair<string, List<string>> sheet in _spriteSheetTextureNames)
            {
                foreach (KeyValuePair<string, Texture2D> region in SpriteSheet.LoadRegions(_context.Content, sheet.Key, sheet.Value.Count > 0 ? sheet.Value : null))
                {
                    if (!_textures.ContainsKey(region.Key))
                        _textureNames.Add(region.Key);
                    _textures[region.Key] = region.Value;
                }
            }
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
            _spriteEffect = SpriteEffectsOf(flipping);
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
            // A sheet gives every region, or the ones its <Region name> children list.
            foreach (XElement sheetElement in xmlElement.Elements("SpriteSheet"))
            {
                AddSpriteSheet(sheetElement.GetString("name"));
                foreach (XElement region in sheetElement.Elements("Region"))
                    AddSpriteSheetTexture(sheetElement.GetString("name"), region.GetString("name"));
            }
        }

        protected override void LocalUpdate(GameTime gameTime)
        {
                
        }

        protected override void LocalDraw(GameTime gameTime)
        {
            DrawTexture(_context, _transformation, _currentTexture, _spriteEffect);
        }

        internal static SpriteEffects SpriteEffectsOf(Flipping flipping)
        {
            return flipping == Flipping.Horizontal ? SpriteEffects.FlipHorizontally
                : flipping == Flipping.Vertical ? SpriteEffects.FlipVertically : SpriteEffects.None;
        }

        /// <summary>Stretches the texture over the entity's scaled size, turned about its origin.</summary>
        internal static void DrawTexture(IGameContext context, TransformationComponent transformation, Texture2D texture, SpriteEffects effect)
        {
            if (texture == null || transformation == null)
                return;
            float scale = transformation.CurrentScale;
            Vector2 position = transformation.Position;
            Rectangle destination = new Rectangle((int)position.X, (int)position.Y,
                (int)(transformation.Width * scale), (int)(transformation.Height * scale));
            Vector2 origin = transformation.Width == 0 || transformation.Height == 0 ? Vector2.Zero
                : transformation.Origin * new Vector2(texture.Width / (float)transformation.Width, texture.Height / (float)transformation.Height);
            context.Screen.SpriteBatch.Draw(texture, destination, null, Color.White * context.Screen.TransitionAlpha,
                transformation.CurrentRotation, origin, effect, 0);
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
            _spriteSheetTextureNames = _spriteSheetTextureNames ?? new Dictionary<string, List<string>>();
            if (!_spriteSheetTextureNames.ContainsKey(spriteSheetName))
                _spriteSheetTextureNames.Add(spriteSheetName, new List<string>());
            _spriteSheetTextureNames[spriteSheetName].Add(textureId);
        }

		public void AddSpriteSheet(string spriteSheetName)
        {
            // An empty list stands for every region of the sheet.
            _spriteSheetTextureNames = _spriteSheetTextureNames ?? new Dictionary<string, List<string>>();
            if (!_spriteSheetTextureNames.ContainsKey(spriteSheetName))
                _spriteSheetTextureNames.Add(spriteSheetName, new List<string>());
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
