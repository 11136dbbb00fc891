using System.Collections.Generic;
using Commons.Entities.Sprites;

namespace Commons.Components
{
    /// <summary>A group of sprites of one kind, drawn and updated together.</summary>
    public interface ISpriteGroup<out T> : IEnumerable<Sprite> where T : Sprite
    {
        void CreateHorizontalGroup(int size, int startXBorder, int offsetX, int YMinBorder, int YMaxTolerance = 150, bool shouldFloat = false);
        int DrawOrder { get; set; }
        bool UpdateSprites { get; set; }
        bool Visible { get; set; }
        int Count { get; }
        void Clear();
    }
}
