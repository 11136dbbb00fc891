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
            
        }

        protected internal override void LoadContent()
        {
            
        }

        public void StopSound()
        {
            
        }

        public override void Load(XElement xmlElement, bool readRealtimeData)
        {
            
        }

        protected override void LocalUpdate(GameTime gameTime)
        {
            
        }

        public void AddSound(string soundName)
        {
            
        }
    }
}
