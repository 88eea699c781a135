/*
 * Sets up one endless-mode hazard chunk from a fixed layout and fixed placements. InitializeGrids
 * loads the chunk's level file and then runs the base setup. PopulateCameraZones adds two
 * overlapping camera zones to the inherited cameraZoneList. PopulateEntities places one
 * tumble-blob spawner, eight tumble blobs, a turret, a ground enemy and three air enemies at
 * hard-coded positions.
 */
using System;
using Microsoft.Xna.Framework;
using Bleed_II.EndlessMode;

namespace Bleed_II.EndlessMode
{
    [Serializable]
    public class EC_Virtual_Hazard_Tumble6 : EChunk_Hazard
    {

        public EC_Virtual_Hazard_Tumble6() { }

        public override void InitializeGrids()
        {
            LoadLevel("Endless/Virtual/hazard/tumble/hazard_tumble_6");
            base.InitializeGrids();
        }


        public override void PopulateCameraZones()
        {
            // This zone covers x 54–63 and y 3–20. It overlaps the right end of the next zone (x
            // 0–59, y 3–24) and extends four columns past it. The two zones get distinct IDs,
            // ChunkID and ChunkID + 1.
            cameraZoneList.Add(new CameraZone(this, new Rectangle(54, 3, 10, 18), ChunkID, null, null, 12, 15, null, null, -1, false, -1, -1, -1, -1, 11, 11));
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 3, 60, 22), ChunkID + 1, null, null, 12, 16, null));
        }


        public override void PopulateEntities()
        {
            // The spawner's last argument is 0 here. The spawners in the Tumble8 chunk pass 80.
            Spawn_TumbleBlobSpawner(new Vector2(40, 9.5f), 2, 6, 0);
            Spawn_TumbleBlob(new Vector2(50, 19));
            Spawn_TumbleBlob(new Vector2(47, 19));
            Spawn_TumbleBlob(new Vector2(43, 23));
            Spawn_TumbleBlob(new Vector2(38, 23));
            Spawn_TumbleBlob(new Vector2(35, 23));
            Spawn_TumbleBlob(new Vector2(29, 23));
            Spawn_TumbleBlob(new Vector2(27, 23));
            Spawn_TumbleBlob(new Vector2(17, 22));

            SpawnGenericEnemy_Turret(new Vector2(27, 12), -115, null, false, true);
            SpawnGenericEnemy_Ground(new Vector2(5, 18), false, null, true, false);

            SpawnGenericEnemy_Air(new Vector2(59, 12), false, true, false);
            SpawnGenericEnemy_Air(new Vector2(53, 10), false, true, false);
            SpawnGenericEnemy_Air(new Vector2(4, 11), false, true, false);
        }
    }
}
