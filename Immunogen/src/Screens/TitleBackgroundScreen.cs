using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using SolleRex.Screen;

namespace Immunogen.Screens
{
    /// <summary>
    /// Title backdrop: full-screen background plus a logo whose second layer pulses in alpha.
    /// </summary>
    public class TitleBackgroundScreen : GameScreen
    {
        #region Fields

        private const double DefaultGlowingLogoFadeDelay = .03;

        Texture2D backgroundTexture;                            // the background texture
        Texture2D logoTexture;                                  // the logo texture

        /// <summary>
        /// Moves by 5 every 0.03 s, so one sweep from 0 to 255 takes about 51 steps, roughly 1.5 s.
        /// </summary>
        int glowingLogoAlphaValue = 1;                          // alpha value of glowing logo
        int glowingLogoFadeIncrement = 5;                       // alpha fade increment of glowing logo
        double glowingLogoFadeDelay = DefaultGlowingLogoFadeDelay; //delay, in seconds, between fades

        #endregion

        #region Initialization

        public TitleBackgroundScreen(Game game)
            : base(game)
        {}

        public override void Initialize()
        {
            // set the transition properties
            this.TransitionOnTime = TimeSpan.FromSeconds(0.5);
            this.TransitionOffTime = TimeSpan.FromSeconds(0.5);

            // call the base
            base.Initialize();
        }

        protected override void LoadContent()
        {
            // load the textures
            this.backgroundTexture = this.Content.Load<Texture2D>(@"Screens\Background");
            this.logoTexture = this.Content.Load<Texture2D>(@"Graphics\Logo");

            // call the base
            base.LoadContent();
        }

        #endregion

        #region Updates and Draws

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Update our fading logo
            glowingLogoFadeDelay -= gameTime.ElapsedGameTime.TotalSeconds;
            if (glowingLogoFadeDelay <= 0)
            {
                // after each delay, increment/decrement our alpha value affecting the glow
                glowingLogoFadeDelay = DefaultGlowingLogoFadeDelay;
                glowingLogoAlphaValue += glowingLogoFadeIncrement;

                // if the glow has reached its brightest or darkest, reverse the way it's fading
                // (establishes the pulse)
                if (glowingLogoAlphaValue >= 255 ||
                    glowingLogoAlphaValue <= 0)
                {
                    // The value can go past the bounds before turning, e.g. 251 + 5 = 256; the
                    // draw clamps it to 0..255.
                    glowingLogoFadeIncrement *= -1;
                }
            }

            // call the base without passing the coveredByOtherScreen parameter
            base.Update(gameTime, otherScreenHasFocus, false);
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Rectangle fullscreen = new Rectangle(0, 0, viewport.Width, viewport.Height);

            byte fadeAlpha = TransitionAlpha;

            spriteBatch.Begin(SpriteBlendMode.None);

            // Draw the background
            spriteBatch.Draw(backgroundTexture, fullscreen,
                new Color(fadeAlpha, fadeAlpha, fadeAlpha));

            spriteBatch.End();
            
            // Draw the glowing Immunogen logo with alpha blending
            Rectangle rectFirstLogo = new Rectangle(85, 100, 610, 160);
            // Source rectangles pick two regions of the logo texture: a steady base and the glow
            // layer drawn over it.
            Rectangle rectSecondLogo = new Rectangle(85, 295, 610, 160);
            
            Vector2 posFirstLogo = new Vector2(viewport.Width / 2, viewport.Height / 2);
            posFirstLogo.X = posFirstLogo.X - (rectFirstLogo.Width / 2);
            posFirstLogo.Y = posFirstLogo.Y - (rectFirstLogo.Height / 2);
            // Both layers go to the same spot, the viewport centre raised by 150 pixels; e.g. in
            // 1280x720 the top left is (335, 130).
            posFirstLogo.Y = posFirstLogo.Y - 150;
            
            Vector2 posSecondLogo = new Vector2(viewport.Width / 2, viewport.Height / 2);
            posSecondLogo.X = posSecondLogo.X - (rectSecondLogo.Width / 2);
            posSecondLogo.Y = posSecondLogo.Y - (rectSecondLogo.Height / 2);
            posSecondLogo.Y = posSecondLogo.Y - 150;       

            // draw the logo twice with two different alpha values
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
            spriteBatch.Draw(logoTexture, posFirstLogo, rectFirstLogo, Color.White);
            // Only the glow layer takes the pulsing alpha; the base layer stays fully opaque.
            spriteBatch.Draw(logoTexture, posSecondLogo, rectSecondLogo, new Color(Color.White, MathHelper.Clamp(glowingLogoAlphaValue, 0, 255)));
            spriteBatch.End();

            // call the base
            base.Draw(gameTime);
        }
        #endregion
    }
}
