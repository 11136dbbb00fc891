/*
 * Abstract base for screens. It carries a per-screen ContentManager, transition times and
 * position, a ScreenState, exit and overlay flags, a timeout, input snapshots, flags recording
 * which touch interactions were already handled, and a link to the owning ScreenManager.
 * Subclasses override the virtual Initialize, LoadContent, UnloadContent, PostInitialize, Update
 * and Draw hooks. The input getters prefer the manager's shared InputState and fall back to the
 * screen's own snapshots when the manager has none, while Platform and SpriteBatch read straight
 * through the manager, so the manager must be assigned before any of them is used.
 */
using System;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Input;
using iQualevia.Managers;
using Microsoft.Xna.Framework.Audio;

namespace iQualevia.States
{
    public abstract partial class GameScreen : IDisposable
    {
        /// <summary>
        /// Readonly, so it can only be assigned during construction; being internal, it can also be
        /// reached directly from elsewhere in the assembly, not only through ScreenContent.
        /// </summary>
        internal readonly ContentManager _screenContent;

        /// <summary>
        /// Subclasses can set ScreenTimeout, while the running counter _currentTimeout stays
        /// private to this class.
        /// </summary>
        protected double ScreenTimeout;
        private double _currentTimeout;
        private bool _screenReady;

        /// <summary>
        /// These are the screen's own input snapshots; the MouseState, TouchState and
        /// PreviousTouchState getters return them only when the manager's InputState is null.
        /// </summary>
        internal MouseState _previousMouseState;
        internal MouseState _mouseState;
        internal TouchCollection _previousTouchState;
        internal TouchCollection _touchState;

        float _pauseAlpha;
        internal string ScreenName;

		protected float Width;
		protected float Height;

        /// <summary>
        /// The handled and drag flags have public write-only properties further down and no public
        /// getters.
        /// </summary>
        private bool _isOverlay;
        private PlayerIndex? _controllingPlayer;
        private bool _isDragHandled;
        private bool _isClickOrTapHandled;
        private bool _isPointedHandled;
        private bool _isDragActive;

        protected GameScreen(ScreenManager manager)
        {
            _screenManager = manager;
            _screenContent = new ContentManager(manager.Game.Services, manager.Game.Content.RootDirectory);
            _screenState = ScreenState.TransitionOn;
            _transitionPosition = 1;
            Width = manager.Platform.Width;
            Height = manager.Platform.Height;
        }
		
        /// <summary>
        /// Anyone can read it, but only subclasses can mark a screen as an overlay.
        /// </summary>
        public bool IsOverlay
        {
            get { return _isOverlay; }
            protected set { _isOverlay = value; }
        }

        private bool _isInitialized;

        public bool ScreenReady
        {
            get { return _screenReady; }
        }

        public void SetScreenTransformationMatrix()
        {
            _screenMatrix = Platform.ScreenMatrix;
        }

        public TimeSpan TransitionOnTime
        {
            get { return _transitionOnTime; }
            protected set { _transitionOnTime = value; }
        }

        public TimeSpan TransitionOffTime
        {
            get { return _transitionOffTime; }
            protected set { _transitionOffTime = value; }
        }

        float _transitionPosition;

        public float TransitionPosition
        {
            get { return _transitionPosition; }
            protected set { _transitionPosition = value; }
        }

        /// <summary>
        /// Runs opposite to the transition position: a position of 0 gives alpha 1, 0.25 gives
        /// 0.75, and 1 gives 0.
        /// </summary>
        public float TransitionAlpha
        {
            get { return 1f - _transitionPosition; }
        }

        ScreenState _screenState;

        public ScreenState ScreenState
        {
            get { return _screenState; }
            protected set { _screenState = value; }
        }

        bool _isExiting;

        public bool IsExiting
        {
            get { return _isExiting; }
            // Subclasses and code in this assembly can set it, and anyone can read it.
            protected internal set { _isExiting = value; }
        }

        bool _otherScreenHasFocus;

        public bool IsActive
        {
            // Example: when no other screen has focus, a screen in TransitionOn or Active is
            // active; once another screen has focus, it is inactive whatever its state, and no
            // other ScreenState ever counts as active.
            get
            {
                return !_otherScreenHasFocus &&
                     (_screenState == ScreenState.TransitionOn ||
                     _screenState == ScreenState.Active);
            }
        }
        
        public ScreenManager ScreenManager
        {
            get { return _screenManager; }
            // Only code in this assembly can assign the manager; Platform, SpriteBatch and the
            // input getters dereference it and throw NullReferenceException until it is set.
            internal set
            {
                _screenManager = value;
            }
        }
        

        public ContentManager ScreenContent
        {
            get { return _screenContent; }
        }

        public PlayerIndex? ControllingPlayer
        {
            get { return _controllingPlayer; }
            internal set { _controllingPlayer = value; }
        }

        public virtual void Initialize()
        {
            SetScreenTransformationMatrix();
            _isInitialized = true;
        }
        
        public virtual void LoadContent()
        {

        }

        public virtual void UnloadContent()
        {
            _screenContent.Unload();
        }

        internal virtual void PostInitialize()
        {
           
        }

        public virtual void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            _otherScreenHasFocus = otherScreenHasFocus;
            _previousMouseState = _mouseState;
            _mouseState = Mouse.GetState();
            _previousTouchState = _touchState;
            _touchState = TouchPanel.GetState();
            _isClickOrTapHandled = false;
            _isPointedHandled = false;
            _isDragHandled = false;
            if (_isExiting)
            {
                // Going off for good: the manager drops the screen once the transition is done.
                _screenState = ScreenState.TransitionOff;
                if (!UpdateTransition(gameTime, _transitionOffTime, 1))
                    _screenManager.RemoveScreen(this);
            }
            else if (coveredByOtherScreen)
            {
                _screenState = UpdateTransition(gameTime, _transitionOffTime, 1) ? ScreenState.TransitionOff : ScreenState.Hidden;
            }
            else
            {
                _screenState = UpdateTransition(gameTime, _transitionOnTime, -1) ? ScreenState.TransitionOn : ScreenState.Active;
                // A ready screen with a timeout leaves once it has been shown that long.
                if (_screenReady && ScreenTimeout > 0 && _screenState == ScreenState.Active)
                {
                    _currentTimeout += gameTime.ElapsedGameTime.TotalMilliseconds;
                    if (_currentTimeout >= ScreenTimeout)
                        ExitScreen();
                }
            }
        }

        /// <summary>Moves the transition position towards 1 (off) or 0 (on); false once it is there.</summary>
        private bool UpdateTransition(GameTime gameTime, TimeSpan time, int direction)
        {
            float transitionDelta = time == TimeSpan.Zero ? 1 : (float)(gameTime.ElapsedGameTime.TotalMilliseconds / time.TotalMilliseconds);
            _transitionPosition += transitionDelta * direction;
            if ((direction < 0 && _transitionPosition <= 0) || (direction > 0 && _transitionPosition >= 1))
            {
                _transitionPosition = MathHelper.Clamp(_transitionPosition, 0, 1);
                return false;
            }
            return true;
        }
        
        public void SetReady()
        {
            _screenReady = true;
            _currentTimeout = 0;
        }


        public virtual void Draw(GameTime gameTime)
        {       
        }

        public void ExitScreen()
        {
            if (_transitionOffTime == TimeSpan.Zero)
                _screenManager.RemoveScreen(this);
            else
                _isExiting = true;
        }

        public Platform Platform
        {
            get { return _screenManager.Platform; }
        }
        
        public SpriteBatch SpriteBatch
        {
            get { return _screenManager.SpriteBatch; }
        }

        /// <summary>
        /// Unlike MouseState, this always returns the screen's own snapshot and never consults the
        /// manager's InputState.
        /// </summary>
        public MouseState PreviousMouseState
        {
            get { return _previousMouseState; }
        }

        public bool IsDragHandled
        {
            set
            {
                _isDragHandled = value;
            }
        }

        public bool IsClickOrTapHandled
        {
            set
            {
                _isClickOrTapHandled = value;
            }
        }

        public bool IsPointedHandled
        {
            set
            {
                _isPointedHandled = value;
            }
        }

        public bool IsDragActive
        {
            set
            {
                _isDragActive = value;
            }
        }

        public MouseState MouseState
        {
            get
            {
                // Example: once the manager has an InputState, every screen under that manager
                // reads the same shared snapshot; if InputState is null, the screen's own
                // _mouseState is returned instead.
                return _screenManager.InputState != null ? _screenManager.InputState._mouseState : _mouseState;
            }
        }

        public TouchCollection TouchState
        {
            get 
            {
                return _screenManager.InputState != null ? _screenManager.InputState._touchState : _touchState;
            }
        }

        public TouchCollection PreviousTouchState
        {
            get
            {
                // Uses the same null test as TouchState, so the current and previous touch
                // snapshots always come from the same source.
                return _screenManager.InputState != null ? _screenManager.InputState._previousTouchState : _previousTouchState;
            }
        }
        
        public bool IsInitialized
        {
            get { return _isInitialized; }
        }

        #region IDisposable
        public void Dispose()
        {
            _screenContent.Dispose();
        }
        #endregion
    }
}
