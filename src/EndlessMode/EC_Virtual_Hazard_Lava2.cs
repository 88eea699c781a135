/*
 * Builds an endless-mode lava hazard chunk. It loads its level layout, then runs the base grid
 * setup, and registers four camera zones that reference ChunkID through ChunkID + 3. It also
 * places two lava rock spawners, a turret, and groups of air and ground enemies.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

using System;

namespace Bleed_II.EndlessMode
{
    [Serializable]
    public class EC_Virtual_Hazard_Lava2 : EChunk_Hazard
    {
        public EC_Virtual_Hazard_Lava2() : base() { }

        public override void InitializeGrids()
        {
            LoadLevel("Endless/Virtual/hazard/lava/hazard_lava_2");
            base.InitializeGrids();
        }

        public override void PopulateCameraZones()
        {
            // The two edge zones mirror each other: this one passes 12, 12 and ends with 16, 19,
            // while the x 76 zone passes 16, 19 and ends with 12, 12.
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 3, 12, 18), ChunkID + 2, null, null, 12, 12, null, 3, -1, true, -1, -1, -1, -1, 16, 19));

            cameraZoneList.Add(new CameraZone(this, new Rectangle(76, 4, 12, 18), ChunkID + 3, null, null, 16, 19, null, -3, -1, true, -1, -1, -1, -1, 12, 12));

            // The ChunkID + 1 zone lies inside the x 12 to 78 span of the ChunkID zone below. Like
            // the x 76 zone, it passes -3 where the other two pass 3.
            cameraZoneList.Add(new CameraZone(this, new Rectangle(44, 3, 32, 28), ChunkID + 1, null, null, 18, 22, null, -3, -1, true, -1, -1, -1, -1));

            cameraZoneList.Add(new CameraZone(this, new Rectangle(12, 3, 66, 28), ChunkID, null, null, 18, 22, null, 3, -1, true, -1, -1, -1, -1));
        }

        public override void PopulateEntities()
        {
            // Both rock spawners sit on row 12, sixteen columns apart, with identical settings.
            Spawn_LavaRockSpawner(new Vector2(36, 12), 16, 2);
            Spawn_LavaRockSpawner(new Vector2(52, 12), 16, 2);

            SpawnGenericEnemy_Turret(new Vector2(18, 9), -120, null, false, true);

            SpawnGenericEnemy_Air(new Vector2(19, 16), false, true, false);
            SpawnGenericEnemy_Air(new Vector2(20, 19), false, true, false);
            SpawnGenericEnemy_Air(new Vector2(70, 13), false, true, false);
            SpawnGenericEnemy_Air(new Vector2(72, 16), false, true, false);

            SpawnGenericEnemy_Ground(new Vector2(3, 18), false, null, true, false);
            SpawnGenericEnemy_Ground(new Vector2(36, 25), false, null, true, false);
            SpawnGenericEnemy_Ground(new Vector2(51, 25), false, null, true, false);
            SpawnGenericEnemy_Ground(new Vector2(81, 19), false, null, true, false);
        }
    }
}
