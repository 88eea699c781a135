/*
 * Sets up a safe chunk that loads its layout and registers two nested camera zones with separate
 * IDs.
 */
using System;
using Microsoft.Xna.Framework;
using Bleed_II.EndlessMode;

namespace Bleed_II.EndlessMode
{
    [Serializable]
    public class EC_Virtual_Safe2Open : EChunk_Safe
    {
        public EC_Virtual_Safe2Open() { }

        public override void InitializeGrids()
        {
            LoadLevel("Endless/Virtual/safe/safe_2_open");
            base.InitializeGrids();
        }


        public override void PopulateCameraZones()
        {
            // This zone covers x 5–14 and y 23–26, the bottom four rows of the next zone (x 0–19,
            // y 0–26). It takes ChunkID + 1.
            cameraZoneList.Add(new CameraZone(this, new Rectangle(5, 23, 10, 4), ChunkID + 1, null, null, 18, 18, null));
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 0, 20, 27), ChunkID, null, null, 16, 16, null));
        }
    }
}
