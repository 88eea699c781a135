using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    // Constructor, Initialize, layout constants, helpers and drawing.

    /// <summary>
    /// Chapter 5, stage 1: the players land in the warship's upper vents and make their way down
    /// through three corridors (L51) to a tram in the tunnel under the ship. The tram rides along
    /// the tunnel until the segment slider catches it (L52); once the slider is beaten the tram
    /// carries the players on into Level_5_space_2.
    /// </summary>
    public partial class Level_5_space_1 : Level
    {
        #region Layout constants
        /// <summary>
        /// The grid runs past the tram's final position by the width of a view, so the edge of the
        /// tunnel never comes into sight.
        /// </summary>
        private int GRID_WIDTH { get { return TRAM_FINAL_POSITION_X / Game1.TileSize + 40; } }
        private int GRID_HEIGHT { get { return 100; } }

        /// <summary>
        /// The top row of the upper corridor's floor, left and right of the step down at column
        /// UPPER_STEP_X.
        /// </summary>
        private int UPPER_FLOOR_Y { get { return 27; } }
        private int UPPER_FLOOR_LOW_Y { get { return 31; } }
        private int UPPER_STEP_X { get { return 88; } }
        /// <summary>
        /// The top row of the lower corridor's floor; the tram's top surface is level with it.
        /// </summary>
        private int LOWER_FLOOR_Y { get { return 90; } }
        /// <summary>
        /// The top row of the tunnel floor under the tram. Standing on it is what the tram
        /// checkpoints punish (a bottom below 96 tiles).
        /// </summary>
        private int TUNNEL_FLOOR_Y { get { return 97; } }

        private Vector2 CINE_PLAYERONE_START_POSITION { get { return new Vector2(36 * Game1.TileSize, UPPER_FLOOR_Y * Game1.TileSize - 72); } }
        private Vector2 CINE_PLAYERTWO_START_POSITION { get { return new Vector2(34 * Game1.TileSize, UPPER_FLOOR_Y * Game1.TileSize - 72); } }
        /// <summary>
        /// The run-in ends here, well inside the view (the camera is held at 63 tiles or more).
        /// </summary>
        private Vector2 CINE_PLAYERONE_END_POSITION { get { return new Vector2(52 * Game1.TileSize, UPPER_FLOOR_Y * Game1.TileSize - 72); } }

        /// <summary>
        /// The tram is 7 tiles and 24 px tall; this centre puts its top on LOWER_FLOOR_Y.
        /// </summary>
        private float TRAM_CENTER_Y { get { return LOWER_FLOOR_Y * Game1.TileSize + (Game1.TileSize * 7 + 24) / 2; } }
        private Vector2 TRAM_START_POSITION { get { return new Vector2(128 * Game1.TileSize, TRAM_CENTER_Y); } }
        /// <summary>
        /// Pixels the tram moves each update of the ride.
        /// </summary>
        private int TRAM_MOVE_SPEED_X { get { return 48; } }
        private int TRAM_BOSS_POSITION_X { get { return 400 * Game1.TileSize; } }
        /// <summary>
        /// Once the tram's left edge is past here it is out of the view, and the stage ends.
        /// </summary>
        private int TRAM_FINAL_POSITION_X { get { return 432 * Game1.TileSize; } }

        /// <summary>
        /// The slider's arena is the view around the stopped tram: 22 tiles each side of it, from
        /// the tunnel's upper reach down to the tram's top.
        /// </summary>
        private int BOSS_ROOM_MIN_X { get { return TRAM_BOSS_POSITION_X - 22 * Game1.TileSize; } }
        private int BOSS_ROOM_MAX_X { get { return TRAM_BOSS_POSITION_X + 22 * Game1.TileSize; } }
        private int BOSS_ROOM_MIN_Y { get { return 72 * Game1.TileSize; } }
        private int BOSS_ROOM_MAX_Y { get { return LOWER_FLOOR_Y * Game1.TileSize; } }

        /// <summary>
        /// Blob kills that still score points; the pipes never run dry, so only the first ones
        /// count.
        /// </summary>
        private int RELEVANT_KILLS { get { return 24; } }

        private int TILE_SOLID { get { return 1; } }
        #endregion

        #region Effects
        /// <summary>
        /// Strength of the fire glow (tileset effects and the burning layers), flickering between
        /// 0.4 and 1.
        /// </summary>
        private float effectsAlphaFire = 1f;

        private float GooGlowAngleDeg
        {
            get { return gooGlowAngleDeg; }
            set { gooGlowAngleDeg = value % 360f; }
        }

        /// <summary>
        /// The ambient rumble left over from the crash, from 0 to 1.
        /// </summary>
        private float ThreatLevel
        {
            get { return threatLevel; }
            set { threatLevel = MathHelper.Clamp(value, 0f, 1f); }
        }
        #endregion

        public Level_5_space_1()
            : base()
        {
            this.musicTrack = "bgm_level5";
            this.levelZoom = 0.5f;
            this.startVector = CINE_PLAYERONE_START_POSITION;
            this.tileSet = Game1.Instance.Content.Load<Texture2D>("Sprites/Tilesets/5_space");
            this.entityTexture = Game1.Instance.Content.Load<Texture2D>("Sprites/Levels/5_space_entities");
            this.tileSet_effects = Game1.Instance.Content.Load<Texture2D>("Sprites/Tilesets/5_space_effects");
            this.soundType = LevelSoundType.Vehicles;
            this.levelInfo = LevelIdentifier.L51;

            #region Collision
            // The ship is solid, with the route carved out of it: the upper corridor, the shaft
            // down on its right, the middle corridor back left, the shaft down on the left, the
            // lower corridor to the tram, and the tunnel the tram runs along.
            this.grid_Collision = new int[GRID_HEIGHT, GRID_WIDTH];
            fillCollision(0, 0, GRID_WIDTH - 1, GRID_HEIGHT - 1, TILE_SOLID);

            // Upper corridor, stepping down at UPPER_STEP_X
            fillCollision(1, 9, UPPER_STEP_X - 1, UPPER_FLOOR_Y - 1, 0);
            fillCollision(UPPER_STEP_X, 9, 180, UPPER_FLOOR_LOW_Y - 1, 0);
            // Right shaft
            fillCollision(171, 9, 180, 62, 0);
            // Middle corridor
            fillCollision(61, 53, 180, 62, 0);
            // Left shaft
            fillCollision(61, 53, 70, LOWER_FLOOR_Y - 1, 0);
            // Lower corridor
            fillCollision(61, 80, 117, LOWER_FLOOR_Y - 1, 0);
            // Tunnel, from the tram's platform to the end of the grid
            fillCollision(118, 70, GRID_WIDTH - 1, TUNNEL_FLOOR_Y - 1, 0);

            this.grid_FG = new int[GRID_HEIGHT, GRID_WIDTH];
            for (int y = 0; y < GRID_HEIGHT; y++)
                for (int x = 0; x < GRID_WIDTH; x++)
                    if (grid_Collision[y, x] != 0)
                        grid_FG[y, x] = TILE_SOLID;
            #endregion

            #region Background entity setup
            // Space, with its burning version over it
            bg_normalBG = new BackgroundEntity("Sprites/Backgrounds/5_space/5_space_bg", Vector2.Zero, 1f, 4f, BGTileSettings.None, Vector2.Zero);
            this.Backgrounds.Add(bg_normalBG);
            bg_fireBG = new BackgroundEntity("Sprites/Backgrounds/5_space/5_space_bg_fire", Vector2.Zero, 1f, 4f, BGTileSettings.None, Vector2.Zero);
            this.Backgrounds.Add(bg_fireBG);

            // The wreckage of the launch still drifts past
            bg_smallDebrisSlow = new BackgroundEntity("Sprites/Backgrounds/4_launch/4_launch_debrisSmallBG", Vector2.Zero, 0.9f, 4f, BGTileSettings.Horizontal, DEBRIS_SLOW_SPEED);
            this.Backgrounds.Add(bg_smallDebrisSlow);
            bg_smallDebrisFireSlow = new BackgroundEntity("Sprites/Backgrounds/4_launch/4_launch_debrisSmallFireBG", Vector2.Zero, 0.9f, 4f, BGTileSettings.Horizontal, DEBRIS_SLOW_SPEED);
            this.Backgrounds.Add(bg_smallDebrisFireSlow);
            be_debrisField = new BE_4_DebrisField(Vector2.Zero);
            this.Backgrounds.Add(be_debrisField);
            bg_smallDebrisFast = new BackgroundEntity("Sprites/Backgrounds/4_launch/4_launch_debrisSmallBG", new Vector2(0, 3 * Game1.TileSize), 0.7f, 4f, BGTileSettings.Horizontal, DEBRIS_FAST_SPEED);
            this.Backgrounds.Add(bg_smallDebrisFast);
            bg_smallDebrisFireFast = new BackgroundEntity("Sprites/Backgrounds/4_launch/4_launch_debrisSmallFireBG", new Vector2(0, 3 * Game1.TileSize), 0.7f, 4f, BGTileSettings.Horizontal, DEBRIS_FAST_SPEED);
            this.Backgrounds.Add(bg_smallDebrisFireFast);

            // The tunnel: its back wall, three depths of pipes above (T) and below (B) the tram,
            // and the ceiling and floor rushing past. They hold their height in the world and
            // only follow the camera sideways.
            float tunnelY = 87 * Game1.TileSize;
            bg_tunnelBG = makeTunnelLayer("Sprites/Backgrounds/5_space/tunnel/5_space_tunnelBG", tunnelY, 0.9f);
            bg_tunnelTubesFarT = makeTunnelLayer("Sprites/Backgrounds/5_space/tunnel/5_space_tunnelPipes", tunnelY - 10 * Game1.TileSize, 0.75f);
            bg_tunnelTubesFarB = makeTunnelLayer("Sprites/Backgrounds/5_space/tunnel/5_space_tunnelPipes", tunnelY + 8 * Game1.TileSize, 0.75f);
            bg_tunnelTubesMidT = makeTunnelLayer("Sprites/Backgrounds/5_space/tunnel/5_space_tunnelPipes", tunnelY - 12 * Game1.TileSize, 0.5f);
            bg_tunnelTubesMidB = makeTunnelLayer("Sprites/Backgrounds/5_space/tunnel/5_space_tunnelPipes", tunnelY + 9 * Game1.TileSize, 0.5f);
            bg_tunnelTubesNearT = makeTunnelLayer("Sprites/Backgrounds/5_space/tunnel/5_space_tunnelPipes", tunnelY - 14 * Game1.TileSize, 0.25f);
            bg_tunnelTubesNearB = makeTunnelLayer("Sprites/Backgrounds/5_space/tunnel/5_space_tunnelPipes", tunnelY + 10 * Game1.TileSize, 0.25f);
            bg_tunnelCeiling = makeTunnelLayer("Sprites/Backgrounds/5_space/tunnel/5_space_tunnelCeilingFloor", 70 * Game1.TileSize, 0f);
            bg_tunnelFloor = makeTunnelLayer("Sprites/Backgrounds/5_space/tunnel/5_space_tunnelCeilingFloor", TUNNEL_FLOOR_Y * Game1.TileSize, 0f);
            this.Backgrounds.Add(bg_tunnelBG);
            this.Backgrounds.Add(bg_tunnelTubesFarT);
            this.Backgrounds.Add(bg_tunnelTubesFarB);
            this.Backgrounds.Add(bg_tunnelTubesMidT);
            this.Backgrounds.Add(bg_tunnelTubesMidB);
            this.Backgrounds.Add(bg_tunnelTubesNearT);
            this.Backgrounds.Add(bg_tunnelTubesNearB);
            this.Backgrounds.Add(bg_tunnelCeiling);
            this.Backgrounds.Add(bg_tunnelFloor);

            // Once the tram stops, the ceiling and floor also rush past in front of everything.
            fg_tunnelCeiling = makeTunnelLayer("Sprites/Backgrounds/5_space/tunnel/5_space_tunnelCeilingFloor", 70 * Game1.TileSize, 0f);
            fg_tunnelFloor = makeTunnelLayer("Sprites/Backgrounds/5_space/tunnel/5_space_tunnelCeilingFloor", TUNNEL_FLOOR_Y * Game1.TileSize, 0f);
            this.Foregrounds.Add(fg_tunnelCeiling);
            this.Foregrounds.Add(fg_tunnelFloor);
            #endregion
        }

        private Vector2 DEBRIS_SLOW_SPEED { get { return new Vector2(-4, 0); } }
        private Vector2 DEBRIS_FAST_SPEED { get { return new Vector2(-12, 0); } }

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

        private E_5_BlobSpawner makeBlobSpawner(Vector2 tilePosition, int blobDirection)
        {
            E_5_BlobSpawner spawner = MIRIZOEntityEngine.MakeGenericEntity<E_5_BlobSpawner>(tilePosition * Game1.TileSize, Vector2.Zero);
            spawner.SetDirection(blobDirection);
            return spawner;
        }

        public override void Initialize()
        {
            // Made here rather than in the constructor: a stage is constructed on every frame
            // its predecessor asks for it, but only the one that is entered is initialized.
            if (renderTarget_combinedTileset == null)
                renderTarget_combinedTileset = new RenderTarget2D(Game1.Instance.GraphicsDevice, tileSet.Width, tileSet.Height);

            // The crash's rumble only plays out on a fresh start.
            if (Checkpoint <= 0)
                ThreatLevel = 1f;
            rumbleTimer = 0f;
            effectsAlphaFire = 1f;
            gooGlowAngleDeg = 0f;
            relevantKillsLeft = RELEVANT_KILLS;

            // The music starts during the opening cutscene; a restart past it starts with it.
            musicTrack = (Checkpoint <= 0) ? null : "bgm_level5";
            levelInfo = (Checkpoint >= 3) ? LevelIdentifier.L52 : LevelIdentifier.L51;
            // The wind of the ride and the slider's pull to the left last to the end of the stage.
            overrideGravity = (Checkpoint >= 3) ? new Vector2(-2f, GameState_Playing.Gravity.Y) : GameState_Playing.Gravity;
            isWindyEnvironment = Checkpoint >= 3;

            #region Backgrounds
            bg_smallDebrisSlow.AutoScrollSpeed = DEBRIS_SLOW_SPEED;
            bg_smallDebrisFireSlow.AutoScrollSpeed = DEBRIS_SLOW_SPEED;
            bg_smallDebrisFast.AutoScrollSpeed = DEBRIS_FAST_SPEED;
            bg_smallDebrisFireFast.AutoScrollSpeed = DEBRIS_FAST_SPEED;

            if (Checkpoint >= 3)
            {
                // The tram has stopped and the tunnel rushes past it, as at its arrival.
                bg_tunnelBG.AutoScrollSpeed = new Vector2(-TRAM_MOVE_SPEED_X, 0f) * 0.1f;
                bg_tunnelTubesFarT.AutoScrollSpeed = new Vector2(-TRAM_MOVE_SPEED_X, 0f) * 0.2f;
                bg_tunnelTubesFarB.AutoScrollSpeed = new Vector2(-TRAM_MOVE_SPEED_X, 0f) * 0.2f;
                bg_tunnelTubesMidT.AutoScrollSpeed = new Vector2(-TRAM_MOVE_SPEED_X, 0f) * 0.4f;
                bg_tunnelTubesMidB.AutoScrollSpeed = new Vector2(-TRAM_MOVE_SPEED_X, 0f) * 0.4f;
                bg_tunnelTubesNearT.AutoScrollSpeed = new Vector2(-TRAM_MOVE_SPEED_X, 0f) * 0.8f;
                bg_tunnelTubesNearB.AutoScrollSpeed = new Vector2(-TRAM_MOVE_SPEED_X, 0f) * 0.8f;
                bg_tunnelCeiling.AutoScrollSpeed = new Vector2(-TRAM_MOVE_SPEED_X, 0f);
                bg_tunnelFloor.AutoScrollSpeed = new Vector2(-TRAM_MOVE_SPEED_X, 0f);
                fg_tunnelCeiling.AutoScrollSpeed = new Vector2(-TRAM_MOVE_SPEED_X, 0f);
                fg_tunnelFloor.AutoScrollSpeed = new Vector2(-TRAM_MOVE_SPEED_X, 0f);
                fg_tunnelCeiling.Alpha = 255;
                fg_tunnelFloor.Alpha = 255;
            }
            else
            {
                foreach (BackgroundEntity layer in new BackgroundEntity[] { bg_tunnelBG, bg_tunnelTubesFarT, bg_tunnelTubesFarB, bg_tunnelTubesMidT, bg_tunnelTubesMidB, bg_tunnelTubesNearT, bg_tunnelTubesNearB, bg_tunnelCeiling, bg_tunnelFloor, fg_tunnelCeiling, fg_tunnelFloor })
                    layer.AutoScrollSpeed = Vector2.Zero;
                fg_tunnelCeiling.Alpha = 0;
                fg_tunnelFloor.Alpha = 0;
            }
            #endregion

            #region Entities
            // Cinematic stand-ins for the players
            cine_playerOne = MIRIZOEntityEngine.MakeGenericEntity<PlayerCinematic>(new Vector2(-9999), Vector2.Zero);
            cine_playerTwo = MIRIZOEntityEngine.MakeGenericEntity<PlayerCinematic>(new Vector2(-9999), Vector2.Zero);
            cine_playerOne.SetPlayerType(Game1.Player);
            if (Game1.IsCoop)
                cine_playerTwo.SetPlayerType(Game1.PlayerTwo);

            // Blob pipes: two in the upper corridor's ceiling, two in the middle corridor's, one
            // in the lower corridor's. Each pours its blobs down to the floor.
            blobSpawner1 = makeBlobSpawner(new Vector2(68, 9), 1);
            blobSpawner2 = makeBlobSpawner(new Vector2(130, 9), 1);
            blobSpawner3a = makeBlobSpawner(new Vector2(150, 53), 1);
            blobSpawner3b = makeBlobSpawner(new Vector2(110, 53), 1);
            blobSpawner4 = makeBlobSpawner(new Vector2(96, 80), 1);

            // The tram waits at the end of the lower corridor, or stands at the arena once it has
            // got there.
            ptf_tram = MIRIZOEntityEngine.MakeGenericEntity<PTF_5_WarshipTram>((Checkpoint >= 3) ? new Vector2(TRAM_BOSS_POSITION_X, TRAM_CENTER_Y) : TRAM_START_POSITION, Vector2.Zero);

            bossIntro = null;
            if (Checkpoint <= 2)
            {
                // The slider's intro waits, inactive, until the tram reaches the arena.
                bossIntro = MIRIZOEntityEngine.MakeGenericEntity<B_SegmentSlider_Intro>(new Vector2(BOSS_ROOM_MIN_X, (BOSS_ROOM_MIN_Y + BOSS_ROOM_MAX_Y) / 2), Vector2.Zero);
                bossIntro.SetBossRoomDimensions(BOSS_ROOM_MIN_X, BOSS_ROOM_MAX_X, BOSS_ROOM_MIN_Y, BOSS_ROOM_MAX_Y);
                bossIntro.Deactivate();
            }
            else if (Checkpoint == 3)
            {
                // A retry of the fight skips the intro: the slider starts where the intro leaves
                // it.
                B_SegmentSlider slider = MIRIZOEntityEngine.MakeGenericEntity<B_SegmentSlider>(new Vector2(BOSS_ROOM_MAX_X, (BOSS_ROOM_MIN_Y + BOSS_ROOM_MAX_Y) / 2), Vector2.Zero);
                slider.SetBossRoomDimensions(BOSS_ROOM_MIN_X, BOSS_ROOM_MAX_X, BOSS_ROOM_MIN_Y, BOSS_ROOM_MAX_Y);
                MIRIZOBossEngine.GetInstance().RegisterBoss(slider);
            }
            #endregion

            #region Players
            if (Checkpoint <= 0)
                startVector = CINE_PLAYERONE_START_POSITION;
            else if (Checkpoint == 1)
                startVector = CINE_PLAYERONE_END_POSITION;
            else
                startVector = new Vector2(ptf_tram.Center.X, LOWER_FLOOR_Y * Game1.TileSize - 72);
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

        /// <summary>
        /// Keeps the players over the tram's arena: within the arena's sides and below its top.
        /// </summary>
        private void keepPlayersInBossArena()
        {
            keepPlayerInBossArena(Game1.Player);
            if (Game1.IsCoop)
                keepPlayerInBossArena(Game1.PlayerTwo);
        }

        private void keepPlayerInBossArena(Player player)
        {
            Vector2 position = player.Center;
            position.X = MathHelper.Clamp(position.X, BOSS_ROOM_MIN_X + player.Width / 2, BOSS_ROOM_MAX_X - player.Width / 2);
            if (position.Y < BOSS_ROOM_MIN_Y)
                position.Y = BOSS_ROOM_MIN_Y;
            if (position != player.Center)
                player.Teleport(position);
        }

        /// <summary>
        /// The burning layers flicker with the fire and fade with the rumble; the tunnel layers
        /// show once the players are down by the tram.
        /// </summary>
        private void updateBackgrounds()
        {
            byte fireAlpha = (byte)(255 * effectsAlphaFire * MathHelper.Clamp(ThreatLevel, 0.4f, 1f));
            bg_fireBG.Alpha = fireAlpha;
            bg_smallDebrisFireSlow.Alpha = fireAlpha;
            bg_smallDebrisFireFast.Alpha = fireAlpha;
            be_debrisField.Alpha = fireAlpha;

            bool inTunnel = Checkpoint >= 2 || (Game1.CameraTarget.Y > 75 * Game1.TileSize && Game1.CameraTarget.X > 100 * Game1.TileSize);
            byte tunnelAlpha = (byte)(inTunnel ? 255 : 0);
            foreach (BackgroundEntity layer in new BackgroundEntity[] { bg_tunnelBG, bg_tunnelTubesFarT, bg_tunnelTubesFarB, bg_tunnelTubesMidT, bg_tunnelTubesMidB, bg_tunnelTubesNearT, bg_tunnelTubesNearB, bg_tunnelCeiling, bg_tunnelFloor })
                layer.Alpha = tunnelAlpha;
        }

        /// <summary>
        /// Each pipe only pours while it is near the view, and none once the players are on the
        /// tram.
        /// </summary>
        private void updateBlobSpawners()
        {
            foreach (E_5_BlobSpawner spawner in new E_5_BlobSpawner[] { blobSpawner1, blobSpawner2, blobSpawner3a, blobSpawner3b, blobSpawner4 })
            {
                if (Checkpoint >= 2 || (spawner.Center - Game1.Camera.Center).Length() > Game1.Camera.ViewArea.Width)
                    spawner.Deactivate();
            }
        }

        #region Drawing
        /// <summary>
        /// Lays the effects (fire and goo glow) over the tileset, at the fire's flicker and the
        /// goo's pulse.
        /// </summary>
        public override void PreDraw(SpriteBatch spriteBatch)
        {
            float gooGlow = MathHelper.Lerp(0.5f, 1f, (float)(System.Math.Sin(MathHelper.ToRadians(GooGlowAngleDeg)) + 1) * 0.5f);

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

            if (MIRIZOCheatEngine.DrawTiles)
                MIRIZOUtility.DrawTiles(spriteBatch, grid_Collision, GameState_Playing.DEBUG_TILESET, Color.White);
        }
        #endregion
    }
}
