/*
 * Defines an endless-mode hazard chunk with three camera zones, each tied to a different chunk ID
 * offset. It also spawns one OrganicRegenBlockField whose vector scales with difficulty, plus
 * three air and three ground enemies.
 */
using Microsoft.Xna.Framework;
using System;

namespace Bleed_II.EndlessMode
{
    [Serializable]
    public class EC_Virtual_Hazard_Organic2 : EChunk_Hazard
    {
        public EC_Virtual_Hazard_Organic2()
            : base()
        {

        }

        public override void InitializeGrids()
        {
            LoadLevel(@"Endless/Virtual/hazard/organic/hazard_organic_2");
            base.InitializeGrids();
        }

        public override void PopulateCameraZones()
        {
            // The two narrow zones at the left and right edges overlap the wide central zone added
            // last, at columns 16 to 18 and at column 61.
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 0, 19, 25), ChunkID + 1, null, null, 14f, 14f, null, null, -1f, false, -1f, -1f, 26f, 0.4f, 14f, 22f));
            cameraZoneList.Add(new CameraZone(this, new Rectangle(61, 0, 15, 29), ChunkID + 2, null, null, 20f, 25f, null, null, -1f, false, -1f, -1f, 26f, 0.4f, 20f, 20f));
            cameraZoneList.Add(new CameraZone(this, new Rectangle(16, 0, 46, 42), ChunkID, null, null, 23f, 32f, null, null, -1f, false, -1f, -1f, 28f, 0.4f));
        }

        public override void PopulateEntities()
        {
            // The X component is negative and grows with difficulty: integer difficulty 0 gives
            // (-1, 0), and 3 gives (-4, 0).
            Spawn_OrganicRegenBlockField(new Vector2(38f, 33.5f), 38, 15, new Vector2(-1f - (int)MIRIZODifficultyEngine.CurrentDifficulty, 0f), true, false);

            SpawnGenericEnemy_Air(new Vector2(35f, 30f), false, true, false);
            SpawnGenericEnemy_Air(new Vector2(40f, 34f), false, true, false);
            SpawnGenericEnemy_Air(new Vector2(50f, 27f), false, true, false);

            SpawnGenericEnemy_Ground(new Vector2(4f, 21f), false, null, true, false);
            SpawnGenericEnemy_Ground(new Vector2(16f, 23f), false, null, true, false);
            SpawnGenericEnemy_Ground(new Vector2(65f, 24f), false, null, true, false);
        }
    }
}
