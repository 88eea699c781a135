/*
 * Lava hazard chunk. It loads its layout, adds one 56 by 26 camera zone, and spawns two ceiling
 * geysers, two lava flyers and a ground enemy. All spawn points are fixed and do not depend on
 * difficulty.
 */
using System;
using Microsoft.Xna.Framework;

namespace Bleed_II.EndlessMode
{
    /// <summary>
    /// Lava hazard chunk with ceiling geysers and flyers.
    /// </summary>
    [Serializable]
    public class EC_Virtual_Hazard_Lava5 : EChunk_Hazard
    {
        public EC_Virtual_Hazard_Lava5() { }

        #region Methods

        //-------------------------------------
        public override void InitializeGrids()
        {
            LoadLevel("Endless/Virtual/hazard/lava/hazard_lava_5");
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
            // The ceiling geysers at y 1 pass 2 as their second argument, where the floor geysers
            // in Lava4 and Lava8 at y 25 pass 0.
            Spawn_LavaGeyser(new Vector2(18, 1), 2);
            Spawn_LavaGeyser(new Vector2(36, 1), 2);
            // The flyers take the same flag pattern as the generic air enemies in the other lava
            // chunks.
            Spawn_LavaFlyer(new Vector2(26, 12), false, true, false);
            Spawn_LavaFlyer(new Vector2(44, 14), false, true, false);
            SpawnGenericEnemy_Ground(new Vector2(28, 24), false, null, true, false);
        }
        //-------------------------------------
        #endregion
    }
}
