using System;

using Microsoft.Xna.Framework;

namespace SolleRex.Utilities
{
    /// <summary>
    /// Some functions connected with randomization
    /// </summary>
    public class RandomUtils
    {
        /// <summary>
        /// One generator is shared by every call. System.Random is not thread-safe, so calls belong
        /// on one thread.
        /// </summary>
        private static Random random = new Random();

        /// <summary>
        /// Return random int in defined interval
        /// </summary>
        public static int RandomInt(int min, int max)
        {
            // max is exclusive: RandomInt(0, 5) gives 0 to 4. A min greater than max throws.
            return random.Next(min, max);
        }

        /// <summary>
        /// Return random float in defined interval
        /// </summary>
        public static float RandomFloat(float min, float max)
        {
            return (float)RandomDouble(min, max);
        }

        /// <summary>
        /// Return random double in defined interval
        /// </summary>
        public static double RandomDouble(double min, double max)
        {
            // The result lies in [min, max). With min 2, max 6 and NextDouble 0.25 it is 3.
            return random.NextDouble() * (max - min) + min;
        }

        /// <summary>
        /// Return random vector in defined bounds
        /// </summary>
        public static Vector2 RandomVector2(Vector2 min, Vector2 max)
        {
            return new Vector2(RandomFloat(min.X, max.X), RandomFloat(min.Y, max.Y));
        }

        /// <summary>
        /// Return random bool value
        /// </summary>
        public static bool RandomBool()
        {
            // Next() is never negative, so the remainder is 0 or 1.
            return (random.Next() % 2 == 0);
        }
    }
}
