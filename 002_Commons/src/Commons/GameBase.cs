/*
 * Runs the shared game loop for the Commons games. Everything is laid out in a fixed 1280 by 960
 * virtual space; ScaleMatrix maps it to the real back buffer, and GetScaledPoint maps window
 * pixels back. Each Update reads the keyboard, the pad and the pointer before the components
 * update, so screens see this frame's input.
 */
using System;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Commons
{
    /// <summary>
    /// Base game of the Commons games: a fixed virtual resolution scaled to the window, input and
    /// back-key handling, and the component list that screens and sprite groups join.
    /// </summary>
    public class GameBase : Game
    {
        /// <summary>
        /// Set by the constructor, so it points at the last game made; the static helpers and
        /// sprites rely on it.
        /// </summary>
        public static GameBase Instance { get; private set; }

        public const int VirtualWidth = 1280;
        public const int VirtualHeight = 960;

        protected readonly GraphicsDeviceManager graphics;
        private KeyboardState previousKeyboard;
        private GamePadState previousGamePad;

        public event EventHandler ResolutionChanged;

        public GameBase(int windowWidth = 1024, int windowHeight = 768)
        {
            Instance = this;
            graphics = new GraphicsDeviceManager(this);
            graphics.PreferredBackBufferWidth = windowWidth;
            graphics.PreferredBackBufferHeight = windowHeight;
            Content.RootDirectory = "Content";
            IsMouseVisible = true;
            Window.AllowUserResizing = true;
            // Raised on every window resize, so listeners can recompute their layout.
            Window.ClientSizeChanged += (s, e) => ResolutionChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// With the default 1024 by 768 window, both scales are 0.8.
        /// </summary>
        public float ScaleX { get { return WindowSize.X / (float)VirtualWidth; } }
        public float ScaleY { get { return WindowSize.Y / (float)VirtualHeight; } }

        private Point WindowSize
        {
            get
            {
                if (GraphicsDevice != null)
                    return new Point(GraphicsDevice.PresentationParameters.BackBufferWidth, GraphicsDevice.PresentationParameters.BackBufferHeight);
                // Before the graphics device exists the preferred size is used, so the scales can
                // be read during construction.
                return new Point(graphics.PreferredBackBufferWidth, graphics.PreferredBackBufferHeight);
            }
        }

        public Matrix ScaleMatrix { get { return Matrix.CreateScale(ScaleX, ScaleY, 1); } }

        public int GetScaledWidth() { return VirtualWidth; }
        public int GetScaledHeight() { return VirtualHeight; }

        public static Point GetScaledPoint(int x, int y)
        {
            // Divides by the scale to go from window to virtual pixels: window point (512, 384) at
            // scale 0.8 becomes (640, 480).
            return new Point((int)(x / Instance.ScaleX), (int)(y / Instance.ScaleY));
        }

        public static Point GetScaledPoint(Point point)
        {
            return GetScaledPoint(point.X, point.Y);
        }

        /// <summary>True while the current press lies inside the window.</summary>
        public static bool MousePressValid
        {
            get
            {
                Point p = InputHandler.LastTouchPoint;
                // A zero point means no press and counts as valid, as does any point while no
                // device exists.
                return Instance.GraphicsDevice == null || Instance.GraphicsDevice.Viewport.Bounds.Contains(p) || p == Point.Zero;
            }
        }

        /// <summary>True in the update where Escape or the pad's Back button went down.</summary>
        public bool IsBackPressed { get; private set; }

        public void AddComponent(IGameComponent component)
        {
            // Skips a component that is already in the collection, so screens can call this more
            // than once.
            if (!Components.Contains(component))
                Components.Add(component);
        }

        public void DoExit()
        {
            Exit();
        }

        /// <summary>Called when a game level is left by its back button; the game leaves by default.</summary>
        public virtual void OnGameLevelEscaped()
        {
            DoExit();
        }

        public static string GetApplicationVersion()
        {
            Assembly assembly = Assembly.GetEntryAssembly() ?? typeof(GameBase).Assembly;
            return assembly.GetName().Version.ToString();
        }

        protected override void Update(GameTime gameTime)
        {
            KeyboardState keyboard = Keyboard.GetState();
            GamePadState gamePad = GamePad.GetState(PlayerIndex.One);
            // Compares against the previous update, so holding Escape reports true only in the
            // first update.
            IsBackPressed = (keyboard.IsKeyDown(Keys.Escape) && previousKeyboard.IsKeyUp(Keys.Escape))
                || (gamePad.Buttons.Back == ButtonState.Pressed && previousGamePad.Buttons.Back == ButtonState.Released);
            previousKeyboard = keyboard;
            previousGamePad = gamePad;
            // Input is refreshed before base.Update, so every component works on the same state
            // for this frame.
            InputHandler.Update(Mouse.GetState());
            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.CornflowerBlue);
            base.Draw(gameTime);
        }
    }
}
