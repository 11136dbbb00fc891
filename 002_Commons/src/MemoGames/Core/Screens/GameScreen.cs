/*
 * Concrete memo game screen. It uses frames around the cards and 25 image assets with an empty
 * prefix, loaded as Images\Entities\1 to 25, so 50 cards. Escape returns to the main menu.
 */
using Commons;
using Commons.Core;
using Commons.Core.Memo;
using Commons.Entities;
using Commons.Screens;
using Commons.Screens.Memo;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MemoGames.Core.Screens
{
    public class GameScreen : BaseMemoGameScreen {
        public GameScreen() {
            useFrame = true;
        }

        protected override string GetEntitiesPreffix() {
            return "";
        }

        protected override int GetEntitiesCount() {
            return 25;
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
        }
        protected override void OnEscape()
        {
            Game1.Instance.GotoMainMenu();
        }
    }
}
