/*
 * Defines one endless-mode chunk. InitializeGrids loads the standard_2_turrets level and then runs
 * the base grid setup. PopulateCameraZones registers three camera zones. PopulateEntities places
 * two turrets, three ground enemies and three air enemies, all at tile positions. It adds a hazard
 * only in Lava or Tumble, and only when the engine's GetSpawnEnvironmentalHazard returns true.
 */
using Microsoft.Xna.Framework;
using System;

namespace Bleed_II.EndlessMode
{
    [Serializable]
    public class EC_Virtual_Standard2 : EChunk_Standard
    {
        public EC_Virtual_Standard2()
        {

        }

        public override void InitializeGrids()
        {
            LoadLevel("Endless/Virtual/standard/standard_2_turrets");

            base.InitializeGrids();
        }

        public override void PopulateCameraZones()
        {
            // The two 16-tile-wide zones sit at opposite ends, x 0 and x 48, and their Y clamps
            // mirror each other: 13 on the left side and 16 on the right for the first, swapped
            // for the second.
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 3, 16, 20), ChunkID, clampMinY_inTiles: 13, clampMaxY_inTiles: 13, clampMinY_rightSide_inTiles: 16, clampMaxY_rightSide_inTiles: 16));
            cameraZoneList.Add(new CameraZone(this, new Rectangle(48, 4, 16, 20), ChunkID, clampMinY_inTiles: 16, clampMaxY_inTiles: 16, clampMinY_rightSide_inTiles: 13, clampMaxY_rightSide_inTiles: 13));
            // This zone spans the full 64-tile width and covers both end zones, with a single
            // fixed Y clamp of 16.
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 3, 64, 24), ChunkID, clampMinY_inTiles: 16, clampMaxY_inTiles: 16));
        }

        public override void PopulateEntities()
        {
            SpawnGenericEnemy_Turret(new Vector2(12, 8), 125);
            SpawnGenericEnemy_Turret(new Vector2(31, 25), 50);

            SpawnGenericEnemy_Ground(new Vector2(7, 19));
            SpawnGenericEnemy_Ground(new Vector2(18, 20));
            SpawnGenericEnemy_Ground(new Vector2(59, 19));

            SpawnGenericEnemy_Air(new Vector2(44, 11));
            SpawnGenericEnemy_Air(new Vector2(47, 10));
            SpawnGenericEnemy_Air(new Vector2(3, 12));

            EndlessEnvironmentType environmentType = MIRIZOEndlessModeEngine.CurrentEnvironment.GetEnvironmentType();
            // Environments other than Lava and Tumble match no case, so they spawn no hazard and
            // never call GetSpawnEnvironmentalHazard.
            switch (environmentType)
            {
                case EndlessEnvironmentType.Lava:
                case EndlessEnvironmentType.Tumble:
                    if (MIRIZOEndlessModeEngine.GetSpawnEnvironmentalHazard())
                    {
                        switch (environmentType)
                        {
                            case EndlessEnvironmentType.Lava:
                                Spawn_LavaGeyser(new Vector2(47, 7), direction: 2);
                                Spawn_LavaGeyser(new Vector2(27, 10), direction: 2);
                                break;
                            case EndlessEnvironmentType.Tumble:
                                Spawn_TumbleBlobSpawner(new Vector2(27, 9.5f), 2, 6);
                                break;
                        }
                    }
                    break;
            }
        }
    }
}
