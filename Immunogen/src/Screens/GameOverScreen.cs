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
    /// <summary>
    /// Game Over screen implementation.
    /// 
    /// </summary>
    public class GameOverScreen : GameScreen
    {
        #region Fields

        AudioManager audioManager;

        SpriteFont gameFont;

        Texture2D background;

        Texture2D xboxAButton;

        #endregion

        #region Initialization

        public GameOverScreen(Game game)
            : base(game)
        {
        }

        /// <summary>
        /// 
        /// Initializes the game over screen.
        /// 
        /// </summary>
        public override void Initialize()
        {
            // Get our services
            audioManager = (AudioManager) Game.Services.GetService(typeof(AudioManager));

            // Set popup
            IsPopup = true;

            // call the base
            base.Initialize();
        }
        #endregion

        #region Load and Unload

        /// <summary>
        /// 
        /// Load graphics content for the screen.
        /// 
        /// </summary>
        protected override void LoadContent()
        {
            // load our textures
            background = Content.Load<Texture2D>(@"Screens\GameOver");
            xboxAButton = Content.Load<Texture2D>(@"Graphics\XboxControllerButtonA");

            // load our fonts
            gameFont = Content.Load<SpriteFont>(@"Fonts\Game");

            // call the base
            base.LoadContent();
        }
        #endregion

        #region Update and Draw
        /// <summary>
        /// 
        /// Draw our screen
        /// 
        /// </summary>
        /// <param name="gameTime"></param>
        public override void Draw(GameTime gameTime)
        {
            // The rest of the back buffer is darkened to two thirds of the transition alpha. At
            // full alpha of 255 this gives 170.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            // Get our viewport, to calculate the center of the screen
            Viewport viewport = Game.GraphicsDevice.Viewport;
            Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);

            // Get the size of the game over image and the position we want to use
            Vector2 size = new Vector2(background.Width, background.Height);            
            // This centers the image. For example, a 400x200 image on a 1280x720 viewport is drawn
            // at (440, 260).
            Vector2 position = (viewportSize - size) / 2;

            // Draw our game over image
            ScreenManager.SpriteBatch.Begin(SpriteBlendMode.AlphaBlend);

            ScreenManager.SpriteBatch.Draw(background, position, new Color(Color.White, TransitionAlpha));

            ScreenManager.SpriteBatch.End();


            // calculate our continue texts position, offset it a little below the center
            Vector2 continueTextSize = gameFont.MeasureString(Strings.GameOverScreenContinueText);
            Vector2 continueTextPosition = (viewportSize - continueTextSize) / 2;
            // The continue text is pushed 50 pixels below center so it sits under the game over
            // image.
            continueTextPosition.Y += 50;

            // show the continue text
            ScreenManager.SpriteBatch.Begin(SpriteBlendMode.AlphaBlend);

            ScreenManager.SpriteBatch.DrawString(gameFont, Strings.GameOverScreenContinueText,
            continueTextPosition, new Color(Color.White, TransitionAlpha));

            ScreenManager.SpriteBatch.End();

            // calculate our xbox A button position
            Vector2 xboxAButtonPosition = continueTextPosition;
            // These offsets place the button texture relative to the text's top-left corner, at
            // +120 on X and +10 on Y. If the continue text is changed, these numbers will need to
            // change too.
            xboxAButtonPosition.X += 120;
            xboxAButtonPosition.Y += 10;

            // show the Xbox A button
            ScreenManager.SpriteBatch.Begin(SpriteBlendMode.AlphaBlend);

            ScreenManager.SpriteBatch.Draw(xboxAButton, xboxAButtonPosition, new Color(Color.White, TransitionAlpha));

            ScreenManager.SpriteBatch.End();

            // draw the game screen
            base.Draw(gameTime);
        }
        #endregion

        #region Input

        /// <summary>
        /// Confirming here replaces the current screens with a new title background and a new main
        /// menu. That also creates a fresh MainMenuScreen, which reinitializes the menu and
        /// restarts its music.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            // On PC allow Space, Enter or Escape, on xbox allow A, Start or Back to continue
            if (input.IsKeyPressed(Keys.Space, ControllingPlayer) ||
                input.IsKeyPressed(Keys.Enter, ControllingPlayer) || 
                input.IsKeyPressed(Keys.Escape, ControllingPlayer) || 
                input.IsButtonPressed(Buttons.A, ControllingPlayer) ||
                input.IsButtonPressed(Buttons.Start, ControllingPlayer) ||
                input.IsButtonPressed(Buttons.Back, ControllingPlayer))
            {
                // Play sound effect
                audioManager.PlayCue("MenuSelect");

                // return to main menu
                LoadingScreen.LoadScreens(ScreenManager, false, ControllingPlayer,
                    new GameScreen[] { new TitleBackgroundScreen(Game), new MainMenuScreen(Game) });
            }

            // call the base
            base.HandleInput(input);
        }

        #endregion
    }
}
