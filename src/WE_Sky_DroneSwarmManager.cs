/*
 * Runs an invisible, non-colliding controller that spawns E_Sky_SwarmDrone enemies at the camera's
 * right edge, each moving left. SwarmDensity, clamped to 0 to 1, scales how fast the swarm timer
 * fills. Swarm drones alternate between a top lane and a bottom lane, and every Nth drone becomes
 * an attacking drone clamped closer to the middle, with attacks alternating between top and
 * bottom. When middle drones are enabled for the difficulty and density is at least 0.7, a second
 * timer adds drones in a middle band. The public static tables and properties are shared by every
 * instance.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    public class WE_Sky_DroneSwarmManager : WorldEntity
    {
        public static int SWARM_ATTACK_IN_FRONT_CHANCE = 40;
        /// <summary>
        /// Swarm interval per difficulty in density-scaled milliseconds: 85, 80, 76 and 72.
        /// </summary>
        int[] _swarmSpawnTime = new int[] { 85, 80, 76, 72 };
        /// <summary>
        /// The swarm speed range is 18 to 24 for every difficulty. Random.Next excludes the
        /// maximum, so speeds are 18 to 23.
        /// </summary>
        int[] _swarmSpeedMin = new int[] { 4 * 4 + 2, 4 * 4 + 2, 4 * 4 + 2, 4 * 4 + 2 };
        int[] _swarmSpeedMax = new int[] { 4 * 6, 4 * 6, 4 * 6, 4 * 6 };
        int[] _swarmAttackDroneEvery = new int[] { 4, 4, 4, 3 };
        public static bool[] _spawnMiddleDrones = new bool[4];
        /// <summary>
        /// The middle-drone base interval is 350 ms, and up to 150 ms of random head start is added
        /// after each middle spawn.
        /// </summary>
        int[] _middleDroneSpawnTime = new int[] { 150 + 200, 150 + 200, 150 + 200, 150 + 200 };
        int[] _middleDroneSpawnTimeVariance = new int[] { 100 + 50, 100 + 50, 100 + 50, 100 + 50 };
        public static int[] _middleDroneSpeedMin = new int[] { 4 + 3, 4 + 4, 4 + 5, 4 + 5 };
        public static int[] _middleDroneSpeedMax = new int[] { 4 * 2 + 3, 4 * 2 + 4, 4 * 2 + 5, 4 * 2 + 6 };
        public static bool SWARM_SPAWN_MIDDLE_DRONES
        {
            get
            {
                return MIRIZODifficultyEngine.GetValue(_spawnMiddleDrones);
            }
        }

        int SWARM_SPAWN_TIME
        {
            get
            {
                return MIRIZODifficultyEngine.GetValue(_swarmSpawnTime);
            }
        }

        int SWARM_MIN_SPEED
        {
            get
            {
                return MIRIZODifficultyEngine.GetValue(_swarmSpeedMin);
            }
        }

        int SWARM_MAX_SPEED
        {
            get
            {
                return MIRIZODifficultyEngine.GetValue(_swarmSpeedMax);
            }
        }

        int SWARM_ATTACKING_DRONE_EVERY
        {
            get
            {
                return MIRIZODifficultyEngine.GetValue(_swarmAttackDroneEvery);
            }
        }

        bool SPAWN_MIDDLE_DRONES
        {
            get
            {
                return MIRIZODifficultyEngine.GetValue(_spawnMiddleDrones);
            }
        }

        int MIDDLE_MIN_SPAWN_TIME
        {
            get
            {
                return MIRIZODifficultyEngine.GetValue(_middleDroneSpawnTime);
            }
        }

        int MIDDLE_SPAWN_TIME_VARIANCE
        {
            get
            {
                return MIRIZODifficultyEngine.GetValue(_middleDroneSpawnTimeVariance);
            }
        }

        public static int MIDDLE_MIN_SPEED
        {
            get
            {
                return MIRIZODifficultyEngine.GetValue(_middleDroneSpeedMin);
            }
        }

        public static int MIDDLE_MAX_SPEED
        {
            get
            {
                return MIRIZODifficultyEngine.GetValue(_middleDroneSpeedMax);
            }
        }

        float swarmDensity = 0;
        float swarmSpawnTimer = 0;
        /// <summary>
        /// The lane for the next swarm drone, flipped after every spawn.
        /// </summary>
        bool spawnOnTop = true;
        /// <summary>
        /// Counts spawns since the last attacking drone.
        /// </summary>
        int droneSpawnCount = 0;
        /// <summary>
        /// The lane the next attacking drone must appear in. It is flipped after each attack.
        /// </summary>
        bool attackFromOnTop = true;

        float middleSpawnTimer = 0;

        public float SwarmDensity
        {
            get
            {
                return swarmDensity;
            }
            set
            {
                swarmDensity = MathHelper.Clamp(value, 0f, 1f);
            }
        }

        public WE_Sky_DroneSwarmManager()
            : base()
        {
            Width = 128;
            Height = 128;
            alwaysUpdate = true;
            blocksPlayer = false;
            collidesWithEntities = false;
            collidesWithTiles = false;
            ignoreAllCollisions = true;
        }

        public override void Initialize()
        {
            SwarmDensity = 0f;
            base.Initialize();
        }

        void spawnDrone_swarm()
        {
            Vector2 spawnPosition;
            Rectangle viewArea = Game1.Camera.ViewArea;
            // The default bottom lane is tiles 24 to 27 and the top lane is tiles 8 to 12, since
            // Next excludes its upper bound.
            spawnPosition = new Vector2(viewArea.Right, Game1.RandomNumber.Next(4 * 6, 4 * 7) * Game1.TileSize);
            if (spawnOnTop)
            {
                spawnPosition.Y = Game1.RandomNumber.Next(4 * 2, 4 * 3+1) * Game1.TileSize;
            }

            bool isAttackingDrone = false;
            // With N = 4, the first four drones are normal and the fifth (count 4, top lane)
            // attacks. The count restarts at 1 after that spawn, and the next attacker must wait
            // for a bottom-lane spawn with a count of 4 or more, which is the tenth drone.
            if (droneSpawnCount >= SWARM_ATTACKING_DRONE_EVERY && attackFromOnTop == spawnOnTop)
            {
                //attackingSpawn
                isAttackingDrone = true;
                droneSpawnCount = 0;
                attackFromOnTop = !attackFromOnTop;
            }

            if (isAttackingDrone)
            {
                if (spawnOnTop)
                {
                    // Attacking drones are clamped to tiles 9 to 11 from the top or tiles 25 to 26
                    // from the bottom.
                    spawnPosition.Y = MathHelper.Clamp(spawnPosition.Y, 9 * Game1.TileSize, 11 * Game1.TileSize);
                }
                else
                {
                    spawnPosition.Y = MathHelper.Clamp(spawnPosition.Y, 25 * Game1.TileSize, 26 * Game1.TileSize);
                }
            }

            ReflectType invaderColour = Enemy.DetermineReflectType(BulletReflectProperties.MatchingPlayer);
            // Drones match the player's colour by default. Under this condition, attackers switch
            // to the opposite colour with the difficulty's unreflectable chance and other drones
            // switch with even odds.
            if (MIRIZODifficultyEngine.GetConditionalBool((int)ConditionalType.MoreColourfulDrones))
            {
                if (isAttackingDrone)
                {
                    if (MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetUnreflectableChance()))
                    {
                        invaderColour = Enemy.DetermineReflectType(BulletReflectProperties.OppositePlayer);
                    }
                }
                else
                {
                    if (MIRIZOUtility.GetRandomBool())
                    {
                        invaderColour = Enemy.DetermineReflectType(BulletReflectProperties.OppositePlayer);
                    }
                }
            }

            int invaderSpeed = Game1.RandomNumber.Next(SWARM_MIN_SPEED, SWARM_MAX_SPEED);
            // Negative X velocity sends the drone leftward from the right edge.
            E_Sky_SwarmDrone invader = MIRIZOEntityEngine.MakeGenericEntity<E_Sky_SwarmDrone>(spawnPosition, new Vector2(-invaderSpeed, 0));

            invader.SetParameters(invaderColour, isAttackingDrone);
            spawnOnTop = !spawnOnTop;
            ++droneSpawnCount;
        }

        void spawnDrone_middle()
        {
            ReflectType invaderColour = Enemy.DetermineReflectType(BulletReflectProperties.MatchingPlayer);
            if (MIRIZOUtility.GetRandomBool())
            {
                invaderColour = Enemy.DetermineReflectType(BulletReflectProperties.OppositePlayer);
            }
            // Middle drones always take either colour with even odds and spawn at tiles 15 to 19.
            Vector2 spawnPosition = new Vector2(Game1.Camera.ViewArea.Right, Game1.RandomNumber.Next(4 * 3 + 3, 4 * 5) * Game1.TileSize);
            int invaderSpeed = Game1.RandomNumber.Next(MIDDLE_MIN_SPEED, MIDDLE_MAX_SPEED);
            E_Sky_SwarmDrone invader = MIRIZOEntityEngine.MakeGenericEntity<E_Sky_SwarmDrone>(spawnPosition, new Vector2(-invaderSpeed, 0));
            invader.SetParameters(invaderColour, false);
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            //swarm
            if (SwarmDensity > 0)
            {
                // Time is scaled by density. At density 0.5 with an 80 ms interval, a drone spawns
                // about every 160 ms.
                swarmSpawnTimer += elapsedTimeMilliseconds * SwarmDensity;
                if (swarmSpawnTimer >= SWARM_SPAWN_TIME)
                {
                    //spawn
                    spawnDrone_swarm();
                    swarmSpawnTimer = 0;
                }
            }
            else
            {
                // Parking the timer above any interval makes the first drone appear immediately
                // once density rises above zero.
                swarmSpawnTimer = 9999;
            }

            //middle
            if (SPAWN_MIDDLE_DRONES)
            {
                // Below 0.7 density the middle timer neither advances nor resets, so it resumes
                // from its previous value.
                if (SwarmDensity >= 0.7f)
                {
                    middleSpawnTimer += elapsedTimeMilliseconds * SwarmDensity;
                    if (middleSpawnTimer >= MIDDLE_MIN_SPAWN_TIME)
                    {
                        //spawn
                        spawnDrone_middle();
                        // Restarting at a random negative value from -150 to -1 spreads middle
                        // spawns across 351 to 500 density-scaled milliseconds.
                        middleSpawnTimer = Game1.RandomNumber.Next(-MIDDLE_SPAWN_TIME_VARIANCE, 0);
                    }
                }
            }
                

            base.Update(elapsedTimeMilliseconds);
        }
    }
}
