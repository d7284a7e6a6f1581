/*
 * Runs one play session: a GameBoard component carries the play, while this screen draws a random
 * background behind it and swaps overlay screens in and out. Difficulty must be set before
 * Initialize, which copies it into the board, fetches the audio, award, high-score and storage
 * services, and creates the pause, game-over, buy-now, memory and controls screens once for reuse.
 * Update and HandleInput feed the board each frame and call PauseGame, which shares the board's
 * IsPaused flag with the pause screen's Canceled handler. LoadContent loads awards and high
 * scores, and UnloadContent detaches handlers and writes the session's score and awards back to
 * storage.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using SolleRex.Audio;
using SolleRex.Component;
using SolleRex.Input;
using SolleRex.Screen;
using SolleRex.Utilities;

using Immunogen.Actors;
using Immunogen.Components;
using Immunogen.Layers;

namespace Immunogen.Screens
{
    public class ImmunogenGameScreen : GameScreen
    {
        #region Constants

        /// <summary>
        /// Level and score passed to the GameBoard constructor in Initialize, so each session
        /// starts at level 1 with no points.
        /// </summary>
        private const int DefaultLevel = 1;
        private const int DefaultScore = 0;
        #endregion

        #region Fields

        private AudioManager audioManager;
        private ImmunogenAwardComponent awardComponent;
        private HighScoreComponent highScoreComponent;
        private StorageDeviceManager storageDeviceManager;
        /// <summary>
        /// Latch that keeps the game-over screen from being added again on every Update after the
        /// board reports game over.
        /// </summary>
        private bool isGameOverScreenVisible;
        /// <summary>
        /// Holds the 30 background textures loaded in LoadContent, so level changes pick from it
        /// without reloading.
        /// </summary>
        private List<Texture2D> backgroundTextures;
        /// <summary>
        /// Seeded with the current clock second, a value from 0 to 59.
        /// </summary>
        private Random randomBackgroundIndex;
        /// <summary>
        /// The background currently drawn, replaced on each level change.
        /// </summary>
        private Texture2D backgroundTexture;
        private GameBoard gameBoard;
        /// <summary>
        /// Overlay screens are kept as fields and added to or removed from ScreenManager as the
        /// player moves between them, so the same instance is shown on each visit.
        /// </summary>
        private MemoryScreen memoryScreen;
        private ControlsScreen controlsScreen;
        private PauseMenuScreen pauseScreen;
        private GameOverScreen gameOverScreen;
        private BuyNowScreen buyNowScreen;
        #endregion

        #region Properties

        /// <summary>
        /// Read only in Initialize, so a value set after Initialize does not reach the board.
        /// </summary>
        public GameDifficulty Difficulty { get; set; }
        #endregion

        #region Constructors

        public ImmunogenGameScreen(Game game)
            : base(game)
        {
            isGameOverScreenVisible = false;
            // Created here so LoadContent can add to it.
            backgroundTextures = new List<Texture2D>();
        }
        #endregion

        #region Initialization

        public override void Initialize()
        {
            audioManager = (AudioManager)Game.Services.GetService(typeof(AudioManager));
            awardComponent = (ImmunogenAwardComponent)Game.Services.GetService(typeof(ImmunogenAwardComponent));
            highScoreComponent = (HighScoreComponent)Game.Services.GetService(typeof(HighScoreComponent));
            storageDeviceManager = (StorageDeviceManager)Game.Services.GetService(typeof(StorageDeviceManager));

            pauseScreen = new PauseMenuScreen(Game);
            gameOverScreen = new GameOverScreen(Game);
            buyNowScreen = new BuyNowScreen(Game);

            // Each event subscription made here is removed in UnloadContent, one for one.
            buyNowScreen.GamePurchased += new EventHandler<EventArgs>(buyNowScreen_GamePurchased);

            randomBackgroundIndex = new Random(DateTime.Now.Second);

            memoryScreen = new MemoryScreen(Game);
            memoryScreen.ContinuePressed += new EventHandler<PlayerIndexEventArgs>(memoryScreen_ContinuePressed);

            controlsScreen = new ControlsScreen(Game);
            controlsScreen.ContinuePressed+=new EventHandler<PlayerIndexEventArgs>(controlsScreen_ContinuePressed);
            
            pauseScreen.Canceled += new EventHandler<PlayerIndexEventArgs>(pauseScreen_Canceled);
            pauseScreen.ShowMemoryScreen += new EventHandler<PlayerIndexEventArgs>(pauseScreen_ShowMemoryScreen);
            pauseScreen.ShowControlsScreen += new EventHandler<PlayerIndexEventArgs>(pauseScreen_ShowControlsScreen);
            pauseScreen.GameQuit += new EventHandler(pauseScreen_GameQuit);

            awardComponent.AwardUnlocked += new EventHandler<AwardUnlockedEventArgs>(AwardComponent_AwardUnlocked);

            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);

            gameBoard = new GameBoard(Game,DefaultLevel,DefaultScore);
            gameBoard.Difficulty = Difficulty;
            // LevelChanged swaps the background, and ShowBuyNowScreen brings up the purchase offer
            // in trial mode.
            gameBoard.LevelChanged+=new EventHandler(gameBoard_LevelChanged);
            gameBoard.ShowBuyNowScreen += new EventHandler(gameBoard_ShowBuyNowScreen);
            Components.Add(gameBoard);

            base.Initialize();
        }



        protected override void LoadContent()
        {
            int i;
            // Loads assets Screens\GameBackground1 through Screens\GameBackground30; i starts at 1
            // to match the asset numbering.
            for (i = 1; i <= 30; i++)
            {
                backgroundTextures.Add(Content.Load<Texture2D>("Screens\\GameBackground" + i));
            }

            // Next(0, 30) returns 0 to 29, so any of the 30 backgrounds can be picked.
            backgroundTexture = backgroundTextures[randomBackgroundIndex.Next(0,30)];

            // Awards load only for a signed-in controlling player and high scores load for
            // everyone, before the memory screen prepares its content.
            LoadUnlockedAwards();

            LoadHighScores();

            memoryScreen.LoadMemoryScreen();

            base.LoadContent();
        }

        protected override void UnloadContent()
        {
            memoryScreen.ContinuePressed -= new EventHandler<PlayerIndexEventArgs>(memoryScreen_ContinuePressed);
            controlsScreen.ContinuePressed -= new EventHandler<PlayerIndexEventArgs>(controlsScreen_ContinuePressed);
            pauseScreen.Canceled -= new EventHandler<PlayerIndexEventArgs>(pauseScreen_Canceled);
            pauseScreen.ShowMemoryScreen -= new EventHandler<PlayerIndexEventArgs>(pauseScreen_ShowMemoryScreen);
            pauseScreen.ShowControlsScreen -= new EventHandler<PlayerIndexEventArgs>(pauseScreen_ShowControlsScreen);
            pauseScreen.GameQuit -= new EventHandler(pauseScreen_GameQuit);

            awardComponent.AwardUnlocked -= new EventHandler<AwardUnlockedEventArgs>(AwardComponent_AwardUnlocked);

            gameBoard.LevelChanged -= new EventHandler(gameBoard_LevelChanged);
            gameBoard.ShowBuyNowScreen -= new EventHandler(gameBoard_ShowBuyNowScreen);

            buyNowScreen.GamePurchased -= new EventHandler<EventArgs>(buyNowScreen_GamePurchased);

            // The high score is saved before the awards because SaveHighScore can unlock awards,
            // so saving awards second writes those unlocks too.
            SaveHighScore();
            SaveUnlockedAwards();

            base.UnloadContent();
        }

        #endregion

        #region Draw & Update

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;

            // SpriteBlendMode.None draws the background opaque, and tinting all three channels by
            // TransitionAlpha darkens it toward black while the screen transitions.
            spriteBatch.Begin(SpriteBlendMode.None);

            spriteBatch.Draw(backgroundTexture, new Rectangle(0, 0, viewport.Width, viewport.Height),
                new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha));

            spriteBatch.End();

            // The background is drawn first so whatever base.Draw renders lands on top of it.
            base.Draw(gameTime);
        }
        

        public override void Update(GameTime gameTime)
        {
            // Losing window focus pauses the game, and PauseGame's guards keep this from pausing
            // again on every frame while the window stays inactive.
            if(!Game.IsActive)
            {
                PauseGame();
            }

            if (gameBoard != null)
            {
                // The board gets the controlling player each frame, and collisions are resolved
                // before the game-over check, so if collision handling sets IsGameOver the
                // game-over screen is added in the same Update.
                gameBoard.ControllingPlayer = ControllingPlayer;
                gameBoard.HandleCollisions(gameTime);

                if (gameBoard.IsGameOver)
                {
                    DisplayGameOverMessageBox();
                }
            }

            base.Update(gameTime);
        }
        #endregion

        #region HandleInput

        public override void HandleInput(InputState input)
        {
            // Casting the nullable ControllingPlayer throws if it is null, so this screen needs a
            // controlling player before it handles input.
            PlayerIndex playerIndex = (PlayerIndex)ControllingPlayer;

            KeyboardState keyboardState = input.CurrentKeyboardStates[(int)playerIndex];
            GamePadState gamePadState = input.CurrentGamePadStates[(int)playerIndex];

            // Pausing takes priority, so the board receives input only on frames where neither
            // pause condition holds.
            if (input.IsPauseGame(ControllingPlayer))
            {
                PauseGame();
            }
            else if (!gamePadState.IsConnected && input.GamePadWasConnected[(int)playerIndex])
            {
                // Reached when the pad was connected last frame but is not now, so pulling a
                // controller pauses the game.
                PauseGame();
            }
            else
            {
                gameBoard.HandleInput(input, ControllingPlayer);
            }
            
            base.HandleInput(input);
        }
        #endregion

        #region Event handling

        protected void buyNowScreen_GamePurchased(object sender, EventArgs e)
        {
            // Each return handler re-adds the shared pause screen before removing the overlay, so
            // the player lands back in the pause menu.
            ScreenManager.AddScreen(pauseScreen, ControllingPlayer);
            ScreenManager.RemoveScreen(buyNowScreen);
        }

        protected void controlsScreen_ContinuePressed(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(pauseScreen, ControllingPlayer);
            ScreenManager.RemoveScreen(controlsScreen);           
        }

        protected void gameBoard_LevelChanged(object sender, EventArgs e)
        {
            // Uses the same 0 to 29 range as LoadContent, so the new background can be the one
            // already showing.
            backgroundTexture = backgroundTextures[randomBackgroundIndex.Next(0, 30)];
        }

        protected void gameBoard_ShowBuyNowScreen(object sender, EventArgs e)
        {
            // Runs only in trial mode and only if the buy-now screen is not already showing;
            // Visible is set true here, so a second request is ignored.
            if (Guide.IsTrialMode && !this.buyNowScreen.Visible)
            {
                // PauseGame adds the pause screen when its guards pass, and it is removed again
                // just after the buy-now screen is added, leaving the purchase screen over the
                // game.
                PauseGame();
                buyNowScreen.Visible = true;
                ScreenManager.AddScreen(buyNowScreen, ControllingPlayer);
                ScreenManager.RemoveScreen(pauseScreen);
            }
        }

        protected void memoryScreen_ContinuePressed(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(pauseScreen, ControllingPlayer);
            ScreenManager.RemoveScreen(memoryScreen);
        }

        protected void AwardComponent_AwardUnlocked(object sender, AwardUnlockedEventArgs e)
        {
            audioManager.PlayCue("Award");
        }

        protected void pauseScreen_Canceled(object sender, PlayerIndexEventArgs e)
        {
            // Clearing IsPaused lets the board resume and also lets PauseGame fire again later.
            gameBoard.IsPaused = false;
            ScreenManager.RemoveScreen(pauseScreen);
        }

        protected void pauseScreen_ShowMemoryScreen(object sender, PlayerIndexEventArgs e)
        {
            // Builds fresh Capsule and Virus objects from only the numbers of those on the board,
            // each initialized on its own, so the memory screen gets new objects rather than the
            // board's own instances.
            List<Capsule> capsules = new List<Capsule>();
            foreach (Capsule capsule in gameBoard.Capsules)
            {
                Capsule thisCapsule = new Capsule(Game, capsule.CapsuleNumber);
                thisCapsule.Initialize();
                capsules.Add(thisCapsule);                
            }

            List<Virus> viruses = new List<Virus>();
            foreach (Virus virus in gameBoard.Viruses)
            {
                Virus thisVirus = new Virus(Game, virus.VirusNumber);
                thisVirus.Initialize();
                viruses.Add(thisVirus);
            }

            memoryScreen.UpdateCapsules(capsules);
            memoryScreen.UpdateViruses(viruses);

            memoryScreen.Visible = true;
            ScreenManager.AddScreen(memoryScreen, ControllingPlayer);
            ScreenManager.RemoveScreen(pauseScreen);
        }

        protected void pauseScreen_ShowControlsScreen(object sender, PlayerIndexEventArgs e)
        {
            controlsScreen.Visible = true;
            ScreenManager.AddScreen(controlsScreen, ControllingPlayer);
            ScreenManager.RemoveScreen(pauseScreen);
        }

        protected void pauseScreen_GameQuit(object sender, EventArgs e)
        {
            ExitScreen();
        }
        #endregion

        #region Helper methods

        private void LoadUnlockedAwards()
        {
            // Awards are stored per gamertag, so nothing loads when there is no controlling player
            // or that player is not signed in.
            if (ControllingPlayer != null)
            {
                SignedInGamer player = Gamer.SignedInGamers[(PlayerIndex)ControllingPlayer];

                if (player != null)
                {
                    awardComponent.LoadUnlockedAwards(this.storageDeviceManager.Device, player.Gamertag);
                }
            }
        }

        private void LoadHighScores()
        {
            // High scores load from the storage device whether or not anyone is signed in.
            highScoreComponent.LoadHighScores(storageDeviceManager.Device);
        }

        private void SaveUnlockedAwards()
        {
            if (ControllingPlayer != null)
            {
                SignedInGamer gamer = Gamer.SignedInGamers[(PlayerIndex)ControllingPlayer];

                if (gamer != null)
                {
                    awardComponent.SaveUnlockedAwards(this.storageDeviceManager.Device, gamer.Gamertag);
                }
            }
        }

        private void SaveHighScore()
        {
            if (ControllingPlayer != null)
            {
                SignedInGamer gamer = Gamer.SignedInGamers[(PlayerIndex)ControllingPlayer];

                if (gamer != null)
                {
                    // A session that scores zero adds no entry, saves nothing and unlocks no
                    // award.
                    if (gameBoard.Score > 0)
                    {
                        HighScore player = new HighScore(gamer.Gamertag);
                        player.Level = gameBoard.Level;
                        player.Score = gameBoard.Score;

                        // The new entry is appended and the list saved before scanning it, so the
                        // scan sees whatever order the list has after SaveHighScores.
                        highScoreComponent.HighScores.Add(player);

                        highScoreComponent.SaveHighScores(storageDeviceManager.Device);

                        for(int position = 0; position < highScoreComponent.HighScores.Count; position++)
                        {
                            HighScore thisHighScore = highScoreComponent.HighScores[position];

                            // AwardToughCookieAward needs the entry at index 0 to equal this
                            // game's gamertag, level and score, and a score of at least 50000. For
                            // example, 62000 at level 7 in first place unlocks it.
                            if((position == 0) &&
                                (player.GamerTag == thisHighScore.GamerTag) &&
                                (player.Level == thisHighScore.Level) &&
                                (player.Score == thisHighScore.Score) &&
                                (player.Score >= 50000))
                            {
                                awardComponent.UnlockAward("AwardToughCookieAward");
                            }

                            // AwardIntoTheBoardAward unlocks for a matching entry at any index.
                            // Matching is by value, so an older identical entry also counts, and
                            // UnlockAward runs once per match.
                            if ((player.GamerTag == thisHighScore.GamerTag) &&
                                (player.Level == thisHighScore.Level) &&
                                (player.Score == thisHighScore.Score))
                            {
                                awardComponent.UnlockAward("AwardIntoTheBoardAward");
                            }
                        }
                    }
                }
            }
        }

        private void PauseGame()
        {
            // Does nothing when there is no board, while the level screen shows, or when the game
            // is already paused, so repeated calls from Update or HandleInput add only one pause
            // screen.
            if ((gameBoard != null) && (!gameBoard.IsLevelScreenVisible) && (!gameBoard.IsPaused))
            {
                audioManager.PlayCue("Evil Crack 03");
                gameBoard.IsPaused = true;
                ScreenManager.AddScreen(pauseScreen, ControllingPlayer);
            }
        }

        private void DisplayGameOverMessageBox()
        {
            // The flag is never cleared in this class, so the game-over screen and its cue appear
            // at most once per game screen.
            if (!isGameOverScreenVisible)
            {
                audioManager.PlayCue("GameOver");
                ScreenManager.AddScreen(gameOverScreen, ControllingPlayer);
                isGameOverScreenVisible = true;
            }
        }


        #endregion
    }
}
