/*
 * Defines one lava hazard chunk of endless mode on top of EChunk_Hazard. InitializeGrids loads the
 * hazard_lava_3 layout and then runs the base setup. PopulateCameraZones registers three camera
 * zones, and PopulateEntities places a lava rock spawner and a fixed set of air and ground
 * enemies, all at hard-coded positions.
 */
using System;
using Microsoft.Xna.Framework;

namespace Bleed_II.EndlessMode
{
    [Serializable]
    public class EC_Virtual_Hazard_Lava3 : EChunk_Hazard
    {        
        public EC_Virtual_Hazard_Lava3()
            : base()
        {
        }

        public override void InitializeGrids()
        {
            LoadLevel("Endless/Virtual/hazard/lava/hazard_lava_3");
            base.InitializeGrids();
        }

        public override void PopulateCameraZones()
        {
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 3, 16, 20), ChunkID + 1, null, null, 12f, 12f, null, null, -1, false, -1, -1, -1, -1, 15f, 15f));
            // 14 + (2*19) is 52, so this zone runs from x 52 to 64. It overlaps the broad zone
            // added next, which ends at x 54.
            cameraZoneList.Add(new CameraZone(this, new Rectangle(14 + (2*19), 2, 12, 20), ChunkID + 2, null, null, 15f, 15f, null, null, -1, false, -1, -1, -1, -1, 12f, 12f));
            // This is the broad zone for the chunk's own ChunkID, spanning x 14 to 54 and y 2 to
            // 26. The lava rock spawner at (36, 5) lies inside it.
            cameraZoneList.Add(new CameraZone(this, new Rectangle(14, 2, 40, 24), ChunkID, null, null, 15f, 15f, null, null, 0.48f, false, -1f, -1f, -1f, -1f, -1f, -1f));
        }

        public override void PopulateEntities()
        {
            //Lava Rocks
            Spawn_LavaRockSpawner(new Vector2(36, 5), 18, 2);

            //Air creatures
            SpawnGenericEnemy_Air(new Vector2(14, 8), false, true, false);
            SpawnGenericEnemy_Air(new Vector2(20, 12), false, true, false);
            SpawnGenericEnemy_Air(new Vector2(18, 15), false, true, false);
            SpawnGenericEnemy_Air(new Vector2(50, 12), false, true, false);
            SpawnGenericEnemy_Air(new Vector2(56, 10), false, true, false);
            
            //Ground creatures
            SpawnGenericEnemy_Ground(new Vector2(4, 19), false, null, true, false);
            SpawnGenericEnemy_Ground(new Vector2(48, 18), false, null, true, false);
        }
    }
}
