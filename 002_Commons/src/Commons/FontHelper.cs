/*
 * Loads the game's two sprite fonts, Default and Font28Nu, through its content manager, which
 * caches repeated loads.
 */
using Microsoft.Xna.Framework.Graphics;

namespace Commons
{
    public static class FontHelper
    {
        public static SpriteFont GetFont()
        {
            return GameBase.Instance.Content.Load<SpriteFont>(@"Fonts\Default");
        }

        public static SpriteFont GetFont28Nu()
        {
            return GameBase.Instance.Content.Load<SpriteFont>(@"Fonts\Font28Nu");
        }
    }
}
