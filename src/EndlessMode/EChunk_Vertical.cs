using System;

namespace Bleed_II.EndlessMode
{
    /// <summary>
    /// Generic vertical chunk (the player ascends or descends through the map).
    /// </summary>
    [Serializable()]
    public abstract class EChunk_Vertical : EnvChunk
    {
        /// <summary>
        /// No behaviour beyond EnvChunk; it only marks the chunk type.
        /// </summary>
        protected EChunk_Vertical() : base() { }
    }
}
