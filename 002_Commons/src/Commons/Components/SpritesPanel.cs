/*
 * Lays out a horizontal row of sprites. Items are added, a position is set directly or centred on
 * the virtual screen, and Refresh then moves each sprite into place. Width and Height follow the
 * items' current frame size and scale, so read them only after the items are final. Update and
 * Draw pass straight through to each sprite.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Commons.Entities.Sprites;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Commons.Components
{
    public class SpritesPanelItem
    {
        public SpritesPanelItem(Sprite sprite)
        {
            Sprite = sprite;
        }

        public Sprite Sprite { get; private set; }
    }

    /// <summary>A row of sprites laid out from Position, left to right, ItemsPadding apart.</summary>
    public class SpritesPanel : IEnumerable<SpritesPanelItem>
    {
        private readonly List<SpritesPanelItem> items = new List<SpritesPanelItem>();

        public int ItemsPadding { get; set; }
        public Vector2 Position { get; private set; }

        public float Width
        {
            // Adds the scaled widths and one padding between each pair: items 100 and 150 wide
            // with padding 20 give 270; an empty panel gives 0.
            get { return items.Sum(i => i.Sprite.FrameWidth * i.Sprite.Scale) + ItemsPadding * System.Math.Max(0, items.Count - 1); }
        }

        public float Height
        {
            get { return items.Count == 0 ? 0 : items.Max(i => i.Sprite.FrameHeight * i.Sprite.Scale); }
        }

        public void AddItem(Sprite sprite)
        {
            items.Add(new SpritesPanelItem(sprite));
        }

        public void Clear()
        {
            items.Clear();
        }

        public void SetPosition(Vector2 position)
        {
            Position = position;
        }

        /// <summary>Places the panel in the middle of the screen for its current items.</summary>
        public void SetCenterPosition()
        {
            // Uses the virtual 1280 by 960 size, so a panel 270 wide gets X = (1280 - 270) / 2 =
            // 505. Call Refresh afterwards, as the items don't move by themselves.
            Position = new Vector2((GameBase.Instance.GetScaledWidth() - Width) / 2, (GameBase.Instance.GetScaledHeight() - Height) / 2);
        }

        /// <summary>Moves the items to their places in the row.</summary>
        public void Refresh()
        {
            float x = Position.X;
            foreach (SpritesPanelItem item in items)
            {
                item.Sprite.SetPosition(x, Position.Y);
                // The next item starts after this one's scaled width plus ItemsPadding; all items
                // share the panel's top Y.
                x += item.Sprite.FrameWidth * item.Sprite.Scale + ItemsPadding;
            }
        }

        public void Update(GameTime gameTime)
        {
            foreach (SpritesPanelItem item in items)
                item.Sprite.Update(gameTime);
        }

        public void Draw(SpriteBatch spriteBatch, GameTime gameTime)
        {
            foreach (SpritesPanelItem item in items)
                item.Sprite.Draw(spriteBatch, gameTime);
        }

        public IEnumerator<SpritesPanelItem> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
