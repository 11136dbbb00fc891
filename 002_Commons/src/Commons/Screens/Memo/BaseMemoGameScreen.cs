/*
 * Runs a pairs-matching card game. Each image asset is loaded twice as two MemoSprite cards, and
 * each card is covered by a clickable reverse button and, optionally, a frame. Init picks random
 * pairs for the current difficulty, deals them into row panels and resets the score and level-end
 * state; it runs from Initialize and again from the next-level button. Clicking reverses fills
 * firstRevealed and then secRevealed. Update waits 500 ms, scores a match or mismatch, then clears
 * both. When every dealt card is matched, Update shows the rewards, applause, best score and
 * next-level button once per level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Commons.Components;
using Commons.Core.Memo;
using Commons.Entities;
using Commons.Entities.Memo;
using Commons.Entities.Sprites;
using Commons.Particles;
using Commons.Screens;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MonoGame.Samples.AdMob;

namespace Commons.Screens.Memo {
    public abstract class BaseMemoGameScreen : BaseScreen {
        /// <summary>
        /// Row panels are cached per difficulty and created on first use by EnsurePanels, so
        /// returning to a difficulty reuses its panels.
        /// </summary>
        private Dictionary<MemoGameLogic.Difficulty, List<SpritesPanel>> panels = new Dictionary<MemoGameLogic.Difficulty, List<SpritesPanel>>();
        /// <summary>
        /// Every card, two per image asset; filled once by EnsureEntities.
        /// </summary>
        private List<MemoSprite> entities = new List<MemoSprite>();
        /// <summary>
        /// One reverse button per card, found again through its Parent by GetReverse.
        /// </summary>
        private List<Button> reverses = new List<Button>();
        private List<Sprite> frames = new List<Sprite>();
        /// <summary>
        /// Cards dealt in the current level; the level counts as done when all of them are Matched.
        /// </summary>
        private List<MemoSprite> levelEntities = new List<MemoSprite>();
        public MemoGameLogic Logic;
        /// <summary>
        /// Cards flipped in the current turn; both non-null means a pair is waiting to be
        /// evaluated.
        /// </summary>
        private MemoSprite firstRevealed, secRevealed;
        /// <summary>
        /// False until Update first sees both cards revealed, at which point the delay timer
        /// starts.
        /// </summary>
        private bool pairEvaluated;
        private TimeTracker trPairEvaluated = new TimeTracker();
        /// <summary>
        /// Reset in Init; clicks in the first 300 ms after that are ignored.
        /// </summary>
        private TimeTracker trLasting = new TimeTracker();
        private ParticleEngine particlesOne, particlesTwo;
        private Sprite bestScoreImg;
        private Button nextLevel;
        private LevelEndRewardsProvider levelEndRewardsProvider;
        protected bool useFrame = false;
        /// <summary>
        /// Counts next-level clicks. The post-increment test passes on the fourth click (values 0,
        /// 1, 2 fail, 3 &gt; 2 passes), which shows an ad and resets the counter.
        /// </summary>
        private int nextAdsCounter = 0;
        private int score = 0;
        /// <summary>
        /// Null until a level is finished; Draw shows 0 meanwhile.
        /// </summary>
        private int? bestScore = null;
        private bool levelDoneStuffShown = false;
        /// <summary>
        /// Grid sizes are Easy 2 rows × 3, Medium 3 × 4 and Hard 4 × 5, giving 6, 12 and 20 cards.
        /// These match the 3, 6 and 10 pairs picked in GetEntitiesForLevel.
        /// </summary>
        private const int MiddleRowsNumber = 3;
        private const int HardRowsNumber = 4;
        private const int MiddleColNumber = 4;
        private const int HardColNumber = 5;

        public BaseMemoGameScreen() {
            Logic = new MemoGameLogic();
        }

        public override void Initialize() {
            base.Initialize();
            Init();
        }

        /// <summary>
        /// Order matters. Cards and panels must exist before dealing. All reverses and frames are
        /// hidden first, so only dealt cards show them again. Panels are positioned after being
        /// filled because PositionPanel reads their first item's height. bestScoreImg, nextLevel
        /// and levelEndRewardsProvider come from LoadContent.
        /// </summary>
        private void Init() {
            EnsureEntities();
            EnsurePanels();
            foreach (var reverse in reverses) reverse.Visible = false;
            foreach (var frame in frames) frame.Visible = false;
            LoadEntitiesToPanels();
            PositionPanels();
            bestScoreImg.Visible = false;
            nextLevel.Visible = false;
            nextLevel.Flicker = false;
            score = 0;
            levelDoneStuffShown = false;
            pairEvaluated = false;
            trLasting.Reset();
            levelEndRewardsProvider.Clear();
        }

        protected override void LoadContent() {
            base.LoadContent();
            AudioService.LoadSoundsAsync(new[] { "applause", "hammer", "fairy" });
            particlesOne = new ParticleEngine(@"Images\star");
            particlesOne.Scale = 1.2f;
            particlesTwo = new ParticleEngine(@"Images\star");
            particlesTwo.Scale = 1.2f;
            bestScoreImg = AddSprite(@"Images\best_score", true);
            bestScoreImg.Scale = .75f;
            this.CenterSprite(bestScoreImg);
            bestScoreImg.SetPosition(bestScoreImg.X, bestScoreImg.Y - bestScoreImg.FrameHeight * 2);
            nextLevel = CreateNextLevelButton();
            this.CenterSprite(nextLevel);
            nextLevel.OnClick += next_OnClick;
            // EnsureEntities returns early once any card exists, so calling it from both here and
            // Init creates the cards only once.
            EnsureEntities();
            this.DrawOrder = 10;
            levelEndRewardsProvider = new LevelEndRewardsProvider(this);
        }

        void next_OnClick(object sender, EventArgs e) {
            // Clicks count only after the level-end state has been shown.
            if (levelDoneStuffShown) {
                if (nextAdsCounter++ > 2) {
                    nextAdsCounter = 0;
                    InterstitialAdsManager.Instance.ShowAdIfReady();
                }
                nextLevel.WorkOnNotVisible = false;
                Init();
            }
        }

        private void EnsureEntities() {
            if (entities.Any()) return;

            int resCount = GetEntitiesCount();
            for (int i = 0; i < resCount; i ++ )
            {
                // Called twice with the same index so each asset yields a matching pair; index 0
                // loads prefix + "1".
                AddSprite(i);
                AddSprite(i);
            }
        }

        private void AddSprite(int i)
        {
            MemoSprite s = new MemoSprite(@"Images\Entities\" + GetEntitiesPreffix() + (i + 1));
            entities.Add(s);
            s.Visible = false;
            Sprite frame;
            if (useFrame) {
                frame = AddSprite(@"Images\Entities\rama", true);
                frame.AttachTo(s);
                frames.Add(frame);
            }
            Button reverse = AddButton(@"Images\Entities\reverse", false);
            reverse.Visible = false;
            reverse.FollowParent = true;
            // The reverse follows its card and covers it; clicking it reveals the card beneath.
            reverse.AttachTo(s, new Vector2(1, 1));
            reverse.OnClick += reverse_onClick;
            reverses.Add(reverse);
        }

        protected abstract int GetEntitiesCount();
        protected abstract string GetEntitiesPreffix();

        public void reverse_onClick(object sender, EventArgs e)
        {
            // Ignores clicks in the first 300 ms after Init and while a pair is still being
            // evaluated, so at most two cards are face up.
            if (trLasting.TotalMiliseconds < 300) return;
            if (BothRevealed()) return;

            // The clicked reverse's parent is the card it covers; hiding the reverse shows that
            // card.
            Sprite reverse = sender as Sprite;
            reverse.Visible = false;
            if (firstRevealed == null) {
                firstRevealed = reverse.Parent as MemoSprite;
            }
            else {
                secRevealed = reverse.Parent as MemoSprite;
                // Clearing pairEvaluated makes Update restart the 500 ms delay for this pair.
                pairEvaluated = false;
            }
        }

        private void EnsurePanels() {
            if (!panels.ContainsKey(Logic.CurrentDifficulty)) {
                List<SpritesPanel> newPanels = new List<SpritesPanel>();
                int rows = 2;
                if (Logic.CurrentDifficulty == MemoGameLogic.Difficulty.Medium) rows = MiddleRowsNumber;
                else if (Logic.CurrentDifficulty == MemoGameLogic.Difficulty.Hard) rows = HardRowsNumber;
                for (int row = 0; row < rows; row++) {
                    SpritesPanel p = new SpritesPanel();
                    p.ItemsPadding = 16;
                    newPanels.Add(p);
                }
                panels[Logic.CurrentDifficulty] = newPanels;
            }
        }

        private void PositionPanels() {
            List<SpritesPanel> currentPanels = panels[Logic.CurrentDifficulty];
            for (int row = 0; row < currentPanels.Count; row++) {
                currentPanels[row].SetCenterPosition();
                PositionPanel(row, currentPanels[row]);
            }
        }

        private void LoadEntitiesToPanels() {
            List<SpritesPanel> currentPanels = panels[Logic.CurrentDifficulty];
            List<MemoSprite> levelEntities = GetEntitiesForLevel();
            // The field gets its own copy, so removing dealt cards from the local list below
            // leaves the field intact for the completion check.
            this.levelEntities.Clear();
            this.levelEntities.AddRange(levelEntities);
            for (int row = 0; row < currentPanels.Count; row++) {
                AddEntitiesToPanel(currentPanels[row], levelEntities);
                currentPanels[row].Refresh();
            }
        }

        private void PositionPanel(int row, SpritesPanel panel) {
            if (Logic.CurrentDifficulty == MemoGameLogic.Difficulty.Easy)
            {
                if (row == 0)
                {
                    // Easy panels start centered; row 0 moves up by half a card. With a card
                    // height of 100 and padding of 16, row 0 ends at centerY − 50 and row 1 at
                    // centerY + 66.
                    panel.SetPosition(new Vector2(panel.Position.X, panel.Position.Y - panel.ElementAt(0).Sprite.FrameHeight / 2));
                }
                else
                {
                    float y = panel.Position.Y + panel.ElementAt(0).Sprite.FrameHeight / 2;
                    panel.SetPosition(new Vector2(panel.Position.X, y + panel.ItemsPadding));
                }
            }
            else {
                int rows = MiddleRowsNumber;
                if (Logic.CurrentDifficulty == MemoGameLogic.Difficulty.Hard) rows = HardRowsNumber;
                // The first card's height is used for every row, so all cards are treated as the
                // same height.
                int entitiesHeight = entities[0].FrameHeight;
                // Worked example for Hard with a card height of 100: total = 4·100 + 3·16 = 448.
                // startY = screenHeight/2 − 224, and row 2 sits at startY + 232.
                int totalHeight = rows * entitiesHeight + (rows - 1) * panel.ItemsPadding;
                int startY = GameBase.Instance.GetScaledHeight() / 2 - totalHeight / 2;
                panel.SetPosition(new Vector2(panel.Position.X, startY + row * entitiesHeight + row * panel.ItemsPadding));
            }
            panel.Refresh();
        }

        private List<MemoSprite> GetEntitiesForLevel()
        {
            List<MemoSprite> ents = new List<MemoSprite>();
            // Picks distinct assets by redrawing any candidate whose asset name is already chosen.
            // The loop therefore ends only if at least entsForLevel distinct assets exist.
            int entsForLevel = 3;
            if (Logic.CurrentDifficulty == MemoGameLogic.Difficulty.Medium) entsForLevel = 6;
            else if (Logic.CurrentDifficulty == MemoGameLogic.Difficulty.Hard) entsForLevel = 10;

            for (int i = 0; i < entsForLevel; i++ )
            {
                MemoSprite ent;
                do
                {
                    int randomIndex = (int)(Sprite.GetNextRandom() * this.entities.Count);
                    ent = this.entities[randomIndex];
                } while (ents.Any(s => s.DefaultAssetName == ent.DefaultAssetName));
                ents.Add(ent);
            }
            // The second pass adds each chosen card's twin. Single finds the one other card with
            // the same asset name, so Hard ends with 10 pairs, or 20 cards.
            for (int i = 0; i < entsForLevel; i++)
            {
                MemoSprite newEnt = entities.Single(s => s.DefaultAssetName == ents[i].DefaultAssetName && s != ents[i]);
                ents.Add(newEnt);
            }
            return ents;
        }

        /// <summary>
        /// Deals one row by drawing random cards from the remaining list and removing each one as
        /// it is dealt, so rows never share a card. Each dealt card is reset to unmatched and fully
        /// opaque, with its reverse and frame shown.
        /// </summary>
        private void AddEntitiesToPanel(SpritesPanel panel, List<MemoSprite> levelEntities)
        {
            panel.Clear();
            // Cards per row: 3, 4 or 5.
            int columns = 3;
            if (Logic.CurrentDifficulty == MemoGameLogic.Difficulty.Medium) columns = MiddleColNumber;
            if (Logic.CurrentDifficulty == MemoGameLogic.Difficulty.Hard) columns = HardColNumber;
            for (int i = 0; i < columns; i++ )
            {
                int randomIndex = (int)(Sprite.GetNextRandom() * (levelEntities.Count - 1));
                MemoSprite ent = levelEntities[randomIndex];
                ent.Matched = false;
                ent.SetAlpha(1);
                Button reverse = GetReverse(ent);
                reverse.Visible = true;
                Sprite frame = GetFrame(ent);
                if (frame != null) frame.Visible = true;
                bool exists = panel.Any(item => item.Sprite == ent);
                if (exists) throw new Exception("ent already in panel!");
                panel.AddItem(ent);
                ent.Visible = true;
                levelEntities.Remove(ent);
            }
        }

        private Sprite GetFrame(Sprite ent) {
            // Null when the screen has no frames (useFrame is false).
            return frames.Where(i => i.Parent == ent).SingleOrDefault();
        }

        private Button GetReverse(Sprite ent)
        {
            // Single expects exactly one reverse per card.
            return reverses.Where(i => i.Parent == ent).Single();
        }

        /// <summary>
        /// Draws the score texts, panels and particles in one batch, then the base screen. The
        /// next-level button is drawn in a separate batch after that, so it appears over the base
        /// screen's content.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            CallBeginSpriteBatch(spriteBatch, SpriteSortMode.Deferred);
            string s = "Score: ";
            Vector2 pos = new Vector2(60, 60);
            SpriteFont font = FontHelper.GetFont28Nu();
            spriteBatch.DrawString(font, s, pos, Color.DarkMagenta);
            Vector2 size = font.MeasureString(s);
            // The value is placed right after its label by shifting by the measured label width.
            spriteBatch.DrawString(font, score.ToString(), pos.MoveBy(size.X, 0), Color.Blue);
            pos = new Vector2(60, 60 + size.Y + 16);
            spriteBatch.DrawString(font, "Best Score: ", pos, Color.DarkMagenta);
            size = font.MeasureString("Best Score: ");
            spriteBatch.DrawString(font, (bestScore ?? 0).ToString(), pos.MoveBy(size.X, 0), Color.Blue);
            foreach (SpritesPanel panel in panels[Logic.CurrentDifficulty]) {
                panel.Draw(spriteBatch, gameTime);
            }
            particlesTwo.Draw(spriteBatch);
            particlesOne.Draw(spriteBatch);
            spriteBatch.End();
            base.Draw(gameTime);

            CallBeginSpriteBatch(spriteBatch, SpriteSortMode.Deferred);
            nextLevel.Draw(spriteBatch, gameTime);
            spriteBatch.End();
        }

        public override void Update(GameTime gameTime)
        {
            particlesOne.Update();
            particlesTwo.Update();
            foreach (SpritesPanel panel in panels[Logic.CurrentDifficulty]) {
                panel.Update(gameTime);
            }
            // Two-phase wait: the first frame with both cards revealed starts the timer. After 500
            // ms the pair is compared by asset name and both slots are cleared, which allows
            // clicks again.
            if (BothRevealed()) {
                if (pairEvaluated == false) {
                    trPairEvaluated.Reset();
                    pairEvaluated = true;
                }
                else if (trPairEvaluated.TotalMiliseconds > 500) {
                    if (firstRevealed.DefaultAssetName == secRevealed.DefaultAssetName)
                    {
                        OnMatch();
                    }
                    else {
                        OnMisMatch();
                    }
                    firstRevealed = null;
                    secRevealed = null;
                }
            }

            // Runs every frame; levelDoneStuffShown limits the rewards to once per level until
            // Init resets it.
            if (levelEntities.All(i => i.Matched)) {
                if (levelDoneStuffShown == false) {
                    levelEndRewardsProvider.CreateBalloons();
                    levelDoneStuffShown = true;
                    AudioService.PlaySound("applause");
                    // The best score is replaced when none exists yet or the new score is strictly
                    // higher. With a best of 3 and a score of 3, the old best stays.
                    if (!(bestScore != null && score <= (int)bestScore)) {
                        bestScore = score;
                        bestScoreImg.Visible = true;
                    }
                    nextLevel.Flicker = true;
                    nextLevel.WorkOnNotVisible = true;
                    nextLevel.Visible = true;
                }
            }
            base.Update(gameTime);
        }

        /// <summary>
        /// A mismatch shows both reverses again, which covers the cards, and costs a point, so the
        /// score can go negative.
        /// </summary>
        private void OnMisMatch() {
            AudioService.PlaySound("error");
            Button reverse = GetReverse(firstRevealed);
            reverse.Visible = true;
            reverse = GetReverse(secRevealed);
            reverse.Visible = true;
            score--;
        }

        private void OnMatch() {
            AudioService.PlaySound("fairy");
            firstRevealed.Matched = true;
            secRevealed.Matched = true;
            // Each burst starts at its card's center: the card's position plus half its frame
            // size.
            particlesOne.EmitterLocation = firstRevealed.Position.MoveBy(firstRevealed.FrameWidth / 2, firstRevealed.FrameHeight / 2);
            particlesOne.Emit();
            particlesTwo.EmitterLocation = secRevealed.Position.MoveBy(secRevealed.FrameWidth / 2, secRevealed.FrameHeight / 2);
            particlesTwo.Emit();
            score++;
        }

        private bool BothRevealed() {
            return firstRevealed != null && secRevealed != null;
        }
    }
}
