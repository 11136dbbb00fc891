/*
 * Holds the memo game's chosen difficulty, one of three levels.
 */
namespace Commons.Core.Memo
{
    public class MemoGameLogic
    {
        public enum Difficulty
        {
            Easy,
            Medium,
            Hard
        }

        public Difficulty CurrentDifficulty { get; set; }
    }
}
