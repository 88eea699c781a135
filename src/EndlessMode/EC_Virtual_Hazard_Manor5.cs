/*
 * Manor hazard chunk. It loads its layout, adds one 56 by 26 camera zone, and spawns two kitties
 * and a barrel along the floor line, a lil guppy swarm and an air enemy. All spawn points are
 * fixed and do not depend on difficulty.
 */
using System;
using Microsoft.Xna.Framework;

namespace Bleed_II.EndlessMode
{
    /// <summary>
    /// Manor hazard chunk with kitties, barrels and a lil guppy swarm.
    /// </summary>
    [Serializable]
    public class EC_Virtual_Hazard_Manor5 : EChunk_Hazard
    {
        public EC_Virtual_Hazard_Manor5() { }

        #region Methods

        //-------------------------------------
        public override void InitializeGrids()
        {
            LoadLevel("Endless/Virtual/hazard/manor/hazard_manor_5");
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
            // The kitties at x 20 and 34 and the barrel at x 48 share y 24, spaced 14 apart.
            Spawn_ManorKitty(new Vector2(20, 24), false, true, false);
            Spawn_ManorKitty(new Vector2(34, 24), false, true, false);
            Spawn_ManorKittyBarrel(new Vector2(48, 24), false, true, false);
            // The swarm sits at mid-height (28, 12), with 3 as its second argument.
            Spawn_ManorLilGuppySwarm(new Vector2(28, 12), 3);
            SpawnGenericEnemy_Air(new Vector2(42, 12), false, true, false);
        }
        //-------------------------------------
        #endregion
    }
}
