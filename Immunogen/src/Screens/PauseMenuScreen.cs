/*
 * Pops up a centred four-entry menu over gameplay and turns each choice into a sound cue plus an
 * action. The constructor hooks the scroll sound, Initialize builds the entries and hooks their
 * handlers, and UnloadContent unhooks both, so it relies on Initialize having run. Resume goes
 * through OnCancel, while the memory and controls entries only raise events for the owner to
 * handle. Quit opens a confirmation box; accepting it raises GameQuit and then replaces every
 * screen with the title background and main menu through the loading screen.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SolleRex.Screen;
using SolleRex.Audio;
using Immunogen.Layers;
using Immunogen.Resources;

namespace Immunogen.Screens
{
    /// <summary>
    /// The pause menu shown over the gameplay screen.
    /// </summary>
    public class PauseMenuScreen : MenuScreen
    {
        /// <summary>
        /// Resolved from the game services in Initialize; every handler plays a cue through it.
        /// </summary>
        private AudioManager audioManager;

        private MenuEntry resumeGameMenuEntry;
        private MenuEntry showMemoryScreenMenuEntry;
        private MenuEntry quitGameMenuEntry;
        private MenuEntry controlsMenuEntry;

        /// <summary>
        /// Raised with the selecting player's index. Without a subscriber, choosing the entry only
        /// plays the cue.
        /// </summary>
        public event EventHandler<PlayerIndexEventArgs> ShowMemoryScreen;
        public event EventHandler<PlayerIndexEventArgs> ShowControlsScreen;
        /// <summary>
        /// Raised just before the screens are swapped back to the menus.
        /// </summary>
        public event EventHandler GameQuit;

        public PauseMenuScreen(Game game) : base(game)
        {
            SelectedIndexChanged += new EventHandler<PlayerIndexEventArgs>(PauseMenuScreen_SelectedIndexChanged);
        }

        /// <summary>
        /// Creates the menu entries and hooks up their handlers.
        /// </summary>
        public override void Initialize()
        {
            audioManager = (AudioManager)Game.Services.GetService(typeof(AudioManager));

            Alignment = MenuEntryAlignment.Center;
            IsPopup = true;
            // Clearing first keeps the list at four entries if Initialize runs more than once.
            MenuEntries.Clear();

            resumeGameMenuEntry = new MenuEntry(Strings.PauseMenuScreenResumeText);
            showMemoryScreenMenuEntry = new MenuEntry(Strings.PauseMenuScreenKillsText);
            quitGameMenuEntry = new MenuEntry(Strings.PauseMenuScreenQuitText);
            controlsMenuEntry = new MenuEntry(Strings.PauseMenuScreenControlsText);

            resumeGameMenuEntry.RegularColor = Color.Red;
            resumeGameMenuEntry.SelectedColor = Color.White;
            showMemoryScreenMenuEntry.RegularColor = Color.Red;
            showMemoryScreenMenuEntry.SelectedColor = Color.White;
            quitGameMenuEntry.RegularColor = Color.Red;
            quitGameMenuEntry.SelectedColor = Color.White;
            controlsMenuEntry.RegularColor = Color.Red;
            controlsMenuEntry.SelectedColor = Color.White;

            resumeGameMenuEntry.MenuEntrySelected += new EventHandler<PlayerIndexEventArgs>(resumeGameMenuEntry_MenuEntrySelected);
            showMemoryScreenMenuEntry.MenuEntrySelected += new EventHandler<PlayerIndexEventArgs>(showMemoryScreenMenuEntry_MenuEntrySelected);
            quitGameMenuEntry.MenuEntrySelected += new EventHandler<PlayerIndexEventArgs>(quitGameMenuEntry_MenuEntrySelected);
            controlsMenuEntry.MenuEntrySelected += new EventHandler<PlayerIndexEventArgs>(controlsMenuEntry_MenuEntrySelected);

            // Display order follows this add order, not creation order: Resume, the memory entry,
            // Controls, then Quit.
            MenuEntries.Add(resumeGameMenuEntry);
            MenuEntries.Add(showMemoryScreenMenuEntry);
            MenuEntries.Add(controlsMenuEntry);
            MenuEntries.Add(quitGameMenuEntry);

            base.Initialize();
        }

        /// <summary>
        /// Unhooks all of the event handlers.
        /// </summary>
        protected override void UnloadContent()
        {
            // Removing a newly created delegate works because delegates compare equal when they
            // wrap the same method on the same instance.
            SelectedIndexChanged -= new EventHandler<PlayerIndexEventArgs>(PauseMenuScreen_SelectedIndexChanged);
            resumeGameMenuEntry.MenuEntrySelected -= new EventHandler<PlayerIndexEventArgs>(resumeGameMenuEntry_MenuEntrySelected);
            showMemoryScreenMenuEntry.MenuEntrySelected -= new EventHandler<PlayerIndexEventArgs>(showMemoryScreenMenuEntry_MenuEntrySelected);
            quitGameMenuEntry.MenuEntrySelected -= new EventHandler<PlayerIndexEventArgs>(quitGameMenuEntry_MenuEntrySelected);
            controlsMenuEntry.MenuEntrySelected -= new EventHandler<PlayerIndexEventArgs>(controlsMenuEntry_MenuEntrySelected);
            base.UnloadContent();
        }

        /// <summary>
        /// Darkens the screen behind the menu and centers the menu.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // TransitionAlpha is scaled to two thirds with integer division, so a fully shown menu
            // dims the screen beneath at 170 of 255.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 position = new Vector2(viewport.Width / 2, viewport.Height / 2);
            // The position is recomputed every draw: centred horizontally and 80 pixels above the
            // vertical centre. On a 1280 by 720 viewport that is (640, 280).
            position.Y -= 80f;
            Position = position;

            base.Draw(gameTime);
        }

        protected void showMemoryScreenMenuEntry_MenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            audioManager.PlayCue("Cheater");
            if (ShowMemoryScreen != null)
            {
                ShowMemoryScreen(this, e);
            }
        }

        protected void PauseMenuScreen_SelectedIndexChanged(object sender, PlayerIndexEventArgs e)
        {
            audioManager.PlayCue("MenuScroll");
        }

        protected void resumeGameMenuEntry_MenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            audioManager.PlayCue("MenuSelect");
            // Resume reuses the screen's cancel path, passing the player who selected it.
            OnCancel(e.PlayerIndex);
        }

        protected void controlsMenuEntry_MenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            audioManager.PlayCue("MenuSelect");
            if (ShowControlsScreen != null)
            {
                ShowControlsScreen(this, e);
            }
        }

        protected void quitGameMenuEntry_MenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            audioManager.PlayCue("MenuSelect");
            // A new box is created for each selection. Only Accepted is hooked, so declining
            // triggers nothing in this class.
            ConfirmMessageBox confirmQuitMessageBox = new ConfirmMessageBox(Game, Strings.ConfirmMessageBoxQuitText);
            confirmQuitMessageBox.Accepted += new EventHandler<PlayerIndexEventArgs>(confirmQuitMessageBox_Accepted);
            ScreenManager.AddScreen(confirmQuitMessageBox, e.PlayerIndex);
        }

        protected void confirmQuitMessageBox_Accepted(object sender, PlayerIndexEventArgs e)
        {
            audioManager.PlayCue("MenuSelect");
            // The null check avoids a NullReferenceException when no listener is attached.
            if (GameQuit != null)
            {
                GameQuit(this, new EventArgs());
            }
            // The false flag means the loading screen draws no loading message, since the menus
            // load quickly. LoadScreens also asks every current screen, this menu included, to
            // exit.
            LoadingScreen.LoadScreens(ScreenManager, false, e.PlayerIndex, new TitleBackgroundScreen(Game), new MainMenuScreen(Game));
        }
    }
}
