/*
 * Shows a popup that dims the screens beneath it and draws a centred controls picture, a continue
 * prompt and an A-button icon. While Visible is true, pressing Space, Enter or gamepad A hides the
 * screen, plays the "MenuSelect" cue and raises ContinuePressed with the controlling player. The
 * screen starts hidden, so other code must set Visible before it reacts to input. Draw does not
 * check Visible. Initialize takes AudioManager from the game's services and creates the sprite
 * batch, and LoadContent loads the two textures and the font.
 */
#region Using Statements
using SolleRex.Audio;
using SolleRex.Component;
using SolleRex.Input;
using SolleRex.Screen;
using Immunogen.Actors;
using Immunogen.Resources;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;
#endregion

namespace Immunogen.Screens
{
    /// <summary>
    /// The controls screen shows the game controls and waits for the player to continue.
    /// </summary>
    public class ControlsScreen : GameScreen
    {
        #region Fields
        /// <summary>
        /// Raised only from HandleInput. Subscribers receive the controlling player's index.
        /// </summary>
        public event EventHandler<PlayerIndexEventArgs> ContinuePressed;
        AudioManager audioManager;

        SpriteBatch spriteBatch;
        SpriteFont gameFont;

        Texture2D background;
        Texture2D xboxAButton;

        /// <summary>
        /// Gates input only; drawing ignores this flag.
        /// </summary>
        bool isVisible;
        #endregion

        #region Properties
        public bool Visible
        {
            get { return isVisible; }
            set { isVisible = value; }
        }
        #endregion

        #region Initialization
        public ControlsScreen(Game game)
            : base(game)
        {
            // The control screen should be on top of other screen.
            IsPopup = true;
            // Starting hidden keeps key presses from being handled before the screen is shown.
            Visible = false;
        }

        public override void Initialize()
        {
            // AudioManager must already be registered in Game.Services; otherwise GetService
            // returns null and the PlayCue call in HandleInput throws.
            audioManager = (AudioManager)Game.Services.GetService(typeof(AudioManager));
            spriteBatch = new SpriteBatch(Game.GraphicsDevice);

            base.Initialize();
        }

        /// <summary>
        /// Load screen-specific content
        /// </summary>
        protected override void LoadContent()
        {
            xboxAButton = Content.Load<Texture2D>("Graphics\\XboxControllerButtonA");
            background = Content.Load<Texture2D>("Screens\\ControlsClear");
            gameFont = Content.Load<SpriteFont>("Fonts\\Game");

            base.LoadContent();
        }
        #endregion

        #region Update and Draw

        /// <summary>
        /// Draws the controls screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Darken down any other screens.
            if (ScreenManager != null)
            {
                // The fade strength is two thirds of the screen's TransitionAlpha, so the dimming
                // grows and shrinks as the popup transitions.
                ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);
            }

            Vector2 viewportSize = new Vector2(Game.GraphicsDevice.Viewport.Width, Game.GraphicsDevice.Viewport.Height);

            Vector2 backgroundSize = new Vector2(background.Width, background.Height);
            // The background is centred and then raised 30 pixels. For example, a 1280x720
            // viewport with an 800x500 image gives (240,110), which becomes (240,80).
            Vector2 backgroundPosition = (viewportSize - backgroundSize) / 2;
            backgroundPosition.Y -= 30;

            // Background, text and icon are drawn in separate batches in this order, so each later
            // one lies on top of the earlier ones.
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
            spriteBatch.Draw(background, backgroundPosition, new Color(Color.White, TransitionAlpha));
            spriteBatch.End();

            Vector2 continueTextPosition = viewportSize;
            Vector2 continueTextSize = gameFont.MeasureString(Strings.GameOverScreenContinueText);
            // This overwrites the viewport-size value assigned just above. The prompt is centred
            // horizontally and placed 160 pixels below the vertical centre.
            continueTextPosition = (viewportSize - continueTextSize) / 2;
            continueTextPosition.Y += 160;
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
            spriteBatch.DrawString(gameFont, Strings.GameOverScreenContinueText, continueTextPosition, new Color(Color.White, TransitionAlpha));
            spriteBatch.End();

            Vector2 xboxAButtonPosition = continueTextPosition;
            // The icon uses fixed offsets from the text's top-left corner of 120 right and 10
            // down; they are not derived from the measured text width.
            xboxAButtonPosition.X += 120;
            xboxAButtonPosition.Y += 10;
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
            spriteBatch.Draw(xboxAButton, xboxAButtonPosition, new Color(Color.White, TransitionAlpha));
            spriteBatch.End();

            base.Draw(gameTime);
        }

        #endregion

        #region Handle Input

        /// <summary>
        /// Responds to user input, pressing the continue keys on the keyboard or gamepad to close the controls screen
        /// </summary>
        /// <param name="input">The input state</param>
        public override void HandleInput(InputState input)
        {
            // Input is ignored while hidden, but base.HandleInput still runs every call.
            if (this.Visible)
            {
                if (input.IsKeyPressed(Keys.Space, ControllingPlayer) ||
                    input.IsKeyPressed(Keys.Enter, ControllingPlayer) ||
                    input.IsButtonPressed(Buttons.A, ControllingPlayer))
                {
                    // The screen hides before the event is raised, so a handler already sees it
                    // hidden and the same press cannot trigger it twice.
                    Visible = false;
                    // play a menu cue
                    audioManager.PlayCue("MenuSelect");

                    // With no subscribers, a press just hides the screen and plays the cue.
                    if (ContinuePressed != null)
                    {
                        // ControllingPlayer.Value throws InvalidOperationException if no
                        // controlling player is set.
                        PlayerIndexEventArgs e = new PlayerIndexEventArgs(ControllingPlayer.Value);
                        ContinuePressed(this, e);
                    }
                }
            }

            base.HandleInput(input);
        }
        #endregion
    }
}
