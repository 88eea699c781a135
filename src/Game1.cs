/*
 * Hosts the game loop and the state the rest of the game reads through static members. The
 * constructor stores the command-line arguments and the static instance. Initialize creates the
 * engine singletons and picks a holiday state, then the framework calls LoadContent, which loads
 * fonts and save data, applies arguments and display settings, preloads textures and may start a
 * replay. Each frame, Update first reads mouse and keyboard into static fields, then advances the
 * engines, and Draw hands rendering to the game-state engine. The player, camera and tile-size
 * getters forward to GameState_Playing, and the display toggles keep the device, ResolutionHelper
 * and save data in agreement.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System;

namespace Bleed_II
{
    // Main bones that holds the game together
    public class Game1 : Microsoft.Xna.Framework.Game
    {

        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;

        /// <summary>
        /// Kept from the constructor so LoadContent can scan it twice: once for settings before the
        /// display is set up, and once for replay playback after all assets are loaded.
        /// </summary>
        string[] args;

        #region "Constants"

        /// <summary>
        /// A constant exposed as a property, so each read returns 1.
        /// </summary>
        public static int VERSION_NUMBER { get { return 1; } }

        /// <summary>
        /// Starts true, so the "replays" argument in LoadContent leaves it unchanged.
        /// </summary>
        static bool replayFeatureEnabled = true;
        /// <summary>
        /// Checks the console flag first, so a console build reports replays as disabled whatever
        /// replayFeatureEnabled holds. IsConsoleVersion is constant false here, so the result is
        /// replayFeatureEnabled.
        /// </summary>
        public static bool REPLAY_FEATURE_ENABLED { get {
                if (IsConsoleVersion) return false;
                return replayFeatureEnabled;
            } }
        public static bool IsConsoleVersion { get { return false; } }

        /// <summary>
        /// Set once at startup in Initialize and possibly reset by the "nofun" argument. None means
        /// no holiday content.
        /// </summary>
        public enum HolidayState
        {
            None,
            XMas,
            Halloween,
            Birthday
        }

        #endregion

        #region "Fields"

        /// <summary>
        /// Read through CurrentHolidayState. It is not recomputed while the game runs, so passing
        /// midnight does not change it.
        /// </summary>
        HolidayState currentHolidayState;

        
        /// <summary>
        /// If the game is not active, the mouse pointer should
        /// be somewhere else.
        /// </summary>
        static Vector2 cursorPosition = Vector2.Zero;
        /// <summary>
        /// A single shared generator for any caller that reads Game1.RandomNumber.
        /// </summary>
        public static GALVEVIARandom RandomNumber = new GALVEVIARandom();

        /// <summary>
        /// Assigned in the constructor, so Instance is null until a Game1 has been constructed.
        /// </summary>
        private static Game1 instance;

        // When updating these fields,
        // don't forget to update the associated GETTERS!

        #endregion

        #region "Getters / Helpers" // Grouping this makes it cleaner in the "Heirarchy"

        public HolidayState CurrentHolidayState { get { return currentHolidayState; } }

        /// <summary>
        /// Created in LoadContent, so this is null before the framework has called LoadContent.
        /// </summary>
        public SpriteBatch SpriteBatch { get { return spriteBatch; } }
        /// <summary>
        /// The fixed virtual resolution. LoadContent passes it to ResolutionHelper, and the cursor
        /// is clamped to it. Each read builds a new Vector2.
        /// </summary>
        public static Vector2 RESOLUTION { get { return new Vector2(1280, 720); } }
        public static int TileSize { get { return GameState_Playing.TILE_SIZE; } }
        public static Cameras.Camera2D Camera { get { return GameState_Playing.Camera; } }
        public static Player Player { get { return GameState_Playing.PlayerOne; } }

        /// <summary>
        /// Co-op is inferred only from GameState_Playing.PlayerTwo being non-null. No separate flag
        /// is kept.
        /// </summary>
        public static bool IsCoop { get { return (GameState_Playing.PlayerTwo != null); } }

        /// <summary>
        /// In single player this returns player one, not null, so callers can use PlayerTwo without
        /// a null check.
        /// </summary>
        public static Player PlayerTwo { get { if (IsCoop) return GameState_Playing.PlayerTwo; else return Player; } }

        public static int PlayerCount { get { if (IsCoop) return 2; else return 1; } }

        /// <summary>
        /// True if either active player is a Player_Rival. IsValentineInUse below follows the same
        /// pattern for Player_Valentine.
        /// </summary>
        public static bool IsRivalInUse { get { if ((Player is Player_Rival) || (IsCoop && PlayerTwo is Player_Rival)) return true; else return false; } }
        public static bool IsValentineInUse { get { if ((Player is Player_Valentine) || (IsCoop && PlayerTwo is Player_Valentine)) return true; else return false; } }

        /// <summary>
        /// In solo play this is player one's centre. In co-op it shifts from player one toward
        /// player two, by a fifth of the gap and at most a tenth of the camera view width.
        /// </summary>
        public static Vector2 CameraTarget
        {
            get
            {
                if (!IsCoop) return Player.Center;

                // Lerp with 0.2 gives 20% of the vector from player one to player two. For
                // example, with P1 at (0,0) and P2 at (1000,0), diff is (200,0).
                Vector2 diff = Vector2.Lerp(Player.Center, PlayerTwo.Center, 0.2f) - Player.Center;

                float maxLength = Camera.ViewArea.Width * 0.1f;

                // Caps the offset length. Continuing the example with a view width of 1280, the
                // maximum is 128, so (200,0) becomes (128,0) and the target is (128,0).
                if (diff.Length() > maxLength) diff = diff.SafeNormalize() * maxLength;

                return Player.Center + diff;
            }
        }

        public static Game1 Instance { get { return instance; } }

        /// <summary>
        /// Runs before Initialize. It sets the static instance so the static getters and
        /// preloadAssets can reach this object.
        /// </summary>
        public Game1(string[] args)
        {
            MIRIZOSteamHelper.GetInstance();

            // Fixed time step by default. The "vartimestep" argument in LoadContent switches it
            // off.
            IsFixedTimeStep = true;
            
            // The GraphicsDeviceManager has to be created in the constructor so the device exists
            // by the time LoadContent runs.
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
            this.args = args;

            instance = this;

            // Relative mouse mode makes Mouse.GetStateEXT report motion deltas, which processInput
            // depends on to move its own virtual cursor.
            Mouse.IsRelativeMouseModeEXT = true;
        }

        #endregion

        #region "Init"

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            // Creates the engine singletons before base.Initialize, which in turn triggers
            // LoadContent, so they exist before content loading and the first Update.
            MIRIZORumbleEngine.GetInstance();
            MIRIZOAudioEngine.GetInstance();
            currentHolidayState = HolidayState.None;

            // Uses the local date once at startup. Only the listed month and day combinations set
            // a holiday, and every other day stays None.
            if (DateTime.Today.Month == 12)
            {
                if (DateTime.Today.Day == 24 || DateTime.Today.Day == 25)
                {
                    currentHolidayState = HolidayState.XMas;
                }
            } else if (DateTime.Today.Month == 10)
            {
                if (DateTime.Today.Day == 31)
                {
                    currentHolidayState = HolidayState.Halloween;
                }
            } else if ( DateTime.Today.Month == 2)
            {
                if (DateTime.Today.Day == 8)
                {
                    // Birthday additionally requires the year to be past the threshold, so on that
                    // day in earlier years the state stays None.
                    if (DateTime.Today.Year > 2017) currentHolidayState = HolidayState.Birthday;
                }
            }



            GALVEVIAMessageRecorder.GetInstance();

            // Called last, because base.Initialize leads to LoadContent, which can override
            // currentHolidayState through the "nofun" argument.
            base.Initialize();
        }




        /// <summary>
        /// Lives in virtual-resolution space, 0..1280 by 0..720 with the origin at the top-left, as
        /// clamped by processInput.
        /// </summary>
        public static Vector2 CursorPosition_ScreenSpace { get { return cursorPosition; } }

        /// <summary>
        /// Also called by processInput each frame the window is inactive, so the cursor returns to
        /// the top-left corner when focus is lost.
        /// </summary>
        public static void ResetCursorPosition()
        {
            cursorPosition = Vector2.Zero;
        }

        /// <summary>
        /// Maps the virtual cursor into world coordinates using the playing state's camera, so
        /// GameState_Playing.Camera must be set before this is read.
        /// </summary>
        public static Vector2 CursorPosition_WorldSpace
        {
            get
            {
                // Makes the offset relative to the screen centre (640,360), because the camera's
                // Center is the world point shown at the screen centre.
                Vector2 diff = cursorPosition - new Vector2(RESOLUTION.X / 2, RESOLUTION.Y / 2);
                // Undoes the camera rotation by rotating the screen offset by the negative camera
                // angle.
                diff = Vector2.Transform(diff, Matrix.CreateRotationZ(-(GameState_Playing.Camera.Rotation)));
                // Divides by zoom, clamped to 0.1..2. For example, the cursor at (740,360) with
                // rotation 0 and zoom 2 gives an offset of (100,0)/2 = (50,0) from the camera
                // centre. A zoom of 4 is treated as 2.
                Vector2 worldSpaceCoord = (GameState_Playing.Camera.Center + (diff / MathHelper.Clamp(GameState_Playing.Camera.Zoom, 0.1f, 2)));

                return worldSpaceCoord;
            }
        }


        /// <summary>
        /// Loads every listed texture once so the ContentManager caches it. Later Load calls with
        /// the same asset name then return the cached texture instead of reading it mid-game. Loads
        /// go through Instance, so they share this game's Content.
        /// </summary>
        void preloadAssets()
        {

            Instance.Content.Load<Texture2D>("Sprites/Player/spriteSheet_wryn");
            Instance.Content.Load<Texture2D>("Sprites/Player/spriteSheet_twyn");

            Instance.Content.Load<Texture2D>("Sprites/Player/spriteSheet_rival");
            Instance.Content.Load<Texture2D>("Sprites/Player/spriteSheet_clawedGirl");
            Instance.Content.Load<Texture2D>("Sprites/Player/spriteSheet_white");
            Instance.Content.Load<Texture2D>("Sprites/Player/spriteSheet_valentine");
            Instance.Content.Load<Texture2D>("Sprites/Player/spriteSheet_plucky");


            Instance.Content.Load<Texture2D>("Sprites/Tilesets/0_tutorial_red");
            Instance.Content.Load<Texture2D>("Sprites/Tilesets/0_tutorial");
            Instance.Content.Load<Texture2D>("Sprites/Tilesets/0_tutorial_green");
            Instance.Content.Load<Texture2D>("Sprites/Tilesets/0_lava");
            Instance.Content.Load<Texture2D>("Sprites/Tilesets/0_security");

            Instance.Content.Load<Texture2D>("Sprites/Backgrounds/0_tutorial/0_tutorial_gradient");
            Instance.Content.Load<Texture2D>("Sprites/Backgrounds/0_tutorial/0_tutorial_allWhite");
            Instance.Content.Load<Texture2D>("Sprites/Backgrounds/0_tutorial/0_tutorial_codeBlocksBG");
            Instance.Content.Load<Texture2D>("Sprites/Backgrounds/0_tutorial/0_tutorial_codeBlocksMG");

            // Level 1 - City
            Instance.Content.Load<Texture2D>("Sprites/Levels/1_city_entities");
            Instance.Content.Load<Texture2D>("Sprites/Bosses/1_blastJumper");
            Instance.Content.Load<Texture2D>("Sprites/Bosses/1_mirrorCore");

            Instance.Content.Load<Texture2D>("Sprites/Tilesets/1_city_int");
            Instance.Content.Load<Texture2D>("Sprites/Tilesets/1_city_ext");

            Instance.Content.Load<Texture2D>("Sprites/Backgrounds/1_city/1_city_sunriseBG");
            Instance.Content.Load<Texture2D>("Sprites/Backgrounds/1_city/1_city_cloudsBG");
            Instance.Content.Load<Texture2D>("Sprites/Backgrounds/1_city/1_city_buildingsFarBG");
            Instance.Content.Load<Texture2D>("Sprites/Backgrounds/1_city/1_city_buildingsMidBG");
            Instance.Content.Load<Texture2D>("Sprites/Backgrounds/1_city/1_city_wrynApartmentBG");
            Instance.Content.Load<Texture2D>("Sprites/Backgrounds/1_city/1_city_wrynApartmentFG");

            Instance.Content.Load<Texture2D>("Sprites/Backgrounds/1_city/warship/1_city_warshipPodsMG");
            Instance.Content.Load<Texture2D>("Sprites/Backgrounds/1_city/warship/1_city_warshipPodsBG");

            Instance.Content.Load<Texture2D>("Sprites/Backgrounds/1_city/blastJumper/1_city_blastJumper_buildings");
            Instance.Content.Load<Texture2D>("Sprites/Backgrounds/1_city/blastJumper/1_city_blastJumper_street");
            Instance.Content.Load<Texture2D>("Sprites/Backgrounds/1_city/blastJumper/1_city_blastJumper_tunnelBG");
            Instance.Content.Load<Texture2D>("Sprites/Backgrounds/1_city/blastJumper/1_city_blastJumper_car");
            Instance.Content.Load<Texture2D>("Sprites/Backgrounds/1_city/blastJumper/1_city_blastJumper_van");
            Instance.Content.Load<Texture2D>("Sprites/Backgrounds/1_city/blastJumper/1_city_blastJumper_tunnelFG");
            Instance.Content.Load<Texture2D>("Sprites/Backgrounds/1_city/blastJumper/1_city_blastJumper_skywalk");

            Instance.Content.Load<Texture2D>("Sprites/Backgrounds/1_city/mirrorCore/1_city_mirrorCore_background");
            Instance.Content.Load<Texture2D>("Sprites/Backgrounds/1_city/mirrorCore/1_city_mirrorCore_vehiclesTEMP");
            Instance.Content.Load<Texture2D>("Sprites/Backgrounds/1_city/mirrorCore/1_city_mirrorCore_dividerMG");
            Instance.Content.Load<Texture2D>("Sprites/Backgrounds/1_city/mirrorCore/1_city_mirrorCore_ceiling");
            Instance.Content.Load<Texture2D>("Sprites/Backgrounds/1_city/mirrorCore/1_city_mirrorCore_street");

            // Level 2 - Highway
            Instance.Content.Load<Texture2D>("Sprites/Levels/2_highway_entities");
            Instance.Content.Load<Texture2D>("Sprites/Bosses/2_kittyChopper");
            Instance.Content.Load<Texture2D>("Sprites/Bosses/2_semiCore");
            Instance.Content.Load<Texture2D>("Sprites/Bosses/2_coop");

            Instance.Content.Load<Texture2D>("Sprites/Backgrounds/2_highway/city/2_city_sky");
            Instance.Content.Load<Texture2D>("Sprites/Backgrounds/2_highway/city/2_city_clouds");
            Instance.Content.Load<Texture2D>("Sprites/Backgrounds/2_highway/city/2_city_cityBG");
            Instance.Content.Load<Texture2D>("Sprites/Backgrounds/2_highway/city/2_city_cityMG");
            Instance.Content.Load<Texture2D>("Sprites/Backgrounds/2_highway/city/2_city_highwayBG");
            Instance.Content.Load<Texture2D>("Sprites/Backgrounds/2_highway/city/2_city_stripesMed");
            Instance.Content.Load<Texture2D>("Sprites/Backgrounds/2_highway/city/2_city_stripesBig");

            Instance.Content.Load<Texture2D>("Sprites/Backgrounds/2_highway/tunnel/2_tunnel_highwayBG");
            Instance.Content.Load<Texture2D>("Sprites/Backgrounds/2_highway/city/2_city_stripesMed");
            Instance.Content.Load<Texture2D>("Sprites/Backgrounds/2_highway/city/2_city_stripesBig");
            Instance.Content.Load<Texture2D>("Sprites/Backgrounds/2_highway/tunnel/2_tunnel_roof");
            Instance.Content.Load<Texture2D>("Sprites/Backgrounds/2_highway/tunnel/2_tunnel_transitionBlack");


            Instance.Content.Load<Texture2D>("Sprites/Backgrounds/2_highway/country/2_country_skyBG");
            Instance.Content.Load<Texture2D>("Sprites/Backgrounds/2_highway/country/2_country_treesBG");
            Instance.Content.Load<Texture2D>("Sprites/Backgrounds/2_highway/country/2_country_grassAndTreesBG");
            Instance.Content.Load<Texture2D>("Sprites/Backgrounds/2_highway/country/2_country_grassMG");
            Instance.Content.Load<Texture2D>("Sprites/Backgrounds/2_highway/country/2_country_lightRain");
            Instance.Content.Load<Texture2D>("Sprites/Backgrounds/2_highway/country/2_country_road");
            Instance.Content.Load<Texture2D>("Sprites/Backgrounds/2_highway/country/2_country_grassFG");

            // Level 3 - Airship
            Instance.Content.Load<Texture2D>("Sprites/Levels/3_airship_entities");
            Instance.Content.Load<Texture2D>("Sprites/Bosses/3_redSprite");
            Instance.Content.Load<Texture2D>("Sprites/Bosses/3_ninja");
            Instance.Content.Load<Texture2D>("Sprites/Bosses/3_rexRocket");
            
            Instance.Content.Load<Texture2D>("Sprites/Backgrounds/3_airship/below/3_below_background");
            Instance.Content.Load<Texture2D>("Sprites/Backgrounds/3_airship/below/3_below_treesBG");
            Instance.Content.Load<Texture2D>("Sprites/Backgrounds/3_airship/below/3_below_treesMG");
            Instance.Content.Load<Texture2D>("Sprites/Backgrounds/3_airship/below/3_below_treesFG");
            Instance.Content.Load<Texture2D>("Sprites/Backgrounds/3_airship/below/3_below_cloudsBG");
            Instance.Content.Load<Texture2D>("Sprites/Backgrounds/3_airship/below/3_below_cloudsMG");
            Instance.Content.Load<Texture2D>("Sprites/Backgrounds/3_airship/below/3_below_rain");
            Instance.Content.Load<Texture2D>("Sprites/Backgrounds/3_airship/below/3_below_rain");
            Instance.Content.Load<Texture2D>("Sprites/Backgrounds/3_airship/below/3_below_cloudsFG");

            Instance.Content.Load<Texture2D>("Sprites/Backgrounds/3_airship/inside/3_inside_darkFill");
            Instance.Content.Load<Texture2D>("Sprites/Backgrounds/3_airship/inside/3_inside_lightningFill");
            Instance.Content.Load<Texture2D>("Sprites/Backgrounds/3_airship/inside/3_inside_cloudsFG");
            Instance.Content.Load<Texture2D>("Sprites/Backgrounds/3_airship/inside/3_inside_cloudsFG");
            Instance.Content.Load<Texture2D>("Sprites/Backgrounds/3_airship/inside/3_inside_darkFill");
            Instance.Content.Load<Texture2D>("Sprites/Backgrounds/3_airship/inside/3_inside_brightCloudFill");

            Instance.Content.Load<Texture2D>("Sprites/Backgrounds/3_airship/above/3_above_background");
            Instance.Content.Load<Texture2D>("Sprites/Backgrounds/3_airship/above/3_above_cloudsBG");
            Instance.Content.Load<Texture2D>("Sprites/Backgrounds/3_airship/above/3_above_cloudsMG");
            Instance.Content.Load<Texture2D>("Sprites/Backgrounds/3_airship/above/3_above_randomClouds");
            Instance.Content.Load<Texture2D>("Sprites/Backgrounds/3_airship/above/3_above_cloudsFG");

            // Level 4 - Launch
            Instance.Content.Load<Texture2D>("Sprites/Levels/4_launch_entities");
            Instance.Content.Load<Texture2D>("Sprites/Bosses/4_chaffSpammer");
            Instance.Content.Load<Texture2D>("Sprites/Bosses/4_roboGuppy");
            Instance.Content.Load<Texture2D>("Sprites/Bosses/4_roboWorms");
            Instance.Content.Load<Texture2D>("Sprites/Bosses/4_roboWhite");
            Instance.Content.Load<Texture2D>("Sprites/Bosses/4_roboBunny");

            Instance.Content.Load<Texture2D>("Sprites/Tilesets/4_launch");
            Instance.Content.Load<Texture2D>("Sprites/Tilesets/4_launch_fire");

            Instance.Content.Load<Texture2D>("Sprites/Backgrounds/4_launch/4_launch_spaceBG");
            Instance.Content.Load<Texture2D>("Sprites/Backgrounds/4_launch/4_launch_spaceFireBG");
            Instance.Content.Load<Texture2D>("Sprites/Backgrounds/4_launch/4_launch_debrisSmallBG");
            Instance.Content.Load<Texture2D>("Sprites/Backgrounds/4_launch/4_launch_debrisSmallFireBG");
            Instance.Content.Load<Texture2D>("Sprites/Backgrounds/4_launch/4_launch_debrisLargeBG");
            Instance.Content.Load<Texture2D>("Sprites/Backgrounds/4_launch/4_launch_debrisLargeFireBG");
            

            // Level 5 - Space
            Instance.Content.Load<Texture2D>("Sprites/Levels/5_space_entities");
            Instance.Content.Load<Texture2D>("Sprites/Bosses/5_segmentSlider");
            Instance.Content.Load<Texture2D>("Sprites/Bosses/5_warshipCore");
            Instance.Content.Load<Texture2D>("Sprites/Bosses/5_battalion");

            Instance.Content.Load<Texture2D>("Sprites/Tilesets/5_space");
            Instance.Content.Load<Texture2D>("Sprites/Tilesets/5_space_effects");

            Instance.Content.Load<Texture2D>("Sprites/Backgrounds/5_space/tunnel/5_space_tunnelBG");
            Instance.Content.Load<Texture2D>("Sprites/Backgrounds/5_space/tunnel/5_space_tunnelPipes");
            Instance.Content.Load<Texture2D>("Sprites/Backgrounds/5_space/tunnel/5_space_tunnelCeilingFloor");

            Instance.Content.Load<Texture2D>("Sprites/Backgrounds/5_space/5_space_bg");
            Instance.Content.Load<Texture2D>("Sprites/Backgrounds/5_space/5_space_bg_fire");

            // Final Level
            Instance.Content.Load<Texture2D>("Sprites/Levels/6_arena_entities");
            Instance.Content.Load<Texture2D>("Sprites/Bosses/6_valentine");
            Instance.Content.Load<Texture2D>("Sprites/Backgrounds/6_arena/6_arena_bg_stage");
            Instance.Content.Load<Texture2D>("Sprites/Backgrounds/6_arena/6_arena_bg_photoFlashes");
            Instance.Content.Load<Texture2D>("Sprites/Backgrounds/6_arena/6_arena_fg_crowd");
            Instance.Content.Load<Texture2D>("Sprites/Backgrounds/6_arena/6_arena_bg_crowd");
            Instance.Content.Load<Texture2D>("Sprites/Backgrounds/6_arena/6_arena_bg_avSystem");

            Instance.Content.Load<Texture2D>("Sprites/Levels/7_final_entities");
            Instance.Content.Load<Texture2D>("Sprites/Bosses/7_mantisCore");
            Instance.Content.Load<Texture2D>("Sprites/Bosses/7_whaleCore");
            Instance.Content.Load<Texture2D>("Sprites/Bosses/7_spiderCore");
            Instance.Content.Load<Texture2D>("Sprites/Bosses/7_crawlingCore");
            Instance.Content.Load<Texture2D>("Sprites/Bosses/7_rival");

            Instance.Content.Load<Texture2D>("Sprites/Tilesets/7_final");
            Instance.Content.Load<Texture2D>("Sprites/Backgrounds/7_final/apartment/7_apartmentBG");
            Instance.Content.Load<Texture2D>("Sprites/Backgrounds/7_final/apartment/7_apartmentFG");
            Instance.Content.Load<Texture2D>("Sprites/Backgrounds/7_final/7_final_nightSkyBG");
            Instance.Content.Load<Texture2D>("Sprites/Backgrounds/7_final/7_final_buildingsFarBG");
            Instance.Content.Load<Texture2D>("Sprites/Backgrounds/7_final/7_final_buildingsMidBG");
            Instance.Content.Load<Texture2D>("Sprites/Backgrounds/7_final/fall/7_fall_buildingsBG");
            Instance.Content.Load<Texture2D>("Sprites/Backgrounds/7_final/fall/7_fall_buildingsFG");
            Instance.Content.Load<Texture2D>("Sprites/Backgrounds/7_final/underground/7_land_streetBG");
            Instance.Content.Load<Texture2D>("Sprites/Backgrounds/7_final/underground/7_underground_bg");
            Instance.Content.Load<Texture2D>("Sprites/Backgrounds/7_final/underground/7_land_transition");
            Instance.Content.Load<Texture2D>("Sprites/Backgrounds/7_final/underground/7_land_buildingOnly");
            Instance.Content.Load<Texture2D>("Sprites/Backgrounds/7_final/underground/7_land_streetOnlyFG");
            Instance.Content.Load<Texture2D>("Sprites/Backgrounds/7_final/underground/7_land_streetCoverFG");
            Instance.Content.Load<Texture2D>("Sprites/Backgrounds/7_final/underground/7_land_entrance");
            Instance.Content.Load<Texture2D>("Sprites/Backgrounds/7_final/underground/7_underground_fg");
            Instance.Content.Load<Texture2D>("Sprites/Backgrounds/7_final/arena/7_arena_bg");
            Instance.Content.Load<Texture2D>("Sprites/Backgrounds/7_final/arena/7_arena_buildingsBg");
            Instance.Content.Load<Texture2D>("Sprites/Backgrounds/7_final/arena/7_arena_buildingsBg_bright");
            Instance.Content.Load<Texture2D>("Sprites/Backgrounds/7_final/arena/7_arena_warship");
            Instance.Content.Load<Texture2D>("Sprites/Backgrounds/7_final/arena/7_arena_perspBuildings");
            Instance.Content.Load<Texture2D>("Sprites/Backgrounds/7_final/arena/7_arena_fg");
            Instance.Content.Load<Texture2D>("Sprites/Backgrounds/7_final/arena/7_arena_streetFG");
                        
        }

        /// <summary>
        /// Common Textures that the game uses
        /// </summary>
        public static Texture2D Empty;
        /// <summary>
        /// Loaded in LoadContent and null before it. They are shared by any code that draws debug
        /// or dialogue text.
        /// </summary>
        public static SpriteFont FontDebug, FontDialogue;

        /// <summary>
        /// Current and previous frame keyboard states, updated together by processInput so callers
        /// can compare the two frames.
        /// </summary>
        public static KeyboardState Kbs, Pkbs;
        /// <summary>
        /// Because relative mouse mode is on, X and Y in these states are motion deltas, not window
        /// positions.
        /// </summary>
        public static MouseState MouseState, PreviousMouseState;

        // Make call to load resources
        protected override void LoadContent()
        {
            // The SpriteBatch needs the graphics device, which exists only from LoadContent
            // onward.
            spriteBatch = new SpriteBatch(GraphicsDevice);
            Empty = Content.Load<Texture2D>("Common/empty");

            FontDebug = Content.Load<SpriteFont>("Fonts/font_debug");
            FontDialogue = Content.Load<SpriteFont>("Fonts/font_dialogue");

            MIRIZOResource.GetInstance();
            MIRIZOGameStateEngine.GetInstance();
            // ResolutionHelper is initialised with the graphics manager before either of its
            // SetVirtualResolution or SetResolution calls.
            ResolutionHelper.Init(ref graphics);

            ResolutionHelper.SetVirtualResolution((int)RESOLUTION.X, (int)RESOLUTION.Y);

            // Save data is loaded before the arguments are read, so "window" and "novsync"
            // override the saved values in CurrentData.
            MIRIZOSaveGameEngine.Load();

            if (args != null)
            {
                // Each argument is compared exactly and case-sensitively. Unknown arguments are
                // ignored, and several flags can be combined.
                foreach (string arg in args)
                {
                    if (arg == "window") MIRIZOSaveGameEngine.CurrentData.IsFullScreen = false;
                    if (arg == "novsync") MIRIZOSaveGameEngine.CurrentData.IsVSyncEnabled = false;
                    if (arg == "vartimestep") IsFixedTimeStep = false;

                    if (arg == "replays") replayFeatureEnabled = true;

                    // Overrides the holiday state chosen in Initialize, which has already run by
                    // this point.
                    if (arg == "nofun") currentHolidayState = HolidayState.None;


                }
            }

            // Full screen uses the monitor's current display mode. Windowed mode uses the saved
            // preferred size and enables user resizing.
            if (MIRIZOSaveGameEngine.CurrentData.IsFullScreen)
                ResolutionHelper.SetResolution(GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Width, GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Height,
                                               MIRIZOSaveGameEngine.CurrentData.IsFullScreen);
            else
            {
                ResolutionHelper.SetResolution(MIRIZOSaveGameEngine.CurrentData.Windowed_PreferredWidth, MIRIZOSaveGameEngine.CurrentData.Windowed_PreferredHeight,
                                               MIRIZOSaveGameEngine.CurrentData.IsFullScreen);

                Window.AllowUserResizing = true;
                // From now on, every user resize writes the new size into the save data through
                // Window_ClientSizeChanged.
                Window.ClientSizeChanged += new EventHandler<EventArgs>(Window_ClientSizeChanged);
            }


            // The full-screen and vsync settings are only staged on the manager until ApplyChanges
            // commits them together with the back-buffer size.
            graphics.IsFullScreen = MIRIZOSaveGameEngine.CurrentData.IsFullScreen;
            graphics.SynchronizeWithVerticalRetrace = MIRIZOSaveGameEngine.CurrentData.IsVSyncEnabled;


            graphics.ApplyChanges();

            // Runs after the display is applied. This blocks startup until every listed texture is
            // loaded.
            preloadAssets();

            

            MIRIZOAudioEngine.Reset();
                       

            // A second pass, so a replay starts only after display, assets and audio are ready.
            // Each "viewreplay" argument given calls PlayLastReplay once.
            if (args != null)
            {
                foreach (string arg in args)
                {
                    if (arg == "viewreplay")
                    {
                        MIRIZOReplayEngine.PlayLastReplay();
                    }
                }
            }
        }

        /// <summary>
        /// Records the new client size as the preferred windowed size and rescales ResolutionHelper
        /// with full screen off. It is only attached while windowed.
        /// </summary>
        private void Window_ClientSizeChanged(object sender, EventArgs e)
        {
            MIRIZOSaveGameEngine.CurrentData.Windowed_PreferredWidth = Window.ClientBounds.Width;
            MIRIZOSaveGameEngine.CurrentData.Windowed_PreferredHeight = Window.ClientBounds.Height;
            ResolutionHelper.SetResolution(MIRIZOSaveGameEngine.CurrentData.Windowed_PreferredWidth, MIRIZOSaveGameEngine.CurrentData.Windowed_PreferredHeight, false);
        }

        /// <summary>
        /// Flips full-screen mode and keeps the resize handler, ResolutionHelper and save data
        /// consistent with the new mode.
        /// </summary>
        public void ToggleFullScreen()
        {
            graphics.IsFullScreen = !graphics.IsFullScreen;

            if (graphics.IsFullScreen)
            {
                Window.AllowUserResizing = false;
                // Detaching works with a fresh delegate because delegates compare equal by target
                // and method. While detached, the mode change does not overwrite the saved
                // windowed size with display-mode dimensions.
                Window.ClientSizeChanged -= new EventHandler<EventArgs>(Window_ClientSizeChanged);

                graphics.PreferredBackBufferWidth = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Width;
                graphics.PreferredBackBufferHeight = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Height;
                ResolutionHelper.SetResolution(GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Width, GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Height, true);
            }   else
            {
                // On an 1080p display, the buffer width/height is 1920x1080, which can cause compression for scaling with a 1280x720 resolution.
                // Which is why I divide it here.

                graphics.PreferredBackBufferWidth = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Width / 2;
                // For example, a 1920x1080 display mode gives a 960x540 window. This halved size
                // is not written to Windowed_Preferred* here; only later resize events do that.
                graphics.PreferredBackBufferHeight = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Height / 2;
                // The third argument is false here, so the helper is told windowed, matching the
                // windowed path in LoadContent.
                ResolutionHelper.SetResolution(GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Width / 2, GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Height / 2, false);
            }

            // Commits the new mode and back-buffer size before the resize handler is attached
            // again below.
            graphics.ApplyChanges();

            if (!graphics.IsFullScreen) {
                Window.AllowUserResizing = true;
                // Reattached after ApplyChanges, so the handler records only the user's later
                // resizes.
                Window.ClientSizeChanged += new EventHandler<EventArgs>(Window_ClientSizeChanged);
            } 


            // Mirrors the final state into CurrentData, which LoadContent reads to pick the
            // startup mode.
            MIRIZOSaveGameEngine.CurrentData.IsFullScreen = graphics.IsFullScreen;
        }


        /// <summary>
        /// Flips vsync and applies it at once, then mirrors the new value into CurrentData for the
        /// next startup.
        /// </summary>
        public void ToggleVSync()
        {
            graphics.SynchronizeWithVerticalRetrace = !graphics.SynchronizeWithVerticalRetrace;
            graphics.ApplyChanges();

            MIRIZOSaveGameEngine.CurrentData.IsVSyncEnabled = graphics.SynchronizeWithVerticalRetrace;

        }

#endregion

        #region "Processes"

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent()
        {
            // Shuts the engines down in this order: audio first, then the replay engine reset,
            // then the helper shutdown last.
            MIRIZOAudioEngine.Unload();
            MIRIZOReplayEngine.Reset(true, false);
            MIRIZOSteamHelper.Shutdown();
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world, checking for collisions,
        /// gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            // Input is read first, so the game-state engine sees this frame's mouse, keyboard and
            // cursor values.
            processInput();

            MIRIZOAudioEngine.Update(gameTime);
            MIRIZORumbleEngine.Update(gameTime);

            MIRIZOSteamHelper.Update();

            // Game-state logic runs after audio, rumble and the helper have updated for this
            // frame.
            MIRIZOGameStateEngine.Update(gameTime);
            
            base.Update(gameTime);
        }

        
        /// <summary>
        /// Read from save data every frame, so a changed sensitivity takes effect on the next
        /// Update.
        /// </summary>
        float mouseSensitivity { get { return MIRIZOSaveGameEngine.CurrentData.MouseSensitivity; } }
        /// <summary>
        /// Updates the static input states and moves the virtual cursor by the mouse delta. While
        /// the window is inactive it only resets the cursor and leaves all input states untouched.
        /// </summary>
        void processInput()
        {
            if (!IsActive) { ResetCursorPosition(); return; }// Suspend the mouse if not active.

            // The previous state must be stored before the new read overwrites MouseState.
            // Otherwise the two states would always be identical.
            PreviousMouseState = MouseState;
            MouseState = Mouse.GetStateEXT();

            Pkbs = Kbs;
            Kbs = Keyboard.GetState();

            if (!IsActive) { ResetCursorPosition(); return; }// Suspend the mouse if not active.

            // Scales the raw delta. For example, a sensitivity of 1.5 and a delta of (4,-2) move
            // the cursor by (6,-3).
            Vector2 input = new Vector2(MouseState.X, MouseState.Y) * mouseSensitivity;

            cursorPosition += input;
            // Clamps each axis to the virtual resolution, 0..1280 and 0..720, so the cursor never
            // leaves the screen however large the accumulated motion.
            if (cursorPosition.X < 0) cursorPosition.X = 0;
            if (cursorPosition.X > RESOLUTION.X) cursorPosition.X = RESOLUTION.X;

            if (cursorPosition.Y < 0) cursorPosition.Y = 0;
            if (cursorPosition.Y > RESOLUTION.Y) cursorPosition.Y = RESOLUTION.Y;
        }
        #endregion

        #region "Render"
        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            // All drawing is handed to the game-state engine with the shared SpriteBatch.
            MIRIZOGameStateEngine.Draw(spriteBatch);
            base.Draw(gameTime);
        }
        #endregion


        
    }


}
