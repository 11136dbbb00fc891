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

        private void BackgroundWorkerThread()
        {
            
        }

		public override void LoadContent()
		{
			
		}

        public override void UnloadContent()
        {
           
        }

        public static void Load(ScreenManager screenManager, bool loadingIsSlow,
							PlayerIndex? controllingPlayer,
							params GameScreen[] screensToLoad)
        {
            
        }

		public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
		{
			
		}

		private void DrawProgressBar()
		{
			
		}

		private void DrawTransition(GameTime gameTime)
		{
			
		}

        private void DrawCircle()
        {
            
        }

		public override void Draw(GameTime gameTime)
		{
            
		}
    }
}
