using Microsoft.Xna.Framework.Content;
using System.Collections.Generic;

namespace BlocksGameExtensions
{
    public class gxLevelDescription
    {
        /// <summary>
        /// Defaults to the text "null", not a null reference.
        /// </summary>
        private string _levelName = "null";
        public string LevelName { get { return _levelName; } set { _levelName = value; } }

        private List<gxBlockDescription> _blocks = new List<gxBlockDescription>();
        public List<gxBlockDescription> Blocks { get { return _blocks; } set { _blocks = value; } }

        /// <summary>
        /// Add new Block to the current level and return it.
        /// </summary>
        public gxBlockDescription AddNewBlock()
        {
            _blocks.Add(new gxBlockDescription());

            // The block just added is always the last element.
            return _blocks[_blocks.Count-1];
        }
    }

    /// <summary>
    /// Custom reader for loading level description objects that can be used in the main XNA Game project
    /// </summary>
    public class gxLevelDescriptionReader : ContentTypeReader<gxLevelDescription>
    {
        public gxLevelDescriptionReader()
        {
        }

        protected override gxLevelDescription Read(ContentReader input, gxLevelDescription existingInstance)
        {
            if (existingInstance == null)
            {
                existingInstance = new gxLevelDescription();
            }

            // Read the remaining data from the file 
            existingInstance.LevelName = input.ReadString();
            // This replaces the whole list, so blocks already in a reused instance are dropped.
            // Each element is read by the reader registered for gxBlockDescription.
            existingInstance.Blocks = input.ReadObject<List<gxBlockDescription>>();

            return existingInstance;
        }
    }
}
