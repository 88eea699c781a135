using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    // Constructor, Initialize, layout constants, door and camera helpers, drawing.

    /// <summary>
    /// Chapter 5, stage 2: the tram docks inside the warship, and the players float through its
    /// weightless halls (L53) up the shaft into the core's chamber. The warship core fights in two
    /// forms (L54, L55); then the top doors open and the players escape up and out to the right,
    /// into Level_5_space_3.
    /// </summary>
    public partial class Level_5_space_2 : Level
    {
        #region Layout constants
        private int GRID_WIDTH { get { return 300; } }
        private int GRID_HEIGHT { get { return 200; } }

        /// <summary>
        /// The tram docks with its top on this row, at the left of the dock.
        /// </summary>
        private int DOCK_FLOOR_Y { get { return 188; } }
        private float TRAM_CENTER_Y { get { return DOCK_FLOOR_Y * Game1.TileSize + (Game1.TileSize * 7 + 24) / 2; } }
        /// <summary>
        /// The tram comes in from out of sight on the left.
        /// </summary>
        private Vector2 TRAM_START_POSITION { get { return new Vector2(-10 * Game1.TileSize, TRAM_CENTER_Y); } }
        private Vector2 TRAM_FINAL_POSITION { get { return new Vector2(36 * Game1.TileSize, TRAM_CENTER_Y); } }
        /// <summary>
        /// The players stand on the tram's top, either side of its middle.
        /// </summary>
        private Vector2 CINE_PLAYERONE_OFFSET_FROM_TRAM { get { return new Vector2(2 * Game1.TileSize, -(Game1.TileSize * 7 + 24) / 2 - 72); } }
        private Vector2 CINE_PLAYERTWO_OFFSET_FROM_TRAM { get { return new Vector2(-2 * Game1.TileSize, -(Game1.TileSize * 7 + 24) / 2 - 72); } }

        /// <summary>
        /// The core's chamber. The shaft from below enters it through the bottom doors, and the
        /// way out leaves it through the top doors; both doors are DOOR_MIN_X to DOOR_MAX_X wide
        /// and two rows deep, just outside the chamber.
        /// </summary>
        private int BOSS_ROOM_MIN_X { get { return 222 * Game1.TileSize; } }
        private int BOSS_ROOM_MAX_X { get { return 262 * Game1.TileSize; } }
        private int BOSS_ROOM_MIN_Y { get { return 44 * Game1.TileSize; } }
        private int BOSS_ROOM_MAX_Y { get { return 80 * Game1.TileSize; } }
        private int DOOR_MIN_X { get { return 236; } }
        private int DOOR_MAX_X { get { return 248; } }
        private int DOOR_TOP_Y { get { return BOSS_ROOM_MIN_Y / Game1.TileSize - 2; } }
        private int DOOR_BOTTOM_Y { get { return BOSS_ROOM_MAX_Y / Game1.TileSize; } }

        private Vector2 BOSS_ROOM_CENTER { get { return new Vector2((BOSS_ROOM_MIN_X + BOSS_ROOM_MAX_X) / 2, (BOSS_ROOM_MIN_Y + BOSS_ROOM_MAX_Y) / 2); } }
        /// <summary>
        /// The first form sits 16.75 tiles above the chamber's floor (B_WarshipCore_PI moves itself
        /// there).
        /// </summary>
        private Vector2 BOSS_PI_POSITION { get { return new Vector2(BOSS_ROOM_CENTER.X, BOSS_ROOM_MAX_Y - 16.75f * Game1.TileSize); } }

        private int RELEVANT_KILLS { get { return 24; } }

        private int TILE_SOLID { get { return 1; } }
        #endregion

        #region Effects and doors
        private float effectsAlphaFire = 1f;
        private float alarmVolume = 1f;

        private float GooGlowAngleDeg
        {
            get { return gooGlowAngleDeg; }
            set { gooGlowAngleDeg = value % 360f; }
        }
        private float BoxOffsetAngleDeg
        {
            get { return boxOffsetAngleDeg; }
            set { boxOffsetAngleDeg = value % 360f; }
        }

        /// <summary>
        /// How hard the ship is coming apart, from 0 to 1.
        /// </summary>
        private float ThreatLevel
        {
            get { return threatLevel; }
            set { threatLevel = MathHelper.Clamp(value, 0f, 1f); }
        }

        /// <summary>
        /// 0 is open and 1 shut; the door panels slide in from both sides by this amount.
        /// </summary>
        private float DoorsTop_ClosedAmount
        {
            get { return doorsTop_ClosedAmount; }
            set { doorsTop_ClosedAmount = MathHelper.Clamp(value, 0f, 1f); }
        }
        private float DoorsBottom_ClosedAmount
        {
            get { return doorsBottom_ClosedAmount; }
            set { doorsBottom_ClosedAmount = MathHelper.Clamp(value, 0f, 1f); }
        }
        #endregion

        public Level_5_space_2()
            : base()
        {
            this.musicTrack = "bgm_level5";
            this.levelZoom = 0.45f;
            this.startVector = TRAM_FINAL_POSITION + CINE_PLAYERONE_OFFSET_FROM_TRAM;
            this.tileSet = Game1.Instance.Content.Load<Texture2D>("Sprites/Tilesets/5_space");
            this.entityTexture = Game1.Instance.Content.Load<Texture2D>("Sprites/Levels/5_space_entities");
            this.tileSet_effects = Game1.Instance.Content.Load<Texture2D>("Sprites/Tilesets/5_space_effects");
            this.soundType = LevelSoundType.Vehicles;
            this.levelInfo = LevelIdentifier.L53;

            #region Collision
            // The ship is solid, with its halls carved out, in the order the players float through
            // them: the dock, the hall above it, the bulb, the drop past it, the passage to the
            // core, the core's shaft, the passage to the chamber, the shaft up to the chamber, the
            // chamber, and above it the way out.
            this.grid_Collision = new int[GRID_HEIGHT, GRID_WIDTH];
            fillCollision(0, 0, GRID_WIDTH - 1, GRID_HEIGHT - 1, TILE_SOLID);

            fillCollision(1, 170, 70, 195, 0);      // Dock (the nose)
            fillCollision(65, 166, 104, 195, 0);    // Hall over the tram
            fillCollision(65, 140, 95, 166, 0);
            fillCollision(87, 138, 140, 160, 0);    // Bulb
            fillCollision(128, 138, 148, 192, 0);   // Drop past the bulb
            fillCollision(128, 174, 200, 192, 0);   // Passage to the core
            fillCollision(176, 140, 200, 192, 0);   // Core shaft
            fillCollision(176, 140, 252, 160, 0);   // Passage to the chamber
            fillCollision(DOOR_MIN_X, DOOR_BOTTOM_Y, DOOR_MAX_X, 160, 0);                                       // Shaft up to the chamber
            fillCollision(BOSS_ROOM_MIN_X / Game1.TileSize, BOSS_ROOM_MIN_Y / Game1.TileSize, BOSS_ROOM_MAX_X / Game1.TileSize - 1, BOSS_ROOM_MAX_Y / Game1.TileSize - 1, 0); // Chamber
            fillCollision(DOOR_MIN_X, 8, DOOR_MAX_X, DOOR_TOP_Y + 1, 0);                                        // Shaft out
            fillCollision(230, 8, GRID_WIDTH - 1, 28, 0);                                                       // Way out

            this.grid_FG = new int[GRID_HEIGHT, GRID_WIDTH];
            for (int y = 0; y < GRID_HEIGHT; y++)
                for (int x = 0; x < GRID_WIDTH; x++)
                    if (grid_Collision[y, x] != 0)
                        grid_FG[y, x] = TILE_SOLID;
            #endregion

            #region Background entity setup
            bg_normalBG = new BackgroundEntity("Sprites/Backgrounds/5_space/5_space_bg", Vector2.Zero, 1f, 4f, BGTileSettings.None, Vector2.Zero);
            this.Backgrounds.Add(bg_normalBG);
            bg_fireBG = new BackgroundEntity("Sprites/Backgrounds/5_space/5_space_bg_fire", Vector2.Zero, 1f, 4f, BGTileSettings.None, Vector2.Zero);
            this.Backgrounds.Add(bg_fireBG);

            bg_smallDebrisSlow = new BackgroundEntity("Sprites/Backgrounds/4_launch/4_launch_debrisSmallBG", Vector2.Zero, 0.9f, 4f, BGTileSettings.Horizontal, new Vector2(-4, 0));
            this.Backgrounds.Add(bg_smallDebrisSlow);
            bg_smallDebrisFireSlow = new BackgroundEntity("Sprites/Backgrounds/4_launch/4_launch_debrisSmallFireBG", Vector2.Zero, 0.9f, 4f, BGTileSettings.Horizontal, new Vector2(-4, 0));
            this.Backgrounds.Add(bg_smallDebrisFireSlow);
            bg_smallDebrisFast = new BackgroundEntity("Sprites/Backgrounds/4_launch/4_launch_debrisSmallBG", new Vector2(0, 3 * Game1.TileSize), 0.7f, 4f, BGTileSettings.Horizontal, new Vector2(-12, 0));
            this.Backgrounds.Add(bg_smallDebrisFast);
            bg_smallDebrisFireFast = new BackgroundEntity("Sprites/Backgrounds/4_launch/4_launch_debrisSmallFireBG", new Vector2(0, 3 * Game1.TileSize), 0.7f, 4f, BGTileSettings.Horizontal, new Vector2(-12, 0));
            this.Backgrounds.Add(bg_smallDebrisFireFast);

            // The end of the tram's tunnel, behind the dock
            float tunnelY = 182 * Game1.TileSize;
            bg_tunnelBG = makeTunnelLayer("Sprites/Backgrounds/5_space/tunnel/5_space_tunnelBG", tunnelY, 0.9f);
            bg_tunnelTubesFarT = makeTunnelLayer("Sprites/Backgrounds/5_space/tunnel/5_space_tunnelPipes", tunnelY - 10 * Game1.TileSize, 0.75f);
            bg_tunnelTubesFarB = makeTunnelLayer("Sprites/Backgrounds/5_space/tunnel/5_space_tunnelPipes", tunnelY + 8 * Game1.TileSize, 0.75f);
            bg_tunnelTubesMidT = makeTunnelLayer("Sprites/Backgrounds/5_space/tunnel/5_space_tunnelPipes", tunnelY - 12 * Game1.TileSize, 0.5f);
            bg_tunnelTubesMidB = makeTunnelLayer("Sprites/Backgrounds/5_space/tunnel/5_space_tunnelPipes", tunnelY + 9 * Game1.TileSize, 0.5f);
            bg_tunnelTubesNearT = makeTunnelLayer("Sprites/Backgrounds/5_space/tunnel/5_space_tunnelPipes", tunnelY - 14 * Game1.TileSize, 0.25f);
            bg_tunnelTubesNearB = makeTunnelLayer("Sprites/Backgrounds/5_space/tunnel/5_space_tunnelPipes", tunnelY + 10 * Game1.TileSize, 0.25f);
            bg_tunnelCeiling = makeTunnelLayer("Sprites/Backgrounds/5_space/tunnel/5_space_tunnelCeilingFloor", 170 * Game1.TileSize, 0f);
            bg_tunnelFloor = makeTunnelLayer("Sprites/Backgrounds/5_space/tunnel/5_space_tunnelCeilingFloor", 196 * Game1.TileSize, 0f);
            foreach (BackgroundEntity layer in tunnelLayers)
                this.Backgrounds.Add(layer);
            #endregion
        }

        private BackgroundEntity[] tunnelLayers
        {
            get { return new BackgroundEntity[] { bg_tunnelBG, bg_tunnelTubesFarT, bg_tunnelTubesFarB, bg_tunnelTubesMidT, bg_tunnelTubesMidB, bg_tunnelTubesNearT, bg_tunnelTubesNearB, bg_tunnelCeiling, bg_tunnelFloor }; }
        }

        private BackgroundEntity makeTunnelLayer(string assetName, float y, float depthX)
        {
            BackgroundEntity layer = new BackgroundEntity(assetName, new Vector2(0, y), 0f, 4f, BGTileSettings.Horizontal, Vector2.Zero);
            layer.Depth = new Vector2(depthX, 0f);
            return layer;
        }

        /// <summary>
        /// Sets the tiles from (minX, minY) to (maxX, maxY), both inclusive, to tile.
        /// </summary>
        private void fillCollision(int minX, int minY, int maxX, int maxY, int tile)
        {
            for (int y = minY; y <= maxY; y++)
                for (int x = minX; x <= maxX; x++)
                    grid_Collision[y, x] = tile;
        }

        private E_5_WeightlessBlobSpawner makeBlobSpawner(Vector2 tilePosition, int blobDirection)
        {
            E_5_WeightlessBlobSpawner spawner = MIRIZOEntityEngine.MakeGenericEntity<E_5_WeightlessBlobSpawner>(tilePosition * Game1.TileSize, Vector2.Zero);
            spawner.SetDirection(blobDirection);
            return spawner;
        }

        public override void Initialize()
        {
            // Made here rather than in the constructor: a stage is constructed on every frame
            // its predecessor asks for it, but only the one that is entered is initialized.
            if (renderTarget_combinedTileset == null)
                renderTarget_combinedTileset = new RenderTarget2D(Game1.Instance.GraphicsDevice, tileSet.Width, tileSet.Height);

            ThreatLevel = 0f;
            rumbleTimer = 0f;
            alarmTimer = 0f;
            alarmVolume = 1f;
            effectsAlphaFire = 1f;
            gooGlowAngleDeg = 0f;
            boxOffsetAngleDeg = 0f;
            boxRotDeg1 = 0f;
            boxRotDeg2 = 0f;
            boxRotDeg3 = 0f;
            doorsTopShakeAmount = 0f;
            doorsBottomShakeAmount = 0f;
            relevantKillsLeft = RELEVANT_KILLS;

            // The first form fights to the stage's music, the second to the boss theme; the
            // escape starts its own music a moment in.
            if (Checkpoint == 3)
                musicTrack = "bgm_boss";
            else if (Checkpoint >= 4)
                musicTrack = null;
            else
                musicTrack = "bgm_level5";

            if (Checkpoint >= 3)
                levelInfo = LevelIdentifier.L55;
            else if (Checkpoint == 2)
                levelInfo = LevelIdentifier.L54;
            else
                levelInfo = LevelIdentifier.L53;

            loopingCue_rumble = MIRIZOAudioEngine.CreateLoopingCue("Synth rumble with rock", 0f, 0f);

            #region Doors
            // The way out stays shut until the escape; the way in shuts behind the players.
            closeBossRoomExit();
            DoorsTop_ClosedAmount = 1f;
            if (Checkpoint >= 2)
            {
                closeBossRoomEntrance();
                DoorsBottom_ClosedAmount = 1f;
            }
            else
            {
                fillCollision(DOOR_MIN_X, DOOR_BOTTOM_Y, DOOR_MAX_X, DOOR_BOTTOM_Y + 1, 0);
                DoorsBottom_ClosedAmount = 0f;
            }
            #endregion

            #region Entities
            cine_playerOne = MIRIZOEntityEngine.MakeGenericEntity<PlayerCinematic>(new Vector2(-9999), Vector2.Zero);
            cine_playerTwo = MIRIZOEntityEngine.MakeGenericEntity<PlayerCinematic>(new Vector2(-9999), Vector2.Zero);
            cine_playerOne.SetPlayerType(Game1.Player);
            if (Game1.IsCoop)
                cine_playerTwo.SetPlayerType(Game1.PlayerTwo);

            ptf_tram = MIRIZOEntityEngine.MakeGenericEntity<PTF_5_WarshipTram>((Checkpoint <= 0) ? TRAM_START_POSITION : TRAM_FINAL_POSITION, Vector2.Zero);

            // Blob pipes along the way: in the hall's ceiling, the bulb's ceiling, the passage's
            // floor, the core shaft's wall and both walls of the shaft up to the chamber.
            blobSpawner1 = makeBlobSpawner(new Vector2(80, 140), 1);
            blobSpawner2 = makeBlobSpawner(new Vector2(112, 138), 1);
            blobSpawner3 = makeBlobSpawner(new Vector2(164, 193), 0);
            blobSpawner4 = makeBlobSpawner(new Vector2(201, 168), 2);
            blobSpawnerNewA = makeBlobSpawner(new Vector2(DOOR_MIN_X, 124), 3);
            blobSpawnerNewB = makeBlobSpawner(new Vector2(DOOR_MAX_X + 1, 108), 2);

            bossIntro = null;
            if (Checkpoint <= 1)
            {
                // The core sits dormant in its chamber until the doors shut behind the players.
                bossIntro = MIRIZOEntityEngine.MakeGenericEntity<B_WarshipCore_PI_Intro>(BOSS_PI_POSITION, Vector2.Zero);
                bossIntro.SetBossRoomDimensions(BOSS_ROOM_MIN_X, BOSS_ROOM_MAX_X, BOSS_ROOM_MIN_Y, BOSS_ROOM_MAX_Y);
            }
            else if (Checkpoint == 2)
            {
                // A retry of a form skips its intro.
                B_WarshipCore_PI boss = MIRIZOEntityEngine.MakeGenericEntity<B_WarshipCore_PI>(BOSS_PI_POSITION, Vector2.Zero);
                boss.SetBossRoomDimensions(BOSS_ROOM_MIN_X, BOSS_ROOM_MAX_X, BOSS_ROOM_MIN_Y, BOSS_ROOM_MAX_Y);
                MIRIZOBossEngine.GetInstance().RegisterBoss(boss);
            }
            else if (Checkpoint == 3)
            {
                B_WarshipCore_PII boss = MIRIZOEntityEngine.MakeGenericEntity<B_WarshipCore_PII>(BOSS_ROOM_CENTER, Vector2.Zero);
                boss.SetBossRoomDimensions(BOSS_ROOM_MIN_X, BOSS_ROOM_MAX_X, BOSS_ROOM_MIN_Y, BOSS_ROOM_MAX_Y);
                MIRIZOBossEngine.GetInstance().RegisterBoss(boss);
                MIRIZOBossEngine.GetInstance().ReadyKOEffect();
            }
            #endregion

            #region Players
            if (Checkpoint <= 1)
                startVector = TRAM_FINAL_POSITION + CINE_PLAYERONE_OFFSET_FROM_TRAM;
            else
                startVector = new Vector2(BOSS_ROOM_CENTER.X, BOSS_ROOM_MAX_Y - 3 * Game1.TileSize);
            #endregion

            base.Initialize();
        }

        /// <summary>
        /// A blob killed by a player: the first RELEVANT_KILLS of them score.
        /// </summary>
        public void Alert_KilledRespawningEnemy()
        {
            if (relevantKillsLeft <= 0)
                return;

            MIRIZOStatsEngine.AddPoints(Enemy.PointWorth_EnemyMinor);
            relevantKillsLeft--;
        }

        #region Doors
        private void closeBossRoomEntrance()
        {
            fillCollision(DOOR_MIN_X, DOOR_BOTTOM_Y, DOOR_MAX_X, DOOR_BOTTOM_Y + 1, TILE_SOLID);
        }

        private void closeBossRoomExit()
        {
            fillCollision(DOOR_MIN_X, DOOR_TOP_Y, DOOR_MAX_X, DOOR_TOP_Y + 1, TILE_SOLID);
        }

        private void openBossRoomExit()
        {
            fillCollision(DOOR_MIN_X, DOOR_TOP_Y, DOOR_MAX_X, DOOR_TOP_Y + 1, 0);
        }

        /// <summary>
        /// Rattles the doors; the rattle dies down by itself in updateDoorShaking.
        /// </summary>
        private void ShakeDoors_Top()
        {
            doorsTopShakeAmount = 16f;
        }

        private void ShakeDoors_Bottom()
        {
            doorsBottomShakeAmount = 16f;
        }

        private void updateDoorShaking()
        {
            doorsTopShakeAmount = MathHelper.Lerp(doorsTopShakeAmount, 0f, 0.1f * MIRIZOTimeEngine.TimeSpeed);
            doorsBottomShakeAmount = MathHelper.Lerp(doorsBottomShakeAmount, 0f, 0.1f * MIRIZOTimeEngine.TimeSpeed);
        }
        #endregion

        #region Camera
        /// <summary>
        /// The first form sits still above the floor, so the camera holds the chamber's lower
        /// half, leaning a little toward the players.
        /// </summary>
        private void cameraBehaviour_BossPI()
        {
            Game1.Camera.OverrideZoom(0.45f);
            Game1.Camera.OverridePosition(new Vector2(
                MathHelper.Lerp(BOSS_ROOM_CENTER.X, Game1.CameraTarget.X, 0.15f),
                MathHelper.Clamp(MathHelper.Lerp(BOSS_PI_POSITION.Y, Game1.CameraTarget.Y, 0.3f), BOSS_ROOM_MIN_Y + 12 * Game1.TileSize, BOSS_ROOM_MAX_Y - 12 * Game1.TileSize)),
                5300, 0.05f, 0.05f);
        }

        /// <summary>
        /// The second form roams the whole chamber, so the camera stays near its middle and
        /// follows the players part of the way.
        /// </summary>
        private void cameraBehaviour_BossPII()
        {
            Game1.Camera.OverrideZoom(0.45f);
            Game1.Camera.OverridePosition(new Vector2(
                MathHelper.Lerp(BOSS_ROOM_CENTER.X, Game1.CameraTarget.X, 0.15f),
                MathHelper.Clamp(MathHelper.Lerp(BOSS_ROOM_CENTER.Y, Game1.CameraTarget.Y, 0.5f), BOSS_ROOM_MIN_Y + 12 * Game1.TileSize, BOSS_ROOM_MAX_Y - 12 * Game1.TileSize)),
                5301, 0.05f, 0.05f);
        }
        #endregion

        /// <summary>
        /// The burning layers flicker with the fire and grow with the threat; the tunnel shows
        /// behind the dock.
        /// </summary>
        private void updateBackgrounds()
        {
            byte fireAlpha = (byte)(255 * effectsAlphaFire * MathHelper.Clamp(ThreatLevel, 0.25f, 1f));
            bg_fireBG.Alpha = fireAlpha;
            bg_smallDebrisFireSlow.Alpha = fireAlpha;
            bg_smallDebrisFireFast.Alpha = fireAlpha;

            byte tunnelAlpha = (byte)((Game1.Camera.Center.X < 70 * Game1.TileSize && Game1.Camera.Center.Y > 165 * Game1.TileSize) ? 255 : 0);
            foreach (BackgroundEntity layer in tunnelLayers)
                layer.Alpha = tunnelAlpha;
        }

        /// <summary>
        /// Each pipe only pours while it is near the view, and none once the doors have shut on
        /// the chamber.
        /// </summary>
        private void updateBlobSpawners()
        {
            foreach (E_5_WeightlessBlobSpawner spawner in new E_5_WeightlessBlobSpawner[] { blobSpawner1, blobSpawner2, blobSpawner3, blobSpawner4, blobSpawnerNewA, blobSpawnerNewB })
            {
                if (Checkpoint <= 0 || Checkpoint >= 2 || (Checkpoint == 1 && checkpointPhase > 0) || (spawner.Center - Game1.Camera.Center).Length() > Game1.Camera.ViewArea.Width)
                    spawner.Deactivate();
            }
        }

        #region Drawing
        public override void PreDraw(SpriteBatch spriteBatch)
        {
            float gooGlow = MathHelper.Lerp(0.5f, 1f, (float)(Math.Sin(MathHelper.ToRadians(GooGlowAngleDeg)) + 1) * 0.5f);

            Game1.Instance.GraphicsDevice.SetRenderTarget(renderTarget_combinedTileset);
            Game1.Instance.GraphicsDevice.Clear(Color.Transparent);
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            spriteBatch.Draw(tileSet, Vector2.Zero, Color.White);
            spriteBatch.Draw(tileSet_effects, Vector2.Zero, new Color(255, 255, 255, (int)(255 * effectsAlphaFire * gooGlow)));
            spriteBatch.End();
            Game1.Instance.GraphicsDevice.SetRenderTarget(null);

            base.PreDraw(spriteBatch);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            MIRIZOUtility.DrawTiles(spriteBatch, grid_FG, renderTarget_combinedTileset, Color.White);

            // The door panels slide in from both sides of the doorway.
            drawDoors(spriteBatch, DOOR_TOP_Y, DoorsTop_ClosedAmount, doorsTopShakeAmount);
            drawDoors(spriteBatch, DOOR_BOTTOM_Y, DoorsBottom_ClosedAmount, doorsBottomShakeAmount);

            if (MIRIZOCheatEngine.DrawTiles)
                MIRIZOUtility.DrawTiles(spriteBatch, grid_Collision, GameState_Playing.DEBUG_TILESET, Color.White);
        }

        private void drawDoors(SpriteBatch spriteBatch, int doorY, float closedAmount, float shakeAmount)
        {
            int doorwayWidth = (DOOR_MAX_X - DOOR_MIN_X + 1) * Game1.TileSize;
            int panelWidth = (int)(doorwayWidth / 2 * closedAmount);
            if (panelWidth <= 0)
                return;

            Vector2 shake = MIRIZOUtility.GetRandomVector2() * shakeAmount;
            int left = DOOR_MIN_X * Game1.TileSize + (int)shake.X;
            int top = doorY * Game1.TileSize + (int)shake.Y;
            Color doorColour = new Color(48, 48, 56);
            spriteBatch.Draw(Game1.Empty, new Rectangle(left, top, panelWidth, 2 * Game1.TileSize), doorColour);
            spriteBatch.Draw(Game1.Empty, new Rectangle(left + doorwayWidth - panelWidth, top, panelWidth, 2 * Game1.TileSize), doorColour);
        }
        #endregion
    }
}
