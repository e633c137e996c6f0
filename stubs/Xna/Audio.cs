// Stand-in for the XNA Framework 3.1: sound effects, reported on standard output (no audio device here).
using System;

namespace Microsoft.Xna.Framework.Audio
{
    public class SoundEffect
    {
        readonly string name;
        internal SoundEffect(string name) { this.name = name; }
        public bool Play()
        {
            Console.Out.WriteLine("sound: " + name);
            Console.Out.Flush();
            return true;
        }
    }
}
