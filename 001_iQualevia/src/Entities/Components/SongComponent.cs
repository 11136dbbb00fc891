/*
 * Entity component that keeps MonoGame Song objects keyed by name, together with a separate list
 * of song names. Names come in through Load from XML or through AddSong, and AddAndLoadSong
 * combines adding with loading. PlaySong takes a name and a repeat flag, and StopSong takes no
 * arguments.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Content;
using iQualevia.Extensions;

namespace iQualevia.Entities.Components
{
    class SongComponent : EntityComponent
    {
        Dictionary<string, Song> _songs;
        List<string> _songNames;
        IGameContext _context;
        string _playOnLoad;
        bool _repeatOnLoad;

        static Dictionary<string, int> attributesAndElements = new Dictionary<string, int>
        {
            {"Song", 0}, {"play", 0}, {"repeat", 0}
        };

        internal override void Initialize(IGameContext context)
        {
            _context = context;
        }

        protected internal override void LoadContent()
        {
            foreach (string name in _songNames)
            {
                if (_songs[name] == null)
                    _songs[name] = _context.Content.Load<Song>(name);
            }
            if (_playOnLoad != null)
                PlaySong(_playOnLoad, _repeatOnLoad);
        }

        public override void Load(XElement xmlElement, bool readRealtimeData)
        {
            xmlElement.CheckAttributes(attributesAndElements);
            foreach (XElement song in xmlElement.Elements("Song"))
                AddSong(song.GetString("name"));
            _playOnLoad = xmlElement.GetString("play");
            _repeatOnLoad = xmlElement.GetBool("repeat");
        }

        public void PlaySong(string songName, bool repeat)
        {
            // One song plays at a time, through the game's media player.
            MediaPlayer.IsRepeating = repeat;
            MediaPlayer.Play(_songs[songName]);
        }

        public void StopSong()
        {
            MediaPlayer.Stop();
        }

        public void AddSong(string songName)
        {
            _songs = _songs ?? new Dictionary<string, Song>();
            _songNames = _songNames ?? new List<string>();
            if (_songs.ContainsKey(songName))
                return;
            _songs.Add(songName, null);
            _songNames.Add(songName);
        }

        public void AddAndLoadSong(string songName)
        {
            AddSong(songName);
            if (_songs[songName] == null)
                _songs[songName] = _context.Content.Load<Song>(songName);
        }
    }
}
