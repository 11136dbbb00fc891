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
            
        }

        protected internal override void LoadContent()
        {
            
        }

        public void SetTexture(string textureName, bool updateEntityTransform, Flipping flipping)
        {
            
        }
        
        /// <summary>
        /// Picks the texture by number instead of by name, with the same transform and flipping
        /// parameters as the overload above.
        /// </summary>
        public void SetTexture(int textureNum, bool updateEntityTransform, Flipping flipping)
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

        public void AddTexture(string textureName)
        {
			
		}

		public void AddSpriteSheetTexture(string spriteSheetName, string textureId)
		{
			
		}

		public void AddSpriteSheet(string spriteSheetName)
		{
			
		}

        public void AddTexture(Texture2D texture)
        {
            
        }
    }
}
