using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace BlocksGameExtensions
{
    public class gxBlockDescription
    {
        public int BlockType { get; set; }
        
        public Vector2 Position { get; set; }
        
        public float Rotation { get; set; }

        public Color Color { get; set; }
    }

    /// <summary>
    /// Custom reader for loading Block Description objects that can be used in the main XNA Game project 
    /// </summary>
    public class gxBlockDescriptionReader : ContentTypeReader<gxBlockDescription>
    {
        public gxBlockDescriptionReader()
        {
        }

        /// <summary>
        /// Fields are read in the order they were written: type, position, rotation, color.
        /// Changing this order misreads every later value in the stream.
        /// </summary>
        protected override gxBlockDescription Read(ContentReader input, gxBlockDescription existingInstance)
        {
            // A non-null existing instance is filled in place instead of replaced.
            if (existingInstance == null)
            {
                existingInstance = new gxBlockDescription();
            }

            //
            // Read the remaining data from the file 
            //

            existingInstance.BlockType = input.ReadInt32();
            
            existingInstance.Position = input.ReadVector2();

            existingInstance.Rotation = input.ReadSingle();

            existingInstance.Color = input.ReadColor();

            return existingInstance;
        }
    }
}
