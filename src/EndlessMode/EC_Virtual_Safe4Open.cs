/*
 * Defines an open safe chunk that loads its layout and registers one 20 by 27 camera zone. Like
 * the other safe chunk, it places no entities.
 */
using System;
using Microsoft.Xna.Framework;

namespace Bleed_II.EndlessMode
{
    /// <summary>
    /// Open safe chunk with a single camera zone and no entities.
    /// </summary>
    [Serializable]
    public class EC_Virtual_Safe4Open : EChunk_Safe
    {
        public EC_Virtual_Safe4Open() { }

        #region Methods

        //-------------------------------------
        public override void InitializeGrids()
        {
            LoadLevel("Endless/Virtual/safe/safe_4_open");
            base.InitializeGrids();
        }
        //-------------------------------------
        public override void PopulateCameraZones()
        {
            // Both numeric arguments are 18 here, against 12 in the other safe chunk. The
            // rectangle keeps the same width of 20.
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 0, 20, 27), ChunkID, null, null, 18, 18, null));
        }
        //-------------------------------------
        #endregion
    }
}
