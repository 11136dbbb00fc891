/*
 * Keeps the game's screens in order, bottom to top: updates them each frame, telling each one
 * whether a screen above has the focus or covers it, and draws the ones not hidden.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using iQualevia.Behaviours;
using iQualevia.States;

namespace iQualevia.Managers
{
    public class ScreenManager : DrawableGameComponent
    {
        /// <summary>
        /// The layout size Platform is built with; ScreenMatrix scales from this size to the
        /// viewport.
        /// </summary>
        public const int PlatformWidth = 1024;
        public const int PlatformHeight = 768;

        /// <summary>
        /// Bottom to top, so the last screen is the top one.
        /// </summary>
        private readonly List<GameScreen> _screens = new List<GameScreen>();
        private readonly InputState _inputState = new InputState();
        /// <summary>
        /// Shared by all screens and guarded by a lock in both the declaring and the reading
        /// method.
        /// </summary>
        private readonly Dictionary<string, GameVariable> _gameVariables = new Dictionary<string, GameVariable>();

        public ScreenManager(Game game)
            : base(game)
        {
        }

        public Platform Platform { get; private set; }
        public SpriteBatch SpriteBatch { get; private set; }

        public InputState InputState
        {
            get { return _inputState; }
        }

        public IList<GameScreen> GetScreens()
        {
            // A copy, so callers can add or remove screens while they loop over it.
            return _screens.ToArray();
        }

        /// <summary>A variable of the whole game, made on its first declaration; later ones keep its value.</summary>
        public GameVariable DeclareGameVariable(string name, int value)
        {
            lock (_gameVariables)
            {
                GameVariable variable;
                // A later declaration returns the existing variable and ignores its value, so
                // loading a screen again does not reset it.
                if (!_gameVariables.TryGetValue(name, out variable))
                    _gameVariables.Add(name, variable = new GameVariable(name, value));
                return variable;
            }
        }

        public GameVariable GetGameVariable(string name)
        {
            lock (_gameVariables)
            {
                GameVariable variable;
                // Unlike declaring, reading a name that was never declared throws rather than
                // creating it.
                if (!_gameVariables.TryGetValue(name, out variable))
                    throw new System.IO.InvalidDataException(string.Format("No game variable '{0}' is declared", name));
                return variable;
            }
        }

        protected override void LoadContent()
        {
            // Platform and SpriteBatch stay null until the game loads this component's content.
            SpriteBatch = new SpriteBatch(GraphicsDevice);
            Platform = new Platform(GraphicsDevice, PlatformWidth, PlatformHeight);
        }

        /// <summary>Loads the screen unless it is loaded already, and puts it on top.</summary>
        public void AddScreen(GameScreen screen, PlayerIndex? controllingPlayer)
        {
            screen.ControllingPlayer = controllingPlayer;
            screen.ScreenManager = this;
            // Cleared, so a screen that was exiting can be added again.
            screen.IsExiting = false;
            // Initialize and LoadContent run only the first time; PostInitialize and SetReady run
            // on every add.
            if (!screen.IsInitialized)
            {
                screen.Initialize();
                screen.LoadContent();
            }
            screen.PostInitialize();
            screen.SetReady();
            // Added last, so it is on top and updated first.
            _screens.Add(screen);
        }

        public void RemoveScreen(GameScreen screen)
        {
            // Only a screen found in the list is unloaded and disposed, so a second removal does
            // nothing.
            if (_screens.Remove(screen))
            {
                screen.UnloadContent();
                screen.Dispose();
            }
        }

        public override void Update(GameTime gameTime)
        {
            _inputState.Update();
            // An inactive game window counts as focus elsewhere for every screen.
            bool otherScreenHasFocus = !Game.IsActive;
            bool coveredByOtherScreen = false;
            // A copy, so screens that add or remove screens during their Update do not disturb
            // this loop.
            List<GameScreen> screensToUpdate = new List<GameScreen>(_screens);
            // Top to bottom: each screen learns whether any screen above it is transitioning on or
            // active.
            for (int i = screensToUpdate.Count - 1; i >= 0; i--)
            {
                GameScreen screen = screensToUpdate[i];
                screen.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
                if (screen.ScreenState == ScreenState.TransitionOn || screen.ScreenState == ScreenState.Active)
                {
                    otherScreenHasFocus = true;
                    // An overlay takes the focus but leaves the screens below uncovered: a popup
                    // over a level takes the level's focus, yet the level still counts as
                    // uncovered.
                    if (!screen.IsOverlay)
                        coveredByOtherScreen = true;
                }
            }
        }

        public override void Draw(GameTime gameTime)
        {
            // Bottom to top, so upper screens draw over lower ones; the copy guards against
            // changes to the list during drawing.
            foreach (GameScreen screen in _screens.ToArray())
            {
                if (screen.ScreenState != ScreenState.Hidden)
                    screen.Draw(gameTime);
            }
        }
    }
}
