/*
 * Defines an endless-mode hazard chunk with one camera zone over its 58 by 36 tiles, three
 * OrganicRegenBlockFields ten columns apart, two ground enemies and three air enemies. It has no
 * per-frame logic of its own.
 */
using Microsoft.Xna.Framework;
using System;

namespace Bleed_II.EndlessMode
{
    [Serializable]
    public class EC_Virtual_Hazard_Organic3 : EChunk_Hazard
    {
        public EC_Virtual_Hazard_Organic3()
            : base()
        {

        }

        public override void InitializeGrids()
        {
            LoadLevel(@"Endless/Virtual/hazard/organic/hazard_organic_3");
            base.InitializeGrids();
        }

        public override void PopulateCameraZones()
        {
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 0, 58, 36), ChunkID, null, null, 17f, 17f, null, null, -1f, false, -1f, -1f, -1f, -1f, 24f, 24f));
        }

        public override void PopulateEntities()
        {
            // The fields sit at rows 17, 19 and 21 and alternate the sign of their Y component. At
            // integer difficulty 1 the vectors are (0, -2), (0, 2) and (0, -2).
            Spawn_OrganicRegenBlockField(new Vector2(20f, 17f), 10, 18, new Vector2(0f, -1 - (int)MIRIZODifficultyEngine.CurrentDifficulty), false, false);
            Spawn_OrganicRegenBlockField(new Vector2(30f, 19f), 10, 18, new Vector2(0f, 1 + (int)MIRIZODifficultyEngine.CurrentDifficulty), false, false);
            Spawn_OrganicRegenBlockField(new Vector2(40f, 21f), 10, 18, new Vector2(0f, -1 - (int)MIRIZODifficultyEngine.CurrentDifficulty), false, false);

            SpawnGenericEnemy_Ground(new Vector2(5f, 24f), false, null, true, false);
            SpawnGenericEnemy_Ground(new Vector2(55f, 31f), false, null, true, false);

            SpawnGenericEnemy_Air(new Vector2(20f, 13f), false, true, false);
            SpawnGenericEnemy_Air(new Vector2(30f, 21f), false, true, false);
            SpawnGenericEnemy_Air(new Vector2(41f, 18f), false, true, false);
        }
    }
}
