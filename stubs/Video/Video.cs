// Stand-in for XNA's Video, VideoPlayer and their content reader (Microsoft.Xna.Framework.Media),
// which MonoGame DesktopGL does not implement (it throws NotImplementedException). No video is
// decoded: a Video asset only gives its size and length, and the player "plays" it for that length
// in real time, handing out a blank frame, then reports Stopped. It is compiled into the game so
// that these types shadow MonoGame's.
using System;
using System.Diagnostics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Media
{
    public sealed class Video
    {
        public TimeSpan Duration { get; internal set; }

        internal Texture2D Frame { get; set; }
    }

    public sealed class VideoPlayer : IDisposable
    {
        readonly Stopwatch clock = new Stopwatch();
        bool playing;

        public Video Video { get; private set; }

        public bool IsLooped { get; set; }

        public bool IsDisposed { get; private set; }

        public MediaState State
        {
            get
            {
                if (playing && clock.Elapsed >= Video.Duration)
                {
                    Stop();
                }
                return playing ? MediaState.Playing : MediaState.Stopped;
            }
        }

        public void Play(Video video)
        {
            Video = video;
            playing = true;
            clock.Restart();
        }

        public void Stop()
        {
            playing = false;
            clock.Stop();
        }

        public Texture2D GetTexture()
        {
            return Video.Frame;
        }

        public void Dispose()
        {
            IsDisposed = true;
        }
    }

    /// <summary>
    /// Reads a placeholder video asset: its length in milliseconds, width and height. The frame is a
    /// black texture of that size.
    /// </summary>
    public class VideoReader : ContentTypeReader<Video>
    {
        protected override Video Read(ContentReader input, Video existingInstance)
        {
            int durationMilliseconds = input.ReadInt32();
            int width = input.ReadInt32();
            int height = input.ReadInt32();

            IGraphicsDeviceService graphics = (IGraphicsDeviceService)input.ContentManager.ServiceProvider.GetService(typeof(IGraphicsDeviceService));
            Texture2D frame = new Texture2D(graphics.GraphicsDevice, width, height);
            Color[] black = new Color[width * height];
            Array.Fill(black, Color.Black);
            frame.SetData(black);

            return new Video { Duration = TimeSpan.FromMilliseconds(durationMilliseconds), Frame = frame };
        }
    }
}
