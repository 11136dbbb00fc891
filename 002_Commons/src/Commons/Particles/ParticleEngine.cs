/*
 * Keeps a list of short-lived particles. Emit adds ParticlesPerEmit particles at EmitterLocation,
 * each with a random velocity, spin and lifetime. Update moves and ages every particle by one step
 * and drops the expired ones. Draw renders the survivors with an opacity that falls as their
 * remaining life runs out. Motion is counted per Update call, not per elapsed time. The texture is
 * loaded through the shared game's content manager on the first Draw that has particles to show.
 */
using System.Collections.Generic;
using Commons.Entities.Sprites;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Commons.Particles
{
    /// <summary>Bursts of a texture from EmitterLocation that fly apart, spin and fade.</summary>
    public class ParticleEngine
    {
        /// <summary>
        /// Mutable state of one particle; Life keeps the starting lifetime so Draw can turn
        /// TimeToLive into a fraction.
        /// </summary>
        private class Particle
        {
            public Vector2 Position, Velocity;
            public float Angle, AngularVelocity;
            public int TimeToLive, Life;
        }

        private readonly string textureName;
        private Texture2D texture;
        private readonly List<Particle> particles = new List<Particle>();

        public ParticleEngine(string textureName)
        {
            this.textureName = textureName;
        }

        public float Scale { get; set; } = 1;
        public Vector2 EmitterLocation { get; set; }
        public int ParticlesPerEmit { get; set; } = 12;

        public void Emit()
        {
            for (int i = 0; i < ParticlesPerEmit; i++)
            {
                // With a random value r, the lifetime is 30 + (int)(30 r) updates; for example, r
                // = 0.5 gives 45.
                int life = 30 + (int)(30 * Sprite.GetNextRandom());
                // Each axis of the velocity is r * 8 - 4, so r = 0.25 gives -2 units per update.
                // The spin is r * 0.2 - 0.1 radians per update.
                particles.Add(new Particle
                {
                    Position = EmitterLocation,
                    Velocity = new Vector2((float)(Sprite.GetNextRandom() * 8 - 4), (float)(Sprite.GetNextRandom() * 8 - 4)),
                    AngularVelocity = (float)(Sprite.GetNextRandom() * 0.2 - 0.1),
                    TimeToLive = life,
                    Life = life
                });
            }
        }

        public void Update()
        {
            foreach (Particle p in particles)
            {
                p.Position += p.Velocity;
                p.Angle += p.AngularVelocity;
                p.TimeToLive--;
            }
            // Expired particles are removed after the loop, because removing them from the list
            // inside the foreach would throw.
            particles.RemoveAll(p => p.TimeToLive <= 0);
        }

        /// <summary>Draws into a batch that has already begun.</summary>
        public void Draw(SpriteBatch spriteBatch)
        {
            if (particles.Count == 0)
                return;
            // The texture is loaded only once and only when something is drawn, so an engine that
            // never emits loads no content.
            texture = texture ?? GameBase.Instance.Content.Load<Texture2D>(textureName);
            // Drawing around the texture's centre makes each particle spin about its middle rather
            // than its corner.
            Vector2 origin = new Vector2(texture.Width / 2f, texture.Height / 2f);
            // Opacity is TimeToLive / Life. A 45-update particle that has aged 15 times is drawn
            // at 30/45, about 0.67.
            foreach (Particle p in particles)
                spriteBatch.Draw(texture, p.Position, null, Color.White * (p.TimeToLive / (float)p.Life), p.Angle, origin, Scale, SpriteEffects.None, 0);
        }
    }
}
