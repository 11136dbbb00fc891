/*
 * Loads a name-keyed set of texture regions from XNA content and looks regions up by name. The
 * reader takes the whole dictionary as one object and wraps it in a new atlas, whose lookups go
 * straight to that dictionary.
 */
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace BelveLin.XnaUtility
{
    public class TextureAtlasReader : ContentTypeReader<TextureAtlas>
    {
        public TextureAtlasReader()
        {
        }

        protected override TextureAtlas Read(ContentReader input, TextureAtlas existingInstance)
        {
            // Any existing instance is ignored, and a fresh atlas is built on every read.
            Dictionary<string, TextureRegion> regions = input.ReadObject<Dictionary<string, TextureRegion>>();

            return new TextureAtlas(regions);
        }
    }

    public class TextureAtlas
    {
        internal TextureAtlas(Dictionary<string, TextureRegion> regions)
        {
            // Keeps the given dictionary itself, so later edits through Regions change what
            // lookups see.
            this.Regions = regions;
        }

        public Dictionary<string, TextureRegion> Regions {get;set;}

        public bool ContainsTexture(string textureName)
        {
            return Regions.ContainsKey(textureName);
        }

        public TextureRegion GetRegion(string textureName)
        {
            TextureRegion region;

            if (this.Regions.TryGetValue(textureName, out region))
            {
                return region;
            }
            else
            {
                // An unknown name yields null rather than an exception, so callers must check the
                // result.
                return null;
            }
        }
    }

    public class TextureRegion
    {
        public Rectangle Bounds { get; set; }
        
        public Vector2 OriginTopLeft { get; set; }

        public Vector2 OriginCenter { get; set; }

        public Vector2 OriginBottomRight { get; set; }

        public bool Rotated { get; set; }
    }
}
