/*
 * Sets up a larger tumble hazard chunk with five camera zones, three tumble-blob spawners, ten
 * tumble blobs, four air enemies and four ground enemies. Every position and rectangle is a
 * literal value. InitializeGrids loads the layout before calling the base setup. The camera and
 * entity methods only add entries to inherited state.
 */
using System;
using Microsoft.Xna.Framework;
using Bleed_II.EndlessMode;

namespace Bleed_II.EndlessMode
{
    [Serializable]
    public class EC_Virtual_Hazard_Tumble8 : EChunk_Hazard
    {

        public EC_Virtual_Hazard_Tumble8() { }

        public override void InitializeGrids()
        {
            LoadLevel("Endless/Virtual/hazard/tumble/hazard_tumble_8");
            base.InitializeGrids();
        }


        public override void PopulateCameraZones()
        {
            // The first two zones take ChunkID + 3 and ChunkID + 4. The remaining three all use
            // ChunkID. Those three also share the values 13, 48, -3, 0.475f and 0.2f, and differ
            // in their rectangles and in the 21, 43 and the 28, 36 and 32 arguments.
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 40, 32, 18), ChunkID + 3, null, null, 13, 48, null, -3, -1, true));
            cameraZoneList.Add(new CameraZone(this, new Rectangle(37, 4, 31, 21), ChunkID + 4, null, null, 13, 24, null, -3, -1, true, -1, -1, -1, -1, 11, 11));
            cameraZoneList.Add(new CameraZone(this, new Rectangle(6, 13, 24, 28), ChunkID, 21, null, 13, 48, null, -3, 0.475f, true, 28, 0.2f));
            cameraZoneList.Add(new CameraZone(this, new Rectangle(34, 28, 24, 28), ChunkID, null, 43, 13, 48, null, -3, 0.475f, true, 36, 0.2f));
            // This rectangle spans the whole 68 by 60 area, x 0–67 and y 0–59. Each of the four
            // rectangles above lies entirely inside it.
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 0, 68, 60), ChunkID, null, null, 13, 48, null, -3, 0.475f, true, 32, 0.2f));

        }


        public override void PopulateEntities()
        {
            // The three spawners pass identical settings (2, 6, 80) and differ only in position.
            // They sit at x 49, 11 and 53, each at a y ending in .5.
            Spawn_TumbleBlobSpawner(new Vector2(49, 7.5f), 2, 6, 80);
            Spawn_TumbleBlobSpawner(new Vector2(11, 22.5f), 2, 6, 80);
            Spawn_TumbleBlobSpawner(new Vector2(53, 37.5f), 2, 6, 80);
            Spawn_TumbleBlob(new Vector2(30, 54));
            Spawn_TumbleBlob(new Vector2(34, 53));
            Spawn_TumbleBlob(new Vector2(43, 51));
            Spawn_TumbleBlob(new Vector2(49, 49));
            Spawn_TumbleBlob(new Vector2(13, 34));
            Spawn_TumbleBlob(new Vector2(21, 36));
            Spawn_TumbleBlob(new Vector2(27, 38));
            Spawn_TumbleBlob(new Vector2(39, 22));
            Spawn_TumbleBlob(new Vector2(50, 19));
            Spawn_TumbleBlob(new Vector2(53, 18));

            SpawnGenericEnemy_Air(new Vector2(23, 47), false, true, false);
            SpawnGenericEnemy_Air(new Vector2(27, 46), false, true, false);
            SpawnGenericEnemy_Air(new Vector2(57, 11), false, true, false);
            SpawnGenericEnemy_Air(new Vector2(62, 13), false, true, false);
            // The four ground enemies use two flag patterns. Those at (9, 53) and (49, 19) pass
            // true then false in the last two arguments. The other two pass false then true, and
            // the one at (19, 28) also sets its first flag.
            SpawnGenericEnemy_Ground(new Vector2(9, 53), false, null, true, false);
            SpawnGenericEnemy_Ground(new Vector2(45, 43), false, null, false, true);
            SpawnGenericEnemy_Ground(new Vector2(19, 28), true, null, false, true);
            SpawnGenericEnemy_Ground(new Vector2(49, 19), false, null, true, false);

        }
    }
}
