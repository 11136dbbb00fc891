using Commons.Entities.Sprites;
using Microsoft.Xna.Framework;

namespace Commons.Entities
{
    /// <summary>A bubble that rises and is gone once it leaves the top of the screen.</summary>
    public class Bubble : Sprite
    {
        public Bubble() : this(@"Images\bubble", 2)
        {
        }

        protected Bubble(string texturePath, float speed) : base(texturePath)
        {
            Velocity = new Vector2(0, -speed);
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            if (Y < -FrameHeight * Scale)
                Alive = false;
        }
    }
}
