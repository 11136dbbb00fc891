/*
 * Entity component that keeps SoundEffect objects keyed by name and an ordered list of their
 * names. It also tracks the SoundEffectInstance in use, with its name, a playing flag, its
 * duration and its playback time, and holds a TransformationComponent reference. Sounds are named
 * through Load from XML or AddSound, StopSound halts the current one, and the four getters only
 * read state.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using System.Xml.Linq;
using iQualevia.Extensions;

namespace iQualevia.Entities.Components
{
    class SoundComponent : EntityComponent
    {
        TransformationComponent _transformation;
        Dictionary<string, SoundEffect> _sounds;
        /// <summary>
        /// A List keeps names in the order they were added, which Dictionary enumeration does not
        /// promise.
        /// </summary>
        List<string> _soundNames;
        /// <summary>
        /// A SoundEffectInstance, unlike the SoundEffect it comes from, is the object in XNA and
        /// MonoGame that can be stopped, paused or looped on its own.
        /// </summary>
        SoundEffectInstance _currentInstance;
        string _currentSoundName;
        bool _isPlaying;
        double _currentSoundDuration;
        double _currentPlaybackTime;
        IGameContext _context;
        string _playOnLoad;

        static Dictionary<string, int> attributesAndElements = new Dictionary<string, int>
        {
            {"Sound", 0}, {"play", 0}
        };

        public double CurrentSoundDuration
        {
            get
            {
                return _currentSoundDuration;
            }
        }

        public bool IsPlaying
        {
            get
            {
                return _isPlaying;
            }
        }

        public string CurrentSoundName
        {
            get
            {
                return _currentSoundName;
            }
        }

        public double CurrentPlaybackTime
        {
            get
            {
                return _currentPlaybackTime;
            }
        }

        internal override void Initialize(IGameContext context)
        {
            _context = context;
            _transformation = Entity.GetComponent<TransformationComponent>();
        }

        protected internal override void LoadContent()
        {
            foreach (string name in _soundNames)
            {
                if (_sounds[name] == null)
                    _sounds[name] = _context.Content.Load<SoundEffect>(name);
            }
            if (_playOnLoad != null)
                PlaySound(_playOnLoad);
        }

        /// <summary>Plays the named sound from its start, stopping the one playing.</summary>
        public void PlaySound(string soundName)
        {
            StopSound();
            SoundEffect sound = _sounds[soundName];
            _currentInstance = sound.CreateInstance();
            _currentInstance.Play();
            _currentSoundName = soundName;
            _currentSoundDuration = sound.Duration.TotalMilliseconds;
            _currentPlaybackTime = 0;
            _isPlaying = true;
        }

        public void StopSound()
        {
            if (_currentInstance != null)
                _currentInstance.Stop();
            _isPlaying = false;
        }

        public override void Load(XElement xmlElement, bool readRealtimeData)
        {
            xmlElement.CheckAttributes(attributesAndElements);
            foreach (XElement sound in xmlElement.Elements("Sound"))
                AddSound(sound.GetString("name"));
            _playOnLoad = xmlElement.GetString("play");
        }

        protected override void LocalUpdate(GameTime gameTime)
        {
            if (!_isPlaying)
                return;
            // The sound is over when its time has run or the device has finished it.
            _currentPlaybackTime += gameTime.ElapsedGameTime.TotalMilliseconds;
            if (_currentPlaybackTime >= _currentSoundDuration || _currentInstance.State == SoundState.Stopped)
            {
                _currentPlaybackTime = System.Math.Min(_currentPlaybackTime, _currentSoundDuration);
                _isPlaying = false;
            }
        }

        public void AddSound(string soundName)
        {
            _sounds = _sounds ?? new Dictionary<string, SoundEffect>();
            _soundNames = _soundNames ?? new List<string>();
            if (_sounds.ContainsKey(soundName))
                return;
            _sounds.Add(soundName, null);
            _soundNames.Add(soundName);
        }
    }
}
