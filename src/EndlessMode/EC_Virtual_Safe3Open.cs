/*
 * Sets up a safe chunk that loads its layout and registers three camera zones, two of which lie
 * inside the third.
 */
using Microsoft.Xna.Framework;
using System;

namespace Bleed_II.EndlessMode
{
    [Serializable()]
    public class EC_Virtual_Safe3Open : EChunk_Safe
    {
        public EC_Virtual_Safe3Open() { }

        public override void InitializeGrids()
        {
            LoadLevel("Endless/Virtual/safe/safe_3_open");
            base.InitializeGrids();
        }


        public override void PopulateCameraZones()
        {
            // This zone covers x 10–17 and y 0–22 and takes ChunkID + 1. It shares columns 14–17
            // with the next zone, and both lie inside the last zone (x 0–19, y 0–30).
            cameraZoneList.Add(new CameraZone(this, new Rectangle(10, 0, 8, 23), ChunkID + 1, null, null, 20, 20, null, null, -1, false, -1, -1, -1, -1, 16, 16));
            cameraZoneList.Add(new CameraZone(this, new Rectangle(14, 0, 6, 23), ChunkID, null, null, 16, 16, null));
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 0, 20, 31), ChunkID, null, null, 22, 22, null));
        }
    }
}
