using System.Reflection;
using Commons;
using Commons.Entities.Memo;
using Commons.Entities.Sprites;
using Commons.Core.Memo;
using MemoGames;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Reads the games' private state and runs their frames.</summary>
    static class Games
    {
        public static T Field<T>(object o, string name)
        {
            for (var t = o.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (f != null) return (T)f.GetValue(o);
            }
            throw new MissingFieldException(name);
        }

        public static void Frames(Microsoft.Xna.Framework.Game game, int n = 2)
        {
            for (int i = 0; i < n; i++) game.RunOneFrame();
        }
    }

    public class MemoGamesTests : IDisposable
    {
        private readonly Game1 game = new Game1();

        public MemoGamesTests()
        {
            Games.Frames(game);
        }

        public void Dispose() { game.Dispose(); }

        private void Start(string button)
        {
            var menuButtons = Games.Field<List<Sprite>>(game.MainMenu, "sprites").OfType<Button>();
            menuButtons.Single(b => b.DefaultAssetName == @"Images\MainMenu\" + button).PerformClick();
            Games.Frames(game);
            Thread.Sleep(350);
        }

        private List<MemoSprite> Cards { get { return Games.Field<List<MemoSprite>>(game.GameMemoScreen, "levelEntities"); } }
        private int Score { get { return Games.Field<int>(game.GameMemoScreen, "score"); } }

        private void Reveal(MemoSprite a, MemoSprite b)
        {
            var reverses = Games.Field<List<Button>>(game.GameMemoScreen, "reverses");
            game.GameMemoScreen.reverse_onClick(reverses.Single(r => r.Parent == a), EventArgs.Empty);
            game.GameMemoScreen.reverse_onClick(reverses.Single(r => r.Parent == b), EventArgs.Empty);
            Games.Frames(game, 1);
            Thread.Sleep(550);
            Games.Frames(game, 1);
        }

        private void MatchAll()
        {
            foreach (var pair in Cards.Where(c => !c.Matched).GroupBy(c => c.DefaultAssetName).ToList())
                Reveal(pair.First(), pair.Last());
            Games.Frames(game, 1);
        }

        [Fact]
        public void MenuButtonSetsDifficultyFromItsSuffixAndDealsItsPairs()
        {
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

            Assert.Equal(-1, Score);
            Assert.All(Games.Field<List<Button>>(game.GameMemoScreen, "reverses").Where(r => r.Parent == first || r.Parent == other),
                r => Assert.True(r.Visible));
            Assert.False(first.Matched);

            Reveal(first, Cards.Last(c => c.DefaultAssetName == first.DefaultAssetName));

            Assert.Equal(0, Score);
            Assert.True(first.Matched);
        }

        [Fact]
        public void LevelEndKeepsOnlyAStrictlyHigherBestAndNextDealsANewLevel()
        {
            Start("diff_e");
            MatchAll();
            var next = Games.Field<Button>(game.GameMemoScreen, "nextLevel");
            var badge = Games.Field<Sprite>(game.GameMemoScreen, "bestScoreImg");
            Assert.True(next.Flicker);
            Assert.True(badge.Visible);
            Assert.Equal(3, Games.Field<int?>(game.GameMemoScreen, "bestScore"));

            next.PerformClick();
            Games.Frames(game, 1);
            Thread.Sleep(350);
            Assert.Equal(0, Score);
            Assert.Equal(6, Cards.Count);
            Assert.All(Cards, c => Assert.False(c.Matched));
            Assert.False(next.Visible);

            Reveal(Cards[0], Cards.First(c => c.DefaultAssetName != Cards[0].DefaultAssetName));
            MatchAll();
            Assert.Equal(2, Score);
            Assert.Equal(3, Games.Field<int?>(game.GameMemoScreen, "bestScore"));
            Assert.False(badge.Visible);
        }
    }
}
