/*
 * Defines an endless-mode chunk that loads its level asset, registers two camera zones and spawns
 * six enemies. Two of those enemies are chosen at random between a turret and a ground enemy at a
 * fixed spot. A Manor environment can add one guppy spawner when the engine allows a hazard.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II.EndlessMode
{
    [Serializable()]
    public class EC_Virtual_Standard16 : EChunk_Standard
    {
        public EC_Virtual_Standard16()
            : base()
        {

        }

        public override void InitializeGrids()
        {
            LoadLevel("Endless/Virtual/standard/standard_16_jumping");

            base.InitializeGrids();
        }

        public override void PopulateCameraZones()
        {
            // This zone spans x 14–41, y 23–26, lying wholly inside the next zone's 0–55 by 0–26
            // and carrying ChunkID + 1; it is added first.
            cameraZoneList.Add(new CameraZone(this, new Rectangle(14, 23, 28, 4), (ChunkID + 1), null, null, 18.0f, 18.0f, null, null, -1, false, -1, -1, -1, -1, -1, -1));
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 0, 56, 27), ChunkID, null, null, 15.0f, 17.0f, null, null, -1, false, -1, -1, -1, -1, -1, -1));
        }

        public override void PopulateEntities()
        {
            // Each spot draws its own random bool. For example, true then false gives a turret at
            // (21, 11) and a ground enemy at (44, 13), so the enemy count stays six either way.
            if (MIRIZOEndlessModeEngine.GetRandomBool() == true)
            {
                SpawnGenericEnemy_Turret(new Vector2(21, 11), 125, null, false, true);
            }
            else
            {
                SpawnGenericEnemy_Ground(new Vector2(21, 11), false, null, true, false);
            }

            if (MIRIZOEndlessModeEngine.GetRandomBool() == true)
            {
                // This turret gets -125, against the first turret's 125.
                SpawnGenericEnemy_Turret(new Vector2(44, 13), -125, null, false, true);
            }
            else
            {
                SpawnGenericEnemy_Ground(new Vector2(44, 13), false, null, true, false);
            }

            SpawnGenericEnemy_Air(new Vector2(4, 15), false, true, false);
            SpawnGenericEnemy_Air(new Vector2(8, 17), false, true, false);

            SpawnGenericEnemy_Ground(new Vector2(30, 20), false, null, true, false);
            SpawnGenericEnemy_Ground(new Vector2(47, 22), false, null, true, false);

            EndlessEnvironmentType envType = MIRIZOEndlessModeEngine.CurrentEnvironment.GetEnvironmentType();

            // Manor is the only environment that can add a hazard here, so the switch below has
            // just that case.
            if (envType == EndlessEnvironmentType.Manor)
            {
                if (MIRIZOEndlessModeEngine.GetSpawnEnvironmentalHazard() == true)
                {
                    switch (envType)
                    {
                        case EndlessEnvironmentType.Manor:
                            Spawn_ManorGuppySpawner(new Vector2(29, 4), 2, 8, 2);
                            break;
                    }
                }
            }
        }
    }
}
