/*
 * Lava hazard chunk. It loads its layout, adds one 56 by 26 camera zone, and spawns two rock
 * spawners high in the chunk, two air enemies and one ground enemy. All spawn points are fixed and
 * do not depend on difficulty.
 */
using System;
using Microsoft.Xna.Framework;

namespace Bleed_II.EndlessMode
{
    /// <summary>
    /// Lava hazard chunk with falling rocks over the floor.
    /// </summary>
    [Serializable]
    public class EC_Virtual_Hazard_Lava1 : EChunk_Hazard
    {
        public EC_Virtual_Hazard_Lava1() { }

        #region Methods

        //-------------------------------------
        public override void InitializeGrids()
        {
            LoadLevel("Endless/Virtual/hazard/lava/hazard_lava_1");
            base.InitializeGrids();
        }
        //-------------------------------------
        public override void PopulateCameraZones()
        {
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 0, 56, 26), ChunkID, null, null, 15, 15, null));
        }
        //-------------------------------------
        public override void PopulateEntities()
        {
            // The two rock spawners are at x 20 and 38, both at y 4, and take the same 14 and 2
            // arguments.
            Spawn_LavaRockSpawner(new Vector2(20, 4), 14, 2);
            Spawn_LavaRockSpawner(new Vector2(38, 4), 14, 2);
            // Every enemy here passes false as its last flag, as in the other lava chunks, where
            // the lab chunks pass true.
            SpawnGenericEnemy_Air(new Vector2(14, 14), false, true, false);
            SpawnGenericEnemy_Air(new Vector2(44, 13), false, true, false);
            SpawnGenericEnemy_Ground(new Vector2(30, 24), false, null, true, false);
        }
        //-------------------------------------
        #endregion
    }
}
