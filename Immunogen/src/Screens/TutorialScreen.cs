/*
 * Shows a two-page help screen: first a controls image with a red, white-shadowed title centred at
 * the top of the title safe area, then, after a confirm press, a full-screen tutorial image. A
 * single flag, tutorialVisible, chooses which image Draw paints and which keys HandleInput listens
 * for; it only goes from false to true, and setting it also hides the title. On the tutorial page
 * a back press plays a cue and removes the screen. Update passes coveredByOtherScreen as false, so
 * the base always treats the screen as uncovered.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using SolleRex.Audio;
using SolleRex.Component;
using SolleRex.Input;
using SolleRex.Screen;
using Immunogen.Resources;

namespace Immunogen.Screens
{
    public class TutorialScreen : GameScreen
    {
        #region Fields

        private AudioManager audioManager;                      // the audio manager

        private Texture2D controlsTexture;                      // the controls texture
        private Texture2D tutorialTexture;                      // the tutorial texture

        private SpriteFont titleFont;                           // the title font
        private TextComponent titleText;                        // the title text
        
        /// <summary>
        /// False for the controls page, true for the tutorial page; nothing sets it back to false.
        /// </summary>
        private bool tutorialVisible;

        #endregion

        #region Initialization

        public TutorialScreen(Game game)
            : base(game)
        {
            // set the defaults
            this.tutorialVisible = false;
        }

        public override void Initialize()
        {
            // Fetched from the services the game registers; HandleInput uses it to play the
            // MenuSelect cue on each page change or exit.
            this.audioManager = (AudioManager)this.Game.Services.GetService(typeof(AudioManager));

            // set the transition properties
            this.TransitionOnTime = TimeSpan.FromSeconds(0.5);
            this.TransitionOffTime = TimeSpan.FromSeconds(0.5);

            // call the base
            base.Initialize();
        }

        protected override void LoadContent()
        {
            // load the textures
            this.controlsTexture = this.Content.Load<Texture2D>(@"Screens\Controls");
            this.tutorialTexture = this.Content.Load<Texture2D>(@"Screens\HelpScreen");

            // load the title
            this.titleFont = this.Content.Load<SpriteFont>(@"Fonts\Title");

            // calculate the title position
            Vector2 pos = new Vector2(
                this.ScreenManager.GraphicsDevice.Viewport.Width, 
                this.ScreenManager.GraphicsDevice.Viewport.Height);

            // The title is measured so it can be centred: with a 1280 by 720 viewport and text 400
            // by 80, (pos - size) / 2 gives (440, 320), and the Y is replaced further down.
            Vector2 size = titleFont.MeasureString(Strings.ControlsScreenTitle);
            pos = (pos - size) / 2f;

            // initialize the title text
            this.titleText = new TextComponent(this.Game, this.titleFont, Strings.ControlsScreenTitle);
            this.titleText.ShowDropShadow = true;
            this.titleText.TextColor = Color.Red;
            this.titleText.DropShadowColor = Color.White;

            // position towards top of screen
            pos.Y = ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.Top;
            // Only X keeps the centred value; Y is now the top edge of the title safe area.
            this.titleText.Position = pos;

            // add to the game components
            this.Components.Add(this.titleText);

            // call the base
            base.LoadContent();
        }

        #endregion

        #region Updates and Draws

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // call the base without passing the coveredByOtherScreen parameter
            base.Update(gameTime, otherScreenHasFocus, false);
        }

        /// <summary>
        /// Both branches draw a full-screen image the same way; only the texture differs.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // draw the tutorial once it has been shown
            if (this.tutorialVisible)
            {
                SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
                Rectangle screenRect = new Rectangle(0, 0,
                    ScreenManager.GraphicsDevice.Viewport.Width, ScreenManager.GraphicsDevice.Viewport.Height);

                // With blending off, the transition fade comes from tinting the image gray with
                // TransitionAlpha in all three channels, so 255 shows it at full brightness and 0
                // draws it black.
                spriteBatch.Begin(SpriteBlendMode.None);

                // Draw the background
                spriteBatch.Draw(this.tutorialTexture, screenRect,
                    new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha));

                spriteBatch.End();
            }
            // draw controls
            else
            {
                SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
                Rectangle screenRect = new Rectangle(0, 0,
                    ScreenManager.GraphicsDevice.Viewport.Width, ScreenManager.GraphicsDevice.Viewport.Height);

                spriteBatch.Begin(SpriteBlendMode.None);

                // Draw the background
                spriteBatch.Draw(this.controlsTexture, screenRect,
                    new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha));
                
                spriteBatch.End();
            }

            base.Draw(gameTime);
        }

        #endregion

        #region Input Handlers

        public override void HandleInput(InputState input)
        {
            // Only the input for the current page is checked, so a back press on the controls page
            // does nothing and that page can only be left by moving to the tutorial.
            if (this.tutorialVisible)
            {
                // Keyboard Escape or B and gamepad B or Back all count as back.
                if (input.IsKeyPressed(Keys.Escape, this.ControllingPlayer) ||
                    input.IsKeyPressed(Keys.B, this.ControllingPlayer) ||
                    input.IsButtonPressed(Buttons.B, this.ControllingPlayer) ||
                    input.IsButtonPressed(Buttons.Back, this.ControllingPlayer))
                {
                    this.audioManager.PlayCue(@"MenuSelect");

                    // remove this screen
                    ScreenManager.RemoveScreen(this);
                }
            }
            else
            {
                // Enter, the A key or the A button move to the tutorial page.
                if (input.IsKeyPressed(Keys.Enter, this.ControllingPlayer) ||
                    input.IsKeyPressed(Keys.A, this.ControllingPlayer) ||
                    input.IsButtonPressed(Buttons.A, this.ControllingPlayer))
                {
                    this.audioManager.PlayCue(@"MenuSelect");

                    // The flag flips after the page check, so the back branch is first tested on
                    // the next input pass, not in this one.
                    this.tutorialVisible = true;
                    // The title belongs to the controls page, so it is hidden together with it.
                    this.titleText.Visible = false;
                }
            }

            // call the base
            base.HandleInput(input);
        }

        #endregion
    }
}
