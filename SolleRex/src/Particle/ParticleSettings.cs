using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SolleRex.Particle
{
    /// <summary>
    /// The ranges a particle system draws its particles' start values from, and how many particles
    /// it keeps. A system repeats by default: it makes new particles as the old ones die.
    /// </summary>
    public class ParticleSettings
    {
        public Texture2D Texture { get; set; }

        public int MaxParticles { get; set; }
        public int ParticlesPerSecond { get; set; }
        public bool Repeat { get; set; }

        public Vector2 StartPosition { get; set; }
        public Vector2 StartRange { get; set; }

        public Vector2 MinimumVelocity { get; set; }
        public Vector2 MaximumVelocity { get; set; }
        public Vector2 MinimumAcceleration { get; set; }
        public Vector2 MaximumAcceleration { get; set; }

        public float MinimumSize { get; set; }
        public float MaximumSize { get; set; }
        public float MaxRotation { get; set; }
        public float MinimumLifetime { get; set; }
        public float MaximumLifetime { get; set; }

        public ParticleSettings()
        {
            Repeat = true;
        }
    }
}
