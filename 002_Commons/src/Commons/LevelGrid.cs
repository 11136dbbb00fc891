/*
 * Models the board of a drag and drop level: a block of equal cells placed against the right edge
 * of the virtual screen. It converts between cells and virtual positions, finds the cell under a
 * point or a sprite, tells whether a cell is free, and draws the cells and a highlighted selection
 * in its own sprite batch.
 */
using System.Collections.Generic;
using System.Linq;
using Commons.Entities.Sprites;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Commons
{
    /// <summary>
    /// The cells of a drag and drop game, right-aligned on the screen; a cell is addressed as
    /// (column, row), and (-1, -1) is no cell.
    /// </summary>
    public class LevelGrid
    {
        public const int RightMargin = 60;
        public const int Top = 100;

        private readonly int cellWidth, cellHeight;
        private readonly string cellAsset, selectedCellAsset;
        private Texture2D cellTexture, selectedCellTexture;
        private Rectangle selectedCell;

        public LevelGrid(int width, int height, int cellWidth, int cellHeight, string cellAsset, string selectedCellAsset)
        {
            Width = width;
            Height = height;
            this.cellWidth = cellWidth;
            this.cellHeight = cellHeight;
            this.cellAsset = cellAsset;
            this.selectedCellAsset = selectedCellAsset;
            // Aligns the grid to the right: 4 columns of 200 give X = 1280 - 60 - 800 = 420, with
            // the top at 100.
            Origin = new Vector2(GameBase.Instance.GetScaledWidth() - RightMargin - width * cellWidth, Top);
        }

        public int Width { get; private set; }
        public int Height { get; private set; }
        public Vector2 Origin { get; private set; }
        public bool Visible { get; set; }

        public Vector2 GetSpritePosition(int col, int row)
        {
            return Origin + new Vector2(col * cellWidth, row * cellHeight);
        }

        public Rectangle GetRectAt(int col, int row)
        {
            Vector2 pos = GetSpritePosition(col, row);
            return new Rectangle((int)pos.X, (int)pos.Y, cellWidth, cellHeight);
        }

        /// <summary>The cell that holds the point, or InvalidGridPosition.</summary>
        public Vector2 FindClosestCell(Vector2 point)
        {
            Vector2 local = point - Origin;
            // Checked before the integer division, because truncation toward zero would put a
            // point 50 pixels left of the grid in column 0.
            if (local.X < 0 || local.Y < 0)
                return Defines.InvalidGridPosition;
            int col = (int)(local.X / cellWidth);
            int row = (int)(local.Y / cellHeight);
            // With 200 by 200 cells and origin (420, 100), point (650, 330) is local (230, 230),
            // so it falls in cell (1, 1).
            if (col >= Width || row >= Height)
                return Defines.InvalidGridPosition;
            return new Vector2(col, row);
        }

        /// <summary>The cell under the sprite's centre.</summary>
        public Vector2 FindClosestCellByRowOrCol(Sprite sprite)
        {
            return FindClosestCell(new Vector2(sprite.X + sprite.FrameWidth * sprite.Scale / 2, sprite.Y + sprite.FrameHeight * sprite.Scale / 2));
        }

        /// <summary>A cell can take the dragged sprite when it exists and no other sprite lies on it.</summary>
        public bool IsDraggedInSnapablePosition(Vector2 cell, Sprite dragged, IEnumerable<Sprite> sprites)
        {
            if (cell == Defines.InvalidGridPosition)
                return false;
            Vector2 position = GetSpritePosition((int)cell.X, (int)cell.Y);
            // A cell counts as taken only when a sprite other than the dragged one sits exactly on
            // the cell's top-left position; near misses do not block it.
            return !sprites.Any(s => s != dragged && s.Position == position);
        }

        public void CreateSelectedGameCell(int width, int height)
        {
            // Starts far off to the left, so nothing shows until SetSelectedGameCellPos moves it.
            selectedCell = new Rectangle(-1000, 0, width, height);
        }

        public void SetSelectedGameCellPos(Vector2 position)
        {
            selectedCell.Location = position.ToPoint();
        }

        /// <summary>Draws the cells and the selected cell in its own batch.</summary>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            if (!Visible)
                return;
            // Textures are loaded on the first visible draw; a null asset name gets a 1 by 1 white
            // texture that the tints then colour.
            cellTexture = cellTexture ?? LoadOrBlank(cellAsset, spriteBatch.GraphicsDevice);
            selectedCellTexture = selectedCellTexture ?? LoadOrBlank(selectedCellAsset, spriteBatch.GraphicsDevice);
            // Begins and ends its own batch, so call it only while no other batch on this
            // SpriteBatch is open.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, null, null, null, null, GameBase.Instance.ScaleMatrix);
            for (int col = 0; col < Width; col++)
                for (int row = 0; row < Height; row++)
                {
                    Rectangle rect = GetRectAt(col, row);
                    // Shrinks each cell by 2 pixels per side, leaving a 4 pixel gap between
                    // neighbours.
                    rect.Inflate(-2, -2);
                    spriteBatch.Draw(cellTexture, rect, Color.White * 0.25f);
                }
            spriteBatch.Draw(selectedCellTexture, selectedCell, Color.Yellow * 0.4f);
            spriteBatch.End();
        }

        private static Texture2D LoadOrBlank(string asset, GraphicsDevice device)
        {
            if (asset != null)
                return GameBase.Instance.Content.Load<Texture2D>(asset);
            Texture2D blank = new Texture2D(device, 1, 1);
            blank.SetData(new[] { Color.White });
            return blank;
        }
    }
}
