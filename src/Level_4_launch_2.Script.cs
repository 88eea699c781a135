using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    /// <summary>
    /// Chapter 4, stage 2: the run along the warship's launch rail while the screen scrolls on by
    /// itself (L43). Two weak-point gates close across the rail on the way and must be shot open
    /// before they reach the players; then Level_4_launch_3.
    /// </summary>
    public partial class Level_4_launch_2 : Level
    {
        #region Layout constants

        /// <summary>
        /// The rail runs between the floor at FLOOR_Y and the ceiling above CEILING_Y.
        /// </summary>
        const int FLOOR_Y = 22;
        const int CEILING_Y = 3;
        const int GRID_ROWS = 28;
        const int GRID_COLUMNS = 180;

        float CAMERA_Y { get { return (FLOOR_Y + CEILING_Y) / 2f * Game1.TileSize; } }
        float CAMERA_START_X { get { return 20 * Game1.TileSize; } }
        /// <summary>
        /// The scrolling stops here; the stage ends when the players walk past EXIT_X.
        /// </summary>
        float CAMERA_END_X { get { return (GRID_COLUMNS - 20) * Game1.TileSize; } }
        float EXIT_X { get { return (GRID_COLUMNS - 6) * Game1.TileSize; } }

        /// <summary>
        /// The gates stand at these columns and fill the rail from floor to ceiling.
        /// </summary>
        const int GATE_L_X = 70;
        const int GATE_R_X = 125;

        #endregion

        /// <summary>
        /// The camera's X: it only ever moves right, at MIN_AUTOSCROLL_SPEED or faster when the
        /// players run ahead.
        /// </summary>
        float autoScrollX;
        BackgroundEntity spaceBG;

        public Level_4_launch_2()
            : base()
        {
            this.musicTrack = "bgm_level4";
            this.levelZoom = 0.5f;
            this.startVector = new Vector2(10, FLOOR_Y - 2) * Game1.TileSize;
            this.tileSet = Game1.Instance.Content.Load<Texture2D>("Sprites/Tilesets/4_launch");
            this.entityTexture = Game1.Instance.Content.Load<Texture2D>("Sprites/Levels/4_launch_entities");
            this.soundType = LevelSoundType.Metal;
            this.levelInfo = LevelIdentifier.L43;

            #region Collision
            this.grid_Collision = new int[GRID_ROWS, GRID_COLUMNS];
            fillCollision(0, FLOOR_Y, GRID_COLUMNS - 1, GRID_ROWS - 1);
            fillCollision(0, 0, GRID_COLUMNS - 1, CEILING_Y - 1);
            #endregion

            #region Background entity setup
            spaceBG = new BackgroundEntity("Sprites/Backgrounds/4_launch/4_launch_spaceBG", Vector2.Zero, 1f, 4f, BGTileSettings.None, Vector2.Zero);
            this.Backgrounds.Add(spaceBG);
            beDebrisBG = new BackgroundEntity("Sprites/Backgrounds/4_launch/4_launch_debrisSmallBG", Vector2.Zero, 0.9f, 4f, BGTileSettings.Both, new Vector2(-16, 8));
            this.Backgrounds.Add(beDebrisBG);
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

        public override void Initialize()
        {
            autoScrollX = CAMERA_START_X;
            this.cameraOffset = Vector2.Zero;

            #region Screen edges
            bvLeft = MIRIZOEntityEngine.MakeGenericEntity<BlockingVolume>(new Vector2(-9999), Vector2.Zero);
            bvLeft.Width = Game1.TileSize;
            bvLeft.Height = GRID_ROWS * Game1.TileSize;
            bvRight = MIRIZOEntityEngine.MakeGenericEntity<BlockingVolume>(new Vector2(-9999), Vector2.Zero);
            bvRight.Width = Game1.TileSize;
            bvRight.Height = GRID_ROWS * Game1.TileSize;
            #endregion

            #region Gates
            weakPointGateL = MIRIZOEntityEngine.MakeGenericEntity<E_WeakPointGate>(new Vector2(GATE_L_X * Game1.TileSize, CAMERA_Y), Vector2.Zero);
            weakPointGateL.SetParameters(FLOOR_Y - CEILING_Y, -4);
            weakPointGateR = MIRIZOEntityEngine.MakeGenericEntity<E_WeakPointGate>(new Vector2(GATE_R_X * Game1.TileSize, CAMERA_Y), Vector2.Zero);
            weakPointGateR.SetParameters(FLOOR_Y - CEILING_Y, 4);
            weakPointGateR.GateColour = ReflectType.Purple;
            #endregion

            #region Soldiers on the rail
            // Turret soldiers hold the rail and fire back along it; riflemen fill the gaps.
            int[] turretColumns = new int[] { 44, 100, 150 };
            for (int i = 0; i < turretColumns.Length; i++)
            {
                E_LaunchTurretInvader turret = MIRIZOEntityEngine.MakeGenericEntity<E_LaunchTurretInvader>(new Vector2(turretColumns[i], FLOOR_Y - 2) * Game1.TileSize, Vector2.Zero);
                turret.InvaderColour = (i % 2 == 0) ? ReflectType.Yellow : ReflectType.Purple;
                turret.SetAimRotation(-75);
                turret.RefreshHealth();
            }
            int[] invaderColumns = new int[] { 30, 58, 88, 112, 140, 160 };
            for (int i = 0; i < invaderColumns.Length; i++)
            {
                MIRIZOEntityEngine.Make_Invader(new Vector2(invaderColumns[i], FLOOR_Y - 2) * Game1.TileSize, Vector2.Zero,
                    (i % 2 == 0) ? ReflectType.Purple : ReflectType.Yellow, InvaderHeadType.Default, InvaderBackpackType.None,
                    (i % 3 == 2) ? InvaderWeaponType.Grenade : InvaderWeaponType.Rifle, -1, -1, -999, -999);
            }
            #endregion

            base.Initialize();

            Game1.Camera.Snap(new Vector2(autoScrollX, CAMERA_Y));
        }

        /// <summary>
        /// Half the width of what the screen shows, without the camera's padding.
        /// </summary>
        float visibleHalfWidth
        {
            get { return Game1.Camera.ViewArea.Width / 2f - Game1.Camera.Padding_Horizontal; }
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            levelInfo = LevelIdentifier.L43;

            #region Autoscroll
            if (checkpointPhase >= 1)
            {
                // Players running ahead of the middle pull the view along faster.
                float leadX = Game1.CameraTarget.X + 4 * Game1.TileSize;
                autoScrollX = Math.Max(autoScrollX + MIN_AUTOSCROLL_SPEED * MIRIZOTimeEngine.TimeSpeed, MathHelper.Lerp(autoScrollX, leadX, 0.1f * MIRIZOTimeEngine.TimeSpeed));
                autoScrollX = MathHelper.Clamp(autoScrollX, CAMERA_START_X, CAMERA_END_X);
            }
            Game1.Camera.OverridePosition(new Vector2(autoScrollX, CAMERA_Y), 4201 /* Uniqueness */, 1f, 1f);

            // The edges of the screen are walls.
            bvLeft.Teleport(new Vector2(autoScrollX - visibleHalfWidth - bvLeft.Width / 2, CAMERA_Y));
            if (checkpointPhase <= 1)
                bvRight.Teleport(new Vector2(autoScrollX + visibleHalfWidth + bvRight.Width / 2, CAMERA_Y));
            #endregion

            if (checkpointPhase == 0)
            {
                // The scrolling starts once the stage has faded in.
                checkpointTimer += elapsedTimeMilliseconds;
                if (checkpointTimer > 1000f && !MIRIZOGameStateEngine.InTransition)
                {
                    checkpointPhase++;
                    checkpointTimer = 0;
                }
            }
            else if (checkpointPhase == 1)
            {
                // At the end of the rail the view stops, and the players walk on out of it.
                if (autoScrollX >= CAMERA_END_X)
                {
                    bvRight.Teleport(new Vector2(-9999));
                    bvRight.KillMe();
                    checkpointPhase++;
                    checkpointTimer = 0;
                }
            }
            else if (checkpointPhase == 2)
            {
                MIRIZOStyleEngine.Persist();
                if (Game1.Player.Center.X >= EXIT_X && (!Game1.IsCoop || Game1.PlayerTwo.Center.X >= EXIT_X))
                {
                    GameState_Playing.GetInstance().EnterLevel<Level_4_launch_3>();
                    checkpointPhase++;
                    checkpointTimer = 0;
                }
            }
            else
            {
                MIRIZOStyleEngine.Persist();
            }

            base.Update(elapsedTimeMilliseconds);
        }
    }
}
