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

namespace iQualevia
{
	public class QualeviaGame : Game
    {
	    private readonly GraphicsDeviceManager _graphics;

		public QualeviaGame(string[] args)
        {
			_graphics = new GraphicsDeviceManager(this);
        }

		protected override void LoadContent()
        {
        }

		protected override void Draw(GameTime gameTime)
		{
		}
    }
}
