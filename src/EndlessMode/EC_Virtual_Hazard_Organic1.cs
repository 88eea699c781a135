/*
 * Defines an endless-mode hazard chunk with one camera zone, one OrganicRegenBlockField, two air
 * enemies and two ground enemies. It has no per-frame logic of its own.
 */
using Microsoft.Xna.Framework;
using System;

namespace Bleed_II.EndlessMode
{
    [Serializable]
    public class EC_Virtual_Hazard_Organic1 : EChunk_Hazard
    {
        public EC_Virtual_Hazard_Organic1()
            : base()
        {

        }

        public override void InitializeGrids()
        {
            LoadLevel(@"Endless/Virtual/hazard/organic/hazard_organic_1");
            base.InitializeGrids();
        }

        public override void PopulateCameraZones()
        {
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 0, 54, 24), ChunkID, null, null, 13f, 13f, null, null, -1f, false, -1f, -1f, 12f, 0.2f, 13f, 15f));
        }

        public override void PopulateEntities()
        {
            // The vector's Y grows with difficulty: integer difficulty 0 gives (0, 1), and 2 gives
            // (0, 3).
            Spawn_OrganicRegenBlockField(new Vector2(24.5f, 12f), 15, 14, new Vector2(0f, 1 + (int)MIRIZODifficultyEngine.CurrentDifficulty), false, true);

            SpawnGenericEnemy_Air(new Vector2(20f, 13f), false, true, false);
            SpawnGenericEnemy_Air(new Vector2(28f, 10f), false, true, false);

            SpawnGenericEnemy_Ground(new Vector2(7f, 19f), false, null, true, false);
            SpawnGenericEnemy_Ground(new Vector2(43f, 21f), false, null, true, false);
        }
    }
}
