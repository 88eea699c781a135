/*
 * Defines a standard chunk with three turrets, two ground enemies, an air enemy and an optional
 * hazard for Manor, Lava or Tumble. The fixed enemies always spawn first. The environment type
 * then decides whether the engine is asked for a hazard, and the engine's answer decides whether
 * one spawns.
 */
using System;
using Microsoft.Xna.Framework;

namespace Bleed_II.EndlessMode
{
    /// <summary>
    /// Long standard chunk guarded by turrets along the ceiling.
    /// </summary>
    [Serializable]
    public class EC_Virtual_Standard15 : EChunk_Standard
    {
        public EC_Virtual_Standard15() { }

        #region Methods

        //-------------------------------------
        public override void InitializeGrids()
        {
            LoadLevel("Endless/Virtual/standard/standard_15_turrets");
            base.InitializeGrids();
        }
        //-------------------------------------
        public override void PopulateCameraZones()
        {
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 0, 64, 26), ChunkID, null, null, 16, 16, null));
        }
        //-------------------------------------
        public override void PopulateEntities()
        {
            // The turrets sit at X 14, 32 and 50, all at Y 8. The outer two take 150 and -150,
            // mirrored in sign, and the middle one takes 180.
            SpawnGenericEnemy_Turret(new Vector2(14, 8), 150, null, false, true);
            SpawnGenericEnemy_Turret(new Vector2(32, 8), 180, null, false, true);
            SpawnGenericEnemy_Turret(new Vector2(50, 8), -150, null, false, true);
            SpawnGenericEnemy_Ground(new Vector2(22, 24), false, null, true, false);
            SpawnGenericEnemy_Ground(new Vector2(42, 24), false, null, true, false);
            SpawnGenericEnemy_Air(new Vector2(58, 14), false, true, false);
            // Only these three environment types reach GetSpawnEnvironmentalHazard; any other type
            // skips it and gets no hazard. Each hazard case adds exactly one entity, all at X 32,
            // the middle of the 64-wide zone.
            EndlessEnvironmentType envType = MIRIZOEndlessModeEngine.CurrentEnvironment.GetEnvironmentType();
            switch (envType)
            {
                case EndlessEnvironmentType.Manor:
                case EndlessEnvironmentType.Lava:
                case EndlessEnvironmentType.Tumble:
                    if (MIRIZOEndlessModeEngine.GetSpawnEnvironmentalHazard())
                    {
                        switch (envType)
                        {
                            case EndlessEnvironmentType.Manor:
                                Spawn_ManorGuppySpawner(new Vector2(32, 2), 2, 12, 2);
                                break;
                            case EndlessEnvironmentType.Lava:
                                Spawn_LavaGeyser(new Vector2(32, 25), 0);
                                break;
                            case EndlessEnvironmentType.Tumble:
                                Spawn_TumbleBlobSpawner(new Vector2(32, 3.5f), 2, 6);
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
