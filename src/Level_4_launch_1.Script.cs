using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    // -- LEVEL 4: LAUNCH --

    /// <summary>
    /// Chapter 4, stage 1: the players ride a missile onto the deck of the launching warship and
    /// cross it (L41) to the Chaff Spammer, who meets them at the far end (L42); then
    /// Level_4_launch_2.
    /// </summary>
    public partial class Level_4_launch_1 : Level
    {
        #region Layout constants

        /// <summary>
        /// The deck; everything stands on Y = DECK_Y * TileSize.
        /// </summary>
        const int DECK_Y = 22;
        const int GRID_ROWS = 28;
        /// <summary>
        /// The deck runs from column 0 to the arena, which spans ARENA_MIN_X to ARENA_MAX_X.
        /// </summary>
        const int ARENA_MIN_X = 56;
        const int ARENA_MAX_X = 96;
        const int GRID_COLUMNS = ARENA_MAX_X + 4;

        /// <summary>
        /// The camera's height for the whole stage: the deck sits 2.25 tiles above the bottom of
        /// the view at zoom 0.5.
        /// </summary>
        float CAMERA_Y { get { return 12.5f * Game1.TileSize; } }
        float CAMERA_MIN_X { get { return 20 * Game1.TileSize; } }
        float ARENA_CAMERA_X { get { return (ARENA_MIN_X + ARENA_MAX_X) / 2 * Game1.TileSize; } }

        int BOSS_ROOM_MIN_X { get { return ARENA_MIN_X * Game1.TileSize; } }
        int BOSS_ROOM_MAX_X { get { return ARENA_MAX_X * Game1.TileSize; } }
        int BOSS_ROOM_MIN_Y { get { return 2 * Game1.TileSize; } }
        int BOSS_ROOM_MAX_Y { get { return DECK_Y * Game1.TileSize; } }

        /// <summary>
        /// The missile comes in from the left at this height and throws the players off over
        /// MISSILE_JUMP_X, then flies on into the superstructure at MISSILE_EXPLODE_X.
        /// </summary>
        float MISSILE_Y { get { return 12 * Game1.TileSize; } }
        float MISSILE_START_X { get { return -24 * Game1.TileSize; } }
        float MISSILE_JUMP_X { get { return 14 * Game1.TileSize; } }
        float MISSILE_EXPLODE_X { get { return 36 * Game1.TileSize; } }
        /// <summary>
        /// From the missile's centre to the feet-centre of a rider standing on its back.
        /// </summary>
        Vector2 RIDER_OFFSET { get { return new Vector2(64, -104 - 72); } }

        #endregion

        BackgroundEntity spaceBG;
        Vector2 missilePosition;

        public Level_4_launch_1()
            : base()
        {
            this.musicTrack = "bgm_level4";
            this.levelZoom = 0.5f;
            this.startVector = new Vector2(12, DECK_Y - 2) * Game1.TileSize;
            this.tileSet = Game1.Instance.Content.Load<Texture2D>("Sprites/Tilesets/4_launch");
            this.entityTexture = Game1.Instance.Content.Load<Texture2D>("Sprites/Levels/4_launch_entities");
            this.soundType = LevelSoundType.Metal;
            this.levelInfo = LevelIdentifier.L41;

            #region Collision
            // The deck, and the wall at its far end. The near end is open sky for the missile to
            // come in through; Update keeps the players from walking off it.
            this.grid_Collision = new int[GRID_ROWS, GRID_COLUMNS];
            fillCollision(0, DECK_Y, GRID_COLUMNS - 1, GRID_ROWS - 1);
            fillCollision(ARENA_MAX_X, 0, GRID_COLUMNS - 1, DECK_Y - 1);
            #endregion

            #region Background entity setup
            spaceBG = new BackgroundEntity("Sprites/Backgrounds/4_launch/4_launch_spaceBG", Vector2.Zero, 1f, 4f, BGTileSettings.None, Vector2.Zero);
            this.Backgrounds.Add(spaceBG);
            beDebrisBG = new BackgroundEntity("Sprites/Backgrounds/4_launch/4_launch_debrisSmallBG", Vector2.Zero, 0.9f, 4f, BGTileSettings.Both, new Vector2(-16, 8));
            this.Backgrounds.Add(beDebrisBG);

            introMissile = new BE_4_IntroMissile();
            this.Backgrounds.Add(introMissile);

            // The near debris streams past over the players.
            beDebrisFG = new BackgroundEntity("Sprites/Backgrounds/4_launch/4_launch_debrisSmallBG", Vector2.Zero, 0f, 4f, BGTileSettings.Both, new Vector2(-48, 24));
            this.Foregrounds.Add(beDebrisFG);
            #endregion
        }

        /// <summary>
        /// Sets the tiles from (minX, minY) to (maxX, maxY), both inclusive, to tileNumber.
        /// </summary>
        void fillCollision(int minX, int minY, int maxX, int maxY, int tileNumber = 1)
        {
            for (int y = minY; y <= maxY; y++)
                for (int x = minX; x <= maxX; x++)
                    grid_Collision[y, x] = tileNumber;
        }

        /// <summary>
        /// The arena's entrance wall stands from the boss checkpoint on.
        /// </summary>
        void setArenaEntrance(bool closed)
        {
            fillCollision(ARENA_MIN_X - 1, 0, ARENA_MIN_X - 1, DECK_Y - 1, closed ? 1 : 0);
        }

        public override void Initialize()
        {
            rumbleTimer = 0;
            loopingCue_warship = MIRIZOAudioEngine.CreateLoopingCue("Synth rumble with rock", 0f, 0f);

            this.cine_playerOne = MIRIZOEntityEngine.MakeGenericEntity<PlayerCinematic>(new Vector2(-9999), Vector2.Zero);
            this.cine_playerTwo = MIRIZOEntityEngine.MakeGenericEntity<PlayerCinematic>(new Vector2(-9999), Vector2.Zero);
            cine_playerOne.SetPlayerType(Game1.Player);
            if (Game1.IsCoop)
            { cine_playerTwo.SetPlayerType(Game1.PlayerTwo); }

            missilePosition = new Vector2(-9999);
            introMissile.CenterActual = missilePosition;

            if (Checkpoint == 0)
            {
                this.startVector = new Vector2(12, DECK_Y - 2) * Game1.TileSize;
                setArenaEntrance(false);
            }
            else
            {
                // From the boss on, a restart begins inside the closed arena.
                this.startVector = new Vector2(ARENA_MIN_X + 6, DECK_Y - 2) * Game1.TileSize;
                setArenaEntrance(true);
            }

            if (Checkpoint <= 1)
            {
                bossIntro = MIRIZOEntityEngine.MakeGenericEntity<B_ChaffSpammer_Intro>(Vector2.Zero, Vector2.Zero);
                bossIntro.SetBossRoomDimensions(BOSS_ROOM_MIN_X, BOSS_ROOM_MAX_X, BOSS_ROOM_MIN_Y, BOSS_ROOM_MAX_Y);
                // It waits off screen until the script activates it.
                bossIntro.Deactivate();
            }

            base.Initialize();
        }

        /// <summary>
        /// Keeps the players still where the cinematic figures are, hidden behind them.
        /// </summary>
        void holdPlayersOnCinematics()
        {
            Game1.Player.MarkAs_InCutscene(true);
            Game1.Player.Teleport(cine_playerOne.Center);
            Game1.Player.Velocity = Vector2.Zero;
            if (Game1.IsCoop)
            {
                Game1.PlayerTwo.MarkAs_InCutscene(true);
                Game1.PlayerTwo.Teleport(cine_playerTwo.Center);
                Game1.PlayerTwo.Velocity = Vector2.Zero;
            }
        }

        /// <summary>
        /// The deck ends a tile in from its left edge.
        /// </summary>
        void keepOnDeck(Player player)
        {
            float minX = Game1.TileSize + player.Width / 2;
            if (player.Center.X < minX)
                player.Teleport(new Vector2(minX, player.Center.Y));
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            #region Warship ambience
            // The deck hums under the engines, and every few seconds the whole ship shudders.
            loopingCue_warship.Update(Game1.Camera.Center, 0, 0.6f, 15);
            rumbleTimer += elapsedTimeMilliseconds;
            if (rumbleTimer >= 4000)
            {
                Game1.Camera.Shake(20, 0.975f);
                MIRIZOAudioEngine.PlaySound("Rumble Rock Medium", null, 0.8f);
                rumbleTimer = -Game1.RandomNumber.Next(0, 2500);
            }
            #endregion

            switch (Checkpoint)
            {
                #region The deck
                case 0:
                    {
                        levelInfo = LevelIdentifier.L41;

                        if (checkpointPhase <= 1)
                        {
                            Game1.Camera.OverridePosition(new Vector2(CAMERA_MIN_X, CAMERA_Y), 4101 /* Uniqueness */, 1f, 1f);
                        }
                        else
                        {
                            // The camera leads the players along the deck at a fixed height.
                            Game1.Camera.OverridePosition(new Vector2(MathHelper.Clamp(Game1.CameraTarget.X + 6 * Game1.TileSize, CAMERA_MIN_X, ARENA_CAMERA_X), CAMERA_Y), 4102 /* Uniqueness */, 0.1f, 0.05f);
                        }

                        if (checkpointPhase == 0)
                        {
                            #region Riding the missile in
                            if (checkpointTimer <= 0)
                            {
                                missilePosition = new Vector2(MISSILE_START_X, MISSILE_Y);
                                cine_playerOne.Weightless = true;
                                cine_playerTwo.Weightless = true;
                            }
                            checkpointTimer += elapsedTimeMilliseconds;

                            // The ride begins once the level intro has cleared the screen.
                            if (checkpointTimer > 1600f || !MIRIZOGameStateEngine.InTransition)
                                missilePosition.X += 24 * MIRIZOTimeEngine.TimeSpeed;
                            introMissile.CenterActual = missilePosition;

                            cine_playerOne.Teleport(missilePosition + RIDER_OFFSET);
                            cine_playerOne.Velocity = Vector2.Zero;
                            cine_playerOne.GenericAnimate(elapsedTimeMilliseconds);
                            if (Game1.IsCoop)
                            {
                                cine_playerTwo.Teleport(missilePosition + RIDER_OFFSET - new Vector2(2 * Game1.TileSize, 0));
                                cine_playerTwo.Velocity = Vector2.Zero;
                                cine_playerTwo.GenericAnimate(elapsedTimeMilliseconds);
                            }
                            holdPlayersOnCinematics();
                            Game1.Camera.Shake(6, 0.95f);

                            // Over the deck the riders leap off.
                            if (missilePosition.X >= MISSILE_JUMP_X)
                            {
                                cine_playerOne.Weightless = false;
                                cine_playerOne.Velocity = new Vector2(6, -16);
                                if (Game1.IsCoop)
                                {
                                    cine_playerTwo.Weightless = false;
                                    cine_playerTwo.Velocity = new Vector2(5, -14);
                                }
                                checkpointPhase++;
                                checkpointTimer = 0;
                            }
                            #endregion
                        }
                        else if (checkpointPhase == 1)
                        {
                            #region The missile strikes, the players land
                            if (missilePosition.X < MISSILE_EXPLODE_X)
                            {
                                missilePosition.X += 32 * MIRIZOTimeEngine.TimeSpeed;
                                introMissile.CenterActual = missilePosition;
                                if (missilePosition.X >= MISSILE_EXPLODE_X)
                                {
                                    introMissile.MakeBigExplosion(missilePosition);
                                    MIRIZOAudioEngine.PlaySound("Explosion Medium", missilePosition);
                                    missilePosition = new Vector2(-9999);
                                    introMissile.CenterActual = missilePosition;
                                }
                            }

                            // The throw slows as they fall, 5% of the sideways speed a frame.
                            cine_playerOne.Velocity = new Vector2(MathHelper.Lerp(cine_playerOne.Velocity.X, 0, 0.05f * MIRIZOTimeEngine.TimeSpeed), cine_playerOne.Velocity.Y);
                            cine_playerOne.GenericAnimate(elapsedTimeMilliseconds);
                            if (Game1.IsCoop)
                            {
                                cine_playerTwo.Velocity = new Vector2(MathHelper.Lerp(cine_playerTwo.Velocity.X, 0, 0.05f * MIRIZOTimeEngine.TimeSpeed), cine_playerTwo.Velocity.Y);
                                cine_playerTwo.GenericAnimate(elapsedTimeMilliseconds);
                            }
                            holdPlayersOnCinematics();

                            // Everyone has landed and the missile is gone: the players take over.
                            if (missilePosition.X < 0 && cine_playerOne.OnGround && (!Game1.IsCoop || cine_playerTwo.OnGround))
                            {
                                Game1.Player.Teleport(cine_playerOne.Center);
                                cine_playerOne.Teleport(new Vector2(-9999));
                                cine_playerOne.Weightless = true;
                                cine_playerOne.Velocity = Vector2.Zero;
                                if (Game1.IsCoop)
                                {
                                    Game1.PlayerTwo.Teleport(cine_playerTwo.Center);
                                    cine_playerTwo.Teleport(new Vector2(-9999));
                                    cine_playerTwo.Weightless = true;
                                    cine_playerTwo.Velocity = Vector2.Zero;
                                }
                                checkpointPhase++;
                                checkpointTimer = 0;
                            }
                            #endregion
                        }
                        else
                        {
                            keepOnDeck(Game1.Player);
                            if (Game1.IsCoop)
                                keepOnDeck(Game1.PlayerTwo);

                            // Every player has to be inside the arena before it closes.
                            int arenaEntryX = (ARENA_MIN_X + 2) * Game1.TileSize;
                            if (Game1.Player.MinX >= arenaEntryX && (!Game1.IsCoop || Game1.PlayerTwo.MinX >= arenaEntryX))
                            {
                                setArenaEntrance(true);
                                MIRIZOAudioEngine.PlayMusic(null);
                                ReachedCheckpoint();
                            }
                        }
                        break;
                    }
                #endregion
                #region Chaff Spammer
                case 1:
                    {
                        levelInfo = LevelIdentifier.L42;
                        MIRIZOStyleEngine.Persist();

                        Game1.Camera.OverridePosition(new Vector2(ARENA_CAMERA_X, CAMERA_Y), 4103 /* Uniqueness */, 0.1f, 0.05f);

                        if (checkpointPhase == 0)
                        {
                            checkpointTimer += elapsedTimeMilliseconds;
                            if (checkpointTimer >= 750f)
                            {
                                MIRIZOAudioEngine.PlayMusic("bgm_boss");
                                bossIntro.Activate();
                                checkpointPhase++;
                                checkpointTimer = 0;
                            }
                        }
                        else if (checkpointPhase == 1)
                        {
                            // The intro hands over to B_ChaffSpammer when it is done.
                            if (MIRIZOEntityEngine.FindAllActive<B_ChaffSpammer_Intro>().Count <= 0)
                            {
                                MIRIZOBossEngine.GetInstance().ReadyKOEffect();
                                checkpointPhase++;
                                checkpointTimer = 0;
                            }
                        }
                        else if (checkpointPhase == 2)
                        {
                            // The boss makes its outro when it dies.
                            if (MIRIZOEntityEngine.FindAllActive<B_ChaffSpammer>().Count <= 0)
                            {
                                MIRIZOAudioEngine.PlayMusic(null);
                                checkpointPhase++;
                                checkpointTimer = 0;
                            }
                        }
                        else
                        {
                            if (MIRIZOEntityEngine.FindAllActive<B_ChaffSpammer_Outro>().Count <= 0)
                                ReachedCheckpoint();
                        }
                        break;
                    }
                #endregion
                #region On to the next stage
                default:
                    {
                        MIRIZOStyleEngine.Persist();

                        Game1.Camera.OverridePosition(new Vector2(ARENA_CAMERA_X, CAMERA_Y), 4103 /* Uniqueness */, 0.1f, 0.05f);

                        checkpointTimer += elapsedTimeMilliseconds;
                        if (checkpointPhase == 0 && checkpointTimer >= 1500f)
                        {
                            GameState_Playing.GetInstance().EnterLevel<Level_4_launch_2>();
                            checkpointPhase++;
                            checkpointTimer = 0;
                        }
                        break;
                    }
                #endregion
            }

            base.Update(elapsedTimeMilliseconds);
        }
    }
}
