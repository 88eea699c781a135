/*
 * Sets up a safe chunk that loads its layout and registers two camera zones.
 */
using System;
using Microsoft.Xna.Framework;
using Bleed_II.EndlessMode;

namespace Bleed_II.EndlessMode
{
    [Serializable]
    public class EC_Virtual_Safe4 : EChunk_Safe
    {
        public EC_Virtual_Safe4() { }

        public override void InitializeGrids()
        {
            LoadLevel("Endless/Virtual/safe/safe_4"); 
            base.InitializeGrids();
        }


        public override void PopulateCameraZones()
        {
            // This zone covers x 8–19 and y 3–26. It shares its height and right edge with the
            // next zone (x 0–19), so it is the right part of that zone. Both use ChunkID.
            cameraZoneList.Add(new CameraZone(this, new Rectangle(8, 3, 12, 24), ChunkID, null, null, 18, 18, null, null, -1, false, -1, -1, -1, -1, 14, 14));
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 3, 20, 24), ChunkID, null, null, 18, 18, null));
        }
    }
}
