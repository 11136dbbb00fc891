/*
 * Provides the sprite base that the games' entities build on. A Sprite loads its texture from the
 * asset name on first use and keeps Boundary in step through the Position, Scale and asset
 * setters. On each Update it first handles flicker and then moves in one of three ways. Draw picks
 * the current frame out of a sheet whose frames sit side by side. Loading textures and updating
 * the boundary need GameBase.Instance to be set.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Commons.Entities.Sprites
{
    /// <summary>An image asset, in frames laid out side by side.</summary>
    public class SpriteSheet
    {
        public string Asset { get; set; }
        public int TotalFrames { get; set; } = 1;
    }

    /// <summary>
    /// A textured sprite in virtual coordinates: frames, scale, alpha, flicker, floating around its
    /// start, attaching to a parent that it follows, and the flags drag and drop works with.
    /// </summary>
    public class Sprite
    {
        /// <summary>
        /// Shared by all sprites; GetNextRandom locks it because Random is not safe for concurrent
        /// calls.
        /// </summary>
        private static readonly Random random = new Random();
        /// <summary>
        /// One grid shared by every sprite; puzzle pieces read it to size their picture slices.
        /// </summary>
        public static LevelGrid Grid;

        private Texture2D texture;
        private Vector2 position;
        private float scale = 1;
        private float alpha = 1;
        private Vector2 parentOffset;
        private readonly TimeTracker flickerTracker = new TimeTracker();

        public Sprite()
        {
            Visible = true;
            Alive = true;
            CanBeDragged = true;
        }

        public Sprite(string assetName) : this()
        {
            DefaultAssetName = assetName;
        }

        public static double GetNextRandom()
        {
            lock (random) return random.NextDouble();
        }

        public SpriteSheet DefaultSpriteSheet { get; } = new SpriteSheet();

        public string DefaultAssetName
        {
            get { return DefaultSpriteSheet.Asset; }
            // Dropping the texture makes the next read reload it; UpdateBoundary then loads the
            // new asset at once to size the boundary.
            set { DefaultSpriteSheet.Asset = value; texture = null; UpdateBoundary(); }
        }

        public int DefaultAssetTotalFrames
        {
            get { return DefaultSpriteSheet.TotalFrames; }
            set { DefaultSpriteSheet.TotalFrames = value; }
        }

        public int CurrentFrame { get; set; }

        protected Texture2D Texture
        {
            get
            {
                if (texture == null && !string.IsNullOrEmpty(DefaultAssetName))
                    texture = GameBase.Instance.Content.Load<Texture2D>(DefaultAssetName);
                return texture;
            }
        }

        /// <summary>
        /// Divides the sheet width by the frame count, so 400 pixels with 4 frames gives 100. A
        /// count of 0 or less is treated as 1, and a missing texture gives 0.
        /// </summary>
        public int FrameWidth { get { return Texture == null ? 0 : Texture.Width / Math.Max(1, DefaultAssetTotalFrames); } }
        public int FrameHeight { get { return Texture == null ? 0 : Texture.Height; } }

        public Vector2 Position
        {
            get { return position; }
            set { position = value; UpdateBoundary(); }
        }

        public float X { get { return position.X; } set { Position = new Vector2(value, position.Y); } }
        public float Y { get { return position.Y; } set { Position = new Vector2(position.X, value); } }

        public void SetPosition(Vector2 pos) { Position = pos; }
        public void SetPosition(float x, float y) { Position = new Vector2(x, y); }

        /// <summary>Position given to Init; floating stays around it.</summary>
        public Vector2 OriginalPosition { get; set; }

        public void Init(Vector2 pos)
        {
            OriginalPosition = pos;
            Position = pos;
            Alive = true;
        }

        public float Scale
        {
            get { return scale; }
            set { scale = value; UpdateBoundary(); }
        }

        public Rectangle Boundary { get; private set; }

        public void UpdateBoundary()
        {
            // Without a game or an asset the old Boundary is kept, so a sprite made before the
            // game has an empty rectangle until one of the setters runs again.
            if (GameBase.Instance == null || string.IsNullOrEmpty(DefaultAssetName))
                return;
            Boundary = new Rectangle((int)position.X, (int)position.Y, (int)(FrameWidth * scale), (int)(FrameHeight * scale));
        }

        public float GetAlpha() { return alpha; }
        /// <summary>
        /// Kept within 0 to 1, so 1.5 is stored as 1 and -0.2 as 0.
        /// </summary>
        public void SetAlpha(float value) { alpha = MathHelper.Clamp(value, 0, 1); }

        public bool Visible { get; set; }
        public bool Alive { get; set; }
        public SpriteEffects Effect { get; set; }
        public int DrawingOrder { get; set; }

        /// <summary>While set, the sprite blinks by turning Visible on and off every 400 ms.</summary>
        public bool Flicker { get; set; }

        /// <summary>Lets a hidden sprite still take clicks, such as a flickering button.</summary>
        public bool WorkOnNotVisible { get; set; }

        public Vector2 Velocity { get; set; }
        public bool Float { get; set; }
        public int FloatRadius { get; set; }

        public bool IsDragged { get; set; }
        public bool CanBeDragged { get; set; }
        public bool WillBeDeletedOnDrop { get; set; }

        public Sprite Parent { get; private set; }

        /// <summary>While set, the sprite keeps its offset to its parent when the parent moves.</summary>
        public bool FollowParent { get; set; }

        public void AttachTo(Sprite parent)
        {
            // Centres the child on the parent: a 50 by 50 child on a 200 by 100 parent gets offset
            // (75, 25).
            AttachTo(parent, new Vector2((parent.FrameWidth * parent.Scale - FrameWidth * Scale) / 2,
                (parent.FrameHeight * parent.Scale - FrameHeight * Scale) / 2));
        }

        /// <summary>Attaches the sprite at the given offset from the parent's position and follows it.</summary>
        public void AttachTo(Sprite parent, Vector2 offset)
        {
            Parent = parent;
            parentOffset = offset;
            FollowParent = true;
            Position = parent.Position + offset;
        }

        public virtual void Update(GameTime gameTime)
        {
            // Each time the tracker shows more than 400 ms, Visible flips and the tracker
            // restarts.
            if (Flicker && flickerTracker.TotalMiliseconds > 400)
            {
                Visible = !Visible;
                flickerTracker.Reset();
            }
            // Only one movement applies per update, in this order of priority: following the
            // parent, then floating, then plain velocity. A floating sprite that follows a parent
            // does not float.
            if (Parent != null && FollowParent)
                Position = Parent.Position + parentOffset;
            else if (Float)
                MoveFloating();
            else if (Velocity != Vector2.Zero)
                Position += Velocity;
        }

        /// <summary>Drifts by Velocity and turns back on an axis that leaves FloatRadius around the start.</summary>
        private void MoveFloating()
        {
            Vector2 next = position + Velocity;
            Vector2 velocity = Velocity;
            // Each axis is checked against the next position. With start X 100, radius 20, X 118
            // and velocity 3, the next X is 121, which is 21 away, so velocity becomes -3 and the
            // sprite moves to 115.
            if (Math.Abs(next.X - OriginalPosition.X) > FloatRadius) velocity.X = -velocity.X;
            if (Math.Abs(next.Y - OriginalPosition.Y) > FloatRadius) velocity.Y = -velocity.Y;
            Velocity = velocity;
            Position += velocity;
        }

        protected virtual Color DrawColor { get { return Color.White; } }

        public virtual void Draw(SpriteBatch spriteBatch, GameTime gameTime)
        {
            if (!Visible || Texture == null)
                return;
            // Frames sit side by side in one row, so frame 2 of 100-wide frames is read from x
            // 200.
            Rectangle source = new Rectangle(CurrentFrame * FrameWidth, 0, FrameWidth, FrameHeight);
            // Scaling grows from the top-left corner, which matches Boundary, and alpha multiplies
            // DrawColor for fading.
            spriteBatch.Draw(Texture, position, source, DrawColor * alpha, 0, Vector2.Zero, scale, Effect, 0);
        }
    }
}
