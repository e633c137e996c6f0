// Stand-in for the XNA Framework 3.1: video playback as a black frame lasting three seconds.
using System;
using System.Diagnostics;
using System.Drawing;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Media
{
    public enum MediaState { Stopped, Playing, Paused }

    public class Video
    {
        internal Video() { }
    }

    public class VideoPlayer
    {
        static readonly TimeSpan length = TimeSpan.FromSeconds(3);
        readonly Stopwatch clock = new Stopwatch();
        Texture2D frame;

        public MediaState State => clock.IsRunning && clock.Elapsed < length ? MediaState.Playing : MediaState.Stopped;
        /// <summary>
        /// The video argument is ignored; XNA plays the given clip.
        /// </summary>
        public void Play(Video video) { clock.Restart(); }
        public void Stop() { clock.Reset(); }

        public Texture2D GetTexture()
        {
            if (frame == null)
            {
                var bitmap = new Bitmap(64, 36);
                using (var g = System.Drawing.Graphics.FromImage(bitmap)) g.Clear(System.Drawing.Color.Black);
                frame = new Texture2D(bitmap);
            }
            return frame;
        }
    }
}
