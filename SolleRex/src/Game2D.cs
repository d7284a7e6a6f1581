#region File Description
//-----------------------------------------------------------------------------
// Game2D.cs
//
// Common game class
//-----------------------------------------------------------------------------
#endregion

#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using SolleRex.Screen;

#endregion

namespace SolleRex
{
    public abstract class Game2D : Game
    {
        /// <summary>
        /// These sizes are only preferences applied in the constructor, and the device may settle
        /// on something else.
        /// </summary>
        protected const int PreferredBackBufferWidth = 1280;
        protected const int PreferredBackBufferHeight = 720;

        private GraphicsDeviceManager graphics = null;
        private SpriteBatch spriteBatch = null;
        private ScreenManager screenManager = null;
        private GamerServicesComponent gameServices = null;
        private KeyboardState lastKeyboardState;

        protected GraphicsDeviceManager Graphics
        {
            get { return graphics; }
            set { graphics = value; }
        }

        protected SpriteBatch SpriteBatch
        {
            get { return spriteBatch; }
            set { spriteBatch = value; }
        }

        protected internal ScreenManager ScreenManager
        {
            get { return screenManager; }
            set { screenManager = value; }
        }

        protected GamerServicesComponent GameServices
        {
            get { return gameServices; }
            set { gameServices = value; }
        }

        protected string ContentRootDirectoryName = "Content";

        public Game2D()
        {
            Graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = ContentRootDirectoryName;
            Graphics.PreferredBackBufferWidth = PreferredBackBufferWidth;
            Graphics.PreferredBackBufferHeight = PreferredBackBufferHeight;
            Graphics.PreferMultiSampling = true;
            // The handler is attached before the device exists, so the cap applies to the first
            // device and to any device rebuilt later, such as on a full-screen toggle.
            Graphics.PreparingDeviceSettings += new System.EventHandler<PreparingDeviceSettingsEventArgs>(Graphics_PreparingDeviceSettings);
            // The game starts in full screen; pressing F5 in Update switches between full screen
            // and windowed mode.
            Graphics.IsFullScreen = true;

            // Adding these to Components lets the base Game update them each frame.
            GameServices = new GamerServicesComponent(this);
            Components.Add(GameServices);

            ScreenManager = new ScreenManager(this);
            Components.Add(ScreenManager);
        }

        /// <summary>
        /// MonoGame's OpenGL device asks the window for 32 samples when multisampling is preferred,
        /// more than drivers offer, and then no device can be made. 4 samples is what that device
        /// itself takes as its most.
        /// </summary>
        private void Graphics_PreparingDeviceSettings(object sender, PreparingDeviceSettingsEventArgs e)
        {
            PresentationParameters parameters = e.GraphicsDeviceInformation.PresentationParameters;
            // Min only lowers the count. A request of 2 passes through unchanged, while anything
            // above 4 becomes 4.
            parameters.MultiSampleCount = System.Math.Min(parameters.MultiSampleCount, 4);
        }

        protected override void Initialize()
        {
            // The sprite batch is created here rather than in the constructor because
            // GraphicsDevice only exists once Initialize runs.
            SpriteBatch = new SpriteBatch(this.GraphicsDevice);

            ScreenManager.Initialize();

            base.Initialize();
         }

        protected override void LoadContent()
        {
            ScreenManager.LoadContent();

            base.LoadContent();
        }

        protected override void UnloadContent()
        {
            // Unloading the content manager releases every asset loaded through it, before the
            // screens unload their own content.
            Content.Unload();

            ScreenManager.UnloadContent();

            base.UnloadContent();
        }

        protected override void Update(GameTime gameTime)
        {   
            // Only a new press of F5 toggles, so a key held over several frames toggles once.
            KeyboardState keyboardState = Keyboard.GetState();
            if (keyboardState.IsKeyDown(Keys.F5) && lastKeyboardState.IsKeyUp(Keys.F5))
            {
                Graphics.ToggleFullScreen();
            }
            lastKeyboardState = keyboardState;

            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            // Clearing each frame stops the previous frame from showing where the screens draw
            // nothing; base.Draw then draws the drawable components.
            GraphicsDevice.Clear(Color.Black);
            ScreenManager.Draw(gameTime);

            base.Draw(gameTime);
        }
    }
}
