// Stand-in for video playback, which MonoGame DesktopGL does not implement (its Video and
// VideoPlayer throw NotImplementedException). No picture is decoded: a clip is only its length,
// read from its xnb, and the player reports Playing from Play until that length has passed or
// Stop is called. These types take the place of MonoGame's types of the same names.
using System;
using System.Diagnostics;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;

namespace Microsoft.Xna.Framework.Media
{
    public sealed class Video
    {
        public TimeSpan Duration { get; internal set; }
    }

    public sealed class VideoPlayer
    {
        Video video;
        readonly Stopwatch clock = new Stopwatch();

        public MediaState State
        {
            get
            {
                if (video != null && clock.Elapsed < video.Duration)
                    return MediaState.Playing;
                return MediaState.Stopped;
            }
        }

        public void Play(Video video)
        {
            this.video = video;
            clock.Restart();
        }

        public void Stop()
        {
            video = null;
        }

        /// <summary>
        /// Always null: no frame is ever decoded.
        /// </summary>
        public Texture2D GetTexture()
        {
            return null;
        }
    }
}

namespace Microsoft.Xna.Framework.Content
{
    /// <summary>
    /// Reads a clip's xnb: one Int32, its length in milliseconds.
    /// </summary>
    public class VideoReader : ContentTypeReader<Video>
    {
        protected override Video Read(ContentReader input, Video existingInstance)
        {
            return new Video { Duration = TimeSpan.FromMilliseconds(input.ReadInt32()) };
        }
    }
}
