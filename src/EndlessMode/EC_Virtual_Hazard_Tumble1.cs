/*
 * Creates a tumble hazard chunk with one camera zone covering the whole 48-wide layout. It adds
 * one tumble blob spawner near the top, eight tumble blobs in the lower rows, two air enemies and
 * one ground enemy.
 */
using System;
using Microsoft.Xna.Framework;

namespace Bleed_II.EndlessMode
{
    [Serializable]
    public class EC_Virtual_Hazard_Tumble1 : EChunk_Hazard
    {
        public EC_Virtual_Hazard_Tumble1() : base() { }

        public override void InitializeGrids()
        {
            LoadLevel("Endless/Virtual/hazard/tumble/hazard_tumble_1");
            base.InitializeGrids();
        }

        public override void PopulateCameraZones()
        {
            // This single zone passes ChunkID and -1 for every trailing option, so no zone in this
            // chunk carries an offset chunk ID.
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 3, 48, 19), ChunkID, null, null, 13, 13, null, null, -1, false, -1, -1, -1, -1, -1, -1));
        }

        public override void PopulateEntities()
        {
            // The spawner sits at x 23 near the top (y 3.5) and is given 2 and 6, the same pair
            // used by both spawners in the second tumble chunk.
            Spawn_TumbleBlobSpawner(new Vector2(23f, 3.5f), 2, 6);

            // Blobs are spread from x 5 to 44, all between y 17 and 20.
            Spawn_TumbleBlob(new Vector2(5, 20));
            Spawn_TumbleBlob(new Vector2(12, 17));
            Spawn_TumbleBlob(new Vector2(20, 18));
            Spawn_TumbleBlob(new Vector2(24, 19));
            Spawn_TumbleBlob(new Vector2(28, 18));
            Spawn_TumbleBlob(new Vector2(30, 20));
            Spawn_TumbleBlob(new Vector2(40, 18));
            Spawn_TumbleBlob(new Vector2(44, 20));

            SpawnGenericEnemy_Air(new Vector2(34, 10), false, true, false);
            SpawnGenericEnemy_Air(new Vector2(38, 12), false, true, false);

            SpawnGenericEnemy_Ground(new Vector2(8, 18), false, null, true);
        }
    }
}
