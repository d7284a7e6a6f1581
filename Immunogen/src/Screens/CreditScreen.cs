/*
 * Plays the credits video as a screen and leaves when it stops. LoadContent silences music and
 * loads the clip. Draw starts playback the first time it runs and paints the current frame only
 * while playing. Update counts elapsed seconds and, once a clip has been started and the player
 * reports Stopped, starts the BloodCloth music and exits. HandleInput can stop the clip early with
 * a set of keys and buttons, which leads Update to the same exit path.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using SolleRex.Audio;
using SolleRex.Input;
using SolleRex.Screen;

namespace Immunogen.Screens
{
    public class CreditScreen : GameScreen
    {
        #region Fields

        private AudioManager audioManager;                        // the audio manager

        private VideoPlayer videoPlayer;
        private Video videoFile;

        /// <summary>
        /// Summed in Update from each frame's elapsed time; HandleInput ignores skip input until it
        /// reaches 2 seconds, which at a fixed 60 updates a second is 120 updates.
        /// </summary>
        private float elapsedGameTimeInSeconds;                   // the game time elapsed

        #endregion

        #region Initialization

        public CreditScreen(Game game)
            : base(game)
        {
            // Created in the constructor rather than in LoadContent, so Dispose has a player to
            // release even if content was never loaded.
            this.videoPlayer = new VideoPlayer();
        }

        #endregion

        #region Methods

        protected override void LoadContent()
        {
            // get the audio manager
            this.audioManager = (AudioManager)this.Game.Services.GetService(typeof(AudioManager));
            if (this.audioManager != null) this.audioManager.StopMusic();

            // load video content
            videoFile = Content.Load<Video>(@"Video\Credits");

            // call the base
            base.LoadContent();
        }

        protected override void Dispose(bool disposing)
        {
            // dispose the video player
            if (this.videoPlayer != null && !this.videoPlayer.IsDisposed)
            {
                this.videoPlayer.Dispose();
                // Nulled after disposal so a second Dispose call passes over it.
                this.videoPlayer = null;
            }

            // call the base
            base.Dispose(disposing);
        }
        #endregion

        #region Updates and Draws

        public override void HandleInput(InputState input)
        {
            // Skipping needs both 2 seconds of screen time and a playing clip; before Draw has
            // started playback the state is not Playing, so input is ignored.
            if (this.elapsedGameTimeInSeconds >= 2.0f && 
                this.videoPlayer.State == MediaState.Playing)
            {
                if (input.IsKeyPressed(Keys.Enter, this.ControllingPlayer) ||
                    input.IsKeyPressed(Keys.Escape, this.ControllingPlayer) ||
                    input.IsKeyPressed(Keys.Space, this.ControllingPlayer) ||
                    input.IsButtonPressed(Buttons.Start, this.ControllingPlayer) ||
                    input.IsButtonPressed(Buttons.A, this.ControllingPlayer) ||
                    input.IsButtonPressed(Buttons.B, this.ControllingPlayer))
                {
                    // Stopping does not exit directly; Update sees the Stopped state on its next
                    // run and exits from there.
                    this.videoPlayer.Stop();
                }
            }

            // call the base
            base.HandleInput(input);
        }

        public override void Draw(GameTime gameTime)
        {
            // Video stays null until Play has been called once, so playback starts on the first
            // Draw and is not restarted.
            if (this.videoPlayer.Video == null)
            {
                this.videoPlayer.Play(videoFile);
            }

            // stop the video if it is looping
            if (this.videoPlayer.IsLooped) this.videoPlayer.Stop();

            // draw the video
            ScreenManager.SpriteBatch.Begin(SpriteBlendMode.AlphaBlend);
            if (this.videoPlayer.State == MediaState.Playing)
            {
                // GetTexture returns the current video frame, drawn unscaled at the top-left
                // corner.
                ScreenManager.SpriteBatch.Draw(this.videoPlayer.GetTexture(), Vector2.Zero, Color.White);
            }
            ScreenManager.SpriteBatch.End();

            // call the base
            base.Draw(gameTime);
        }

        public override void Update(GameTime gameTime)
        {
            // advance elapsed game time
            this.elapsedGameTimeInSeconds += (float)gameTime.ElapsedGameTime.TotalSeconds;

            // if the video is finished playing, exit the screen
            if (this.videoPlayer.Video != null && this.videoPlayer.State == MediaState.Stopped)
            {
                // The Video check in the condition above keeps this from firing before the first
                // Draw has started the clip, when the player is also Stopped.
                this.audioManager.PlayMusic("BloodCloth");
                this.ExitScreen();
            }

            // call the base
            base.Update(gameTime);
        }

        #endregion
    }
}
