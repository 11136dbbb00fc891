using Commons.Entities.Sprites;
using Microsoft.Xna.Framework;

namespace Commons.Entities
{
    /// <summary>A bubble that rises and is gone once it leaves the top of the screen.</summary>
    public class Bubble : Sprite
    {
        public Bubble() : base(@"Images\bubble")
        {
            Velocity = new Vector2(0, -2);
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            if (Y < -FrameHeight * Scale)
                Alive = false;
        }
    }
}
