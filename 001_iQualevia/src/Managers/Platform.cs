/*
 * The screen the game is laid out for: screens and entities use its Width and Height, and the
 * ScreenMatrix scales that layout to the window's back buffer.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace iQualevia.Managers
{
    public class Platform
    {
        private readonly GraphicsDevice _graphicsDevice;

        public Platform(GraphicsDevice graphicsDevice, int width, int height)
        {
            _graphicsDevice = graphicsDevice;
            Width = width;
            Height = height;
        }

        public int Width { get; private set; }
        public int Height { get; private set; }

        public Matrix ScreenMatrix
        {
            get
            {
                Viewport viewport = _graphicsDevice.Viewport;
                return Matrix.CreateScale(viewport.Width / (float)Width, viewport.Height / (float)Height, 1);
            }
        }
    }
}
