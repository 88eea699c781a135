/*
 * Defines a standard chunk with an invader, two ground enemies, two air enemies and an optional
 * environment hazard. PopulateEntities always spawns the fixed enemies, then reads the current
 * environment type. Only for Manor and Lava does it ask the engine whether to add a hazard, and
 * only on a yes does it spawn one matched to that environment.
 */
using System;
using Microsoft.Xna.Framework;

namespace Bleed_II.EndlessMode
{
    /// <summary>
    /// Short standard chunk with a few ground and air enemies.
    /// </summary>
    [Serializable]
    public class EC_Virtual_Standard11 : EChunk_Standard
    {
        public EC_Virtual_Standard11() { }

        #region Methods

        //-------------------------------------
        public override void InitializeGrids()
        {
            LoadLevel("Endless/Virtual/standard/standard_11_easy");
            base.InitializeGrids();
        }
        //-------------------------------------
        public override void PopulateCameraZones()
        {
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 0, 48, 24), ChunkID, null, null, 14, 14, null));
        }
        //-------------------------------------
        public override void PopulateEntities()
        {
            Spawn_Invader(new Vector2(26, 22), null, false, true);
            SpawnGenericEnemy_Ground(new Vector2(14, 22), false, null, true, false);
            SpawnGenericEnemy_Ground(new Vector2(40, 22), false, null, true, false);
            SpawnGenericEnemy_Air(new Vector2(20, 12), false, true, false);
            SpawnGenericEnemy_Air(new Vector2(34, 13), false, true, false);
            // The outer switch decides whether the engine is asked at all. For any environment
            // other than Manor or Lava, GetSpawnEnvironmentalHazard is never called and nothing
            // extra spawns.
            EndlessEnvironmentType envType = MIRIZOEndlessModeEngine.CurrentEnvironment.GetEnvironmentType();
            switch (envType)
            {
                case EndlessEnvironmentType.Manor:
                case EndlessEnvironmentType.Lava:
                    if (MIRIZOEndlessModeEngine.GetSpawnEnvironmentalHazard())
                    {
                        // The inner switch picks the hazard. Lava with a yes answer adds a single
                        // geyser at (20, 23), and Manor adds a guppy spawner at (24, 2).
                        switch (envType)
                        {
                            case EndlessEnvironmentType.Manor:
                                Spawn_ManorGuppySpawner(new Vector2(24, 2), 2, 10, 2);
                                break;
                            case EndlessEnvironmentType.Lava:
                                Spawn_LavaGeyser(new Vector2(20, 23), 0);
                                break;
                        }
                    }
                    break;
            }
        }
        //-------------------------------------
        #endregion
    }
}
