/*
 * A sprite sheet named N is the TextureAtlas asset N, naming regions of the texture asset
 * N + "Texture". Each region becomes a texture of its own, named by the region, so sprite and
 * animation components use sheet regions like any other named texture.
 */
using System.Collections.Generic;
using System.Linq;
using BelveLin.XnaUtility;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace iQualevia.Entities.Components
{
    internal static class SpriteSheet
    {
        /// <summary>The sheet's regions by name, in name order, or only the ones asked for.</summary>
        public static List<KeyValuePair<string, Texture2D>> LoadRegions(ContentManager content, string spriteSheetName, IEnumerable<string> regionNames = null)
        {
            TextureAtlas atlas = content.Load<TextureAtlas>(spriteSheetName);
            Texture2D sheet = content.Load<Texture2D>(spriteSheetName + "Texture");
            var textures = new List<KeyValuePair<string, Texture2D>>();
            foreach (string name in regionNames ?? atlas.Regions.Keys.OrderBy(n => n, System.StringComparer.Ordinal))
            {
                Rectangle bounds = atlas.GetRegion(name).Bounds;
                Color[] data = new Color[bounds.Width * bounds.Height];
                sheet.GetData(0, bounds, data, 0, data.Length);
                Texture2D texture = new Texture2D(sheet.GraphicsDevice, bounds.Width, bounds.Height) { Name = name };
                texture.SetData(data);
                textures.Add(new KeyValuePair<string, Texture2D>(name, texture));
            }
            return textures;
        }
    }
}
