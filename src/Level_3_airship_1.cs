using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    // -- LEVEL 3: AIRSHIP --

    /// <summary>
    /// Chapter 3, stage 1: below the clouds. The players ride the rival's whale core through the
    /// rain while bird swarms and jetpack invaders come at it (L31), then the Red Sprite rides in
    /// on a bird board (L32). The outro has the whale core shoot the rider down, and the stage goes on
    /// to Level_3_airship_2.
    /// </summary>
    public class Level_3_airship_1 : Level_Airship
    {
        // Backgrounds
        BackgroundEntity skyBG, cloudsFarBG, cloudsMidBG, treesFarBG, treesMidBG, treesNearBG;
        BackgroundEntity cloudsFrontFG, rainFG;
        BE_3_WarshipBG_BelowClouds be_warship;

        // Entities
        PTF_3_WhaleCore whaleCore;
        WE_BirdSwarmManager birdSwarmManager;

        // LEVEL PROGRESSION
        List<spawnEvent> spawnEvents = new List<spawnEvent>();
        /// <summary>
        /// Swarm birds that still score when shot down. The swarm never runs out, so only the
        /// first RELEVANT_KILLS birds give points, the earliest the most.
        /// </summary>
        int relevantKillsLeft;
        const int RELEVANT_KILLS = 16;

        #region Layout constants
        const int GRID_ROWS = 36;
        const int GRID_COLUMNS = 64;
        /// <summary>
        /// The camera stays here; the sky scrolls past instead.
        /// </summary>
        Vector2 CAMERA_POSITION { get { return new Vector2(32, 18) * Game1.TileSize; } }
        /// <summary>
        /// The whale core's deck (its top edge) is at 21 tiles.
        /// </summary>
        Vector2 WHALE_CORE_POSITION { get { return new Vector2(32, 23.5f) * Game1.TileSize; } }

        /// <summary>
        /// The Red Sprite and the swarm have the whole view above the deck.
        /// </summary>
        int BOSS_ROOM_MIN_X { get { return 12 * Game1.TileSize; } }
        int BOSS_ROOM_MAX_X { get { return 52 * Game1.TileSize; } }
        int BOSS_ROOM_MIN_Y { get { return 7 * Game1.TileSize; } }
        int BOSS_ROOM_MAX_Y { get { return 21 * Game1.TileSize; } }
        #endregion

        public Level_3_airship_1()
            : base()
        {
            this.musicTrack = "bgm_level3";
            this.levelZoom = 0.5f;
            this.startVector = new Vector2(30, 19) * Game1.TileSize;
            // The airship stages have no tileset of their own; their collision is never drawn.
            this.tileSet = Game1.Instance.Content.Load<Texture2D>("Sprites/Tilesets/5_space");
            this.entityTexture = Game1.Instance.Content.Load<Texture2D>("Sprites/Levels/3_airship_entities");
            this.soundType = LevelSoundType.Vehicles;
            this.isWindyEnvironment = true;
            this.overrideGravity = new Vector2(-1.5f, GameState_Playing.Gravity.Y);
            this.levelInfo = LevelIdentifier.L31;

            // Nothing in the sky is solid: the players stand on the whale core. The grid covers
            // the view with its margins.
            this.grid_Collision = new int[GRID_ROWS, GRID_COLUMNS];

            #region Background entity setup
            // Every layer is placed relative to the camera (depth 1), which never moves.
            skyBG = new BackgroundEntity("Sprites/Backgrounds/3_airship/below/3_below_background", Vector2.Zero, 1f, 4f, BGTileSettings.None, Vector2.Zero);
            this.Backgrounds.Add(skyBG);
            cloudsFarBG = new BackgroundEntity("Sprites/Backgrounds/3_airship/below/3_below_cloudsBG", new Vector2(0, -6 * Game1.TileSize), 1f, 4f, BGTileSettings.Horizontal, new Vector2(-8, 0));
            this.Backgrounds.Add(cloudsFarBG);

            // The enemy warship, far off.
            be_warship = new BE_3_WarshipBG_BelowClouds();
            be_warship.Depth = new Vector2(1f);
            this.Backgrounds.Add(be_warship);

            cloudsMidBG = new BackgroundEntity("Sprites/Backgrounds/3_airship/below/3_below_cloudsMG", new Vector2(0, -3 * Game1.TileSize), 1f, 4f, BGTileSettings.Horizontal, new Vector2(-20, 0));
            this.Backgrounds.Add(cloudsMidBG);
            // The forest far below.
            treesFarBG = new BackgroundEntity("Sprites/Backgrounds/3_airship/below/3_below_treesBG", new Vector2(0, 6 * Game1.TileSize), 1f, 4f, BGTileSettings.Horizontal, new Vector2(-24, 0));
            this.Backgrounds.Add(treesFarBG);
            treesMidBG = new BackgroundEntity("Sprites/Backgrounds/3_airship/below/3_below_treesMG", new Vector2(0, 8 * Game1.TileSize), 1f, 4f, BGTileSettings.Horizontal, new Vector2(-40, 0));
            this.Backgrounds.Add(treesMidBG);
            treesNearBG = new BackgroundEntity("Sprites/Backgrounds/3_airship/below/3_below_treesFG", new Vector2(0, 10 * Game1.TileSize), 1f, 4f, BGTileSettings.Horizontal, new Vector2(-64, 0));
            this.Backgrounds.Add(treesNearBG);

            // Over the players: low clouds under the deck, and the rain.
            cloudsFrontFG = new BackgroundEntity("Sprites/Backgrounds/3_airship/below/3_below_cloudsFG", new Vector2(0, 10 * Game1.TileSize), 1f, 4f, BGTileSettings.Horizontal, new Vector2(-48, 0));
            this.Foregrounds.Add(cloudsFrontFG);
            rainFG = new BackgroundEntity("Sprites/Backgrounds/3_airship/below/3_below_rain", Vector2.Zero, 1f, 4f, BGTileSettings.Both, new Vector2(-24, 32));
            this.Foregrounds.Add(rainFG);
            #endregion
        }

        public override void Initialize()
        {
            be_warship.Initialize();
            be_warship.CenterActual = new Vector2(-8, -5) * Game1.TileSize;

            this.whaleCore = MIRIZOEntityEngine.MakeGenericEntity<PTF_3_WhaleCore>(WHALE_CORE_POSITION, Vector2.Zero);

            // The swarm stays still until the script sets its density; the Red Sprite drives it
            // in the fight itself.
            this.birdSwarmManager = MIRIZOEntityEngine.MakeGenericEntity<WE_BirdSwarmManager>(Vector2.Zero, Vector2.Zero);
            birdSwarmManager.SetBossRoomDimensions(BOSS_ROOM_MIN_X, BOSS_ROOM_MAX_X, BOSS_ROOM_MIN_Y, BOSS_ROOM_MAX_Y);
            birdSwarmManager.SwarmDensity = 0f;

            relevantKillsLeft = RELEVANT_KILLS;

            #region Spawn events (checkpoint 0)
            ReflectType colourA = Enemy.DetermineReflectType(BulletReflectProperties.MatchingPlayer);
            ReflectType colourB = Enemy.DetermineReflectType(BulletReflectProperties.OppositePlayer);

            spawnEvents.Clear();
            spawnEvents.Add(new spawnEvent_SetBirdSwarmDensity(3000, birdSwarmManager, 0.25f));
            spawnEvents.Add(new spawnEvent_JetpackInvaderBG(6000, colourA, InvaderWeaponType.Rifle, new Vector2(22, 13) * Game1.TileSize));
            spawnEvents.Add(new spawnEvent_JetpackInvaderBG(6500, colourB, InvaderWeaponType.Rifle, new Vector2(42, 13) * Game1.TileSize));
            spawnEvents.Add(new spawnEvent_JetpackInvader_RearSwoop(13000, colourA, false));
            spawnEvents.Add(new spawnEvent_SetBirdSwarmDensity(16000, birdSwarmManager, 0.5f));
            spawnEvents.Add(new spawnEvent_JetpackInvaderBG(20000, colourA, InvaderWeaponType.RocketLauncher, new Vector2(26, 10) * Game1.TileSize));
            spawnEvents.Add(new spawnEvent_JetpackInvaderBG(20500, colourB, InvaderWeaponType.Rifle, new Vector2(38, 11) * Game1.TileSize));
            spawnEvents.Add(new spawnEvent_JetpackInvader_RearSwoop(26000, colourB, true));
            spawnEvents.Add(new spawnEvent_SetBirdSwarmDensity(30000, birdSwarmManager, 1f));
            spawnEvents.Add(new spawnEvent_JetpackInvaderBG(34000, colourA, InvaderWeaponType.Grenade, new Vector2(20, 12) * Game1.TileSize));
            spawnEvents.Add(new spawnEvent_JetpackInvaderBG(34500, colourB, InvaderWeaponType.Rifle, new Vector2(44, 12) * Game1.TileSize));
            spawnEvents.Add(new spawnEvent_JetpackInvaderBG(35000, colourA, InvaderWeaponType.RocketLauncher, new Vector2(32, 9) * Game1.TileSize));
            spawnEvents.Add(new spawnEvent_JetpackInvader_RearSwoop(42000, colourA, false));
            spawnEvents.Add(new spawnEvent_JetpackInvader_RearSwoop(43000, colourB, true));
            spawnEvents.Add(new spawnEvent_SetBirdSwarmDensity(48000, birdSwarmManager, 0f));
            #endregion

            // Entities are made before base.Initialize, so they exist when the base runs.
            base.Initialize();
        }

        /// <summary>
        /// A swarm bird shot down by a player (E_Sky_Bird_Swarm calls this). With 16 to go it
        /// pays Major down to 10 left, Medium down to 5 left and Minor for the rest.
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
            Game1.Camera.OverridePosition(CAMERA_POSITION, 3100, 1f, 1f);

            // The players ride on the whale core for the whole stage.
            whaleCore.RestrictPlayers();

            switch (Checkpoint)
            {
                #region Birds and jetpack invaders
                case 0:
                    {
                        levelInfo = LevelIdentifier.L31;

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

                            if (birdSwarmManager.SwarmDensity > 0)
                                birdSwarmManager.UpdateSwarm(elapsedTimeMilliseconds);

                            // The stage goes on once the last wave is out and its invaders are
                            // gone; the birds still about are left for the Red Sprite.
                            if (!eventsLeft &&
                                MIRIZOEntityEngine.FindAllActive<E_Sky_JetpackInvader>().Count <= 0 &&
                                MIRIZOEntityEngine.FindAllActive<E_Sky_SwoopyInvader>().Count <= 0)
                            {
                                ReachedCheckpoint();
                            }
                        }
                        break;
                    }
                #endregion
                #region The Red Sprite
                case 1:
                    {
                        levelInfo = LevelIdentifier.L32;

                        if (checkpointPhase == 0)
                        {
                            checkpointTimer += elapsedTimeMilliseconds;
                            if (checkpointTimer >= 1000f && !MIRIZOGameStateEngine.InTransition)
                            {
                                MIRIZOAudioEngine.PlayMusic("bgm_boss");
                                // The intro places itself left of the room and flies in.
                                B_RedSprite_Intro intro = MIRIZOEntityEngine.MakeGenericEntity<B_RedSprite_Intro>(Vector2.Zero, Vector2.Zero);
                                intro.SetBossRoomDimensions(BOSS_ROOM_MIN_X, BOSS_ROOM_MAX_X, BOSS_ROOM_MIN_Y, BOSS_ROOM_MAX_Y);
                                checkpointPhase++;
                                checkpointTimer = 0;
                            }
                        }
                        else if (checkpointPhase == 1)
                        {
                            // The intro hands over to B_RedSprite when it is done.
                            MIRIZOStyleEngine.Persist();
                            if (MIRIZOEntityEngine.FindAllActive<B_RedSprite_Intro>().Count <= 0)
                            {
                                MIRIZOBossEngine.GetInstance().ReadyKOEffect();
                                checkpointPhase++;
                                checkpointTimer = 0;
                            }
                        }
                        else if (checkpointPhase == 2)
                        {
                            if (MIRIZOEntityEngine.FindAllActive<B_RedSprite>().Count <= 0)
                            {
                                MIRIZOAudioEngine.PlayMusic(null);
                                checkpointPhase++;
                                checkpointTimer = 0;
                            }
                        }
                        else if (checkpointPhase == 3)
                        {
                            // The outro has the whale core shoot the rider down.
                            MIRIZOStyleEngine.Persist();
                            if (MIRIZOEntityEngine.FindAllActive<B_RedSprite_Outro>().Count <= 0)
                            {
                                checkpointPhase++;
                                checkpointTimer = 0;
                            }
                        }
                        else if (checkpointPhase == 4)
                        {
                            MIRIZOStyleEngine.Persist();
                            checkpointTimer += elapsedTimeMilliseconds;
                            if (checkpointTimer >= 1500f)
                            {
                                GameState_Playing.GetInstance().EnterLevel<Level_3_airship_2>();
                                checkpointPhase++;
                                checkpointTimer = 0;
                            }
                        }
                        break;
                    }
                #endregion
            }

            base.Update(elapsedTimeMilliseconds);
        }
    }
}
