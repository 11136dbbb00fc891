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
using iQualevia.Extensions;
using System.Linq;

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
        private Dictionary<string, Texture2D> _textures = new Dictionary<string, Texture2D>();
        private Texture2D _currentTexture;
        private bool _isStopped = true;
        private bool _isPlaybackComplete;
        private string _playOnLoad;
        private int _playInterval;
        private IGameContext _context;

        static Dictionary<string, int> attributesAndElements = new Dictionary<string, int>
        {
            {"Animation", 0}, {"SpriteSheetAnimation", 0}, {"play", 0}, {"interval", 0}, {"repeat", 0}, {"updateBounds", 0}, {"direction", 0}, {"flipping", 0}
        };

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
            // Textures base + "1" to base + texturesNumber make the animation named by the base.
            _textureNames = Enumerable.Range(1, texturesNumber).Select(i => texturesBase + i).ToArray();
            foreach (string name in _textureNames)
            {
                if (!_textures.ContainsKey(name))
                    _textures.Add(name, null);
            }
            EnsureAnimations()[texturesBase] = new Animation(texturesBase, _textureNames, 0);
        }

		public void AddSpriteSheetAnimation(string spriteSheetName)
        {
            EnsureSpriteSheetNames()[spriteSheetName] = new AnimationProcessingOptions(true, false, false);
        }

        /// <summary>
        /// Marked Obsolete, so every call site is flagged at build time; the one-argument overload
        /// above takes the same sheet name without the continueAnimation flag.
        /// </summary>
        [System.Obsolete]
		public void AddSpriteSheetAnimation(string spriteSheetName, bool continueAnimation)
        {
            EnsureSpriteSheetNames()[spriteSheetName] = new AnimationProcessingOptions(true, continueAnimation, false);
        }

        private Dictionary<string, Animation> EnsureAnimations()
        {
            return _animations = _animations ?? new Dictionary<string, Animation>();
        }

        private Dictionary<string, AnimationProcessingOptions> EnsureSpriteSheetNames()
        {
            return _spriteSheetNames = _spriteSheetNames ?? new Dictionary<string, AnimationProcessingOptions>();
        }

        internal override void Initialize(IGameContext context)
        {
            _context = context;
            _entity = Entity as DrawableEntity;
            _transformation = Entity.GetComponent<TransformationComponent>();
        }

        Dictionary<string, Animation> _animations;
        /// <summary>
        /// Write-only: the animation dictionary can be assigned through this property but not read
        /// back through it.
        /// </summary>
        public Dictionary<string, Animation> Animations { set { _animations = value; } }

        Animation _currentAnimation;
        int _currentFrame, _previousFrame;
        float _elapsedTime;

        public void PlayAnimation(Animation animation, int interval, bool repeat, bool updateBounds, AnimationDirection direction, Flipping flipping)
        {
            if (interval > 0)
                animation.AnimationInterval = interval;
            _animationRepeat = repeat;
            _animationUpdateBounds = updateBounds;
            _animationDirection = direction;
            _animationFlipping = flipping;
            _spriteEffect = SpriteComponent.SpriteEffectsOf(flipping);
            StartPlayAnimation(animation);
        }

        private void StartPlayAnimation(Animation animation)
        {
            _currentAnimation = animation;
            _currentAnimationDuration = animation.AnimationInterval * (double)animation.Frames.Count;
            ResetAnimation();
        }

        public void PlayAnimation(string name, int interval, bool repeat, bool updateBounds, AnimationDirection direction, Flipping flipping)
        {
            PlayAnimation(_animations[name], interval, repeat, updateBounds, direction, flipping);
        }

        /// <summary>
        /// Takes the same parameters as the name-based overload above, minus the
        /// AnimationDirection.
        /// </summary>
        public void PlayAnimation(string name, int interval, bool repeat, bool updateBounds, Flipping flipping)
        {
            PlayAnimation(name, interval, repeat, updateBounds, AnimationDirection.Forward, flipping);
        }

        public void SetFrame(string animationName, int frameNum, bool updateBounds)
        {
            // Shows one frame and holds it.
            _currentAnimation = _animations[animationName];
            _animationUpdateBounds = updateBounds;
            _isStopped = true;
            _currentFrame = frameNum;
            UpdateFrameParameters();
        }

        public void ResetAnimation()
        {
            _currentFrame = FirstFrame;
            _previousFrame = -1;
            _elapsedTime = 0;
            _currentPlaybackTime = 0;
            _isStopped = false;
            _isPlaybackComplete = false;
            UpdateFrameParameters();
        }

        public void AdvanceToEnd()
        {
            _currentFrame = LastFrame;
            _currentPlaybackTime = _currentAnimationDuration;
            _isStopped = true;
            _isPlaybackComplete = true;
            UpdateFrameParameters();
        }

        public void BreakAnimation()
        {
            // Holds the frame shown now.
            _isStopped = true;
        }

        public void StopAnimation()
        {
            // Stops and goes back to the first frame.
            _isStopped = true;
            _currentFrame = FirstFrame;
            _elapsedTime = 0;
            _currentPlaybackTime = 0;
            UpdateFrameParameters();
        }

        public void SetAnimationRepeat(bool repeat)
        {
            _animationRepeat = repeat;
        }

        public bool IsPlaybackComplete
        {
            get { return _isPlaybackComplete; }
        }

        public bool AnimationAtEnd
        {
            get { return _currentAnimation != null && _currentFrame == LastFrame; }
        }

        public bool AnimationRepeat
        {
            get { return _animationRepeat; }
        }

        private int FirstFrame
        {
            get { return _animationDirection == AnimationDirection.Forward ? 0 : _currentAnimation.Frames.Count - 1; }
        }

        private int LastFrame
        {
            get { return _animationDirection == AnimationDirection.Forward ? _currentAnimation.Frames.Count - 1 : 0; }
        }

        /// <summary>
        /// Reads through _currentAnimation with no null check, so an animation must be current
        /// first; while _currentAnimation is null, this getter throws NullReferenceException.
        /// </summary>
        public int AnimationInterval { get { return _currentAnimation.AnimationInterval; } }

        public bool AnimationUpdateBounds { get { return _animationUpdateBounds; } }

        public override void Load(XElement xmlElement, bool readRealtimeData)
        {
            xmlElement.CheckAttributes(attributesAndElements);
            // <Animation textures="base" count="n" interval="ms" /> and <SpriteSheetAnimation name="sheet" interval="ms" />.
            foreach (XElement animation in xmlElement.Elements("Animation"))
            {
                AddTextures(animation.GetString("textures"), animation.GetInt("count"));
                _animations[animation.GetString("textures")].AnimationInterval = animation.GetInt("interval", 100);
            }
            foreach (XElement sheet in xmlElement.Elements("SpriteSheetAnimation"))
            {
                AddSpriteSheetAnimation(sheet.GetString("name"));
                EnsureAnimations()[sheet.GetString("name")] = new Animation(sheet.GetString("name"), new List<string>(), sheet.GetInt("interval", 100));
            }
            _playOnLoad = xmlElement.GetString("play");
            _animationRepeat = xmlElement.GetBool("repeat");
            _animationUpdateBounds = xmlElement.GetBool("updateBounds", true);
            _animationDirection = xmlElement.GetEnum<AnimationDirection>("direction", AnimationDirection.Forward);
            _animationFlipping = xmlElement.GetEnum<Flipping>("flipping", Flipping.None);
            _playInterval = xmlElement.GetInt("interval");
        }

        protected override void LocalUpdate(GameTime gameTime)
        {
            if (_currentAnimation != null && !_isStopped)
                UpdateAnimation((float)gameTime.ElapsedGameTime.TotalSeconds);
        }

        private void UpdateFrameParameters()
        {
            if (_currentAnimation == null || _currentAnimation.Frames.Count == 0)
                return;
            _currentTexture = _textures[_currentAnimation.Frames[_currentFrame]];
            if (_currentFrame != _previousFrame && _animationUpdateBounds)
                UpdateBounds();
            _previousFrame = _currentFrame;
        }

        protected override void LocalDraw(GameTime gameTime)
        {
            SpriteComponent.DrawTexture(_context, _transformation, _currentTexture, _spriteEffect);
        }

        private void UpdateAnimation(float elapsedSeconds)
        {
            // A frame lasts the interval; past the last frame a repeating animation starts over,
            // any other one holds the last frame and is complete.
            _elapsedTime += elapsedSeconds * 1000;
            _currentPlaybackTime += elapsedSeconds * 1000;
            int step = _animationDirection == AnimationDirection.Forward ? 1 : -1;
            while (_elapsedTime >= _currentAnimation.AnimationInterval && !_isStopped)
            {
                _elapsedTime -= _currentAnimation.AnimationInterval;
                if (_currentFrame != LastFrame)
                    _currentFrame += step;
                else if (_animationRepeat)
                {
                    _currentFrame = FirstFrame;
                    _currentPlaybackTime = _elapsedTime;
                }
                else
                {
                    _isStopped = true;
                    _isPlaybackComplete = true;
                    _currentPlaybackTime = _currentAnimationDuration;
                }
            }
            UpdateFrameParameters();
        }

        private void UpdateBounds()
        {
            if (_transformation == null || _currentTexture == null)
                return;
            _transformation.SetWidth(_currentTexture.Width);
            _transformation.SetHeight(_currentTexture.Height);
        }

        protected internal override void LoadContent()
        {
            foreach (string name in _textures.Keys.ToList())
            {
                if (_textures[name] == null)
                    _textures[name] = _context.Content.Load<Texture2D>(name);
            }
            foreach (string sheet in EnsureSpriteSheetNames().Keys)
            {
                List<KeyValuePair<string, Texture2D>> regions = SpriteSheet.LoadRegions(_context.Content, sheet);
                foreach (KeyValuePair<string, Texture2D> region in regions)
                    _textures[region.Key] = region.Value;
                Animation animation;
                int interval = EnsureAnimations().TryGetValue(sheet, out animation) ? animation.AnimationInterval : 100;
                _animations[sheet] = new Animation(sheet, regions.Select(r => r.Key).ToList(), interval);
            }
            if (_playOnLoad != null)
                PlayAnimation(_playOnLoad, _playInterval, _animationRepeat, _animationUpdateBounds, _animationDirection, _animationFlipping);
        }
    }
}
