using Commons.Entities.Sprites;
using Microsoft.Xna.Framework;

namespace BabyPuzzle.Core.Entities
{
    /// <summary>A balloon that rises and is gone once it leaves the top of the screen.</summary>
    public class Balloon : Sprite
    {
        public Balloon() : base(@"Images\balloon")
        {
            Velocity = new Vector2(0, -3);
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            if (Y < -FrameHeight * Scale)
                Alive = false;
        }
    }
}
