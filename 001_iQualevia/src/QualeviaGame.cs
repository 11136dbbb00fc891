/*
 * MonoGame Game subclass for the app. Its constructor creates the GraphicsDeviceManager tied to
 * this game, which MonoGame needs before Run, and it overrides LoadContent and Draw.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using iQualevia.States;
using iQualevia.Screens;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;
using iQualevia.Managers;

namespace iQualevia
{
	public class QualeviaGame : Game
    {
	    private readonly GraphicsDeviceManager _graphics;
	    private readonly ScreenManager _screenManager;

	    /// <summary>The screen shown first, from Content/Screens/Start.xml.</summary>
	    public const string FirstScreenName = "Start";

		public QualeviaGame(string[] args)
        {
			_graphics = new GraphicsDeviceManager(this);
			_graphics.PreferredBackBufferWidth = ScreenManager.PlatformWidth;
			_graphics.PreferredBackBufferHeight = ScreenManager.PlatformHeight;
			Content.RootDirectory = "Content";
			IsMouseVisible = true;
			_screenManager = new ScreenManager(this);
			Components.Add(_screenManager);
        }

		protected override void LoadContent()
        {
			LoadingScreen.Load(_screenManager, true, null, new EntityScreen(_screenManager, FirstScreenName));
        }

		protected override void Draw(GameTime gameTime)
		{
			GraphicsDevice.Clear(Color.Black);
			base.Draw(gameTime);
		}
    }
}
