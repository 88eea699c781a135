namespace Bleed_II
{
    /// <summary>
    /// A repeatable stand-in for a random generator: the value at each index of its sequence is
    /// fixed, Next reads the value at the current index and moves on, and SetIndex jumps to any
    /// point, so the same index always gives the same output.
    /// </summary>
    public class MIRIZOFakeRandom
    {
        private int index = 0;

        public int GetIndex()
        {
            return index;
        }

        public void SetIndex(int newIndex)
        {
            index = newIndex;
        }

        /// <summary>
        /// A number from minValue up to, but not including, maxValue, taken from the current index.
        /// </summary>
        public int Next(int minValue, int maxValue)
        {
            uint value = valueAt(index);
            index++;
            if (maxValue <= minValue) return minValue;
            return (int)(minValue + (long)(value % (ulong)((long)maxValue - minValue)));
        }

        /// <summary>
        /// The fixed value at an index: an integer hash, so the sequence looks random but never
        /// changes.
        /// </summary>
        private static uint valueAt(int i)
        {
            uint h = (uint)i * 0x9E3779B1;
            h ^= h >> 15;
            h *= 0x2C1B3C6D;
            h ^= h >> 12;
            h *= 0x297A2D39;
            h ^= h >> 15;
            return h;
        }
    }
}
