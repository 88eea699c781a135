/*
 * Defines an endless-mode chunk built around two turrets. It loads its level asset, registers two
 * camera zones and spawns seven enemies. It then adds at most one hazard for a Manor, Lava or
 * Tumble environment when the engine allows one.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II.EndlessMode
{
    [Serializable()]
    public class EC_Virtual_Standard14 : EChunk_Standard
    {
        public EC_Virtual_Standard14()
            : base()
        {

        }

        public override void InitializeGrids()
        {
            // The level asset is loaded first, then the base initialization runs.
            LoadLevel("Endless/Virtual/standard/standard_14_turrets");

            base.InitializeGrids();
        }

        public override void PopulateCameraZones()
        {
            // The first zone spans x 0–15 and the second x 15–54, so they share column 15.
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 0, 16, 25), ChunkID, null, null, 17.0f, 17.0f, null, 3, -1, true, -1, -1, -1, -1, 17, 22.0f));
            cameraZoneList.Add(new CameraZone(this, new Rectangle(15, 0, 40, 33), (ChunkID + 1), null, null, 17.0f, 23.0f, null, 3, 0.475f, true, 30f, 0.1f, -1, -1, 17.0f, 25.0f));
        }

        public override void PopulateEntities()
        {
            // The two turrets get opposite-signed values, 125 and -130, with the same trailing
            // flags.
            SpawnGenericEnemy_Turret(new Vector2(12, 14), 125, null, false, true);
            SpawnGenericEnemy_Turret(new Vector2(37, 18), -130, null, false, true);

            SpawnGenericEnemy_Ground(new Vector2(4, 22), false, null, true, false);
            SpawnGenericEnemy_Ground(new Vector2(21, 29), false, null, true, false);

            SpawnGenericEnemy_Air(new Vector2(22, 18), false, true, false);
            SpawnGenericEnemy_Air(new Vector2(42, 24), false, true, false);
            SpawnGenericEnemy_Air(new Vector2(46, 25), false, true, false);

            EndlessEnvironmentType envType = MIRIZOEndlessModeEngine.CurrentEnvironment.GetEnvironmentType();

            // Three environment types pass this filter, and each has its own case below; any other
            // type skips the hazard check entirely.
            if (envType == EndlessEnvironmentType.Manor || envType == EndlessEnvironmentType.Lava || envType == EndlessEnvironmentType.Tumble)
            {
                // Even for a listed environment, nothing spawns unless this returns true.
                if (MIRIZOEndlessModeEngine.GetSpawnEnvironmentalHazard() == true)
                {
                    switch (envType)
                    {
                        case EndlessEnvironmentType.Manor:
                            Spawn_ManorGuppySpawner(new Vector2(15, 5), 2, 8, 2);
                            break;
                        case EndlessEnvironmentType.Lava:
                            Spawn_LavaGeyser(new Vector2(41, 15), 3);
                            break;
                        case EndlessEnvironmentType.Tumble:
                            Spawn_TumbleBlobSpawner(new Vector2(8, 15.5f), 2, 4, 0);
                            break;
                    }
                }
            }
        }
    }
}
