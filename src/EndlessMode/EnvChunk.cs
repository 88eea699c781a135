/*
 * Models one piece of an endless-mode level. It holds background, collision and foreground tile
 * grids, finds the entry and exit markers in the collision grid, and maps chunk-local coordinates
 * to world space, reflecting them when the layout is mirrored. Derived chunks fill the grids in
 * InitializeGrids, for example through LoadLevel, and the constructor then scans for the markers.
 * Setting IsLayoutMirrored rebuilds all three grids reflected and rescans; setting IsRightToLeft
 * swaps start and end. The spawn helpers share random rolls from MIRIZOEndlessModeEngine, adjust
 * facing through ProcessFacingDirection and place entities through ProcessPosition. Each frame,
 * UpdateActive hands the camera to the first CameraZone the player overlaps.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bleed_II.EndlessMode
{
    /// <summary>
    /// Marked [Serializable], so the grids, flags, offset and camera zone list are part of the
    /// serialized field state. The nested CameraZone carries the same attribute because it is
    /// stored in that list.
    /// </summary>
    [Serializable]
    public abstract class EnvChunk
    {
        /// <summary>
        /// Identifier exposed through ChunkID. Nothing in this class reads it.
        /// </summary>
        private int chunkID;
        
        /// <summary>
        /// Backing field for IsRightToLeft. InitializeGrids writes it directly, which sets the flag
        /// without running the start/end swap in the property setter.
        /// </summary>
        private bool isRightToLeft;
        /// <summary>
        /// Backing field for IsLayoutMirrored. InitializeGrids resets it directly, so the reset
        /// does not mirror the grids.
        /// </summary>
        private bool isLayoutMirrored;
        /// <summary>
        /// All three grids are indexed [row, column]. The 2x2 zero-filled defaults stay in place
        /// unless InitializeGrids or LoadLevel replaces them.
        /// </summary>
        protected int[,] grid_BG = new int[2, 2];
        /// <summary>
        /// Collision grid. It alone sets the chunk's tile width and height, and it holds the start
        /// marker (tile 15) and the end marker (tile 16) on its left or right column.
        /// </summary>
        protected int[,] grid_Collision = new int[2, 2];
        protected int[,] grid_FG = new int[2, 2];

        /// <summary>
        /// The chunk's top-left position in world tile units. Every world-space property and every
        /// ProcessPosition call reads it at call time, so it must be set before entities or camera
        /// zones are created.
        /// </summary>
        private Vector2 chunkOffset_tileSpace = Vector2.Zero;
        /// <summary>
        /// Stored as (column, row) within the chunk. Each stays Vector2.Zero when no marker is
        /// found.
        /// </summary>
        protected Vector2 chunkStart_tileSpace = Vector2.Zero, chunkEnd_tileSpace = Vector2.Zero;

        /// <summary>
        /// Only read in this class, by DrawCameraZones and UpdateActive. Order matters because
        /// UpdateActive stops at the first zone that overlaps the player.
        /// </summary>
        protected List<CameraZone> cameraZoneList = new List<CameraZone>();

        /// <summary>
        /// Builds the map path from the content root using a / separator and a .tmx extension.
        /// </summary>
        protected void LoadLevel(string fileName)
            => MIRIZOUtility.XML_LoadToIntArrays(Game1.Instance.Content.RootDirectory + "/" + fileName + ".tmx", ref grid_BG, ref grid_Collision, ref grid_FG);

        public int ChunkID { get => chunkID; set => chunkID = value; }
        public int[,] Grid_BG => grid_BG;
        public int[,] Grid_Collision => grid_Collision;
        public int[,] Grid_FG => grid_FG;

        /// <summary>
        /// InitializeGrids is virtual and is called from this base constructor. An override
        /// therefore runs before the derived constructor's own body, and it cannot rely on fields
        /// that body assigns.
        /// </summary>
        public EnvChunk()
        {
            InitializeGrids();
            // Runs after the grids are filled, because the marker scan reads the collision grid.
            Chunk_FindStartAndEnd();
        }

        /// <summary>
        /// The base version only clears the two orientation flags. Overrides replace the grids,
        /// usually through LoadLevel.
        /// </summary>
        public virtual void InitializeGrids()
        {
            isRightToLeft = false;
            isLayoutMirrored = false;
        }

        /// <summary>
        /// Scans rows from top to bottom. On each row it checks the left column before the right,
        /// and the first row with a match wins. Example: a 10-wide grid with 15 at row 3, column 9
        /// and nothing above gives a start of (9, 3).
        /// </summary>
        protected virtual void Chunk_FindStartAndEnd()
        {
            chunkStart_tileSpace = Vector2.Zero;
            // A marker at row 0, column 0 produces Vector2.Zero, which the break test cannot tell
            // apart from "not found". The scan then continues, and a match on a later row replaces
            // it.
            for (int row = 0; row < ChunkHeight_TileSpace; row++)
            {
                if (Grid_Collision[row, 0]== 15)
                {
                    chunkStart_tileSpace = new Vector2(0, row);
                }
                else if (Grid_Collision[row, ChunkWidth_TileSpace - 1] == 15)
                {
                    chunkStart_tileSpace = new Vector2(ChunkWidth_TileSpace - 1, row);
                }

                // Stops at the first row that produced a position, so a second marker lower down
                // is ignored.
                if (chunkStart_tileSpace != Vector2.Zero)
                {
                    break;
                }
            }

            // Same scan as above, but for the end marker, tile 16.
            chunkEnd_tileSpace = Vector2.Zero;
            for (int row = 0; row < ChunkHeight_TileSpace; row++)
            {
                if (Grid_Collision[row, 0] == 16)
                {
                    chunkEnd_tileSpace = new Vector2(0, row);
                }
                else if (Grid_Collision[row, ChunkWidth_TileSpace - 1] == 16)
                {
                    chunkEnd_tileSpace = new Vector2(ChunkWidth_TileSpace - 1, row);
                }

                if (chunkEnd_tileSpace != Vector2.Zero)
                {
                    break;
                }
            }
        }
        
        /// <summary>
        /// Position in tiles. The world-space values below multiply it by Game1.TileSize.
        /// </summary>
        public Vector2 ChunkOffset_TileSpace { get => chunkOffset_tileSpace; set => chunkOffset_tileSpace = value; }
        /// <summary>
        /// Columns are dimension 1 and rows are dimension 0, matching the [row, column] indexing of
        /// the grids.
        /// </summary>
        public int ChunkWidth_TileSpace => grid_Collision.GetLength(1);
        public int ChunkHeight_TileSpace => grid_Collision.GetLength(0);
        public Vector2 ChunkStart_TileSpace => chunkStart_tileSpace;
        public Vector2 ChunkEnd_TileSpace => chunkEnd_tileSpace;
        public Vector2 ChunkTopLeft_WorldSpace => ChunkOffset_TileSpace * Game1.TileSize;
        /// <summary>
        /// Example: an offset of (20, 5) on a chunk 30 wide and 12 high gives a bottom-right corner
        /// of (50, 17) * TileSize.
        /// </summary>
        public Vector2 ChunkBottomRight_WorldSpace => (ChunkOffset_TileSpace + new Vector2(ChunkWidth_TileSpace, ChunkHeight_TileSpace)) * Game1.TileSize;
        public int ChunkWidth_WorldSpace => ChunkWidth_TileSpace * Game1.TileSize;
        public int ChunkHeight_WorldSpace => ChunkHeight_TileSpace * Game1.TileSize;
        public float ChunkMinX_WorldSpace => ChunkOffset_TileSpace.X * Game1.TileSize;
        public float ChunkMinY_WorldSpace => ChunkOffset_TileSpace.Y * Game1.TileSize;
        /// <summary>
        /// Exclusive right edge. With offset X 20 and width 30 this is 50 * TileSize, so the chunk
        /// covers world X from 20 to 50 tiles.
        /// </summary>
        public float ChunkMaxX_WorldSpace => (ChunkOffset_TileSpace.X + ChunkWidth_TileSpace) * Game1.TileSize;
        public float ChunkMaxY_WorldSpace => (ChunkOffset_TileSpace.Y + ChunkHeight_TileSpace) * Game1.TileSize;
        
        /// <summary>
        /// Takes a pixel offset from the chunk's top-left corner, which is why callers multiply
        /// tile coordinates by TileSize first. It returns a world position. When the layout is
        /// mirrored, X is reflected across the chunk's vertical centre line and Y is left
        /// unchanged.
        /// </summary>
        protected virtual Vector2 ProcessPosition(Vector2 position_chunkSpace)
        {
            Vector2 spawnPoint = ChunkTopLeft_WorldSpace + position_chunkSpace;
            if (IsLayoutMirrored)
            {
                // x' = MaxX + MinX - x. Example: MinX 320, MaxX 800 and a local x of 32 give a
                // world x of 352, which mirrors to 768. A point on the left edge maps to the right
                // edge.
                return new Vector2(ChunkMaxX_WorldSpace + (ChunkMinX_WorldSpace - spawnPoint.X), spawnPoint.Y);
            }
            return spawnPoint;
        }
        /// <summary>
        /// Converts a chunk-local pixel rectangle to world space while keeping its size.
        /// </summary>
        protected Rectangle ProcessRectangle(Rectangle rectangle_chunkSpace)
        {
            // Both corners are transformed because mirroring swaps which corner ends up on the
            // left.
            Vector2 min = ProcessPosition(new Vector2(rectangle_chunkSpace.Left, rectangle_chunkSpace.Top));
            Vector2 max = ProcessPosition(new Vector2(rectangle_chunkSpace.Right, rectangle_chunkSpace.Bottom));
            // Uses the smaller transformed X and Y as the new origin. Example: local X 32, width
            // 64, in a chunk spanning 320 to 800 gives corners 352 and 416. These mirror to 768
            // and 704, so the rectangle becomes 704 to 768. Casting to int truncates fractional
            // positions.
            return new Rectangle((int)Math.Min(min.X, max.X), (int)Math.Min(min.Y, max.Y), rectangle_chunkSpace.Width, rectangle_chunkSpace.Height);
        }

        /// <summary>
        /// Axis-aligned overlap test in tile space with strict inequalities, so chunks that only
        /// share an edge do not overlap. Example: A at X 0, width 10, and B at X 10 fail the second
        /// test (10 &gt; 10), so they do not overlap.
        /// </summary>
        public bool OverlapsWith(EnvChunk other)
            => ChunkOffset_TileSpace.X < other.ChunkOffset_TileSpace.X + other.ChunkWidth_TileSpace
            && ChunkOffset_TileSpace.X + ChunkWidth_TileSpace > other.ChunkOffset_TileSpace.X
            && ChunkOffset_TileSpace.Y < other.ChunkOffset_TileSpace.Y + other.ChunkHeight_TileSpace
            && ChunkOffset_TileSpace.Y + ChunkHeight_TileSpace > other.ChunkOffset_TileSpace.Y;

        /// <summary>
        /// The setter does work only when the value actually changes, so assigning the current
        /// value twice does not swap the markers back and forth.
        /// </summary>
        public bool IsRightToLeft
        {
            get => isRightToLeft;
            set
            {
                bool oldValue = isRightToLeft;
                isRightToLeft = value;
                // Compares against the old value so that a repeated assignment cannot undo an
                // earlier swap.
                if (isRightToLeft != oldValue)
                {
                    Chunk_ChangeRightToLeft();
                }
            }
        }

        /// <summary>
        /// Swaps start and end, then rewrites the markers into the collision grid. A later
        /// Chunk_FindStartAndEnd, such as the one run after mirroring, then finds the swapped
        /// positions instead of the original ones.
        /// </summary>
        protected virtual void Chunk_ChangeRightToLeft()
        {
            // The swap must happen before the writes below, because those writes index the grid
            // with the already-swapped vectors. The new start cell is the old end cell, so each
            // old marker is overwritten.
            Vector2 swap = ChunkStart_TileSpace;
            chunkStart_tileSpace = chunkEnd_tileSpace;
            chunkEnd_tileSpace = swap;

            // When neither marker was found, both vectors are Zero. Both writes then land on [0,
            // 0], which ends up holding 16.
            Grid_Collision[(int)ChunkStart_TileSpace.Y, (int)ChunkStart_TileSpace.X] = 15;
            Grid_Collision[(int)ChunkEnd_TileSpace.Y, (int)ChunkEnd_TileSpace.X] = 16;
        }

        /// <summary>
        /// Like IsRightToLeft, this acts only on a real change. Toggling it twice mirrors twice,
        /// which restores the grids for every tile ID listed in GetMirroredTile's switch.
        /// </summary>
        public bool IsLayoutMirrored
        {
            get => isLayoutMirrored;
            set
            {
                bool oldValue = isLayoutMirrored;
                isLayoutMirrored = value;
                if (isLayoutMirrored != oldValue)
                {
                    Chunk_MirrorLayout();
                }
            }
        }

        /// <summary>
        /// Replaces all three grids with reflected copies, then rescans the markers.
        /// GetMirroredTile exchanges 15 and 16, so after mirroring the old start cell is found as
        /// the end and the old end cell as the start.
        /// </summary>
        protected virtual void Chunk_MirrorLayout()
        {
            grid_BG = MirrorGrid(Grid_BG);
            grid_Collision = MirrorGrid(Grid_Collision);
            grid_FG = MirrorGrid(Grid_FG);

            // A rescan is required because the marker columns moved from one side of the grid to
            // the other.
            Chunk_FindStartAndEnd();
        }

        /// <summary>
        /// Builds a new grid of the same size instead of editing in place, so the input array is
        /// never modified.
        /// </summary>
        protected virtual int[,] MirrorGrid(int[,] inputGrid)
        {
            int width = inputGrid.GetLength(1);
            int height = inputGrid.GetLength(0);

            int[,] mirroredGrid = new int[height, width];
            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    // Column x takes its tiles from column width-1-x, each passed through
                    // GetMirroredTile. Example: with width 5, column 0 reads column 4, and column
                    // 2 reads itself but is still remapped.
                    mirroredGrid[y, x] = GetMirroredTile(inputGrid[y, (width - 1) - x]);
                }
            }
            return mirroredGrid;
        }

        /// <summary>
        /// Maps a tile ID to its counterpart in a horizontally mirrored layout. IDs 2 and 5, 3 and
        /// 4, 7 and 10, 8 and 9, and 15 and 16 swap. IDs 0, 1, 6 and 11 map to themselves.
        /// </summary>
        protected virtual int GetMirroredTile(int tileID)
        {
            switch (tileID)
            {
                case 0:
                    return 0;

                case 2:
                    return 5;
                case 3:
                    return 4;
                case 4:
                    return 3;
                case 5:
                    return 2;

                case 7:
                    return 10;
                case 8:
                    return 9;
                case 9:
                    return 8;
                case 10:
                    return 7;


                case 1:
                    return 1;

                case 6:
                    return 6;
                case 11:
                    return 11;

                // Swapping the two marker IDs is what turns the start marker into the end marker,
                // and the reverse, on every mirror.
                case 15:
                    return 16;
                case 16:
                    return 15;

                // Every ID not listed above is resolved by the current environment, so
                // environment-specific tiles mirror through
                // MIRIZOEndlessModeEngine.CurrentEnvironment.
                default:
                    return MIRIZOEndlessModeEngine.CurrentEnvironment.GetMirroredTile(tileID);

            }
        }

        /// <summary>
        /// Returns the facing after applying up to two toggles. When both toggles apply they cancel
        /// out. Callers that pass false for isFacingRight use the result as a "should flip" flag
        /// for angles and directions. Example: a regular chunk with flipWhenTraversingBackwards
        /// set, IsRightToLeft true and not mirrored turns a right-facing spawn to face left.
        /// </summary>
        protected bool ProcessFacingDirection(bool isFacingRight, bool flipWhenTraversingBackwards, bool flipWhenLayoutIsHorFlipped)
        {
            // U-turn chunks swap the pairing. The layout-flip flag follows IsRightToLeft, and the
            // traversal flag follows IsLayoutMirrored.
            if (this is EChunk_UTurn)
            {
                if (flipWhenLayoutIsHorFlipped && IsRightToLeft)
                {
                    isFacingRight = !isFacingRight;
                }
                if (flipWhenTraversingBackwards && IsLayoutMirrored)
                {
                    isFacingRight = !isFacingRight;
                }
            }
            else
            {
                // For all other chunks, the layout-flip flag follows IsLayoutMirrored and the
                // traversal flag follows IsRightToLeft.
                if (flipWhenLayoutIsHorFlipped && IsLayoutMirrored)
                {
                    isFacingRight = !isFacingRight;
                }
                if (flipWhenTraversingBackwards && IsRightToLeft)
                {
                    isFacingRight = !isFacingRight;
                }
            }
            return isFacingRight;
        }

        /// <summary>
        /// Starts from the type matching the player. For a big attacker outside co-op, rival and
        /// valentine modes, that matching type is what is returned. Every other case rolls against
        /// the difficulty engine's unreflectable chance and switches to the opposite-player type on
        /// success.
        /// </summary>
        protected ReflectType GetRandomReflectType(bool isBigAttacker = false)
        {
            ReflectType reflectType = Enemy.DetermineReflectType(BulletReflectProperties.MatchingPlayer);

            if (isBigAttacker && !(Game1.IsCoop || Game1.IsRivalInUse || Game1.IsValentineInUse))
            {
                bool isUnreflectable = MIRIZOEndlessModeEngine.GetRandomBool();
            }
            else if (MIRIZOEndlessModeEngine.GetRandomBool(MIRIZODifficultyEngine.GetUnreflectableChance()))
            {
                reflectType = Enemy.DetermineReflectType(BulletReflectProperties.OppositePlayer);
            }

            return reflectType;
        }
        /// <summary>
        /// Returns only RocketLauncher or Rifle, so Grenade can reach the spawn code only when a
        /// caller supplies it. RocketLauncher is returned when a GetRandomBool(30) roll succeeds.
        /// </summary>
        protected InvaderWeaponType GetRandomInvaderWeapon()
        {
            if (MIRIZOEndlessModeEngine.GetRandomBool(30))
            {
                return InvaderWeaponType.RocketLauncher;
            }
            return InvaderWeaponType.Rifle;
        }

        /// <summary>
        /// The center is in chunk-local tiles. Before any roll, the engine's GetNoGenericEnemy
        /// check can cancel the spawn entirely.
        /// </summary>
        protected void SpawnGenericEnemy_Ground(Vector2 center, bool isFacingRight = false, InvaderWeaponType? invaderWeapon = null, bool flipWhenTraversingBackwards = true, bool flipWhenLayoutIsHorFlipped = false)
        {
            if (MIRIZOEndlessModeEngine.GetNoGenericEnemy())
            {
                return;
            }

            // A forced weapon always spawns an invader. Otherwise a GetRandomBool(20) roll can
            // still pick one. Past this point invaderWeapon is always null, so every later
            // Spawn_Invader call chooses a random weapon.
            if (invaderWeapon.HasValue || MIRIZOEndlessModeEngine.GetRandomBool(20))
            {
                // Idle bounds are 8 tiles to each side of the spawn column, given in chunk tiles.
                // Spawn_Invader converts them to world X.
                Spawn_Invader(center, invaderWeapon, isFacingRight, flipWhenTraversingBackwards, flipWhenLayoutIsHorFlipped, (int)(center.X - 8), (int)(center.X + 8));
                return;
            }


            // The spawn depends on the current environment. Each case below has its own rolls, and
            // any unlisted environment falls back to an invader.
            EndlessEnvironmentType envType = MIRIZOEndlessModeEngine.CurrentEnvironment.GetEnvironmentType();
            switch (envType)
            {
                case EndlessEnvironmentType.Manor:
                    Spawn_ManorKitty(center, isFacingRight, flipWhenTraversingBackwards, flipWhenLayoutIsHorFlipped);
                    break;
                case EndlessEnvironmentType.Lava:
                    if (MIRIZOEndlessModeEngine.GetRandomBool(15))
                    {
                        Spawn_Invader(center, invaderWeapon, isFacingRight, flipWhenTraversingBackwards, flipWhenLayoutIsHorFlipped, (int)(center.X - 8), (int)(center.X + 8));
                    }
                    else
                    {
                        // Placed one tile lower than the given center.
                        Spawn_LavaBurrower(center + new Vector2(0, 1), isFacingRight, flipWhenTraversingBackwards, flipWhenLayoutIsHorFlipped);
                    }
                    break;
                case EndlessEnvironmentType.Security:
                    // Negative Y moves upward in screen coordinates. Both Security spawns are
                    // lifted by a random EndlessRNG.Next(2, 5) tile amount.
                    Vector2 offset = new Vector2(0, -MIRIZOEndlessModeEngine.EndlessRNG.Next(2, 5));
                    if (MIRIZOEndlessModeEngine.GetRandomBool(20))
                    {
                        // Each drone gets its own random scatter around the lifted point, so the
                        // two rarely overlap exactly.
                        Spawn_SecurityDrone(center + offset + (MIRIZOEndlessModeEngine.GetRandomVector2() * MIRIZOEndlessModeEngine.EndlessRNG.Next(0, 3)), isFacingRight, flipWhenTraversingBackwards, flipWhenLayoutIsHorFlipped);
                        Spawn_SecurityDrone(center + offset + (MIRIZOEndlessModeEngine.GetRandomVector2() * MIRIZOEndlessModeEngine.EndlessRNG.Next(0, 3)), isFacingRight, flipWhenTraversingBackwards, flipWhenLayoutIsHorFlipped);
                    }
                    else
                    {
                        Spawn_SecuritySquid(center + offset, isFacingRight, flipWhenTraversingBackwards, flipWhenLayoutIsHorFlipped);
                    }
                    break;
                case EndlessEnvironmentType.Lab:
                    // Ghosts are lifted by EndlessRNG.Next(3, 6) tiles and scattered by up to
                    // EndlessRNG.Next(3, 7) along a random vector. A second ghost depends on a
                    // GetRandomBool(50) roll.
                    Vector2 offset2 = new Vector2(0, -MIRIZOEndlessModeEngine.EndlessRNG.Next(3, 6));
                    Spawn_LabGhost(center + offset2 + (MIRIZOEndlessModeEngine.GetRandomVector2() * MIRIZOEndlessModeEngine.EndlessRNG.Next(3, 7)));
                    if (MIRIZOEndlessModeEngine.GetRandomBool(50))
                    {
                        Spawn_LabGhost(center + offset2 + (MIRIZOEndlessModeEngine.GetRandomVector2() * MIRIZOEndlessModeEngine.EndlessRNG.Next(3, 7)));
                    }
                    break;
                case EndlessEnvironmentType.Organic:
                    if (MIRIZOEndlessModeEngine.GetRandomBool(25))
                    {
                        Spawn_Invader(center, invaderWeapon, isFacingRight, flipWhenTraversingBackwards, flipWhenLayoutIsHorFlipped, (int)(center.X - 8), (int)(center.X + 8));
                    }
                    else
                    {
                        // The lift and scatter are computed once, so the mine and the chaser
                        // alternatives share the same position.
                        Vector2 center_offset = center + new Vector2(0, -MIRIZOEndlessModeEngine.EndlessRNG.Next(2, 5)) + (MIRIZOEndlessModeEngine.GetRandomVector2() * MIRIZOEndlessModeEngine.EndlessRNG.Next(0, 3));
                        if (MIRIZOEndlessModeEngine.GetRandomBool(20))
                        {
                            Spawn_OrganicSporeMine(center_offset);
                        }
                        else
                        {
                            Spawn_OrganicSporeChaser(center_offset);
                        }
                    }
                    break;
                case EndlessEnvironmentType.Tumble:
                    // The roll is negated, so blobs are chosen whenever GetRandomBool(20) fails,
                    // and invaders only when it succeeds.
                    if (!MIRIZOEndlessModeEngine.GetRandomBool(20))
                    {
                        Spawn_TumbleBlob(center, MIRIZOEndlessModeEngine.GetRandomBool(20));
                        if (MIRIZOEndlessModeEngine.GetRandomBool(25))
                        {
                            Spawn_TumbleBlob(center, false);
                        }
                    }
                    else
                    {
                        Spawn_Invader(center, invaderWeapon, isFacingRight, flipWhenTraversingBackwards, flipWhenLayoutIsHorFlipped, (int)(center.X - 8), (int)(center.X + 8));
                    }
                    break;
                default:
                    Spawn_Invader(center, invaderWeapon, isFacingRight, flipWhenTraversingBackwards, flipWhenLayoutIsHorFlipped, (int)(center.X - 8), (int)(center.X + 8));
                    break;
            }
        }
        /// <summary>
        /// A fixed-mount spawn aimed at aimRotDeg. A GetRandomBool(15) roll can turn it into a
        /// ground enemy instead. Some Manor rolls replace it with kitty variants.
        /// </summary>
        protected void SpawnGenericEnemy_Turret(Vector2 center, float aimRotDeg, InvaderWeaponType? invaderWeapon = null, bool flipWhenTraversingBackwards = true, bool flipWhenLayoutIsHorFlipped = false)
        {
            if (MIRIZOEndlessModeEngine.GetNoGenericEnemy())
            {
                return;
            }

            // Rotates the up vector (0, -1) by the aim angle. With XNA's rotation, 90 degrees
            // gives (1, 0), pointing right, and 180 gives (0, 1), pointing down. rotatedUp.X >= 0
            // is used below as "faces right".
            Vector2 rotatedUp = Vector2.Transform(new Vector2(0, -1f), Matrix.CreateRotationZ(MathHelper.ToRadians(aimRotDeg)));
            if (MIRIZOEndlessModeEngine.GetRandomBool(15))
            {
                // A Grenade is not passed on to the ground path. It is replaced with a random
                // weapon there, which can only be RocketLauncher or Rifle.
                if (invaderWeapon.HasValue && invaderWeapon.GetValueOrDefault() == InvaderWeaponType.Grenade && invaderWeapon.HasValue)
                {
                    invaderWeapon = GetRandomInvaderWeapon();
                }
                // Because invaderWeapon may now hold a value, the ground path goes straight to an
                // invader in that case.
                SpawnGenericEnemy_Ground(center, rotatedUp.X >= 0, invaderWeapon, flipWhenTraversingBackwards, flipWhenLayoutIsHorFlipped);
            }
            else
            {
                // The barrel kitty is considered only when no weapon was forced.
                if (!invaderWeapon.HasValue)
                {
                    if (MIRIZOEndlessModeEngine.GetRandomBool(25))
                    {
                        EndlessEnvironmentType envType = MIRIZOEndlessModeEngine.CurrentEnvironment.GetEnvironmentType();
                        // Requires the aim to point horizontally or downward, meaning rotatedUp.Y
                        // is not negative.
                        if (envType == EndlessEnvironmentType.Manor && rotatedUp.Y >= 0)
                        {
                            Spawn_ManorKittyBarrel(center, rotatedUp.X >= 0, flipWhenTraversingBackwards, flipWhenLayoutIsHorFlipped);
                            return;
                        }
                    }
                }

                // Because GetRandomInvaderWeapon never returns Grenade, the hairball branch below
                // can only trigger for a caller-supplied Grenade.
                InvaderWeaponType finalWeapon;
                if (invaderWeapon.HasValue)
                {
                    finalWeapon = invaderWeapon.Value;
                }
                else
                {
                    finalWeapon = GetRandomInvaderWeapon();
                }

                // In Manor, a GetRandomBool(25) roll turns a grenade turret into a hairball kitty
                // facing the aim's horizontal side.
                if (finalWeapon == InvaderWeaponType.Grenade && (MIRIZOEndlessModeEngine.CurrentEnvironment.GetEnvironmentType() == EndlessEnvironmentType.Manor) && MIRIZOEndlessModeEngine.GetRandomBool(25))
                {
                    Spawn_ManorKittyHairball(center, rotatedUp.X >= 0, flipWhenTraversingBackwards, flipWhenLayoutIsHorFlipped);
                }
                else
                {
                    Spawn_InvaderTurret(center, finalWeapon, aimRotDeg, flipWhenTraversingBackwards, flipWhenLayoutIsHorFlipped);
                }
            }
        }
        /// <summary>
        /// Airborne counterpart of SpawnGenericEnemy_Ground, with no lift offsets.
        /// </summary>
        protected void SpawnGenericEnemy_Air(Vector2 center, bool isFacingRight = false, bool flipWhenTraversingBackwards = true, bool flipWhenLayoutIsHorFlipped = false)
        {
            if (MIRIZOEndlessModeEngine.GetNoGenericEnemy())
            {
                return;
            }

            EndlessEnvironmentType envType = MIRIZOEndlessModeEngine.CurrentEnvironment.GetEnvironmentType();
            switch (envType)
            {
                case EndlessEnvironmentType.Manor:
                    // Swarm size comes from EndlessRNG.Next(2, 4).
                    Spawn_ManorLilGuppySwarm(center, MIRIZOEndlessModeEngine.EndlessRNG.Next(2, 4));
                    break;
                case EndlessEnvironmentType.Lava:
                    Spawn_LavaFlyer(center, isFacingRight, flipWhenTraversingBackwards, flipWhenLayoutIsHorFlipped);
                    break;
                case EndlessEnvironmentType.Security:
                    if (MIRIZOEndlessModeEngine.GetRandomBool(20))
                    {
                        Spawn_SecurityDrone(center + (MIRIZOEndlessModeEngine.GetRandomVector2() * MIRIZOEndlessModeEngine.EndlessRNG.Next(0, 3)), isFacingRight, flipWhenTraversingBackwards, flipWhenLayoutIsHorFlipped);
                        Spawn_SecurityDrone(center + (MIRIZOEndlessModeEngine.GetRandomVector2() * MIRIZOEndlessModeEngine.EndlessRNG.Next(0, 3)), isFacingRight, flipWhenTraversingBackwards, flipWhenLayoutIsHorFlipped);
                    }
                    else
                    {
                        Spawn_SecuritySquid(center, isFacingRight, flipWhenTraversingBackwards, flipWhenLayoutIsHorFlipped);
                    }
                    break;
                case EndlessEnvironmentType.Lab:
                    Spawn_LabGhost(center + (MIRIZOEndlessModeEngine.GetRandomVector2() * MIRIZOEndlessModeEngine.EndlessRNG.Next(3, 7)));
                    if (MIRIZOEndlessModeEngine.GetRandomBool(50))
                    {
                        Spawn_LabGhost(center + (MIRIZOEndlessModeEngine.GetRandomVector2() * MIRIZOEndlessModeEngine.EndlessRNG.Next(3, 7)));
                    }
                    break;
                case EndlessEnvironmentType.Organic:
                    if (MIRIZOEndlessModeEngine.GetRandomBool(25))
                    {
                        Spawn_OrganicSporeMine(center);
                    }
                    else
                    {
                        Spawn_OrganicSporeChaser(center + (MIRIZOEndlessModeEngine.GetRandomVector2() * MIRIZOEndlessModeEngine.EndlessRNG.Next(0, 3)));
                    }
                    break;
                case EndlessEnvironmentType.Tumble:
                    // In Tumble, a GetRandomBool(75) roll picks a security squid. Otherwise a blob
                    // is spawned.
                    if (MIRIZOEndlessModeEngine.GetRandomBool(75))
                    {
                        Spawn_SecuritySquid(center, isFacingRight, flipWhenTraversingBackwards, flipWhenLayoutIsHorFlipped);
                    }
                    else
                    {
                        Spawn_TumbleBlob(center, MIRIZOEndlessModeEngine.GetRandomBool(20));
                    }
                    break;
                // Unlike the ground version, an unlisted environment spawns nothing here.
                default:
                    break;
            }
        }

        /// <summary>
        /// Takes the center and idle bounds in chunk tiles and converts both to world space. The
        /// invader is placed 12 pixels above the scaled center.
        /// </summary>
        protected void Spawn_Invader(Vector2 center, InvaderWeaponType? invaderWeapon = null, bool isFacingRight = true, bool flipWhenTraversingBackwards = true, bool flipWhenLayoutIsHorFlipped = false, int idleBoundsMin = -1, int idleBoundsMax = -1, InvaderBackpackType invaderBackpack = InvaderBackpackType.None, InvaderHeadType invaderHead = InvaderHeadType.Default)
        {
            isFacingRight = ProcessFacingDirection(isFacingRight, flipWhenTraversingBackwards, flipWhenLayoutIsHorFlipped);

            InvaderWeaponType finalWeapon;
            if (invaderWeapon.HasValue)
            {
                finalWeapon = invaderWeapon.Value;
            }
            else
            {
                finalWeapon = GetRandomInvaderWeapon();
            }

            // A RocketLauncher counts as a big attacker for the reflect-type roll. The idle bounds
            // are passed through ProcessPosition with Y 0, so only their mirrored world X is used.
            E_InvaderBase invader = MIRIZOEntityEngine.Make_Invader(ProcessPosition((center * Game1.TileSize) + new Vector2(0f, -12)),
                Vector2.Zero,
                GetRandomReflectType(finalWeapon == InvaderWeaponType.RocketLauncher),
                invaderHead,
                invaderBackpack,
                finalWeapon,
                (int)ProcessPosition(new Vector2(idleBoundsMin * Game1.TileSize, 0)).X,
                (int)ProcessPosition(new Vector2(idleBoundsMax * Game1.TileSize, 0)).X,
                -999, -999);
            // Facing and sight range are set after creation, on the instance the entity engine
            // returns.
            invader.IsFacingRight = isFacingRight;
            invader.SightRange = 0.95f;
        }
        /// <summary>
        /// The placement matches Spawn_Invader, 12 pixels above the center, but with no facing
        /// flag.
        /// </summary>
        protected void Spawn_InvaderTurret(Vector2 center, InvaderWeaponType invaderWeapon, float aimRotDeg, bool flipWhenTraversingBackwards = true, bool flipWhenLayoutIsHorFlipped = false)
        {
            // An odd number of applicable flips negates the aim angle, reflecting it about the
            // vertical. Example: 45 becomes -45.
            if (ProcessFacingDirection(false, flipWhenTraversingBackwards, flipWhenLayoutIsHorFlipped))
            {
                aimRotDeg *= -1;
            }

            MIRIZOEntityEngine.Make_InvaderTurret(ProcessPosition((center * Game1.TileSize) + new Vector2(0f, -12)),
                GetRandomReflectType(invaderWeapon == InvaderWeaponType.RocketLauncher),
                invaderWeapon,
                aimRotDeg);
        }
        
        /// <summary>
        /// The kitty is placed at the scaled center with no vertical offset. Its colour comes from
        /// the same reflect-type roll as the bullets.
        /// </summary>
        protected void Spawn_ManorKitty(Vector2 center, bool isFacingRight = true, bool flipWhenTraversingBackwards = true, bool flipWhenLayoutIsHorFlipped = false)
        {
            isFacingRight = ProcessFacingDirection(isFacingRight, flipWhenTraversingBackwards, flipWhenLayoutIsHorFlipped);

            E_ManorKitty kitty = MIRIZOEntityEngine.MakeGenericEntity<E_ManorKitty>(ProcessPosition(center * Game1.TileSize), Vector2.Zero);
            kitty.IsFacingRight = isFacingRight;
            kitty.KittyColour = GetRandomReflectType();
        }
        protected void Spawn_ManorKittyBarrel(Vector2 center, bool isFacingRight = true, bool flipWhenTraversingBackwards = true, bool flipWhenLayoutIsHorFlipped = false)
        {
            isFacingRight = ProcessFacingDirection(isFacingRight, flipWhenTraversingBackwards, flipWhenLayoutIsHorFlipped);

            // Placed 12 pixels below the center, the opposite of the invader's upward offset.
            E_ManorBarrelKitty barrelKitty = MIRIZOEntityEngine.MakeGenericEntity<E_ManorBarrelKitty>(ProcessPosition((center * Game1.TileSize) + new Vector2(0f, 12)), Vector2.Zero);
            barrelKitty.SetParameters(isFacingRight);
        }
        protected void Spawn_ManorKittyHairball(Vector2 center, bool isFacingRight = true, bool flipWhenTraversingBackwards = true, bool flipWhenLayoutIsHorFlipped = false)
        {
            isFacingRight = ProcessFacingDirection(isFacingRight, flipWhenTraversingBackwards, flipWhenLayoutIsHorFlipped);

            E_Kitty_Hairball hairball = MIRIZOEntityEngine.MakeGenericEntity<E_Kitty_Hairball>(ProcessPosition(center * Game1.TileSize), Vector2.Zero);
            hairball.SetParameters(isFacingRight, GetRandomReflectType());
        }
        /// <summary>
        /// When the layout-style flip applies, direction values 1 and 3 swap and all other values
        /// pass through. ProcessFacingDirection(false, false, true) is true for a mirrored regular
        /// chunk, or for a right-to-left U-turn chunk.
        /// </summary>
        protected void Spawn_ManorGuppySpawner(Vector2 center, int direction, int width, int height)
        {
            if (ProcessFacingDirection(false, false, true))
            {
                if (direction == 1)
                {
                    direction = 3;
                }
                else if (direction == 3)
                {
                    direction = 1;
                }
            }

            // Width and height are passed on unchanged, without scaling or mirroring.
            WE_ManorLilGuppyChaserSpawner spawner = MIRIZOEntityEngine.MakeGenericEntity<WE_ManorLilGuppyChaserSpawner>(ProcessPosition(center * Game1.TileSize), Vector2.Zero);
            spawner.SetParameters(direction, width, height);
        }
        protected void Spawn_ManorLilGuppySwarm(Vector2 center, int swarmSize)
        {
            E_LilGuppySwarm swarm = MIRIZOEntityEngine.MakeGenericEntity<E_LilGuppySwarm>(ProcessPosition(center * Game1.TileSize), Vector2.Zero);
            swarm.SpawnLilGuppies(swarmSize, GetRandomReflectType());
        }
        /// <summary>
        /// The second argument uses integer division, so a swarm of 5 passes 2.
        /// </summary>
        protected void Spawn_ManorLilGuppySwarm_Mixed(Vector2 center, int swarmSize)
        {
            E_LilGuppySwarm swarm = MIRIZOEntityEngine.MakeGenericEntity<E_LilGuppySwarm>(ProcessPosition(center * Game1.TileSize), Vector2.Zero);
            // Unlike Spawn_ManorLilGuppySwarm, no reflect type is rolled here.
            swarm.SpawnLilGuppies(swarmSize, swarmSize / 2);
        }

        /// <summary>
        /// The reflect type is rolled before the facing flag is passed.
        /// </summary>
        protected void Spawn_LavaFlyer(Vector2 center, bool isFacingRight = true, bool flipWhenTraversingBackwards = true, bool flipWhenLayoutIsHorFlipped = false)
        {
            isFacingRight = ProcessFacingDirection(isFacingRight, flipWhenTraversingBackwards, flipWhenLayoutIsHorFlipped);

            E_LavaFlyer flyer = MIRIZOEntityEngine.MakeGenericEntity<E_LavaFlyer>(ProcessPosition(center * Game1.TileSize), Vector2.Zero);
            flyer.SetParameters(GetRandomReflectType(), isFacingRight);
        }
        protected void Spawn_LavaBurrower(Vector2 center, bool isFacingRight = true, bool flipWhenTraversingBackwards = true, bool flipWhenLayoutIsHorFlipped = false)
        {
            isFacingRight = ProcessFacingDirection(isFacingRight, flipWhenTraversingBackwards, flipWhenLayoutIsHorFlipped);

            E_LavaBurrower burrower = MIRIZOEntityEngine.MakeGenericEntity<E_LavaBurrower>(ProcessPosition(center * Game1.TileSize), Vector2.Zero);
            burrower.SetParameters(isFacingRight);
        }
        /// <summary>
        /// Uses the same 1-and-3 direction swap as Spawn_ManorGuppySpawner before placing the
        /// geyser.
        /// </summary>
        protected void Spawn_LavaGeyser(Vector2 center, int direction = 0)
        {
            if (ProcessFacingDirection(false, false, true))
            {
                if (direction == 1)
                {
                    direction = 3;
                }
                else if (direction == 3)
                {
                    direction = 1;
                }
            }

            WE_LavaGeyser geyser = MIRIZOEntityEngine.MakeGenericEntity<WE_LavaGeyser>(ProcessPosition(center * Game1.TileSize), Vector2.Zero);
            geyser.SetParameters(direction, GetRandomReflectType());
        }
        /// <summary>
        /// Width and height are forwarded as given. Only the anchor position is mirrored.
        /// </summary>
        protected void Spawn_LavaRockSpawner(Vector2 center, int width, int height)
        {
            WE_LavaRockSpawner spawner = MIRIZOEntityEngine.MakeGenericEntity<WE_LavaRockSpawner>(ProcessPosition(center * Game1.TileSize), Vector2.Zero);
            spawner.SetParameters(width, height);
        }

        /// <summary>
        /// By default this flips on a mirrored layout rather than on traversal direction, the
        /// reverse of the ground spawns. The generic spawners pass their own flags, which override
        /// these defaults.
        /// </summary>
        protected void Spawn_SecuritySquid(Vector2 center, bool isFacingRight, bool flipWhenTraversingBackwards = false, bool flipWhenLayoutIsHorFlipped = true)
        {
            isFacingRight = ProcessFacingDirection(isFacingRight, flipWhenTraversingBackwards, flipWhenLayoutIsHorFlipped);

            E_SecuritySquid squid = MIRIZOEntityEngine.MakeGenericEntity<E_SecuritySquid>(ProcessPosition(center * Game1.TileSize), Vector2.Zero);
            squid.SetParameters(isFacingRight, GetRandomReflectType());
        }
        /// <summary>
        /// Same default flip flags as the squid. The literal true is forwarded to SetParameters as
        /// given.
        /// </summary>
        protected void Spawn_SecurityDrone(Vector2 center, bool isFacingRight, bool flipWhenTraversingBackwards = false, bool flipWhenLayoutIsHorFlipped = true)
        {
            isFacingRight = ProcessFacingDirection(isFacingRight, flipWhenTraversingBackwards, flipWhenLayoutIsHorFlipped);

            E_SecurityDrone drone = MIRIZOEntityEngine.MakeGenericEntity<E_SecurityDrone>(ProcessPosition(center * Game1.TileSize), Vector2.Zero);
            drone.SetParameters(GetRandomReflectType(), true, isFacingRight);
        }

        /// <summary>
        /// Mirrors the sweep by negating both limits, then reorders them so the minimum stays below
        /// the maximum. Example: 30 and 90 become -30 and -90, then -90 and -30.
        /// </summary>
        protected void Spawn_SecurityLaserTrap(Vector2 center, int rotDegMin, int rotDegMax, bool startAtMax = true, bool flipWhenTraversingBackwards = false, bool flipWhenLayoutIsHorFlipped = true)
        {
            if (ProcessFacingDirection(false, flipWhenTraversingBackwards, flipWhenLayoutIsHorFlipped))
            {
                rotDegMin *= -1;
                rotDegMax *= -1;
            }

            if (rotDegMax < rotDegMin)
            {
                int swap = rotDegMax;
                rotDegMax = rotDegMin;
                rotDegMin = swap;
            }

            // The 4-pixel nudge is added after ProcessPosition, so it is not mirrored.
            E_SecurityLaserTrap laser = MIRIZOEntityEngine.MakeGenericEntity<E_SecurityLaserTrap>(ProcessPosition(center * Game1.TileSize) + new Vector2(4, 4), Vector2.Zero);
            laser.SetParameters(rotDegMin, rotDegMax, startAtMax, GetRandomReflectType());
        }

        /// <summary>
        /// Returns the button so the caller can collect several into the list that
        /// Spawn_SecurityButtonDoor takes.
        /// </summary>
        protected WE_SecurityButton Spawn_SecurityButton(Vector2 center, int direction)
        {
            WE_SecurityButton button = MIRIZOEntityEngine.MakeGenericEntity<WE_SecurityButton>(ProcessPosition(center * Game1.TileSize), Vector2.Zero);
            button.SetParameters(direction);
            return button;
        }
        protected void Spawn_SecurityButtonDoor(Vector2 center, int length, bool isHorizontal, List<WE_SecurityButton> buttonList)
        {
            // A door with no buttons is not created at all.
            if (buttonList == null || buttonList.Count <= 0)
                return;

            WE_SecurityButtonDoor door = MIRIZOEntityEngine.MakeGenericEntity<WE_SecurityButtonDoor>(ProcessPosition(center * Game1.TileSize), Vector2.Zero);
            door.SetParameters(length, buttonList, isHorizontal);
        }

        /// <summary>
        /// Whether the ghost is fast is rolled against the chance the difficulty engine returns for
        /// E_LabGhost._chanceOfFast.
        /// </summary>
        protected void Spawn_LabGhost(Vector2 center)
        {
            E_LabGhost ghost = MIRIZOEntityEngine.MakeGenericEntity<E_LabGhost>(ProcessPosition(center * Game1.TileSize), Vector2.Zero);
            ghost.SetParameters(MIRIZOEndlessModeEngine.GetRandomBool(MIRIZODifficultyEngine.GetValue(E_LabGhost._chanceOfFast)), false);
        }
        /// <summary>
        /// The angle is negated under the same rule as Spawn_InvaderTurret.
        /// </summary>
        protected void Spawn_LabLaserBotTrap(Vector2 center, int rotationDeg, bool flipWhenTraversingBackwards = false, bool flipWhenLayoutIsHorFlipped = true)
        {
            if (ProcessFacingDirection(false, flipWhenTraversingBackwards, flipWhenLayoutIsHorFlipped))
            {
                rotationDeg *= -1;
            }

            E_LabLaserBot_Trap bot = MIRIZOEntityEngine.MakeGenericEntity<E_LabLaserBot_Trap>(ProcessPosition(center * Game1.TileSize), Vector2.Zero);
            bot.SetParameters(rotationDeg, GetRandomReflectType());
        }
        /// <summary>
        /// Both patrol endpoints go through ProcessPosition, so a mirrored layout reverses the
        /// patrol path as well.
        /// </summary>
        protected void Spawn_LabLaserBotPatrol(Vector2 patrolStart, int rotationDeg, Vector2 patrolEnd, int moveSpeed, bool flipWhenTraversingBackwards = false, bool flipWhenLayoutIsHorFlipped = true)
        {
            if (ProcessFacingDirection(false, flipWhenTraversingBackwards, flipWhenLayoutIsHorFlipped))
            {
                rotationDeg *= -1;
            }

            E_LabLaserBot_Patrol bot = MIRIZOEntityEngine.MakeGenericEntity<E_LabLaserBot_Patrol>(ProcessPosition(patrolStart * Game1.TileSize), Vector2.Zero);
            bot.SetParameters(rotationDeg, GetRandomReflectType(), ProcessPosition(patrolEnd * Game1.TileSize), moveSpeed);
        }

        /// <summary>
        /// Spawned at the scaled center with a rolled reflect type.
        /// </summary>
        protected void Spawn_OrganicSporeChaser(Vector2 center)
        {
            E_OrganicSpore_Chaser chaser = MIRIZOEntityEngine.MakeGenericEntity<E_OrganicSpore_Chaser>(ProcessPosition(center * Game1.TileSize), Vector2.Zero);
            chaser.SetParameters(GetRandomReflectType(), false);
        }
        protected void Spawn_OrganicSporeMine(Vector2 center)
        {
            E_OrganicSpore_Mine mine = MIRIZOEntityEngine.MakeGenericEntity<E_OrganicSpore_Mine>(ProcessPosition(center * Game1.TileSize), Vector2.Zero);
            mine.SetParameters(GetRandomReflectType());
        }

        /// <summary>
        /// On a flip, the whole movement vector is negated, including its Y component. The default
        /// flags are the reverse of the laser helpers' defaults.
        /// </summary>
        protected void Spawn_OrganicRegenBlockField(Vector2 center, int width, int height, Vector2 moveDirection, bool flipWhenTraversedBackwards = true, bool flipWhenLayoutMirrored = false)
        {
            if (ProcessFacingDirection(false, flipWhenTraversedBackwards, flipWhenLayoutMirrored))
            {
                moveDirection *= -1;
            }

            WE_OrganicRegenBlockField blocks = MIRIZOEntityEngine.MakeGenericEntity<WE_OrganicRegenBlockField>(ProcessPosition(center * Game1.TileSize), Vector2.Zero);
            blocks.SetParameters(width, height, moveDirection);
        }

        /// <summary>
        /// The created mine is colored immediately from the engine's returned instance.
        /// </summary>
        protected void Spawn_TumbleBlobMine(Vector2 center)
        {
            MIRIZOEntityEngine.MakeGenericEntity<E_FloatingBlobMine>(ProcessPosition(center * Game1.TileSize), Vector2.Zero).SetColour(GetRandomReflectType());
        }

        /// <summary>
        /// With hasBullets left null, a GetRandomBool(5) roll decides it. A blob without bullets is
        /// marked Unreflectable, and GetRandomReflectType is called only for one with bullets.
        /// </summary>
        protected void Spawn_TumbleBlob(Vector2 center, bool? hasBullets = null)
        {
            E_TumbleBlobLarge blob = MIRIZOEntityEngine.MakeGenericEntity<E_TumbleBlobLarge>(ProcessPosition(center * Game1.TileSize), Vector2.Zero);
            if (!hasBullets.HasValue)
            {
                hasBullets = MIRIZOEndlessModeEngine.GetRandomBool(5);
            }
            ReflectType reflectType = ReflectType.Unreflectable;
            if (hasBullets.Value)
            {
                reflectType = GetRandomReflectType();
            }
            blob.MarkAsHandPlaced(reflectType);
        }

        /// <summary>
        /// Uses the same 1-and-3 direction swap as the other directional spawners. Slot count and
        /// extra spawn time are forwarded unchanged.
        /// </summary>
        protected void Spawn_TumbleBlobSpawner(Vector2 center, int direction, int slotCount, int extraSpawnTime = 0)
        {
            if (ProcessFacingDirection(false, false, true))
            {
                if (direction == 1)
                {
                    direction = 3;
                }
                else if (direction == 3)
                {
                    direction = 1;
                }
            }

            E_TumbleSpawner_PhysBlobs spawner = MIRIZOEntityEngine.MakeGenericEntity<E_TumbleSpawner_PhysBlobs>(ProcessPosition(center * Game1.TileSize), Vector2.Zero);
            spawner.SetParameters(direction, slotCount, extraSpawnTime);
        }

        /// <summary>
        /// Empty hook. Derived chunks can add zones here once the offset and mirror state are
        /// final, because CameraZone converts positions to world space in its constructor.
        /// </summary>
        public virtual void PopulateCameraZones()
        {

        }
        /// <summary>
        /// Draws each zone's bounds rectangle.
        /// </summary>
        public void DrawCameraZones(SpriteBatch spriteBatch)
        {
            foreach (CameraZone zone in cameraZoneList)
            {
                zone.Draw(spriteBatch);
            }
        }

        /// <summary>
        /// Empty hook for placing entities through the spawn helpers above.
        /// </summary>
        public virtual void PopulateEntities()
        {
        }

        /// <summary>
        /// Player and zone edges count as overlapping when they touch. Only the first matching zone
        /// in list order updates each call. When no zone matches, this chunk leaves the camera
        /// untouched.
        /// </summary>
        public virtual void UpdateActive(float elapsedTimeMilliseconds)
        {
            foreach (CameraZone zone in cameraZoneList)
            {
                if (Game1.Player.MinX <= zone.ZoneBounds.Right && Game1.Player.MaxX >= zone.ZoneBounds.Left && Game1.Player.MinY <= zone.ZoneBounds.Bottom && Game1.Player.MaxY >= zone.ZoneBounds.Top)
                {
                    zone.Update();
                    break;
                }
            }
        }
        /// <summary>
        /// Empty in the base class. Derived chunks can add per-frame logic.
        /// </summary>
        public virtual void Update(float elapsedTimeMilliseconds)
        {

        }


        /// <summary>
        /// A region of the chunk that takes control of the camera while the player is inside it.
        /// All positions are converted from chunk tiles to world pixels once, in the constructor.
        /// </summary>
        [Serializable]
        protected class CameraZone
        {
            /// <summary>
            /// The owning chunk. Update reads its orientation flags on every call.
            /// </summary>
            private EnvChunk parent;

            /// <summary>
            /// Per-axis camera offsets in world pixels. Null keeps the level's own camera offset
            /// for that axis.
            /// </summary>
            private int? offsetFromTarget_X = null, offsetFromTarget_Y = null;
            private bool isVertical;

            /// <summary>
            /// A lerp target and amount take effect only when both are positive, as checked in
            /// Update. -1 means unset.
            /// </summary>
            private float lerpX = -1, lerpXAmount = -1;
            private float lerpY = -1, lerpYAmount = -1;

            /// <summary>
            /// Optional world Y clamp limits that apply at the zone's far side. Update blends
            /// toward them by the player's horizontal progress. -1 means unset.
            /// </summary>
            private float minY_rightSide = -1, maxY_rightSide = -1;
            private Rectangle zoneBounds = new Rectangle();
            private float overrideZoom = -1;

            /// <summary>
            /// World-space clamp box for the camera position, always stored with min not greater
            /// than max.
            /// </summary>
            private int clampMinX = -1, clampMaxX = -1, clampMinY = -1, clampMaxY = -1;

            private int zoneID = 99;

            /// <summary>
            /// Every tile-unit argument is scaled by Game1.TileSize. Position arguments go through
            /// the parent's mirroring, while the Y-only values just add the parent's Y offset. With
            /// a null parent, every field keeps its default.
            /// </summary>
            public CameraZone(EnvChunk parent, Rectangle zoneBounds_inTiles, int zoneID, float? clampMinX_inTiles = null, float? clampMaxX_inTiles = null, float? clampMinY_inTiles = null, float? clampMaxY_inTiles = null, int? offsetFromTargetX_inTiles = null, int? offsetFromTargetY_inTiles = null, float overrideZoom = -1, bool isVertical = false
            , float lerpX_inTiles = -1, float lerpX_percent = -1, float lerpY_inTiles = -1, float lerpY_percent = -1, float clampMinY_rightSide_inTiles = -1, float clampMaxY_rightSide_inTiles = -1)
            {
                if (parent == null)
                    return;

                this.parent = parent;

                // Bounds are scaled to pixels, then offset and mirrored as a rectangle, so they
                // line up with the chunk's world placement.
                zoneBounds = parent.ProcessRectangle(new Rectangle(zoneBounds_inTiles.X * Game1.TileSize, zoneBounds_inTiles.Y * Game1.TileSize, zoneBounds_inTiles.Width * Game1.TileSize, zoneBounds_inTiles.Height * Game1.TileSize));

                // Default clamps reach 24 tiles past the left and right edges and 16 tiles past
                // the top and bottom.
                clampMinX_inTiles = clampMinX_inTiles ?? -24;
                clampMaxX_inTiles = clampMaxX_inTiles ?? (parent.ChunkWidth_TileSpace + 24);
                clampMinY_inTiles = clampMinY_inTiles ?? -16;
                clampMaxY_inTiles = clampMaxY_inTiles ?? (parent.ChunkHeight_TileSpace + 16);

                // Both clamp corners are transformed, and min/max below put them back in order,
                // because mirroring reverses X.
                Vector2 min = parent.ProcessPosition(new Vector2(clampMinX_inTiles.Value, clampMinY_inTiles.Value) * Game1.TileSize);
                Vector2 max = parent.ProcessPosition(new Vector2(clampMaxX_inTiles.Value, clampMaxY_inTiles.Value) * Game1.TileSize);
                this.clampMinX = (int)Math.Min(min.X, max.X);
                this.clampMaxX = (int)Math.Max(min.X, max.X);
                this.clampMinY = (int)Math.Min(min.Y, max.Y);
                this.clampMaxY = (int)Math.Max(min.Y, max.Y);

                // The offsets are given in tiles and stored in pixels. A null value stays null.
                this.offsetFromTarget_X = offsetFromTargetX_inTiles;
                if (offsetFromTarget_X.HasValue)
                {
                    this.offsetFromTarget_X = offsetFromTarget_X.Value * Game1.TileSize;
                }
                this.offsetFromTarget_Y = offsetFromTargetY_inTiles;
                if (offsetFromTarget_Y.HasValue)
                {
                    this.offsetFromTarget_Y = offsetFromTarget_Y.Value * Game1.TileSize;
                }

                // A positive zoom is clamped to the range 0.38 to 1.5. A non-positive one leaves
                // -1, and Update then skips the zoom override.
                if (overrideZoom > 0)
                {
                    this.overrideZoom = MathHelper.Clamp(overrideZoom, 0.38f, 1.5f);
                }

                this.isVertical = isVertical;

                this.zoneID = zoneID;

                // The X lerp target is mirrored through ProcessPosition because it is a horizontal
                // position inside the chunk.
                if (lerpX_inTiles >= 0 && lerpX_percent >= 0)
                {
                    this.lerpX = parent.ProcessPosition(new Vector2(lerpX_inTiles * Game1.TileSize, 0)).X;
                    this.lerpXAmount = lerpX_percent;
                }
                if (lerpY_inTiles >= 0 && lerpY_percent >= 0)
                {
                    // The Y lerp target only needs the vertical offset, since mirroring never
                    // changes Y.
                    this.lerpY = (parent.ChunkOffset_TileSpace.Y + lerpY_inTiles) * Game1.TileSize;
                    this.lerpYAmount = lerpY_percent;
                }

                // Each right-side limit is set independently, so either one alone can take effect.
                if (clampMinY_rightSide_inTiles >= 0)
                {
                    this.minY_rightSide = (parent.ChunkOffset_TileSpace.Y + clampMinY_rightSide_inTiles) * Game1.TileSize;
                }
                if (clampMaxY_rightSide_inTiles >= 0)
                {
                    this.maxY_rightSide = (parent.ChunkOffset_TileSpace.Y + clampMaxY_rightSide_inTiles) * Game1.TileSize;
                }
            }

            /// <summary>
            /// World-space rectangle that UpdateActive tests against the player's extents.
            /// </summary>
            public Rectangle ZoneBounds => zoneBounds;
            public int ClampMinX => clampMinX;
            public int ClampMaxX => clampMaxX;
            public int ClampMinY => clampMinY;
            public int ClampMaxY => clampMaxY;

            /// <summary>
            /// Builds a camera target from the player-driven CameraTarget plus an offset. It
            /// optionally pulls that target toward fixed points, clamps it to the zone's box, and
            /// hands the result to Game1.Camera with this zone's ID.
            /// </summary>
            public void Update()
            {
                // The zoom override is applied every update while the zone is active.
                if (overrideZoom > 0)
                {
                    Game1.Camera.OverrideZoom(overrideZoom);
                }

                // Starts from the level's camera offset and replaces only the axes this zone
                // overrides.
                Vector2 adjustedOffset = GameState_Playing.CurrentLevel.CameraOffset;
                if (offsetFromTarget_X.HasValue)
                {
                    adjustedOffset.X = offsetFromTarget_X.Value;
                }
                if (offsetFromTarget_Y.HasValue)
                {
                    adjustedOffset.Y = offsetFromTarget_Y.Value;
                }

                // The offset is reflected to match the chunk's orientation, so a lead ahead of the
                // player stays ahead when the chunk is traversed or laid out in reverse.
                bool shouldFlipX = false;
                bool shouldFlipY = false;
                if (parent is EChunk_UTurn)
                {

                    // For U-turn chunks, X flips when exactly one of mirrored and right-to-left is
                    // set.
                    if ((parent.IsLayoutMirrored && !parent.IsRightToLeft) || (!parent.IsLayoutMirrored && parent.IsRightToLeft))
                    {
                        shouldFlipX = true;
                    }
                    // A vertical U-turn zone flips Y when the layout is mirrored.
                    if (isVertical && parent.IsLayoutMirrored)
                    {
                        shouldFlipY = true;
                    }
                }
                else
                {
                    // For regular chunks, X flips whenever the chunk runs right to left.
                    if ((parent.IsRightToLeft))
                    {
                        shouldFlipX = true;
                    }

                    if (isVertical)
                    {
                        // A vertical regular zone flips Y when exactly one of the two flags is
                        // set.
                        if ((parent.IsRightToLeft && !parent.IsLayoutMirrored) || (!parent.IsRightToLeft && parent.IsLayoutMirrored))
                        {
                            shouldFlipY = true;
                        }
                    }
                }

                if (shouldFlipX)
                {
                    adjustedOffset.X *= -1;
                }
                if (shouldFlipY)
                {
                    adjustedOffset.Y *= -1;
                }

                // Each lerp moves the target part of the way toward its fixed point, using an
                // amount clamped to the range 0 to 1. Example: target X 1000, lerpX 1200 and
                // amount 0.25 give 1050.
                Vector2 targetPos = Game1.CameraTarget + adjustedOffset;
                if (lerpX > 0 && lerpXAmount > 0)
                {
                    targetPos.X = MathHelper.Lerp(targetPos.X, lerpX, MathHelper.Clamp(lerpXAmount, 0, 1));
                }
                if (lerpY > 0 && lerpYAmount > 0)
                {
                    targetPos.Y = MathHelper.Lerp(targetPos.Y, lerpY, MathHelper.Clamp(lerpYAmount, 0, 1));
                }

                // Y limits start from the fixed clamp box and are then blended with the right-side
                // values when those are set.
                float finalClampMinY = clampMinY, finalClampMaxY = clampMaxY;
                if (minY_rightSide >= 0 || maxY_rightSide >= 0)
                {
                    // Player progress across the zone, from 0 at its left edge to 1 at its right.
                    // Example: left 100, width 400 and player X 300 give 0.5.
                    float horPercent = MathHelper.Clamp(Game1.Player.Center.X - ZoneBounds.Left, 0, ZoneBounds.Width) / ZoneBounds.Width;
                    // For a mirrored regular chunk, or a right-to-left U-turn chunk, progress is
                    // inverted, so the far side follows the layout rather than the screen. The
                    // value is already in the range 0 to 1, so Abs(1 - p) is simply 1 - p.
                    if ((parent is EChunk_UTurn && parent.IsRightToLeft) || (!(parent is EChunk_UTurn) && parent.IsLayoutMirrored))
                    {
                        horPercent = Math.Abs(1 - horPercent);
                    }

                    if (minY_rightSide >= 0)
                    {
                        finalClampMinY = MathHelper.Lerp(clampMinY, minY_rightSide, horPercent);
                    }
                    if (maxY_rightSide >= 0)
                    {
                        finalClampMaxY = MathHelper.Lerp(clampMaxY, maxY_rightSide, horPercent);
                    }
                }

                // Example: with clampMinY 0, minY_rightSide 200 and progress 0.5, the minimum Y
                // limit becomes 100. The final position is clamped on both axes before it is
                // passed on with zoneID and the two 0.04 values.
                Game1.Camera.OverridePosition(new Vector2(MathHelper.Clamp(targetPos.X, clampMinX, clampMaxX), MathHelper.Clamp(targetPos.Y, finalClampMinY, finalClampMaxY)), zoneID, 0.04f, 0.04f);
            }

            /// <summary>
            /// Fills the zone's world bounds with Game1.Empty in a translucent blue-violet colour,
            /// making the zone's extent visible when drawn.
            /// </summary>
            public void Draw(SpriteBatch spriteBatch)
            {
                spriteBatch.Draw(Game1.Empty, zoneBounds, new Color(128, 128, 255, 80));
            }
        }
    }
}
