/*
 * A single particle whose motion values are drawn at random within the ranges in ParticleSettings.
 * Each update adds acceleration into velocity and velocity into position, while age builds up
 * toward a random lifetime.
 */
using Microsoft.Xna.Framework;
using SolleRex.Utilities;


namespace SolleRex.Particle
{
    public class Particle
    {
        float age;
        public float Size { get; set; }
        float lifetime;
        public float Age { get { return age; } }
        public float Rotation { get; set; }
        public Vector2 Velocity { get; set; }
        public Vector2 Acceleration { get; set; }
        public Vector2 Position { get; set; }
        public float LifeTime { get { return lifetime; } }
        public bool IsAlive { get; set; }

        public Particle()
        {
            age = 0;
        }

        /// <summary>
        /// Resets age so a particle can be reused. Position is drawn between StartPosition minus
        /// and plus StartRange, e.g. start (100,50) with range (10,5) gives corners (90,45) and
        /// (110,55).
        /// </summary>
        public void Initialize(ParticleSettings settings)
        {
            age = 0;

            Velocity = RandomUtils.RandomVector2(settings.MinimumVelocity, settings.MaximumVelocity);
            Acceleration = RandomUtils.RandomVector2(settings.MinimumAcceleration, settings.MaximumAcceleration);

            Vector2 min = settings.StartPosition - settings.StartRange;
            Vector2 max = settings.StartPosition + settings.StartRange;
            Position = RandomUtils.RandomVector2(min, max);

            Size = RandomUtils.RandomFloat(settings.MinimumSize, settings.MaximumSize);

            Rotation = RandomUtils.RandomFloat(0, settings.MaxRotation);

            lifetime = RandomUtils.RandomFloat(settings.MinimumLifetime, settings.MaximumLifetime);
        }

        /// <summary>
        /// The argument is elapsed time in the same unit as lifetime. Velocity is updated before
        /// position, so this step already moves with the new velocity. IsAlive is left untouched.
        /// </summary>
        public virtual void Update(float gameTime)
        {
            age += gameTime;
            Velocity += Acceleration * gameTime;
            Position += Velocity * gameTime;
        }
    }
}
