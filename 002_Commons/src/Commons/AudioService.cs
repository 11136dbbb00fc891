using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Xna.Framework.Audio;

namespace Commons
{
    /// <summary>Sound effects by name, loaded from Content\Sounds.</summary>
    public static class AudioService
    {
        private static readonly Dictionary<string, SoundEffect> sounds = new Dictionary<string, SoundEffect>();

        public static void LoadSoundsAsync(string[] names)
        {
            Task.Run(() => { foreach (string name in names) GetSound(name); });
        }

        public static void PlaySound(string name)
        {
            SoundEffect sound = GetSound(name);
            if (sound == null)
                return;
            try
            {
                sound.Play();
            }
            catch (Exception ex)
            {
                Log.AddError(ex);
            }
        }

        private static SoundEffect GetSound(string name)
        {
            lock (sounds)
            {
                SoundEffect sound;
                if (!sounds.TryGetValue(name, out sound))
                {
                    try
                    {
                        sound = GameBase.Instance.Content.Load<SoundEffect>(@"Sounds\" + name);
                    }
                    catch (Exception ex)
                    {
                        Log.AddError(ex);
                    }
                    sounds[name] = sound;
                }
                return sound;
            }
        }
    }
}
