using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    // -- LEVEL 3: AIRSHIP --

    /// <summary>
    /// Chapter 3, stage 3: above the clouds, under the enemy warship. Drone swarms fly at the
    /// whale core (L36), then Rex Rocket streams his giant missiles past it and flies in for the
    /// fight once the players head right, into his room (L37). The chapter ends here: the
    /// level-clear screen, then the intermission in story or Level_4_launch_1 in arcade.
    /// </summary>
    public class Level_3_airship_3 : Level_Airship
    {
        // Backgrounds
        BackgroundEntity skyBG, cloudsFarBG, cloudsMidBG, cloudsRandomBG;
        BackgroundEntity cloudsFrontFG;
        BE_3_WarshipFG_AboveClouds be_warship;

        // Entities
        PTF_3_WhaleCore whaleCore;
        WE_Sky_DroneSwarmManager droneSwarmManager;

        // LEVEL PROGRESSION
        List<spawnEvent> spawnEvents = new List<spawnEvent>();
        /// <summary>
        /// Swarm drones that still score when shot down. The swarm never runs out, so only the
        /// first RELEVANT_KILLS drones give points, the earliest the most.
        /// </summary>
        int relevantKillsLeft;
        const int RELEVANT_KILLS = 12;

        #region Layout constants
        const int GRID_ROWS = 36;
        const int GRID_COLUMNS = 64;
        /// <summary>
        /// The camera stays here, right of the whale core, so Rex Rocket's room on the right is in
        /// view; the sky scrolls past instead.
        /// </summary>
        Vector2 CAMERA_POSITION { get { return new Vector2(36, 18) * Game1.TileSize; } }
        /// <summary>
        /// The whale core's deck (its top edge) is at 21 tiles.
        /// </summary>
        Vector2 WHALE_CORE_POSITION { get { return new Vector2(32, 23.5f) * Game1.TileSize; } }

        /// <summary>
        /// Rex Rocket's room starts four tiles into the deck, so the players start left of it,
        /// where his small missiles come at them; the fight begins once they are a quarter of the
        /// way into it. Its floor is the deck.
        /// </summary>
        int BOSS_ROOM_MIN_X { get { return 24 * Game1.TileSize; } }
        int BOSS_ROOM_MAX_X { get { return 52 * Game1.TileSize; } }
        int BOSS_ROOM_MIN_Y { get { return 7 * Game1.TileSize; } }
        int BOSS_ROOM_MAX_Y { get { return 21 * Game1.TileSize; } }
        #endregion

        public Level_3_airship_3()
            : base()
        {
            this.musicTrack = "bgm_level3";
            this.levelZoom = 0.5f;
            this.startVector = new Vector2(23, 19) * Game1.TileSize;
            // The airship stages have no tileset of their own; their collision is never drawn.
            this.tileSet = Game1.Instance.Content.Load<Texture2D>("Sprites/Tilesets/5_space");
            this.entityTexture = Game1.Instance.Content.Load<Texture2D>("Sprites/Levels/3_airship_entities");
            this.soundType = LevelSoundType.Vehicles;
            this.isWindyEnvironment = true;
            this.overrideGravity = new Vector2(-1.5f, GameState_Playing.Gravity.Y);
            this.levelInfo = LevelIdentifier.L36;

            // Nothing in the sky is solid: the players stand on the whale core. The grid covers
            // the view with its margins.
            this.grid_Collision = new int[GRID_ROWS, GRID_COLUMNS];

            #region Background entity setup
            // Every layer is placed relative to the camera (depth 1), which never moves.
            skyBG = new BackgroundEntity("Sprites/Backgrounds/3_airship/above/3_above_background", Vector2.Zero, 1f, 4f, BGTileSettings.None, Vector2.Zero);
            this.Backgrounds.Add(skyBG);
            cloudsFarBG = new BackgroundEntity("Sprites/Backgrounds/3_airship/above/3_above_cloudsBG", new Vector2(0, 2 * Game1.TileSize), 1f, 4f, BGTileSettings.Horizontal, new Vector2(-8, 0));
            this.Backgrounds.Add(cloudsFarBG);

            // The enemy warship, its hull just above the view.
            be_warship = new BE_3_WarshipFG_AboveClouds();
            be_warship.Depth = new Vector2(1f);
            this.Backgrounds.Add(be_warship);

            cloudsMidBG = new BackgroundEntity("Sprites/Backgrounds/3_airship/above/3_above_cloudsMG", new Vector2(0, 5 * Game1.TileSize), 1f, 4f, BGTileSettings.Horizontal, new Vector2(-20, 0));
            this.Backgrounds.Add(cloudsMidBG);
            cloudsRandomBG = new BackgroundEntity("Sprites/Backgrounds/3_airship/above/3_above_randomClouds", new Vector2(0, 4 * Game1.TileSize), 1f, 4f, BGTileSettings.Horizontal, new Vector2(-36, 0));
            this.Backgrounds.Add(cloudsRandomBG);

            // The cloud tops rushing past under the deck, over the players.
            cloudsFrontFG = new BackgroundEntity("Sprites/Backgrounds/3_airship/above/3_above_cloudsFG", new Vector2(0, 10 * Game1.TileSize), 1f, 4f, BGTileSettings.Horizontal, new Vector2(-48, 0));
            this.Foregrounds.Add(cloudsFrontFG);
            #endregion
        }

        public override void Initialize()
        {
            be_warship.CenterActual = new Vector2(0, -16) * Game1.TileSize;

            this.whaleCore = MIRIZOEntityEngine.MakeGenericEntity<PTF_3_WhaleCore>(WHALE_CORE_POSITION, Vector2.Zero);

            // The swarm starts still (density 0) until the script sets it.
            this.droneSwarmManager = MIRIZOEntityEngine.MakeGenericEntity<WE_Sky_DroneSwarmManager>(Vector2.Zero, Vector2.Zero);

            relevantKillsLeft = RELEVANT_KILLS;

            #region Spawn events (checkpoint 0)
            ReflectType colourA = Enemy.DetermineReflectType(BulletReflectProperties.MatchingPlayer);
            ReflectType colourB = Enemy.DetermineReflectType(BulletReflectProperties.OppositePlayer);

            spawnEvents.Clear();
            spawnEvents.Add(new spawnEvent_SetDroneSwarmDensity(2000, droneSwarmManager, 0.3f));
            spawnEvents.Add(new spawnEvent_SwarmDrone(6000, 16 * Game1.TileSize, 14, colourA));
            spawnEvents.Add(new spawnEvent_SwarmDrone(6400, 18 * Game1.TileSize, 14, colourB));
            spawnEvents.Add(new spawnEvent_AmbushDrone(10000, colourA, new Vector2(26, 10) * Game1.TileSize));
            spawnEvents.Add(new spawnEvent_AmbushDrone(10500, colourB, new Vector2(46, 12) * Game1.TileSize));
            spawnEvents.Add(new spawnEvent_SetDroneSwarmDensity(14000, droneSwarmManager, 0.6f));
            spawnEvents.Add(new spawnEvent_SwarmDrone(18000, 15 * Game1.TileSize, 16, colourA));
            spawnEvents.Add(new spawnEvent_SwarmDrone(18300, 18 * Game1.TileSize, 16, colourB));
            spawnEvents.Add(new spawnEvent_SwarmDrone(18600, 16.5f * Game1.TileSize, 16, colourA));
            spawnEvents.Add(new spawnEvent_AmbushDrone(23000, colourA, new Vector2(22, 9) * Game1.TileSize));
            spawnEvents.Add(new spawnEvent_AmbushDrone(23300, colourB, new Vector2(36, 8) * Game1.TileSize));
            spawnEvents.Add(new spawnEvent_AmbushDrone(23600, colourA, new Vector2(50, 10) * Game1.TileSize));
            spawnEvents.Add(new spawnEvent_SetDroneSwarmDensity(28000, droneSwarmManager, 1f));
            spawnEvents.Add(new spawnEvent_SwarmDrone(32000, 17 * Game1.TileSize, 18, colourB));
            spawnEvents.Add(new spawnEvent_SwarmDrone(32300, 15 * Game1.TileSize, 18, colourA));
            spawnEvents.Add(new spawnEvent_AmbushDrone(36000, colourB, new Vector2(28, 11) * Game1.TileSize));
            spawnEvents.Add(new spawnEvent_AmbushDrone(36300, colourA, new Vector2(44, 9) * Game1.TileSize));
            spawnEvents.Add(new spawnEvent_SetDroneSwarmDensity(42000, droneSwarmManager, 0f));
            #endregion

            // Entities are made before base.Initialize, so they exist when the base runs.
            base.Initialize();
        }

        /// <summary>
        /// A swarm drone shot down by a player (E_Sky_SwarmDrone calls this). With 12 to go it
        /// pays Major down to 8 left, Medium down to 4 left and Minor for the rest.
        /// </summary>
        public void Alert_KilledRespawningEnemy()
        {
            if (relevantKillsLeft <= 0)
                return;

            int givePoints = Enemy.PointWorth_EnemyMinor;
            if (relevantKillsLeft >= (int)(RELEVANT_KILLS / 3f * 2f))
                givePoints = Enemy.PointWorth_EnemyMajor;
            else if (relevantKillsLeft >= (int)(RELEVANT_KILLS / 3f))
                givePoints = Enemy.PointWorth_EnemyMedium;

            MIRIZOStatsEngine.AddPoints(givePoints);
            relevantKillsLeft--;
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            Game1.Camera.OverridePosition(CAMERA_POSITION, 3300, 1f, 1f);

            // The players ride on the whale core for the whole stage.
            whaleCore.RestrictPlayers();

            switch (Checkpoint)
            {
                #region Drone swarms
                case 0:
                    {
                        levelInfo = LevelIdentifier.L36;

                        if (checkpointPhase == 0)
                        {
                            checkpointTimer += elapsedTimeMilliseconds;
                            if (checkpointTimer > 1600f || !MIRIZOGameStateEngine.InTransition)
                            {
                                checkpointPhase++;
                                checkpointTimer = 0;
                            }
                        }
                        else
                        {
                            bool eventsLeft = false;
                            foreach (spawnEvent e in spawnEvents)
                            {
                                e.Update(elapsedTimeMilliseconds);
                                if (e.IsActive) eventsLeft = true;
                            }

                            // The stage goes on once the last wave is out (the swarm is stopped
                            // by then) and all of it is gone.
                            if (!eventsLeft &&
                                MIRIZOEntityEngine.FindAllActive<E_Sky_SwarmDrone>().Count <= 0 &&
                                MIRIZOEntityEngine.FindAllActive<E_Sky_AmbushDrone>().Count <= 0)
                            {
                                ReachedCheckpoint();
                            }
                        }
                        break;
                    }
                #endregion
                #region Rex Rocket
                case 1:
                    {
                        levelInfo = LevelIdentifier.L37;

                        if (checkpointPhase == 0)
                        {
                            checkpointTimer += elapsedTimeMilliseconds;
                            if (checkpointTimer >= 1000f && !MIRIZOGameStateEngine.InTransition)
                            {
                                MIRIZOAudioEngine.PlayMusic("bgm_boss");
                                // The pre-boss keeps itself off screen right of the view and
                                // streams the giant missiles until the players come into his room.
                                B_RexRocket_PreBoss preBoss = MIRIZOEntityEngine.MakeGenericEntity<B_RexRocket_PreBoss>(new Vector2(Game1.Camera.ViewArea.Right + 750, Game1.Camera.ViewArea.Center.Y), Vector2.Zero);
                                preBoss.SetBossRoomDimensions(BOSS_ROOM_MIN_X, BOSS_ROOM_MAX_X, BOSS_ROOM_MIN_Y, BOSS_ROOM_MAX_Y);
                                if (MIRIZODifficultyEngine.GetValue(B_RexRocket._preBossFireSmallMissiles))
                                    preBoss.EnableSmallMissiles();
                                if (MIRIZODifficultyEngine.GetValue(B_RexRocket._preBossFireExplodingMissiles))
                                    preBoss.EnableExplosiveMissiles();
                                checkpointPhase++;
                                checkpointTimer = 0;
                            }
                        }
                        else if (checkpointPhase == 1)
                        {
                            // The pre-boss flies in and hands over to B_RexRocket.
                            if (MIRIZOEntityEngine.FindAllActive<B_RexRocket_PreBoss>().Count <= 0)
                            {
                                MIRIZOBossEngine.GetInstance().ReadyKOEffect();
                                checkpointPhase++;
                                checkpointTimer = 0;
                            }
                        }
                        else if (checkpointPhase == 2)
                        {
                            if (MIRIZOEntityEngine.FindAllActive<B_RexRocket>().Count <= 0)
                            {
                                MIRIZOAudioEngine.PlayMusic(null);
                                checkpointPhase++;
                                checkpointTimer = 0;
                            }
                        }
                        else if (checkpointPhase == 3)
                        {
                            MIRIZOStyleEngine.Persist();
                            if (MIRIZOEntityEngine.FindAllActive<B_RexRocket_Outro>().Count <= 0)
                            {
                                checkpointPhase++;
                                checkpointTimer = 0;
                            }
                        }
                        #region Chapter clear
                        else if (checkpointPhase == 4)
                        {
                            MIRIZOStyleEngine.Persist();
                            checkpointTimer += elapsedTimeMilliseconds;
                            if (checkpointTimer >= 2000f)
                            {
                                GameState_Playing.GetInstance().SetMiniState(MiniGameState_LevelClear.GetInstance(2, false));
                                checkpointPhase++;
                                checkpointTimer = 0;
                            }
                        }
                        else if (checkpointPhase == 5)
                        {
                            // Gives the clear screen time to go away.
                            checkpointTimer += elapsedTimeMilliseconds;
                            if (checkpointTimer >= 500f)
                            {
                                checkpointPhase++;
                                checkpointTimer = 0;
                            }
                        }
                        else if (checkpointPhase == 6)
                        {
                            // In arcade mode the next chapter starts straight away; otherwise the
                            // intermission is shown.
                            if (GameState_Playing.IsArcadeMode)
                            {
                                MIRIZOStatsEngine.Alert_ArcadeMode_BeginLevel();
                                GameState_Playing.GetInstance().EnterLevel<Level_4_launch_1>();
                            }
                            else
                            {
                                MIRIZOGameStateEngine.ChangeGameState(GameState_Intermission.GetInstance(2), Transition_Instant.GetInstance());
                            }
                            checkpointPhase++;
                            checkpointTimer = 0;
                        }
                        #endregion
                        break;
                    }
                #endregion
            }

            base.Update(elapsedTimeMilliseconds);
        }
    }
}
