/*
 * Defines one organic hazard chunk. It loads its level layout, registers a single camera zone, and
 * places a regenerating block field, two spore chasers, a spore mine and a ground enemy on that
 * layout.
 */
using System;
using Microsoft.Xna.Framework;

namespace Bleed_II.EndlessMode
{
    /// <summary>
    /// Organic hazard chunk with a regenerating ceiling and spores.
    /// </summary>
    [Serializable]
    public class EC_Virtual_Hazard_Organic5 : EChunk_Hazard
    {
        public EC_Virtual_Hazard_Organic5() { }

        #region Methods

        //-------------------------------------
        public override void InitializeGrids()
        {
            LoadLevel("Endless/Virtual/hazard/organic/hazard_organic_5");
            base.InitializeGrids();
        }
        //-------------------------------------
        public override void PopulateCameraZones()
        {
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 0, 60, 26), ChunkID, null, null, 14f, 14f, null));
        }
        //-------------------------------------
        public override void PopulateEntities()
        {
            // The field sits at X 30, the middle of the 60-wide camera zone. Its vector argument
            // grows with difficulty: a difficulty whose integer value is 2 gives (3, 0).
            Spawn_OrganicRegenBlockField(new Vector2(30f, 6f), 30, 8, new Vector2(1 + (int)MIRIZODifficultyEngine.CurrentDifficulty, 0f), true, false);
            Spawn_OrganicSporeChaser(new Vector2(14, 16));
            Spawn_OrganicSporeChaser(new Vector2(46, 16));
            Spawn_OrganicSporeMine(new Vector2(30, 18));
            SpawnGenericEnemy_Ground(new Vector2(22, 24), false, null, true, false);
        }
        //-------------------------------------
        #endregion
    }
}
