/*
 * Defines one security hazard chunk. It loads its layout, registers a single 56 by 26 camera zone,
 * and spawns two laser traps, a squid, a drone and a ground enemy.
 */
using System;
using Microsoft.Xna.Framework;

namespace Bleed_II.EndlessMode
{
    /// <summary>
    /// Security hazard chunk with sweeping laser traps.
    /// </summary>
    [Serializable]
    public class EC_Virtual_Hazard_Security1 : EChunk_Hazard
    {
        public EC_Virtual_Hazard_Security1() { }

        #region Methods

        //-------------------------------------
        public override void InitializeGrids()
        {
            LoadLevel("Endless/Virtual/hazard/security/hazard_security_1");
            base.InitializeGrids();
        }
        //-------------------------------------
        public override void PopulateCameraZones()
        {
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 0, 56, 26), ChunkID, null, null, 15f, 15f, null));
        }
        //-------------------------------------
        public override void PopulateEntities()
        {
            // The two traps share the same timing arguments and differ only in the final flag.
            // They sit at X 18 and 38, ten either side of the squid at 28.
            Spawn_SecurityLaserTrap(new Vector2(18, 1), 150, 210, false);
            Spawn_SecurityLaserTrap(new Vector2(38, 1), 150, 210, true);
            Spawn_SecuritySquid(new Vector2(28, 12), false);
            Spawn_SecurityDrone(new Vector2(44, 14), false);
            SpawnGenericEnemy_Ground(new Vector2(10, 24), false, null, true, false);
        }
        //-------------------------------------
        #endregion
    }
}
