/*
 * Sets up a single-zone safe chunk: it loads its layout file and registers one camera zone over x
 * 0–19 and y 0–22.
 */
using Microsoft.Xna.Framework;
using System;

namespace Bleed_II.EndlessMode
{
    [Serializable()]
    public class EC_Virtual_Safe1Open : EChunk_Safe
    {
        public EC_Virtual_Safe1Open() { }

        public override void InitializeGrids()
        {
            LoadLevel("Endless/Virtual/safe/safe_1_open");
            base.InitializeGrids();
        }


        public override void PopulateCameraZones()
        {
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 0, 20, 23), ChunkID, null, null, 14, 14, null));
        }
    }
}
