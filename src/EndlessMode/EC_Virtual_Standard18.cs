/*
 * Defines an endless-mode chunk that loads its level asset, registers two camera zones and spawns
 * five ground enemies. It may then add one hazard in a Lava or Tumble environment when the engine
 * allows it.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II.EndlessMode
{
    [Serializable()]
    public class EC_Virtual_Standard18 : EChunk_Standard
    {
        public EC_Virtual_Standard18()
            : base()
        {

        }

        public override void InitializeGrids()
        {
            LoadLevel("Endless/Virtual/standard/standard_18_easy");

            base.InitializeGrids();
        }

        public override void PopulateCameraZones()
        {
            // The zones span x 48–63 and x 0–49, sharing columns 48–49. Unlike the other chunks'
            // zones, both pass negative values (-4 and -3) and true in the same argument
            // positions.
            cameraZoneList.Add(new CameraZone(this, new Rectangle(48, 5, 16, 16), (ChunkID + 1), null, null, 13.0f, 16.0f, null, -4, -1, true, -1, -1, -1, -1, -1, -1));
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 6, 50, 26), ChunkID, null, null, 12.0f, 22.0f, null, -3, -1, true, -1, -1, -1, -1, -1, -1));
        }

        public override void PopulateEntities()
        {
            // Only ground enemies are placed in this chunk, at five fixed points.
            SpawnGenericEnemy_Ground(new Vector2(8, 29), false, null, true, false);
            SpawnGenericEnemy_Ground(new Vector2(29, 23), false, null, true, false);
            SpawnGenericEnemy_Ground(new Vector2(24, 17), false, null, true, false);
            SpawnGenericEnemy_Ground(new Vector2(41, 17), false, null, true, false);
            SpawnGenericEnemy_Ground(new Vector2(56, 18), false, null, true, false);

            EndlessEnvironmentType envType = MIRIZOEndlessModeEngine.CurrentEnvironment.GetEnvironmentType();

            // Manor also passes this filter, but only Lava and Tumble have a case below, so a
            // hazard can appear only in those two environments.
            if (envType == EndlessEnvironmentType.Manor || envType == EndlessEnvironmentType.Lava || envType == EndlessEnvironmentType.Tumble)
            {
                if (MIRIZOEndlessModeEngine.GetSpawnEnvironmentalHazard() == true)
                {
                    switch (envType)
                    {
                        case EndlessEnvironmentType.Lava:
                            Spawn_LavaGeyser(new Vector2(15, 18), 1);
                            break;
                        case EndlessEnvironmentType.Tumble:
                            Spawn_TumbleBlobSpawner(new Vector2(37, 6.5f), 2, 6, 0);
                            break;
                    }
                }
            }
        }
    }
}
