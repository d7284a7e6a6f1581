using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using SolleRex.Screen;

namespace Immunogen.Screens
{
    public class IntroScreen : GameScreen
    {
        #region Fields

        private VideoPlayer videoPlayer;
        private Video videoFile;

        
        #endregion

        /// <summary>
        /// 
        /// Constructor
        /// 
        /// </summary>
        /// <param name="game"></param>
        public IntroScreen(Game game) : base(game)
        {
            // create a new video player
            videoPlayer = new VideoPlayer();
        }

        #region Overridden methods

        protected override void LoadContent()
        {
            // load the file here
            videoFile = Content.Load<Video>(@"Video\Intro");

            // call the base
            base.LoadContent();
        }

        /// <summary>
        /// Only the video player is released here. The video asset came from Content and is left to
        /// that content manager.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if ((videoPlayer != null) && (!videoPlayer.IsDisposed))
            {
                videoPlayer.Dispose();
                // Setting the field to null stops a second Dispose call from reaching the player
                // again.
                videoPlayer = null;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Draw
        /// </summary>
        /// <param name="gameTime"></param>
        public override void Draw(GameTime gameTime)
        {
            // check to see if we have a video assigned
            if (videoPlayer.Video == null)
            {
                // load the intro video
                videoPlayer.Play(videoFile);
            }

            // attemp to stop the video is its looped
            if (videoPlayer.IsLooped)
            {
                // A looped video would never reach Stopped, so stopping it lets Update move on to
                // the menus.
                videoPlayer.Stop();
            }

           

            // draw our video
            ScreenManager.SpriteBatch.Begin(SpriteBlendMode.AlphaBlend);
            // A texture is requested only while the video is playing, so no frame is drawn before
            // playback starts or after it ends.
            if (videoPlayer.State == MediaState.Playing)
            {
                ScreenManager.SpriteBatch.Draw(videoPlayer.GetTexture(), Vector2.Zero, Color.White);
            }
            ScreenManager.SpriteBatch.End();

            // call the base drawing
            base.Draw(gameTime);
        }

        /// <summary>
        /// Update
        /// </summary>
        /// <param name="gameTime"></param>
        public override void Update(GameTime gameTime)
        {
            // if the video has been set and is now stopped
            if ((videoPlayer.Video != null) && (videoPlayer.State == MediaState.Stopped))
            {
                // attempt to stop the video
                videoPlayer.Stop();

                // load the main menu screen and exit this one
                ScreenManager.AddScreen(new TitleBackgroundScreen(Game), null);
                // The screens are added in this order so the start menu sits on top of the title
                // background.
                ScreenManager.AddScreen(new StartMenuScreen(Game), null);
                ExitScreen();
            }

            // call the base update
            base.Update(gameTime);
        }

        #endregion
    }
}
