/*
 * Lava hazard chunk. It loads its layout, adds one 60 by 26 camera zone, and spawns four floor
 * geysers and two air enemies. All spawn points are fixed and do not depend on difficulty.
 */
using System;
using Microsoft.Xna.Framework;

namespace Bleed_II.EndlessMode
{
    /// <summary>
    /// Lava hazard chunk with geysers in the floor.
    /// </summary>
    [Serializable]
    public class EC_Virtual_Hazard_Lava4 : EChunk_Hazard
    {
        public EC_Virtual_Hazard_Lava4() { }

        #region Methods

        //-------------------------------------
        public override void InitializeGrids()
        {
            LoadLevel("Endless/Virtual/hazard/lava/hazard_lava_4");
            base.InitializeGrids();
        }
        //-------------------------------------
        public override void PopulateCameraZones()
        {
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 0, 60, 26), ChunkID, null, null, 15, 15, null));
        }
        //-------------------------------------
        public override void PopulateEntities()
        {
            // The geysers sit at y 25, the bottom edge of the 26-high zone, spaced 12 apart from x
            // 14 to x 50. Each passes 0 as its second argument.
            Spawn_LavaGeyser(new Vector2(14, 25), 0);
            Spawn_LavaGeyser(new Vector2(26, 25), 0);
            Spawn_LavaGeyser(new Vector2(38, 25), 0);
            Spawn_LavaGeyser(new Vector2(50, 25), 0);
            // The air enemies at x 20 and 44 fall between the geyser columns, each 6 from the
            // nearest geyser.
            SpawnGenericEnemy_Air(new Vector2(20, 13), false, true, false);
            SpawnGenericEnemy_Air(new Vector2(44, 13), false, true, false);
        }
        //-------------------------------------
        #endregion
    }
}
