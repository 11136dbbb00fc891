/*
 * A component that also draws: Draw runs LocalDraw while the component is enabled and visible.
 * Components of one entity are drawn by DrawOrder.
 */
using Microsoft.Xna.Framework;

namespace iQualevia.Entities
{
    public abstract class DrawableEntityComponent : EntityComponent
    {
        private bool _visible = true;

        public int DrawOrder { get; set; }

        public bool Visible
        {
            get { return _visible; }
            set { _visible = value; }
        }

        public void Draw(GameTime gameTime)
        {
            if (Enabled && _visible)
                LocalDraw(gameTime);
        }

        protected virtual void LocalDraw(GameTime gameTime)
        {
        }
    }
}
