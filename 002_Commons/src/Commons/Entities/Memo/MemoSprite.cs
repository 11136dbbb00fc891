using Commons.Entities.Sprites;

namespace Commons.Entities.Memo
{
    /// <summary>A memo card; Matched once it and its twin were turned up together.</summary>
    public class MemoSprite : Sprite
    {
        public MemoSprite() { }

        public MemoSprite(string assetName) : base(assetName) { }

        public bool Matched { get; set; }
    }
}
