using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using SolleRex.Audio;
using SolleRex.Screen;
using Immunogen.Resources;

namespace Immunogen.Screens
{
    /// <summary>
    /// The main menu screen is the first thing displayed when the game starts up.
    /// </summary>
    public class MainMenuScreen : MenuScreen
    {
        #region Fields
        
        AudioManager audioManager;

        // Entries for the main menu
        MenuEntry startGameMenuEntry;
        MenuEntry highScoreMenuEntry;
        MenuEntry awardsMenuEntry;
        MenuEntry creditsMenuEntry;
        MenuEntry tutorialMenuEntry;
        MenuEntry buyNowMenuEntry;

        #endregion

        /// <summary>
        /// Constructor.
        /// </summary>
        public MainMenuScreen(Microsoft.Xna.Framework.Game game)
            : base(game)
        {
            // Hookup the event handlers.
            Canceled += new EventHandler<PlayerIndexEventArgs>(MainMenuScreen_Canceled);
            // Changing the selection fires this event, so each scroll step plays one cue.
            SelectedIndexChanged +=
                new EventHandler<PlayerIndexEventArgs>(MainMenuScreen_SelectedIndexChanged);
        }

        /// <summary>
        /// The service lookup must run before anything else here, because the audio manager is used
        /// both in this method and in every handler below.
        /// </summary>
        public override void Initialize()
        {
            // Get our services.
            audioManager = (AudioManager) Game.Services.GetService(typeof(AudioManager));

            // Setup the menu options
            Effects = MenuEffects.FlyInFromSides;
            Alignment = MenuEntryAlignment.Center;

            startGameMenuEntry = new MenuEntry(Strings.MainMenuScreenStartText);
            highScoreMenuEntry = new MenuEntry(Strings.MainMenuScreenHighScoreText);
            awardsMenuEntry = new MenuEntry(Strings.MainMenuScreenAwardText);
            creditsMenuEntry = new MenuEntry(Strings.MainMenuScreenCreditsText);
            tutorialMenuEntry = new MenuEntry(Strings.MainMenuScreenTutorialText);
            buyNowMenuEntry = new MenuEntry(Strings.MainMenuScreenBuyNowText);

            // Add the colors for the menu entries
            startGameMenuEntry.RegularColor = Color.Red;
            startGameMenuEntry.SelectedColor = Color.White;
            highScoreMenuEntry.RegularColor = Color.Red;
            highScoreMenuEntry.SelectedColor = Color.White;
            awardsMenuEntry.RegularColor = Color.Red;
            awardsMenuEntry.SelectedColor = Color.White;
            creditsMenuEntry.RegularColor = Color.Red;
            creditsMenuEntry.SelectedColor = Color.White;
            tutorialMenuEntry.RegularColor = Color.Red;
            tutorialMenuEntry.SelectedColor = Color.White;
            buyNowMenuEntry.RegularColor = Color.Red;
            buyNowMenuEntry.SelectedColor = Color.White;

            // hook up menu event handlers
            startGameMenuEntry.MenuEntrySelected += startGameMenuEntry_MenuEntrySelected;
            highScoreMenuEntry.MenuEntrySelected += highScoreMenuEntry_MenuEntrySelected;
            awardsMenuEntry.MenuEntrySelected += awardsMenuEntry_MenuEntrySelected;
            creditsMenuEntry.MenuEntrySelected += creditsMenuEntry_MenuEntrySelected;
            tutorialMenuEntry.MenuEntrySelected += tutorialMenuEntry_MenuEntrySelected;
            buyNowMenuEntry.MenuEntrySelected += buyNowMenuEntry_MenuEntrySelected;

            // Add the entries in the order we want the menu to display.
            MenuEntries.Add(startGameMenuEntry);
            MenuEntries.Add(tutorialMenuEntry);
            MenuEntries.Add(highScoreMenuEntry);
            MenuEntries.Add(awardsMenuEntry);
            MenuEntries.Add(creditsMenuEntry);
            
            // Only add this menu entry during trial mode
            if (Guide.IsTrialMode)
            {
                // The Buy Now entry is added last, so it takes the final index and the other
                // entries keep their positions whether or not the game is in trial mode.
                MenuEntries.Add(buyNowMenuEntry);
            }

            // Play music
            audioManager.PlayMusic("BloodCloth");

            base.Initialize();
        }

        /// <summary>
        /// Unloads graphics content used by the game.
        /// </summary>
        protected override void UnloadContent()
        {
            // Each -= builds a new delegate for the same method on the same instance. Delegate
            // equality compares target and method, so these do remove the handlers added in the
            // constructor.
            Canceled -= new EventHandler<PlayerIndexEventArgs>(MainMenuScreen_Canceled);
            SelectedIndexChanged -=
                new EventHandler<PlayerIndexEventArgs>(MainMenuScreen_SelectedIndexChanged);
            startGameMenuEntry.MenuEntrySelected -= startGameMenuEntry_MenuEntrySelected;
            highScoreMenuEntry.MenuEntrySelected -= highScoreMenuEntry_MenuEntrySelected;
            awardsMenuEntry.MenuEntrySelected -= awardsMenuEntry_MenuEntrySelected;
            creditsMenuEntry.MenuEntrySelected -= creditsMenuEntry_MenuEntrySelected;
            tutorialMenuEntry.MenuEntrySelected -= tutorialMenuEntry_MenuEntrySelected;
            // The handlers are detached from all six entries, including Buy Now, even when it was
            // never added to the menu or was removed after purchase.
            buyNowMenuEntry.MenuEntrySelected -= buyNowMenuEntry_MenuEntrySelected;

            base.UnloadContent();
        }

        /// <summary>
        /// Handles the drawing of the menu.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // calculate our position -- the center of the screen, moved up a little
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            // The integer division happens before the conversion to float. On a 1280x720 viewport
            // this gives (640, 360), and the next line moves it to (640, 340).
            Vector2 viewportSize = new Vector2(viewport.Width / 2, viewport.Height / 2);
            viewportSize.Y -= 20;
            Position = viewportSize;

            // call the base draw
            base.Draw(gameTime);
        }

        /// <summary>
        /// Handles the update of the menu.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            // Check if the user has bought the game..removes the trial menu option
            if (!Guide.IsTrialMode && MenuEntries.Contains(buyNowMenuEntry))
            {
                // The selection is reset before the entry is removed. If Buy Now was selected as
                // the last entry, its index would point past the end of the shorter list.
                SelectedIndex = 0;
                MenuEntries.Remove(buyNowMenuEntry);
            }

            // call the base Update
            base.Update(gameTime);
        }

        #region Menu event handler

        /// <summary>
        /// Event handler for when the menu is canceled.
        /// </summary>
        protected void MainMenuScreen_Canceled(object sender, PlayerIndexEventArgs e)
        {
            // Play sound effect
            audioManager.PlayCue("MenuSelect");

            // load the start menu
            ScreenManager.AddScreen(new StartMenuScreen(Game), null);
        }


        /// <summary>
        /// Event handler for when the selected menu entry changes.
        /// </summary>
        protected void MainMenuScreen_SelectedIndexChanged(object sender, PlayerIndexEventArgs e)
        {
            audioManager.PlayCue("MenuScroll");
        }

        /// <summary>
        /// Event handler for when the Start Game menu entry is selected.
        /// </summary>
        protected void startGameMenuEntry_MenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            audioManager.PlayCue("MenuSelect");
            ScreenManager.AddScreen(new DifficultyMenuScreen(Game), e.PlayerIndex);
        }


        /// <summary>
        /// Event handler for when the High Score menu entry is selected.
        /// </summary>
        protected void highScoreMenuEntry_MenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            audioManager.PlayCue("MenuSelect");
            ScreenManager.AddScreen(new HighScoreScreen(Game), e.PlayerIndex);
        }

        /// <summary>
        /// Event handler for when the Awards menu entry is selected.
        /// </summary>
        protected void awardsMenuEntry_MenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            audioManager.PlayCue("MenuSelect");
            ScreenManager.AddScreen(new AwardScreen(Game), e.PlayerIndex);
        }

        /// <summary>
        /// Event handler for when the Credits menu entry is selected.
        /// </summary>
        protected void creditsMenuEntry_MenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            audioManager.PlayCue("MenuSelect");
            ScreenManager.AddScreen(new CreditScreen(Game), e.PlayerIndex);
        }

        /// <summary>
        /// Event handler for when the Tutorial menu entry is selected.
        /// </summary>
        void tutorialMenuEntry_MenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            audioManager.PlayCue("MenuSelect");
            ScreenManager.AddScreen(new TutorialScreen(Game), e.PlayerIndex);
        }           

        /// <summary>
        /// Event handler for when the Buy Now menu entry is selected.
        /// </summary>
        protected void buyNowMenuEntry_MenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            audioManager.PlayCue("MenuSelect");
            // Picking this entry only opens the marketplace. The entry itself is removed in Update
            // once trial mode has ended.
            ShowMarketPlace();
        }

        #endregion
    }
}
