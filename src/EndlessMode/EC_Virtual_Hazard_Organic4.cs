/*
 * Organic hazard chunk. It loads its layout, adds one 56 by 26 camera zone, and spawns a
 * regenerating block field, a spore mine, a spore chaser and a ground enemy. Only the block
 * field's vector reads MIRIZODifficultyEngine.CurrentDifficulty, at the moment PopulateEntities
 * runs.
 */
using System;
using Microsoft.Xna.Framework;

namespace Bleed_II.EndlessMode
{
    /// <summary>
    /// Organic hazard chunk blocked by a regenerating wall.
    /// </summary>
    [Serializable]
    public class EC_Virtual_Hazard_Organic4 : EChunk_Hazard
    {
        public EC_Virtual_Hazard_Organic4() { }

        #region Methods

        //-------------------------------------
        public override void InitializeGrids()
        {
            LoadLevel("Endless/Virtual/hazard/organic/hazard_organic_4");
            base.InitializeGrids();
        }
        //-------------------------------------
        public override void PopulateCameraZones()
        {
            // Passes 14f as floats where the other hazard chunks pass the integer 15.
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 0, 56, 26), ChunkID, null, null, 14f, 14f, null));
        }
        //-------------------------------------
        public override void PopulateEntities()
        {
            // The field is centred at x 28, half of the 56-wide zone, and takes 6 and 22. The
            // vector's y part is 1 plus the difficulty's integer value, so it is 1 at 0, 2 at 1
            // and 3 at 2, and its x part is always 0.
            Spawn_OrganicRegenBlockField(new Vector2(28f, 14f), 6, 22, new Vector2(0f, 1 + (int)MIRIZODifficultyEngine.CurrentDifficulty), false, true);
            // The mine at x 16 and the chaser at x 42 sit on opposite sides of the field at the
            // same height, y 12.
            Spawn_OrganicSporeMine(new Vector2(16, 12));
            Spawn_OrganicSporeChaser(new Vector2(42, 12));
            SpawnGenericEnemy_Ground(new Vector2(46, 24), false, null, true, false);
        }
        //-------------------------------------
        #endregion
    }
}
