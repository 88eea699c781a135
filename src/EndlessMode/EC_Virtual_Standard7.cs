/*
 * Defines a standard chunk with three turrets, two air enemies, a ground enemy and an optional
 * hazard in Lava or Tumble environments. The fixed enemies always spawn. The environment type then
 * decides whether the engine is asked, and a yes spawns the hazard for that environment.
 */
using System;
using Microsoft.Xna.Framework;

namespace Bleed_II.EndlessMode
{
    /// <summary>
    /// Standard chunk with turrets on both sides and air enemies in the middle.
    /// </summary>
    [Serializable]
    public class EC_Virtual_Standard7 : EChunk_Standard
    {
        public EC_Virtual_Standard7() { }

        #region Methods

        //-------------------------------------
        public override void InitializeGrids()
        {
            LoadLevel("Endless/Virtual/standard/standard_7_turrets");
            base.InitializeGrids();
        }
        //-------------------------------------
        public override void PopulateCameraZones()
        {
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 0, 56, 26), ChunkID, null, null, 16, 16, null));
        }
        //-------------------------------------
        public override void PopulateEntities()
        {
            // The side turrets at X 8 and 48 sit twenty either side of X 28, with angles 120 and
            // -120. The third turret sits at X 28 with angle 0.
            SpawnGenericEnemy_Turret(new Vector2(8, 10), 120, null, false, true);
            SpawnGenericEnemy_Turret(new Vector2(48, 10), -120, null, false, true);
            SpawnGenericEnemy_Turret(new Vector2(28, 24), 0, null, false, true);
            SpawnGenericEnemy_Air(new Vector2(20, 15), false, true, false);
            SpawnGenericEnemy_Air(new Vector2(36, 15), false, true, false);
            SpawnGenericEnemy_Ground(new Vector2(42, 24), false, null, true, false);
            // Manor has no case here, unlike chunks 11, 15 and 4, so in Manor the engine is not
            // asked and no hazard spawns. Lava gets a rock spawner at (28, 4) rather than a
            // geyser.
            EndlessEnvironmentType envType = MIRIZOEndlessModeEngine.CurrentEnvironment.GetEnvironmentType();
            switch (envType)
            {
                case EndlessEnvironmentType.Lava:
                case EndlessEnvironmentType.Tumble:
                    if (MIRIZOEndlessModeEngine.GetSpawnEnvironmentalHazard())
                    {
                        switch (envType)
                        {
                            case EndlessEnvironmentType.Lava:
                                Spawn_LavaRockSpawner(new Vector2(28, 4), 16, 2);
                                break;
                            case EndlessEnvironmentType.Tumble:
                                Spawn_TumbleBlobSpawner(new Vector2(28, 3.5f), 2, 4);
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
