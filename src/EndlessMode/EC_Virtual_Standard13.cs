/*
 * Defines one endless-mode chunk that loads a fixed level asset, registers three camera zones and
 * spawns nine enemies. When the current environment is Lava or Tumble, it can also add one
 * environmental hazard. Each of the three overrides fills in one part of the chunk from hard-coded
 * coordinates.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II.EndlessMode
{
    [Serializable()]
    public class EC_Virtual_Standard13 : EChunk_Standard
    {
        public EC_Virtual_Standard13()
            : base()
        {

        }

        public override void InitializeGrids()
        {
            // The level asset is loaded by path before the base initialization runs.
            LoadLevel("Endless/Virtual/standard/standard_13_easy");

            base.InitializeGrids();
        }

        public override void PopulateCameraZones()
        {
            // Rectangles are (x, y, width, height), so the three zones cover x 8–28, 0–8 and
            // 26–57. Neighbouring zones overlap by one to three columns, and each zone carries its
            // own offset from ChunkID (0, +1, +2).
            cameraZoneList.Add(new CameraZone(this, new Rectangle(8, 3, 21, 24), ChunkID, null, null, 12.0f, 16.0f, null, null, -1, false, -1, -1, -1, -1, 12.0f, 18.0f));
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 4, 9, 19), (ChunkID + 1), null, null, 16.0f, 16.0f, null, null, -1, false, -1, -1, -1, -1, -1, -1));
            cameraZoneList.Add(new CameraZone(this, new Rectangle(26, 5, 32, 22), (ChunkID + 2), null, null, 12.0f, 18.0f, null, null, -1, false, -1, -1, -1, -1, -1, -1));
        }

        public override void PopulateEntities()
        {
            SpawnGenericEnemy_Air(new Vector2(8, 12), false, true, false);
            SpawnGenericEnemy_Air(new Vector2(12, 11), false, true, false);
            SpawnGenericEnemy_Air(new Vector2(26, 14), false, true, false);
            SpawnGenericEnemy_Air(new Vector2(31, 16), false, true, false);
            SpawnGenericEnemy_Air(new Vector2(52, 16), false, true, false);

            SpawnGenericEnemy_Ground(new Vector2(4, 21), false, null, true, false);
            SpawnGenericEnemy_Ground(new Vector2(26, 23), false, null, true, false);
            SpawnGenericEnemy_Ground(new Vector2(39, 15), false, null, true, false);
            SpawnGenericEnemy_Ground(new Vector2(53, 23), false, null, true, false);

            // The environment type is read once and reused by both the filter and the switch.
            EndlessEnvironmentType envType = MIRIZOEndlessModeEngine.CurrentEnvironment.GetEnvironmentType();

            if (envType == EndlessEnvironmentType.Lava || envType == EndlessEnvironmentType.Tumble)
            {
                // A hazard needs both a matching environment and a true result here, so in Lava
                // with a false result no geyser appears.
                if (MIRIZOEndlessModeEngine.GetSpawnEnvironmentalHazard() == true)
                {
                    switch (envType)
                    {
                        case EndlessEnvironmentType.Lava:
                            Spawn_LavaGeyser(new Vector2(30, 6), 2);
                            break;
                        case EndlessEnvironmentType.Tumble:
                            // The spawner sits at a fractional y of 14.5, unlike the whole-number
                            // enemy positions above.
                            Spawn_TumbleBlobSpawner(new Vector2(18, 14.5f), 0, 4, 0);
                            break;
                    }
                }
            }
        }
    }
}
