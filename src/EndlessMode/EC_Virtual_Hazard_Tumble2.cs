/*
 * Builds a tumble hazard chunk with three camera zones, two blob spawners, eight placed blobs, air
 * and ground enemies, and one turret. Unlike the security chunk and the fifth tumble chunk, this
 * turret has no flag check and always sits at (23, 12) with 120.
 */
using System;
using Microsoft.Xna.Framework;

namespace Bleed_II.EndlessMode
{
    [Serializable]
    public class EC_Virtual_Hazard_Tumble2 : EChunk_Hazard
    {
        public EC_Virtual_Hazard_Tumble2() : base() { }

        public override void InitializeGrids()
        {
            LoadLevel("Endless/Virtual/hazard/tumble/hazard_tumble_2");
            base.InitializeGrids();
        }

        public override void PopulateCameraZones()
        {
            // All three zones pass ChunkID with no offset. The main 48 by 28 zone covers x 8 to 56
            // and overlaps both side zones, which cover x 0 to 10 and 54 to 64.
            cameraZoneList.Add(new CameraZone(this, new Rectangle(8, 3, 48, 28), ChunkID, null, null, 23, 23, null, null, -1, false, -1, -1, -1, -1, 12, 12));
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 12, 10, 19), ChunkID, null, null, 23, 23, null, null, -1, false, -1, -1, -1, -1, -1, -1));
            cameraZoneList.Add(new CameraZone(this, new Rectangle(54, 3, 10, 18), ChunkID, null, null, 12, 12, null, null, -1, false, -1, -1, -1, -1, -1, -1));
        }

        public override void PopulateEntities()
        {
            // Both spawners use the arguments 2 and 6. The first is lower on the left (y 13.5),
            // and the second is higher on the right (y 5.5).
            Spawn_TumbleBlobSpawner(new Vector2(17f, 13.5f), 2, 6);
            Spawn_TumbleBlobSpawner(new Vector2(44f, 5.5f), 2, 6);

            // Blobs form a left group of three (x 8 to 25, y 25 to 29) and a right group of five
            // (x 41 to 59), the right group higher up at y 18 to 21.
            Spawn_TumbleBlob(new Vector2(8, 29));
            Spawn_TumbleBlob(new Vector2(20, 26));
            Spawn_TumbleBlob(new Vector2(25, 25));

            Spawn_TumbleBlob(new Vector2(41, 21));
            Spawn_TumbleBlob(new Vector2(43, 19));
            Spawn_TumbleBlob(new Vector2(46, 20));
            Spawn_TumbleBlob(new Vector2(50, 18));
            Spawn_TumbleBlob(new Vector2(59, 19));

            // Air enemies
            SpawnGenericEnemy_Air(new Vector2(07, 21), false, true, false);
            // The two right-side air enemies sit close together at x 56 and 60, near the top of
            // the right side zone.
            SpawnGenericEnemy_Air(new Vector2(56, 10), false, true, false);
            SpawnGenericEnemy_Air(new Vector2(60, 12), false, true, false);

            // Ground enemies
            SpawnGenericEnemy_Ground(new Vector2(16, 27), false, null, true);
            SpawnGenericEnemy_Ground(new Vector2(34, 22), false, null, true);

            // Turret
            SpawnGenericEnemy_Turret(new Vector2(23, 12), 120, null, false, true);
        }
    }
}
