/*
 * Sets up a standard chunk from the standard_9_turrets level. Its four camera zones run across the
 * level from left to right. Enemies come in three steps. A layout branch decides whether the spots
 * (28, 15) and (38, 13) hold ground enemies or turrets. Two ground enemies and five air enemies
 * are then added in every layout. Last, the current endless environment may add one hazard,
 * depending on its type and on the engine's GetSpawnEnvironmentalHazard result.
 */
using System;
using Microsoft.Xna.Framework;

namespace Bleed_II.EndlessMode
{
    /// <summary>
    /// Serializable opts the chunk into .NET serialization.
    /// </summary>
    [Serializable]
    public class EC_Virtual_Standard9 : EChunk_Standard
    {
        //-----------------------------------------
        // METHODS
        //-----------------------------------------

        //CONSTRUCTOR
        public EC_Virtual_Standard9() {;}

        //(override) INITIALIZE GRIDS: cameraZoneGrid, environmentGrid, collisionGrid*, & hazardGrid
        public override void InitializeGrids()
        {
            // All camera zone rectangles and spawn points in this class are measured against this
            // level.
            LoadLevel("Endless/Virtual/standard/standard_9_turrets");

            base.InitializeGrids();
        }

        //(override) POPULATE CAMERA ZONES
        public override void PopulateCameraZones()
        {
            //c.w.t.r.l
            cameraZoneList.Add(new CameraZone(this, new Rectangle(0, 4, 10, 18), ChunkID + 1, null, null, 14, 14, null, 2, -1, true, -1, -1, -1, -1, 14, 20));
            // The right edge zone covers x 67–77 and takes ID ChunkID + 2, distinct from the left
            // edge zone's ChunkID + 1.
            cameraZoneList.Add(new CameraZone(this, new Rectangle(67, 4, 11, 17), ChunkID + 2, null, null, 14, 17, null, -3, -1, true, -1, -1, -1, -1, 13, 13));
            // The middle-right zone spans x 33–68, so it overlaps the right edge zone at x 67–68.
            cameraZoneList.Add(new CameraZone(this, new Rectangle(33, 3, 36, 27), ChunkID, null, null, 14, 21, null, -3, -1, true, -1, -1, -1, -1, -1, -1));
            // The middle-left zone spans x 8–32 and ends where the previous zone starts at x 33;
            // the two share the plain ChunkID. It overlaps the left edge zone at x 8–9.
            cameraZoneList.Add(new CameraZone(this, new Rectangle(8, 4, 25, 28), ChunkID, null, null, 14, 21, null, 2, -1, true, -1, -1, -1, -1, -1, -1));
        }

        //(override) POPULATE ENTITIES
        public override void PopulateEntities()
        {
            // When the flags agree, a turret goes to (63, 22) and ground enemies to (28, 15) and
            // (38, 13). When exactly one flag is set, a ground enemy goes to (55, 24) and turrets
            // take those two spots.
            if (IsLayoutMirrored == IsRightToLeft)
            {
                //INVADER_MounterOnly
                SpawnGenericEnemy_Turret(new Vector2(63, 22), -95);

                //INVADER_GroundOnly
                SpawnGenericEnemy_Ground(new Vector2(28, 15), false, null, false, true);
                // Differs from the call above only in its position and its second argument.
                SpawnGenericEnemy_Ground(new Vector2(38, 13), true, null, false, true);
            }
            else
            {
                //INVADER_GroundOnly
                SpawnGenericEnemy_Ground(new Vector2(55, 24), false, null, true, false);

                //INVADER_MounterOnly
                SpawnGenericEnemy_Turret(new Vector2(28, 15), -125);
                SpawnGenericEnemy_Turret(new Vector2(38, 13), 110);
            }

            //INVADER_GroundOnly
            SpawnGenericEnemy_Ground(new Vector2(31, 28), false, null, true, false);
            // This call and the one above follow the branch, so they run in every layout.
            SpawnGenericEnemy_Ground(new Vector2(45, 26), false, null, true, false);

            //INVADER_AirOnly
            SpawnGenericEnemy_Air(new Vector2(4, 14), false, true, false);
            // Together with (4, 14) above, this enemy lies within the left edge zone's x 0–9.
            SpawnGenericEnemy_Air(new Vector2(9, 13), false, true, false);
            // This enemy falls in the middle-right zone (x 33–68). The next two lie in the right
            // edge zone (x 67–77).
            SpawnGenericEnemy_Air(new Vector2(63, 13), false, true, false);
            SpawnGenericEnemy_Air(new Vector2(67, 11), false, true, false);
            SpawnGenericEnemy_Air(new Vector2(71, 15), false, true, false);

            //ENVIRONMENT HAZARDS
            switch (MIRIZOEndlessModeEngine.CurrentEnvironment.GetEnvironmentType())
            {
                // A Lava environment can add at most one geyser, at (14, 23).
                case EndlessEnvironmentType.Lava:
                    // The engine is queried only in the Lava and Tumble cases, so other
                    // environments never make this call.
                    if (MIRIZOEndlessModeEngine.GetSpawnEnvironmentalHazard())
                    {
                        Spawn_LavaGeyser(new Vector2(14, 23), 1);
                    }
                    break;
                // A Tumble environment can add at most one blob spawner.
                case EndlessEnvironmentType.Tumble:
                    if (MIRIZOEndlessModeEngine.GetSpawnEnvironmentalHazard())
                    {
                        // The y of 16.5 places the spawner between whole-number rows, unlike every
                        // other spawn in this method.
                        Spawn_TumbleBlobSpawner(new Vector2(33, 16.5f), 2, 4, 0);
                    }
                    break;
                // Any other environment type adds no hazard.
                default:
                    break;
            }
        }
    }
}
