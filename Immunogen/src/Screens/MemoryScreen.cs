#region Using Statements
using System.Collections.Generic;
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
    /// The memory screen shows the capsules with the viruses they defeated and
    /// waits for the player to continue.
    /// </summary>
    public class MemoryScreen : GameScreen
    {
        #region Fields

        /// <summary>
        /// Raised once per accepted continue press, after the screen has hidden itself.
        /// </summary>
        public event EventHandler<PlayerIndexEventArgs> ContinuePressed;
        AudioManager audioManager;

        SpriteBatch spriteBatch;
        List<Capsule> capsules;
        List<Virus> viruses;

        private Texture2D xboxAButton;
        TextComponent killsText;

        SpriteFont gameFont;

        /// <summary>
        /// Draw and HandleInput do nothing while this is false; the screen starts hidden and hides
        /// itself on continue.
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
        public MemoryScreen(Game game)
            : base(game)
        {
            // The memory screen should be on top of other screens.
            IsPopup = true;
            Visible = false;
        }

        public override void Initialize()
        {
            audioManager = (AudioManager)Game.Services.GetService(typeof(AudioManager));
            spriteBatch = new SpriteBatch(Game.GraphicsDevice);

            gameFont = Content.Load<SpriteFont>("Fonts\\Game");
            killsText = new TextComponent(Game, gameFont, Strings.MemoryScreenKillsText);
            killsText.Initialize();

            base.Initialize();
        }

        /// <summary>
        /// Lets the owner load the button texture on demand, since LoadContent is protected.
        /// </summary>
        public void LoadMemoryScreen()
        {
            LoadContent();
        }

        /// <summary>
        /// Load screen-specific content
        /// </summary>
        protected override void LoadContent()
        {
            xboxAButton = Content.Load<Texture2D>("Graphics\\XboxControllerButtonA");
            base.LoadContent();
        }

        /// <summary>
        /// Releases the sprite batch that Initialize made.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && spriteBatch != null)
            {
                spriteBatch.Dispose();
            }

            base.Dispose(disposing);
        }
        #endregion

        #region Update and Draw

        /// <summary>
        /// Updates the memory screen and its kills text.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            // Copies the screen's fade into the text so both fade in and out together.
            killsText.TransitionAlpha = base.TransitionAlpha;
            killsText.Update(gameTime);
            
            base.Update(gameTime);
        }

        /// <summary>
        /// Draws the memory screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            if (this.Visible)
            {

                // Darken down any other screens.
                if (ScreenManager != null)
                {
                    // Two thirds of the transition alpha, so the screens behind stay partly
                    // visible at full transition.
                    ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);
                }

                Vector2 viewportSize = new Vector2(Game.GraphicsDevice.Viewport.Width, Game.GraphicsDevice.Viewport.Height);

                // Capsules, text and viruses all share this scale, so cell spacing below
                // multiplies widths and heights by it.
                float memoriesScale = 0.75f;
                float offsetX = 395;            // Minimal X position for every capsule
                float offsetY = 0;              // Will be set according to a number viruses killed
                float offsetCellText = 200;     // Minimal offset between a capsule and cell text 
                float offsetCell = 80;          // Minimal offset between a cell text and cell

                // The last capsule only supplies the scaled height for the layout, so the list
                // must hold at least one capsule before a visible draw.
                Capsule capsule = capsules[capsules.Count - 1];
                capsule.Scale = memoriesScale;
                float capsuleScaledHeight = capsule.Height * memoriesScale;

                // Set a capsule start pointer depend on number of viruses killed
                if (capsules.Count <= 4)
                    offsetY += capsuleScaledHeight * 6;
                else if (capsules.Count <= 6)
                    offsetY += capsuleScaledHeight * 4;
                else if (capsules.Count <= 8)
                    offsetY += capsuleScaledHeight * 2;
                else if (capsules.Count <= 10)
                    offsetY -= capsuleScaledHeight / 2;
                else
                    offsetY -= capsuleScaledHeight * 2 + capsuleScaledHeight / 2;

                // Y starts above the first row because the loop adds a row height before drawing
                // each odd-numbered capsule.
                Vector2 position = new Vector2(offsetX, offsetY);
                // One-based index: odd items start a new row at offsetX, even items go in the
                // second column. With a 100 pixel wide capsule the second column sits at 395 + 75
                // + 200 = 670.
                for (int i = 1; i <= capsules.Count; i++)
                {
                    Capsule item = capsules[i - 1];
                    item.Scale = memoriesScale;

                    // Rows advance even when a capsule is selected and skipped, so gaps keep the
                    // grid aligned.
                    if (i % 2 == 0)
                        position.X = offsetX + item.Width * memoriesScale + offsetCellText;
                    else
                    {
                        position.X = offsetX;
                        position.Y += item.Height * memoriesScale + offsetCell;
                    }

                    // Selected capsules are left out, together with their virus and kills text.
                    if (item.Selected == false)
                    {
                        item.Position = position;
                        item.Draw(gameTime);

                        // Uses the unscaled width, so the text sits further right than the scaled
                        // capsule edge.
                        killsText.Position = new Vector2(position.X + item.Width, position.Y - 10);
                        killsText.Scale = memoriesScale;
                        killsText.Draw(gameTime);

                        Vector2 textSize = gameFont.MeasureString(killsText.Text);

                        // Viruses are matched to capsules by index, so the virus list must be at
                        // least as long as the capsule list.
                        Virus virus = viruses[i - 1];
                        virus.Scale = memoriesScale;
                        virus.Visible = true;
                        virus.Position = new Vector2(killsText.Position.X + textSize.X / 2, killsText.Position.Y - virus.Height * memoriesScale / 2 + 30);
                        virus.Draw(gameTime);
                    }
                }

                Vector2 continueTextPosition = viewportSize;
                Vector2 continueTextSize = gameFont.MeasureString(Strings.GameOverScreenContinueText);
                continueTextPosition = (viewportSize - continueTextSize) / 2;
                // Centered horizontally, but vertically placed just below the last capsule's row
                // rather than the viewport center.
                continueTextPosition.Y = position.Y + offsetCell - 20;
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
                spriteBatch.DrawString(gameFont, Strings.GameOverScreenContinueText, continueTextPosition, new Color(Color.White, TransitionAlpha));
                spriteBatch.End();

                Vector2 xboxAButtonPosition = continueTextPosition;
                // Fixed offsets put the button icon over the continue text; changing the text or
                // font needs new values.
                xboxAButtonPosition.X += 120;
                xboxAButtonPosition.Y += 10;
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
                spriteBatch.Draw(xboxAButton, xboxAButtonPosition, new Color(Color.White, TransitionAlpha));
                spriteBatch.End();
            }
            
            base.Draw(gameTime);
        }

        #endregion

        #region Handle Input

        /// <summary>
        /// Responds to user input, pressing the continue keys on the keyboard or gamepad to close the memory screen
        /// </summary>
        /// <param name="input">The input state</param>
        public override void HandleInput(InputState input)
        {
            if (this.Visible)
            {
                // Any of Space, Enter or gamepad A continues; ControllingPlayer restricts which
                // player's input counts.
                if (input.IsKeyPressed(Keys.Space, ControllingPlayer) ||
                    input.IsKeyPressed(Keys.Enter, ControllingPlayer) ||
                    input.IsButtonPressed(Buttons.A, ControllingPlayer))
                {
                    Visible = false;
                    // play a menu cue
                    audioManager.PlayCue("MenuSelect");

                    if (ContinuePressed != null)
                    {
                        // ControllingPlayer.Value throws if the screen has no controlling player,
                        // so one must be set before continuing.
                        PlayerIndexEventArgs e = new PlayerIndexEventArgs(ControllingPlayer.Value);
                        ContinuePressed(this, e);
                    }
                }
            }
            
            base.HandleInput(input);
        }
        #endregion

        /// <summary>
        /// Update the capsule list with a new capsules
        /// </summary>
        public void UpdateCapsules(List<Capsule> capsules) 
        { 
            // The list is stored, not copied, so later changes by the caller show up on the next
            // draw.
            this.capsules = capsules;
        }

        public void UpdateViruses(List<Virus> viruses)
        {
            this.viruses = viruses;
        }
    }
}
