using BabyPuzzle.Core.Screens;
using Commons;

namespace BabyPuzzle
{
    /// <summary>The puzzle game, started on the first puzzle of the first world.</summary>
    public class PuzzleGame : GameBase
    {
        public const string FirstLevelPath = @"Images\Puzzles\0-0";

        public GameScreenPuzzle PuzzleScreen { get; private set; }

        public PuzzleGame()
        {
            PuzzleScreen = new GameScreenPuzzle { LevelPath = FirstLevelPath };
        }

        protected override void Initialize()
        {
            Components.Add(PuzzleScreen);
            base.Initialize();
        }
    }
}
