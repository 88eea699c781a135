/*
 * Endless-mode debug safe chunk: it loads its layout from the debug level file, lets the base
 * class set up its grids afterwards, and registers a single camera zone.
 */
using System;
using Microsoft.Xna.Framework;

namespace Bleed_II.EndlessMode
{
    /// <summary>
    /// Debug safe chunk: the fallback chunk when a chunk type can't be cloned.
    /// </summary>
    [Serializable]
    public class EC_DEBUG_Safe : EChunk_Safe
    {
        public EC_DEBUG_Safe() { }

        #region Methods

        //-------------------------------------
        public override void InitializeGrids()
        {
            LoadLevel("Endless/Virtual/debug/debug_safe");
            base.InitializeGrids();
        }
        //-------------------------------------
        public override void PopulateCameraZones()
        {
            // The only camera zone starts at the chunk's origin, is 20 wide and 23 high, and
            // carries this chunk's ID.
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 0, 20, 23), ChunkID, null, null, 14, 14, null));
        }
        //-------------------------------------
        #endregion
    }
}
