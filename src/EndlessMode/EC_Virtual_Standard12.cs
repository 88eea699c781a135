/*
 * Defines a standard chunk with four ground enemies, two air enemies, a turret and, in the Tumble
 * environment only, a possible blob spawner. The fixed enemies always spawn. The environment type
 * is then read, and only for Tumble is the engine asked whether to add the hazard.
 */
using System;
using Microsoft.Xna.Framework;

namespace Bleed_II.EndlessMode
{
    /// <summary>
    /// Standard chunk with enemies spread over raised ledges.
    /// </summary>
    [Serializable]
    public class EC_Virtual_Standard12 : EChunk_Standard
    {
        public EC_Virtual_Standard12() { }

        #region Methods

        //-------------------------------------
        public override void InitializeGrids()
        {
            LoadLevel("Endless/Virtual/standard/standard_12_jumping");
            base.InitializeGrids();
        }
        //-------------------------------------
        public override void PopulateCameraZones()
        {
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 0, 60, 28), ChunkID, null, null, 17, 17, null));
        }
        //-------------------------------------
        public override void PopulateEntities()
        {
            // The ground enemies alternate between Y 20 and Y 17 as X steps by 12 from 12 to 48.
            // The two air enemies at X 18 and 42 sit between them, higher up at Y 10.
            SpawnGenericEnemy_Ground(new Vector2(12, 20), false, null, true, false);
            SpawnGenericEnemy_Ground(new Vector2(24, 17), false, null, true, false);
            SpawnGenericEnemy_Ground(new Vector2(36, 20), false, null, true, false);
            SpawnGenericEnemy_Ground(new Vector2(48, 17), false, null, true, false);
            SpawnGenericEnemy_Air(new Vector2(18, 10), false, true, false);
            SpawnGenericEnemy_Air(new Vector2(42, 10), false, true, false);
            SpawnGenericEnemy_Turret(new Vector2(54, 26), -30, null, false, true);
            // Any other environment type has no case in the outer switch, so
            // GetSpawnEnvironmentalHazard is not called. The inner switch only repeats the single
            // Tumble case.
            EndlessEnvironmentType envType = MIRIZOEndlessModeEngine.CurrentEnvironment.GetEnvironmentType();
            switch (envType)
            {
                case EndlessEnvironmentType.Tumble:
                    if (MIRIZOEndlessModeEngine.GetSpawnEnvironmentalHazard())
                    {
                        switch (envType)
                        {
                            case EndlessEnvironmentType.Tumble:
                                // X 30 puts the spawner at the middle of the 60-wide zone.
                                Spawn_TumbleBlobSpawner(new Vector2(30, 3.5f), 2, 6);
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
