using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using SolleRex.Animation;
using SolleRex.Component;

namespace Immunogen.Actors
{
    /// <summary>
    /// This is the "virus" component. It animates the virus and shows the
    /// sprite matching its current state.
    /// </summary>
    public class Virus : SolleRex.Component.DrawableGameComponent
    {
        #region Constants

        /// <summary>
        /// Every virus strip has 12 frames at 0.05 s each, a 0.6 s loop.
        /// </summary>
        private const int FrameCount = 12;
        private const float TimePerFrame = .05F;

        /// <summary>
        /// The {0} is filled with the virus number, so each number needs its regular, Red and White
        /// textures.
        /// </summary>
        private const string RegularVirusTextureName = @"Sprites\Virus{0}";
        private const string RedVirusTextureName = @"Sprites\Virus{0}Red";
        private const string WhiteVirusTextureName = @"Sprites\Virus{0}White";

        #endregion

        #region Fields

        // the sprite components
        private AnimatedSprite virus;
        /// <summary>
        /// All three sprites always animate; the state only chooses which one is shown, so their
        /// frames stay in step when the state changes.
        /// </summary>
        private AnimatedSprite virusRed;
        private AnimatedSprite virusWhite;

        private Texture2D regularTexture;
        private Texture2D redTexture;
        private Texture2D whiteTexture;

        // the number of this virus, used to pick its textures
        private int virusNumber;

        // the capsule number this virus belongs to
        private int capsuleNumber;

        // the current state of the virus
        private VirusState state;

        // is the virus dead?
        private bool isDead;

        #endregion

        #region Properties

        public int VirusNumber
        {
            get { return this.virusNumber;}
            private set { this.virusNumber = value; }
        }

        public int CapsuleNumber {
            get { return this.capsuleNumber; }
            set { this.capsuleNumber = value; }
        }

        public ContentManager Content {
            get { return Game.Content; } 
        }

        public VirusState State 
        {
            get { return this.state; } 
            set { this.state = value; } 
        }

        public bool IsDead
        {
            get { return this.isDead; }
            set { this.isDead = value; }
        }

        #region Physics collision helpers

        /// <summary>
        /// The width of the virus sprite
        /// </summary>
        public float Width
        {
            get { return this.virus.Width ; }
        }

        /// <summary>
        /// The height of the virus sprite
        /// </summary>
        public float Height
        {
            get { return this.virus.Height; }
        }

        public Rectangle BoundingBox
        {
            get {
                // Collision box is a fixed 80x80 square offset 50 right and 60 down from the
                // sprite position, ignoring Scale; e.g. position (100, 200) gives (150, 260, 80,
                // 80).
                return new Rectangle(
                (int)virus.Position.X + 50, 
                (int)virus.Position.Y + 60, 
                80, 
                80) ;
            }
        }
        #endregion

        #endregion

        #region Initialization

        public Virus(Game game, int virusNumber)
            : base(game) 
        { 
            this.VirusNumber = virusNumber;

            // default state is normal
            this.State = VirusState.Normal;

            // default is false
            this.IsDead = false;
        }

        public override void Initialize()
        {
            // create the sprite components
            this.regularTexture = this.Content.Load<Texture2D>(
                string.Format(RegularVirusTextureName, VirusNumber.ToString()));

            this.virus = new AnimatedSprite(this.Game, this.regularTexture);
            virus.FrameCount = FrameCount;
            virus.TimePerFrame = TimePerFrame;
            virus.Initialize();
            // Play starts at once so the sprite animates from the first frame on screen.
            virus.Play();

            // create the red virus sprite
            this.redTexture = this.Content.Load<Texture2D>(
                string.Format(RedVirusTextureName, this.VirusNumber.ToString()));

            this.virusRed = new AnimatedSprite(this.Game, this.redTexture);
            virusRed.FrameCount = FrameCount;
            virusRed.TimePerFrame = TimePerFrame;
            // Red and white start hidden, matching the Normal default state.
            virusRed.Visible = false;
            virusRed.Initialize();
            virusRed.Play();

            this.whiteTexture = this.Content.Load<Texture2D>(
                string.Format(WhiteVirusTextureName, this.VirusNumber.ToString()));

            this.virusWhite = new AnimatedSprite(this.Game, this.whiteTexture);
            virusWhite.FrameCount = FrameCount;
            virusWhite.TimePerFrame = TimePerFrame;
            virusWhite.Visible = false;
            virusWhite.Initialize();
            virusWhite.Play();

            // call the base
            base.Initialize();
        }
        #endregion

        /// <summary>
        /// Allows the game component to update itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        public override void Update(GameTime gameTime)
        {
            // Check the state and set the proper virus sprite
            switch (this.State)
            {
                // Visibility follows the state each update; a state not listed here keeps the
                // previous visibility.
                case VirusState.Normal:
                    {
                        virus.Visible = true;
                        virusRed.Visible = false;
                        virusWhite.Visible = false;
                        break;
                    }
                case VirusState.Match:
                    {
                        virus.Visible = false;
                        virusRed.Visible = false;
                        virusWhite.Visible = true;
                        break;
                    }
                case VirusState.NonMatch:
                    {
                        virus.Visible = false;
                        virusRed.Visible = true;
                        virusWhite.Visible = false;
                        break;
                    }
            }

            // update the components
            this.virus.Update(gameTime);
            // All three sprites are updated whatever the state, so a hidden one does not fall
            // behind in its animation.
            this.virusRed.Update(gameTime);
            this.virusWhite.Update(gameTime);

            // call the base
            base.Update(gameTime);
        }

        /// <summary>
        /// Allows the game component to draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        public override void Draw(GameTime gameTime)
        {
            // Position and Scale are copied just before drawing, so changes take effect on the
            // next draw.
            if (this.Enabled && this.Visible)
            {
                // set positions
                virus.Position = Position;
                virusRed.Position = Position;
                virusWhite.Position = Position;

                // set scaling
                virus.Scale = Scale;
                virusRed.Scale = Scale;
                virusWhite.Scale = Scale;

                // Check the state and draw the proper animated virus sprite
                switch (State)
                {
                    // Only the sprite for the current state is drawn; Match is white and NonMatch
                    // is red.
                    case VirusState.Normal:
                        {
                            this.virus.Draw(gameTime);
                            break;
                        }
                    case VirusState.NonMatch:
                        {
                            this.virusRed.Draw(gameTime);
                            break;
                        }
                    case VirusState.Match:
                        {
                            this.virusWhite.Draw(gameTime);
                            break;
                        }
                }
            }

            // call the base
            base.Draw(gameTime);
        }
    }
}
