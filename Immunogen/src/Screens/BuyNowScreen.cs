using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using SolleRex.Audio;
using SolleRex.Input;
using SolleRex.Screen;

namespace Immunogen.Screens
{
    /// <summary>
    /// Trial purchase prompt: A, Space or Enter opens the marketplace, B or Escape quits the game,
    /// and GamePurchased is raised once the game leaves trial mode.
    /// </summary>
    public class BuyNowScreen : GameScreen
    {
        #region Fields

        public event EventHandler<EventArgs> GamePurchased;     // the handlers attached

        private AudioManager audioManager;                      // the audio manager 
        private SpriteBatch spriteBatch;                        // the sprite batch

        private Texture2D backgroundTexture;                    // the background texture

        private bool visible;                                   // the visible flag

        public bool Visible
        {
            get { return this.visible; }
            set { this.visible = value; }
        }

        #endregion

        #region Initialization

        public BuyNowScreen(Game game)
            : base(game)
        {}

        public override void Initialize()
        {
            // get the audio manager service
            this.audioManager = (AudioManager)this.Game.Services.GetService(typeof(AudioManager));

            // create the sprite batch
            this.spriteBatch = new SpriteBatch(this.Game.GraphicsDevice);

            // call the base
            base.Initialize();
        }

        protected override void LoadContent()
        {
            // load the background
            this.backgroundTexture = Content.Load<Texture2D>(@"Screens\BuyItScreen");

            // call the base
            base.LoadContent();
        }

        #endregion

        #region Updates and Draws

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Rectangle fullscreen = new Rectangle(0, 0, viewport.Width, viewport.Height);

            byte fadeAlpha = TransitionAlpha;

            spriteBatch.Begin(SpriteBlendMode.None);

            // Draw the background
            spriteBatch.Draw(this.backgroundTexture, fullscreen,
                new Color(fadeAlpha, fadeAlpha, fadeAlpha));

            spriteBatch.End();

            // call the base
            base.Draw(gameTime);
        }

        #endregion

        #region Input Handlers

        /// <summary>
        /// Responds to user input, purchasing the game if accepted or exiting
        /// the game if declined
        /// </summary>
        public override void HandleInput(InputState input)
        {
            // we cancel the current player variable so that if the guide handles input, then
            // any player on the hosting device can control it like a title update screen
            base.ControllingPlayer = null;
            // Filled with whichever player pressed the key, so that player owns the marketplace
            // request.
            PlayerIndex controller;

            if (input.IsKeyPressed(Keys.Space, this.ControllingPlayer, out controller) ||
                input.IsKeyPressed(Keys.Enter, this.ControllingPlayer, out controller) ||
                input.IsButtonPressed(Buttons.A, this.ControllingPlayer, out controller))
            {
                // The player who accepted becomes the controller before the marketplace is opened.
                base.ControllingPlayer = controller;
                this.audioManager.PlayCue(@"MenuSelect");

                // show the marketplace
                this.ShowMarketPlace();
            }
            else if (
                input.IsKeyPressed(Keys.Escape, this.ControllingPlayer) ||
                input.IsButtonPressed(Buttons.B, this.ControllingPlayer))
            {
                this.audioManager.PlayCue(@"MenuSelect");

                // exit from the game
                this.Game.Exit();
            }

            // call the base
            base.HandleInput(input);
        }

        public override void Update(GameTime gameTime)
        {
            // check for trial mode
            // if the game is no longer in trial mode, raise the purchased event
            if (!Guide.IsTrialMode)
            {
                // This is checked every update, so it fires on each frame after purchase until a
                // handler moves off this screen.
                if (GamePurchased != null) GamePurchased(this, new EventArgs());
            }

            // call the base
            base.Update(gameTime);
        }
        #endregion
    }
}
