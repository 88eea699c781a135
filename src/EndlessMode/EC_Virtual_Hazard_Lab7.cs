/*
 * Lab hazard chunk. It loads its layout, adds one 60 by 28 camera zone, and spawns two patrolling
 * laser bots, an air enemy and a turret. Each bot's fourth argument grows with
 * MIRIZODifficultyEngine.CurrentDifficulty, read when PopulateEntities runs.
 */
using System;
using Microsoft.Xna.Framework;

namespace Bleed_II.EndlessMode
{
    /// <summary>
    /// Lab hazard chunk with two laser bots patrolling the floor and the ceiling.
    /// </summary>
    [Serializable]
    public class EC_Virtual_Hazard_Lab7 : EChunk_Hazard
    {
        public EC_Virtual_Hazard_Lab7() { }

        #region Methods

        //-------------------------------------
        public override void InitializeGrids()
        {
            LoadLevel("Endless/Virtual/hazard/lab/hazard_lab_7");
            base.InitializeGrids();
        }
        //-------------------------------------
        public override void PopulateCameraZones()
        {
            // This call passes 0.475f and false after the null, where Lab4 and Lab8 stop at the
            // null.
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 0, 60, 28), ChunkID, null, null, 16, 16, null, null, 0.475f, false));
        }
        //-------------------------------------
        public override void PopulateEntities()
        {
            // The floor bot runs from x 10.5 and the ceiling bot from x 12.5, both to x 48.5 at
            // the same height. The fourth argument is 9 plus twice the difficulty's integer value,
            // so 9 at 0, 11 at 1 and 13 at 2.
            Spawn_LabLaserBotPatrol(new Vector2(10.5f, 25.5f), 0, new Vector2(48.5f, 25.5f), 9 + ((int)MIRIZODifficultyEngine.CurrentDifficulty * 2), false, true);
            Spawn_LabLaserBotPatrol(new Vector2(12.5f, 1.5f), 180, new Vector2(48.5f, 1.5f), 9 + ((int)MIRIZODifficultyEngine.CurrentDifficulty * 2), false, true);
            SpawnGenericEnemy_Air(new Vector2(30, 12), false, true, true);
            // The turret sits near the right end at x 54, with -120 as its second argument.
            SpawnGenericEnemy_Turret(new Vector2(54, 10), -120, null, false, true);
        }
        //-------------------------------------
        #endregion
    }
}
