/*
 * Shows a single press-start entry and starts background music in Initialize. Space, Enter or the
 * Start button makes the pressing player the controlling player, asks the storage manager to
 * prompt for a device and selects the entry. The entry's handler then points storage prompts at
 * that player, opens sign-in if they are not signed in, adds the main menu and exits this screen.
 * Cancelling opens a confirmation box whose acceptance exits the game, or in trial mode stops the
 * music and shows a buy-now screen whose purchase exits the game.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;

using SolleRex.Audio;
using SolleRex.Component;
using SolleRex.Input;
using SolleRex.Screen;
using SolleRex.Utilities;

using Immunogen.Resources;
using Immunogen.Layers;

namespace Immunogen.Screens
{
    public class StartMenuScreen : MenuScreen
    {
        #region Fields

        private AudioManager audioManager;
        private MenuEntry pressStartMenuEntry;
        /// <summary>
        /// Fetched from Game.Services in Initialize and used by HandleInput; the selection handler
        /// looks up its own reference through FindComponent instead.
        /// </summary>
        private StorageDeviceManager storageDeviceManager;
        private BuyNowScreen buyNowScreen;
        #endregion

        #region Constructors

        public StartMenuScreen(Game game)
            : base(game)
        {
            Canceled += new EventHandler<PlayerIndexEventArgs>(StartMenuScreen_Canceled);
        }

        protected void startMenuEntry_MenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            audioManager.PlayCue("MenuSelect");

            // FindComponent may return null, in which case the prompt player is left unchanged.
            StorageDeviceManager storageDeviceMgr = (StorageDeviceManager)FindComponent(typeof(StorageDeviceManager));

            if (storageDeviceMgr != null)
            {
                storageDeviceMgr.PlayerToPrompt = e.PlayerIndex;
            }

            SignedInGamer gamer = Gamer.SignedInGamers[e.PlayerIndex];

            if (gamer == null)
            {
                // Opens the sign-in guide with one pane and without requiring online profiles; the
                // main menu is added next whatever the outcome.
                Guide.ShowSignIn(1, false);
            }

            ScreenManager.AddScreen(new MainMenuScreen(this.Game), e.PlayerIndex);
            ExitScreen();
        }
        #endregion

        #region Initialization

        public override void Initialize()
        {
            audioManager = (AudioManager)Game.Services.GetService(typeof(AudioManager));
            storageDeviceManager = (StorageDeviceManager)Game.Services.GetService(typeof(StorageDeviceManager));

            buyNowScreen = new BuyNowScreen(Game);
            buyNowScreen.GamePurchased += new EventHandler<EventArgs>(buyNowScreen_GamePurchased);

            Effects = MenuEffects.FadeIn | MenuEffects.ScaleIn;
            Alignment = MenuEntryAlignment.Center;

            pressStartMenuEntry = new MenuEntry(Strings.PressStartMenuScreenText);
            pressStartMenuEntry.RegularColor = Color.Red;
            pressStartMenuEntry.SelectedColor = Color.White;
            pressStartMenuEntry.MenuEntrySelected +=new EventHandler<PlayerIndexEventArgs>(startMenuEntry_MenuEntrySelected);

            MenuEntries.Add(pressStartMenuEntry);

            audioManager.PlayMusic("BloodCloth");

            base.Initialize();
        }

        protected override void UnloadContent()
        {
            // Drops the handlers wired in the constructor and Initialize; each -= removes the
            // matching += because delegates compare by target and method.
            Canceled -= new EventHandler<PlayerIndexEventArgs>(StartMenuScreen_Canceled);
            pressStartMenuEntry.MenuEntrySelected -= new EventHandler<PlayerIndexEventArgs>(startMenuEntry_MenuEntrySelected);
            buyNowScreen.GamePurchased -= new EventHandler<EventArgs>(buyNowScreen_GamePurchased);
            base.UnloadContent();
        }
        #endregion

        #region Draw & Update

        public override void Draw(GameTime gameTime)
        {
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 position = new Vector2(viewport.Width / 2, viewport.Height / 2);
            // Same placement as the difficulty menu: the centre of the viewport, then 20 pixels
            // up.
            position.Y = position.Y-20;

            Position = position;

            base.Draw(gameTime);
        }

        /// <summary>
        /// base.HandleInput is not called, so input reaches this screen only through the checks
        /// below.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            PlayerIndex playerIndex;

            // Each check writes playerIndex, and || stops at the first true one, so playerIndex
            // names the player whose press was detected.
            if (input.IsKeyPressed(Keys.Space, ControllingPlayer, out playerIndex) ||
                input.IsKeyPressed(Keys.Enter, ControllingPlayer, out playerIndex) ||
                input.IsButtonPressed(Buttons.Start, ControllingPlayer, out playerIndex))
            {
                ControllingPlayer = playerIndex;

                storageDeviceManager.PromptForDevice();

                // MenuEntries holds one entry, so SelectedIndex refers to the press-start entry.
                OnMenuEntrySelected(SelectedIndex, playerIndex); 
            }
            else if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                OnCancel(playerIndex);
            }
        }
        #endregion

        #region Event handling

        protected void StartMenuScreen_Canceled(object sender, PlayerIndexEventArgs e)
        {
            audioManager.PlayCue("MenuSelect");

            // A new confirmation box is made on each cancel; its Accepted handler unsubscribes
            // itself through the sender, so the box does not keep this screen's handler attached.
            ConfirmMessageBox confirmExitMessageBox = new ConfirmMessageBox(Game, Strings.ConfirmMessageBoxExitText);
            confirmExitMessageBox.Accepted += new EventHandler<PlayerIndexEventArgs>(confirmExitMessageBox_Accepted);
            ScreenManager.AddScreen(confirmExitMessageBox, e.PlayerIndex);
        }

        protected void confirmExitMessageBox_Accepted(object sender, PlayerIndexEventArgs e)
        {
            ConfirmMessageBox confirmExitMessageBox = (ConfirmMessageBox)sender;

            audioManager.PlayCue("MenuSelect");
            confirmExitMessageBox.Accepted -= new EventHandler<PlayerIndexEventArgs>(confirmExitMessageBox_Accepted);

            // In trial mode the game does not exit at once: the music stops, the buy-now screen
            // appears, and exiting then waits for a purchase.
            if (Guide.IsTrialMode)
            {
                audioManager.StopMusic();
                ScreenManager.AddScreen(buyNowScreen, ControllingPlayer);
            }
            else
            {
                Game.Exit();
            }
        }

        protected void buyNowScreen_GamePurchased(object sender, EventArgs e)
        {
            // A purchase made from the exit path still exits the game.
            Game.Exit();
        }
        #endregion
    }
}
