/*
 * Defines an endless-mode chunk with grenade-firing turrets that loads its level asset, registers
 * two camera zones and spawns nine enemies. Where one turret and one ground enemy go depends on
 * whether the layout-mirroring flag equals the right-to-left flag. Manor, Lava or Tumble
 * environments can then add hazards when the engine allows them.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II.EndlessMode
{
    [Serializable()]
    public class EC_Virtual_Standard17 : EChunk_Standard
    {
        public EC_Virtual_Standard17()
            : base()
        {

        }

        public override void InitializeGrids()
        {
            LoadLevel("Endless/Virtual/standard/standard_17_grenades");

            base.InitializeGrids();
        }

        public override void PopulateCameraZones()
        {
            // This zone spans x 58–73 and overlaps the next one, x 0–59, by two columns.
            cameraZoneList.Add(new CameraZone(this, new Rectangle(58, 8, 16, 16), (ChunkID + 1), null, null, 18.0f, 20.0f, null, 3, -1, false, -1, -1, -1, -1, 16.0f, 16.0f));
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 0, 60, 34), ChunkID, null, null, 18.0f, 22.0f, null, null, -1, false, -1, -1, -1, -1, -1, -1));
        }

        public override void PopulateEntities()
        {
            // This turret passes true, false for its last two flags, the reverse of the two
            // turrets below.
            SpawnGenericEnemy_Turret(new Vector2(24, 21), -25, InvaderWeaponType.Grenade, true, false);

            // The first branch runs when both flags are equal (both true or both false), placing a
            // turret at (61, 21) and a ground enemy at (54, 28). If they differ, say mirrored but
            // not right-to-left, a ground enemy goes to (59, 15) and the turret moves to (54, 28),
            // so each branch yields one turret and one ground enemy.
            if (IsLayoutMirrored == IsRightToLeft)
            {
                SpawnGenericEnemy_Turret(new Vector2(61, 21), -25, InvaderWeaponType.Grenade, false, true);
                SpawnGenericEnemy_Ground(new Vector2(54, 28), false, null, true, false);
            }
            else
            {
                SpawnGenericEnemy_Ground(new Vector2(59, 15), false, null, true, false);
                SpawnGenericEnemy_Turret(new Vector2(54, 28), -25, InvaderWeaponType.Grenade, false, true);
            }

            SpawnGenericEnemy_Ground(new Vector2(16, 27), false, null, true, false);
            SpawnGenericEnemy_Ground(new Vector2(32, 29), false, null, true, false);
            SpawnGenericEnemy_Ground(new Vector2(39, 18), false, null, true, false);

            SpawnGenericEnemy_Air(new Vector2(5, 19), false, true, false);
            SpawnGenericEnemy_Air(new Vector2(9, 17), false, true, false);

            SpawnGenericEnemy_Air(new Vector2(50, 14), false, true, false);

            EndlessEnvironmentType envType = MIRIZOEndlessModeEngine.CurrentEnvironment.GetEnvironmentType();

            if (envType == EndlessEnvironmentType.Manor || envType == EndlessEnvironmentType.Lava || envType == EndlessEnvironmentType.Tumble)
            {
                if (MIRIZOEndlessModeEngine.GetSpawnEnvironmentalHazard() == true)
                {
                    switch (envType)
                    {
                        // Manor is the one case that adds two spawners, at x 16 and x 44, with the
                        // same settings.
                        case EndlessEnvironmentType.Manor:
                            Spawn_ManorGuppySpawner(new Vector2(16, 4), 2, 8, 2);
                            Spawn_ManorGuppySpawner(new Vector2(44, 4), 2, 8, 2);
                            break;
                        case EndlessEnvironmentType.Lava:
                            Spawn_LavaGeyser(new Vector2(37, 30), 0);
                            break;
                        case EndlessEnvironmentType.Tumble:
                            Spawn_TumbleBlobSpawner(new Vector2(30, 8.5f), 2, 6, 0);
                            break;
                    }
                }
            }
        }
    }
}
