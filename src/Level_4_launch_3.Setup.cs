using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    /// <summary>
    /// Chapter 4, stage 3: the climb through the launch site while the debris field thickens
    /// (L44), then the boss rush in the sealed room at its end: RoboGuppy (L45), the RoboWorms
    /// (L46), RoboWhite (L47) and RoboBunny (L48). This piece holds the layout, the set-up and
    /// the helpers the script in Level_4_launch_3.2.cs calls.
    /// </summary>
    public partial class Level_4_launch_3 : Level
    {
        #region Fields

        /// <summary>
        /// The plain tileset; renderTarget_combinedTileset is it with tileSet_fire laid over by
        /// ThreatLevel, and is what the level hands out as its TileSet.
        /// </summary>
        Texture2D tileSet_normal;

        /// <summary>
        /// The background trembles toward a new random desiredBGOffset every frame.
        /// </summary>
        Vector2 bgOffset;
        Vector2 desiredBGOffset;

        /// <summary>
        /// 0 to 255: how far the exit door has heated up before it is blown open.
        /// </summary>
        int doorRightFireAlpha;

        #endregion

        #region Layout constants

        const int GRID_ROWS = 72;
        const int GRID_COLUMNS = 352;

        /// <summary>
        /// The route, left to right: each segment's first column, last column and floor row. The
        /// steps between segments are at most four tiles, one jump.
        /// </summary>
        readonly int[,] FLOOR_SEGMENTS = new int[,]
        {
            {   0,  31, 66 },
            {  32,  35, 63 },
            {  36,  63, 60 },
            {  64,  69, 56 },
            {  70,  90, 52 },
            {  91,  97, 49 },
            {  98, 125, 46 },
            { 126, 129, 43 },
            { 130, 150, 39 },
            { 151, 200, 41 },
            { 201, 204, 37 },
            { 205, 220, 33 },
            { 221, 235, 30 },
            { 236, 252, 28 },
            { 253, GRID_COLUMNS - 1, BOSS_ROOM_FLOOR },
        };

        /// <summary>
        /// The boss room's floor row; both doors close the eight rows above it.
        /// </summary>
        const int BOSS_ROOM_FLOOR = 26;
        const int DOOR_HEIGHT = 8;
        /// <summary>
        /// The doors are four columns wide: the entrance 298 to 301, the exit 342 to 345.
        /// </summary>
        const int DOOR_LEFT_MIN_X = 298;
        const int DOOR_RIGHT_MIN_X = 342;
        const int DOOR_WIDTH = 4;

        int BOSS_ROOM_MIN_X { get { return (DOOR_LEFT_MIN_X + DOOR_WIDTH) * Game1.TileSize; } }
        int BOSS_ROOM_MAX_X { get { return DOOR_RIGHT_MIN_X * Game1.TileSize; } }
        int BOSS_ROOM_MIN_Y { get { return (BOSS_ROOM_FLOOR - 20) * Game1.TileSize; } }
        int BOSS_ROOM_MAX_Y { get { return BOSS_ROOM_FLOOR * Game1.TileSize; } }

        /// <summary>
        /// Where the camera rests during the boss rush: the room's middle, with the floor four
        /// tiles above the bottom of the view.
        /// </summary>
        Vector2 BOSS_ROOM_CAMERA_POSITION { get { return new Vector2((BOSS_ROOM_MIN_X + BOSS_ROOM_MAX_X) / 2, 17 * Game1.TileSize); } }
        const float BOSS_ROOM_ZOOM = 0.46f;

        /// <summary>
        /// Centres of the doors: an open door hides in the wall above its opening, a closed one
        /// (offset DOOR_HEIGHT tiles) fills it.
        /// </summary>
        Vector2 DoorLeftPosition { get { return new Vector2(DOOR_LEFT_MIN_X + DOOR_WIDTH / 2, BOSS_ROOM_FLOOR - DOOR_HEIGHT * 1.5f) * Game1.TileSize + new Vector2(0, doorLeftOffsetY); } }
        Vector2 DoorRightPosition { get { return new Vector2(DOOR_RIGHT_MIN_X + DOOR_WIDTH / 2, BOSS_ROOM_FLOOR - DOOR_HEIGHT * 1.5f) * Game1.TileSize + new Vector2(0, doorRightOffsetY); } }

        #endregion

        #region Debris constants

        /// <summary>
        /// Debris is never spawned past the boss room's entrance.
        /// </summary>
        int DEBRIS_SPAWN_MAX_X { get { return DOOR_LEFT_MIN_X * Game1.TileSize; } }
        /// <summary>
        /// Milliseconds of spawn timer between pieces (the timer runs slower at low threat), and
        /// the most the gap is stretched at random.
        /// </summary>
        const int DEBRIS_SPAWN_COOLDOWN = 350;
        const int DEBRIS_SPAWN_VARIANCE = 250;
        const int MAX_DEBRIS = 12;
        const int DEBRIS_SPEED_MIN = 14;
        const int DEBRIS_SPEED_MAX = 24;
        /// <summary>
        /// Percent chance that a piece is large.
        /// </summary>
        const int CHANCE_OF_LARGE_DEBRIS = 20;
        /// <summary>
        /// The debris loop sinks to this volume while a boss is fighting.
        /// </summary>
        const float DEBRIS_BOSS_VOLUME_MAX = 0.5f;

        #endregion

        /// <summary>
        /// 0 to 1: how thick the debris field is, which drives the spawns, the shake and the fire
        /// layers.
        /// </summary>
        float ThreatLevel
        {
            get { return threatLevel; }
            set { threatLevel = MathHelper.Clamp(value, 0, 1); }
        }

        public Level_4_launch_3()
            : base()
        {
            this.musicTrack = "bgm_level4";
            this.levelZoom = 0.5f;
            this.startVector = new Vector2(18, 64) * Game1.TileSize;
            this.tileSet_normal = Game1.Instance.Content.Load<Texture2D>("Sprites/Tilesets/4_launch");
            this.tileSet_fire = Game1.Instance.Content.Load<Texture2D>("Sprites/Tilesets/4_launch_fire");
            this.renderTarget_combinedTileset = new RenderTarget2D(Game1.Instance.GraphicsDevice, tileSet_normal.Width, tileSet_normal.Height);
            this.tileSet = renderTarget_combinedTileset;
            this.entityTexture = Game1.Instance.Content.Load<Texture2D>("Sprites/Levels/4_launch_entities");
            this.soundType = LevelSoundType.Metal;
            this.levelInfo = LevelIdentifier.L44;

            #region Collision
            this.grid_Collision = new int[GRID_ROWS, GRID_COLUMNS];
            for (int i = 0; i < FLOOR_SEGMENTS.GetLength(0); i++)
            {
                fillCollision(FLOOR_SEGMENTS[i, 0], FLOOR_SEGMENTS[i, 2], FLOOR_SEGMENTS[i, 1], GRID_ROWS - 1);
            }
            // The walls the doors hide in, over each door's opening.
            fillCollision(DOOR_LEFT_MIN_X, 0, DOOR_LEFT_MIN_X + DOOR_WIDTH - 1, BOSS_ROOM_FLOOR - DOOR_HEIGHT - 1);
            fillCollision(DOOR_RIGHT_MIN_X, 0, DOOR_RIGHT_MIN_X + DOOR_WIDTH - 1, BOSS_ROOM_FLOOR - DOOR_HEIGHT - 1);
            #endregion

            #region Background entity setup
            // Space, and the same space on fire, stay with the camera; ThreatLevel fades the fire
            // in.
            bg_normalBG = new BackgroundEntity("Sprites/Backgrounds/4_launch/4_launch_spaceBG", Vector2.Zero, 1f, 4f, BGTileSettings.None, Vector2.Zero);
            this.Backgrounds.Add(bg_normalBG);
            bg_fireBG = new BackgroundEntity("Sprites/Backgrounds/4_launch/4_launch_spaceFireBG", Vector2.Zero, 1f, 4f, BGTileSettings.None, Vector2.Zero);
            bg_fireBG.Alpha = 0;
            this.Backgrounds.Add(bg_fireBG);

            // Small debris streams past diagonally, far and slow, then near and fast.
            be_smallDebrisSlow = new BackgroundEntity("Sprites/Backgrounds/4_launch/4_launch_debrisSmallBG", Vector2.Zero, 0.9f, 4f, BGTileSettings.Both, new Vector2(-12, 6));
            this.Backgrounds.Add(be_smallDebrisSlow);
            bg_smallDebrisFireSlow = new BackgroundEntity("Sprites/Backgrounds/4_launch/4_launch_debrisSmallFireBG", Vector2.Zero, 0.9f, 4f, BGTileSettings.Both, new Vector2(-12, 6));
            bg_smallDebrisFireSlow.Alpha = 0;
            this.Backgrounds.Add(bg_smallDebrisFireSlow);

            be_debrisField = new BE_4_DebrisField(BOSS_ROOM_CAMERA_POSITION);
            be_debrisField.Alpha = 0;
            this.Backgrounds.Add(be_debrisField);

            be_smallDebrisFast = new BackgroundEntity("Sprites/Backgrounds/4_launch/4_launch_debrisSmallBG", Vector2.Zero, 0.75f, 4f, BGTileSettings.Both, new Vector2(-32, 16));
            this.Backgrounds.Add(be_smallDebrisFast);
            bg_smallDebrisFireFast = new BackgroundEntity("Sprites/Backgrounds/4_launch/4_launch_debrisSmallFireBG", Vector2.Zero, 0.75f, 4f, BGTileSettings.Both, new Vector2(-32, 16));
            bg_smallDebrisFireFast.Alpha = 0;
            this.Backgrounds.Add(bg_smallDebrisFireFast);
            #endregion

            createDestructibleElements();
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

        public override void Initialize()
        {
            threatLevel = 0;
            this.levelZoom = 0.5f;
            debrisSpawnTimer = 0;
            bgOffset = Vector2.Zero;
            desiredBGOffset = Vector2.Zero;
            doorRightFireAlpha = 0;
            relevantKillsLeft = 0;

            loopingCue_debrisField = MIRIZOAudioEngine.CreateLoopingCue("Synth rumble with rock", 0f, 0f);

            #region Doors
            if (Checkpoint <= 0)
            {
                this.musicTrack = "bgm_level4";
                this.startVector = new Vector2(18, 64) * Game1.TileSize;
                bossRoom_OpenEntrance();
                bossRoom_OpenExit();
                doorLeftOffsetY = 0;
                doorRightOffsetY = 0;
                be_debrisField.OverrideLerp = 0;
            }
            else
            {
                // From the boss rush on, a restart begins inside the sealed room. Checkpoint 1
                // slides the doors shut again; later ones find them shut.
                this.musicTrack = (Checkpoint == 1) ? "bgm_level4" : "bgm_bossRush";
                this.startVector = new Vector2((BOSS_ROOM_MIN_X + BOSS_ROOM_MAX_X) / 2, BOSS_ROOM_MAX_Y - 2 * Game1.TileSize);
                bossRoom_CloseEntrance();
                bossRoom_CloseExit();
                doorLeftOffsetY = (Checkpoint == 1) ? 0 : DOOR_HEIGHT * Game1.TileSize;
                doorRightOffsetY = doorLeftOffsetY;
                be_debrisField.OverrideLerp = (Checkpoint == 1) ? 0 : 1;
            }
            #endregion

            #region Soldiers on the way
            if (Checkpoint <= 0)
            {
                int[] invaderColumns = new int[] { 48, 58, 80, 88, 110, 120, 140, 160, 185, 195, 215, 230, 245, 265, 280, 290 };
                for (int i = 0; i < invaderColumns.Length; i++)
                {
                    InvaderHeadType head = (i % 4 == 3) ? InvaderHeadType.Beret : InvaderHeadType.Default;
                    InvaderWeaponType weapon = (i % 5 == 4) ? InvaderWeaponType.RocketLauncher : InvaderWeaponType.Rifle;
                    MIRIZOEntityEngine.Make_Invader(new Vector2(invaderColumns[i], floorRowAt(invaderColumns[i]) - 2) * Game1.TileSize, Vector2.Zero,
                        (i % 2 == 0) ? ReflectType.Purple : ReflectType.Yellow, head, InvaderBackpackType.None, weapon, -1, -1, -999, -999);
                }
            }
            #endregion

            #region Bosses
            // Each boss waits for its turn: the intros of the bosses still to come are made now and
            // held until the script activates them. A restart during a fight brings that boss back
            // at once, as its intro hands it over.
            if (Checkpoint <= 1) intro_guppy = makeIntro<B_RoboGuppy_Intro>();
            else if (Checkpoint == 2) makeBoss<B_RoboGuppy>();

            if (Checkpoint <= 2) intro_worms = makeIntro<B_RoboWorms_Intro>();
            else if (Checkpoint == 3) makeBoss<B_RoboWormController>();

            if (Checkpoint <= 3) intro_white = makeIntro<B_RoboWhite_Intro>();
            else if (Checkpoint == 4) makeBoss<B_RoboWhiteCore>();

            if (Checkpoint <= 4) intro_bunny = makeIntro<B_RoboBunny_Intro>();
            else if (Checkpoint == 5)
            {
                MIRIZOBossEngine.GetInstance().ReadyKOEffect();
                makeBoss<B_RoboBunny>();
            }
            #endregion

            // The players, for the walk out of the room.
            this.cine_playerOne = MIRIZOEntityEngine.MakeGenericEntity<PlayerCinematic>(new Vector2(-9999), Vector2.Zero);
            this.cine_playerTwo = MIRIZOEntityEngine.MakeGenericEntity<PlayerCinematic>(new Vector2(-9999), Vector2.Zero);
            cine_playerOne.SetPlayerType(Game1.Player);
            if (Game1.IsCoop)
            { cine_playerTwo.SetPlayerType(Game1.PlayerTwo); }

            base.Initialize();
        }

        /// <summary>
        /// The floor row under a column of the route.
        /// </summary>
        int floorRowAt(int column)
        {
            for (int i = 0; i < FLOOR_SEGMENTS.GetLength(0); i++)
            {
                if (column >= FLOOR_SEGMENTS[i, 0] && column <= FLOOR_SEGMENTS[i, 1])
                    return FLOOR_SEGMENTS[i, 2];
            }
            return GRID_ROWS - 1;
        }

        T makeIntro<T>() where T : Boss, new()
        {
            T intro = MIRIZOEntityEngine.MakeGenericEntity<T>(Vector2.Zero, Vector2.Zero);
            intro.SetBossRoomDimensions(BOSS_ROOM_MIN_X, BOSS_ROOM_MAX_X, BOSS_ROOM_MIN_Y, BOSS_ROOM_MAX_Y);
            intro.Deactivate();
            return intro;
        }

        void makeBoss<T>() where T : Boss, new()
        {
            T boss = MIRIZOEntityEngine.MakeGenericEntity<T>(new Vector2((BOSS_ROOM_MIN_X + BOSS_ROOM_MAX_X) / 2, (BOSS_ROOM_MIN_Y + BOSS_ROOM_MAX_Y) / 2), Vector2.Zero);
            boss.SetBossRoomDimensions(BOSS_ROOM_MIN_X, BOSS_ROOM_MAX_X, BOSS_ROOM_MIN_Y, BOSS_ROOM_MAX_Y);
            MIRIZOBossEngine.GetInstance().RegisterBoss(boss);
        }

        /// <summary>
        /// A piece of fiery debris shot down by a player (E_FieryDebris calls this).
        /// </summary>
        public void Alert_KilledRespawningEnemy()
        {
            relevantKillsLeft--;
        }

        #region Boss room

        void bossRoom_OpenEntrance()
        {
            fillCollision(DOOR_LEFT_MIN_X, BOSS_ROOM_FLOOR - DOOR_HEIGHT, DOOR_LEFT_MIN_X + DOOR_WIDTH - 1, BOSS_ROOM_FLOOR - 1, 0);
        }
        void bossRoom_CloseEntrance()
        {
            fillCollision(DOOR_LEFT_MIN_X, BOSS_ROOM_FLOOR - DOOR_HEIGHT, DOOR_LEFT_MIN_X + DOOR_WIDTH - 1, BOSS_ROOM_FLOOR - 1, 1);
        }
        void bossRoom_OpenExit()
        {
            fillCollision(DOOR_RIGHT_MIN_X, BOSS_ROOM_FLOOR - DOOR_HEIGHT, DOOR_RIGHT_MIN_X + DOOR_WIDTH - 1, BOSS_ROOM_FLOOR - 1, 0);
        }
        void bossRoom_CloseExit()
        {
            fillCollision(DOOR_RIGHT_MIN_X, BOSS_ROOM_FLOOR - DOOR_HEIGHT, DOOR_RIGHT_MIN_X + DOOR_WIDTH - 1, BOSS_ROOM_FLOOR - 1, 1);
        }

        /// <summary>
        /// The camera holds the whole room, a little zoomed out, and the players stay between its
        /// walls. The room's zoom is the level's own, so a boss may still override it.
        /// </summary>
        void bossArena_cameraBehaviourAndPlayerLimiting()
        {
            Game1.Camera.OverridePosition(BOSS_ROOM_CAMERA_POSITION, 4308 /* Uniqueness */, 0.05f, 0.05f);
            this.levelZoom = BOSS_ROOM_ZOOM;

            keepInBossRoom(Game1.Player);
            if (Game1.IsCoop)
                keepInBossRoom(Game1.PlayerTwo);
        }

        void keepInBossRoom(Player player)
        {
            float minX = BOSS_ROOM_MIN_X + player.Width / 2;
            float maxX = BOSS_ROOM_MAX_X - player.Width / 2;
            if (player.Center.X < minX)
                player.Teleport(new Vector2(minX, player.Center.Y));
            else if (player.Center.X > maxX)
                player.Teleport(new Vector2(maxX, player.Center.Y));
        }

        /// <summary>
        /// While the players walk out, the camera drifts after them toward the opened exit.
        /// </summary>
        void levelEnd_cameraBehaviour()
        {
            Vector2 position = BOSS_ROOM_CAMERA_POSITION;
            position.X = MathHelper.Clamp(cine_playerOne.Center.X, position.X, BOSS_ROOM_MAX_X);
            Game1.Camera.OverridePosition(position, 4309 /* Uniqueness */, 0.05f, 0.05f);
            this.levelZoom = BOSS_ROOM_ZOOM;
        }

        #endregion

        /// <summary>
        /// A chunk of rock falling from the room's ceiling, gone after lifeTime milliseconds.
        /// </summary>
        public static void MakeParticle_Debris(Vector2 center, Vector2 velocity, int lifeTime)
        {
            MIRIZOParticleEngine.GetInstance().MakeParticle(center, velocity, 2f,
                new Rectangle(566, Game1.RandomNumber.Next(0, 4) * 44, 44, 44), null, Color.White, 224, 2f,
                MathHelper.ToRadians(Game1.RandomNumber.Next(0, 360)), Game1.RandomNumber.Next(-4, 5),
                4f, 1f, 0, 0, false, 0, lifeTime, false, false);
        }

        #region Draw

        /// <summary>
        /// Lays the fire tileset over the plain one by ThreatLevel, into the tileset the level
        /// draws from.
        /// </summary>
        public override void PreDraw(SpriteBatch spriteBatch)
        {
            Game1.Instance.GraphicsDevice.SetRenderTarget(renderTarget_combinedTileset);
            Game1.Instance.GraphicsDevice.Clear(Color.Transparent);

            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            spriteBatch.Draw(tileSet_normal, Vector2.Zero, Color.White);
            spriteBatch.Draw(tileSet_fire, Vector2.Zero, new Color(255, 255, 255, (int)MathHelper.Lerp(0, 255, ThreatLevel)));
            spriteBatch.End();

            Game1.Instance.GraphicsDevice.SetRenderTarget(null);

            base.PreDraw(spriteBatch);
        }

        public override void DrawBG(SpriteBatch spriteBatch)
        {
            base.DrawBG(spriteBatch);
            drawDestructibleElementsBG(spriteBatch);
        }

        public override void DrawFG(SpriteBatch spriteBatch)
        {
            drawDestructibleElementsFG(spriteBatch);
            base.DrawFG(spriteBatch);
        }

        #endregion
    }
}
