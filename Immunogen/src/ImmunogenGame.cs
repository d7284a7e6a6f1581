/*
 * Sets up the game shell. The constructor builds the intro screen, the audio manager and the
 * storage, award and high score components. Initialize then puts the intro screen on the screen
 * manager, registers those objects as services keyed by their own type, adds the three components
 * and initializes them before the base runs. Screens later fetch these objects by type from
 * Services, as they do for AudioManager. LoadContent hands fonts and backgrounds to the screen
 * manager and award component, Update advances the audio manager each frame, and both storage
 * events are answered with TryAgain.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using SolleRex;
using SolleRex.Audio;
using SolleRex.Component;
using SolleRex.Screen;
using Immunogen.Components;
using Immunogen.Screens;

namespace Immunogen
{
    public class ImmunogenGame : Game2D
    {
        #region Fields

        /// <summary>
        /// Not added to Components, so it only advances because Update below calls it each frame.
        /// </summary>
        private AudioManager audioManager;                        // the audio manager

        private StorageDeviceManager storageDeviceManager;        // the storage device manager
        private ImmunogenAwardComponent awardComponent;           // the award component
        private HighScoreComponent highScoreComponent;            // the high score component
       
        private IntroScreen introScreen;

        #endregion

        #region Initialization

        public ImmunogenGame()
        {
            // Built here but only placed on the screen manager in Initialize, with a null
            // controlling player.
            this.introScreen = new IntroScreen(this);

            // create the audio manager
            this.audioManager = new AudioManager(
                this, 
                ContentRootDirectoryName + "\\Audio\\Audio.xgs", 
                ContentRootDirectoryName + "\\Audio\\Wave Bank.xwb", 
                ContentRootDirectoryName + "\\Audio\\Sound Bank.xsb");

            // Its two events are handled below, and both handlers are unsubscribed again in
            // UnloadContent.
            this.storageDeviceManager = new StorageDeviceManager(this);
            this.storageDeviceManager.DeviceSelectorCanceled += new EventHandler<StorageDeviceEventArgs>(storageDeviceManager_DeviceSelectorCanceled);
            this.storageDeviceManager.DeviceDisconnected += new EventHandler<StorageDeviceEventArgs>(storageDeviceManager_DeviceDisconnected);

            this.awardComponent = new ImmunogenAwardComponent(this);
            this.highScoreComponent = new HighScoreComponent(this, "Immunogen");
        }

        /// <summary>
        /// Services are registered here, before base.Initialize, and each component's Initialize is
        /// called explicitly before the base call.
        /// </summary>
        protected override void Initialize()
        {
            // Add new screens
            base.ScreenManager.AddScreen(this.introScreen, null);

            // Add some game services
            base.Services.AddService(typeof(AudioManager), this.audioManager);
            // Registered under its own type; callers use GetService(typeof(...)) and cast the
            // result back, as the screens do for AudioManager.
            base.Services.AddService(typeof(StorageDeviceManager), this.storageDeviceManager);
            base.Services.AddService(typeof(ImmunogenAwardComponent), this.awardComponent);
            base.Services.AddService(typeof(HighScoreComponent), this.highScoreComponent);

            // Add some components
            base.Components.Add(this.storageDeviceManager);
            base.Components.Add(this.awardComponent);
            base.Components.Add(this.highScoreComponent);

            // initialize
            this.storageDeviceManager.Initialize();
            this.awardComponent.Initialize();
            this.highScoreComponent.Initialize();

            // call the base class
            base.Initialize();
        }

        /// <summary>
        /// The award component's font and background are assigned before its LoadContent is called,
        /// so both are set by the time it loads.
        /// </summary>
        protected override void LoadContent()
        {
            // load screen manager's font
            base.ScreenManager.Font = base.Content.Load<SpriteFont>(@"Fonts\Menu");

            // load the award component's font
            this.awardComponent.Font = base.Content.Load<SpriteFont>(@"Fonts\Award");
            
            // load screen manager's background
            base.ScreenManager.Background = base.Content.Load<Texture2D>(@"Screens\Background");
            
            // load the award component's background
            this.awardComponent.Background = base.Content.Load<Texture2D>(@"Graphics\AwardBackground");

            // load the award component
            this.awardComponent.LoadContent();

            // call the base
            base.LoadContent();
        }

        protected override void UnloadContent()
        {
            // remove event subscriptions
            this.storageDeviceManager.DeviceSelectorCanceled -= new EventHandler<StorageDeviceEventArgs>(storageDeviceManager_DeviceSelectorCanceled);
            // Removing with a fresh delegate works because C# delegates compare equal when they
            // wrap the same method on the same target.
            this.storageDeviceManager.DeviceDisconnected -= new EventHandler<StorageDeviceEventArgs>(storageDeviceManager_DeviceDisconnected);

            // call the base
            base.UnloadContent();
        }

        #endregion

        #region Updates and Draws

        /// <summary>
        /// The audio manager is stepped before the base update, so screens and components updated
        /// by the base see it already advanced for this frame.
        /// </summary>
        protected override void Update(GameTime gameTime)
        {
            // update the audio manager
            this.audioManager.Update(gameTime);

            // call the base
            base.Update(gameTime);
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// Both handlers give the same answer: TryAgain is written into the event args, which is
        /// where the storage manager reads the response back.
        /// </summary>
        protected void storageDeviceManager_DeviceDisconnected(object sender, StorageDeviceEventArgs e)
        {
            // automatically pick a new device
            e.Response = StorageDeviceSelectorEventResponse.TryAgain;
        }

        protected void storageDeviceManager_DeviceSelectorCanceled(object sender, StorageDeviceEventArgs e)
        {
            // automatically pick a new device
            e.Response = StorageDeviceSelectorEventResponse.TryAgain;
        }

        #endregion
    }
}
