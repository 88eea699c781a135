/*
 * Lava hazard chunk. It loads its layout, adds one 64 by 26 camera zone, and spawns one rock
 * spawner, two floor geysers and three generic enemies. All spawn points are fixed and do not
 * depend on difficulty.
 */
using System;
using Microsoft.Xna.Framework;

namespace Bleed_II.EndlessMode
{
    /// <summary>
    /// Lava hazard chunk with falling rocks and floor geysers.
    /// </summary>
    [Serializable]
    public class EC_Virtual_Hazard_Lava8 : EChunk_Hazard
    {
        public EC_Virtual_Hazard_Lava8() { }

        #region Methods

        //-------------------------------------
        public override void InitializeGrids()
        {
            LoadLevel("Endless/Virtual/hazard/lava/hazard_lava_8");
            base.InitializeGrids();
        }
        //-------------------------------------
        public override void PopulateCameraZones()
        {
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 0, 64, 26), ChunkID, null, null, 15, 15, null));
        }
        //-------------------------------------
        public override void PopulateEntities()
        {
            // The single rock spawner sits at x 32, half of the 64-wide zone. It passes 18 where
            // Lava1's spawners pass 14.
            Spawn_LavaRockSpawner(new Vector2(32, 4), 18, 2);
            // The geysers at x 16 and 48 are 16 either side of the rock spawner, at the zone's
            // bottom edge y 25.
            Spawn_LavaGeyser(new Vector2(16, 25), 0);
            Spawn_LavaGeyser(new Vector2(48, 25), 0);
            SpawnGenericEnemy_Air(new Vector2(24, 13), false, true, false);
            SpawnGenericEnemy_Air(new Vector2(40, 13), false, true, false);
            // The ground enemy at x 56 stands beyond the right-hand geyser.
            SpawnGenericEnemy_Ground(new Vector2(56, 24), false, null, true, false);
        }
        //-------------------------------------
        #endregion
    }
}
