/*
 * Keeps a list of sprites of type T and updates and draws them each frame as one game component
 * owned by a screen. Update optionally advances every sprite, then adds any sprites queued through
 * AddSpriteAtUpdateEnd and starts them floating, and finally removes every sprite whose Alive is
 * false. Draw opens a sprite batch through the screen and draws the sprites in list order, so
 * later entries are drawn over earlier ones. Both methods return at once when the group's own
 * Visible flag is false.
 */
using System.Collections.Generic;
using Commons.Entities.Sprites;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Commons.Screens;

namespace Commons.Components {
    public class SpriteGroup<T>:DrawableGameComponent, ISpriteGroup<T>
        where T:Sprite,new() {
        BaseScreen screen;
         public bool DrawSelf { get; set; }

            List<T> sprites = new List<T>();
            List<T> addAtEnd = new List<T>();
            public float FloatSpeed=1;  
            public int FloatRadius=50;
            public SpriteGroup(BaseScreen screen)
                : base(GameBase.Instance) {
                DrawSelf = true;
                this.screen = screen;
                this.Visible = true;
                
            }
            bool visible;
            /// <summary>
            /// Hides the base Visible with a separate field; only Update and Draw here read it, and
            /// the base property is left unchanged.
            /// </summary>
            public new bool Visible { get {return visible; } set { visible=value; } }
            public List<T> GetList() { return sprites; }

            public new int DrawOrder
            {
                get
                {
                    return base.DrawOrder;
                }
                set
                {
                    base.DrawOrder = value;
                }
            }

            /// <summary>
            /// Builds a new T with one frame and the given asset, if any, initialises it at the
            /// origin and appends it, so callers reposition the returned sprite themselves.
            /// </summary>
            public T AddSprite(string assetName = null) {
                T s = new T();
                s.DefaultAssetTotalFrames = 1;
                if (assetName != null)
                {
                    s.DefaultAssetName = assetName;
                }
                s.Init(new Vector2(0,0 ));
                sprites.Add(s);
                return s;
            }
            public bool changeEverySecondDirection;
            public void AddSprite(T sp) {
                sprites.Add(sp);

            }
            public void AddSpriteAtUpdateEnd(T sp) {
                addAtEnd.Add(sp);

            }
            /// <summary>
            /// Replaces the whole group. Sprite i gets x = startXBorder + i*offsetX + 50*r and y =
            /// YMinBorder + YMaxTolerance*r, with a fresh r from GetNextRandom for each axis; with
            /// startXBorder 100 and offsetX 80, sprite 2 sits at 260 + 50*r. Floating uses radius
            /// 50 and the default speed 0.3, not the FloatRadius and FloatSpeed fields.
            /// </summary>
            public void CreateHorizontalGroup(int size, int startXBorder, int offsetX, int YMinBorder, int YMaxTolerance = 150,bool  shouldFloat=false) {
                this.Clear();
                for (int i = 0; i < size; i++) {
                    var sp = this.AddSprite();
                    sp.Init(new Vector2(startXBorder + i * offsetX + 50 * (float)Sprite.GetNextRandom(), YMinBorder + YMaxTolerance * (float)Sprite.GetNextRandom()));
                    if (shouldFloat) {
                        StartFloat(sp, 50);
                    }
                }

            }

            /// <summary>
            /// Applies the group's FloatRadius and FloatSpeed fields to every sprite currently in
            /// the list.
            /// </summary>
            public void StartFloat() {
                for (int i = 0; i < this.Count; i++) {
                    StartFloat(sprites[i],this.FloatRadius,FloatSpeed);
                }
            }

            /// <summary>
            /// Each axis picks its sign on its own, so the velocity is one of four diagonals; with
            /// a speed of 1 it is (±1, ±1).
            /// </summary>
            private static void StartFloat(T sp, int floatRadius = 50,float FloatSpeed=0.3f) {
                float xspeed = Sprite.GetNextRandom() > 0.5 ? -FloatSpeed : FloatSpeed;
                float yspeed = Sprite.GetNextRandom() > 0.5 ? -FloatSpeed : FloatSpeed;
                sp.Velocity = new Vector2(xspeed, yspeed);
                sp.Float = true;
                sp.FloatRadius = floatRadius;
            }

            public void Clear() {
                sprites.Clear();
            }

            public int Count { get { return sprites.Count; } }
            public override void Draw(GameTime gameTime) {
                if (!Visible) return;
                if (!DrawSelf) return;
                var batch = screen.CallBeginSpriteBatch(null, SpriteSortMode.Immediate, null);
                foreach (var sp in sprites)
                    sp.Draw(batch, gameTime);
                batch.End();
                base.Draw(gameTime);
            }

            /// <summary>
            /// Queued sprites are appended only after the update loop, because adding to the list
            /// while it is enumerated would throw. They are not updated until the next frame, and
            /// they are removed at once if already not alive.
            /// </summary>
            public override void Update(GameTime gameTime) {
                if (!Visible) return;
                if (UpdateSprites) { 
                    foreach (var sp in sprites)
                    sp.Update(gameTime);
                }
                base.Update(gameTime);
                foreach (var sp in addAtEnd) {
                    AddSprite(sp);
                    StartFloat(sp, 50);
                }
                addAtEnd.Clear();
                DeleteNotAlive();
            }


            #region IEnumerable<T> Members
            // návod jak totiž implementovat IEnumerable, protož v tomhle případě to nedělá auto-interface vlastnosti... Není to čistě jen kompilačí, ale musí být ty metody tady naimplementovány


            public IEnumerator<Sprite> GetEnumerator() {
                // Sprites are enumerated as the base Sprite type, and the list must not change
                // during enumeration.
                return sprites.GetEnumerator();
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
                return this.GetEnumerator();
            }

            #endregion

            public void DeleteNotAlive() {
                    sprites.RemoveAll(i => i.Alive == false);

            }

           /// <summary>
           /// Defaults to false, so sprites are not updated unless a caller enables this. Drawing
           /// and the queued additions still happen.
           /// </summary>
           public bool UpdateSprites { get; set; }

    }
}
