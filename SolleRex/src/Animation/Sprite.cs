#region File Description
//-----------------------------------------------------------------------------
// Sprite.cs
//
// Images for 2D games
//-----------------------------------------------------------------------------
#endregion

#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SolleRex.Component;

#endregion

namespace SolleRex.Animation
{
    /// <summary>
    /// Images for 2d games
    /// </summary>
    public class Sprite : SolleRex.Component.DrawableGameComponent
    {
        /// <summary>
        /// Defines the image render effects 
        /// </summary>
        public virtual SpriteEffects Effects 
        {
            get { return effects; }
            set { effects = value; }
        }
        protected SpriteEffects effects;

        /// <summary>
        /// Graphics texture
        /// </summary>
        protected Texture2D Texture
        {
            get { return texture; }
            set { texture = value; }
        }
        private Texture2D texture;

        /// <summary>
        /// Returns the bounding box for the sprite, useful for detecting collisions
        /// </summary>
        public Rectangle BoundingBox
        {
            get
            {
                // Position is taken as the top-left corner. The casts truncate toward zero: X 10.7
                // becomes 10.
                return new Rectangle((int)Position.X,
                    (int)Position.Y, (int)Width, (int)Height);
            }
        }

        /// <summary>
        /// The width of the sprite, accounting for scale
        /// </summary>
        public virtual float Width
        {
            // Returns the raw texture width; Scale is not applied.
            get { return Texture.Width; }
        }

        /// <summary>
        /// The height of the sprite, accounting for scaling
        /// </summary>
        public virtual float Height
        {
            get { return Texture.Height; }
        }

        /// <summary>
        /// texture must not be null: Width, Height and Draw all dereference it.
        /// </summary>
        public Sprite(Game game, Texture2D texture)
            : base(game)
        {
            Texture = texture;
            Effects = SpriteEffects.None;
        }

        /// <summary>
        /// Draw method
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Each sprite opens its own batch with default settings, so Depth does not order it
            // against other sprites. The order in which components draw does.
            SpriteBatch.Begin(SpriteBlendMode.AlphaBlend);

            // A null source rectangle draws the whole texture. The white tint keeps the texture's
            // colours and takes alpha from TransitionAlpha.
            SpriteBatch.Draw(
                Texture,
                Position,
                null,
                new Color(Color.White, TransitionAlpha),
                Rotation,
                Origin,
                Scale,
                Effects,
                Depth);

            SpriteBatch.End();

            base.Draw(gameTime);
        }
    }
}
