using Commons.Entities;

namespace BabyPuzzle.Core.Entities
{
    /// <summary>A balloon that rises and is gone once it leaves the top of the screen.</summary>
    public class Balloon : Bubble
    {
        public Balloon() : base(@"Images\balloon", 3)
        {
        }
    }
}
