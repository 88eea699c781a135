#region
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace Bleed_II.EndlessMode
{
    [Serializable]
    public class EC_Virtual_Hazard_Organic7 : EChunk_Hazard
    {
        public EC_Virtual_Hazard_Organic7()
        {
            //Constructor
        }

        public override void InitializeGrids()
        {
            // Load base level data
            LoadLevel("Endless/Virtual/hazard/organic/hazard_organic_7");
            
            base.InitializeGrids();
        }

        public override void PopulateCameraZones()
        {
            // Left area - medium zoom, middle height
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 30, 14, 24), ChunkID + 1, null, null, 45f, 45f,
                null, null, clampMinY_rightSide_inTiles: 43f, clampMaxY_rightSide_inTiles: 43f));

            // Right area - zoomed out, wall follow
            cameraZoneList.Add(new CameraZone(this, new Rectangle(43, 0, 17, 26), ChunkID + 2, null, null,
                15f, 24f, null, -2, -1, true, clampMinY_rightSide_inTiles: 18f, clampMaxY_rightSide_inTiles: 18f));

            // Top middle area - zoomed out but small, middle follow
            cameraZoneList.Add(new CameraZone(this, new Rectangle(11, 17, 11, 18), ChunkID, 21f, null, 15f, 43f,
                null, -3, -1, true, 28.5f, 0.35f));

            // Bottom middle area - zoomed out but small, middle follow
            cameraZoneList.Add(new CameraZone(this, new Rectangle(35, 27, 11, 18), ChunkID, null, 35f, 15f, 43f, null,
                -3, -1, true, 28.5f, 0.35f));

            // Whole chunk - zoomed out, centered
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 0, 60, 58), ChunkID, null, null, 15f, 43f, null,
                -3, -1, true, 28.5f, 0.35f));
        }

        public override void PopulateEntities()
        {
            // Spawn organic regeneration block field to the side different from spawn
            Spawn_OrganicRegenBlockField(
                new Vector2(28.5f, 29f),
                15, 44,
                new Vector2(0, 2 + (int)MIRIZODifficultyEngine.CurrentDifficulty),
                true);

            // Spawn some basic enemies
            SpawnGenericEnemy_Air(new Vector2(27, 17));
            // These two air enemies take extra flags that the plain spawns at 27,17 and 29,45
            // leave at their defaults.
            SpawnGenericEnemy_Air(new Vector2(16, 24), true, false, true);
            SpawnGenericEnemy_Air(new Vector2(18, 28), true, false, true);
            SpawnGenericEnemy_Air(new Vector2(29, 45));

            SpawnGenericEnemy_Ground(new Vector2(6, 51));
            // The two ground enemies near 41 to 43 share the same flag set, unlike the ones at the
            // chunk edges.
            SpawnGenericEnemy_Ground(new Vector2(41, 43), false, null, false, true);
            SpawnGenericEnemy_Ground(new Vector2(43, 36), false, null, false, true);
            SpawnGenericEnemy_Ground(new Vector2(51, 22));
        }
    }
}
