/*
 * Debug vertical chunk with no entities. InitializeGrids loads the debug vertical layout and then
 * hands over to the base, and PopulateCameraZones adds a single 32 by 48 camera zone anchored at
 * the origin without calling the base.
 */
using System;
using Microsoft.Xna.Framework;

namespace Bleed_II.EndlessMode
{
    /// <summary>
    /// Debug vertical chunk with no entities.
    /// </summary>
    [Serializable]
    public class EC_DEBUG_Vertical : EChunk_Vertical
    {
        /// <summary>
        /// Does nothing; the layout and camera zone come only from the overrides below.
        /// </summary>
        public EC_DEBUG_Vertical() { }

        #region Methods

        //-------------------------------------
        public override void InitializeGrids()
        {
            // Loaded first, so the layout is in place before base.InitializeGrids runs.
            LoadLevel("Endless/Virtual/debug/debug_vertical");
            base.InitializeGrids();
        }
        //-------------------------------------
        public override void PopulateCameraZones()
        {
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 0, 32, 48), ChunkID, null, null, 12, 36, null, null, -1, true));
        }
        //-------------------------------------
        #endregion
    }
}
