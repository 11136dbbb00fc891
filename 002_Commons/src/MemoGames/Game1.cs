using Commons;
using MemoGames.Core.Screens;

namespace MemoGames
{
    /// <summary>The memo game: the main menu over the game screen, which joins the game when played.</summary>
    public class Game1 : GameBase
    {
        public static new Game1 Instance { get { return (Game1)GameBase.Instance; } }

        public MainMenuScreen MainMenu { get; private set; }
        public GameScreen GameMemoScreen { get; private set; }

        public Game1()
        {
            MainMenu = new MainMenuScreen();
            GameMemoScreen = new GameScreen();
        }

        protected override void Initialize()
        {
            Components.Add(MainMenu);
            base.Initialize();
        }

        public void GotoMainMenu()
        {
            Components.Remove(GameMemoScreen);
            MainMenu.Enabled = true;
            MainMenu.Visible = true;
        }

        /// <summary>Deals a new game of the menu's difficulty.</summary>
        public void GotoGameScreen()
        {
            MainMenu.Enabled = false;
            MainMenu.Visible = false;
            Components.Remove(GameMemoScreen);
            Components.Add(GameMemoScreen);
        }
    }
}
