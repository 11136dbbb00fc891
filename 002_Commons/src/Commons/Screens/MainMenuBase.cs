/*
 * Shared main-menu screen: on load it adds optional studio and title sprites from the configured
 * paths and builds a version label from the application version. Each frame it draws that label in
 * its own sprite batch before the base screen draws its sprites. Subclasses set the paths and
 * layout fields that LoadContent, Update and Draw read.
 */
using Commons;
using Commons.Core.Memo;
using Commons.Entities;
using Commons.Entities.Sprites;
using Commons.Screens;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Commons.Screens
{
    public class MainMenuBase : BaseScreen {
        public Sprite studio;
        private string version;
        public string StudioImagePath { get; set; }
        public string TitleImagePath { get; set; }
        public string Version { get; set; }
        protected Sprite title;
        public Vector2 StudioPosition { get; set; }
        public Vector2 VerPos = new Vector2(1050, 710);
        protected float verScale = 1;
        public int TitleTop = 80;
        public int StudioTop = 655;

        protected override void LoadContent() {
            base.LoadContent();
            studio = AddSpriteIfPathSet(StudioImagePath);
            // Both checks cover the case where AddSpriteIfPathSet gave back no studio sprite.
            if (studio != null) studio.Scale = 1.2f;
            if (studio != null) studio.SetPosition(StudioPosition);
            title = AddSpriteIfPathSet(TitleImagePath);
            version = "version: " + GameBase.GetApplicationVersion();
        }


        /// <summary>
        /// On the main menu, back exits the game instead of going to another screen. Returning true
        /// marks the press as handled.
        /// </summary>
        protected override bool GoBackIfPressed()
        {
            if (GameBase.Instance.IsBackPressed)
            {
                GameBase.Instance.DoExit();
                return true;
            }
            return false;
        }

        public override void Draw(GameTime gameTime)
        {
            CallBeginSpriteBatch(spriteBatch, SpriteSortMode.Deferred);
            if (version != string.Empty)
                spriteBatch.DrawString(FontHelper.GetFont(), version, VerPos, Color.DarkGreen, 0, Vector2.Zero, verScale, SpriteEffects.None, 0);
            spriteBatch.End();
            base.Draw(gameTime);
        }

        public override void Update(GameTime gameTime) {
            base.Update(gameTime);
            // The title's Y is reapplied every frame, so a subclass can change TitleTop at any
            // time without reloading.
            if (title != null) title.Y = TitleTop;
        }
    }
}
