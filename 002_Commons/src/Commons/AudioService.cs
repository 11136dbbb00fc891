/*
 * Caches sound effects by name, so each is loaded once, either ahead of time on a worker task or
 * on first play. Both paths go through GetSound, whose lock lets only one thread at a time touch
 * the cache and the content manager, which is made on first use.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;

namespace Commons
{
    /// <summary>Sound effects by name, loaded from Content\Sounds.</summary>
    public static class AudioService
    {
        private static readonly Dictionary<string, SoundEffect> sounds = new Dictionary<string, SoundEffect>();
        // Its own, as the game's is not safe to share with the main thread.
        private static ContentManager content;

        public static void LoadSoundsAsync(string[] names)
        {
            // Returns at once, because loading runs on a thread-pool task; a PlaySound for a name
            // that is still loading waits on the same lock.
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
                        content = content ?? new ContentManager(GameBase.Instance.Services, GameBase.Instance.Content.RootDirectory);
                        sound = content.Load<SoundEffect>(@"Sounds\" + name);
                    }
                    catch (Exception ex)
                    {
                        Log.AddError(ex);
                    }
                    // A failed load is stored as null too, so that name is not tried again and
                    // PlaySound stays silent for it.
                    sounds[name] = sound;
                }
                return sound;
            }
        }
    }
}
