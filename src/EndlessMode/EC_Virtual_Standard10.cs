/*
 * Sets up a standard chunk with three camera zones, fixed air, turret and ground enemies, and an
 * optional environment hazard. PopulateEntities first places the fixed enemies. It then checks the
 * current environment type and, only for Manor, Lava or Tumble, asks the engine whether to add a
 * hazard. If so, it places the one that matches that type.
 */
using System;
using Microsoft.Xna.Framework;
using Bleed_II.EndlessMode;

namespace Bleed_II.EndlessMode
{
    [Serializable]
    public class EC_Virtual_Standard10 : EChunk_Standard
    {

        public EC_Virtual_Standard10() { }

        public override void InitializeGrids()
        {
            LoadLevel("Endless/Virtual/standard/standard_10_jumping"); 
            base.InitializeGrids();
        }


        public override void PopulateCameraZones()
        {
            // The main zone covers x 4–51 and y 0–39. The next two zones overlap its edges: x 0–11
            // and y 0–22 on the left, and x 46–69 and y 17–38 on the right. The overlaps have
            // separate IDs, ChunkID + 1 and ChunkID + 2.
            cameraZoneList.Add(new CameraZone(this, new Rectangle(4, 0, 48, 40), ChunkID, null, null, 14, 16, null, 3, -1, true, 38, .1f, -1, -1, 28, 30));
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 0, 12, 23), ChunkID + 1, null, null, 14, 16, null));
            cameraZoneList.Add(new CameraZone(this, new Rectangle(46, 17, 24, 22), ChunkID + 2, null, null, 28, 30, null));
        }


        public override void PopulateEntities()
        {
            // These first two air enemies pass false, false, true. The two at x 57 and 59 pass
            // false, true, false.
            SpawnGenericEnemy_Air(new Vector2(9, 15), false, false, true);
            SpawnGenericEnemy_Air(new Vector2(14, 14), false, false, true);
            SpawnGenericEnemy_Turret(new Vector2(39, 17), -115, null, false, true);
            SpawnGenericEnemy_Air(new Vector2(57, 26), false, true, false);
            SpawnGenericEnemy_Air(new Vector2(59, 23), false, true, false);            
            SpawnGenericEnemy_Ground(new Vector2(4, 20), false, null, true, false);
            SpawnGenericEnemy_Ground(new Vector2(17, 24), true, null, false, true);
            SpawnGenericEnemy_Ground(new Vector2(38, 29), false, null, true, false);
            SpawnGenericEnemy_Ground(new Vector2(64, 37), false, null, true, false);

            // The same two-level dispatch as in EC_Virtual_Standard1 follows, with positions and
            // spawner settings specific to this chunk.
            EndlessEnvironmentType envType = MIRIZOEndlessModeEngine.CurrentEnvironment.GetEnvironmentType();

            switch (envType)
            {
                case EndlessEnvironmentType.Manor:
                case EndlessEnvironmentType.Lava:
                case EndlessEnvironmentType.Tumble:

                    // This check is reached only for the three listed types. A false result adds
                    // nothing beyond the fixed enemies.
                    if (MIRIZOEndlessModeEngine.GetSpawnEnvironmentalHazard())
                    {

                        switch (envType)
                        {
                            case EndlessEnvironmentType.Manor:

                                Spawn_ManorGuppySpawner(new Vector2(20, 4), 2, 8, 2);
                                break;

                            case EndlessEnvironmentType.Lava:

                                Spawn_LavaGeyser(new Vector2(12, 22));
                                Spawn_LavaGeyser(new Vector2(43, 33));
                                break;

                            case EndlessEnvironmentType.Tumble:

                                // In a Tumble environment with a true check, a single spawner is
                                // placed at (55, 18.5) with settings 2, 4, 0.
                                Spawn_TumbleBlobSpawner(new Vector2(55, 18.5f), 2, 4, 0);
                                break;
                        }
                    }
                    break;
            }
        }
    }
}
