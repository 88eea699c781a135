/*
 * Defines a standard chunk with two grenade turrets, three ground enemies, two air enemies and an
 * optional environment hazard. PopulateEntities spawns the fixed enemies every time, then reads
 * the environment type. For Manor, Lava or Tumble it asks the engine whether to add a hazard, and
 * on a yes it spawns the one matching that environment.
 */
using System;
using Microsoft.Xna.Framework;

namespace Bleed_II.EndlessMode
{
    /// <summary>
    /// Standard chunk with grenade turrets over a long floor.
    /// </summary>
    [Serializable]
    public class EC_Virtual_Standard4 : EChunk_Standard
    {
        public EC_Virtual_Standard4() { }

        #region Methods

        //-------------------------------------
        public override void InitializeGrids()
        {
            LoadLevel("Endless/Virtual/standard/standard_4_grenades");
            base.InitializeGrids();
        }
        //-------------------------------------
        public override void PopulateCameraZones()
        {
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 0, 60, 26), ChunkID, null, null, 16, 16, null));
        }
        //-------------------------------------
        public override void PopulateEntities()
        {
            // These two turrets are the only enemies here given an explicit weapon, Grenade. They
            // sit at X 16 and 44, fourteen either side of the zone's middle at 30, with angles of
            // opposite sign.
            SpawnGenericEnemy_Turret(new Vector2(16, 9), 120, InvaderWeaponType.Grenade, false, true);
            SpawnGenericEnemy_Turret(new Vector2(44, 9), -120, InvaderWeaponType.Grenade, false, true);
            SpawnGenericEnemy_Ground(new Vector2(10, 24), false, null, true, false);
            SpawnGenericEnemy_Ground(new Vector2(30, 24), false, null, true, false);
            SpawnGenericEnemy_Ground(new Vector2(50, 24), false, null, true, false);
            SpawnGenericEnemy_Air(new Vector2(24, 14), false, true, false);
            SpawnGenericEnemy_Air(new Vector2(38, 13), false, true, false);
            // Other environment types never reach GetSpawnEnvironmentalHazard. Lava is the one
            // case that adds two entities, geysers at X 22 and 40, while Manor and Tumble each add
            // one entity at X 30.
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
                                Spawn_ManorGuppySpawner(new Vector2(30, 2), 2, 10, 2);
                                break;
                            case EndlessEnvironmentType.Lava:
                                Spawn_LavaGeyser(new Vector2(22, 25), 0);
                                Spawn_LavaGeyser(new Vector2(40, 25), 0);
                                break;
                            case EndlessEnvironmentType.Tumble:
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
