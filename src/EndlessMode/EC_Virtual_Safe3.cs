/*
 * Sets up a safe chunk that loads its layout and registers three camera zones, all tagged with
 * ChunkID.
 */
using System;
using Microsoft.Xna.Framework;
using Bleed_II.EndlessMode;

namespace Bleed_II.EndlessMode
{
    [Serializable]
    public class EC_Virtual_Safe3 : EChunk_Safe
    {
        public EC_Virtual_Safe3() { }

        public override void InitializeGrids()
        {
            LoadLevel("Endless/Virtual/safe/safe_3");
            base.InitializeGrids();
        }


        public override void PopulateCameraZones()
        {
            // This zone covers x 10–17 and y 3–18. It overlaps the next zone (x 14–19) in columns
            // 14–17. Both of them lie inside the last zone, x 0–19 and y 3–26.
            cameraZoneList.Add(new CameraZone(this, new Rectangle(10, 3, 8, 16), ChunkID, null, null, 12, 16, null, null, -1, false, -1, -1, -1, -1, 11, 12));
            cameraZoneList.Add(new CameraZone(this, new Rectangle(14, 3, 6, 16), ChunkID, null, null, 12, 12, null));
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 3, 20, 24), ChunkID, null, null, 12, 18, null));
        }
    }
}
