using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using SolleRex.Audio;
using SolleRex.Component;
using SolleRex.Input;
using SolleRex.Screen;
using Strings=Immunogen.Resources.Strings;

namespace Immunogen.Screens
{
    public class HighScoreScreen : GameScreen
    {
        #region Fields

        AudioManager audioManager;
        StorageDeviceManager storageDeviceManager;
        HighScoreComponent highScoreComponent;

        Texture2D backgroundTexture;

        SpriteFont titleFont;
        SpriteFont gameFont;
        SpriteFont smallGameFont;

        TextComponent titleText;

        Texture2D lineTexture;

        TextComponent backButtonText;

        #endregion

        #region Initialization

        /// <summary>
        /// Constructor
        /// </summary>
        public HighScoreScreen(Microsoft.Xna.Framework.Game game)
            : base(game)
        {
        }

        /// <summary>
        /// Initializer.
        /// </summary>
        public override void Initialize()
        {
            // Get current services
            audioManager = (AudioManager) Game.Services.GetService(typeof(AudioManager));

            // High score component and storage device manager are retrieved
            highScoreComponent = (HighScoreComponent) Game.Services.GetService(typeof(HighScoreComponent));
            // The storage device manager is needed in LoadContent, where its Device is passed in
            // to load the scores.
            storageDeviceManager = (StorageDeviceManager)Game.Services.GetService(typeof(StorageDeviceManager));

            // Transition states
            TransitionOnTime = TimeSpan.FromSeconds(.5);
            // Fading in and out over half a second each way means TransitionAlpha goes from 0 to
            // 255 across 0.5 seconds.
            TransitionOffTime = TimeSpan.FromSeconds(.5);

            base.Initialize();
        }

        #endregion

        #region Load and unload

        /// <summary>
        /// Load content
        /// </summary>
        protected override void LoadContent()
        {
            // load our background
            backgroundTexture = Content.Load<Texture2D>(@"Screens\Background2");

            // load our background line
            lineTexture = Content.Load<Texture2D>(@"Sprites\Line");

            // load our fonts
            titleFont = Content.Load<SpriteFont>(@"Fonts\Title");
            gameFont = Content.Load<SpriteFont>(@"Fonts\Game");
            smallGameFont = Content.Load<SpriteFont>(@"Fonts\GameSmall");

            // load our score title
            titleText = new TextComponent(Game, titleFont, Strings.HighScoreScreenTitle);
            titleText.ShowDropShadow = true;
            titleText.TextColor = Color.Red;
            titleText.DropShadowColor = Color.White;
            Components.Add(titleText);

            // Load high scores
            highScoreComponent.LoadHighScores(storageDeviceManager.Device);

            // load our exit button
            backButtonText = new TextComponent(Game, smallGameFont, Strings.BackButtonText);
            backButtonText.TextColor = Color.White;
            // This is a fixed pixel position, so it assumes a viewport of about 1280x720 and does
            // not follow the title safe area.
            backButtonText.Position = new Vector2(1160, 650);
            Components.Add(backButtonText);

            base.LoadContent();
        }

        #endregion

        #region Update

        /// <summary>
        /// Updates the screen as if it were never covered by another screen.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            // call our base update
            base.Update(gameTime, otherScreenHasFocus, false);
        }

        #endregion

        #region Draw

        /// <summary>
        /// Draws
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // create helper spritebatch
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            // Draw our background first
            Rectangle screenRectangle = new Rectangle(0, 0, ScreenManager.GraphicsDevice.Viewport.Width,
                                                        ScreenManager.GraphicsDevice.Viewport.Height);
            // Blending is off, so the background replaces what is already in the back buffer.
            // TransitionAlpha fades it by darkening the color toward black, not by making it
            // transparent.
            spriteBatch.Begin(SpriteBlendMode.None);
            spriteBatch.Draw(backgroundTexture, screenRectangle, new Color(TransitionAlpha, 
                                                                       TransitionAlpha, TransitionAlpha));
            spriteBatch.End();

            // create our size vectors
            Vector2 viewportSize = new Vector2(ScreenManager.GraphicsDevice.Viewport.Width,
                                        ScreenManager.GraphicsDevice.Viewport.Height);
            // This measurement is used only for horizontal centering. The next step replaces the Y
            // value with the top of the title safe area.
            Vector2 titleSize = titleFont.MeasureString(Strings.HighScoreScreenTitle);

            // determine our text positioning
            Vector2 textPosition = (viewportSize - titleSize) / 2;

            // get the top safe area so we know where to draw the title
            textPosition.Y = ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.Top;
            titleText.Position = textPosition;

            // draw our level/score headings and the high score list
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend);

            // When the list is empty, the headings are skipped and one centered message is shown
            // instead.
            if (highScoreComponent.HighScores.Count > 0)
            {
                // create position vector for level text
                Vector2 levelPosition = new Vector2(650, 180);

                // create position vector for score text
                Vector2 scorePosition = new Vector2(850, 180);

                // draw level text
                spriteBatch.DrawString(gameFont, Strings.GameBoardLevelText, levelPosition, Color.White);

                // draw score text
                spriteBatch.DrawString(gameFont, Strings.HighScoreScreenScoreText, scorePosition, Color.White); 
        
                // create ozition vector for level bar
                Vector2 levelLinePosition = new Vector2(650, 230);

                // create position vector for score bar
                Vector2 scoreLinePosition = new Vector2(850, 230);

                // create scaling for lines
                Vector2 levelLineScale = new Vector2(26, 1);
                // The line source rectangle is 4x4, so a scale of 26 draws a line 104 pixels wide
                // and 4 pixels tall.
                Vector2 scoreLineScale = new Vector2(26, 1);

                // draw line for level
                spriteBatch.Draw(lineTexture, levelLinePosition, new Rectangle(0,0, 4, 4),
                    Color.White, 0f,
                    Vector2.Zero, levelLineScale,
                    SpriteEffects.None, 0);

                // draw line for score
                spriteBatch.Draw(lineTexture, scoreLinePosition, new Rectangle(0, 0, 4, 4),
                    Color.White, 0f,
                    Vector2.Zero, scoreLineScale,
                    SpriteEffects.None, 0);

                // create new output vectors
                Vector2 outputNumberPosition = new Vector2(270, 250);
                Vector2 outputGamerPosition = new Vector2(320, 250);
                Vector2 outputLevelPosition = new Vector2(700, 250);
                // Each row moves down 50 pixels from y = 250, so the tenth entry lands at y = 700.
                // This layout has no limit on the number of entries drawn.
                Vector2 outputScorePosition = new Vector2(850, 250);

                // iterate thru hi score list and draw
                for (int i = 0; i < highScoreComponent.HighScores.Count; ++i)
                {
                    // put number of high score
                    string highScoreNumber = (i + 1) + ".";

                    // get high score instance
                    HighScore highScore = highScoreComponent.HighScores[i];

                    // draw high score number
                    spriteBatch.DrawString(gameFont, highScoreNumber, 
                        outputNumberPosition, Color.White);

                    // draw high score gamertag
                    spriteBatch.DrawString(gameFont, highScore.GamerTag, 
                        outputGamerPosition, Color.White);

                    // draw level
                    spriteBatch.DrawString(gameFont, highScore.Level.ToString(), 
                        outputLevelPosition, Color.White);

                    // draw score
                    spriteBatch.DrawString(gameFont, highScore.Score.ToString(), 
                        outputScorePosition, Color.White);

                    // add 50 units to y on position vectors
                    outputNumberPosition.Y += 50;
                    outputGamerPosition.Y += 50;
                    outputLevelPosition.Y += 50;
                    outputScorePosition.Y += 50;
                }
            }
            else
            {
                Vector2 labelSize = gameFont.MeasureString(Strings.HighScoreScreenNoHighScoreText);
                Vector2 labelPosition = (viewportSize - labelSize) / 2;
                spriteBatch.DrawString(gameFont, Strings.HighScoreScreenNoHighScoreText,
                                        labelPosition, Color.White);
            }
            
            spriteBatch.End();

            // call our base Draw
            base.Draw(gameTime);
        }

        #endregion

        #region Input

        /// <summary>
        /// HandleInput
        /// </summary>
        /// <param name="input"></param>
        public override void HandleInput(InputState input)
        {
            // Any of the four inputs closes the screen. Only the controlling player's input
            // counts.
            if (input.IsKeyPressed(Keys.Escape, ControllingPlayer) || input.IsKeyPressed(Keys.B, ControllingPlayer) ||
                input.IsButtonPressed(Buttons.Back, ControllingPlayer) || input.IsButtonPressed(Buttons.B, ControllingPlayer))
            {
                // Play sound effect
                audioManager.PlayCue("MenuSelect");

               // The screen is removed right away instead of through ExitScreen, so the off
               // transition set in Initialize is not shown here.
               ScreenManager.RemoveScreen(this);
            }

            // Call our base
            base.HandleInput(input);
        }

        #endregion
    }
}
