/*
 * Sets up one organic hazard chunk for endless mode. Grid setup loads its level layout and then
 * runs the shared base setup. One camera zone spans the whole 52 by 30 rectangle. Entity setup
 * places a regeneration block field at (26, 16) with a spore mine beside it, plus two air and two
 * ground enemies.
 */
#region
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace Bleed_II.EndlessMode
{
    [Serializable]
    public class EC_Virtual_Hazard_Organic8 : EChunk_Hazard
    {
        public EC_Virtual_Hazard_Organic8()
        {
            //Constructor
        }

        public override void InitializeGrids()
        {
            // Load base level data
            LoadLevel("Endless/Virtual/hazard/organic/hazard_organic_8");
            
            base.InitializeGrids();
        }

        public override void PopulateCameraZones()
        {
            // Whole chunk - zoomed 
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 0, 52, 30), ChunkID, null, null, 14f, 17f, null,
                null, -1f, false, 26f, 0.15f));
        }

        /// <summary>
        /// The field's last vector argument is 2 plus the difficulty cast to int, so a difficulty
        /// that converts to 1 gives (0, 3).
        /// </summary>
        public override void PopulateEntities()
        {
            // Spawn organic regeneration block field to the side different from spawn
            Spawn_OrganicRegenBlockField(
                new Vector2(26f, 16f),
                10, 20,
                new Vector2(0, 2 + (int)MIRIZODifficultyEngine.CurrentDifficulty));

            // Spawn some basic enemies
            SpawnGenericEnemy_Air(new Vector2(5, 14));

            Spawn_OrganicSporeMine(new Vector2(26, 15));

            SpawnGenericEnemy_Air(new Vector2(43, 14));

            SpawnGenericEnemy_Ground(new Vector2(9, 22));
            SpawnGenericEnemy_Ground(new Vector2(46, 22));
        }
    }
}
