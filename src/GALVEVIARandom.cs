using System;

namespace Bleed_II
{
    /// <summary>
    /// Seeded pseudo-random numbers (xorshift128). The sequence depends only on the seed, never
    /// on the machine or the runtime, so a seed gives the same numbers every time: replays and
    /// endless-mode seeds rely on this. Without a seed the clock picks one.
    /// </summary>
    public class GALVEVIARandom
    {
        private uint x, y, z, w;

        public GALVEVIARandom() : this(Environment.TickCount) { }

        public GALVEVIARandom(int seed)
        {
            // SplitMix32 spreads the seed over the four words of state, so nearby seeds give
            // unrelated sequences and the state is never all zero.
            uint s = (uint)seed;
            x = splitMix(ref s);
            y = splitMix(ref s);
            z = splitMix(ref s);
            w = splitMix(ref s);
            if ((x | y | z | w) == 0) w = 1;
        }

        private static uint splitMix(ref uint s)
        {
            s += 0x9E3779B9;
            uint r = s;
            r = (r ^ (r >> 16)) * 0x85EBCA6B;
            r = (r ^ (r >> 13)) * 0xC2B2AE35;
            return r ^ (r >> 16);
        }

        private uint nextUInt()
        {
            uint t = x ^ (x << 11);
            x = y;
            y = z;
            z = w;
            w = w ^ (w >> 19) ^ t ^ (t >> 8);
            return w;
        }

        /// <summary>
        /// A number from minValue up to, but not including, maxValue (minValue when the range is
        /// empty).
        /// </summary>
        public int Next(int minValue, int maxValue)
        {
            if (maxValue <= minValue) return minValue;
            ulong range = (ulong)((long)maxValue - minValue);
            return (int)(minValue + (long)(nextUInt() * range >> 32));
        }

        /// <summary>
        /// A number from 0 up to, but not including, maxValue.
        /// </summary>
        public int Next(int maxValue)
        {
            return Next(0, maxValue);
        }

        /// <summary>
        /// A number from 0 up to, but not including, 1.
        /// </summary>
        public float NextFloat()
        {
            return (nextUInt() >> 8) * (1f / 16777216f);
        }
    }
}
