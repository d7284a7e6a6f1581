using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SolleRex.Component;

namespace SolleRex.Animation
{
	/// <summary>
	/// Plays a horizontal strip of equal-width frames. FrameCount must be above zero because widths
	/// are divided by it.
	/// </summary>
	public class AnimatedSprite : Sprite
	{
		private int frame;
		private float totalElapsed;

		public int FrameCount {
			get;
			set;
		}
		public float TimePerFrame {
			get;
			set;
		}
		public bool Loop {
			get;
			set;
		}
		public AnimationState State {
			get;
			private set;
		}
		public override float Width {
			get { return Texture.Width / FrameCount; }
		}

		public Color Color
		{
			get
			{
				return color;
			}

			set
			{
				color = value;
			}
		}
		private Color color = Color.White;

		public AnimatedSprite (Game game, Texture2D texture) : base(game, texture)
		{
			Loop = true;
		}

		public override void Update (GameTime gameTime)
		{
			// If we're playing a animation, update it.
			if (State == AnimationState.Playing) {
				// Calculate the total elapsed time.
				totalElapsed += (float)gameTime.ElapsedGameTime.TotalSeconds;

				// If we've elapsed more than our alotted time for this frame...
				if (totalElapsed > TimePerFrame) {
					// ... go to the next frame.
					frame++;

					// Looping wraps the frame by modulo. A non-looping sprite shows its last frame,
					// then stops and rewinds to frame 0 once it goes past it.
					if (Loop) {
						// If we've gone passed our last frame, go back to the beginning.
						frame %= FrameCount;
					} else {
						// If we've gone passed our last frame, go back to the first and stop.
						if (frame == FrameCount) {
							frame = 0;
							this.Stop ();
						}
					}

					// Remove our allocated frame time.
					totalElapsed -= TimePerFrame;
				}
			}

			base.Update (gameTime);
		}

		public override void Draw (GameTime gameTime)
		{
			if (Enabled && Visible) {
				// A 256-pixel texture with FrameCount 4 gives 64-pixel frames, and frame 2 reads
				// from X = 128. Pixels left over from the division are never drawn.
				int frameWidth = Texture.Width / FrameCount;

				Rectangle source = new Rectangle (frameWidth * frame, 0, frameWidth, Texture.Height);

                SpriteBatch.Begin(SpriteBlendMode.AlphaBlend); 

                SpriteBatch.Draw(Texture, Position, source, new Color(Color, TransitionAlpha), Rotation, Origin, Scale, SpriteEffects.None, Depth);

                SpriteBatch.End();
			}
		}

        /// <summary>
        /// Draws into a batch the caller has already begun, unlike the parameterless override.
        /// </summary>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            if (Enabled && Visible)
            {
                int frameWidth = Texture.Width / FrameCount;

                Rectangle source = new Rectangle(frameWidth * frame, 0, frameWidth, Texture.Height);

                spriteBatch.Draw(Texture, Position, source, new Color(Color, TransitionAlpha), Rotation, Origin, Scale, SpriteEffects.None, Depth);
            }
        }

		public void Reset ()
		{
			frame = 0;
			totalElapsed = 0f;
		}

		/// <summary>
		/// Leaves State as Stopped with frame and timer at zero. Play after Stop starts from the
		/// first frame, while Play after Pause resumes.
		/// </summary>
		public void Stop ()
		{
			Pause ();
			Reset ();
			State = AnimationState.Stopped;
		}

		public void Play ()
		{
			State = AnimationState.Playing;
		}

		public void Pause ()
		{
			State = AnimationState.Paused;
		}
	}
}
