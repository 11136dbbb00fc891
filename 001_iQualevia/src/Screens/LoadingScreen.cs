/*
 * GameScreen shown between scenes; the static Load takes the screen manager, a slow-loading flag,
 * an optional controlling player and the screens to load. Its fields hold a background thread with
 * a wait handle for its exit, a loading texture, and a progress bar's texture and size. They also
 * hold a mask whose scale ranges from 0 to 9.5, a render target and before and after screen
 * textures for a 1.5-second transition, and the previous and interpolated progress values. Update,
 * Draw and the private drawing steps for the bar, transition and circle share this state.
 */
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using iQualevia.Extensions;
using iQualevia.Maths;
using iQualevia.Managers;
using iQualevia.States;
using Microsoft.Xna.Framework.Input.Touch;

namespace iQualevia.Screens
{
    partial class LoadingScreen : GameScreen
	{
        /// <summary>
        /// Limits for _maskScale and the length of the transition in seconds, all fixed at build
        /// time as constants.
        /// </summary>
        private const float MaxMaskSize = 9.5f;
		private const float MinMaskSize = 0.0f;
		private const float TransitionTime = 1.5f;

		private readonly bool _loadingIsSlow;
		private bool _otherScreensAreGone;
		private readonly GameScreen[] _screensToLoad;

		private Texture2D _loadingTexture;
		/// <summary>
		/// A Thread paired with an EventWaitHandle lets one thread wait until the other signals
		/// that it has finished.
		/// </summary>
		private readonly Thread _backgroundThread;
		private readonly EventWaitHandle _backgroundThreadExit;
		private float _maskScale;
		private float _previousLoadingProgress;
		private RenderTarget2D _transitionRenderTarget;
		private Texture2D _mask;
		private Texture2D _transitionInScreen;
		private Texture2D _transitionOutScreen;
		private Texture2D _barTexture;
		private int _barWidth;
		private int _barHeight;
		private GameTime _loadStartTime;
		private bool _transitionIn;
		private GameScreen _currentLoadingScreen;
		private float _interpolatedProgress;

        /// <summary>Loads the screens one by one, then signals the exit handle.</summary>
        private void BackgroundWorkerThread()
        {
            for (int i = 0; i < _screensToLoad.Length; i++)
            {
                _currentLoadingScreen = _screensToLoad[i];
                _currentLoadingScreen.ScreenManager = ScreenManager;
                _currentLoadingScreen.Initialize();
                _currentLoadingScreen.LoadContent();
                _previousLoadingProgress = (i + 1) / (float)_screensToLoad.Length;
            }
            _backgroundThreadExit.Set();
        }

		public override void LoadContent()
		{
			base.LoadContent();
			GraphicsDevice device = SpriteBatch.GraphicsDevice;
			_loadingTexture = ScreenContent.Load<Texture2D>(@"Images\loading");
			_barTexture = new Texture2D(device, 1, 1);
			_barTexture.SetData(new[] { Color.White });
			_barWidth = (int)(Width * 0.6f);
			_barHeight = 16;
			_mask = CreateCircleTexture(device, 256);
			PresentationParameters pp = device.PresentationParameters;
			_transitionInScreen = new RenderTarget2D(device, pp.BackBufferWidth, pp.BackBufferHeight);
			_transitionRenderTarget = new RenderTarget2D(device, pp.BackBufferWidth, pp.BackBufferHeight);
		}

        public override void UnloadContent()
        {
            _barTexture.Dispose();
            _mask.Dispose();
            _transitionInScreen.Dispose();
            _transitionRenderTarget.Dispose();
            base.UnloadContent();
        }

        /// <summary>
        /// Every screen now shown goes off, and the loading screen comes on; once it is alone, it
        /// loads the given screens in the background and then hands over to them.
        /// </summary>
        public static void Load(ScreenManager screenManager, bool loadingIsSlow,
							PlayerIndex? controllingPlayer,
							params GameScreen[] screensToLoad)
        {
            foreach (GameScreen screen in screenManager.GetScreens())
                screen.ExitScreen();
            screenManager.AddScreen(new LoadingScreen(screenManager, loadingIsSlow, screensToLoad), controllingPlayer);
        }

		public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
		{
			base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
			if (!_otherScreensAreGone)
				return;
			if (_loadStartTime == null)
			{
				_loadStartTime = gameTime;
				_backgroundThread.Start();
			}
			_interpolatedProgress = MathHelper.Lerp(_interpolatedProgress, _previousLoadingProgress, 0.2f);
			if (!_transitionIn && _backgroundThreadExit.WaitOne(0))
			{
				_transitionIn = true;
				_maskScale = MinMaskSize;
				// The circle reveals the loaded screens as they will stand, so they need no fade of their own.
				foreach (GameScreen screen in _screensToLoad)
					screen.SkipTransitionOn();
			}
			else if (_transitionIn)
			{
				_maskScale += (MaxMaskSize - MinMaskSize) * (float)gameTime.ElapsedGameTime.TotalSeconds / TransitionTime;
				if (_maskScale >= MaxMaskSize)
				{
					// The loaded screens take the loading screen's place.
					ScreenManager.RemoveScreen(this);
					foreach (GameScreen screen in _screensToLoad)
						ScreenManager.AddScreen(screen, ControllingPlayer);
				}
			}
		}

		private void DrawProgressBar()
		{
			Vector2 position = new Vector2((Width - _barWidth) / 2, Height * 0.75f);
			SpriteBatch.Draw(_barTexture, new Rectangle((int)position.X, (int)position.Y, _barWidth, _barHeight), Color.Gray * TransitionAlpha);
			SpriteBatch.Draw(_barTexture, new Rectangle((int)position.X, (int)position.Y, (int)(_barWidth * _interpolatedProgress), _barHeight), Color.White * TransitionAlpha);
		}

		/// <summary>
		/// Draws the loaded screens into one target, then keeps them only inside the growing circle
		/// in the other, which is drawn over the loading screen.
		/// </summary>
		private void DrawTransition(GameTime gameTime)
		{
			GraphicsDevice device = SpriteBatch.GraphicsDevice;
			device.SetRenderTarget((RenderTarget2D)_transitionInScreen);
			device.Clear(Color.Black);
			foreach (GameScreen screen in _screensToLoad)
				screen.Draw(gameTime);
			device.SetRenderTarget(_transitionRenderTarget);
			device.Clear(Color.Transparent);
			SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.Opaque);
			DrawCircle();
			SpriteBatch.End();
			SpriteBatch.Begin(SpriteSortMode.Deferred, MaskBlendState);
			SpriteBatch.Draw(_transitionInScreen, Vector2.Zero, Color.White);
			SpriteBatch.End();
			device.SetRenderTarget(null);
		}

        private void DrawCircle()
        {
            Viewport viewport = SpriteBatch.GraphicsDevice.Viewport;
            Vector2 origin = new Vector2(_mask.Width / 2f, _mask.Height / 2f);
            SpriteBatch.Draw(_mask, new Vector2(viewport.Width / 2f, viewport.Height / 2f), null, Color.White, 0, origin, _maskScale, SpriteEffects.None, 0);
        }

		public override void Draw(GameTime gameTime)
		{
			// The screens that were shown are gone once this one is the only one left.
			if (ScreenState == ScreenState.Active && ScreenManager.GetScreens().Count == 1)
				_otherScreensAreGone = true;
			// The transition's render targets leave the back buffer to be drawn again from black.
			if (_transitionIn)
			{
				DrawTransition(gameTime);
				SpriteBatch.GraphicsDevice.Clear(Color.Black);
			}
			SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, null, null, null, null, ScreenMatrix);
			if (_loadingIsSlow)
			{
				SpriteBatch.Draw(_loadingTexture, new Vector2((Width - _loadingTexture.Width) / 2, (Height - _loadingTexture.Height) / 2), Color.White * TransitionAlpha);
				DrawProgressBar();
			}
			SpriteBatch.End();
			if (_transitionIn)
			{
				SpriteBatch.Begin();
				SpriteBatch.Draw(_transitionRenderTarget, Vector2.Zero, Color.White);
				SpriteBatch.End();
			}
		}

		/// <summary>Keeps the source only where the target's alpha is, which the circle set.</summary>
		private readonly BlendState MaskBlendState = new BlendState
		{
			ColorSourceBlend = Blend.DestinationAlpha,
			ColorDestinationBlend = Blend.Zero,
			AlphaSourceBlend = Blend.DestinationAlpha,
			AlphaDestinationBlend = Blend.Zero,
		};

		/// <summary>A white disc on transparent, the mask of the transition.</summary>
		private static Texture2D CreateCircleTexture(GraphicsDevice device, int size)
		{
			Texture2D texture = new Texture2D(device, size, size);
			Color[] data = new Color[size * size];
			float radius = size / 2f;
			for (int y = 0; y < size; y++)
				for (int x = 0; x < size; x++)
					data[y * size + x] = Vector2.Distance(new Vector2(x + 0.5f, y + 0.5f), new Vector2(radius)) <= radius ? Color.White : Color.Transparent;
			texture.SetData(data);
			return texture;
		}
    }
}
