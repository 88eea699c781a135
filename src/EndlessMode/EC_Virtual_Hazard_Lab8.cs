/*
 * Lab hazard chunk. It loads its layout, adds one 56 by 26 camera zone, and spawns a floor trap, a
 * ceiling patrol bot and three generic enemies. The patrol's fourth argument grows with
 * MIRIZODifficultyEngine.CurrentDifficulty, read when PopulateEntities runs.
 */
using System;
using Microsoft.Xna.Framework;

namespace Bleed_II.EndlessMode
{
    /// <summary>
    /// Lab hazard chunk mixing a laser trap with a patrolling laser bot.
    /// </summary>
    [Serializable]
    public class EC_Virtual_Hazard_Lab8 : EChunk_Hazard
    {
        public EC_Virtual_Hazard_Lab8() { }

        #region Methods

        //-------------------------------------
        public override void InitializeGrids()
        {
            LoadLevel("Endless/Virtual/hazard/lab/hazard_lab_8");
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
            // The floor trap uses angle 0 at y 24.5, and the patrol bot uses angle 180 along y 1.5
            // from x 28.5 to 50.5.
            Spawn_LabLaserBotTrap(new Vector2(20.5f, 24.5f), 0, false, true);
            // The fourth argument is 9 plus twice the difficulty's integer value, so 9 at 0, 11 at
            // 1 and 13 at 2.
            Spawn_LabLaserBotPatrol(new Vector2(28.5f, 1.5f), 180, new Vector2(50.5f, 1.5f), 9 + ((int)MIRIZODifficultyEngine.CurrentDifficulty * 2), false, true);
            SpawnGenericEnemy_Air(new Vector2(12, 12), false, true, true);
            SpawnGenericEnemy_Air(new Vector2(38, 13), false, true, true);
            // The ground enemy stands at x 46, inside the patrol's x range but on the floor.
            SpawnGenericEnemy_Ground(new Vector2(46, 24), false, null, true, true);
        }
        //-------------------------------------
        #endregion
    }
}
