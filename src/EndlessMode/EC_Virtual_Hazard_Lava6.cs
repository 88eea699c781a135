/*
 * Defines a lava hazard chunk that loads hazard_lava_6, registers four camera zones and places a
 * lava rock spawner with air and ground enemies. Most spawns are fixed, but one ground enemy's
 * weapon depends on the chunk's IsLayoutMirrored and IsRightToLeft flags.
 */
using System;
using Microsoft.Xna.Framework;

namespace Bleed_II.EndlessMode
{
    [Serializable]
    public class EC_Virtual_Hazard_Lava6 : EChunk_Hazard
    {        
        public EC_Virtual_Hazard_Lava6()
            : base()
        {
        }

        public override void InitializeGrids()
        {
            LoadLevel("Endless/Virtual/hazard/lava/hazard_lava_6");
            base.InitializeGrids();
        }

        public override void PopulateCameraZones()
        {
            // The first two zones share every argument except their rectangles, which cover x 0 to
            // 16 and x 15 to 29 near the bottom. Both point at ChunkID + 2.
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 27, 16, 16), ChunkID + 2, null, 23f, 34f, 34f, null, -2, -1, true, -1, -1, -1, -1, -1f, -1f));
            cameraZoneList.Add(new CameraZone(this, new Rectangle(15, 34, 14, 10), ChunkID + 2, null, 23f, 34f, 34f, null, -2, -1, true, -1, -1, -1, -1, -1f, -1f));
            cameraZoneList.Add(new CameraZone(this, new Rectangle(30, 3, 18, 16), ChunkID + 1, null, null, 12f, 18f, null, -2, -1, true, -1, -1, -1, -1, 12f, 12f));
            cameraZoneList.Add(new CameraZone(this, new Rectangle(8, 3, 30, 40), ChunkID, 23f, 23f, 12f, 34f, null, -2, -1, true, 22f, 0.2f, -1f, -1f, -1f, -1f));
        }

        /// <summary>
        /// The ground enemy at (42, 18) gets a random invader weapon only when IsLayoutMirrored
        /// equals IsRightToLeft, for example both false or both true. If the two flags differ, it
        /// gets null. The cast to InvaderWeaponType? gives both branches of the conditional a
        /// common nullable type.
        /// </summary>
        public override void PopulateEntities()
        {
            //Lava Rocks
            Spawn_LavaRockSpawner(new Vector2(22, 5), 12, 2);

            //Air creatures
            SpawnGenericEnemy_Air(new Vector2(12, 21), true, false, true);
            SpawnGenericEnemy_Air(new Vector2(13, 18), true, false, true);
            SpawnGenericEnemy_Air(new Vector2(31, 27), false, false, true);
            SpawnGenericEnemy_Air(new Vector2(33, 29), false, false, true);
            
            //Ground creatures
            SpawnGenericEnemy_Ground(new Vector2(42, 18), false, ((IsLayoutMirrored == IsRightToLeft) ? (InvaderWeaponType?)GetRandomInvaderWeapon() : null), true, false);
            SpawnGenericEnemy_Ground(new Vector2(21, 40), false, null, true, false);
            SpawnGenericEnemy_Ground(new Vector2(5, 40), false, null, true, false);
        }
    }
}
