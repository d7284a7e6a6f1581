/*
 * Base class for drawable components that share the screen manager's sprite batch and carry the
 * position, rotation, scale, depth, origin and fade alpha that derived draw code uses.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SolleRex.Component
{
    public abstract class DrawableGameComponent : Microsoft.Xna.Framework.DrawableGameComponent, IPositionable, IFadableComponent
    {
        public SpriteBatch SpriteBatch { get; private set; }
        public Screen.ScreenManager ScreenManager { get; private set; }

        public virtual Vector2 Position { get; set; }
        public virtual float Rotation { get; set; }
        public virtual float Scale { get; set; }
        public virtual float Depth { get; set; }
        public virtual Vector2 Origin { get; set; }
        public virtual byte TransitionAlpha { get; set; }

        public DrawableGameComponent(Game game)
            : base(game)
        {
            // Scale 1 and alpha 255 make the draw unscaled and fully opaque until callers change
            // them.
            Scale = 1.0f;
            TransitionAlpha = 255;

            //If the game is using an instance of the Game2D class, grab the ScreenManager
            if (game is Game2D)
            {
                ScreenManager = ((Game2D)game).ScreenManager;
            }
        }

        public override void Initialize()
        {
            // ScreenManager is set only when the game is a Game2D, so this needs that game type.
            // The batch is the one created in the manager's own Initialize, so it is still null if
            // that has not run yet.
            SpriteBatch = ScreenManager.SpriteBatch;

            base.Initialize();
        }
    }
}
