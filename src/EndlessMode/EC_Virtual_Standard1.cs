/*
 * Sets up a standard chunk with one camera zone over the whole 56 by 27 area, an invader, three
 * air enemies and four ground enemies. PopulateEntities then reads the current environment type
 * from MIRIZOEndlessModeEngine. For the Manor, Lava or Tumble types, and only when the engine's
 * hazard check returns true, it adds one extra hazard specific to that environment.
 */
using System;
using Microsoft.Xna.Framework;

namespace Bleed_II.EndlessMode
{
    [Serializable]
    public class EC_Virtual_Standard1 : EChunk_Standard
    {

        public EC_Virtual_Standard1() { }

        public override void InitializeGrids()
        {
            LoadLevel("Endless/Virtual/standard/standard_1_easy");
            base.InitializeGrids();
        }


        public override void PopulateCameraZones()
        {
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 0, 56, 27), ChunkID, null, null, 18, 18, null));
        }


        public override void PopulateEntities()
        {

            // The invader sits at (32, 15), between the air enemies at x 5 and 9 and the one at x
            // 44.
            Spawn_Invader
                (
                new Vector2(32, 15),
                null,
                false,
                true
                );

            SpawnGenericEnemy_Air(new Vector2(5, 13), false, true, false);
            SpawnGenericEnemy_Air(new Vector2(9, 15), false, true, false);
            SpawnGenericEnemy_Air(new Vector2(44, 14), false, true, false);
            SpawnGenericEnemy_Ground(new Vector2(12, 24), false, null, false, true);
            SpawnGenericEnemy_Ground(new Vector2(20, 21), false, null, true, false);
            SpawnGenericEnemy_Ground(new Vector2(39, 24), false, null, true, false);
            SpawnGenericEnemy_Ground(new Vector2(51, 25), false, null, true, false);

            // The environment type is read once and reused by both switches below.
            EndlessEnvironmentType envType = MIRIZOEndlessModeEngine.CurrentEnvironment.GetEnvironmentType();

            // The outer switch lets only Manor, Lava and Tumble through. For any other type,
            // GetSpawnEnvironmentalHazard is never called and no hazard is added.
            switch (envType)
            {
                case EndlessEnvironmentType.Manor:
                case EndlessEnvironmentType.Lava:
                case EndlessEnvironmentType.Tumble:

                    // The hazard check is made once per call. When it returns false, the chunk
                    // keeps only the fixed enemies above.
                    if (MIRIZOEndlessModeEngine.GetSpawnEnvironmentalHazard())
                    {

                        // This inner switch picks the hazard for the same type. For example, with
                        // Lava and a true check it adds two geysers, at (19, 22) and (42, 25).
                        switch (envType)
                        {
                            case EndlessEnvironmentType.Manor:

                                Spawn_ManorGuppySpawner(new Vector2(22, 3), 2, 10, 2);
                                break;

                            case EndlessEnvironmentType.Lava:

                                Spawn_LavaGeyser(new Vector2(19, 22));
                                Spawn_LavaGeyser(new Vector2(42, 25));
                                break;

                            case EndlessEnvironmentType.Tumble:

                                // Spawner settings here are 3, 4, 0, which differ from the 2, 6
                                // used in the hazard chunks.
                                Spawn_TumbleBlobSpawner(new Vector2(44.5f, 8), 3, 4, 0);
                                break;
                        }
                    }
                    break;
            }
        }
    }
}
