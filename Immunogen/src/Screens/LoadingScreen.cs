using Immunogen.Components;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SolleRex.Screen;
using SolleRex.Audio;
using SolleRex.Component;
using Immunogen.Resources;

namespace Immunogen.Screens
{
    /// <summary>
    /// The loading screen coordinates transitions between the menu system and the
    /// game proper. It also provides an opportunity to pre-fetch large game assets.
    /// </summary>
    public class LoadingScreen : GameScreen
    {
        /// <summary>
        /// Services are resolved in Initialize; awardComponent and storageDeviceManager are fetched
        /// but not used.
        /// </summary>
        private AudioManager audioManager;
        private ImmunogenAwardComponent awardComponent;
        private StorageDeviceManager storageDeviceManager;

        private bool loadingIsSlow;
        private bool otherScreensAreGone;

        private GameScreen[] screensToLoad;

        #region Loading Methods and Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        private LoadingScreen(Game game, bool loadingIsSlow, GameScreen[] screensToLoad) : base(game)
        {
            this.loadingIsSlow = loadingIsSlow;
            this.screensToLoad = screensToLoad;

            // The message fades in over half a second.
            TransitionOnTime = System.TimeSpan.FromSeconds(0.5);
        }

        /// <summary>
        /// Static convenience method for kicking off the load.
        /// </summary>
        public static void LoadScreens(ScreenManager screenManager, bool loadingIsSlow, PlayerIndex? controllingPlayer, params GameScreen[] screensToLoad)
        {
            // Tell all the current screens to transition off.
            foreach (GameScreen screen in screenManager.GetScreens())
            {
                // All current screens are told to exit before the loading screen is added, so it
                // ends up as the only screen once their transitions finish.
                screen.ExitScreen();
            }

            // Create and activate the loading screen.
            LoadingScreen loadingScreen = new LoadingScreen(screenManager.Game, loadingIsSlow, screensToLoad);

            screenManager.AddScreen(loadingScreen, controllingPlayer);
        }
        #endregion

        #region Initialization, and Update

        /// <summary>
        /// Set up the component when it's added
        /// </summary>
        public override void Initialize()
        {
            audioManager = (AudioManager)Game.Services.GetService(typeof(AudioManager));
            awardComponent = (ImmunogenAwardComponent)Game.Services.GetService(typeof(ImmunogenAwardComponent));
            storageDeviceManager = (StorageDeviceManager)Game.Services.GetService(typeof(StorageDeviceManager));

            // This assumes an AudioManager service is registered; without one, this line throws.
            audioManager.StopMusic();

            base.Initialize();
        }

        /// <summary>
        /// Updates the loading screen.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // The flag is set in Draw, so the swap happens on the update after the first frame in
            // which this screen is drawn alone.
            if (otherScreensAreGone)
            {
                ScreenManager.RemoveScreen(this);

                foreach (GameScreen screen in screensToLoad)
                {
                    // Null entries in screensToLoad are skipped, so callers can pass optional
                    // screens.
                    if (screen != null)
                    {
                        ScreenManager.AddScreen(screen, ControllingPlayer);
                    }
                }

                // Once the load has finished, we use ResetElapsedTime to tell
                // the game's timing mechanism that we have just finished a very
                // long frame, and that it should not try to catch up.
                Game.ResetElapsedTime();
            }

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }


        /// <summary>
        /// Draws the loading screen. This should be called after all other screens are drawn
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // If we are the only active screen, that means all the previous screens have been
            // exited and we have finished fading them out. it's our turn to load.
            if ((ScreenState == GameScreenState.Active) && (ScreenManager.GetScreens().Length == 1))
            {
                // The check runs in Draw, so when slow loading is on, the loading message is shown
                // for at least one frame before the heavy load blocks.
                otherScreensAreGone = true;
            }

            // The gameplay screen takes a while to load, so we display a loading message while that is going on,
            // but the menus load very quickly, and it would look silly if we flashed this up for just a fraction of
            // a second while returning from the game to the menus. 
            // This parameter tells us how long the loading is going to take, so we know whether to bother or not.
            if (loadingIsSlow)
            {
                SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
                SpriteFont font = ScreenManager.Font;
                Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
                Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);
                Vector2 textSize = font.MeasureString(Strings.LoadingScreenMessageText);
                // Centres the text, e.g. 300x40 text on a 1280x720 viewport is drawn at (490,
                // 340).
                Vector2 textPosition = (viewportSize - textSize) / 2;

                // TransitionAlpha goes into the alpha channel, so the text fades along with the
                // screen's transition.
                Color color = new Color((byte)255, (byte)255, (byte)255, TransitionAlpha);

                // Draw the text.
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
                spriteBatch.DrawString(font, Strings.LoadingScreenMessageText, textPosition, color);
                spriteBatch.End();
            }

            base.Draw(gameTime);
        }

        #endregion
    }
}
