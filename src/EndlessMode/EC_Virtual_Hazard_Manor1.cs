/*
 * Manor hazard chunk. It loads its layout, adds one 56 by 26 camera zone, and spawns two kitty
 * barrels on the floor line plus two air enemies and one ground enemy. All spawn points are fixed
 * and do not depend on difficulty.
 */
using System;
using Microsoft.Xna.Framework;

namespace Bleed_II.EndlessMode
{
    /// <summary>
    /// Manor hazard chunk with rolling barrels.
    /// </summary>
    [Serializable]
    public class EC_Virtual_Hazard_Manor1 : EChunk_Hazard
    {
        public EC_Virtual_Hazard_Manor1() { }

        #region Methods

        //-------------------------------------
        public override void InitializeGrids()
        {
            LoadLevel("Endless/Virtual/hazard/manor/hazard_manor_1");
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
            // The barrels sit at x 44 and 28 on y 24, the same height as the ground enemies in the
            // other chunks.
            Spawn_ManorKittyBarrel(new Vector2(44, 24), false, true, false);
            Spawn_ManorKittyBarrel(new Vector2(28, 24), false, true, false);
            SpawnGenericEnemy_Air(new Vector2(16, 13), false, true, false);
            SpawnGenericEnemy_Air(new Vector2(36, 12), false, true, false);
            // The ground enemy at x 10 starts left of both barrels.
            SpawnGenericEnemy_Ground(new Vector2(10, 24), false, null, true, false);
        }
        //-------------------------------------
        #endregion
    }
}
