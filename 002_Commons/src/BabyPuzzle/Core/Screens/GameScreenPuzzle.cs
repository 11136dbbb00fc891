/*
 * Runs one drag-and-drop picture puzzle level: it builds a square grid of pieces, scatters them
 * across the screen, snaps dropped pieces into cells and celebrates when every piece sits in its
 * matching cell. EnsureContent builds the shared sprites, groups, buttons and drag manager once,
 * and LoadPuzzleLevel is then run for each level. Each level run places the thumbnail, picks start
 * positions into floatPositions and then creates the pieces, each of which takes one of those
 * positions. While playing, the drag manager raises Snapping, which DoSnapping handles. Update
 * watches for completion and drives the timed bravo fade and the next-level flicker.
 */
using System.Collections.Generic;
using System.Linq;
using Commons.Components;
using Commons.Entities;
using Commons.Entities.Sprites;
using Commons;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Commons.Screens;

namespace BabyPuzzle.Core.Screens
{


    /// <summary>
    /// Screen for one puzzle level whose grid size comes from TypeOfGame and whose picture folder
    /// comes from LevelPath.
    /// </summary>
    public class GameScreenPuzzle : BaseScreen
    {

        #region Fields&Vars
        /// <summary>
        /// Each value's number is the grid side, so G4x4 gives a 4 by 4 grid and the sprite
        /// "Images\Puzzle_4x4".
        /// </summary>
        public enum GameType
        {
            G3x3=3,
            G4x4=4,
            G5x5=5
        }


        #region "floatPositions"
        /// <summary>
        /// Candidate start positions for pieces, each mapped to whether it is still free (true) or
        /// already handed to a piece.
        /// </summary>
        Dictionary<Vector2, bool> floatPositions = new Dictionary<Vector2, bool>();
        #endregion


        #region "lasting"
        /// <summary>
        /// Measures time since OnInitialize reset it; Update does nothing until 200 ms have passed.
        /// </summary>
        TimeTracker lasting = new TimeTracker();
        #endregion


        #region "miniature"
        private Sprite miniature;
        /// <summary>
        /// Scale used for the thumbnail both when drawing it and when GetMiniLeft centres it.
        /// </summary>
        const float miniScale = .66f;
        #endregion


        #region "bluredFrame"
        /// <summary>
        /// Highlight shown behind a piece that was dropped on its matching cell; Draw fades it out.
        /// </summary>
        private Sprite bluredFrame;
        #endregion


        #region "balloons"
        /// <summary>
        /// Celebration group that is created once and then re-laid out on later calls to
        /// CreateBalloons.
        /// </summary>
        private ISpriteGroup<Sprite> balloons;
        #endregion


        #region "puzzles"
        private SpriteGroup<Puzzle> puzzles;
        #endregion


        #region "puzzleTypes"
        /// <summary>
        /// One template sprite per game type, filled by EnsureContent; its frame size sets the cell
        /// and piece size.
        /// </summary>
        Dictionary<GameType, Sprite> puzzleTypes = new Dictionary<GameType, Sprite>();

        #endregion
        //our brand new sprite group that we'll use to draw end of level related things.
        private SpriteGroup<Sprite> levelFinished;

        //level's background panel group.
        private SpriteGroup<Sprite> backPanel;

        //needs to draw bravo! at the end of a level.
        private Sprite bravo;

        //holds our back button
        private Button back;

        //mover to next level button.
        private Button nextLevel;

        //every drag&drop game has a grid.
        private LevelGrid grid;

        //our main drag&drop manager.
        private SpriteDragDropManager spriteDragDropManager;

        //in many cases after we drop the sprite we need to get more info on it so we keep it in a field for later use.
        private Puzzle LastDraggedToDraw;

        //each level has a thumb that we display at the left/right of the playing grid.
        private bool miniAtRight = false;

        string ImageFilePreffix;

        bool canUseBooble = false;
        /// <summary>
        /// Size of one piece frame for the current game type, not the size of the level picture.
        /// </summary>
        private int ImageWidth
        {
            get
            {
                return GetPuzzleFromGameType().FrameWidth;
            }
        }
        private int ImageHeight
        {
            get
            {
                return GetPuzzleFromGameType().FrameHeight;
            }
        }

        /// <summary>
        /// Guards EnsureContent so that the shared content is built only once, whether LoadContent
        /// or OnInitialize runs first.
        /// </summary>
        bool EnsureContentCalled = false;
        #endregion



        #region Additional Methods
        string currentFolderPath ;
        #endregion

        #region Creation
        //NeedToCreateLevelDoneStuff.
        bool needToCreateLevelDoneStuff = true;

        private GameType _gameType;
        /// <summary>
        /// Changing this only takes effect on the next LoadPuzzleLevel, which rebuilds the grid
        /// with the new size.
        /// </summary>
        public GameType TypeOfGame
        {
            get { return _gameType; }
            set {  _gameType = value; }
        }

        private string _levelPath;
        public string LevelPath
        {
            get { return _levelPath; }
            set { _levelPath = value; }
        }

        #endregion


        /// <summary>
        /// Starts on the 3 by 3 layout until a caller sets TypeOfGame.
        /// </summary>
        public GameScreenPuzzle()
        {
            TypeOfGame = GameType.G3x3;
        }

        #region EventsAndTriggers
        /// <summary>
        /// Re-centres the next-level button and the bravo sprite against the new scaled screen
        /// size.
        /// </summary>
        private void OnResolutionChanged(object sender, System.EventArgs e)
        {
            PositionNextLevel();
            CenterSprite(bravo, false);

        }

        #endregion


        #region Initialize

        /// <summary>
        /// Declared with new, so it hides the base property: the child groups only follow along
        /// when it is set through a GameScreenPuzzle reference. It needs EnsureContent to have run,
        /// or the groups are still null.
        /// </summary>
        public new bool Visible
        {
            get
            {
                return base.Visible;
            }
            set
            {
                base.Visible = value;
                puzzles.Visible = value;
                levelFinished.Visible = value;
                backPanel.Visible = value;
            }
        }

        /// <summary>
        /// The first call picks the group type, lays it out, puts it above the puzzles and
        /// registers it with the screen and the game. Later calls only lay out the existing group
        /// again.
        /// </summary>
        private void CreateBalloons()
        {
            if (balloons == null) {
                // A bubble group is only possible when canUseBooble is set, and even then with
                // about even odds from the random value.
                if (canUseBooble && Sprite.GetNextRandom() > .5f)
                    balloons = new SpriteGroup<Bubble>(this);
                else
                    balloons = new SpriteGroup<BabyPuzzle.Core.Entities.Balloon>(this);
            
            // Lays out the horizontal row of celebration sprites with the same arguments on both
            // the first and later calls.
            balloons.CreateHorizontalGroup(5, 55, 275, 400, 150);
            balloons.DrawOrder = puzzles.DrawOrder+10;
            balloons.UpdateSprites = true;
            AddChild(balloons as DrawableGameComponent);
            GameBase.Instance.AddComponent(balloons as DrawableGameComponent);

            }
            else
                balloons.CreateHorizontalGroup(5, 55, 275, 400, 150);

        }

        //at this method of ours we initialize our sprites at their start position
        private void InitPuzzlesPositions()
        {
            // Builds floatPositions with exactly one entry per grid cell, so that LoadGridImages
            // can give every piece its own start spot. It reads miniature.X and miniature.Y, so
            // the thumbnail must be placed first.
            const int space = 5;
            Vector2 firstCell = grid.GetSpritePosition(0, 0);
            float left = firstCell.X + ImageWidth / 4;
            int miniTop = 0;
            if (!miniAtRight) {
                miniTop = (int)(miniature.Y );
            }
            floatPositions.Clear();

            int floatCount = 0;
            // Caps how many cells are moved into the lower strip. For a 3 by 3 grid the cap is 3.
            // For 4 by 4 it is 4+3+2=9, and for 5 by 5 it is 5+4=9.
            int maxFloatCount = grid.Width  ;
            int rowCount =0;
            int fixedCount=0;    //those are the whole lines that need to be immobile.
            // fixedCount is how many of the first floating spots go in the row above the bottom
            // strip.
            if (TypeOfGame==GameType.G4x4) {
                fixedCount = 2;
                maxFloatCount+=3+fixedCount;
            }
            if (TypeOfGame == GameType.G5x5) {
                fixedCount = 3;
                maxFloatCount+=4;
            }


            float tempMiniLeft = 0;
            int counter = 0;
            for (int row = 0; row < grid.Height; row++)
            {

                for (int col = 0; col < grid.Width; col++)
                {
                    // Default spot for a cell that does not float: a grid-like layout starting a
                    // quarter frame to the right of the first cell, with 5 pixels between frames.
                    Vector2 pt = new Vector2(left + col * ImageWidth + col * space, miniTop + row * ImageHeight + row * space);
                    //So here is how we target a random piece to be floating.
                    if (Sprite.GetNextRandom() > .4 && floatCount < maxFloatCount)
                    {
                        //determine where it goes.
                        float miniLeft = miniature.X + rowCount * ImageWidth + rowCount * space;
                        if (tempMiniLeft == 0)
                            tempMiniLeft = miniLeft;
                        // Floating spots go on a fixed Y of 760, or one frame plus spacing above
                        // it for the first fixedCount of them.
                        int miniTop2 = 760;
                        // Trace for 4 by 4: the first float goes to the upper row at miniature.X.
                        // The second goes to the upper row one frame to the right, then counter
                        // jumps to 3 and rowCount resets. The third goes to the lower row back at
                        // miniature.X.
                        if (counter < fixedCount)
                        {
                            counter++;
                            miniTop2 = 760 - ImageHeight - space;
                            if (counter == fixedCount)
                            {
                                counter++;//to skip one compensation cause we know which line is not fixed
                                // Set to -1 so that the increment below brings the lower row back
                                // to the leftmost column.
                                rowCount = -1;
                            }
                        
                        }
                        pt = new Vector2(miniLeft, miniTop2);
                        floatCount++;
                        rowCount++;
                    }

                    // Every spot, floating or not, starts out free.
                    floatPositions.Add(pt, true);
                    // Only logged here; Update later re-centres any piece that actually ends up
                    // off screen.
                    if (IsPuzzleAtInvalidPos(pt))
                        Log.AddInfo("IsPuzzleAtInvalidPos!!!");
                }
            }
        }
        /// <summary>
        /// Builds the shared content as soon as the screen loads its content.
        /// </summary>
        protected override void LoadContent()
        {
            base.LoadContent();
            EnsureContent();
        }

        /// <summary>
        /// Order matters here: puzzleTypes must be filled before CreateGrid reads it, and the grid
        /// must exist before the drag manager is built on it.
        /// </summary>
        public void EnsureContent()
        {
            if (EnsureContentCalled)
                return;
            EnsureContentCalled = true;
            // Adds one template per enum value, so three templates exist, one for each grid size.
            foreach (GameType type in System.Enum.GetValues(typeof(GameType)))
            {
                puzzleTypes.Add(type,new Sprite(GetPuzzleImagePath(type)));
            }

            //we need to create.
            CreateGrid();

            //simply create our sprite drag drop manager.
            spriteDragDropManager = new SpriteDragDropManager(grid);
            // Every drop that the manager reports goes through DoSnapping.
            spriteDragDropManager.Snapping += spriteDragDropManager_Snapping;
            GameBase.Instance.AddComponent(spriteDragDropManager);

            //initialize our sprite groups.
            puzzles = new SpriteGroup<Puzzle>(this);
            levelFinished = new SpriteGroup<Sprite>(this);
            backPanel = new SpriteGroup<Sprite>(this);

            AddChild(puzzles);
            AddChild(levelFinished);
            AddChild(backPanel);

            // Sets only the back panel's update order, which holds the back and speaker buttons.
            backPanel.UpdateOrder = 10;

            CreateBalloons();
            
            // The screen draws at 5, and the puzzle group at 2 with the end-of-level group one
            // above it.
            DrawOrder = 5;
            puzzles.DrawOrder = 2;
            levelFinished.DrawOrder = puzzles.DrawOrder + 1;
            // The puzzle group does not draw itself; Draw draws the pieces in its own order so
            // that snapped ones end up underneath.
            puzzles.DrawSelf = false;

            //you can not create a DragDrop game without using events..we use it to reposition stuff(more bellow).
            GameBase.Instance.ResolutionChanged += OnResolutionChanged;

            // Starts hidden; DoSnapping shows it when a piece matches its cell.
            bluredFrame = AddSprite(@"Images\Frame300_200");
            bluredFrame.Visible = false;
            bravo = levelFinished.AddSprite(@"Images\bravo");
            bravo.Visible = false;
            bravo.Init(new Vector2(0, 0));
            bravo.Scale = .7f;
            CenterSprite(bravo, false);

            back = AddButton(@"Images\back", false, "");
            back.Position = new Vector2(5f, 5f);
            back.Scale = .6f;
            back.OnClick += back_OnClick;
            back.AutoHighlight = true;
            back.Visible = true;
            backPanel.AddSprite(back);

            Button speaker = AddButton(@"Images\speaker", false, "");
            // Places the speaker 10 pixels right of the back button's scaled width.
            speaker.Position = new Vector2(back.X + back.FrameWidth * back.Scale + 10, 5f);
            speaker.Scale = .6f;
            speaker.OnClick += speaker_OnClick;
            backPanel.AddSprite(speaker);

            nextLevel = AddButton(@"Images\back", false, "");
            nextLevel.AutoHighlight = true;
            nextLevel.Scale = .6f;
            // Reuses the back arrow image, flipped to point forward.
            nextLevel.Effect = SpriteEffects.FlipHorizontally;
            nextLevel.OnClick += nextLevel_OnClick;
            levelFinished.AddSprite(nextLevel);

            // Must run after nextLevel exists, because it reads the button's frame height.
            PositionNextLevel();






            //don't forget to load our sounds!.
            AudioService.LoadSoundsAsync(new string[] { "applause", "hammer", "magic1" });
        }

        /// <summary>
        /// Builds the template asset name from the grid side, for example "Images\Puzzle_5x5" for
        /// G5x5.
        /// </summary>
        static string GetPuzzleImagePath(GameType type)
        {
            return @"Images\Puzzle_" + (int)type + "x" + (int)type;
        }


        #endregion

        #region Screen events start here

        /// <summary>
        /// Catches and logs any exception from DoSnapping, so a failed snap never travels back into
        /// the drag manager's event call.
        /// </summary>
        void spriteDragDropManager_Snapping(object sender, EventArgs<Vector2> e)
        {
            try
            {
                DoSnapping(e.Value);
            }
            catch (System.Exception ex)
            {
                Log.AddError(ex);
            }
        }

        private void speaker_OnClick(object sender, System.EventArgs e)
        {
            PlayCurrentAnimalSound();
        }

        /// <summary>
        /// The sound name is the third backslash-separated part of LevelPath, the same folder name
        /// that levels are named by.
        /// </summary>
        void PlayCurrentAnimalSound()
        {
            AudioService.PlaySound(GetPuzzleFolderName(LevelPath));
        }

        /// <summary>
        /// Centres the button and then puts its bottom edge on the bottom of the scaled screen.
        /// </summary>
        void PositionNextLevel()
        {
            CenterSprite(nextLevel, true);
            // Uses the unscaled FrameHeight, even though the button is drawn at scale 0.6.
            nextLevel.Y = GameBase.Instance.GetScaledHeight() - nextLevel.FrameHeight;
        }

        public static bool CanShowAds()
        {
            return true;
        }
        private void removeAds_OnClick(object sender, System.EventArgs e)
        {
        }

        void nextLevel_OnClick(object sender, System.EventArgs e)
        {
            
            OnNextLevel();
            
        }

        /// <summary>
        /// The current folder name must be "world-puzzle" with numbers, or Convert.ToInt32 throws.
        /// With maxPuzzle 3, "1-2" moves on to "2-0" and "0-1" to "0-2", while "2-2" moves on to
        /// world 3 and leaves the screen.
        /// </summary>
        protected  virtual void OnNextLevel()
        {
            // Splits on the dash to get the world part and the puzzle part.
            string[] str = GetCurrentPuzzleFolderName().Split("-".ToCharArray());
            int world = System.Convert.ToInt32(str[0]);
            int puzzle = System.Convert.ToInt32(str[1]);
            int maxPuzzle = 3; //if 2 only then 2 puzzles for each world
            int maxWorld = 3; //if 2 than will have 2 worlds.
            // The last puzzle of a world wraps around to the first puzzle of the next world.
            if (puzzle == maxPuzzle-1) {
                world++;
                puzzle = 0;
            }
            else
                puzzle++;
            // Passing the last world, maxWorld-1, leaves the screen instead of loading a level.
            if (world == maxWorld) {
                OnEscape();
            }
            else {
                // The separator set holds tab and backslash; the first two parts of the current
                // path are kept and the new "world-puzzle" folder is added after them.
                string[] pathToRet = currentFolderPath.Split("\t\t\t\\".ToCharArray());
                LevelPath = pathToRet[0] + @"\" + pathToRet[1] + @"\" + world +"-"+puzzle;
            LoadPuzzleLevel();
            }
        }

        /// <summary>
        /// Ignores clicks unless the game reports the mouse press as valid.
        /// </summary>
        void back_OnClick(object sender, System.EventArgs e)
        {
            if (!GameBase.MousePressValid)
                return;
            OnEscape();
        }

        #endregion


        #region Logic

        /// <summary>
        /// Restarts the settle timer, makes sure the content exists and loads the level at
        /// LevelPath. Any failure is only logged, which can leave the level half built.
        /// </summary>
        protected override void OnInitialize()
        {
            lasting.Reset();
            try
            {

            EnsureContent();

            LoadPuzzleLevel();


            }
            catch (System.Exception ex)
            {
                Log.AddError(ex);
            }
        }

        public override void Initialize()
        {
            base.Initialize();
        }

        /// <summary>
        /// What the drag manager reports as the last dragged sprite; it is null when that sprite is
        /// not a Puzzle.
        /// </summary>
        Puzzle LastDragged
        {
            get
            {


                return spriteDragDropManager.LastDragged as Puzzle;
            }
        }

        /// <summary>
        /// Resets all end-of-level state and rebuilds the level. It needs EnsureContent to have
        /// run, because it uses bravo, nextLevel and the drag manager.
        /// </summary>
        private void LoadPuzzleLevel()
        {
            LastDraggedToDraw = null;
            
            if(balloons!=null) 
                balloons.Clear();
            // The pieces were also added to the screen's sprites list by LoadGridImages, so they
            // are taken out here before the group is refilled.
            if(puzzles!=null && puzzles.Any())//remember this is a parent child list..children are added automatically this is why we need to remove just our children, not all.
                sprites.RemoveAll(s => puzzles.Contains(s));
            //clear all sorts of end level related stuff.
            needToCreateLevelDoneStuff = true;
            bravo.Visible = false;
            nextLevel.Visible = false;
            nextLevel.Flicker = false;
            nextLevel.WorkOnNotVisible = false;
            // Takes out the previous thumbnail so that only one is ever drawn.
            if(sprites.Contains(miniature))
            sprites.Remove(miniature);

            // Builds a new grid, because TypeOfGame may have changed since the last level.
            CreateGrid();

            // The thumbnail is the full level picture, loaded from LevelPath.
            miniature = AddSprite(LevelPath);

            // The thumbnail's top is aligned with the first grid cell.
            float miniLeft = GetMiniLeft();
            miniature.SetPosition(new Vector2(miniLeft,(int)grid.GetSpritePosition(0,0).Y));
            miniature.Scale = miniScale;
            
            
            
            
            // The start spots need the thumbnail in place and must be ready before LoadGridImages
            // hands them out.
            InitPuzzlesPositions();
            LoadGridImages(LevelPath);
            
            // Turns dragging back on, since it was turned off when the previous level was
            // completed.
            spriteDragDropManager.Active = true;
            SetBluredFrameScale();
        }

        /// <summary>
        /// Uses scale 1 for 3 by 3, 0.775 for 4 by 4 and 0.635 for 5 by 5.
        /// </summary>
        private void SetBluredFrameScale()
        {
            bluredFrame.Scale = 1f;
                if (TypeOfGame == GameType.G4x4)
                    bluredFrame.Scale = .775f;
                else if (TypeOfGame == GameType.G5x5)
                    bluredFrame.Scale = .635f;
        }

        /// <summary>
        /// With the thumbnail on the right, it is centred in the space between the right edge of
        /// grid cell (2,0) and the screen edge. Otherwise it sits at x=40.
        /// </summary>
        private float GetMiniLeft()
        {
            if (miniAtRight)
            {
                Rectangle rect = grid.GetRectAt(2, 0);
                int screenright = GameBase.Instance.GetScaledWidth() - rect.Right;
                // Example: screen 1280 and rect.Right 900 leave 380 pixels. A 300-wide frame at
                // 0.66 is 198 wide, so the gap is 91 and the left edge is 991.
                float miniLeftDis = (screenright - miniature.FrameWidth * miniScale) / 2;
                return rect.Right + miniLeftDis;
            }
            return 40;
        }

        bool loadMiniImages =false;
        private string GetPuzzleImageName(string folder)
        {
            string levelstr = GetCurrentPuzzleFolderName();
            ImageFilePreffix = "";
            return ImageFilePreffix;
        }

        public string GetCurrentPuzzleFolderName()
        {
            return GetPuzzleFolderName(currentFolderPath);
        }

        /// <summary>
        /// Returns the third backslash-separated part, so the path needs at least three parts or an
        /// IndexOutOfRangeException is thrown.
        /// </summary>
        public static string GetPuzzleFolderName(string currentFolderPath)
        {
            string[] str = currentFolderPath.Split("\\".ToCharArray());
            return str[2];
        }

        /// <summary>
        /// Records the folder so that the next-level and folder-name lookups work. It then rebuilds
        /// every piece, one per grid cell, and hands each piece a start spot.
        /// </summary>
        private void LoadGridImages(string folderPath)
        {
            currentFolderPath = folderPath;

            // Clears the completion timer so the new level's celebration delay starts fresh.
            trDone = null;
            int width = grid.Width;
            int height = grid.Height;

            ImageFilePreffix = GetPuzzleImageName(folderPath);
            
            spriteDragDropManager.Clear();
            puzzles.Clear();
            int drawingOrder = 0;
            // Walks column by column, so DrawingOrder rises down each column first.
            for (int col = 0; col < width; col++)
            {
                for (int row = 0; row < height; row++)
                {
                    string src;
                    // Pieces load either from per-cell files in the level folder or from the
                    // shared template sheet for the grid size.
                    if (loadMiniImages)
                        src = folderPath + @"\" + ImageFilePreffix + row + "-" + col;
                    else
                        src = GetPuzzleImagePath(TypeOfGame);
                    Puzzle puzzle = puzzles.AddSprite(src);
                    puzzle.Row = row; //to add for quick check.
                    puzzle.Col = col;
                    // Every piece points at the thumbnail's asset as its picture source.
                    puzzle.ImageSource = miniature.DefaultSpriteSheet.Asset;
                    // Also added to the screen's sprites list, which is why LoadPuzzleLevel
                    // removes them from it again.
                    sprites.Add(puzzle); //so we get the effect of shadow drawns.
                    puzzle.DrawingOrder = drawingOrder++;
                    //we want to randomly put pieces on the screen so get us a next random.
                    Vector2 pos = GetFloatPosition();

                    if (pos == Defines.InvalidGridPosition) // it means no random position found...you can only have so much floaters!thus we set it to its right grid position.
                    {
                        pos = grid.GetSpritePosition(col, row);
                        if (row == 0)
                            pos.Y = pos.Y - 50;//upper one floats up
                        else if (row == 2)
                            pos.Y = pos.Y + 50;//here down by the panel.
                    }

                    // Applied after the fallback so that every piece gets a position.
                    puzzle.SetPosition(pos);

                    spriteDragDropManager.Add(puzzle);
                }
            }
        }

        /// <summary>
        /// Hands out a random free spot and marks it taken, or returns InvalidGridPosition once
        /// none are left.
        /// </summary>
        private Vector2 GetFloatPosition()
        {
            // Snapshot of the free spots, so that marking one taken does not change the list that
            // was just indexed.
            List<KeyValuePair<Vector2, bool>> avaibleFloats = floatPositions.Where(i => i.Value == true).ToList();
            if (avaibleFloats.Any())
            {
                // Random() is in [0,1), so r*count truncated gives an index from 0 to count-1.
                // With 4 free slots, r=0 gives 0 and r=0.9 gives 3.
                int randomFloatIndex = (int)(Sprite.GetNextRandom() * avaibleFloats.Count());//we always know we will have enough floaters.
                // ElementAt and the indexer both read the same snapshot entry.
                KeyValuePair<Vector2, bool> keyValue = avaibleFloats.ElementAt(randomFloatIndex);
                floatPositions[avaibleFloats[randomFloatIndex].Key] = false;//whooo is no longer available.
                return keyValue.Key;
            }
            return Defines.InvalidGridPosition;
        }
        #endregion

        #region Draw & Update
        /// <summary>
        /// Draws in layers so that later items appear on top: first the grid, then the thumbnail in
        /// its own batch, then the base screen, then a second immediate batch for the frame, the
        /// button, the pieces, the dragged piece and bravo.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            
                if (!Visible)
                    return;

            grid.Draw(gameTime, spriteBatch);


            // Immediate sort mode draws in call order, which is how the order of the calls below
            // sets which item is on top.
            CallBeginSpriteBatch(spriteBatch, SpriteSortMode.Immediate);
            miniature.Draw(spriteBatch, gameTime);
            spriteBatch.End();
            // base.Draw opens its own batches, so the thumbnail batch is closed first.
            base.Draw(gameTime);
            CallBeginSpriteBatch(spriteBatch, SpriteSortMode.Immediate);
            bluredFrame.Draw(spriteBatch, gameTime);
            // Fades the highlight by 0.02 on each draw, so going from 1 to 0 takes 50 frames.
            if (bluredFrame.GetAlpha()>0)
                bluredFrame.SetAlpha(bluredFrame.GetAlpha()-.02f);
            nextLevel.Draw(spriteBatch, gameTime);
            // Snapped pieces are drawn first, so loose pieces lying over the grid stay visible on
            // top of them.
            foreach (Puzzle g in puzzles) {
                if(g.Snapped)
                    g.Draw(spriteBatch, gameTime);
            }
           
            // Loose pieces are drawn after the snapped ones.
            foreach (Puzzle g in puzzles) {
                if(!g.Snapped)
                g.Draw(spriteBatch, gameTime);
            }
            if(LastDraggedToDraw!=null && !LastDraggedToDraw.Snapped)
            LastDraggedToDraw.Draw(spriteBatch, gameTime); //so it allways gets on the front.
          
            // The piece being dragged right now is drawn after every other piece.
            if(Dragged!=null)
                Dragged.Draw(spriteBatch, gameTime);
            // Bravo is drawn last, above everything else.
            bravo.Draw(spriteBatch, gameTime);

            spriteBatch.End();
        }


        /// <summary>
        /// Runs only after the 200 ms settle time and while visible. It then tracks the dragged
        /// piece, watches for completion and runs the celebration steps one frame at a time.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            //we wait 0.2 secs to be sure all of the size contents are well loaded..sometimes things happen weirdly.
            if (lasting.TotalMiliseconds < 200)
                return;
            // A hidden screen skips all logic, including the completion check.
            if (!Visible)
                return;
            base.Update(gameTime);


            //we need to track for LastDragged to see when a puzzle pice is ...well dragged!.
            if (LastDragged != null)
                LastDraggedToDraw = LastDragged;

            //if we exepect to drag something we simply pass the sprite we wanna to draggg..i know which one is that because LastDraggged will hold this information.
            if (LastDraggedToDraw != null)
                spriteDragDropManager.PrefferedForDragging = LastDraggedToDraw;

            // A piece being moved counts as unsnapped, so it is drawn among the loose pieces and
            // IsLevelDone waits for it.
            if (Dragged != null)
            {
                (Dragged as Puzzle).Snapped = false;
            }

            // Runs at most once per level, because the flag is cleared once the celebration
            // starts.
            if (needToCreateLevelDoneStuff)
            {
                if (IsLevelDone())
                {
                    spriteDragDropManager.Active = false;
                    // The first successful check starts trDone, and the celebration starts more
                    // than 100 ms later. Dragging stays off while that time passes.
                    if (trDone!=null && trDone.TotalMiliseconds > 100) { //we keep the applause for later.
                        CreateBalloons();
                        needToCreateLevelDoneStuff = false;
                        bravo.Visible = true;
                        bravo.SetAlpha(1);
                        AudioService.PlaySound("applause");
                    }
                }

            }

            // Bravo fades by 0.02 on each update. After about 50 updates it reaches 0, and the
            // next-level button starts to flicker.
            if (bravo.Visible)
            {
                if (bravo.GetAlpha() > 0)
                    bravo.SetAlpha(bravo.GetAlpha() - .02f);
                else
                {
                    //start the flicker!
                    if (!nextLevel.Flicker)
                    {
                        nextLevel.Flicker = true;
                        nextLevel.WorkOnNotVisible = true;
                    }
                }
            }


            // Pulls back to the centre any piece pushed off screen, for example by the nudge in
            // DoSnapping.
            foreach (Sprite s in puzzles) 
            {
                if (IsPuzzleAtInvalidPos(s.Position)) 
                {
                    BaseScreen.CenterSprite(s, false, this);
                }
            }
        }

        /// <summary>
        /// A spot is invalid when it is past the right or bottom edge, or more than a frame minus
        /// 20 pixels past the left or top edge. With a 200-pixel frame, X=-181 is invalid and
        /// X=-180 is not.
        /// </summary>
        private bool IsPuzzleAtInvalidPos(Vector2 puz) {
            return(puz.X > GameBase.Instance.GetScaledWidth() || puz.Y > GameBase.Instance.GetScaledHeight() || puz.X < -ImageWidth+20 || puz.Y < -ImageHeight+20);
        }

        /// <summary>
        /// True only when nothing is being dragged and every piece is snapped to its matching cell.
        /// An empty group never counts as done.
        /// </summary>
        private bool IsLevelDone()
        {
            if (Dragged != null)
                return false;

            int done = 0;
            foreach (Puzzle g in puzzles) //since where closest can be the same cell position for multiple sprites.
            {
                Vector2 closest = grid.FindClosestCellByRowOrCol(g);
                if (g.SnappedToMatchingCell)
                    done++;
            }

            // On the first true result it starts the timer that Update uses to delay the
            // celebration.
            bool bRetDone = done == puzzles.Count && done > 0;
            if (bRetDone && trDone == null)
                trDone = new TimeTracker();
            return bRetDone;
        }
        /// <summary>
        /// Time since the level was first seen complete; it is null until then and reset by
        /// LoadGridImages.
        /// </summary>
        private TimeTracker trDone;

        /// <summary>
        /// Both the back button and finishing the last world end up here.
        /// </summary>
        protected override void OnEscape()
        {
            GameBase.Instance.OnGameLevelEscaped();
        }



        /// <summary>
        /// Exposes the screen's full sprites list, which also contains the pieces and the
        /// thumbnail.
        /// </summary>
        protected List<Sprite> GameLevelTiles
        {
            get { return sprites; }
        }

        /// <summary>
        /// Every sprite except the thumbnail can be snapped.
        /// </summary>
        protected bool IsSnappable(Sprite Dragged)
        {
            return Dragged != miniature;
        }

        private bool IsDraggedMatching(Vector2 position, Puzzle Dragged)
        {

            return IsSpriteMatching(position, Dragged);
        }

        private bool IsSpriteMatching(Vector2 positionLogical, Puzzle sp) //positonLogical is our X/Y for cell position on grid.
        {
            return sp.IsMatching(positionLogical);
        }

        /// <summary>
        /// Handles a drop near grid cell closest, given as (column,row). Nearby pieces are pushed
        /// aside, a correct match is locked with a highlight and a sound, and the piece is snapped
        /// whether or not it matches. The returned vector is always (0,0).
        /// </summary>
        protected Vector2 DoSnapping(Vector2 closest)
        {
            //Get the snapped position (in pixels)
            Vector2 snappedPosition = grid.GetSpritePosition((int)closest.X, (int)closest.Y);

            //move other sprites to make room for the sprite we're dragging
            IEnumerable<Sprite> moved = from i in puzzles
                                        where (i != LastDragged)
                                        && (i.CanBeDragged)
                                        && (Vector2Ext.DistanceAbs(i.Position, LastDragged.Position).X < (LastDragged.FrameWidth / 2))
                                         && (Vector2Ext.DistanceAbs(i.Position, LastDragged.Position).Y < (LastDragged.FrameHeight / 2))
                                        select i;

            
            // Any other draggable piece within half a frame of the dropped one on both axes moves
            // half a frame left and down. With 100 by 100 frames, a piece 30,40 away moves by
            // (-50,+50).
            if (moved.Any())
                foreach (var s in moved)
                {
                    //half a frame is how far we go down and left to move the sprites away.
                    s.SetPosition(Vector2Ext.MoveBy(s.Position, -(puzzles.First().FrameWidth / 2), (puzzles.First().FrameHeight / 2)));
                }

            // This value is returned without ever being changed.
            Vector2 snappedOriginalPosition = new Vector2(0, 0);

            //Snap the sprite
            Puzzle myPuzzle = LastDragged;
            // Puts the highlight 15 pixels up and to the left of the piece, before the snap moves
            // it.
            bluredFrame.SetPosition(Vector2Ext.MoveBy(myPuzzle.Position, -15, -15));

            // A match locks the piece by turning off CanBeDragged, so it can no longer be moved.
            if (IsDraggedMatching(closest, myPuzzle))
            {
                myPuzzle.CanBeDragged = false;
                bluredFrame.Visible = true;
                bluredFrame.SetAlpha(1);
                AudioService.PlaySound("magic1");
                
                
            }
            // Snaps even a wrong piece into the cell; only SnappedToMatchingCell decides
            // completion.
            myPuzzle.SnapTo(closest);

            return snappedOriginalPosition;
        }

        /// <summary>
        /// A sprite can be dragged only while the level is unfinished and only if it is one of the
        /// pieces.
        /// </summary>
        protected bool IsDragable(Sprite sp)
        {
            return needToCreateLevelDoneStuff && puzzles.Contains(sp);
        }

        private Sprite Dragged
        {
            // If no Sprite is currently being dragged, then this property will return a null object reference.
            get { return spriteDragDropManager.Dragged; }
        }

        #endregion

        #region Creators



        /// <summary>
        /// Builds a square grid whose side is the enum value and whose cells are the template frame
        /// size. It points the drag manager and the static Sprite.Grid at it, and every sprite
        /// shares that static grid.
        /// </summary>
        private void CreateGrid()
        {
            Sprite puzzleType = GetPuzzleFromGameType();
            grid = new LevelGrid((int)TypeOfGame, (int)TypeOfGame, puzzleType.FrameWidth, puzzleType.FrameHeight, null, null);
            // The drag manager is still null when EnsureContent first builds the grid.
            if(spriteDragDropManager!=null)
                spriteDragDropManager.Grid = grid;

            grid.CreateSelectedGameCell(puzzleType.FrameWidth, puzzleType.FrameHeight);

            Sprite.Grid = grid;
            grid.Visible = true;
        }

        /// <summary>
        /// Throws KeyNotFoundException if EnsureContent has not yet filled puzzleTypes.
        /// </summary>
        private Sprite GetPuzzleFromGameType()
        {
            return puzzleTypes[TypeOfGame];
        }
        #endregion

        #region Additional Methods


        #endregion

    }
}
