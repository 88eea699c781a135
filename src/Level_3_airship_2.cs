using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    // -- LEVEL 3: AIRSHIP --

    /// <summary>
    /// Chapter 3, stage 2: inside the storm clouds, beside the enemy warship. Jetpack invaders
    /// and ambush drones hidden in the clouds come at the whale core (L33), then the ninja lands
    /// on its deck (L34) and comes back for a second round (L35). The outro has the whale core
    /// fire its nuke at the ninja, and the stage goes on to Level_3_airship_3.
    /// </summary>
    public class Level_3_airship_2 : Level_Airship
    {
        // Backgrounds
        BackgroundEntity darkFillBG, brightCloudFillBG, lightningFillBG;
        BackgroundEntity cloudsFrontFG;
        BE_3_WarshipBG_InsideClouds be_warshipFar;
        BE_3_WarshipFG_InsideClouds be_warshipNear;

        // Entities
        PTF_3_WhaleCore whaleCore;

        // LEVEL PROGRESSION
        List<spawnEvent> spawnEvents = new List<spawnEvent>();
        /// <summary>
        /// A strike lights the lightning layer fully; it fades out from there.
        /// </summary>
        float lightningAlpha;

        #region Layout constants
        const int GRID_ROWS = 36;
        const int GRID_COLUMNS = 64;
        /// <summary>
        /// The camera stays here; the clouds scroll past instead.
        /// </summary>
        Vector2 CAMERA_POSITION { get { return new Vector2(32, 18) * Game1.TileSize; } }
        /// <summary>
        /// The whale core's deck (its top edge) is at 21 tiles.
        /// </summary>
        Vector2 WHALE_CORE_POSITION { get { return new Vector2(32, 23.5f) * Game1.TileSize; } }

        /// <summary>
        /// The ninja lands on the deck and stays over it: the room spans the deck, with the floor
        /// at its top edge. The second phase narrows it to the deck less 64 on each side.
        /// </summary>
        int BOSS_ROOM_MIN_X { get { return 21 * Game1.TileSize; } }
        int BOSS_ROOM_MAX_X { get { return 43 * Game1.TileSize; } }
        int BOSS_ROOM_MIN_Y { get { return 7 * Game1.TileSize; } }
        int BOSS_ROOM_MAX_Y { get { return 21 * Game1.TileSize; } }
        #endregion

        public Level_3_airship_2()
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
            this.levelInfo = LevelIdentifier.L33;

            // Nothing in the clouds is solid: the players stand on the whale core. The grid covers
            // the view with its margins.
            this.grid_Collision = new int[GRID_ROWS, GRID_COLUMNS];

            #region Background entity setup
            // Every layer is placed relative to the camera (depth 1), which never moves.
            darkFillBG = new BackgroundEntity("Sprites/Backgrounds/3_airship/inside/3_inside_darkFill", Vector2.Zero, 1f, 4f, BGTileSettings.Both, Vector2.Zero);
            this.Backgrounds.Add(darkFillBG);
            brightCloudFillBG = new BackgroundEntity("Sprites/Backgrounds/3_airship/inside/3_inside_brightCloudFill", Vector2.Zero, 1f, 4f, BGTileSettings.Both, new Vector2(-16, 0));
            this.Backgrounds.Add(brightCloudFillBG);
            // Lights the clouds when lightning strikes; unseen otherwise.
            lightningFillBG = new BackgroundEntity("Sprites/Backgrounds/3_airship/inside/3_inside_lightningFill", Vector2.Zero, 1f, 4f, BGTileSettings.Both, new Vector2(-16, 0));
            this.Backgrounds.Add(lightningFillBG);

            // The enemy warship: one ship far off in the clouds, its hull close above the deck.
            be_warshipFar = new BE_3_WarshipBG_InsideClouds();
            be_warshipFar.Depth = new Vector2(1f);
            this.Backgrounds.Add(be_warshipFar);
            be_warshipNear = new BE_3_WarshipFG_InsideClouds();
            be_warshipNear.Depth = new Vector2(1f);
            this.Backgrounds.Add(be_warshipNear);

            // Cloud banks rushing past under the deck, over the players.
            cloudsFrontFG = new BackgroundEntity("Sprites/Backgrounds/3_airship/inside/3_inside_cloudsFG", new Vector2(0, 10 * Game1.TileSize), 1f, 4f, BGTileSettings.Horizontal, new Vector2(-64, 0));
            this.Foregrounds.Add(cloudsFrontFG);
            #endregion
        }

        public override void Initialize()
        {
            be_warshipFar.Initialize();
            be_warshipFar.CenterActual = new Vector2(10, -4) * Game1.TileSize;
            be_warshipNear.Initialize();
            be_warshipNear.CenterActual = new Vector2(0, -13) * Game1.TileSize;

            lightningAlpha = 0;
            lightningFillBG.Alpha = 0;

            this.whaleCore = MIRIZOEntityEngine.MakeGenericEntity<PTF_3_WhaleCore>(WHALE_CORE_POSITION, Vector2.Zero);

            #region Spawn events (checkpoint 0)
            ReflectType colourA = Enemy.DetermineReflectType(BulletReflectProperties.MatchingPlayer);
            ReflectType colourB = Enemy.DetermineReflectType(BulletReflectProperties.OppositePlayer);

            spawnEvents.Clear();
            spawnEvents.Add(new spawnEvent_JetpackInvader_RearSwoop(3000, colourA, true));
            spawnEvents.Add(new spawnEvent_JetpackInvaderBG(6000, colourA, InvaderWeaponType.Rifle, new Vector2(24, 12) * Game1.TileSize));
            spawnEvents.Add(new spawnEvent_JetpackInvaderBG(6500, colourB, InvaderWeaponType.Rifle, new Vector2(40, 12) * Game1.TileSize));
            spawnEvents.Add(new spawnEvent_AmbushDrone(11000, colourA, new Vector2(20, 10) * Game1.TileSize));
            spawnEvents.Add(new spawnEvent_AmbushDrone(11500, colourB, new Vector2(44, 10) * Game1.TileSize));
            spawnEvents.Add(new spawnEvent_JetpackInvader_RearSwoop(16000, colourB, false));
            spawnEvents.Add(new spawnEvent_JetpackInvaderBG(20000, colourA, InvaderWeaponType.RocketLauncher, new Vector2(30, 10) * Game1.TileSize));
            spawnEvents.Add(new spawnEvent_JetpackInvaderBG(20500, colourB, InvaderWeaponType.Grenade, new Vector2(36, 13) * Game1.TileSize));
            spawnEvents.Add(new spawnEvent_AmbushDrone(26000, colourA, new Vector2(16, 14) * Game1.TileSize));
            spawnEvents.Add(new spawnEvent_AmbushDrone(26300, colourB, new Vector2(48, 14) * Game1.TileSize));
            spawnEvents.Add(new spawnEvent_AmbushDrone(26600, colourA, new Vector2(32, 8) * Game1.TileSize));
            spawnEvents.Add(new spawnEvent_JetpackInvader_RearSwoop(32000, colourA, true));
            spawnEvents.Add(new spawnEvent_JetpackInvader_RearSwoop(32800, colourB, false));
            spawnEvents.Add(new spawnEvent_JetpackInvaderBG(37000, colourB, InvaderWeaponType.RocketLauncher, new Vector2(22, 11) * Game1.TileSize));
            spawnEvents.Add(new spawnEvent_JetpackInvaderBG(37500, colourA, InvaderWeaponType.Rifle, new Vector2(42, 11) * Game1.TileSize));
            #endregion

            // Entities are made before base.Initialize, so they exist when the base runs.
            base.Initialize();
        }

        /// <summary>
        /// Lightning strikes the clouds: the lightning layer lights up fully and fades out. The
        /// ninja calls this as the charged attacks appear.
        /// </summary>
        public void LightningStrike()
        {
            lightningAlpha = 255;
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            Game1.Camera.OverridePosition(CAMERA_POSITION, 3200, 1f, 1f);

            // The players ride on the whale core for the whole stage.
            whaleCore.RestrictPlayers();

            switch (Checkpoint)
            {
                #region Invaders and ambush drones in the clouds
                case 0:
                    {
                        levelInfo = LevelIdentifier.L33;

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

                            // The stage goes on once the last wave is out and all of it is gone.
                            if (!eventsLeft &&
                                MIRIZOEntityEngine.FindAllActive<E_Sky_JetpackInvader>().Count <= 0 &&
                                MIRIZOEntityEngine.FindAllActive<E_Sky_SwoopyInvader>().Count <= 0 &&
                                MIRIZOEntityEngine.FindAllActive<E_Sky_AmbushDrone>().Count <= 0)
                            {
                                ReachedCheckpoint();
                            }
                        }
                        break;
                    }
                #endregion
                #region The ninja, first phase
                case 1:
                    {
                        levelInfo = LevelIdentifier.L34;

                        if (checkpointPhase == 0)
                        {
                            checkpointTimer += elapsedTimeMilliseconds;
                            if (checkpointTimer >= 1000f && !MIRIZOGameStateEngine.InTransition)
                            {
                                MIRIZOAudioEngine.PlayMusic("bgm_boss");
                                // The intro places itself above the room and drops onto the deck.
                                B_Ninja_PI_Intro intro = MIRIZOEntityEngine.MakeGenericEntity<B_Ninja_PI_Intro>(Vector2.Zero, Vector2.Zero);
                                intro.SetBossRoomDimensions(BOSS_ROOM_MIN_X, BOSS_ROOM_MAX_X, BOSS_ROOM_MIN_Y, BOSS_ROOM_MAX_Y);
                                checkpointPhase++;
                                checkpointTimer = 0;
                            }
                        }
                        else if (checkpointPhase == 1)
                        {
                            // The intro hands over to B_Ninja_PI when it is done.
                            MIRIZOStyleEngine.Persist();
                            if (MIRIZOEntityEngine.FindAllActive<B_Ninja_PI_Intro>().Count <= 0)
                            {
                                checkpointPhase++;
                                checkpointTimer = 0;
                            }
                        }
                        else
                        {
                            // B_Ninja_PI makes the second phase's intro as it dies.
                            if (MIRIZOEntityEngine.FindAllActive<B_Ninja_PI>().Count <= 0)
                            {
                                ReachedCheckpoint();
                            }
                        }
                        break;
                    }
                #endregion
                #region The ninja, second phase
                case 2:
                    {
                        levelInfo = LevelIdentifier.L35;

                        if (checkpointPhase == 0)
                        {
                            // After a restart there is no intro yet: it is made as B_Ninja_PI
                            // makes it, over the deck less 64 on each side.
                            if (MIRIZOEntityEngine.FindAllActive<B_Ninja_PII_Intro>().Count <= 0)
                            {
                                checkpointTimer += elapsedTimeMilliseconds;
                                if (checkpointTimer >= 1000f && !MIRIZOGameStateEngine.InTransition)
                                {
                                    MIRIZOAudioEngine.PlayMusic("bgm_boss");
                                    B_Ninja_PII_Intro intro = MIRIZOEntityEngine.MakeGenericEntity<B_Ninja_PII_Intro>(new Vector2(MathHelper.Lerp(BOSS_ROOM_MIN_X, BOSS_ROOM_MAX_X, 0.5f), MathHelper.Lerp(BOSS_ROOM_MIN_Y, BOSS_ROOM_MAX_Y, 0.5f)), Vector2.Zero);
                                    intro.SetBossRoomDimensions((int)whaleCore.MinX + 64, (int)whaleCore.MaxX - 64, BOSS_ROOM_MIN_Y, BOSS_ROOM_MAX_Y);
                                    checkpointPhase++;
                                    checkpointTimer = 0;
                                }
                            }
                            else
                            {
                                checkpointPhase++;
                                checkpointTimer = 0;
                            }
                        }
                        else if (checkpointPhase == 1)
                        {
                            // The intro hands over to B_Ninja_PII when it is done.
                            MIRIZOStyleEngine.Persist();
                            if (MIRIZOEntityEngine.FindAllActive<B_Ninja_PII_Intro>().Count <= 0)
                            {
                                MIRIZOBossEngine.GetInstance().ReadyKOEffect();
                                checkpointPhase++;
                                checkpointTimer = 0;
                            }
                        }
                        else if (checkpointPhase == 2)
                        {
                            if (MIRIZOEntityEngine.FindAllActive<B_Ninja_PII>().Count <= 0)
                            {
                                MIRIZOAudioEngine.PlayMusic(null);
                                checkpointPhase++;
                                checkpointTimer = 0;
                            }
                        }
                        else if (checkpointPhase == 3)
                        {
                            // The outro has the whale core fire at the ninja.
                            MIRIZOStyleEngine.Persist();
                            if (MIRIZOEntityEngine.FindAllActive<B_Ninja_PII_Outro>().Count <= 0)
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
                                GameState_Playing.GetInstance().EnterLevel<Level_3_airship_3>();
                                checkpointPhase++;
                                checkpointTimer = 0;
                            }
                        }
                        break;
                    }
                #endregion
            }

            #region Lightning
            // At a TimeSpeed of 1 the flash fades from 255 to 0 in about 20 updates.
            lightningAlpha = MathHelper.Clamp(lightningAlpha - 12f * MIRIZOTimeEngine.TimeSpeed, 0, 255);
            lightningFillBG.Alpha = (byte)lightningAlpha;
            #endregion

            base.Update(elapsedTimeMilliseconds);
        }

        public override void DrawBG(SpriteBatch spriteBatch)
        {
            base.DrawBG(spriteBatch);
            // In this stage the whale core leaves its fins to the level: they are drawn behind
            // every entity, the core's body included.
            if (whaleCore != null)
                whaleCore.DrawFins(spriteBatch);
        }
    }
}
