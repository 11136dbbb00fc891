using Commons.Entities.Sprites;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Commons.Entities
{
    /// <summary>
    /// A puzzle piece: the (Col, Row) part of the ImageSource picture, drawn at the piece's frame
    /// size; it matches the grid cell of the same column and row.
    /// </summary>
    public class Puzzle : Sprite
    {
        private Texture2D image;

        public int Row { get; set; }
        public int Col { get; set; }
        public string ImageSource { get; set; }
        public bool Snapped { get; set; }
        public bool SnappedToMatchingCell { get; private set; }

        /// <summary>True when the cell, given as (column, row), is the piece's own.</summary>
        public bool IsMatching(Vector2 cell)
        {
            return (int)cell.X == Col && (int)cell.Y == Row;
        }

        public void SnapTo(Vector2 cell)
        {
            Snapped = true;
            SnappedToMatchingCell = IsMatching(cell);
        }

        public override void Draw(SpriteBatch spriteBatch, GameTime gameTime)
        {
            base.Draw(spriteBatch, gameTime);
            if (!Visible || ImageSource == null || Grid == null)
                return;
            image = image ?? GameBase.Instance.Content.Load<Texture2D>(ImageSource);
            int w = image.Width / Grid.Width, h = image.Height / Grid.Height;
            Rectangle target = new Rectangle((int)X + 2, (int)Y + 2, (int)(FrameWidth * Scale) - 4, (int)(FrameHeight * Scale) - 4);
            spriteBatch.Draw(image, target, new Rectangle(Col * w, Row * h, w, h), Color.White * GetAlpha());
        }
    }
}
