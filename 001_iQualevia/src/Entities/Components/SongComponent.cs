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

namespace iQualevia.Entities.Components
{
    class SongComponent : EntityComponent
    {
        Dictionary<string, Song> _songs;
        List<string> _songNames;

        protected internal override void LoadContent()
        {
            
        }

        public override void Load(XElement xmlElement, bool readRealtimeData)
        {
            
        }

        public void PlaySong(string songName, bool repeat)
        {
            
        }

        public void StopSong()
        {
            
        }

        public void AddSong(string songName)
        {
           
        }

        public void AddAndLoadSong(string songName)
        {
            
        }
    }
}
