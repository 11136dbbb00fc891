/*
 * Lets the user drag registered sprites with mouse or touch and snaps them into LevelGrid cells.
 * Once Active has been set for more than 200 ms, each Update first runs UpdateSprites, which reads
 * the touch point and sets IsDragged flags. MoveDragged then either moves the dragged sprite by
 * the touch delta or, after a release, snaps the previously dragged sprite and raises Snapping.
 * Finally LastDragged is stored for the next frame. Calls share state through the sprite list,
 * lastUpdateTouchPoint, LastDragged and PrefferedForDragging.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Commons.Components;
using Commons.Entities.Sprites;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Commons {
    public class SpriteDragDropManager : GameComponent {


        int offset;

        List<Sprite> sprites = new List<Sprite>();

        public LevelGrid Grid;
        TimeTracker lasting = new TimeTracker();
        public event EventHandler<EventArgs<Vector2>> Snapping;

        public SpriteDragDropManager(LevelGrid grid)
            : base(GameBase.Instance) {
            this.Grid = grid;

        }

        /// <summary>
        /// Recomputed on every access as the first flagged sprite in list order, so its value
        /// follows the flags set in UpdateSprites.
        /// </summary>
        public Sprite Dragged { get {
            return sprites.FirstOrDefault(i => i.IsDragged); } }

        public Sprite LastDragged;

        public Sprite PrefferedForDragging = null;

        /// <summary>
        /// When true and no preferred sprite is set, the last dragged sprite is tried first, so it
        /// can be picked up again ahead of any overlapping sprites.
        /// </summary>
        bool UseLastAsPreffered = true;

        public override void Update(GameTime gameTime) {


            base.Update(gameTime);
            // The order matters. MoveDragged compares the fresh Dragged with the previous frame's
            // LastDragged, so the first frame of a drag moves nothing. After a drop, LastDragged
            // becomes null, so a snap fires only once.
            if (this.Active && lasting.TotalMiliseconds > 200) {
                UpdateSprites(false, null);
                MoveDragged();
                LastDragged = Dragged;
            }
        }

        private void MoveDragged() {

            if (Dragged != null && Dragged == LastDragged) {
                // The delta is the current touch point minus InputHandler.LastTouchPoint;
                // (300,200) against (290,205) gives (10,-5) before scaling.
                Point pt = lastUpdateTouchPoint;
                var diffx = pt.X - InputHandler.LastTouchPoint.X;
                var diffy = pt.Y - InputHandler.LastTouchPoint.Y;
                Point scaled = GameBase.GetScaledPoint(diffx, diffy);
                MoveDraggedIfPossible(new Point(scaled.X, scaled.Y));

                Vector2 closest = GetClosestCellFromDragged(Dragged, Mouse.GetState(), false);
                if (Grid.IsDraggedInSnapablePosition(closest, Dragged, sprites)) {
                    Dragged.WillBeDeletedOnDrop = false;
                    // A cell of (-1,-1) means no cell was found, and then nothing is highlighted.
                    if (closest.X != -1 && closest.Y != -1)
                        Grid.SetSelectedGameCellPos(Grid.GetSpritePosition((int)closest.X, (int)closest.Y));
                    else {
                        Log.AddInfo("dragging closest.X == -1 && closest.Y == -1");
                    }
                    Dragged.UpdateBoundary();

                }
            } else if (LastDragged != null) {
                Vector2 closest = GetClosestCellFromDragged(LastDragged, Mouse.GetState(), false);
                if (Grid.IsDraggedInSnapablePosition(closest, LastDragged, sprites)) {
                    LastDragged.Position = Grid.GetSpritePosition((int)closest.X, (int)closest.Y);
                    LastDragged.UpdateBoundary();
                    if (Snapping != null) {
                        Snapping(this, new EventArgs<Vector2>(closest));
                    }
                }
            }

        }

        protected void MoveDraggedIfPossible(Point pt) {

            if (CanMoveDragged(Dragged, pt)) {
                Dragged.Position += new Vector2(pt.X, pt.Y);
            }
        }

        /// <summary>
        /// Blocks movement only toward the edge the sprite is already more than half beyond. With a
        /// frame width of 64 and X = -40, a step of -3 is refused but +3 is allowed. It is virtual,
        /// so subclasses can change the limits.
        /// </summary>
        protected virtual bool CanMoveDragged(Sprite Dragged, Point pt) {
            var h = Dragged.FrameHeight;
            var w = Dragged.FrameWidth;
            if (Dragged.Position.X < -(w / 2) && pt.X < 0)
                return false;
            if (Dragged.Position.Y < -(h / 2) && pt.Y < 0)
                return false;
            var scaledWidth = GameBase.Instance.GetScaledWidth();
            if (Dragged.Position.X + w / 2 > scaledWidth && pt.X > 0)
                return false;
            var scaledHeight = GameBase.Instance.GetScaledHeight();
            if (Dragged.Position.Y + h / 2 > scaledHeight && pt.Y > 0)
                return false;
            return true;
        }

        private Vector2 GetClosestCellFromDragged(Sprite Dragged, MouseState mouseState, bool stoppedDragging) {
            // Looks up the cell nearest the sprite's centre, not its top-left corner.
            return Grid.FindClosestCell(new Vector2(Dragged.X + Dragged.FrameWidth / 2, Dragged.Y + Dragged.FrameHeight / 2));
        }

        private Point GetDraggedValue(Sprite dragged) {
            return new Point((int)Math.Abs((dragged.Position.X - dragged.OriginalPosition.X)), (int)Math.Abs((dragged.Position.Y - dragged.OriginalPosition.Y)));
        }

        /// <summary>
        ///  Odpova za update stavu jednotlivch spritu
        /// </summary>
        /// <param name="returnDragged">kdy false, pak vyhleje hledani draggovaneho sprite, counts in all isDragged status</param>
        private Sprite UpdateSprites(bool returnDragged, Func<Sprite, bool> isDragable) {
            var mouseState = Mouse.GetState();
            var currentPoint = GameBase.GetScaledPoint(mouseState.X, mouseState.Y);
            lastUpdateTouchPoint = InputHandler.GetTouchedPoint();
            var scaledTouchPoint = GameBase.GetScaledPoint(lastUpdateTouchPoint);
            // Moves the highlighted cell off the grid each frame; it stays visible only while
            // MoveDragged sets it again.
            Grid.SetSelectedGameCellPos(new Vector2(-1000, 0));
            // A touch X of zero or less counts as released, and then every drag flag is cleared.
            if (scaledTouchPoint.X > 0) {
                // No new search runs while a sprite is dragged, so that sprite keeps the drag
                // until release.
                if (Dragged == null) {
                    if (PrefferedForDragging == null && UseLastAsPreffered)
                        PrefferedForDragging = LastDragged;
                    if (PrefferedForDragging != null) {
                        if (CanReturnSpriteAsDragged(PrefferedForDragging, currentPoint, scaledTouchPoint, isDragable))
                        // test, pokud je v blzkm okol lastDragged, pak to chceme vratit (umoyje to tak i pohyb a draggov. Takže jsem dotknul a posunu prst -> sprite se posune)
                        {
                            PrefferedForDragging.IsDragged = true;
                            return PrefferedForDragging;
                        }
                    }
                    // Searches from the last added sprite. With returnDragged false, as Update
                    // calls it, every match is flagged and non-matches are cleared, and Dragged
                    // then returns the earliest flagged one in list order.
                    for (var pos = sprites.Count - 1; pos >= 0; pos--) {
                        var sprite = sprites[pos];
                        if (CanReturnSpriteAsDragged(sprite, currentPoint, scaledTouchPoint, isDragable)) {

                            sprite.IsDragged = true;

                            if (returnDragged)
                                return sprite;
                        } else
                            if (sprite.IsDragged)
                                sprite.IsDragged = false;

                    }
                }

            } else { // zakažď konec updatu přemázne lastTouch hodnot... Tohle jsem musel přidat, protože i po uvolění myši byl sám myš nastavena na  0.. Takže se sprity draggovaly do 0,0
                sprites.ForEach(i => i.IsDragged = false);
            }


            return null;
        }
        Point lastUpdateTouchPoint;

        private bool CanReturnSpriteAsDragged(Sprite sprite, Point point, Point tp, Func<Sprite, bool> isDragable) {
            // A sprite qualifies if it can be dragged and one of three holds: the mouse is inside
            // its boundary; a touch is active and inside its boundary; or a touch is active, it is
            // already dragged and LastTouchPoint.X is positive. A non-null predicate must also
            // accept it.
            if (!sprite.CanBeDragged)
                return false;
            if (sprite.Boundary.Contains(point)
                || (InputHandler.IsTouchedNow() && (sprite.Boundary.Contains(tp) ||
                (InputHandler.LastTouchPoint.X > 0 && sprite.IsDragged)))) {// pokud true, pak kdyz je LastTouchPoint.X nastaveno na 0, není ani tapnito, ale aktuální touchedPoint je v rámci prvku, pak nechceme, aby se vraceli zpět
                if (isDragable == null || isDragable(sprite))
                    return true;
            }
            return false;
        }

        public Point GetSpriteTouchPoint() {
            Point p = InputHandler.GetTouchedPoint();
            return GetSpriteTouchPoint(p);
        }

        private Point GetSpriteTouchPoint(Point pt) {
            return new Point(pt.X + offset, pt.Y + offset);
        }

        internal void Add(Sprite sp) {
            sprites.Add(sp);
        }

        /// <summary>
        /// Also drops the preferred and last references, so a removed sprite cannot be picked or
        /// snapped again.
        /// </summary>
        public void Clear() {
            sprites.Clear();
            PrefferedForDragging = null;
            LastDragged = null;
        }

        /// <summary>
        /// Setting it true restarts the 200 ms delay; setting it false leaves the timer as it is.
        /// </summary>
        public bool Active { get { return active; } set {
            active = value;
            if (active) lasting.Reset();
        } }

        bool active=false;
    }
}
