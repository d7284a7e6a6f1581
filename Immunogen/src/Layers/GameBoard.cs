using System;
using System.Collections.Generic;
using System.Linq;
using Immunogen.Actors;
using Immunogen.Resources;
using SolleRex.Animation;
using SolleRex.Audio;
using SolleRex.Component;
using SolleRex.Input;
using Immunogen.Particle;
using Immunogen.Components;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Immunogen.Screens;

namespace Immunogen.Layers
{
    /// <summary>
    /// The GameBoard class is a DrawableGameComponent and is resposible for spawning viruses, software pointer,
    /// checking collisions on the board, and drawing all relevant game board sprites
    /// </summary>
    public class GameBoard : SolleRex.Component.DrawableGameComponent
    {
        #region Constants
        /// <summary>
        /// Points per virus if this virus dies normally
        /// </summary>
        private const int PointsPerVirus = 100;
        /// <summary>
        /// The starting Y position of a virus
        /// </summary>
        private const int VirusStartYPos = -80;
        #endregion

        #region Events
        /// <summary>
        /// Fires an event when the player moves on to the next level
        /// </summary>
        public event EventHandler LevelChanged;
        /// <summary>
        /// Fires an event when the demo has expired
        /// </summary>
        public event EventHandler ShowBuyNowScreen;
        #endregion

        #region Fields
        #region Controlling Player
        /// <summary>
        /// The screen will defintitaly assign a Player Index
        /// </summary>
        private PlayerIndex? controllingPlayer;
        #endregion

        #region Private GameLogic fields
        /// <summary>
        /// Elapsed time between the last virus down
        /// </summary>
        private float elapsedGameTimeBetweenVirusSpawn = 0.0f;
        /// <summary>
        /// Current level
        /// </summary>
        private int level;
        /// <summary>
        /// Holds the speed or amount that  a virus should move each game frame
        /// relative to how far or close to we get to the next level
        /// </summary>
        private float virusSpeed;
        /// <summary>
        /// Holds player score count
        /// </summary>
        private int score;
        /// <summary>
        /// Game is over when set to true
        /// </summary>
        private bool isGameOver;
        /// <summary>
        /// Game is paused when set to true
        /// </summary>
        private bool isPaused;
        /// <summary>
        /// Current game difficulty level
        /// </summary>
        private GameDifficulty gameDifficulty;
        /// <summary>
        /// When set to true, we play the Level Screen gfx component and fade out the colors
        /// so that we are left with black and white
        /// </summary>
        private bool isLevelScreenVisible;
        /// <summary>
        /// Tracks random values that are used to pick a random Viruus
        /// </summary>
        private Random virusRandomIndex;
        /// <summary>
        /// Tracks random values that are used to pick the next background song
        /// </summary>
        private Random backgroundMusicRandomIndex;
        /// <summary>
        /// Tracks random values that are used to pick the X position of spawned viruses and the bonus capsule
        /// </summary>
        private Random virusXPositionRandom;
        /// <summary>
        /// Used to convert whatever the last known SyringeCount value was to floating score text
        /// </summary>
        private int floatingScoreCount;
        /// <summary>
        /// Only allow a heartbeat audio to play if this boolean is set to true.
        /// This is done so that we never repeat hearbeat audio cues
        /// </summary>
        private bool heartbeatAllowed;
        /// <summary>
        /// Ammount of time we display the Game Screen
        /// </summary>
        private float elapsedLevelScreenTime;
        /// <summary>
        /// Total viruses killed in the game session
        /// </summary>
        private int virusesKilledInTotal;
        /// <summary>
        /// Total viruses killed in a level
        /// </summary>
        private int virusesKilledInLevel;
        /// <summary>
        /// Viruses needed to kill in a level
        /// </summary>
        private int virusesNeededToKillInLevel;
        /// <summary>
        /// Update flags for a MemoryScreen
        /// </summary>
        private bool showMemoryScreen = false;
        /// <summary>
        /// Used to track how long the a player has been waitning for bonus
        /// </summary>
        private float elapsedBonusWaitTime;
        /// <summary>
        /// Once we have lost a syringe during the game, this boolean is set to true.
        /// </summary>
        private bool lostASyringe;
        /// <summary>
        /// Flag to help indicate whether or not a bonus appeared in the current round
        /// </summary>
        private bool bonusAppearedThisRound;
        /// <summary>
        /// Pool of viruses for the current level
        /// </summary>
        private List<Virus> viruses;
        /// <summary>
        /// Capsules for the current level
        /// </summary>
        private List<Capsule> capsules;
        /// <summary>
        /// Viruses currently falling on the game board
        /// </summary>
        private List<Virus> activeViruses;
        #endregion

        #region Private manager and component fields
        /// <summary>
        /// AudioManager handles audio
        /// </summary>
        private AudioManager audioManager;
        /// <summary>
        /// ImmunogenAwardComponent handles unlocking game award
        /// </summary>
        private ImmunogenAwardComponent awardComponent;
        /// <summary>
        /// Memory screen that shows the capsule and virus assignments before a level starts
        /// </summary>
        private MemoryScreen memoryScreen;
        #endregion

        #region Private drawing fields
        /// <summary>
        /// Gameboard boundary that the pointer cannot go passed
        /// </summary>
        private Rectangle pointerGameBoundary;
        /// <summary>
        /// Gameboard boundary that the capsules cannot go passed
        /// </summary>
        private Rectangle capsuleGameBoundary;
        /// <summary>
        /// Gameboard boundary that the Viruses cannot go passed
        /// </summary>
        private Rectangle virusGameBoundary;
        /// <summary>
        /// Small Game font. Used to draw floating score
        /// </summary>
        private SpriteFont smallGameFont;
        /// <summary>
        /// Font used to draw text on GameBoard
        /// </summary>
        private SpriteFont gameFont;
        /// <summary>
        /// Background image for gameboard
        /// </summary>
        private Texture2D gameboardTexture;
        /// <summary>
        /// The level component is for labeling the level
        /// </summary>
        private TextComponent levelLabel;
        /// <summary>
        /// Displays the current level the player is in
        /// </summary>
        private TextComponent levelScreenText;
        /// <summary>
        /// Displays the current level the player is in
        /// </summary>
        private TextComponent levelText;
        /// <summary>
        /// Life gauge label
        /// </summary>
        private TextComponent lifeGaugeLabel; 
        /// <summary>
        /// Life gauge for the player. This is centered where the letters RX should be.
        /// </summary>
        private LifeGauge lifeGauge;
        /// <summary>
        /// Score label
        /// </summary>
        private TextComponent scoreLabel; 
        /// <summary>
        /// Text component for score. Displays the player's score
        /// </summary>
        private TextComponent scoreText;
        /// <summary>
        /// When a virus is killed, display the floating score above the killed virus
        /// </summary>
        private TextComponent floatingScoreText;
        /// <summary>
        /// Animated sprite for a syringe bonus
        /// </summary>
        private AnimatedSprite bonus;
        /// <summary>
        /// Sprite sheet for the animated sprite
        /// </summary>
        private Texture2D bonusTexture;
        /// <summary>
        /// Pointer used for a player to select viruses and knock them down
        /// </summary>
        private Pointer pointer;
        /// <summary>
        /// Capsule bonus for extra life
        /// </summary>
        private Capsule bonusCapsule;
        /// <summary>
        /// Blood system for particle effects in the backgound
        /// </summary>
        private BackgroundBloodParticleSystem redBloodSystem;
        #endregion

        #region Background Music and Heartbeat sound
        /// <summary>
        /// Holds the music cue for looking up current background music instance
        /// </summary>
        private Cue backgroundMusicCue;
        /// <summary>
        /// Cue for heartbeat sound. This sound is played when a player has about 10 seconds of game time
        /// left before losing all their syringes.
        /// </summary>
        private Cue heartbeatCue;
        /// <summary>
        /// A list of background audio cue names. The cues are played in a random succession to prevent
        /// the same cue from being played twice in a row
        /// </summary>
        private List<string> backgroundCueNames;
        #endregion
        #endregion

        #region Properties
        /// <summary>
        /// Sets and gets controlling player
        /// </summary>
        public PlayerIndex? ControllingPlayer
        {
            get { return controllingPlayer; }
            set { controllingPlayer = value; }
        }

        /// <summary>
        /// Sets and gets level
        /// </summary>
        public int Level
        {
            get { return level; }
            set { level = value; }
        }

        /// <summary>
        /// Sets and gets score
        /// </summary>
        public int Score
        {
            get { return score; }
            set { score = value; }
        }
        /// <summary>
        /// Sets and gets difficulty
        /// </summary>
        public GameDifficulty Difficulty
        {
            get { return gameDifficulty; }
            set { gameDifficulty = value; }
        }
        /// <summary>
        /// Gets the game play content
        /// </summary>
        public ContentManager Content
        {
            get { return Game.Content; }
        }
        /// <summary>
        /// Gets the viruses
        /// </summary>
        public List<Virus> Viruses
        {
            get { return viruses; }
        }
        /// <summary>
        /// Holds the list of capsule component objects
        /// </summary>
        public List<Capsule> Capsules
        {
            get { return capsules; }
        }
        /// <summary>
        /// Gets a boolean value that represents whether the level screen 
        /// is visible or active
        /// </summary>
        public bool IsLevelScreenVisible
        {
            get { return isLevelScreenVisible; }
            private set { isLevelScreenVisible = value; }
        }
        /// <summary>
        /// Sets and gets IsGameOver boolean
        /// </summary>
        public bool IsGameOver
        {
            get { return isGameOver; }
            private set { isGameOver = value; }
        }
        /// <summary>
        /// To pause the game, we need to stop the heartbeat and background audio.
        /// Set IsPaused to true, and pause all audio cues.
        /// After the user has unpaused the game, we check to see if music was playing
        /// when the user paused the game and start playing the corresponding background song.
        /// </summary>
        public bool IsPaused
        {
            get { return isPaused; }
            set
            {
                isPaused = value;

                // If true, pause all audio
                if (value)
                {
                    // if background music is playing, pause it
                    if (backgroundMusicCue != null && backgroundMusicCue.IsPlaying)
                    {
                        backgroundMusicCue.Pause();
                    }

                    // if heartbeat is playing, pause it
                    if (heartbeatCue != null && heartbeatCue.IsPlaying)
                    {
                        heartbeatCue.Pause();
                    }
                }
                else
                {
                    #region if false, resume playing audio cues
                    // Music that was paused by this setter resumes. A cue that was stopped, or
                    // that finished while paused, is replaced by a new random song instead,
                    // unless the heartbeat that stopped it resumes.
                    if (backgroundMusicCue != null)
                    {
                        if (backgroundMusicCue.IsPaused)
                        {
                            backgroundMusicCue.Resume();
                        }
                        else if (heartbeatCue == null || !heartbeatCue.IsPaused)
                        {
                            PlayNextBackgroundMusic();
                        }
                    }

                    if (heartbeatCue != null && heartbeatCue.IsPaused)
                    {
                        heartbeatCue.Resume();
                    } 
                    #endregion
                }
            }
        } 
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor for GameBoard class
        /// </summary>
        /// <param name="game">Current game instance</param>
        /// <param name="level">Current level</param>
        /// <param name="score">Player current score</param>
        public GameBoard(Game game, int level, int score)
            : base(game)
        {
            #region Initialize fields
            // Gameplay
            this.Level = level;
            this.Score = score;
            this.IsGameOver = false;
            // This runs before audioManager is set in Initialize. It works only because
            // backgroundMusicCue is still null here, so the setter skips every audio call.
            this.IsPaused = false;

            viruses = new List<Virus>();
            capsules = new List<Capsule>();
            activeViruses = new List<Virus>();
            virusSpeed = 1f;
            #endregion

            // This should always be rendered behind gameboard components
            // See LoadContent and Draw methods for more information
            redBloodSystem = new BackgroundBloodParticleSystem(game);
        }
        #endregion

        #region Initialization

        /// <summary>
        /// Initializes DrawableGameComponent objects used in the GameBoard class
        /// </summary>
        public override void Initialize()
        {
            audioManager = (AudioManager)Game.Services.GetService(typeof(AudioManager));
            awardComponent = (ImmunogenAwardComponent)Game.Services.GetService(typeof(ImmunogenAwardComponent));
            heartbeatCue = audioManager.GetCue("HeartbeatSlow");
            virusesKilledInTotal = 0;
            virusesKilledInLevel = 0;
            virusesNeededToKillInLevel = 0;

            #region Background Song Cues
            // Initialize list of background song cue names and indexes
            backgroundCueNames = new List<string>();
            backgroundCueNames.Add("Adrenaline");
            backgroundCueNames.Add("Ambush");
            backgroundCueNames.Add("Chase");
            backgroundCueNames.Add("DoubleCross");
            backgroundCueNames.Add("Forensics");
            backgroundCueNames.Add("Heist");
            backgroundCueNames.Add("Stripclub");
            backgroundCueNames.Add("JF - Calm and Blue");
            backgroundCueNames.Add("JF - Untitled");
            backgroundCueNames.Add("JF 2007");
            // Seeded from the current second, so the result repeats within the same second. The
            // song and virus generators get the same seed, so their sequences start from the
            // same values.
            backgroundMusicRandomIndex = new Random(DateTime.Now.Second);
            #endregion

            virusRandomIndex = new Random(DateTime.Now.Second);
            heartbeatAllowed = true;
            lostASyringe = false;

            // Get the first song
            PlayNextBackgroundMusic();

            // initialize game boundariy that the pointer cannot go passed
            pointerGameBoundary = new Rectangle(60, 30, 1130, 620);

            // initialize game boundariy that the capsules cannot go passed
            capsuleGameBoundary = new Rectangle(70, 40, 1120, 650);

            // initialize game boundariy that the viruses cannot go passed
            virusGameBoundary = new Rectangle(60, 0, 1130, 720);

            gameFont = Content.Load<SpriteFont>("Fonts\\Game");
            // Small game font is used to display floating score
            smallGameFont = Content.Load<SpriteFont>("Fonts\\GameSmall");

            #region Set up all the game level components

            // Level Label
            levelLabel = new TextComponent(Game, gameFont, Strings.LifeGaugeLevelText);
            levelLabel.Initialize();

            // Current level number
            levelText = new TextComponent(Game, gameFont, Level.ToString());
            levelText.Initialize();

            // Level screen game component
            levelScreenText = new TextComponent(Game, gameFont, Strings.LevelScreenText);
            levelScreenText.Initialize();

            // Score label
            scoreLabel = new TextComponent(Game, gameFont, Strings.LifeGaugeScoreText);
            scoreLabel.Initialize();

            // Score text always starts as 0 unless it's passed in as the second constructor
            // parameter
            scoreText = new TextComponent(Game, gameFont, Score.ToString());
            scoreText.Initialize();

            #region Use score component to display floating score
            // Floating score text component - set it to default score
            floatingScoreText = new TextComponent(Game, smallGameFont, string.Empty);
            floatingScoreText.Visible = false;
            floatingScoreCount = 0;
            floatingScoreText.Initialize();
            #endregion

            // Life gauge label
            lifeGaugeLabel = new TextComponent(Game, gameFont, Strings.LifeGaugeRxText);
            lifeGaugeLabel.Initialize();

            // Life gauge syringes
            lifeGauge = new LifeGauge(Game);
            lifeGauge.Initialize();

            // Bonus capsule
            bonusCapsule = new Capsule(Game, 13);
            bonusCapsule.Visible = false;
            bonusCapsule.Initialize();
            bonusAppearedThisRound = false;

            // Pointer
            pointer = new Pointer(Game);
            pointer.Initialize();

            // Pointer appears in lower right, when the level screen has
            // passed, pointer will appear here before making its way to
            // the center
            Vector2 viewPort = new Vector2(850.0f, 700.0f);
            // This is half of (850, 700) minus the pointer size. For a 50 by 50 pointer, it lands
            // at (400, 325).
            Vector2 pointerLength = new Vector2(pointer.Width, pointer.Height);
            Vector2 pointerPosition = (viewPort - pointerLength) / 2;
            pointer.Position = pointerPosition;
            #endregion

            #region Resolve game difficulty and set virus game values
            // When player is in first difficulty, the game speed on the virus is 
            // whatever virusSpeed has been defined as in constructor.
            // Second difficulty + 1 and third difficulty + 2
            virusSpeed += (int)Difficulty;
            #endregion

            // virus randomization
            virusXPositionRandom = new Random();

            // The player needs the memory screen to set up their game board
            memoryScreen = new MemoryScreen(Game);
            memoryScreen.Initialize();

            // Initialize game item lists
            InitializeCapsules();

            // Initialize game item lists
            InitializeViruses();

            #region Initialize and manage background blood particle system
            // The particle area matches the virus boundary, so the blood cells fill the same
            // region that viruses fall through.
            redBloodSystem.TopLeft = new Vector2(virusGameBoundary.Left, virusGameBoundary.Top);
            redBloodSystem.BottomRight = new Vector2(virusGameBoundary.Right, virusGameBoundary.Bottom);
            // Initialize red blood particle system
            redBloodSystem.Initialize();
            #endregion

            #region Bonus animated sprite
            bonusTexture = Content.Load<Texture2D>("Graphics\\Bonus");

            bonus = new AnimatedSprite(Game, bonusTexture);
            bonus.FrameCount = 18;
            bonus.Loop = false;
            bonus.Visible = false;
            bonus.TimePerFrame = 0.05f;
            bonus.Initialize();
            bonus.Stop();
            #endregion
            IsLevelScreenVisible = true;

            base.Initialize();
        }

        /// <summary>
        /// Initializes capsules to match number of viruses that will spawn for a level
        /// </summary>
        private void InitializeCapsules()
        {
            capsules.Clear();
            int capsCount = 4;

            // The level bands are exclusive, so at most one of these adds. Level 1 to 4 gives 4
            // capsules, level 12 gives 6, and level 40 or above gives 12. InitializeViruses
            // repeats this table, and the two must stay equal.
            if (Level >= 5 && Level < 10)
                capsCount += 1;
            if (Level >= 10 && Level < 15)
                capsCount += 2;
            if (Level >= 15 && Level < 20)
                capsCount += 3;
            if (Level >= 20 && Level < 25)
                capsCount += 4;
            if (Level >= 25 && Level < 30)
                capsCount += 5;
            if (Level >= 30 && Level < 35)
                capsCount += 6;
            if (Level >= 35 && Level < 40)
                capsCount += 7;
            if (Level >= 40)
                capsCount += 8;

            for (int i = 1; i <= capsCount; i++)
            {
                Capsule capsule = new Capsule(Game, i);
                capsule.Initialize();
                capsules.Add(capsule);
            }

            // Shuffles the capsules into random order on each call, so the slot a capsule number
            // lands in changes every level. The memory screen copies below are built after the
            // shuffle, so they show the same order as the board.
            capsules = capsules.OrderBy(capsule => Guid.NewGuid()).ToList();

            // Populate list that contains capsule objects for memory screen
            // The memory screen portion of the game displays the start board
            // to a user before they begin playing
            List<Capsule> memoryCapsules = new List<Capsule>();

            foreach (Capsule capsule in capsules)
            {
                Capsule memCapsule = new Capsule(Game, capsule.CapsuleNumber);
                memCapsule.Initialize();
                memoryCapsules.Add(memCapsule);
            }

            // Update memory screen with the new memory capsules
            memoryScreen.UpdateCapsules(memoryCapsules);
        }

        /// <summary>
        /// Initializes viruses based on number of capsules that are present
        /// </summary>
        private void InitializeViruses()
        {
            viruses.Clear();
            activeViruses.Clear();
            int virusCount = 4;

            // This must stay identical to the capsule table in InitializeCapsules. The pairing
            // loop below indexes viruses by capsules.Count, so fewer viruses than capsules would
            // throw.
            if (Level >= 5 && Level < 10)
                virusCount += 1;
            if (Level >= 10 && Level < 15)
                virusCount += 2;
            if (Level >= 15 && Level < 20)
                virusCount += 3;
            if (Level >= 20 && Level < 25)
                virusCount += 4;
            if (Level >= 25 && Level < 30)
                virusCount += 5;
            if (Level >= 30 && Level < 35)
                virusCount += 6;
            if (Level >= 35 && Level < 40)
                virusCount += 7;
            if (Level >= 40)
                virusCount += 8;

            // Initialize all the viruses
            for (int i = 1; i <= virusCount; i++)
            {
                Virus virus = new Virus(Game, i);
                virus.Initialize();
                virus.Visible = false;
                viruses.Add(virus);
            }

            // Shuffles the pool so the pairing loop below joins random virus numbers to capsule
            // numbers. Both counts come from the same level table, so viruses.Count equals
            // capsules.Count and viruses[i] never runs past the end.
            viruses = viruses.OrderBy(virus => Guid.NewGuid()).ToList();

            // For 1 to number of viruses, assign capsule numbers to virues
            for (int i = 0; i < capsules.Count; i++)
            {
                Virus virus = viruses[i];
                Capsule capsule = capsules[i];
                virus.CapsuleNumber = capsule.CapsuleNumber;
            }

            List<Virus> memoryViruses = new List<Virus>();

            foreach (Virus virus in viruses)
            {
                Virus memVirus = new Virus(Game, virus.VirusNumber);
                memVirus.CapsuleNumber = virus.CapsuleNumber;
                memVirus.Initialize();
                memoryViruses.Add(memVirus);
            }

            // Update memory screen with virus objects for player to check
            // capsule and virus relationship assigments
            memoryScreen.UpdateViruses(memoryViruses);

            virusesKilledInLevel = 0;
            // Worked example: Normal difficulty with enum value 1 at level 3 gives (1 + 1) * 10 +
            // 2 = 22 kills needed. Each level adds one kill, and the result is capped at 100
            // below.
            virusesNeededToKillInLevel = ((int)Difficulty + 1) * 10 + (Level - 1);
            // Max amount of viruses a player needs to kill is 100
            if (virusesNeededToKillInLevel >= 100)
            {
                virusesNeededToKillInLevel = 100;
            }
        }
        #endregion

        #region Content Management
        /// <summary>
        /// Loads graphics, audio, and DrawableComponent game components
        /// </summary>
        protected override void LoadContent()
        {
            gameboardTexture = Content.Load<Texture2D>("Screens\\GameBoard");
            // See Draw() and comments for more information
            redBloodSystem.LoadDrawableComponentContent();

            memoryScreen.LoadMemoryScreen();

            base.LoadContent();
        }

        /// <summary>
        /// Unload the game board
        /// </summary>
        protected override void UnloadContent()
        {
            UnloadComponent(redBloodSystem);

            // The pool viruses and the spawned active copies are separate instances, so both lists
            // are unloaded.
            foreach (Virus virus in viruses)
            {
                UnloadComponent(virus);
            }
            foreach (Virus virus in activeViruses)
            {
                UnloadComponent(virus);
            }
            foreach (Capsule capsule in capsules)
            {
                UnloadComponent(capsule);
            }
            UnloadComponent(pointer);
            UnloadComponent(lifeGauge);

            base.UnloadContent();
        }

        /// <summary>
        /// Helper method for removing drawable components that use Load content
        /// </summary>
        /// <param name="component">The component to unload the content for</param>
        private void UnloadComponent(GameComponent component)
        {
            if (component != null)
            {
                // This calls the component's non-public UnloadContent method through reflection.
                // GetMethod returns null if the type has no such instance method, and calling
                // Invoke on null would throw.
                component.GetType().GetMethod(
                    "UnloadContent",
                    System.Reflection.BindingFlags.NonPublic |
                    System.Reflection.BindingFlags.Instance).Invoke(component, null);
            }
        }
        #endregion

        #region Update and Draw
        /// <summary>
        /// Updates DrawableGameComponents responsible for drawing the Viruses
        /// and GameBoard components
        /// </summary>
        /// <param name="gameTime"></param>
        public override void Update(GameTime gameTime)
        {
            #region Update level, score, life gauge, and gameboard pointer
            levelLabel.TransitionAlpha = TransitionAlpha;
            levelLabel.Update(gameTime);
            levelText.TransitionAlpha = TransitionAlpha;
            levelText.Update(gameTime);
            scoreLabel.TransitionAlpha = TransitionAlpha;
            scoreLabel.Update(gameTime);
            scoreText.TransitionAlpha = TransitionAlpha;
            scoreText.Update(gameTime);
            floatingScoreText.TransitionAlpha = TransitionAlpha;
            floatingScoreText.Update(gameTime);
            lifeGaugeLabel.TransitionAlpha = TransitionAlpha;
            lifeGaugeLabel.Update(gameTime);
            lifeGauge.TransitionAlpha = TransitionAlpha;
            lifeGauge.Update(gameTime);
            pointer.TransitionAlpha = TransitionAlpha;
            pointer.Update(gameTime);
            bonus.TransitionAlpha = TransitionAlpha;
            bonus.Update(gameTime);
            memoryScreen.Update(gameTime);
            redBloodSystem.TransitionAlpha = TransitionAlpha;
            bonusCapsule.TransitionAlpha = TransitionAlpha;
            bonusCapsule.Update(gameTime);
            #endregion

            // If game is not over, continue spawning Viruses, this method creates new
            // Virus instances frome existing ones in the list of viruses and adds them
            // to the active viruses list and removes inactive viruses from this list
            if (IsGameOver == false && IsPaused == false)
            {
                #region Spawn viruses after everything is loaded
                if (this.IsLevelScreenVisible == false)
                {
                    SpawnViruses(gameTime);

                    #region Display Bonus Randomly
                    if (!bonusAppearedThisRound && !bonusCapsule.Visible)
                    {
                        elapsedBonusWaitTime += (float)gameTime.ElapsedGameTime.TotalSeconds;
                        // Virus defeat bonus will only appear if player has fewer than 3 syringes
                        // and if player is on an even number level and after 20 seconds has passed
                        if (elapsedBonusWaitTime >= 20.0f && lifeGauge.SyringeCount < 3 && Level >= 2 && Level % 2 == 0)
                        {
                            bonusCapsule.Visible = true;
                            // position it close to the center and near the top
                            bonusCapsule.Position = new Vector2(virusXPositionRandom.Next(200, 400), bonusCapsule.Height * -1);
                            audioManager.PlayCue("VirusBonusAppears");
                            bonusAppearedThisRound = true;
                        }
                    }
                    #endregion
                }
                #endregion
                #region Update active viruses
                foreach (Virus virus in activeViruses)
                {
                    virus.TransitionAlpha = TransitionAlpha;
                    virus.Update(gameTime);
                }
                #endregion
                #region Update capsules
                foreach (Capsule capsule in capsules)
                {
                    capsule.TransitionAlpha = TransitionAlpha;
                    capsule.Update(gameTime);
                }
                #endregion
                redBloodSystem.Update(gameTime);
            }

            #region Check viruses defeated and display next level screen
            // Check if enough viruses have been killed to move to the next level
            if (virusesKilledInLevel == virusesNeededToKillInLevel)
            {
                #region Show next version or buy screen if application is in trial mode
                // In trial mode the level never advances, so the kill count stays equal to the
                // target. The event is raised again on every Update until the screen is torn down.
                if (Guide.IsTrialMode)
                {
                    // Raise an event to notify AnimationScreen that 
                    // the play has come to the end of their demo
                    // and should be taken back to the main menu
                    if (ShowBuyNowScreen != null)
                    {
                        ShowBuyNowScreen(this, new EventArgs());
                    }
                }
                else
                {
                #endregion
                    #region Advance Level
                    // Reset values for new game board
                    elapsedBonusWaitTime = 0.0f;
                    bonusAppearedThisRound = false;
                    Level += 1;

                    // Unlock one final award if the player has made it this far
                    if (Level == 45)
                        awardComponent.UnlockAward("AwardTheHorizonAward");

                    // Stop heartbeat
                    StopHeartbeat();

                    // Play next background song
                    PlayNextBackgroundMusic();

                    // Reinitialize capsules and viruses
                    InitializeCapsules();
                    InitializeViruses();

                    // Show next level screen
                    IsLevelScreenVisible = true;

                    // Remove floating score if visible
                    floatingScoreCount = 0;
                    floatingScoreText.Visible = false;
                    bonusCapsule.Visible = false;
                    bonus.Stop();
                    bonus.Visible = false;

                    // Send to GameScreen that the player has defeated
                    // all viruses in a level
                    if (LevelChanged != null)
                    {
                        LevelChanged(this, new EventArgs());
                    }
                    #endregion
                }
            }
            #endregion

            // Let base class update anything else it needs
            base.Update(gameTime);
        }

        /// <summary>
        /// Draws DrawableGameComponents responsible for drawing the Viruses
        /// and GameBoard components
        /// </summary>
        /// <param name="gameTime">GameTime instance</param>
        public override void Draw(GameTime gameTime)
        {
            if (Enabled && Visible)
            {
                #region Show next level screen
                if (IsLevelScreenVisible)
                {
                    DrawBloodCells(gameTime);

                    DrawGameBoard();
                    DrawScoreLevelAndLifeGauge(gameTime);

                    if (!IsGameOver && !IsPaused)
                        DrawLevelScreen(gameTime);
                }
                else
                #endregion
                #region Draw Gameboard
                {
                    #region Draw Game Board
                    // Draw particle blood cells as the backgorund for gameboard
                    // then draw gameboard, then pointer, different viruses,
                    // score fires, and level components - only if the levelscreen
                    // is not visible
                    // Draw background particle blood system
                    DrawBloodCells(gameTime);

                    if (!IsGameOver && !IsPaused)
                    {
                        // Draw floating score
                        DrawFloatingScore(gameTime);
                        // Draw animated bonus
                        DrawBonus(gameTime);
                        // Draw viruses in activeViruses list
                        DrawViruses(gameTime);
                        // Draw capsules
                        DrawCapsules(gameTime);
                        // Draw pointer
                        DrawPointer(gameTime);
                    }

                    // The game board appears last so that the game board artwork is overlayed
                    // over all of the DrawableGameComponent objects above
                    DrawGameBoard();
                    #endregion
                    DrawScoreLevelAndLifeGauge(gameTime);
                }
                #endregion
            }
            base.Draw(gameTime);
        }

        /// <summary>
        /// If floatingScoreText is visible, this method animated the floating
        /// score text until a certain number of cycles has passed by
        /// </summary>
        /// <param name="gameTime"></param>
        private void DrawFloatingScore(GameTime gameTime)
        {
            // The floating score rises 1 pixel per drawn frame for 50 frames, and then hides
            // itself.
            if (floatingScoreText.Visible && floatingScoreCount < 50)
            {
                floatingScoreText.Position = new Vector2(floatingScoreText.Position.X, floatingScoreText.Position.Y - 1);
                floatingScoreText.Draw(gameTime);
                // Increase number of animations
                floatingScoreCount++;
            }
            else
            {
                // Reset all values if counter has passed
                floatingScoreText.Visible = false;
                floatingScoreCount = 0;
            }
        }
        /// <summary>
        /// Draw Bonus system animated sprite
        /// </summary>
        /// <param name="gameTime"></param>
        private void DrawBonus(GameTime gameTime)
        {
            if (bonus.Visible && bonus.State == AnimationState.Playing)
            {
                bonus.Draw(gameTime);
            }
            else
            {
                bonus.Stop();
                bonus.Visible = false;
            }
        }
        /// <summary>
        /// Uses the background blood system to drawn blood cells.
        /// Note that the blood cell system must be drawn first so that the
        /// game board is drawn on top
        /// </summary>
        /// <param name="gameTime">GameTime instance</param>
        private void DrawBloodCells(GameTime gameTime)
        {
            redBloodSystem.Draw(gameTime);
        }

        /// <summary>
        /// Draws the selection board that Viruses are drawn on
        /// </summary>
        private void DrawGameBoard()
        {
            //draw the game object textures
            SpriteBatch.Begin(SpriteBlendMode.AlphaBlend);
            SpriteBatch.Draw(gameboardTexture, Vector2.Zero, 
                new Color(Color.White, TransitionAlpha));
            SpriteBatch.End();
        }
        /// <summary>
        /// Draws the Level Screen
        /// </summary>
        /// <param name="gameTime">GameTime object</param>
        private void DrawLevelScreen(GameTime gameTime)
        {
            // Level screen sequence: for 2 seconds the level number is shown. Then the memory
            // screen stays up until HandleInput clears showMemoryScreen. Then "ready" is shown
            // until the timer reaches 4 seconds, and finally the board is returned to play.
            if (elapsedLevelScreenTime < 2)
            {
                // Add current elsapsed level screen time (always gets reset after
                // showing the level screen first time.
                elapsedLevelScreenTime += (float)gameTime.ElapsedGameTime.TotalSeconds;

                // Fade backbuffer - set color saturation or transparency
                ScreenManager.FadeBackBufferToBlack(
                    TransitionAlpha * 2 / 3);

                levelScreenText.Text = string.Format(Strings.LevelScreenText,
                    Level.ToString());

                Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
                Vector2 viewportSize = new Vector2(
                    viewport.Width, 
                    viewport.Height);
                Vector2 text = gameFont.MeasureString(levelScreenText.Text);
                Vector2 textPosition = (viewportSize - text) / 2;

                // Set text component position to determined position and draw
                levelScreenText.Position = textPosition;
                levelScreenText.Draw(gameTime);

                // Set bool to visible
                showMemoryScreen = true;
            }
            else if (showMemoryScreen == true)
            {
                // Pass this component on to the memory screen layer so that the 
                // player has ample time to see the sceen
                memoryScreen.Visible = true;

                // Fade backbuffer - set color saturation or transparency
                ScreenManager.FadeBackBufferToBlack(
                    TransitionAlpha * 2 / 3);

                // Draw memory screen and every thing that is in it
                memoryScreen.Draw(gameTime);
            }
            else if (elapsedLevelScreenTime >= 2 && elapsedLevelScreenTime < 4)
            {
                elapsedLevelScreenTime += (float)gameTime.ElapsedGameTime.TotalSeconds;

                // Fade backbuffer - set color saturation or transparency
                ScreenManager.FadeBackBufferToBlack(
                    TransitionAlpha * 2 / 3);

                levelScreenText.Text = Strings.GameBoardReadyText;

                Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
                Vector2 viewportSize = new Vector2(
                    viewport.Width,
                    viewport.Height);
                Vector2 text = gameFont.MeasureString(levelScreenText.Text);
                Vector2 textPosition = (viewportSize - text) / 2;

                // Clear active viruses
                activeViruses.Clear();

                // Set text component position to determined position and draw
                levelScreenText.Position = textPosition;
                levelScreenText.Draw(gameTime);
                memoryScreen.Visible = false;
            }
            else
            {
                // The timer is reset here, so the next level screen starts its 2-second count from
                // zero.
                elapsedLevelScreenTime = 0.0f;
                IsLevelScreenVisible = false;
                memoryScreen.Visible = false;
            }
        }

        /// <summary>
        /// Draws the score, level, and life gauge components on the right of the game board
        /// </summary>
        /// <param name="gameTime">GameTime object</param>
        private void DrawScoreLevelAndLifeGauge(GameTime gameTime)
        {
            #region Positions for level and life gauge labels
            levelLabel.Position = new Vector2(900.0f, 490.0f);
            levelLabel.Draw(gameTime);
            levelText.Position = new Vector2(
                levelLabel.Position.X + levelLabel.Length.X + 10.0f,
                levelLabel.Position.Y);
            levelText.Text = Level.ToString();
            levelText.Draw(gameTime);

            scoreLabel.Position = new Vector2(levelLabel.Position.X, levelLabel.Position.Y + 50);
            scoreLabel.Draw(gameTime);
            scoreText.Position = new Vector2(
                levelLabel.Position.X + scoreLabel.Length.X + 10.0f,
                levelLabel.Position.Y + 50);
            scoreText.Text = Score.ToString();
            scoreText.Draw(gameTime);

            lifeGaugeLabel.Position = new Vector2(levelLabel.Position.X, levelLabel.Position.Y + 100);
            lifeGaugeLabel.Draw(gameTime);
            lifeGauge.Position = new Vector2(lifeGaugeLabel.Position.X + lifeGaugeLabel.Length.X,
                lifeGaugeLabel.Position.Y);
            lifeGauge.Draw(gameTime);
            #endregion
        }

        /// <summary>
        /// Draws viruses in activeViruses list
        /// </summary>
        /// <param name="gameTime">GameTime object</param>
        private void DrawViruses(GameTime gameTime)
        {
            for (int i = 0; i < activeViruses.Count; i++)
            {
                Virus virus = activeViruses[i];

                // Sine will help virus wobble left and right a bit
                float sinNum = (float)Math.Sin(gameTime.TotalGameTime.TotalSeconds + i) * 2;

                // Get wobble position for virus
                float virusWobblePosition = MathHelper.Clamp(
                        virus.Position.X + sinNum,
                        30,
                        660);

                if (virus.Visible)
                {
                    // Add speed to virus position so it falls
                    var yPos = virus.Position.Y + (virusSpeed / 2);

                    virus.Position = new Vector2(virusWobblePosition, yPos);
                    virus.Draw(gameTime);
                }
                else
                {
                    // Since the viruses are pooled and initial Visible state
                    // is set to false, reset to the start position when visible is false
                    virus.Position = new Vector2(virusWobblePosition, VirusStartYPos);
                }
            }
        }

        /// <summary>
        /// Draws capsules <seealso cref="Capsule"/>
        /// </summary>
        /// <param name="gameTime">GameTime object</param>
        private void DrawCapsules(GameTime gameTime)
        {

            /**
             * Draw capsule bonus
             */
            if (bonusCapsule.Visible)
            {
                // Sine will help virus wobble left and right a bit
                float sinNum = (float)Math.Sin(gameTime.TotalGameTime.TotalSeconds) * 2;

                // Get wobble position for virus
                float virusWobblePosition = MathHelper.Clamp(
                        bonusCapsule.Position.X + sinNum,
                        30,
                        660);

                // Add speed to virus position so it falls
                var yPos = bonusCapsule.Position.Y + virusSpeed;

                bonusCapsule.Position = new Vector2(virusWobblePosition, yPos);
                bonusCapsule.Draw(gameTime);
            }

            // These are static values for drawing the capsules
            float xPos = 920.0f;
            float yPos2 = 5.0f;
            float xPadding = 50.0f;
            float yPadding = 30.0f;

            // The bottom most capsule
            Capsule bottomCapsule = capsules[capsules.Count - 1];

            // With fewer capsules, the two-column grid starts lower. Counts of 4 to 5 drop it by
            // three capsule heights, 6 to 7 by two, and 8 to 10 by one.
            if (capsules.Count < 11)
            {
                if (capsules.Count >= 8)
                    yPos2 += bottomCapsule.Height;
                else if (capsules.Count >= 6)
                    yPos2 += bottomCapsule.Height * 2;
                else if (capsules.Count >= 4)
                    yPos2 += bottomCapsule.Height * 3;
            }
            Vector2 cpos = new Vector2(xPos, yPos2);

            // Put the capsules in place
            for (int i = 1; i <= capsules.Count; i++)
            {
                Capsule capsule = capsules[i - 1];
                // Odd positions start a new row in the left column. Even positions go to the right
                // column on the same row.
                if (i % 2 == 0)
                {
                    cpos.X = xPos + capsule.Width + xPadding;
                }
                else
                {
                    cpos.X = xPos;
                    cpos.Y = cpos.Y + capsule.Height + yPadding;
                }

                // Dont draw selected capsule in this layer - it should be the last thing drawn
                if (!capsule.Selected)
                {
                    // Set capsule position and draw
                    capsule.Position = cpos;
                    capsule.Draw(gameTime);
                }
            }

            // Selected capsules are drawn in a second pass so they appear over the capsules still
            // sitting in the grid.
            foreach (Capsule capsule in capsules)
            {
                // Draw the capsule but dont draw capsule if it has some to a boundary already
                if (capsule.Selected)
                {
                    Vector2 position = capsule.Position;

                    if (capsule.Position.X <= capsuleGameBoundary.X)
                        position.X = capsuleGameBoundary.X;
                    if (capsule.Position.Y <= capsuleGameBoundary.Y)
                        position.Y = capsuleGameBoundary.Y;
                    // The limits are compared with Width and Height, not Right and Bottom. So the
                    // clamp caps X at 1120 and Y at 650, not at the boundary's edges.
                    if (capsule.Position.X >= capsuleGameBoundary.Width)
                        position.X = capsuleGameBoundary.Width;
                    if (capsule.Position.Y >= capsuleGameBoundary.Height)
                        position.Y = capsuleGameBoundary.Height;

                    capsule.Position = position;
                    capsule.Draw(gameTime);
                }
            }
        }

        /// <summary>
        /// Draws the mouse pointer cursor <seealso cref="Pointer"/>
        /// </summary>
        /// <param name="gameTime">GameTime object</param>
        private void DrawPointer(GameTime gameTime)
        {
            // Keep the pointer inside the game board boundary
            Vector2 position = pointer.Position;

            if (pointer.Position.X <= pointerGameBoundary.X)
                position.X = pointerGameBoundary.X;
            if (pointer.Position.Y <= pointerGameBoundary.Y)
                position.Y = pointerGameBoundary.Y;
            // As with the capsule clamp, X is capped at 1130 and Y at 620, which are the Width and
            // Height values, not the rectangle's right and bottom edges.
            if (pointer.Position.X >= pointerGameBoundary.Width)
                position.X = pointerGameBoundary.Width;
            if (pointer.Position.Y >= pointerGameBoundary.Height)
                position.Y = pointerGameBoundary.Height;

            pointer.Position = position;
            pointer.Draw(gameTime);
        }
        #endregion

        #region Handle Input
        /// <summary>
        /// When the game bord is being displayed to the player this method
        /// handles IO events
        /// </summary>
        /// <param name="input">IO for user</param>
        /// <param name="controllingPlayer">Game player index</param>
        public void HandleInput(InputState input, PlayerIndex? controllingPlayer)
        {
            if (memoryScreen.Visible)
            {
                #region Handle input for MemoryScreen
                // Check for space, enter or A button press to close the MemoryScreen
                // When the level screen has finished loading the memory screen
                // will be passed on to this layer.
                if (input.IsKeyPressed(Keys.Space, controllingPlayer) ||
                    input.IsKeyPressed(Keys.Enter, controllingPlayer) ||
                    input.IsButtonPressed(Buttons.A, controllingPlayer))
                {
                    audioManager.PlayCue("MenuSelect");
                    showMemoryScreen = false;
                    memoryScreen.Visible = false;
                }
                #endregion
            }

            // Pointer and capsule input is ignored while the level screen is showing or the game
            // is paused.
            if ((!IsLevelScreenVisible && !IsPaused))
            {
                #region Handle input for visual elements of the game
                if (pointer.CapsuleSelected)
                {
                    // Only check for capsule handle input when pointer has selected the 
                    // capsule first
                    foreach (Capsule capsule in Capsules)
                    {
                        if (capsule.Selected)
                        {
                            capsule.HandleInput(input, controllingPlayer);
                        }
                    }
                }
                pointer.HandleInput(input, controllingPlayer);
                #endregion
            }
        }
        #endregion

        #region Collisions
        /// <summary>
        /// Manages Virus, Capsule, and Pointer Collisions
        /// </summary>
        /// <param name="gameTime">GameTime object</param>
        public void HandleCollisions(GameTime gameTime)
        {
            if (IsLevelScreenVisible == false)
            {
                #region Capsule and Pointer Collisions
                foreach (Capsule capsule in Capsules)
                {
                    // When the pointer is not selecting, every capsule is deselected. This stops
                    // two capsules from being carried at once.
                    if (pointer.Selecting)
                    {
                        pointer.HandleCollision(capsule);
                    }
                    else
                    {
                        // Tell Capsule no other ones are selected so that input is not checked
                        // This is done so that two capsules aren't moving at once when player hits select
                        // while the pointer is in the mix of a few of them
                        capsule.Selected = false;
                    }
                }
                #endregion
                #region Virus collisions with Capsule, Pointer, and GameBoard
                for (int i = 0; i < activeViruses.Count; i++)
                {
                    Virus virus = activeViruses[i];

                    // GameBoard has a height of 720 pixels.
                    float yClip = virusGameBoundary.Y + virusGameBoundary.Height;

                    // When virus falls at least half of its length past the screen and off, then remove it
                    float halfVirusHeight = virus.Height / 2.0f;

                    // Add the half of the virus to where the virus gets cut off
                    float virusBottomBounds = yClip - halfVirusHeight;

                    // Go through available capsule collection
                    foreach (Capsule capsule in Capsules)
                    {
                        if (capsule.Selected)
                        {
                            // Each selected capsule overwrites the virus state. The result set by
                            // the last selected capsule in the list is the one that counts.
                            if (pointer.BoundingBox.Intersects(virus.BoundingBox))
                            {
                                #region Set Virus State

                                if (capsule.CapsuleNumber == virus.CapsuleNumber)
                                {
                                    virus.State = VirusState.Match;
                                }
                                else
                                {
                                    virus.State = VirusState.NonMatch;
                                }

                                #endregion
                            }
                            // Return to normal state if we're not selecting or
                            // virus is visible
                            else
                            {
                                virus.State = VirusState.Normal;
                            }

                        }
                        else
                        {
                            // When the pointer lands on a capsule, we aren't going back to
                            // the game board again so we know we want to return to
                            // the game board with the already matched
                            // virus so we don't check a capsules selected state
                            if (!pointer.CapsuleSelected)
                            {
                                #region If virus state is matched - destroy it
                                if (virus.State == VirusState.Match)
                                {
                                    // Play virus sound and drop to normal state
                                    audioManager.PlayCue("Drop");

                                    virus.Visible = false;
                                    virus.IsDead = true;

                                    #region Calculate score for the virus
                                    // The less the distance the virus has traveled,
                                    // the more score the player gets
                                    int scoreTrack = 300 - (int)(virus.Position.Y / 3);

                                    if (scoreTrack < PointsPerVirus)
                                    {
                                        // Min score per virus is 100
                                        scoreTrack = PointsPerVirus;
                                    }
                                    else if (scoreTrack > 300)
                                    {
                                        // Max score per virus is 300
                                        scoreTrack = 300;
                                    }
                                    #endregion

                                    #region Show floating score
                                    // Add player score for defeating virus
                                    Score += scoreTrack;

                                    // Make floating score visible
                                    floatingScoreCount = 0;
                                    floatingScoreText.Visible = true;

                                    // Show floating score as defeating virus
                                    floatingScoreText.Text = scoreTrack.ToString();
                                    floatingScoreText.Position = new Vector2(
                                        virus.Position.X + (virus.Width / 2),
                                        virus.Position.Y + (virus.Height / 2));
                                    #endregion


                                    virus.State = VirusState.Normal;

                                    virusesKilledInLevel++;
                                    virusesKilledInTotal++;

                                    // Change current viruses back to normal
                                    ChangeVirusesToNormalState();

                                    // When virus count reaches 50, unlock awards
                                    if (virusesKilledInTotal == 50 && !lostASyringe)
                                        awardComponent.UnlockAward("AwardMasterPhysicianAward");
                                }
                                #endregion
                                #region If virus is not matched - split virus into 2 pieces
                                else if (virus.State == VirusState.NonMatch)
                                {
                                    audioManager.PlayCue("VirusSplitting");

                                    // Create a new virus
                                    Virus newVirus = new Virus(Game, virus.VirusNumber);
                                    newVirus.Initialize();
                                    newVirus.CapsuleNumber = virus.CapsuleNumber;
                                    newVirus.Position = new Vector2(virus.Position.X + 10, virus.Position.Y);
                                    newVirus.Visible = true;
                                    // Add new virus to this virus's 
                                    activeViruses.Add(newVirus);

                                    // reset virus to non match state
                                    virus.State = VirusState.Normal;

                                    // Change current viruses back to normal
                                    // Since the split viruses have state of nonmatch
                                    // its a subset - not matched is defined by this state,
                                    // but lets just use the logic to reset all viruses.
                                    // This will reset both new virus splits.
                                    foreach (Virus activeVirus in activeViruses)
                                    {
                                        activeVirus.State = VirusState.Normal;
                                    }
                                }
                                #endregion
                                else
                                {
                                    // Reset virus state
                                    virus.State = VirusState.Normal;
                                }
                            }
                        }
                    }

                    #region Virus hits bottom and decrease player life
                    // Virus has fallen past the bottom bounds of the game board
                    if (virus.Position.Y >= virusBottomBounds)
                    {
                        // Play virus outof screen sound and remove life
                        audioManager.PlayCue("VirusOutofScreen");
                        lifeGauge.RemoveSyringe();

                        // Track whether player has lost a syringe. Used in an Award
                        lostASyringe = true;

                        // Sets it up to get Culled out of the active viruses lis
                        // in the RemoveDeadViruses method
                        virus.IsDead = true;
                    }
                    #endregion
                }
                #endregion
                // Remove viruses
                RemoveDeadViruses();

                #region Bonus amimation - add syringe bonus
                // The bonus is only collected with an empty pointer, not while the pointer is
                // carrying a capsule.
                if (pointer.Selecting && 
                    !pointer.CapsuleSelected && 
                    bonusCapsule.Visible && 
                    pointer.BoundingBox.Intersects(bonusCapsule.BoundingBox))
                {
                    // Add syringe
                    lifeGauge.AddSyringe();

                    // Play life up sound
                    audioManager.PlayCue("LiveUp");

                    // Play bonus animation
                    bonusCapsule.Visible = false;
                    bonus.Position = new Vector2(bonusCapsule.Position.X, 
                        bonusCapsule.Position.Y - 50);
                    bonus.Visible = true;
                    bonus.Reset();
                    bonus.Play();

                    // If heartbeat is playing, stop it and start playing new 
                    // background audio
                    if (heartbeatCue != null && heartbeatCue.IsPlaying)
                    {
                        StopHeartbeat();

                        // The song is only restarted when it is not already playing. This avoids
                        // starting a second copy of the same music.
                        if (backgroundMusicCue != null && !backgroundMusicCue.IsPlaying)
                        {
                            // A stopped cue cannot be played again, so a new cue with the same
                            // name is fetched. This restarts the song that was cut off by the
                            // heartbeat.
                            backgroundMusicCue = audioManager.GetCue(backgroundMusicCue.Name);
                            backgroundMusicCue.Play();
                        }
                    }
                }
                #endregion

                // Manage background and heart beat audio cues here
                #region Play and stop audio
                // Heart beat
                if (lifeGauge.SyringeCount == 1 && heartbeatAllowed)
                {
                    // Stop background song and play heartbeat sound
                    StopBackgroundMusic();
                    PlayHeartbeat();
                }

                // Game is over when player hits zero syringes
                if (lifeGauge.SyringeCount < 1)
                {
                    IsGameOver = true;

                    // Stop audio
                    StopBackgroundMusic();
                    StopHeartbeat();

                    // If player makes it to end of the game without killing a single
                    // virus, unlock this award
                    if (virusesKilledInTotal == 0)
                        awardComponent.UnlockAward("AwardOneForTheTeamAward");
                }
                #endregion

                #region Check for certain virus kill count and unlock easter egg awards
                if (Difficulty == GameDifficulty.Easy)
                {
                    // These thresholds are checked on every call once they are reached, so
                    // UnlockAward can be called again and again with the same award.
                    if (virusesKilledInTotal >= 140)
                        awardComponent.UnlockAward("AwardStudentNurseAward");
                }
                if (Difficulty == GameDifficulty.Normal)
                {
                    if (virusesKilledInTotal >= 75)
                        awardComponent.UnlockAward("AwardRegisteredNurseAward");
                }
                if (Difficulty == GameDifficulty.Hard)
                {
                    if (virusesKilledInTotal >= 35)
                        awardComponent.UnlockAward("AwardSurgeonAward");
                }
                #endregion
            }
        }

        /// <summary>
        /// Changes virus state to normal
        /// </summary>
        private void ChangeVirusesToNormalState()
        {
            foreach (Virus virus in activeViruses)
            {
                virus.State = VirusState.Normal;
            }
        }
        #endregion

        #region Collection Management

        /// <summary>
        /// Removes dead viruses from the activeViruses collection
        /// </summary>
        private void RemoveDeadViruses()
        {
            List<Virus> newViruses = new List<Virus>();
            foreach (Virus virus in activeViruses)
            {
                if (virus.IsDead == false)
                {
                    newViruses.Add(virus);
                }
            }
            // This swaps in a new list rather than removing items in place. Any caller still
            // enumerating the old list keeps a stable copy.
            activeViruses = newViruses;
        }
        #endregion

        #region Virus Spawning, Audio, and Difficulty
        /// <summary>
        /// Handles spawnings the viruses depening on how much time has ellapsed
        /// </summary>
        /// <param name="gameTime"></param>
        private void SpawnViruses(GameTime gameTime)
        {
            elapsedGameTimeBetweenVirusSpawn += (float)gameTime.ElapsedGameTime.TotalSeconds;
            float spawnTimeInterval = 0.0f;

            switch (Difficulty)
            {
                case GameDifficulty.Easy:
                    spawnTimeInterval = 3.00f;
                    break;
                case GameDifficulty.Normal:
                    spawnTimeInterval = 2.5f;
                    break;
                case GameDifficulty.Hard:
                    spawnTimeInterval = 2.0f;
                    break;
            }

            // Spawn a Virus if none are active or the spawn interval has passed
            if (activeViruses.Count == 0 || 
                elapsedGameTimeBetweenVirusSpawn > spawnTimeInterval)
            {
                Virus virus = GetNextVirus();
                virus.Visible = true;
                activeViruses.Add(virus);
                elapsedGameTimeBetweenVirusSpawn = 0;
            }
        }

        /// <summary>
        /// Gets the next Virus Component instance to show
        /// </summary>
        /// <returns></returns>
        private Virus GetNextVirus()
        {
            // Pick a random virus from the pool
            int virusNum = virusRandomIndex.Next(0, viruses.Count);

            Virus copyVirus = viruses[virusNum];

            // Each spawn makes a fresh Virus copied from a pool entry, so the pool entries are
            // never shown or moved themselves. The same virus number can be on screen several
            // times at once.
            Virus virus = new Virus(Game, copyVirus.VirusNumber);
            virus.Initialize();
            virus.CapsuleNumber = copyVirus.CapsuleNumber;
            virus.Position = new Vector2(
                virusXPositionRandom.Next(200, 400), VirusStartYPos);

            return virus;
        }
        #endregion

        #region Background and heart beat audio cue management
        /// <summary>
        /// Switches the screen to the next audio in the backgroundCueNames list
        /// </summary>
        private void PlayNextBackgroundMusic()
        {
            // The old song is stopped first, so level changes never leave two songs playing
            // together.
            StopBackgroundMusic();
            // While paused, the old song is stopped but no new one starts. On unpause, the
            // IsPaused setter calls this again, because the cue is no longer in a paused state.
            if (IsPaused == false)
            {
                // The song is picked independently each time, so the same song can come up twice
                // in a row.
                string cueName = backgroundCueNames[backgroundMusicRandomIndex.Next(0, backgroundCueNames.Count)];
                backgroundMusicCue = audioManager.GetCue(cueName);
                backgroundMusicCue.Play();
            }
        }

        /// <summary>
        /// To prevent the heartbeat from repeating, we allow only one instance of 
        /// the heartbeat cue object to be playing only one time when the player has a 
        /// single syringe and gets the chance for the first time
        /// </summary>
        private void PlayHeartbeat()
        {
            // The heartbeat sound only plays one time when the player has one
            // syringe. This prevents the heartbeat from repeating back to back
            if (heartbeatAllowed && heartbeatCue.IsPlaying == false)
            {
                heartbeatAllowed = false;
                // A new cue is fetched on each play, because a cue that has been played and
                // stopped cannot be replayed.
                heartbeatCue = audioManager.GetCue("HeartbeatSlow");
                heartbeatCue.Play();
            }
        }

        /// <summary>
        /// Stops currently playing background music
        /// </summary>
        private void StopBackgroundMusic()
        {
            if (backgroundMusicCue != null && backgroundMusicCue.IsPlaying)
            {
                backgroundMusicCue.Stop(AudioStopOptions.Immediate);
            }
        }

        /// <summary>
        /// Stops heartbeat audio
        /// </summary>
        private void StopHeartbeat()
        {
            if (heartbeatCue != null && heartbeatCue.IsPlaying)
            {
                heartbeatCue.Stop(AudioStopOptions.Immediate);
            }
        }
        #endregion
    }
}
