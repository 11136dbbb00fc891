/*
 * Drawable component that holds named Animation objects, sprite-sheet names that each carry their
 * own AnimationProcessingOptions, texture names, and the playback state. That state covers the
 * current animation, the current and previous frame, elapsed time, playback time and duration,
 * direction, flipping, repeat, and whether bounds follow the frames. Playback is requested through
 * the PlayAnimation overloads, either with an Animation object or with a name plus interval,
 * repeat, bounds, direction and flipping, and SetFrame picks a single frame instead.
 * ResetAnimation, AdvanceToEnd, BreakAnimation and StopAnimation act on a running playback, and
 * playback time and duration can only be read from outside.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using iQualevia.Behaviours;
using iQualevia.Maths;

namespace iQualevia.Entities.Components
{
    public class AnimatingSpriteComponent : DrawableEntityComponent
    {
        private string[] _textureNames;
        private TransformationComponent _transformation;
        private DrawableEntity _entity;
        private bool _animationUpdateBounds;
        private bool _animationRepeat;
        /// <summary>
        /// Keyed by sprite-sheet name, and each entry carries its own three flags (update bounds,
        /// continue offset, add events), so sheets on the same entity do not have to share
        /// settings.
        /// </summary>
        private Dictionary<string, AnimationProcessingOptions> _spriteSheetNames;
        private AnimationDirection _animationDirection;
        private SpriteEffects _spriteEffect;
        private double _currentPlaybackTime;
        private double _currentAnimationDuration;
        private Flipping _animationFlipping;

        public double CurrentAnimationDuration
        {
            get
            { return _currentAnimationDuration; }
        }

        public double CurrentPlaybackTime
        {
            get
            { return _currentPlaybackTime; }
        }

        public void AddTextures(string texturesBase, int texturesNumber) 
        {
            
        }

		public void AddSpriteSheetAnimation(string spriteSheetName)
		{
			
		}

        /// <summary>
        /// Marked Obsolete, so every call site is flagged at build time; the one-argument overload
        /// above takes the same sheet name without the continueAnimation flag.
        /// </summary>
        [System.Obsolete]
		public void AddSpriteSheetAnimation(string spriteSheetName, bool continueAnimation)
		{
			
		}

        internal override void Initialize(IGameContext context)
        {
            
        }

        Dictionary<string, Animation> _animations;
        /// <summary>
        /// Write-only: the animation dictionary can be assigned through this property but not read
        /// back through it.
        /// </summary>
        public Dictionary<string, Animation> Animations { set { } }

        Animation _currentAnimation;
        int _currentFrame, _previousFrame;
        float _elapsedTime;

        public void PlayAnimation(Animation animation, int interval, bool repeat, bool updateBounds, AnimationDirection direction, Flipping flipping)
        {
           
        }

        private void StartPlayAnimation(Animation animation)
        {
            
        }

        public void PlayAnimation(string name, int interval, bool repeat, bool updateBounds, AnimationDirection direction, Flipping flipping)
        {
                
        }

        /// <summary>
        /// Takes the same parameters as the name-based overload above, minus the
        /// AnimationDirection.
        /// </summary>
        public void PlayAnimation(string name, int interval, bool repeat, bool updateBounds, Flipping flipping)
        {
            
        }

        public void SetFrame(string animationName, int frameNum, bool updateBounds)
        {
            
        }

        public void ResetAnimation()
        {
            
        }

        public void AdvanceToEnd()
        {
            
        }

        public void BreakAnimation()
        {
            
        }

        public void StopAnimation()
        {
            
        }

        public void SetAnimationRepeat(bool repeat)
        {
            
        }

        public bool IsPlaybackComplete
        {
            get { return false; }
        }

        public bool AnimationAtEnd
        {
            get { return false; }
        }

        public bool AnimationRepeat
        {
            get { return false; }
        }

        /// <summary>
        /// Reads through _currentAnimation with no null check, so an animation must be current
        /// first; while _currentAnimation is null, this getter throws NullReferenceException.
        /// </summary>
        public int AnimationInterval { get { return _currentAnimation.AnimationInterval; } }

        public bool AnimationUpdateBounds { get { return _animationUpdateBounds; } }

        public override void Load(XElement xmlElement, bool readRealtimeData)
        {
            
        }

        protected override void LocalUpdate(GameTime gameTime)
        {
            
        }

        private void UpdateFrameParameters()
        {
           
        }

        protected override void LocalDraw(GameTime gameTime)
        {
            
        }

        private void UpdateAnimation(float elapsedSeconds)
        {
            
        }

        private void UpdateBounds()
        {
            
        }

        protected internal override void LoadContent()
        {
            
        }
    }
}
