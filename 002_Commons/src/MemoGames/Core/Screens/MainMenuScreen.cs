/*
 * Main menu with three difficulty buttons stacked below the screen center. Clicking one sets the
 * difficulty on the game screen's shared logic, chosen by the button's asset-name suffix, and
 * switches to the game screen. LoadContent adjusts the layout fields, builds the base content and,
 * when googleRelease is set, adds rate and more-games buttons. Update recomputes the studio sprite
 * and version label positions from the hard button every frame.
 */
using System;
using Commons;
using Commons.Core.Memo;
using Commons.Entities;
using Commons.Entities.Sprites;
using Commons.Screens;
using Commons.Utilities;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MemoGames.Core.Screens
{
    public class MainMenuScreen : MainMenuBase
    {
        Button easy, medium, hard;
        private bool googleRelease = true;

	    public MainMenuScreen() {
            TitleImagePath = @"Images\title";
            StudioImagePath = @"Images\TelviLia128";
            this.DrawOrder = 100;
	    }

        protected override void LoadContent() {
            verScale = 0.8f;
            TitleTop = 140;
            SpriteFont font = FontHelper.GetFont28Nu();
            base.LoadContent();
            AddMenuButtons();
            if (googleRelease) {
                Button rateMe = AddRateMeButton("fruits_vegies_memo");
                rateMe.SetPosition(16, 16);
                Button ads = AddMoreGamesButton();
                ads.SetPosition(rateMe.X + rateMe.FrameWidth + 16, rateMe.Y);
            }
        }

        private void AddMenuButtons() {
            easy = AddButton(@"Images\MainMenu\diff_e", false, "");
            this.CenterSprite(easy);
            // Easy ends 80 px below its centered spot, minus its own height; medium and hard
            // follow one medium-button height apart. With a height of 60 that gives center+20,
            // center+80 and center+140.
            easy.Y += 80;
            easy.SetPosition(easy.Position.MoveBy(0, -easy.FrameHeight));
            medium = AddButton(@"Images\MainMenu\diff_m", false, "");
            this.CenterSprite(medium);
            medium.SetPosition(easy.Position.MoveBy(0, medium.FrameHeight));
            hard = AddButton(@"Images\MainMenu\diff_h", false, "");
            this.CenterSprite(hard);
            hard.SetPosition(medium.Position.MoveBy(0, medium.FrameHeight));

            easy.OnClick += OnMenuButton;
            medium.OnClick += OnMenuButton;
            hard.OnClick += OnMenuButton;
        }

        private void OnMenuButton(object sender, EventArgs e) {
            MemoGameLogic logic = Game1.Instance.GameMemoScreen.Logic;
            string path = (sender as Sprite).DefaultAssetName;
            // Asset paths ending in _e map to Easy and _m to Medium; anything else maps to Hard.
            if (path.EndsWith("_e")) logic.CurrentDifficulty = MemoGameLogic.Difficulty.Easy;
            else if (path.EndsWith("_m")) logic.CurrentDifficulty = MemoGameLogic.Difficulty.Medium;
            else logic.CurrentDifficulty = MemoGameLogic.Difficulty.Hard;
            Game1.Instance.GotoGameScreen();
        }

        public override void Update(GameTime gameTime) {
            base.Update(gameTime);
            // The studio sprite sits just under the hard button, overlapping it by 5 px. The
            // version label is placed 240 right and 55 down from the studio sprite.
            StudioPosition = hard.Position.MoveBy(0, hard.FrameHeight-5);
            verScale = 0.8f;
            VerPos = StudioPosition.MoveBy(240, 55);
            studio.SetPosition(StudioPosition);
            if (googleRelease) {
                rateMe.SetPosition(16, ScreenHeight - 16 - rateMe.FrameHeight);
                moreGames.SetPosition(ScreenWidth - moreGames.FrameWidth - 16,
                                  ScreenHeight - 16 - moreGames.FrameHeight);
            }
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
        }
    }
}
