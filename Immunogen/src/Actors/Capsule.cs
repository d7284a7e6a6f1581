/*
 * Wraps a single Sprite as a movable game component whose texture is chosen by a capsule number.
 * The constructor stores the number, and Initialize loads the matching texture and builds the
 * sprite. Width, Height and BoundingBox have a sprite to read only after that. Position and Scale
 * live on the component: Draw copies them onto the sprite each frame, and HandleInput changes
 * Position from one player's gamepad.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using SolleRex.Audio;
using SolleRex.Input;
using SolleRex.Component;
using SolleRex.Animation;
using Immunogen.Actors;

namespace Immunogen.Actors
{
    public class Capsule : SolleRex.Component.DrawableGameComponent
    {
        public ContentManager Content { get { return Game.Content; } }
        /// <summary>
        /// Format pattern for the texture asset, so capsule number 3 loads Sprites\Capsule3.
        /// </summary>
        private const string CapsuleTextureName = @"Sprites\Capsule{0}";

        private Texture2D capsuleTexture;

        private Sprite capsule;

        private int virusNumber;
        private int capsuleNumber;
        private bool selected;

        public int VirusNumber { get { return virusNumber; } set { virusNumber = value; } }
        public int CapsuleNumber { get { return capsuleNumber; } private set { capsuleNumber = value; } }
        public bool Selected { get { return selected; } set { selected = value; } }

        public float Width
        {
            get { return capsule.Width; }
        }
        public float Height
        {
            get { return capsule.Height; }
        }

        public Rectangle BoundingBox
        {
            get
            {
                return capsule.BoundingBox;
            }
        }

        public Capsule(Game game, int capsuleNumber) : base(game)
        {
            CapsuleNumber = capsuleNumber;
        }

        public override void Initialize()
        {
            capsuleTexture = Content.Load<Texture2D>(string.Format(CapsuleTextureName, CapsuleNumber.ToString()));
            capsule = new Sprite(Game, capsuleTexture);
            capsule.Initialize();

            base.Initialize();
        }

        public override void Update(GameTime gameTime)
        {
            capsule.Update(gameTime);
            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            if (Enabled && Visible)
            {
                // Position and Scale are copied at draw time, so movement from HandleInput shows
                // in the same frame. A hidden or disabled capsule leaves the sprite's last values
                // alone.
                capsule.Position = this.Position;
                capsule.Scale = this.Scale;
                capsule.Draw(gameTime);
            }
            base.Draw(gameTime);
        }

        public void HandleInput(InputState input, PlayerIndex? controllingPlayer)
        {
            // The nullable player index is cast to pick that player's entry in the pad-state
            // arrays.
            GamePadState currentPadState = input.CurrentGamePadStates[(int)controllingPlayer];
            GamePadState lastPadState = input.LastGamePadStates[(int)controllingPlayer];
            // Move the capsule around
            if (currentPadState.ThumbSticks.Left.X != 0 || currentPadState.ThumbSticks.Left.Y != 0)
            {
                // A stick move is scaled by 20, and Y is subtracted because stick up is positive
                // while screen Y grows downward. For example, stick (0.5, 0.5) at (100, 100) gives
                // (110, 90).
                Position = new Vector2(Position.X + currentPadState.ThumbSticks.Left.X * 20, Position.Y - (currentPadState.ThumbSticks.Left.Y * 20));
            }
            else
            {
                // The D-pad is read only when the stick is centred. Each pressed direction adds
                // its own 20-pixel step, so Left plus Up moves diagonally and Left plus Right
                // cancels out.
                if (currentPadState.DPad.Left == ButtonState.Pressed)
                {
                    Position = new Vector2(Position.X - 20, Position.Y);
                }
                if (currentPadState.DPad.Right == ButtonState.Pressed)
                {
                    Position = new Vector2(Position.X + 20, Position.Y);
                }
                if (currentPadState.DPad.Up == ButtonState.Pressed)
                {
                    Position = new Vector2(Position.X, Position.Y - 20);
                }
                if (currentPadState.DPad.Down == ButtonState.Pressed)
                {
                    Position = new Vector2(Position.X, Position.Y + 20);
                }
            }
            
        }
    }
}
