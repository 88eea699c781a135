/*
 * Lab hazard chunk. It loads its layout, adds one 52 by 26 camera zone, and spawns three laser
 * traps and three generic enemies at fixed positions. The zone's rectangle starts at the origin
 * with the same height as the other hazard chunks.
 */
using System;
using Microsoft.Xna.Framework;

namespace Bleed_II.EndlessMode
{
    /// <summary>
    /// Lab hazard chunk with laser traps in the floor and ceiling.
    /// </summary>
    [Serializable]
    public class EC_Virtual_Hazard_Lab4 : EChunk_Hazard
    {
        public EC_Virtual_Hazard_Lab4() { }

        #region Methods

        //-------------------------------------
        public override void InitializeGrids()
        {
            LoadLevel("Endless/Virtual/hazard/lab/hazard_lab_4");
            base.InitializeGrids();
        }
        //-------------------------------------
        public override void PopulateCameraZones()
        {
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 0, 52, 26), ChunkID, null, null, 15, 15, null));
        }
        //-------------------------------------
        public override void PopulateEntities()
        {
            // The floor traps use y 24.5 and angle 0, and the ceiling trap uses y 1.5 and angle
            // 180. This puts them near opposite edges of the 26-high zone, at x 16.5, 26.5 and
            // 36.5.
            Spawn_LabLaserBotTrap(new Vector2(16.5f, 24.5f), 0, false, true);
            Spawn_LabLaserBotTrap(new Vector2(26.5f, 1.5f), 180, false, true);
            Spawn_LabLaserBotTrap(new Vector2(36.5f, 24.5f), 0, false, true);
            // The two air enemies sit at mid-height between the traps. The ground enemy sits at y
            // 24, past the last trap at x 36.5.
            SpawnGenericEnemy_Air(new Vector2(22, 14), false, true, true);
            SpawnGenericEnemy_Air(new Vector2(32, 12), false, true, true);
            SpawnGenericEnemy_Ground(new Vector2(46, 24), false, null, true, true);
        }
        //-------------------------------------
        #endregion
    }
}
