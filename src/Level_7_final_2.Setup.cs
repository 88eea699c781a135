using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    // Constructor, Initialize, layout constants, room/chase helpers and drawing.

    /// <summary>
    /// Chapter 7, stage 2: the players crash through the glass into a tower and meet the mantis
    /// core in its first floor room (L72). After it, the whale core rises behind the tower and
    /// chases them up the climb left of it (L73), to the skywalk where the whale core itself
    /// fights them (L74). A strike from above then blows the skywalk apart and the players fall
    /// into Level_7_final_3.
    /// </summary>
    public partial class Level_7_final_2 : Level
    {
        #region Layout constants

        int GRID_WIDTH { get { return 190; } }
        int GRID_HEIGHT { get { return 124; } }

        /// <summary>
        /// The mantis core's room: the tower floor the players land on after the glass. Its floor
        /// runs on left under the climb, and the tower's outer wall (closed behind the players)
        /// stands at INTRO_WALL_X.
        /// </summary>
        int BOSS_ROOM_I_MIN_X { get { return 138 * Game1.TileSize; } }
        int BOSS_ROOM_I_MAX_X { get { return 174 * Game1.TileSize; } }
        int BOSS_ROOM_I_MIN_Y { get { return 98 * Game1.TileSize; } }
        int BOSS_ROOM_I_MAX_Y { get { return 116 * Game1.TileSize; } }
        int INTRO_WALL_X { get { return 175; } }

        /// <summary>
        /// The whale core's room: the skywalk at the top of the climb, its floor at MAX_Y.
        /// </summary>
        int BOSS_ROOM_II_MIN_X { get { return 44 * Game1.TileSize; } }
        int BOSS_ROOM_II_MAX_X { get { return 84 * Game1.TileSize; } }
        int BOSS_ROOM_II_MIN_Y { get { return 14 * Game1.TileSize; } }
        int BOSS_ROOM_II_MAX_Y { get { return 32 * Game1.TileSize; } }

        /// <summary>
        /// The climb: the camera holds CHASE_CAMERA_X while the pre-boss hovers at CHASE_MIN_X +
        /// 42 tiles, on the right of the view, and fires its missiles in from CHASE_MAX_X.
        /// </summary>
        int CHASE_CAMERA_X { get { return 104 * Game1.TileSize; } }
        int CHASE_MIN_X { get { return 80 * Game1.TileSize; } }
        int CHASE_MAX_X { get { return 128 * Game1.TileSize; } }
        int CHASE_MIN_Y { get { return 12 * Game1.TileSize; } }
        int CHASE_MAX_Y { get { return GRID_HEIGHT * Game1.TileSize; } }

        /// <summary>
        /// Half the height of the view at the chase zoom, in pixels, rounded up.
        /// </summary>
        int CHASE_HALF_VIEW_HEIGHT { get { return 14 * Game1.TileSize; } }

        #endregion

        /// <summary>
        /// -9999 hides the strike from above (the falling projectile and its reticle).
        /// </summary>
        float nukePositionY = -9999;
        float reticlePositionY = -9999;

        /// <summary>
        /// The reticle comes down over the middle of the skywalk.
        /// </summary>
        Vector2 ReticlePosition { get { return new Vector2(be_skywalk.CenterFinal.X, reticlePositionY); } }

        /// <summary>
        /// The strike's reticle and projectile are the rival's.
        /// </summary>
        Texture2D rivalSpriteSheet;

        public Level_7_final_2()
            : base()
        {
            this.musicTrack = "bgm_level7";
            this.levelZoom = 0.5f;
            this.tileSet = Game1.Instance.Content.Load<Texture2D>("Sprites/Tilesets/7_final");
            this.entityTexture = Game1.Instance.Content.Load<Texture2D>("Sprites/Levels/7_final_entities");
            this.rivalSpriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/7_rival");
            this.levelInfo = LevelIdentifier.L72;
            this.soundType = LevelSoundType.Generic;

            this.grid_Collision = new int[GRID_HEIGHT, GRID_WIDTH];

            #region Background entity setup
            this.Backgrounds.Add(new BackgroundEntity("Sprites/Backgrounds/7_final/7_final_nightSkyBG", Vector2.Zero, 1f, 4f, BGTileSettings.Horizontal, Vector2.Zero));

            fireworksManager = new BE_7_FireworksManager(new Vector2(100, 40) * Game1.TileSize);
            this.Backgrounds.Add(fireworksManager);

            this.Backgrounds.Add(new BackgroundEntity("Sprites/Backgrounds/7_final/7_final_buildingsFarBG", Vector2.Zero, 0.9f, 4f, BGTileSettings.Horizontal, Vector2.Zero));
            this.Backgrounds.Add(new BackgroundEntity("Sprites/Backgrounds/7_final/7_final_buildingsMidBG", Vector2.Zero, 0.75f, 4f, BGTileSettings.Horizontal, Vector2.Zero));

            // The skywalk spans the whale core's room.
            be_skywalk = new BE_7_DestructibleSkywalk(new Vector2(
                MathHelper.Lerp(BOSS_ROOM_II_MIN_X, BOSS_ROOM_II_MAX_X, 0.5f),
                MathHelper.Lerp(BOSS_ROOM_II_MIN_Y, BOSS_ROOM_II_MAX_Y, 0.5f)));
            this.Backgrounds.Add(be_skywalk);
            #endregion
        }

        /// <summary>
        /// Builds the tiles as they stand at the start: the tower floor (with its outer wall still
        /// open for the jump in), the climb and the skywalk floor.
        /// </summary>
        private void buildCollision()
        {
            Array.Clear(grid_Collision, 0, grid_Collision.Length);

            // Tower floor, from under the climb to past the outer wall
            fillCollision(80, BOSS_ROOM_I_MAX_Y / Game1.TileSize, GRID_WIDTH - 1, GRID_HEIGHT - 1, 1);

            // The climb: pass-through ledges (11) every four rows, swapping sides, up to the
            // skywalk
            bool leftSide = true;
            for (int y = BOSS_ROOM_I_MAX_Y / Game1.TileSize - 4; y > BOSS_ROOM_II_MAX_Y / Game1.TileSize; y -= 4)
            {
                if (leftSide) { fillCollision(98, y, 104, y, 11); }
                else { fillCollision(107, y, 113, y, 11); }
                leftSide = !leftSide;
            }
            // and a last one under the skywalk's edge
            fillCollision(98, BOSS_ROOM_II_MAX_Y / Game1.TileSize + 4, 104, BOSS_ROOM_II_MAX_Y / Game1.TileSize + 4, 11);

            // Skywalk floor
            fillCollision(40, BOSS_ROOM_II_MAX_Y / Game1.TileSize, 97, BOSS_ROOM_II_MAX_Y / Game1.TileSize + 1, 1);
        }

        public override void Initialize()
        {
            buildCollision();

            fireworksManager.Initialize(true);
            be_skywalk.Reset();

            loopingCue_reticle = MIRIZOAudioEngine.CreateLoopingCue("Semi Core Aim Loop", 0, 0);

            nukePositionY = -9999;
            reticlePositionY = -9999;
            reticleAlpha = 0;
            nukeAnimFrameX = 0;
            nukeAnimTimer = 0;
            reticleAnimFrameY = 0;
            reticleAnimTimer = 0;

            this.cine_playerOne = MIRIZOEntityEngine.MakeGenericEntity<PlayerCinematic>(new Vector2(-9999), Vector2.Zero);
            this.cine_playerTwo = MIRIZOEntityEngine.MakeGenericEntity<PlayerCinematic>(new Vector2(-9999), Vector2.Zero);
            cine_playerOne.SetPlayerType(Game1.Player);
            if (Game1.IsCoop)
            { cine_playerTwo.SetPlayerType(Game1.PlayerTwo); }

            // The intros wait, inactive, until the script calls them in.
            mantisCoreIntro = null;
            if (Checkpoint == 0)
            {
                mantisCoreIntro = MIRIZOEntityEngine.MakeGenericEntity<B_MantisCoreII_Intro>(new Vector2(-9999), Vector2.Zero);
                mantisCoreIntro.SetBossRoomDimensions(BOSS_ROOM_I_MIN_X, BOSS_ROOM_I_MAX_X, BOSS_ROOM_I_MIN_Y, BOSS_ROOM_I_MAX_Y);
                mantisCoreIntro.Deactivate();
            }
            whaleCorePreBossIntro = null;
            if (Checkpoint <= 3)
            {
                whaleCorePreBossIntro = MIRIZOEntityEngine.MakeGenericEntity<B_WhaleCore_PreBoss_Intro>(new Vector2(-9999), Vector2.Zero);
                whaleCorePreBossIntro.SetBossRoomDimensions(CHASE_MIN_X, CHASE_MAX_X, CHASE_MIN_Y, CHASE_MAX_Y);
                whaleCorePreBossIntro.Deactivate();
            }
            whaleCoreIntro = null;
            if (Checkpoint <= 3)
            {
                whaleCoreIntro = MIRIZOEntityEngine.MakeGenericEntity<B_WhaleCore_Intro>(new Vector2(-9999), Vector2.Zero);
                whaleCoreIntro.SetBossRoomDimensions(BOSS_ROOM_II_MIN_X, BOSS_ROOM_II_MAX_X, BOSS_ROOM_II_MIN_Y, BOSS_ROOM_II_MAX_Y);
                whaleCoreIntro.Deactivate();
            }

            // A restart begins where the last checkpoint was reached.
            switch (Checkpoint)
            {
                case 0:
                    levelInfo = LevelIdentifier.L72;
                    this.startVector = new Vector2(175.25f, 109) * Game1.TileSize;
                    cine_playerOne.Weightless = true;
                    cine_playerTwo.Weightless = true;
                    break;
                case 1:
                    levelInfo = LevelIdentifier.L72;
                    closeIntroBuilding();
                    this.startVector = new Vector2(BOSS_ROOM_I_MAX_X - 4 * Game1.TileSize, BOSS_ROOM_I_MAX_Y - 2 * Game1.TileSize);
                    B_MantisCoreII mantisCore = MIRIZOEntityEngine.MakeGenericEntity<B_MantisCoreII>(new Vector2(-9999), Vector2.Zero);
                    mantisCore.SetBossRoomDimensions(BOSS_ROOM_I_MIN_X, BOSS_ROOM_I_MAX_X, BOSS_ROOM_I_MIN_Y, BOSS_ROOM_I_MAX_Y);
                    MIRIZOBossEngine.GetInstance().RegisterBoss(mantisCore);
                    break;
                case 2:
                    levelInfo = LevelIdentifier.L73;
                    closeIntroBuilding();
                    this.startVector = new Vector2(MathHelper.Lerp(BOSS_ROOM_I_MIN_X, BOSS_ROOM_I_MAX_X, 0.3f), BOSS_ROOM_I_MAX_Y - 2 * Game1.TileSize);
                    break;
                case 3:
                    levelInfo = LevelIdentifier.L73;
                    closeIntroBuilding();
                    this.startVector = new Vector2(CHASE_CAMERA_X - 12 * Game1.TileSize, BOSS_ROOM_I_MAX_Y - 2 * Game1.TileSize);
                    // The chase picks up with the pre-boss already on the right of the view.
                    whaleCorePreBossIntro.Activate();
                    whaleCorePreBossIntro.Teleport(new Vector2(CHASE_MIN_X + 42 * Game1.TileSize, BOSS_ROOM_I_MAX_Y - 15 * Game1.TileSize));
                    whaleCorePreBossIntro.Alert_SpawnPreBoss(CHASE_MIN_X, CHASE_MAX_X, CHASE_MIN_Y, CHASE_MAX_Y);
                    break;
                case 4:
                    levelInfo = LevelIdentifier.L74;
                    closeIntroBuilding();
                    this.startVector = new Vector2(MathHelper.Lerp(BOSS_ROOM_II_MIN_X, BOSS_ROOM_II_MAX_X, 0.7f), BOSS_ROOM_II_MAX_Y - 2 * Game1.TileSize);
                    Vector2 whaleCorePosition = new Vector2(BOSS_ROOM_II_MIN_X + 128, BOSS_ROOM_II_MAX_Y - 12 * Game1.TileSize);
                    B_WhaleCore whaleCore = MIRIZOEntityEngine.MakeGenericEntity<B_WhaleCore>(whaleCorePosition, Vector2.Zero);
                    whaleCore.SetBossRoomDimensions(BOSS_ROOM_II_MIN_X, BOSS_ROOM_II_MAX_X, BOSS_ROOM_II_MIN_Y, BOSS_ROOM_II_MAX_Y);
                    whaleCore.SetAnimations(whaleCorePosition, Vector2.Zero, Vector2.Zero);
                    MIRIZOBossEngine.GetInstance().RegisterBoss(whaleCore);
                    break;
                default:
                    levelInfo = LevelIdentifier.L74;
                    closeIntroBuilding();
                    this.startVector = new Vector2(MathHelper.Lerp(BOSS_ROOM_II_MIN_X, BOSS_ROOM_II_MAX_X, 0.7f), BOSS_ROOM_II_MAX_Y - 2 * Game1.TileSize);
                    break;
            }

            base.Initialize();
        }

        #region Camera and player limits

        /// <summary>
        /// Keeps a player inside [minX, maxX] and no higher than minY.
        /// </summary>
        private void limitPlayer(Player player, float minX, float maxX, float minY)
        {
            if (player.Center.Y < minY)
                player.Teleport(new Vector2(player.Center.X, minY));
            if (player.Center.X < minX)
                player.Teleport(new Vector2(minX, player.Center.Y));
            if (player.Center.X > maxX)
                player.Teleport(new Vector2(maxX, player.Center.Y));
        }

        private void limitPlayers(float minX, float maxX, float minY)
        {
            limitPlayer(Game1.Player, minX, maxX, minY);
            if (Game1.IsCoop)
                limitPlayer(Game1.PlayerTwo, minX, maxX, minY);
        }

        /// <summary>
        /// The mantis core's room: the camera follows inside the room and the players stay in it.
        /// </summary>
        private void cameraAndPlayerBehaviour_bossRoomI()
        {
            Game1.Camera.OverridePosition(new Vector2(
                MathHelper.Clamp(Game1.CameraTarget.X, BOSS_ROOM_I_MIN_X + 18 * Game1.TileSize, BOSS_ROOM_I_MAX_X - 18 * Game1.TileSize),
                MathHelper.Clamp(Game1.CameraTarget.Y, BOSS_ROOM_I_MIN_Y + 10 * Game1.TileSize, BOSS_ROOM_I_MAX_Y - 7 * Game1.TileSize)),
                7101, 1.0f, 0.05f);

            limitPlayers(BOSS_ROOM_I_MIN_X + Game1.TileSize / 2, BOSS_ROOM_I_MAX_X - Game1.TileSize / 2, BOSS_ROOM_I_MIN_Y - 2 * Game1.TileSize);
        }

        /// <summary>
        /// The whale core's room on the skywalk, like the first.
        /// </summary>
        private void cameraAndPlayerBehaviour_bossRoomII()
        {
            Game1.Camera.OverridePosition(new Vector2(
                MathHelper.Clamp(Game1.CameraTarget.X, BOSS_ROOM_II_MIN_X + 18 * Game1.TileSize, BOSS_ROOM_II_MAX_X - 18 * Game1.TileSize),
                MathHelper.Clamp(Game1.CameraTarget.Y + 4 * Game1.TileSize, BOSS_ROOM_II_MIN_Y + 10 * Game1.TileSize, BOSS_ROOM_II_MAX_Y - 7 * Game1.TileSize)),
                7401, 1.0f, 0.05f);

            limitPlayers(BOSS_ROOM_II_MIN_X + Game1.TileSize / 2, BOSS_ROOM_II_MAX_X - Game1.TileSize / 2, BOSS_ROOM_II_MIN_Y - 2 * Game1.TileSize);
        }

        /// <summary>
        /// The climb: the camera holds its X at the chase zoom and follows the players up; they
        /// stay inside the view, short of the pre-boss on its right.
        /// </summary>
        private void cameraAndPlayerBehaviour_chase()
        {
            Game1.Camera.OverrideZoom(0.425f);
            Game1.Camera.OverridePosition(new Vector2(
                CHASE_CAMERA_X,
                MathHelper.Clamp(Game1.CameraTarget.Y, CHASE_MIN_Y + CHASE_HALF_VIEW_HEIGHT, CHASE_MAX_Y - CHASE_HALF_VIEW_HEIGHT)),
                7302, 1.0f, 0.05f);

            limitPlayers(CHASE_MIN_X, CHASE_MIN_X + 36 * Game1.TileSize, CHASE_MIN_Y);
        }

        #endregion

        #region Tiles

        private void fillCollision(int minX, int minY, int maxX, int maxY, int tile)
        {
            for (int y = minY; y <= maxY; y++)
                for (int x = minX; x <= maxX; x++)
                    grid_Collision[y, x] = tile;
        }

        /// <summary>
        /// The tower's outer wall closes behind the players once they are through the glass.
        /// </summary>
        private void closeIntroBuilding()
        {
            fillCollision(INTRO_WALL_X, BOSS_ROOM_I_MIN_Y / Game1.TileSize - 4, INTRO_WALL_X + 1, BOSS_ROOM_I_MAX_Y / Game1.TileSize - 1, 1);
        }

        /// <summary>
        /// The strike blows the skywalk apart: its pieces fly and its floor is gone.
        /// </summary>
        private void openOutroSkywalk()
        {
            be_skywalk.Explode();
            fillCollision(40, BOSS_ROOM_II_MAX_Y / Game1.TileSize, 97, BOSS_ROOM_II_MAX_Y / Game1.TileSize + 1, 0);
        }

        #endregion

        /// <summary>
        /// The strike from above, over the players: the reticle's four quarters close in as it
        /// locks on, and the projectile falls through it.
        /// </summary>
        public override void DrawFG(SpriteBatch spriteBatch)
        {
            if (reticlePositionY > -9999)
            {
                Color reticleColour = new Color(255, 255, 255, (int)(byte)reticleAlpha);
                for (int i = 0; i < 4; i++)
                {
                    spriteBatch.Draw(rivalSpriteSheet, ReticlePosition, new Rectangle(112 + (reticleAnimFrameY * 32), 768, 32, 32), reticleColour,
                        MathHelper.ToRadians(reticleRotationDeg + i * 90), new Vector2(32 + reticleOffset), 4, SpriteEffects.None, 0);
                }
            }
            if (nukePositionY > -9999)
            {
                spriteBatch.Draw(rivalSpriteSheet, new Vector2(be_skywalk.CenterFinal.X, nukePositionY), new Rectangle(440, 2 + (nukeAnimFrameX * 51 * 2), 35 * 2, 51 * 2),
                    Color.White, 0, new Vector2(35, 48), 4, SpriteEffects.None, 0);
            }

            base.DrawFG(spriteBatch);
        }
    }
}
