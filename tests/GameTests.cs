/*
 * xUnit tests that drive real game instances frame by frame with RunOneFrame and read their
 * private fields by reflection. MemoGamesTests cover the menu's difficulty choice, pair matching
 * and scoring, the best score and the next level. PuzzleTests cover piece snapping and level
 * progression. SpriteRulesTests cover button clicks, parent attachment and panel layout. Parallel
 * runs are disabled for the whole assembly, because the games go through the static
 * GameBase.Instance and the static InputHandler, so only one test may touch them at a time. Sleeps
 * between frames let timed effects pass in real time.
 */
using System.Reflection;
using Commons;
using Commons.Components;
using Commons.Entities;
using Commons.Entities.Memo;
using Commons.Entities.Sprites;
using Commons.Core.Memo;
using MemoGames;
using BabyPuzzle;
using BabyPuzzle.Core.Screens;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Reads the games' private state and runs their frames.</summary>
    static class Games
    {
        /// <summary>
        /// Walks up the base types, because GetField on a derived type does not return private
        /// fields declared in a base class. Throws MissingFieldException when no type in the chain
        /// has the name.
        /// </summary>
        public static T Field<T>(object o, string name)
        {
            for (var t = o.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (f != null) return (T)f.GetValue(o);
            }
            throw new MissingFieldException(name);
        }

        public static void Call(object o, string name)
        {
            // Looks only for non-public instance methods and invokes them without arguments.
            o.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(o, null);
        }

        public static void Frames(Microsoft.Xna.Framework.Game game, int n = 2)
        {
            // Runs n full update-and-draw frames, two by default.
            for (int i = 0; i < n; i++) game.RunOneFrame();
        }
    }

    public class MemoGamesTests : IDisposable
    {
        private readonly Game1 game = new Game1();

        public MemoGamesTests()
        {
            // Two frames let the game initialise and the main menu run its first update before any
            // test acts.
            Games.Frames(game);
        }

        public void Dispose() { game.Dispose(); }

        private void Start(string button)
        {
            // The menu's buttons are taken from the sprites list that BaseScreen keeps.
            var menuButtons = Games.Field<List<Sprite>>(game.MainMenu, "sprites").OfType<Button>();
            // Single requires exactly one button with that asset name, so the menu-button suffix
            // picks the button.
            menuButtons.Single(b => b.DefaultAssetName == @"Images\MainMenu\" + button).PerformClick();
            Games.Frames(game);
            // The sleep gives the newly shown game screen time to pass its time-based steps.
            Thread.Sleep(350);
        }

        /// <summary>
        /// The dealt cards as the game screen holds them; each read reflects the current deal.
        /// </summary>
        private List<MemoSprite> Cards { get { return Games.Field<List<MemoSprite>>(game.GameMemoScreen, "levelEntities"); } }
        private int Score { get { return Games.Field<int>(game.GameMemoScreen, "score"); } }

        private void Reveal(MemoSprite a, MemoSprite b)
        {
            var reverses = Games.Field<List<Button>>(game.GameMemoScreen, "reverses");
            // Calls the click handler directly with the card-back button whose Parent is each
            // card, bypassing mouse input.
            game.GameMemoScreen.reverse_onClick(reverses.Single(r => r.Parent == a), EventArgs.Empty);
            game.GameMemoScreen.reverse_onClick(reverses.Single(r => r.Parent == b), EventArgs.Empty);
            // One frame, a 550 ms sleep, then another frame, so that the screen's delayed check of
            // the revealed pair runs.
            Games.Frames(game, 1);
            Thread.Sleep(550);
            Games.Frames(game, 1);
        }

        private void MatchAll()
        {
            // Cards are grouped by asset, so each unmatched group is a pair, revealed by its First
            // and Last. ToList fixes the groups before revealing changes Matched.
            foreach (var pair in Cards.Where(c => !c.Matched).GroupBy(c => c.DefaultAssetName).ToList())
                Reveal(pair.First(), pair.Last());
            // One more frame lets the screen notice that the last pair finished the level.
            Games.Frames(game, 1);
        }

        [Fact]
        public void MenuButtonSetsDifficultyFromItsSuffixAndDealsItsPairs()
        {
            // The "m" suffix selects Medium, which deals 12 cards in 6 pairs.
            Start("diff_m");

            Assert.Equal(MemoGameLogic.Difficulty.Medium, game.GameMemoScreen.Logic.CurrentDifficulty);
            Assert.Contains(game.GameMemoScreen, game.Components);
            Assert.Equal(12, Cards.Count);
            Assert.Equal(6, Cards.Select(c => c.DefaultAssetName).Distinct().Count());
        }

        [Fact]
        public void MismatchCostsAPointAndShowsBacksAgainThenMatchScores()
        {
            Start("diff_e");
            var first = Cards[0];
            var other = Cards.First(c => c.DefaultAssetName != first.DefaultAssetName);
            Reveal(first, other);

            // A mismatch costs one point, and both card backs show again.
            Assert.Equal(-1, Score);
            Assert.All(Games.Field<List<Button>>(game.GameMemoScreen, "reverses").Where(r => r.Parent == first || r.Parent == other),
                r => Assert.True(r.Visible));
            Assert.False(first.Matched);

            // The matching pair adds one point, so -1 becomes 0.
            Reveal(first, Cards.Last(c => c.DefaultAssetName == first.DefaultAssetName));

            Assert.Equal(0, Score);
            Assert.True(first.Matched);
        }

        [Fact]
        public void LevelEndKeepsOnlyAStrictlyHigherBestAndNextDealsANewLevel()
        {
            Start("diff_e");
            // Easy deals three pairs, and matching them all without a mismatch scores 3, which
            // becomes the best score.
            MatchAll();
            var next = Games.Field<Button>(game.GameMemoScreen, "nextLevel");
            var badge = Games.Field<Sprite>(game.GameMemoScreen, "bestScoreImg");
            Assert.True(next.Flicker);
            Assert.True(badge.Visible);
            Assert.Equal(3, Games.Field<int?>(game.GameMemoScreen, "bestScore"));

            // Next resets the score to 0, deals a fresh level and hides the button again.
            next.PerformClick();
            Games.Frames(game, 1);
            Thread.Sleep(350);
            Assert.Equal(0, Score);
            Assert.Equal(6, Cards.Count);
            Assert.All(Cards, c => Assert.False(c.Matched));
            Assert.False(next.Visible);

            // One mismatch (-1) and then three matches (+3) give 2. That is not above the best of
            // 3, so the best stays and the badge is hidden.
            Reveal(Cards[0], Cards.First(c => c.DefaultAssetName != Cards[0].DefaultAssetName));
            MatchAll();
            Assert.Equal(2, Score);
            Assert.Equal(3, Games.Field<int?>(game.GameMemoScreen, "bestScore"));
            Assert.False(badge.Visible);
        }

        /// <summary>
        /// Turns off frames so the screen is built without them.
        /// </summary>
        class FramelessScreen : MemoGames.Core.Screens.GameScreen { public FramelessScreen() { useFrame = false; } }

        [Fact]
        public void MenuWithoutTitleAndScreenWithoutFramesStillRun()
        {
            // A bare MainMenuBase with no title image must still run its frames.
            game.Components.Add(new Commons.Screens.MainMenuBase());
            var frameless = new FramelessScreen();
            game.Components.Add(frameless);
            Games.Frames(game);

            // Six card backs are expected to be visible even without frames.
            Assert.Equal(6, Games.Field<List<Button>>(frameless, "reverses").Count(r => r.Visible));
        }
    }

    public class PuzzleTests : IDisposable
    {
        /// <summary>Records the escape instead of leaving the test host.</summary>
        class EscapeRecordingGame : PuzzleGame
        {
            /// <summary>
            /// Counts escapes instead of leaving the running test host.
            /// </summary>
            public int Escapes;
            public override void OnGameLevelEscaped() { Escapes++; }
        }

        private readonly EscapeRecordingGame game = new EscapeRecordingGame();
        private GameScreenPuzzle Screen { get { return game.PuzzleScreen; } }

        public PuzzleTests()
        {
            Games.Frames(game);
            // Lets the puzzle screen finish its timed start before pieces are dropped.
            Thread.Sleep(250);
        }

        public void Dispose() { game.Dispose(); }

        /// <summary>
        /// The pieces come from the screen's sprite group, filtered to Puzzle instances.
        /// </summary>
        private List<Puzzle> Pieces { get { return Games.Field<SpriteGroup<Puzzle>>(Screen, "puzzles").OfType<Puzzle>().ToList(); } }

        /// <summary>Drops the piece with its top left on the given cell, as the mouse release does.</summary>
        private void Drop(Puzzle piece, int col, int row)
        {
            // Setting LastDragged makes the screen treat this piece as the one just released.
            // Placing it on the grid cell's sprite position and running one frame lets the snap
            // check run.
            Games.Field<SpriteDragDropManager>(Screen, "spriteDragDropManager").LastDragged = piece;
            piece.Position = Games.Field<LevelGrid>(Screen, "grid").GetSpritePosition(col, row);
            Games.Frames(game, 1);
        }

        [Fact]
        public void PieceSnapsOnItsOwnCellOnlyAndLevelEndsWhenAllAreThere()
        {
            var pieces = Pieces;
            var wrong = pieces[1];
            // Piece 1 dropped on piece 0's cell must not snap and stays draggable.
            Drop(wrong, pieces[0].Col, pieces[0].Row);
            Assert.False(wrong.SnappedToMatchingCell);
            Assert.True(wrong.CanBeDragged);

            // pieces[0] is sorted to the end, so its cell is filled after the wrong piece has
            // moved to its own cell.
            foreach (var piece in pieces.OrderBy(p => p == pieces[0] ? 1 : 0))
            {
                Drop(piece, piece.Col, piece.Row);
                Assert.True(piece.SnappedToMatchingCell);
                Assert.False(piece.CanBeDragged);
            }
            // The bravo sprite is not shown in the frame of the last drop; it appears after a
            // further frame, a 150 ms sleep and another frame.
            Assert.False(Games.Field<Sprite>(Screen, "bravo").Visible);
            Games.Frames(game, 1);
            Thread.Sleep(150);
            Games.Frames(game, 1);

            Assert.True(Games.Field<Sprite>(Screen, "bravo").Visible);
            Assert.NotEmpty(Games.Field<ISpriteGroup<Sprite>>(Screen, "balloons"));
        }

        [Fact]
        public void NextGoesToTheFollowingPuzzleThenTheNextWorldAndLastWorldLeaves()
        {
            // From 0-1, Next goes to 0-2 and then to 1-0. From 1-2 it goes to 2-0. From 2-2 it
            // escapes once and leaves the path unchanged.
            Screen.LevelPath = @"Images\Puzzles\0-1";
            Games.Call(Screen, "LoadPuzzleLevel");
            Games.Call(Screen, "OnNextLevel");
            Assert.Equal(@"Images\Puzzles\0-2", Screen.LevelPath);
            Games.Call(Screen, "OnNextLevel");
            Assert.Equal(@"Images\Puzzles\1-0", Screen.LevelPath);
            Assert.Equal(0, game.Escapes);

            Screen.LevelPath = @"Images\Puzzles\1-2";
            Games.Call(Screen, "LoadPuzzleLevel");
            Games.Call(Screen, "OnNextLevel");
            Assert.Equal(@"Images\Puzzles\2-0", Screen.LevelPath);
            Assert.Equal(0, game.Escapes);

            Screen.LevelPath = @"Images\Puzzles\2-2";
            Games.Call(Screen, "LoadPuzzleLevel");
            Games.Call(Screen, "OnNextLevel");
            Assert.Equal(1, game.Escapes);
            Assert.Equal(@"Images\Puzzles\2-2", Screen.LevelPath);
        }
    }

    /// <summary>The sprite rules the screens rest on, on a running game for its content.</summary>
    public class SpriteRulesTests : IDisposable
    {
        private readonly Game1 game = new Game1();

        public SpriteRulesTests() { Games.Frames(game); }

        public void Dispose() { game.Dispose(); }

        /// <summary>Presses the left button at a game point, then releases it, as two updates.</summary>
        private static void Tap(Button button, float x, float y)
        {
            // Game points are turned into window pixels with the game's scale and rounded up with
            // Ceiling.
            var scale = GameBase.Instance;
            int wx = (int)Math.Ceiling(x * scale.ScaleX), wy = (int)Math.Ceiling(y * scale.ScaleY);
            // Press and release are sent as two separate updates; the click is counted on release.
            InputHandler.Update(new MouseState(wx, wy, 0, ButtonState.Pressed, ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released));
            button.Update(new GameTime());
            InputHandler.Update(new MouseState(wx, wy, 0, ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released));
            button.Update(new GameTime());
        }

        [Fact]
        public void ButtonClicksOnReleaseInsideItsScaledBoundaryAndHiddenOnlyWhenItWorksNotVisible()
        {
            // A half-scale button at (100,100); its right edge is 100 + FrameWidth * 0.5.
            var button = new Button(@"Images\next") { Scale = .5f };
            button.Init(new Vector2(100, 100));
            int clicks = 0;
            button.OnClick += (s, e) => clicks++;
            float right = 100 + button.FrameWidth * .5f;

            // A tap 2 units inside the scaled right edge clicks. A tap 2 units outside it does
            // not.
            Tap(button, right - 2, 102);
            Assert.Equal(1, clicks);
            Tap(button, right + 2, 102);
            Assert.Equal(1, clicks);

            // A hidden button ignores the tap until WorkOnNotVisible is set.
            button.Visible = false;
            Tap(button, 102, 102);
            Assert.Equal(1, clicks);
            button.WorkOnNotVisible = true;
            Tap(button, 102, 102);
            Assert.Equal(2, clicks);
        }

        [Fact]
        public void AttachedSpriteStartsCentredAndFollowsItsParentUntilReleased()
        {
            var parent = new Sprite(@"Images\Frame300_200");
            parent.Init(new Vector2(10, 20));
            var child = new Sprite(@"Images\star");
            child.AttachTo(parent);
            // An attached child starts centred on its parent: the offset is half of the difference
            // between the two frame sizes.
            var offset = new Vector2(parent.FrameWidth - child.FrameWidth, parent.FrameHeight - child.FrameHeight) / 2;
            Assert.Equal(parent.Position + offset, child.Position);

            parent.SetPosition(200, 300);
            child.Update(new GameTime());
            Assert.Equal(new Vector2(200, 300) + offset, child.Position);

            // With FollowParent cleared, the child keeps its last position when the parent moves.
            child.FollowParent = false;
            parent.SetPosition(0, 0);
            child.Update(new GameTime());
            Assert.Equal(new Vector2(200, 300) + offset, child.Position);
        }

        [Fact]
        public void PanelLaysItsSpritesInARowPaddedAndCentresOnTheScreen()
        {
            // The first star is at scale 2 and the second at scale 1, so the panel width is 2w + w
            // + 10 = 3w + 10 for a frame width w.
            var panel = new SpritesPanel { ItemsPadding = 10 };
            var first = new Sprite(@"Images\star") { Scale = 2 };
            var second = new Sprite(@"Images\star");
            panel.AddItem(first);
            panel.AddItem(second);
            panel.SetCenterPosition();
            panel.Refresh();

            float width = first.FrameWidth * 3 + 10;
            Assert.Equal(width, panel.Width);
            // The panel is centred on the screen using its total width and the first sprite's
            // scaled height.
            Assert.Equal(new Vector2((GameBase.Instance.GetScaledWidth() - width) / 2, (GameBase.Instance.GetScaledHeight() - first.FrameHeight * 2) / 2), first.Position);
            // The second sprite starts after the first sprite's scaled width plus the padding.
            Assert.Equal(first.Position + new Vector2(first.FrameWidth * 2 + 10, 0), second.Position);
        }
    }
}
