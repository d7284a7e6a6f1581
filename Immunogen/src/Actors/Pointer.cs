/*
 * Runs a gamepad-driven cursor that grabs capsules. HandleInput moves Position in 20-pixel steps,
 * scaled by thumbstick deflection or driven by the DPad. It also sets Selecting when A or
 * LeftShoulder goes down, and clears Selecting and CapsuleSelected when either button goes up.
 * HandleCollision, while nothing is held, grabs a capsule whose box intersects the pointer's and
 * swaps the looping normal animation for the one-shot disappearing animation. While a capsule is
 * held, BoundingBox, Width and Height report the capsule's values. Initialize must run first
 * because it creates both sprites.
 */
#region Using Statements
using SolleRex.Animation;
using SolleRex.Component;
using SolleRex.Input;
using SolleRex.Screen;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
#endregion

namespace Immunogen.Actors
{
    /// <summary>
    /// An animated pointer component that the player moves to pick up capsules.
    /// </summary>
    public class Pointer : SolleRex.Component.DrawableGameComponent
    {
        public Rectangle BoundingBox
        {
            get 
            {
                // When nothing is held, the hit box trims 20 pixels off the sprite's top and
                // bottom. For example, a sprite at (100,50) sized 64x80 gives the rectangle
                // (100,70,64,40).
                if (CapsuleSelected)
                    return selectedCapsule.BoundingBox;
                else
                    return new Rectangle((int)normalPointerSprite.Position.X, (int)normalPointerSprite.Position.Y + 20, 
                        (int)normalPointerSprite.Width, (int)normalPointerSprite.Height - 40);
            }
        }

        /// <summary>
        /// Width and Height follow the same switch as BoundingBox, so callers measure the held
        /// capsule whenever there is one.
        /// </summary>
        public float Width
        {
            get
            {
                if (CapsuleSelected)
                    return selectedCapsule.Width;
                else
                    return normalPointerSprite.Width;
            }
        }

        public float Height
        {
            get
            {
                if (CapsuleSelected)
                    return selectedCapsule.Height;
                else
                    return normalPointerSprite.Height;
            }
        }

        #region Animation

        /// <summary>
        /// The normal animation loops 8 frames every 0.8 s. The disappearing and reappearing
        /// animations are 3 frames, or 0.3 s; only the disappearing one is used here.
        /// </summary>
        const int NormalFrameCount = 8;
        const float NormalTimePerFrame = 0.1f;
        const int DisappearingFrameCount = 3;
        const float DisappearingTimePerFrame = 0.1f;
        const int ReappearingFrameCount = 3;
        const float ReappearingTimePerFrame = 0.1f;

        Texture2D normalPointerTexture;
        Texture2D disappearingPointerTexture;
        AnimatedSprite normalPointerSprite;
        AnimatedSprite disappearingPointerSprite;

        #endregion

        bool isSelecting;

        /// <summary>
        /// HandleCollision sets this flag and selectedCapsule together. A button release clears
        /// only the flag, so selectedCapsule keeps pointing at the last capsule but is ignored
        /// while the flag is false.
        /// </summary>
        bool isCapsuleSelected;
        Capsule selectedCapsule;
       
        //The content manager that can be used to load content
        public ContentManager Content
        {
            get { return Game.Content; }
        }

        public bool Selecting
        {
            get { return isSelecting; }
            private set { isSelecting = value; }
        }
        

        public bool CapsuleSelected
        {
            get { return isCapsuleSelected; }
            set { isCapsuleSelected = value; }
        }
     
        #region Initialization

        public Pointer(Game game)
            : base(game)
        {
        }

        public override void Initialize()
        {
            // Load and initialize normal animated pointer component
            normalPointerTexture = Content.Load<Texture2D>("Sprites\\Pointer");
            normalPointerSprite = new AnimatedSprite(Game, normalPointerTexture);
            normalPointerSprite.Initialize();
            normalPointerSprite.FrameCount = NormalFrameCount;
            normalPointerSprite.TimePerFrame = NormalTimePerFrame;
            // Only the normal animation starts playing here; the disappearing one waits until
            // HandleCollision grabs a capsule.
            normalPointerSprite.Play();

            // Load and initialize disappearing animated pointer component
            disappearingPointerTexture = Content.Load<Texture2D>("Sprites\\PointerDisappearing");
            disappearingPointerSprite = new AnimatedSprite(Game, disappearingPointerTexture);
            disappearingPointerSprite.Initialize();
            // Non-looping, so the disappearing animation plays once and then leaves the Playing
            // state.
            disappearingPointerSprite.Loop = false;
            disappearingPointerSprite.FrameCount = DisappearingFrameCount;
            disappearingPointerSprite.TimePerFrame = DisappearingTimePerFrame;

            base.Initialize();
        }

        #endregion

        #region Update and Draw

        public override void Update(GameTime gameTime)
        {
            normalPointerSprite.Update(gameTime);
            // Both animations advance every frame, whichever one Draw currently shows.
            disappearingPointerSprite.Update(gameTime);
            
            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            // The play state is re-asserted every frame, so clearing CapsuleSelected brings the
            // normal animation back on the next Draw.
            if (CapsuleSelected)
                normalPointerSprite.Stop();
            else
                normalPointerSprite.Play();

            if (Enabled && Visible)
            {
                // The normal animation takes priority. The disappearing animation shows only while
                // the normal one is stopped. Once its three frames finish, nothing is drawn until
                // the capsule is released.
                if (normalPointerSprite.State == AnimationState.Playing)
                {
                    normalPointerSprite.Position = this.Position;
                    normalPointerSprite.TransitionAlpha = this.TransitionAlpha;
                    normalPointerSprite.Draw(gameTime);
                }
                else if (disappearingPointerSprite.State == AnimationState.Playing)
                {
                    disappearingPointerSprite.Position = this.Position;
                    disappearingPointerSprite.TransitionAlpha = this.TransitionAlpha;
                    disappearingPointerSprite.Draw(gameTime);
                }
            }
        }

        #endregion

        #region Handle Input

        /// <summary>
        /// Handle collision with a capsule.
        /// </summary>
        /// <param name="capsule"></param>
        public void HandleCollision(Capsule capsule)
        {
            // Only one capsule can be held at a time; later collisions are ignored until release.
            // At this point BoundingBox is the sprite's trimmed box.
            if (CapsuleSelected == false)
            {
                if (this.BoundingBox.Intersects(capsule.BoundingBox))
                {
                    CapsuleSelected = true;
                    capsule.Selected = true;
                    selectedCapsule = capsule;

                    // This check keeps a second grab from restarting a disappearing animation that
                    // is already running.
                    if(disappearingPointerSprite.State != AnimationState.Playing)
                    {
                        normalPointerSprite.Stop();
                        disappearingPointerSprite.Play();
                    }
                }
            }

        }

        /// <summary>
        /// Handle input in the player's game play.
        /// </summary>
        /// <param name="input"></param>
        public void HandleInput(InputState input, PlayerIndex? controllingPlayer)
        {
            // Get the game pad states
            GamePadState currentGamePadState = input.CurrentGamePadStates[(int)controllingPlayer];
            // controllingPlayer must have a value, because casting a null PlayerIndex? to int
            // throws InvalidOperationException.
            GamePadState lastGamePadState = input.LastGamePadStates[(int)controllingPlayer];
            
            // Any stick deflection overrides the DPad. Y is subtracted because stick-up is
            // positive while screen Y grows downward. For example, a stick at (0.5, 1.0) moves the
            // pointer by (+10, -20). Position is not clamped to the screen.
            if(currentGamePadState.ThumbSticks.Left.X != 0 || currentGamePadState.ThumbSticks.Left.Y != 0)
                Position = new Vector2(Position.X + (currentGamePadState.ThumbSticks.Left.X * 20),
                    Position.Y - (currentGamePadState.ThumbSticks.Left.Y * 20));
            else
            {
                // The DPad directions are separate ifs, so diagonals combine: Up plus Right moves
                // by (20, -20).
                if (currentGamePadState.DPad.Left == ButtonState.Pressed)
                {
                    Position = new Vector2(Position.X - 20, Position.Y);
                }
                if (currentGamePadState.DPad.Right == ButtonState.Pressed)
                {
                    Position = new Vector2(Position.X + 20, Position.Y);
                }
                if (currentGamePadState.DPad.Up == ButtonState.Pressed)
                {
                    Position = new Vector2(Position.X, Position.Y - 20);
                }
                if (currentGamePadState.DPad.Down == ButtonState.Pressed)
                {
                    Position = new Vector2(Position.X, Position.Y + 20);
                }
            }

            // Comparing last and current states catches only the frame when a button goes down or
            // up, not a button held across frames.
            if ((lastGamePadState.IsButtonUp(Buttons.A) && currentGamePadState.IsButtonDown(Buttons.A))
                 || (lastGamePadState.IsButtonUp(Buttons.LeftShoulder) && currentGamePadState.IsButtonDown(Buttons.LeftShoulder)))
            {
                Selecting = true;
            }
            else if ((lastGamePadState.IsButtonDown(Buttons.A) && currentGamePadState.IsButtonUp(Buttons.A))
                || (lastGamePadState.IsButtonDown(Buttons.LeftShoulder) && currentGamePadState.IsButtonUp(Buttons.LeftShoulder)))
            {
                // A release drops the pointer's hold flag, but the capsule's own Selected flag set
                // in HandleCollision is left as it is here.
                CapsuleSelected = false;
                Selecting = false;
            }
        }

        #endregion
    }
}
