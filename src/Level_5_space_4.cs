using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;


namespace Bleed_II
{
    public class Level_5_space_4 : Level
    {
        /// <summary>
        /// Starts at 1.5, but Initialize sets it to 2. Phase 2 lowers it to 1 and phase 3 holds it
        /// there, and Update uses it as the Lerp amount for every cloud and sky layer.
        /// </summary>
        float height = (1.5f);
        float Height
        {
            get { return height; }
            // Clamping keeps Height in [1, 2], so phase 2's decrement stops at exactly 1 and its
            // Height <= 1 test fires at that moment.
            set { height = MathHelper.Clamp(value, 1f, 2f); }
        }

        BackgroundEntity cloudsFrontFG, cloudsRandomBG, cloudsMidBG, cloudsFarBG;
        BackgroundEntity skyBG;
        #region Background constants
        /// <summary>
        /// Each layer's MIN_Y is where it sits at Height 1, because Update calls Lerp(MAX_Y, MIN_Y,
        /// Height). At Height 2 the Lerp extrapolates to 2*MIN_Y - MAX_Y, so the far clouds go from
        /// 18 tiles to 9 and the sky from 1 tile to 0.
        /// </summary>
        float BE_SKY_BG_MIN_Y { get { return 0 * Game1.TileSize; } }
        float BE_SKY_BG_MAX_Y { get { return -1 * Game1.TileSize; } }
        float BE_CLOUDS_BG_MIN_Y { get { return 9 * Game1.TileSize; } }
        float BE_CLOUDS_BG_MAX_Y { get { return 0 * Game1.TileSize; } }
        float BE_CLOUDS_MG_MIN_Y { get { return 14 * Game1.TileSize; } }
        float BE_CLOUDS_MG_MAX_Y { get { return 4 * Game1.TileSize; } }
        float BE_CLOUDS_RANDOM_MIN_Y { get { return 14 * Game1.TileSize; } }
        float BE_CLOUDS_RANDOM_MAX_Y { get { return 0 * Game1.TileSize; } }
        float BE_CLOUDS_FG_MIN_Y { get { return 37 * Game1.TileSize; } }
        float BE_CLOUDS_FG_MAX_Y { get { return 0 * Game1.TileSize; } }

        /// <summary>
        /// The large warship starts at Y = 40 tiles and climbs to -70 tiles in phase 1. The medium
        /// one starts at -34 tiles and drops to 32 tiles in phase 6.
        /// </summary>
        float BE_WARSHIP_LARGE_X { get { return 16 * Game1.TileSize; } }
        float BE_WARSHIP_LARGE_MIN_Y { get { return -70 * Game1.TileSize; } }
        float BE_WARSHIP_LARGE_MAX_Y { get { return 40 * Game1.TileSize; } }
        float BE_WARSHIP_MED_X { get { return -16 * Game1.TileSize; } }
        float BE_WARSHIP_MED_MIN_Y { get { return -34 * Game1.TileSize; } }
        float BE_WARSHIP_MED_MAX_Y { get { return 32 * Game1.TileSize; } }
        #endregion

        BE_5_WarshipFullSize be_warshipLarge;
        BE_5_WarshipHalfSize be_warshipMedium;

        /// <summary>
        /// The core spawns at WHALE_CORE_MAX_Y and is eased toward WHALE_CORE_MIN_Y from phase 4
        /// through phase 6.
        /// </summary>
        float WHALE_CORE_X { get { return 24 * Game1.TileSize; } }
        float WHALE_CORE_MIN_Y { get { return 25 * Game1.TileSize; } }
        float WHALE_CORE_MAX_Y { get { return 48 * Game1.TileSize; } }
        PTF_3_WhaleCore whaleCore;

        PlayerCinematic cine_playerOne, cine_playerTwo;

        /// <summary>
        /// Sets the level's fixed properties and builds the layer stack. Entities go into
        /// Backgrounds in the far-to-near order given by the layer comments, and only the nearest
        /// clouds go into Foregrounds.
        /// </summary>
        public Level_5_space_4()
            : base()
        {
            this.musicTrack = "bgm_escape";
            this.levelZoom = 0.5f;
            this.startVector = new Vector2(24, 24) * Game1.TileSize;
            this.tileSet = Game1.Instance.Content.Load<Texture2D>("Sprites/Tilesets/5_space");
            this.entityTexture = Game1.Instance.Content.Load<Texture2D>("Sprites/Levels/5_space_entities");
            this.soundType = LevelSoundType.Vehicles;
            this.isWindyEnvironment = true;
            // Keeps the standard vertical gravity but adds a constant -1.5 horizontal component
            // for this level.
            this.overrideGravity = new Vector2(-1.5f, GameState_Playing.Gravity.Y);
            // A 32 by 48 collision grid with every cell left at the int default of 0.
            this.grid_Collision = new int[32, 48];

            #region Background entity setup

            #region Sky Background (Layer 5.0)

            // Update sets every cloud and sky layer's CenterActual from Height on each frame, so
            // the Y values passed here only hold until the first Update.
            skyBG = new BackgroundEntity("Sprites/Backgrounds/3_airship/above/3_above_background", new Vector2(0, 0), 1f, 5.5f, BGTileSettings.None, Vector2.Zero);
            this.Backgrounds.Add(skyBG);
            // Far background clouds (Layer 4.0)
            cloudsFarBG = new BackgroundEntity("Sprites/Backgrounds/3_airship/above/3_above_cloudsBG", new Vector2(0, BE_CLOUDS_BG_MIN_Y), 0.9f, 4f, BGTileSettings.Horizontal, new Vector2(-8, 0));
            this.Backgrounds.Add(cloudsFarBG);

            // Medium Warship (Layer 3.2)
            be_warshipMedium = new BE_5_WarshipHalfSize();
            be_warshipMedium.Depth = new Vector2(0.8f);
            Backgrounds.Add(be_warshipMedium);

            // Mid background clouds (Layer 3.0)
            cloudsMidBG = new BackgroundEntity("Sprites/Backgrounds/3_airship/above/3_above_cloudsMG", new Vector2(0, BE_CLOUDS_MG_MIN_Y), 0.75f, 4f, BGTileSettings.Horizontal, new Vector2(-20, 0));
            this.Backgrounds.Add(cloudsMidBG);
            // Random clouds (Layer 2.5)
            cloudsRandomBG = new BackgroundEntity("Sprites/Backgrounds/3_airship/above/3_above_randomClouds", new Vector2(0, BE_CLOUDS_RANDOM_MIN_Y), 0.6f, 4f, BGTileSettings.Horizontal, new Vector2(-36, 0));
            this.Backgrounds.Add(cloudsRandomBG);

            // Large Warship (Layer 2.25)
            be_warshipLarge = new BE_5_WarshipFullSize();
            be_warshipLarge.Depth = new Vector2(0.25f);
            Backgrounds.Add(be_warshipLarge);

            // Nearby clouds (Layer 1.25)
            cloudsFrontFG = new BackgroundEntity("Sprites/Backgrounds/3_airship/above/3_above_cloudsFG", new Vector2(0, BE_CLOUDS_FG_MIN_Y), 0f, 4f, BGTileSettings.Horizontal, new Vector2(-48, 0));
            cloudsFrontFG.Depth = new Vector2(0.5f, -0.25f);
            this.Foregrounds.Add(cloudsFrontFG);
            #endregion
            #endregion
        }

        public override void Initialize()
        {
            // Starting at 2 puts every cloud layer at its extrapolated lower position (the far
            // clouds at 18 tiles) before phase 2 moves them up toward MIN_Y.
            Height = 2f;
            // The overlay starts fully opaque white; Update fades it and DrawFG draws it, so the
            // level opens from white.
            outroWhiteAlpha = 255f;

            // The large warship starts low at its MAX_Y to rise in phase 1. The medium warship
            // starts high at its MIN_Y to fall in phase 6.
            be_warshipLarge.CenterActual = new Vector2(BE_WARSHIP_LARGE_X, BE_WARSHIP_LARGE_MAX_Y);
            be_warshipLarge.Initialize();
            be_warshipMedium.CenterActual = new Vector2(BE_WARSHIP_MED_X, BE_WARSHIP_MED_MIN_Y);
            be_warshipMedium.Initialize();

            this.whaleCore = MIRIZOEntityEngine.MakeGenericEntity<PTF_3_WhaleCore>(new Vector2(WHALE_CORE_X, WHALE_CORE_MAX_Y), Vector2.Zero);

            // The players...
            this.cine_playerOne = MIRIZOEntityEngine.MakeGenericEntity<PlayerCinematic>(new Vector2(-9999), Vector2.Zero);
            this.cine_playerTwo = MIRIZOEntityEngine.MakeGenericEntity<PlayerCinematic>(new Vector2(-9999), Vector2.Zero);
            cine_playerOne.SetPlayerType(Game1.Player);
            if (Game1.IsCoop)
            { cine_playerTwo.SetPlayerType(Game1.PlayerTwo); }

            base.Initialize();
        }

        /// <summary>
        /// Reduced by 2 * TimeSpeed on each Update and clamped to 0..255. At TimeSpeed 1 the
        /// overlay is gone after about 128 updates.
        /// </summary>
        float outroWhiteAlpha = 255;

        /// <summary>
        /// The order of steps matters. The layers and overlay update first, and the real players
        /// are then pinned or released by the phase as it stood when the frame began. The phase
        /// logic runs after that, and base.Update comes last.
        /// </summary>
        public override void Update(float elapsedTimeMilliseconds)
        {
            #region Background positioning

            // Height is the Lerp amount, and the same formula applies to each layer. The front
            // clouds, for example, sit at 74 tiles at Height 2 and at 37 tiles at Height 1.
            skyBG.CenterActual = new Vector2(0, MathHelper.Lerp(BE_SKY_BG_MAX_Y, BE_SKY_BG_MIN_Y, Height));
            cloudsFarBG.CenterActual = new Vector2(0, MathHelper.Lerp(BE_CLOUDS_BG_MAX_Y, BE_CLOUDS_BG_MIN_Y, Height));
            cloudsMidBG.CenterActual = new Vector2(0, MathHelper.Lerp(BE_CLOUDS_MG_MAX_Y, BE_CLOUDS_MG_MIN_Y, Height));
            cloudsRandomBG.CenterActual = new Vector2(0, MathHelper.Lerp(BE_CLOUDS_RANDOM_MAX_Y, BE_CLOUDS_RANDOM_MIN_Y, Height));
            cloudsFrontFG.CenterActual = new Vector2(0, MathHelper.Lerp(BE_CLOUDS_FG_MAX_Y, BE_CLOUDS_FG_MIN_Y, Height));

            #endregion

            // The subtraction inside the Clamp call happens first and the clamp then stops the
            // result at 0, so the alpha never goes negative.
            outroWhiteAlpha = MathHelper.Clamp(outroWhiteAlpha -= 2f * MIRIZOTimeEngine.TimeSpeed, 0, 255);

            // Camera control...
            Game1.Camera.OverridePosition(new Vector2(24, 20) * Game1.TileSize, 5700, 1f, 1f);

            MIRIZOStyleEngine.Persist();


            #region Player adjustements (so they can't move around)
            if (checkpointPhase <= 4)
            {
                Game1.Player.MarkAs_InCutscene(true);
                Game1.Player.Teleport(cine_playerOne.Center);
                Game1.Player.Velocity = cine_playerOne.Velocity;
                if (Game1.IsCoop)
                {
                    Game1.PlayerTwo.MarkAs_InCutscene(true);
                    Game1.PlayerTwo.Teleport(cine_playerTwo.Center);
                    Game1.PlayerTwo.Velocity = cine_playerTwo.Velocity;
                }
            }
            else
            {
                cine_playerOne.Teleport(new Vector2(-9999));
                cine_playerOne.Velocity = Vector2.Zero;
                if (Game1.IsCoop)
                {
                    cine_playerTwo.Teleport(new Vector2(-9999));
                    cine_playerTwo.Velocity = Vector2.Zero;
                }
                whaleCore.RestrictPlayers();
            }
            #endregion

            #region Initial pause phase
            // Initial pause phase
            if (checkpointPhase == 0)
            {
                cine_playerOne.Teleport(new Vector2(20, 24) * Game1.TileSize);
                cine_playerOne.Velocity = new Vector2(32, -8);
                cine_playerOne.Weightless = false;
                cine_playerOne.GenericAnimate(elapsedTimeMilliseconds);

                if (Game1.IsCoop)
                {
                    // Player two starts 8 tiles further left and one tile lower, with a slightly
                    // smaller launch speed.
                    cine_playerTwo.Teleport(new Vector2(12, 25) * Game1.TileSize);
                    cine_playerTwo.Velocity = new Vector2(30, -7);
                    cine_playerTwo.Weightless = false;
                    cine_playerTwo.GenericAnimate(elapsedTimeMilliseconds);
                }

                Game1.Camera.Shake(128, 0.985f);
                checkpointPhase++;
                checkpointTimer = 0;
            }
            #endregion
            #region Player crash landing
            else if (checkpointPhase == 1)
            {
                // Phase 1 moves the horizontal speed 5% (times TimeSpeed) toward zero each frame
                // and leaves the vertical speed unchanged here.
                cine_playerOne.Velocity = new Vector2(MathHelper.Lerp(cine_playerOne.Velocity.X, 0f, 0.05f * MIRIZOTimeEngine.TimeSpeed), cine_playerOne.Velocity.Y);
                cine_playerOne.GenericAnimate(elapsedTimeMilliseconds);
                if (cine_playerOne.Center.Y >= 20 * Game1.TileSize)
                {
                    cine_playerOne.Teleport(new Vector2(cine_playerOne.Center.X, 20 * Game1.TileSize));
                }
                if (Game1.IsCoop)
                {
                    cine_playerTwo.Velocity = new Vector2(MathHelper.Lerp(cine_playerTwo.Velocity.X, 0f, 0.05f * MIRIZOTimeEngine.TimeSpeed), cine_playerTwo.Velocity.Y);
                    cine_playerTwo.GenericAnimate(elapsedTimeMilliseconds);
                    if (cine_playerTwo.Center.Y >= 20 * Game1.TileSize)
                    {
                        cine_playerTwo.Teleport(new Vector2(cine_playerTwo.Center.X, 20 * Game1.TileSize));
                    }
                }

                // This phase lasts as long as the large warship takes to pass MIN_Y (-70 tiles);
                // no timer ends it.
                if (be_warshipLarge.CenterActual.Y > BE_WARSHIP_LARGE_MIN_Y)
                {
                    be_warshipLarge.CenterActual += new Vector2(12, -32 - cine_playerOne.Velocity.Y) * MIRIZOTimeEngine.TimeSpeed;
                    // Shake strength follows the climb still left. (Y - MIN) / (MAX - MIN) is 1 at
                    // the 40-tile start, giving 80, and 0 at -70 tiles. At the midpoint, -15
                    // tiles, it gives 40.
                    Game1.Camera.Shake(MathHelper.Lerp(0, 80, (be_warshipLarge.CenterActual.Y - BE_WARSHIP_LARGE_MIN_Y) / (BE_WARSHIP_LARGE_MAX_Y - BE_WARSHIP_LARGE_MIN_Y)), 0.95f);
                }
                else
                {
                    // checkpointTimer is reset here so that phase 2's 400 ms wait starts from
                    // zero.
                    be_warshipLarge.DrawParticles = false;
                    checkpointPhase++; 
                    checkpointTimer = 0;
                }
            }
            #endregion
            #region Player landing
            else if (checkpointPhase == 2)
            {
                if (cine_playerOne.Center.Y >= 20 * Game1.TileSize)
                {
                    cine_playerOne.Velocity = Vector2.Zero;
                    cine_playerOne.Teleport(new Vector2(cine_playerOne.Center.X, 20 * Game1.TileSize));
                }
                if (Game1.IsCoop && cine_playerTwo.Center.Y >= 20 * Game1.TileSize)
                {
                    cine_playerTwo.Velocity = Vector2.Zero;
                    cine_playerTwo.Teleport(new Vector2(cine_playerTwo.Center.X, 20 * Game1.TileSize));
                }

                if (cine_playerOne.Center.Y >= 20 * Game1.TileSize && (!Game1.IsCoop || cine_playerTwo.Center.Y >= 20 * Game1.TileSize))
                {
                    cine_playerOne.Teleport(new Vector2(cine_playerOne.Center.X, 20 * Game1.TileSize));
                    if (Game1.IsCoop)
                    { cine_playerTwo.Teleport(new Vector2(cine_playerTwo.Center.X, 20 * Game1.TileSize)); }

                    #region Warship rises
                    checkpointTimer += elapsedTimeMilliseconds;

                    if (checkpointTimer >= 400)
                    {
                        // At TimeSpeed 1, Height drops 0.0125 per frame, so going from 2 to 1
                        // takes 80 frames after the 400 ms wait.
                        Height -= 0.0125f * MIRIZOTimeEngine.TimeSpeed;

                        if (Height <= 1)
                        {
                            // Resets the medium warship to MED_MIN_Y, so phase 6 has the full
                            // 66-tile fall before it reaches MED_MAX_Y.
                            be_warshipMedium.CenterActual = new Vector2(BE_WARSHIP_MED_X, BE_WARSHIP_MED_MIN_Y);
                            MIRIZOAudioEngine.PlayMusic(null);
                            checkpointPhase++;
                            checkpointTimer = 0;
                        }
                    }
                    #endregion
                }
            }
            #endregion
            #region First awe-inspiring pause
            else if (checkpointPhase == 3)
            {
                // Phase 3 reasserts Height at 1 and waits 1500 ms.
                Height = 1;
                checkpointTimer += elapsedTimeMilliseconds;
                if (checkpointTimer >= 1500)
                {
                    checkpointTimer = 0;
                    checkpointPhase++;
                }
            }
            #endregion
            #region Everything after this
            else
            {
                // From phase 4 on, any real player above Y = 8 tiles is snapped back down to it.
                int minY = 8 * Game1.TileSize;

                if (Game1.Player.Center.Y < minY)
                { Game1.Player.Teleport(new Vector2(Game1.Player.Center.X, minY)); }
                if (Game1.IsCoop && Game1.PlayerTwo.Center.Y < minY)
                { Game1.PlayerTwo.Teleport(new Vector2(Game1.PlayerTwo.Center.X, minY)); }

                if (checkpointPhase == 4)
                {
                    #region Player teleportation into escape pod
                    // Phase 4 moves the core 5% (times TimeSpeed) of its remaining distance to
                    // (24, 25) tiles each frame. It slows as it nears the target, so the tolerance
                    // below ends the phase.
                    whaleCore.Teleport(Vector2.Lerp(whaleCore.Center, new Vector2(WHALE_CORE_X, WHALE_CORE_MIN_Y), 0.05f * MIRIZOTimeEngine.TimeSpeed));

                    if (Math.Abs(whaleCore.Center.Y - WHALE_CORE_MIN_Y) < 16 * 16 * MIRIZOTimeEngine.TimeSpeed)
                    {
                        Game1.Player.Teleport(cine_playerOne.Center);
                        if (Game1.IsCoop)
                        { Game1.PlayerTwo.Teleport(cine_playerTwo.Center); }
                        whaleCore.RestrictPlayers();

                        checkpointPhase++; checkpointTimer = 0;
                    }

                    // Players going into pod
                    cine_playerOne.GenericAnimate(elapsedTimeMilliseconds, 0, 6, 8, 20);
                    cine_playerOne.Teleport(whaleCore.Center + new Vector2(0, -232));
                    #endregion
                }
                else if (checkpointPhase == 5)
                {
                    #region Second pause
                    // Phases 5 and 6 keep easing the core toward the same target, so it goes on
                    // settling while the scene plays.
                    whaleCore.Teleport(Vector2.Lerp(whaleCore.Center, new Vector2(WHALE_CORE_X, WHALE_CORE_MIN_Y), 0.05f * MIRIZOTimeEngine.TimeSpeed));

                    checkpointTimer += elapsedTimeMilliseconds;
                    // After 1250 ms, the medium warship's particles are switched on ahead of its
                    // fall in phase 6.
                    if (checkpointTimer >= 1250)
                    {
                        be_warshipMedium.DrawParticles = true;
                        checkpointTimer = 0;
                        checkpointPhase++;
                    }
                    #endregion
                }
                else if (checkpointPhase == 6)
                {
                    #region Ship crashes
                    whaleCore.Teleport(Vector2.Lerp(whaleCore.Center, new Vector2(WHALE_CORE_X, WHALE_CORE_MIN_Y), 0.05f * MIRIZOTimeEngine.TimeSpeed));

                    // A 35 ms delay comes before the crash sound. The PlaySound and
                    // PlayMusic(null) calls sit inside the timer check, so they run only on the
                    // frame where the timer crosses 35, and the timer stops counting after that.
                    float stallPreCrash = 35f;
                    if (checkpointTimer < stallPreCrash)
                    {
                        checkpointTimer += elapsedTimeMilliseconds;
                        if (checkpointTimer >= stallPreCrash)
                        { 
                            MIRIZOAudioEngine.PlaySound("Warship Crashing down falling to earth");
                            MIRIZOAudioEngine.PlayMusic(null);
                        }
                    }

                    // The ship moves 24 down and 7 right per frame (times TimeSpeed) until it
                    // reaches MED_MAX_Y (32 tiles). Reaching it ends the phase in the same branch.
                    if (be_warshipMedium.CenterActual.Y < BE_WARSHIP_MED_MAX_Y)
                    {
                        be_warshipMedium.CenterActual += new Vector2(7, 24) * MIRIZOTimeEngine.TimeSpeed;
                        // Shake grows as the ship nears the bottom. |MAX - Y| / (MAX - MIN) is 1
                        // at the start, giving 0, and 0 at the end, giving 32. Halfway, at Y = -1
                        // tile, it gives 16.
                        Game1.Camera.Shake(MathHelper.Lerp(32, 0, Math.Abs(BE_WARSHIP_MED_MAX_Y - be_warshipMedium.CenterActual.Y) / (BE_WARSHIP_MED_MAX_Y - BE_WARSHIP_MED_MIN_Y)), 0.95f);

                        if (be_warshipMedium.CenterActual.Y >= BE_WARSHIP_MED_MAX_Y)
                        { checkpointPhase++; checkpointTimer = 0; }
                    }
                    #endregion
                }
                else if (checkpointPhase == 7)
                {
                    #region Ship explosion and its aftermath
                    // Phase 7 waits 1000 ms after the crash, then fires the whole explosion in one
                    // frame and moves on.
                    checkpointTimer += elapsedTimeMilliseconds;
                    if (checkpointTimer >= 1000)
                    {
                        // Boom!
                        GameState_Playing.GetInstance().BossKO();
                        Game1.Camera.Shake(256, 0.985f);
                        MIRIZOAudioEngine.PlaySound("Warship EXPLODE STEREO", null, 1f, -99, true);
                        // The three metal bursts are placed relative to the camera. Two sit 1024
                        // left and 1024 right of center, 256 above the view's bottom edge, and one
                        // sits at center, 384 above it.
                        MIRIZOParticleEngine.GetInstance().Make_MetalBurst(
                            new Vector2(Game1.Camera.Center.X - 1024, Game1.Camera.ViewArea.Bottom - 256),
                            20, 0, -15, 70, 16, 44, 0, 200, 1500, 2250, true, 32, 384);
                        MIRIZOParticleEngine.GetInstance().Make_MetalBurst(
                            new Vector2(Game1.Camera.Center.X, Game1.Camera.ViewArea.Bottom - 384),
                            40, 0, -70, 70, 16, 44, 0, 200, 1500, 2250, true, 32, 384);
                        MIRIZOParticleEngine.GetInstance().Make_MetalBurst(
                            new Vector2(Game1.Camera.Center.X + 1024, Game1.Camera.ViewArea.Bottom - 256),
                            20, 0, -70, 15, 16, 44, 0, 200, 1500, 2250, true, 32, 384);
                        #region Slow explosions omg!
                        Vector2 pos = Vector2.Zero;
                        int explosionMinY = 0500;
                        int maxY = 2000;

                        // Places 48 small explosions at random X across the view, kept 128 in from
                        // each side. Y is random from 500 up to but not including 2000, since
                        // Random.Next excludes its upper bound.
                        for (int i = 0; i < 48; i++)
                        {
                            pos.X = Game1.RandomNumber.Next(Game1.Camera.ViewArea.Left + 128, Game1.Camera.ViewArea.Right - 128);
                            pos.Y = Game1.RandomNumber.Next(explosionMinY, maxY);
                            // The last argument falls linearly with Y, using t = (Y - 500) / 1500.
                            // Y = 500 gives 525, Y = 1250 gives 325, and Y near 2000 gives about
                            // 125.
                            MIRIZOParticleEngine.GetInstance().Make_SmallExplosion(pos, Vector2.Zero, true, 25 + (int)MathHelper.Lerp(500, 100, (pos.Y - explosionMinY) / ((maxY - explosionMinY))));
                        }
                        #endregion
                        checkpointPhase++;
                        checkpointTimer = 0;
                    }
                    #endregion
                }
                else if (checkpointPhase == 8)
                {
                    #region Give victory Screen time to show
                    // Phase 8 waits 2500 ms before setting the level-clear mini state. Phase 9
                    // then waits another 500 ms before the escape begins.
                    checkpointTimer += elapsedTimeMilliseconds;
                    if (checkpointTimer >= 2500)
                    {
                        GameState_Playing.GetInstance().SetMiniState(MiniGameState_LevelClear.GetInstance(4, false));
                        checkpointPhase++;
                        checkpointTimer = 0;
                    }
                    #endregion
                }
                else if (checkpointPhase == 9)
                {
                    #region Give victory screen time to go away
                    checkpointTimer += elapsedTimeMilliseconds;
                    if (checkpointTimer >= 500)
                    {
                        checkpointPhase++;
                        checkpointTimer = 0;
                    }
                    #endregion
                }
                else if (checkpointPhase == 10)
                {
                    #region Escape sequence commence!
                    // Phase 10 ramps over 500 ms. At 250 ms the shake strength is 12 and the
                    // core's target velocity is half of (30, 2).
                    checkpointTimer += elapsedTimeMilliseconds;
                    float stallShaky = 500;

                    Game1.Camera.Shake((checkpointTimer / stallShaky) * 24, 0.95f);
                    // The core's velocity closes 15% (times TimeSpeed) of the gap to the ramped
                    // target each frame, so its actual speed lags behind the ramp.
                    whaleCore.Velocity = Vector2.Lerp(whaleCore.Velocity,
                        new Vector2(30, 2) * (checkpointTimer / stallShaky), 0.15f * MIRIZOTimeEngine.TimeSpeed);

                    if (checkpointTimer >= stallShaky)
                    {
                        checkpointPhase++;
                        checkpointTimer = 0;
                    }
                    #endregion
                }
                else
                {
                    #region Move along by yourself!
                    // From phase 11 on, the core keeps easing toward (30, 2), moving right and
                    // slightly down.
                    whaleCore.Velocity = Vector2.Lerp(whaleCore.Velocity, new Vector2(30, 2), 0.15f * MIRIZOTimeEngine.TimeSpeed);

                    // The exit runs only once whaleCore.MinX is more than 1024 past the view's
                    // right edge. Arcade mode enters the next level directly; otherwise the
                    // intermission state is shown with an instant transition.
                    if (whaleCore.MinX > Game1.Camera.ViewArea.Right + 1024)
                    { 
                        if (GameState_Playing.IsArcadeMode)
                        {
                            MIRIZOStatsEngine.Alert_ArcadeMode_BeginLevel();
                            GameState_Playing.GetInstance().EnterLevel<Level_6_arena_1>(); 
                        }
                        else
                        {
                            MIRIZOGameStateEngine.ChangeGameState(GameState_Intermission.GetInstance(4), Transition_Instant.GetInstance());
                        }
                    }
                    #endregion
                }
            }
            #endregion

            // Runs after the phase logic has set this frame's positions and velocities.
            base.Update(elapsedTimeMilliseconds);
        }

        public override void DrawBG(SpriteBatch spriteBatch)
        {
            base.DrawBG(spriteBatch);
            // The medium warship, which is also in Backgrounds, is drawn here explicitly after
            // base.DrawBG returns.
            be_warshipMedium.Draw(spriteBatch);
        }

        public override void DrawFG(SpriteBatch spriteBatch)
        {
            // The overlay is skipped once it has fully faded. It is drawn before base.DrawFG, so
            // the foreground drawing is issued after it.
            if (outroWhiteAlpha > 0)
            {
                // The overlay covers the camera's ViewArea. Its alpha is truncated to int for the
                // Color constructor, so fractional fade values round down.
                spriteBatch.Draw(Game1.Empty, Game1.Camera.ViewArea, new Color(255, 255, 255, (int)outroWhiteAlpha));
            }
            base.DrawFG(spriteBatch);
        }
    }
}
