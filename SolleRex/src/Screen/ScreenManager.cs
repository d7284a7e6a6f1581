using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using SolleRex.Input;

namespace SolleRex.Screen
{
    /// <summary>
    /// Holds screens in order, with the last added being the topmost. Each frame the topmost active
    /// screen gets input, and lower screens learn whether they are covered.
    /// </summary>
    public class ScreenManager : GameComponent
    {
        #region Private Fields

        List<GameScreen> screens;
        List<GameScreen> screensToUpdate;
        InputState inputState;
        /// <summary>
        /// Set after the first LoadContent, so later LoadContent calls reload content without
        /// initializing screens again.
        /// </summary>
        bool isScreensInitialized;
        #endregion

        #region  Properties

        public SpriteBatch SpriteBatch { get; private set; }
        public SpriteFont Font { get; set; }
        public Texture2D Background { get; set; }
        public bool TraceEnabled { get; set; }
        public GraphicsDevice GraphicsDevice { get { return Game.GraphicsDevice; } }

        #endregion

        #region Initialization
        /// <summary>
        /// Constructs a new screen manager component.
        /// </summary>
        public ScreenManager (Game game) : base(game)
        {
            inputState = new InputState();
            screens = new List<GameScreen>();
            screensToUpdate = new List<GameScreen>();
        }


        /// <summary>
        /// Initializes the screen manager component.
        /// </summary>
        public override void Initialize()
        {
            SpriteBatch = new SpriteBatch(Game.GraphicsDevice);

            base.Initialize();
        }
        #endregion

        #region Content Management and Cleanup

        protected internal virtual void LoadContent()
        {
            foreach(GameScreen screen in screens)
            {
                // Initialize runs only on the first pass. LoadContent runs on every call.
                if(!isScreensInitialized)
                {
                    screen.Initialize();
                }

                screen.LoadContent();
            }

            isScreensInitialized = true;
        }


        protected internal virtual void UnloadContent()
        {
            foreach (GameScreen screen in screens)
            {
                screen.UnloadContent();
            }
        }

        protected override void Dispose(bool disposing)
        {
            foreach (GameScreen screen in screens)
            {
                screen.Dispose();
            }

            // The IsDisposed check keeps a repeated Dispose from disposing the batch twice.
            if (SpriteBatch != null && !SpriteBatch.IsDisposed)
            {
                SpriteBatch.Dispose();
            }

            base.Dispose(disposing);
        }


        #endregion

        #region Update, Trace, and Draw 


        public override void Update(GameTime gameTime)
        {
            // Read the keyboard and gamepad.
            inputState.Update();

            // The waiting list is rebuilt each frame from a copy of the screen list. Screens added
            // or removed during their own Update then do not disturb this loop.
            screensToUpdate.Clear();

            // Loop as long as there are screens waiting to be updated.
            List<GameScreen> allScreens = new List<GameScreen>();
            allScreens.AddRange(screens);

            foreach (GameScreen screen in allScreens)
                screensToUpdate.Add(screen);

            // While the game window is inactive, every screen is told another has focus and none
            // gets input.
            bool otherScreenHasFocus = !Game.IsActive;
            bool coveredByOtherScreen = false;


            // Screens are walked from the topmost down. Only the first screen in TransitionOn or
            // Active handles input. Every non-popup active screen marks all screens below it as
            // covered.
            while (screensToUpdate.Count > 0)
            {
                // Pop the topmost screen off the waiting list.
                GameScreen screen = screensToUpdate[screensToUpdate.Count - 1];

                screensToUpdate.RemoveAt(screensToUpdate.Count - 1);

                // Update the screen.
                screen.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

                if (screen.ScreenState == GameScreenState.TransitionOn ||
                    screen.ScreenState == GameScreenState.Active)
                {
                    // If this is the first active screen we came across,
                    // give it a chance to handle input.
                    if (!otherScreenHasFocus)
                    {
                        screen.HandleInput(inputState);

                        otherScreenHasFocus = true;
                    }

                    // If this is an active non-popup, inform any subsequent
                    // screens that they are covered by it.
                    if (!screen.IsPopup)
                        coveredByOtherScreen = true;
                }
            }

            // Print debug trace?
            if (TraceEnabled)
                TraceScreens();

            // This second pass calls the single-argument Update on every non-hidden screen, bottom
            // to top. It iterates over a copy so screens can add or remove screens safely.
            List<GameScreen> allUpdatedScreens = new List<GameScreen>();
            allUpdatedScreens.AddRange(screens);
            foreach (GameScreen screen in allUpdatedScreens)
            {
                if (screen.ScreenState == GameScreenState.Hidden)
                    continue;

                screen.Update(gameTime);
            }

            base.Update(gameTime);
        }

        protected void TraceScreens()
        {
            List<string> screenNames = new List<string>();

            foreach (GameScreen screen in screens)
                screenNames.Add(screen.GetType().Name);

            Trace.WriteLine(string.Join(", ", screenNames.ToArray()));
        }

        public virtual void Draw(GameTime gameTime)
        {
            List<GameScreen> allScreens = new List<GameScreen>();
            allScreens.AddRange(screens);

            // Screens are drawn bottom to top, so the topmost is drawn last and appears in front.
            // Hidden screens are skipped.
            foreach (GameScreen screen in allScreens)
            {
                if (screen.ScreenState == GameScreenState.Hidden)
                    continue;

                screen.Draw(gameTime);
            }
        }


        #endregion

        #region Public Methods

        /// <summary>
        /// Adds a new screen to the screen manager.
        /// </summary>
        public void AddScreen(GameScreen screen, PlayerIndex? controllingPlayer)
        {
            // The screen is initialized and loaded before it joins the list, so its first Update
            // already has content; a screen added before the manager's first LoadContent is left
            // to that call. Appending it makes it the topmost screen.
            screen.ControllingPlayer = controllingPlayer;
            screen.ScreenManager = this;
            screen.IsExiting = false;

            if (isScreensInitialized)
            {
                screen.Initialize();
                screen.LoadContent();
            }

            screens.Add(screen);
        }

        /// <summary>
        /// Removes a screen from the screen manager. You should normally
        /// use GameScreen.ExitScreen instead of calling this directly, so
        /// the screen can gradually transition off rather than just being
        /// instantly removed.
        /// </summary>
        public void RemoveScreen(GameScreen screen)
        {
            screen.UnloadContent();
            screens.Remove(screen);
            // Dropping the screen from the waiting list too stops a screen removed mid-update from
            // being updated later in the same frame.
            screensToUpdate.Remove(screen);
            screen.Dispose();
        }


        /// <summary>
        /// Expose an array holding all the screens. We return a copy rather
        /// than the real master list, because screens should only ever be added
        /// or removed using the AddScreen and RemoveScreen methods.
        /// </summary>
        public GameScreen[] GetScreens()
        {
            return screens.ToArray();
        }


        /// <summary>
        /// Helper draws a translucent black fullscreen sprite, used for fading
        /// screens in and out, and for darkening the background behind popups.
        /// </summary>
        public void FadeBackBufferToBlack(int alpha)
        {
            Viewport viewport = Game.GraphicsDevice.Viewport;

            SpriteBatch.Begin(SpriteBlendMode.AlphaBlend);

            // The alpha is cast to byte, so only 0 to 255 fades as expected. Background must be
            // set, since it is the texture tinted black.
            SpriteBatch.Draw(Background, new Rectangle(0, 0, viewport.Width, viewport.Height), new Color((byte)0, (byte)0, (byte)0, (byte)alpha));

            SpriteBatch.End();
        }
        #endregion
    }
}
