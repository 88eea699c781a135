/*
 * Sets up a lava hazard chunk that loads hazard_lava_7, registers three camera zones and spawns
 * two lava geysers plus air and ground enemies at fixed points. It uses the same three overrides
 * of EChunk_Hazard as the other chunks, with geysers in place of a lava rock spawner.
 */
using System;
using Microsoft.Xna.Framework;

namespace Bleed_II.EndlessMode
{
    [Serializable]
    public class EC_Virtual_Hazard_Lava7 : EChunk_Hazard
    {        
        public EC_Virtual_Hazard_Lava7()
            : base()
        {
        }

        public override void InitializeGrids()
        {
            LoadLevel("Endless/Virtual/hazard/lava/hazard_lava_7");
            base.InitializeGrids();
        }

        public override void PopulateCameraZones()
        {
            // The two small zones, x 17 to 27 and x 35 to 45, differ only in their rectangles, and
            // both lead to ChunkID + 1. The wide zone after them spans x 0 to 62 and y 3 to 35 for
            // the chunk itself.
            cameraZoneList.Add(new CameraZone(this, new Rectangle(17, 26, 10, 8), ChunkID + 1, null, null, 10f, 25f, null, null, -1, false, -1, -1, -1, -1, -1f, -1f));
            cameraZoneList.Add(new CameraZone(this, new Rectangle(35, 30, 10, 4), ChunkID + 1, null, null, 10f, 25f, null, null, -1, false, -1, -1, -1, -1, -1f, -1f));
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 3, 62, 32), ChunkID, null, null, 9f, 14f, null, 4, -1, true, -1f, -1f, -1f, -1f, 22f, 26f));
        }

        public override void PopulateEntities()
        {
            //Lava geysers
            Spawn_LavaGeyser(new Vector2(22, 9), 2);
            Spawn_LavaGeyser(new Vector2(40, 13), 2);

            //Air creatures
            SpawnGenericEnemy_Air(new Vector2(9, 13), false, true, false);
            SpawnGenericEnemy_Air(new Vector2(20, 16), false, true, false);
            SpawnGenericEnemy_Air(new Vector2(22, 20), false, true, false);
            SpawnGenericEnemy_Air(new Vector2(42, 18), false, true, false);
            SpawnGenericEnemy_Air(new Vector2(51, 23), false, true, false);
            
            //Ground creatures
            SpawnGenericEnemy_Ground(new Vector2(4, 19), false, null, true, false);
            SpawnGenericEnemy_Ground(new Vector2(54, 30), false, null, true, false);
        }
    }
}
