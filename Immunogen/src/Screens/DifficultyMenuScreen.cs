/*
 * Offers three centred difficulty entries. Choosing one builds a new ImmunogenGameScreen, sets its
 * Difficulty and hands it to LoadingScreen.LoadScreens for the selecting player. Cancelling adds a
 * new MainMenuScreen, and moving the selection plays a scroll cue. The constructor subscribes to
 * the base Canceled and SelectedIndexChanged events, but Initialize fetches the AudioManager
 * service and builds the entries, so every handler depends on Initialize having run. UnloadContent
 * removes each subscription again.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using SolleRex.Screen;
using SolleRex.Input;
using SolleRex.Audio;
using Immunogen.Layers;
using Immunogen.Resources;

namespace Immunogen.Screens
{
    public class DifficultyMenuScreen : MenuScreen
    {
        #region Fields

        private AudioManager audioManager;
        /// <summary>
        /// Kept as fields so UnloadContent can detach the same handlers that Initialize attached.
        /// </summary>
        private MenuEntry easyMenuEntry;
        private MenuEntry normalMenuEntry;
        private MenuEntry hardMenuEntry;
        #endregion

        #region Constructors

        public DifficultyMenuScreen(Game game)
            : base(game)
        {
            Canceled += new EventHandler<PlayerIndexEventArgs>(DifficultyMenuScreen_Canceled);
            SelectedIndexChanged+=new EventHandler<PlayerIndexEventArgs>(DifficultyMenuScreen_SelectedIndexChanged);
        } 
        #endregion

        #region Initialization

        public override void Initialize()
        {
            audioManager = (AudioManager)Game.Services.GetService(typeof(AudioManager));

            Effects = MenuEffects.FadeIn | MenuEffects.ScaleIn;
            Alignment = MenuEntryAlignment.Center;

            easyMenuEntry = new MenuEntry(Strings.DifficultyMenuEasyText);
            normalMenuEntry = new MenuEntry(Strings.DifficultyMenuMedText);
            hardMenuEntry = new MenuEntry(Strings.DifficultyMenuHardText);


            // All three entries share the same colours: red when idle, white when selected.
            easyMenuEntry.RegularColor = Color.Red;
            easyMenuEntry.SelectedColor = Color.White;

            normalMenuEntry.RegularColor = Color.Red;
            normalMenuEntry.SelectedColor = Color.White;

            hardMenuEntry.RegularColor = Color.Red;
            hardMenuEntry.SelectedColor = Color.White;

            easyMenuEntry.MenuEntrySelected += new EventHandler<PlayerIndexEventArgs>(easyMenuEntry_MenuEntrySelected);
            normalMenuEntry.MenuEntrySelected += new EventHandler<PlayerIndexEventArgs>(normalMenuEntry_MenuEntrySelected);
            hardMenuEntry.MenuEntrySelected += new EventHandler<PlayerIndexEventArgs>(hardMenuEntry_MenuEntrySelected);

            MenuEntries.Add(easyMenuEntry);
            MenuEntries.Add(normalMenuEntry);
            MenuEntries.Add(hardMenuEntry);

            base.Initialize();
        }

        protected override void UnloadContent()
        {
            // Removing a newly created delegate works because delegate equality compares target
            // and method, so each -= cancels the matching += from the constructor or Initialize.
            Canceled -= new EventHandler<PlayerIndexEventArgs>(DifficultyMenuScreen_Canceled);
            SelectedIndexChanged -= new EventHandler<PlayerIndexEventArgs>(DifficultyMenuScreen_SelectedIndexChanged);
            easyMenuEntry.MenuEntrySelected -= new EventHandler<PlayerIndexEventArgs>(easyMenuEntry_MenuEntrySelected);
            normalMenuEntry.MenuEntrySelected -= new EventHandler<PlayerIndexEventArgs>(normalMenuEntry_MenuEntrySelected);
            hardMenuEntry.MenuEntrySelected -= new EventHandler<PlayerIndexEventArgs>(hardMenuEntry_MenuEntrySelected);


            base.UnloadContent();
        }
        #endregion

        #region Draw & Update

        public override void Draw(GameTime gameTime)
        {
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            // Centres the menu, then lifts it 20 pixels, so a 1280 by 720 viewport gives (640,
            // 340). Width and Height are halved with integer division before becoming floats, so
            // an odd width such as 1281 gives 640.
            Vector2 position = new Vector2(viewport.Width / 2, viewport.Height / 2);
            position.Y = position.Y - 20;

            // Position is recomputed on every Draw, so a viewport change takes effect on the next
            // frame.
            Position = position;

            base.Draw(gameTime);
        } 
        #endregion

        #region Event handling

        protected void easyMenuEntry_MenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            audioManager.PlayCue("MenuSelect");

            // Each selection builds a fresh game screen, so no board state carries over from an
            // earlier game.
            ImmunogenGameScreen immunogenGameScreen = new ImmunogenGameScreen(this.Game);
            // Difficulty must be set before the screen is initialized, because
            // ImmunogenGameScreen.Initialize copies it once into its GameBoard.
            immunogenGameScreen.Difficulty = GameDifficulty.Easy;

            LoadingScreen.LoadScreens(ScreenManager, true, e.PlayerIndex, immunogenGameScreen);
        }

        protected void normalMenuEntry_MenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            audioManager.PlayCue("MenuSelect");

            ImmunogenGameScreen immunogenGameScreen = new ImmunogenGameScreen(this.Game);
            immunogenGameScreen.Difficulty = GameDifficulty.Normal;

            LoadingScreen.LoadScreens(ScreenManager, true, e.PlayerIndex, immunogenGameScreen);
        }

        protected void hardMenuEntry_MenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            audioManager.PlayCue("MenuSelect");

            ImmunogenGameScreen immunogenGameScreen = new ImmunogenGameScreen(this.Game);
            immunogenGameScreen.Difficulty = GameDifficulty.Hard;

            LoadingScreen.LoadScreens(ScreenManager, true, e.PlayerIndex, immunogenGameScreen);
        }

        protected void DifficultyMenuScreen_SelectedIndexChanged(object sender, PlayerIndexEventArgs e)
        {
            // Fires on every change of selection, so each step up or down plays one scroll cue.
            audioManager.PlayCue("MenuScroll");
        }

        protected void DifficultyMenuScreen_Canceled(object sender, PlayerIndexEventArgs e)
        {
            audioManager.PlayCue("MenuSelect");
            // Adds a fresh MainMenuScreen for the player who cancelled, after the select cue.
            ScreenManager.AddScreen(new MainMenuScreen(this.Game), e.PlayerIndex);
        }
        #endregion
    }
}
