using System;

namespace Bleed_II.EndlessMode
{
    /// <summary>
    /// Generic hazard chunk.
    /// </summary>
    [Serializable()]
    public abstract class EChunk_Hazard : EnvChunk
    {
        /// <summary>
        /// No behaviour beyond EnvChunk; it only marks the chunk type.
        /// </summary>
        protected EChunk_Hazard() : base() { }
    }
}
