/*
 * Base for the game's screens, each a drawable component of the single game instance. It owns a
 * list of sprites that it updates, prunes and draws itself, and it passes extra components to the
 * game so they run alongside it. Update checks the back key first and skips that frame's sprite
 * work once the screen is left. Draw wraps all sprite drawing in one batch begun with the game's
 * scale matrix, so positions are in the virtual size given by ScreenWidth and ScreenHeight. The
 * factory helpers place new sprites and buttons at the origin, centre them when asked and register
 * them.
 */
using System.Collections.Generic;
using Commons.Entities.Sprites;
using Commons.Utilities;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Commons.Screens
{
    /// <summary>
    /// A screen of a Commons game: its own sprites and buttons, child components that join the
    /// game with it, back-key handling, and a sprite batch drawing in virtual coordinates.
    /// </summary>
    public class BaseScreen : DrawableGameComponent
    {
        /// <summary>
        /// Stays null until LoadContent runs, so Draw depends on the component having been
        /// initialised.
        /// </summary>
        protected SpriteBatch spriteBatch;
        protected List<Sprite> sprites = new List<Sprite>();
        protected Button rateMe;
        protected Button moreGames;
        /// <summary>
        /// Keeps a reference to each child; the game itself, not this screen, updates and draws
        /// them.
        /// </summary>
        private readonly List<DrawableGameComponent> children = new List<DrawableGameComponent>();

        public BaseScreen() : base(GameBase.Instance)
        {
        }

        public int ScreenWidth { get { return GameBase.Instance.GetScaledWidth(); } }
        public int ScreenHeight { get { return GameBase.Instance.GetScaledHeight(); } }

        protected override void LoadContent()
        {
            base.LoadContent();
            spriteBatch = new SpriteBatch(GraphicsDevice);
        }

        public override void Initialize()
        {
            base.Initialize();
            // DrawableGameComponent.Initialize calls LoadContent, so subclasses can rely on
            // spriteBatch in OnInitialize.
            OnInitialize();
        }

        protected virtual void OnInitialize()
        {
        }

        /// <summary>Child components are updated and drawn by the game in their own orders.</summary>
        public void AddChild(DrawableGameComponent child)
        {
            children.Add(child);
            GameBase.Instance.AddComponent(child);
        }

        public override void Update(GameTime gameTime)
        {
            // Leaving the screen ends this Update early, so no sprite is updated or removed in
            // that frame.
            if (GoBackIfPressed())
                return;
            // A snapshot is iterated so that a sprite's Update can add sprites to the list without
            // breaking the enumeration.
            foreach (Sprite sprite in sprites.ToArray())
                sprite.Update(gameTime);
            // Dead sprites are removed only after every sprite has had its update.
            sprites.RemoveAll(sprite => !sprite.Alive);
            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            // Deferred mode draws sprites in list order, so sprites added later appear on top.
            CallBeginSpriteBatch(spriteBatch, SpriteSortMode.Deferred);
            foreach (Sprite sprite in sprites)
                sprite.Draw(spriteBatch, gameTime);
            spriteBatch.End();
            base.Draw(gameTime);
        }

        /// <summary>Leaves the screen on the back key; true when it did.</summary>
        protected virtual bool GoBackIfPressed()
        {
            if (GameBase.Instance.IsBackPressed)
            {
                OnEscape();
                return true;
            }
            return false;
        }

        protected virtual void OnEscape()
        {
            GameBase.Instance.OnGameLevelEscaped();
        }

        /// <summary>Begins the batch (the screen's own when null) scaled from virtual coordinates to the window.</summary>
        public SpriteBatch CallBeginSpriteBatch(SpriteBatch batch, SpriteSortMode sortMode, BlendState blendState = null)
        {
            // A null batch falls back to the screen's own. The chosen batch is returned so callers
            // can End it.
            batch = batch ?? spriteBatch;
            // The blend state defaults to alpha blending. The ScaleMatrix transform maps virtual
            // coordinates to the window.
            batch.Begin(sortMode, blendState ?? BlendState.AlphaBlend, SamplerState.LinearClamp, null, null, null, GameBase.Instance.ScaleMatrix);
            return batch;
        }

        public Sprite AddSprite(string path, bool center = false)
        {
            return Add(new Sprite(path), center);
        }

        public Sprite AddSpriteIfPathSet(string path)
        {
            // A null or empty path adds nothing and returns null. Any other path gives a centred
            // sprite.
            return string.IsNullOrEmpty(path) ? null : AddSprite(path, true);
        }

        public Button AddButton(string path, bool center, string clickSound = null)
        {
            Button button = Add(new Button(path), center);
            button.ClickSound = clickSound;
            return button;
        }

        private T Add<T>(T sprite, bool center) where T : Sprite
        {
            // Every added sprite starts at the origin; centring, when asked for, moves it
            // afterwards.
            sprite.Init(Vector2.Zero);
            if (center)
                CenterSprite(sprite);
            sprites.Add(sprite);
            return sprite;
        }

        public Button AddRateMeButton(string applicationId)
        {
            // Each call adds another button and replaces the rateMe reference. The button stays at
            // the origin, not centred.
            rateMe = AddButton(@"Images\rate_me", false);
            rateMe.OnClick += (s, e) => StoreLink.OpenApplication(applicationId);
            return rateMe;
        }

        public Button AddMoreGamesButton()
        {
            moreGames = AddButton(@"Images\more_games", false);
            moreGames.OnClick += (s, e) => StoreLink.OpenMoreGames();
            return moreGames;
        }

        public Button CreateNextLevelButton()
        {
            return AddButton(@"Images\next", false);
        }

        public void CenterSprite(Sprite sprite)
        {
            CenterSprite(sprite, false, this);
        }

        public void CenterSprite(Sprite sprite, bool horizontalOnly)
        {
            CenterSprite(sprite, horizontalOnly, this);
        }

        /// <summary>Centres the scaled sprite on the screen, or only across it when horizontalOnly is set.</summary>
        public static void CenterSprite(Sprite sprite, bool horizontalOnly, BaseScreen screen)
        {
            // Uses the scaled frame size. For example, an 800-wide screen and a 200-wide frame at
            // scale 1.5 give x = (800 - 300) / 2 = 250.
            float x = (screen.ScreenWidth - sprite.FrameWidth * sprite.Scale) / 2;
            // With horizontalOnly, the sprite keeps its current Y.
            float y = horizontalOnly ? sprite.Y : (screen.ScreenHeight - sprite.FrameHeight * sprite.Scale) / 2;
            sprite.SetPosition(x, y);
        }
    }
}
