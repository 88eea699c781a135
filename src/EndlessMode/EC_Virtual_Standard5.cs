/*
 * Defines an endless-mode chunk from the standard_5_grenades level, with three camera zones, air
 * and ground enemies, and a Lava or Tumble hazard when the engine allows one. The spawn at tile
 * (35, 17) depends on layout orientation: some orientations get a grenade turret there and others
 * get a ground enemy.
 */
using Microsoft.Xna.Framework;
using System;

namespace Bleed_II.EndlessMode
{
    [Serializable]
    public class EC_Virtual_Standard5 : EChunk_Standard
    {
        public EC_Virtual_Standard5()
        {

        }

        public override void InitializeGrids()
        {
            LoadLevel("Endless/Virtual/standard/standard_5_grenades");

            base.InitializeGrids();
        }

        public override void PopulateCameraZones()
        {
            // The three zones carry different IDs: ChunkID + 2 for the left zone at x 0, ChunkID +
            // 1 for the zone at x 37, and ChunkID for the central 28-tile zone. Only the central
            // zone sets an X lerp, 25 tiles at 0.2.
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 17, 15, 16), ChunkID + 2, null, null, 24, 24, null, -3, -1, true));
            cameraZoneList.Add(new CameraZone(this, new Rectangle(37, 3, 13, 16), ChunkID + 1, null, null, 12, 18, null, -3, -1, true, clampMinY_rightSide_inTiles: 12, clampMaxY_rightSide_inTiles: 12));
            cameraZoneList.Add(new CameraZone(this, new Rectangle(12, 2, 28, 32), ChunkID, null, null, 12, 24, null, -3, -1, true, lerpX_inTiles: 25, lerpX_percent: 0.2f));
        }

        public override void PopulateEntities()
        {
            // The turret appears when IsLayoutMirrored and IsRightToLeft agree, both true or both
            // false. If only one is true, for example mirrored but not right-to-left, a ground
            // enemy takes its place.
            if (IsLayoutMirrored == IsRightToLeft)
                SpawnGenericEnemy_Turret(new Vector2(35, 17), -25, invaderWeapon: InvaderWeaponType.Grenade);
            else
                SpawnGenericEnemy_Ground(new Vector2(35, 17));
            SpawnGenericEnemy_Air(new Vector2(20, 16));
            SpawnGenericEnemy_Air(new Vector2(23, 20));
            SpawnGenericEnemy_Air(new Vector2(27, 18));

            SpawnGenericEnemy_Ground(new Vector2(9, 31));
            // Positional arguments set this enemy's flags apart from the other ground spawns.
            SpawnGenericEnemy_Ground(new Vector2(33, 29), false, null, false, true);

            EndlessEnvironmentType environmentType = MIRIZOEndlessModeEngine.CurrentEnvironment.GetEnvironmentType();
            switch (environmentType)
            {
                case EndlessEnvironmentType.Lava:
                case EndlessEnvironmentType.Tumble:
                    // GetSpawnEnvironmentalHazard is consulted only for Lava and Tumble; every
                    // other environment skips the hazard entirely.
                    if (MIRIZOEndlessModeEngine.GetSpawnEnvironmentalHazard())
                    {
                        switch (environmentType)
                        {
                            case EndlessEnvironmentType.Lava:
                                Spawn_LavaGeyser(new Vector2(15, 17), direction: 1);
                                Spawn_LavaGeyser(new Vector2(17, 11), direction: 1);
                                break;
                            case EndlessEnvironmentType.Tumble:
                                Spawn_TumbleBlobSpawner(new Vector2(16.5f, 10), 1, 6);
                                break;
                        }
                    }
                    break;
            }
        }
    }
}
