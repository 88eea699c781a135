/*
 * Defines a tumble hazard chunk. It loads its layout, registers one 52 by 24 camera zone, and
 * places one blob spawner with three loose blobs.
 */
using System;
using Microsoft.Xna.Framework;

namespace Bleed_II.EndlessMode
{
    /// <summary>
    /// Tumble hazard chunk with a blob spawner and loose blobs.
    /// </summary>
    [Serializable]
    public class EC_Virtual_Hazard_Tumble3 : EChunk_Hazard
    {
        public EC_Virtual_Hazard_Tumble3() { }

        #region Methods

        //-------------------------------------
        public override void InitializeGrids()
        {
            LoadLevel("Endless/Virtual/hazard/tumble/hazard_tumble_3");
            base.InitializeGrids();
        }
        //-------------------------------------
        public override void PopulateCameraZones()
        {
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 0, 52, 24), ChunkID, null, null, 13, 13, null, null, -1, false, -1, -1, -1, -1, -1, -1));
        }
        //-------------------------------------
        public override void PopulateEntities()
        {
            // X 26 is the horizontal middle of the 52-wide zone. Y 3.5 puts the spawner well above
            // the loose blobs at Y 20 and 21.
            Spawn_TumbleBlobSpawner(new Vector2(26f, 3.5f), 2, 6);
            Spawn_TumbleBlob(new Vector2(14, 21));
            Spawn_TumbleBlob(new Vector2(34, 21));
            Spawn_TumbleBlob(new Vector2(42, 20));
        }
        //-------------------------------------
        #endregion
    }
}
