/*
 * Launches five balloon sprites from below a screen and keeps them, so they can be taken off
 * again; CreateBalloons first clears any earlier set.
 */
using System.Collections.Generic;
using Commons.Entities.Sprites;
using Commons.Screens;
using Microsoft.Xna.Framework;

namespace Commons.Components
{
    /// <summary>Balloons that rise across the screen at the end of a level.</summary>
    public class LevelEndRewardsProvider
    {
        private readonly BaseScreen screen;
        private readonly List<Sprite> balloons = new List<Sprite>();

        public LevelEndRewardsProvider(BaseScreen screen)
        {
            this.screen = screen;
        }

        public void CreateBalloons()
        {
            Clear();
            for (int i = 0; i < 5; i++)
            {
                Sprite balloon = screen.AddSprite(@"Images\balloon");
                // Spreads the balloons across the width: balloon 2 starts at x 555 to 605 and 0 to
                // 150 pixels below the bottom edge, and rises 3 to 5 pixels per update.
                balloon.Init(new Vector2(55 + i * 250 + 50 * (float)Sprite.GetNextRandom(), screen.ScreenHeight + 150 * (float)Sprite.GetNextRandom()));
                balloon.Velocity = new Vector2(0, -3 - 2 * (float)Sprite.GetNextRandom());
                balloons.Add(balloon);
            }
        }

        /// <summary>Takes the balloons off the screen.</summary>
        public void Clear()
        {
            foreach (Sprite balloon in balloons)
                balloon.Alive = false;
            balloons.Clear();
        }
    }
}
