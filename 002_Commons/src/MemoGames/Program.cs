/*
 * Creates the memo game, runs its loop and disposes it when Run returns.
 */
namespace MemoGames
{
    public static class Program
    {
        public static void Main()
        {
            using (var game = new Game1())
                game.Run();
        }
    }
}
