using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace MonsterGameContentData
{
    public class gxSpriteDescription
    {
        public string AssetName { get; set; }

        public Vector2 Position { get; set; }

        public float Rotation { get; set; }
    }

    /// <summary>
    /// Custom reader for loading Sprite Description objects that can be used in the main XNA Game project 
    /// </summary>
    public class gxSpriteDescriptionReader : ContentTypeReader<gxSpriteDescription>
    {
        public gxSpriteDescriptionReader()
        {
        }

        /// <summary>
        /// Reads the asset name, position and rotation in that order. The order must match the
        /// written content, or the later fields come out wrong.
        /// </summary>
        protected override gxSpriteDescription Read(ContentReader input, gxSpriteDescription existingInstance)
        {
            if (existingInstance == null)
            {
                existingInstance = new gxSpriteDescription();
            }

            //
            // Read the remaining data from the file 
            //

            existingInstance.AssetName = input.ReadString();

            existingInstance.Position = input.ReadVector2();

            existingInstance.Rotation = input.ReadSingle();

            return existingInstance;
        }
    }
}
