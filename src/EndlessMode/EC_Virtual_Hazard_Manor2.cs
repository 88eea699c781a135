/*
 * Manor hazard chunk. It loads its layout, adds one 60 by 26 camera zone, and spawns two guppy
 * spawners at the top, a kitty hairball between them, and one ground and one air enemy. All spawn
 * points are fixed and do not depend on difficulty.
 */
using System;
using Microsoft.Xna.Framework;

namespace Bleed_II.EndlessMode
{
    /// <summary>
    /// Manor hazard chunk with guppy spawners above and below.
    /// </summary>
    [Serializable]
    public class EC_Virtual_Hazard_Manor2 : EChunk_Hazard
    {
        public EC_Virtual_Hazard_Manor2() { }

        #region Methods

        //-------------------------------------
        public override void InitializeGrids()
        {
            LoadLevel("Endless/Virtual/hazard/manor/hazard_manor_2");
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
            // The spawners sit at y 1, at x 20 and 40, which are thirds of the 60-wide zone. Both
            // take the same 2, 12 and 2 arguments.
            Spawn_ManorGuppySpawner(new Vector2(20, 1), 2, 12, 2);
            Spawn_ManorGuppySpawner(new Vector2(40, 1), 2, 12, 2);
            // The hairball sits at x 30, midway between the spawners. Its flags are false, false,
            // true, unlike the false, true, false used for the enemies here.
            Spawn_ManorKittyHairball(new Vector2(30, 10), false, false, true);
            SpawnGenericEnemy_Ground(new Vector2(50, 24), false, null, true, false);
            SpawnGenericEnemy_Air(new Vector2(12, 14), false, true, false);
        }
        //-------------------------------------
        #endregion
    }
}
