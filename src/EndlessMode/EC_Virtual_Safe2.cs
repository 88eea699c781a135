/*
 * Sets up a safe chunk that loads its layout and registers two camera zones with separate IDs.
 */
using System;
using Microsoft.Xna.Framework;
using Bleed_II.EndlessMode;

namespace Bleed_II.EndlessMode
{
    [Serializable]
    public class EC_Virtual_Safe2 : EChunk_Safe
    {
        public EC_Virtual_Safe2() { }

        public override void InitializeGrids()
        {
            LoadLevel("Endless/Virtual/safe/safe_2");
            base.InitializeGrids();
        }


        public override void PopulateCameraZones()
        {
            // This zone covers x 5–14 and y 19–22, which lies inside the next zone (x 0–19, y
            // 3–22). It is tagged ChunkID + 1 rather than ChunkID.
            cameraZoneList.Add(new CameraZone(this, new Rectangle(5, 19, 10, 4), ChunkID + 1, null, null, 14, 14, null));
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 3, 20, 20), ChunkID, null, null, 12, 12, null));
        }
    }
}
