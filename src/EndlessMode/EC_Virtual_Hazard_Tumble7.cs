/*
 * Defines a tumble hazard chunk with two blob spawners, one blob and one air enemy, on its own
 * layout with a single 60 by 24 camera zone.
 */
using System;
using Microsoft.Xna.Framework;

namespace Bleed_II.EndlessMode
{
    /// <summary>
    /// Tumble hazard chunk with two blob spawners.
    /// </summary>
    [Serializable]
    public class EC_Virtual_Hazard_Tumble7 : EChunk_Hazard
    {
        public EC_Virtual_Hazard_Tumble7() { }

        #region Methods

        //-------------------------------------
        public override void InitializeGrids()
        {
            LoadLevel("Endless/Virtual/hazard/tumble/hazard_tumble_7");
            base.InitializeGrids();
        }
        //-------------------------------------
        public override void PopulateCameraZones()
        {
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 0, 60, 24), ChunkID, null, null, 13, 13, null, null, -1, false, -1, -1, -1, -1, -1, -1));
        }
        //-------------------------------------
        public override void PopulateEntities()
        {
            // The spawners sit at X 18 and 42, twelve either side of the zone's middle at 30,
            // where the blob is placed. Only the second spawner passes the extra argument 1000, so
            // the two are not set up identically.
            Spawn_TumbleBlobSpawner(new Vector2(18f, 3.5f), 2, 4);
            Spawn_TumbleBlobSpawner(new Vector2(42f, 3.5f), 2, 4, 1000);
            Spawn_TumbleBlob(new Vector2(30, 21));
            SpawnGenericEnemy_Air(new Vector2(52, 12), false, true, false);
        }
        //-------------------------------------
        #endregion
    }
}
