#region
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace Bleed_II.EndlessMode
{
    [Serializable]
    public class EC_Virtual_Hazard_Organic6 : EChunk_Hazard
    {
        public EC_Virtual_Hazard_Organic6()
        {
            //Constructor
        }

        public override void InitializeGrids()
        {
            // Load base level data
            LoadLevel("Endless/Virtual/hazard/organic/hazard_organic_6");
            
            // Must run after LoadLevel so the base grid setup works on this chunk's loaded layout
            // rather than an empty one.
            base.InitializeGrids();
        }

        public override void PopulateCameraZones()
        {
            // Middle area - medium zoom, vertical scrolling
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 36, 12, 18), ChunkID + 1, null, null, 46f, 46f,
                null, null));

            // Top right area - medium zoom, wall follow
            cameraZoneList.Add(new CameraZone(this, new Rectangle(48, 0, 12, 27), ChunkID + 2, null, null, 16f, 16f,
                null, -3, -1, true));

            // Main area - zoomed in, boxed, depth changes
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 0, 60, 58), ChunkID, null, null, 18f, 46f,
                null, -3, 0.47f, true, 30f, 0.3f));
        }

        public override void PopulateEntities()
        {
            // Spawn organic regeneration block field to the side different from spawn
            Spawn_OrganicRegenBlockField(
                new Vector2(30f, 32f),
                20, 44,
                new Vector2(0, (int)MIRIZODifficultyEngine.CurrentDifficulty),
                true);

            // Picks one of two invader spots at random, so each load places exactly one invader.
            if (MIRIZOEndlessModeEngine.GetRandomBool())
            {
                Spawn_Invader(new Vector2(17, 33), null, true, false);
            }
            else
            {
                // Only invaderWeapon is named, so the other optional arguments keep their defaults,
                // unlike the call above.
                Spawn_Invader(new Vector2(43, 34), invaderWeapon: null);
            }

            // Spawn some basic enemies
            SpawnGenericEnemy_Air(new Vector2(34, 46));
            SpawnGenericEnemy_Air(new Vector2(26, 15));

            SpawnGenericEnemy_Ground(new Vector2(10, 52));
            SpawnGenericEnemy_Ground(new Vector2(51, 20));
        }
    }
}
