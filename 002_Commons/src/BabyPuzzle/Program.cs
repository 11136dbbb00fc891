/*
 * Creates the puzzle game, runs it, then disposes of it.
 */
namespace BabyPuzzle
{
    public static class Program
    {
        public static void Main()
        {
            using (var game = new PuzzleGame())
                game.Run();
        }
    }
}
