using System;

namespace Bleed_II.EndlessMode
{
    /// <summary>
    /// Generic safe chunk.
    /// </summary>
    [Serializable()]
    public abstract class EChunk_Safe : EnvChunk
    {
        bool isChunkBeforeBoss = false;
        int STYLE_PERSIST_TIME { get { return 5000; } }
        float stylePersistTimer = 0;

        protected EChunk_Safe() : base() { }

        /// <summary>
        /// Sealed empty override: safe chunks never spawn entities, and the base population is
        /// skipped too.
        /// </summary>
        public sealed override void PopulateEntities() { }

        #region Properties

        /// <summary>
        /// If true, this chunk appears directly before a boss fight does.
        /// The player's style persists for a short time while in it.
        /// </summary>
        public bool IsChunkBeforeBoss { get { return isChunkBeforeBoss; } }

        #endregion

        #region Initialization

        /// <summary>
        /// Marks this chunk as the one that lies directly before the boss fight.
        /// </summary>
        public void MarkAs_ChunkBeforeBoss()
        {
            isChunkBeforeBoss = true;
        }

        #endregion

        #region Update

        public override void UpdateActive(float elapsedTimeMilliseconds)
        {
            // Style is held for about 5000 ms of update time, only in the chunk marked as before
            // the boss.
            if (isChunkBeforeBoss && stylePersistTimer < STYLE_PERSIST_TIME)
            {
                MIRIZOStyleEngine.Persist();
                stylePersistTimer += elapsedTimeMilliseconds;
            }
            base.UpdateActive(elapsedTimeMilliseconds);
        }

        #endregion
    }
}
