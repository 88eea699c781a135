using System;

namespace Bleed_II.EndlessMode
{
    /// <summary>
    /// Generic standard chunk.
    /// </summary>
    [Serializable()]
    public abstract class EChunk_Standard : EnvChunk
    {
        /// <summary>
        /// No behaviour beyond EnvChunk; it only marks the chunk type.
        /// </summary>
        protected EChunk_Standard() : base() { }
    }
}
