/*
 * Debug U-turn chunk with no entities. InitializeGrids loads the debug U-turn layout and then
 * hands over to the base, and PopulateCameraZones adds a single 32 by 40 camera zone anchored at
 * the origin without calling the base.
 */
using System;
using Microsoft.Xna.Framework;

namespace Bleed_II.EndlessMode
{
    /// <summary>
    /// Debug U-turn chunk with no entities.
    /// </summary>
    [Serializable]
    public class EC_DEBUG_UTurn : EChunk_UTurn
    {
        /// <summary>
        /// Does nothing; the layout and camera zone come only from the overrides below.
        /// </summary>
        public EC_DEBUG_UTurn() { }

        #region Methods

        //-------------------------------------
        public override void InitializeGrids()
        {
            // Loaded first, so the layout is in place before base.InitializeGrids runs.
            LoadLevel("Endless/Virtual/debug/debug_uturn");
            base.InitializeGrids();
        }
        //-------------------------------------
        public override void PopulateCameraZones()
        {
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 0, 32, 40), ChunkID, null, null, 12, 28, null, null, -1, true));
        }
        //-------------------------------------
        #endregion
    }
}
