/*
 * Moves an animated sprite along with a particle. Each Update runs the base particle step first,
 * then copies the particle's position, rotation and size onto the sprite, so the sprite reflects
 * this frame's state.
 */
using SolleRex.Animation;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SolleRex.Particle
{
    /// <summary>
    /// Animated particle
    /// </summary>
    public class AnimatedParticle :Particle
    {
        private AnimatedSprite sprite;

        /// <summary>
        /// Sprite
        /// </summary>
        public AnimatedSprite Sprite 
        {
            get { return sprite; }
            set { sprite = value; }
        }
       

        /// <summary>
        /// Updates state of particle
        /// </summary>
        public override void Update(float gameTime)
        {
            base.Update(gameTime);
          
            // Sprite must be assigned before the first Update, since it is dereferenced here
            // without a check.
            Sprite.Position = Position;
            Sprite.Rotation = Rotation;
            Sprite.Scale = Size;
        }
    }
}
