/*
 * Defines an endless-mode chunk from the standard_6_jumping level, with three camera zones, five
 * air enemies and three ground enemies. It adds a Manor or Lava hazard when the engine allows one.
 * In Manor, two guppy spawners are placed near the top at x 13 and x 53. In Lava, a single geyser
 * is placed at (35, 14).
 */
using Microsoft.Xna.Framework;
using System;

namespace Bleed_II.EndlessMode
{
    [Serializable]
    public class EC_Virtual_Standard6 : EChunk_Standard
    {
        public EC_Virtual_Standard6()
        {

        }

        public override void InitializeGrids()
        {
            LoadLevel("Endless/Virtual/standard/standard_6_jumping");

            base.InitializeGrids();
        }

        public override void PopulateCameraZones()
        {
            // The two 10-tile-wide edge zones sit at x 0 and x 60 and are tagged ChunkID + 1 and
            // ChunkID + 2. Each sets clampMinX_inTiles to 2 and uses different Y clamps on its
            // left and right sides.
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 0, 10, 23), ChunkID + 1, clampMinY_inTiles: 14, clampMaxY_inTiles: 14, clampMinX_inTiles: 2, clampMinY_rightSide_inTiles: 18, clampMaxY_rightSide_inTiles: 20));
            cameraZoneList.Add(new CameraZone(this, new Rectangle(60, 0, 10, 25), ChunkID + 2, clampMinY_inTiles: 18, clampMaxY_inTiles: 21, clampMinX_inTiles: 2, clampMinY_rightSide_inTiles: 17, clampMaxY_rightSide_inTiles: 17));
            // The central 54-tile zone runs from x 8 to x 62, so it overlaps each edge zone by two
            // tiles. It keeps ChunkID.
            cameraZoneList.Add(new CameraZone(this, new Rectangle(8, 0, 54, 35), ChunkID, null, null, 18, 21, null, 2, 0.475f));
        }

        public override void PopulateEntities()
        {
            SpawnGenericEnemy_Air(new Vector2(5, 16));
            // This air spawn faces right; the others keep the default.
            SpawnGenericEnemy_Air(new Vector2(22, 25), true);
            SpawnGenericEnemy_Air(new Vector2(33, 19));
            SpawnGenericEnemy_Air(new Vector2(37, 17));
            SpawnGenericEnemy_Air(new Vector2(48, 27));

            SpawnGenericEnemy_Ground(new Vector2(16, 20));
            SpawnGenericEnemy_Ground(new Vector2(39, 28));
            SpawnGenericEnemy_Ground(new Vector2(63, 23));

            EndlessEnvironmentType environmentType = MIRIZOEndlessModeEngine.CurrentEnvironment.GetEnvironmentType();
            // Environments other than Manor and Lava spawn no hazard and skip the
            // GetSpawnEnvironmentalHazard call.
            switch (environmentType)
            {
                case EndlessEnvironmentType.Manor:
                case EndlessEnvironmentType.Lava:
                    if (MIRIZOEndlessModeEngine.GetSpawnEnvironmentalHazard())
                    {
                        switch (environmentType)
                        {
                            case EndlessEnvironmentType.Manor:
                                Spawn_ManorGuppySpawner(new Vector2(13, 3), 2, 8, 2);
                                Spawn_ManorGuppySpawner(new Vector2(53, 3), 2, 8, 2);
                                break;
                            case EndlessEnvironmentType.Lava:
                                Spawn_LavaGeyser(new Vector2(35, 14), direction: 2);
                                break;
                        }
                    }
                    break;
            }
        }
    }
}
