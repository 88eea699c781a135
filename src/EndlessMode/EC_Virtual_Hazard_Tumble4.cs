/*
 * Defines a tumble hazard chunk. It loads its layout, registers one 56 by 24 camera zone, and
 * places four blob mines and a single blob.
 */
using System;
using Microsoft.Xna.Framework;

namespace Bleed_II.EndlessMode
{
    /// <summary>
    /// Tumble hazard chunk with floating blob mines.
    /// </summary>
    [Serializable]
    public class EC_Virtual_Hazard_Tumble4 : EChunk_Hazard
    {
        public EC_Virtual_Hazard_Tumble4() { }

        #region Methods

        //-------------------------------------
        public override void InitializeGrids()
        {
            LoadLevel("Endless/Virtual/hazard/tumble/hazard_tumble_4");
            base.InitializeGrids();
        }
        //-------------------------------------
        public override void PopulateCameraZones()
        {
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 0, 56, 24), ChunkID, null, null, 13, 13, null, null, -1, false, -1, -1, -1, -1, -1, -1));
        }
        //-------------------------------------
        public override void PopulateEntities()
        {
            // The mines step across X 16 to 40 in steps of 8, at the alternating heights 12, 16,
            // 10 and 15, so no two share a row. The lone blob at Y 21 has a larger Y than any
            // mine.
            Spawn_TumbleBlobMine(new Vector2(16, 12));
            Spawn_TumbleBlobMine(new Vector2(24, 16));
            Spawn_TumbleBlobMine(new Vector2(32, 10));
            Spawn_TumbleBlobMine(new Vector2(40, 15));
            Spawn_TumbleBlob(new Vector2(28, 21));
        }
        //-------------------------------------
        #endregion
    }
}
