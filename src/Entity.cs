/*
 * Moves an abstract game object through the level's tile collision grid and resolves its contact
 * with other active entities each frame. Update clamps velocity, adds weight-scaled gravity, then
 * calls moveAndRespondToTiles, which moves along X and resolves tiles, then moves along Y and
 * resolves tiles. Each pass asks a checkTile_* method for a push-out vector and hands any non-zero
 * result to the matching virtual onTileCollision_* handler. Entity contact then runs a radius test
 * and a box overlap test, and answers with onCollision or onSlopeCollision. The onGround, onSlope
 * and onWall flags are rebuilt inside each tile pass.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    public abstract class Entity
    {
        /// <summary>
        /// Applies to each axis on its own. A velocity.X of 45 becomes 30 and one of -45 becomes
        /// -30.
        /// </summary>
        protected const int MAX_VELOCITY = 30;

        //Defines the way an Entity reacts to the world on a standard basis
        protected bool alive;
        protected float weight;

        //Used internally by entity to know when it's on the ground or on a slope
        protected bool onGround;
        /// <summary>
        /// These flags are cleared at the start of every moveAndRespondToTiles call. Only the tile
        /// and entity collision handlers set them again, so they describe the latest frame only.
        /// </summary>
        protected bool onSlope;
        protected bool onWall;

        //These values cause the Entity to react in unique ways when the player enters the room it resides in
        protected bool alwaysUpdate;
        protected bool alwaysDraw;
        protected bool ignoreAllCollisions;

        //Uses three states to determine what it can/wants to collide with
        protected bool collidesWithTiles = true;
        protected bool collidesWithEntities;
        /// <summary>
        /// Read only by checkTile_Floor for tile 11. When it is false, that tile never pushes the
        /// entity up.
        /// </summary>
        protected bool collidesWithPassThruTiles;

        //Constants for determining attributes of common entities
        protected const int Y_VELOCITY_ON_FLAT_TILES = 8;
        /// <summary>
        /// Positive Y points down, because floor pushes are negative. A grounded entity keeps a
        /// downward speed, so the next frame's Y move presses into the tile again and re-sets
        /// onGround, which is cleared every frame.
        /// </summary>
        protected const int Y_VELOCITY_ON_SLOPED_TILES = 24;
        protected const bool DAMAGE_TILES_ARE_SOLID = false;

        //Declaring entity attributes (Position, Hit Detection)
        protected Vector2 center = Vector2.Zero;
        /// <summary>
        /// Both default to one tile. Change them through the Width and Height setters so that the
        /// radius follows.
        /// </summary>
        private int width = GameState_Playing.TILE_SIZE, height = GameState_Playing.TILE_SIZE;
        protected Vector2 velocity = Vector2.Zero;

        /// <summary>
        /// Used only by the circle test in checkForCollisions. Nothing recomputes it except the
        /// Width and Height setters.
        /// </summary>
        private float radius = 45.255f;
        private Vector2 radiusHelper = Vector2.Zero;

        //Helper variables
        private Vector2 moveVector = Vector2.Zero;
        private Vector2 tileCheckResult = Vector2.Zero;
        /// <summary>
        /// Shared scratch values. checkTile_* and checkForCollisions overwrite them on every call.
        /// Vector2 is a struct, so callers receive a copy and not the shared field.
        /// </summary>
        private Vector2 helperVector = Vector2.Zero;

        #region Constructor
        
        /// <summary>
        /// loadContent is virtual. A subclass override runs before that subclass's own constructor
        /// body and field setup in its constructor.
        /// </summary>
        public Entity()
        {
            //Set all values to default ones
            loadContent();
        }
        #endregion

        #region Accessors
        public bool Alive { get { return alive; } }
        public Vector2 Center { get { return center; } }

        /// <summary>
        /// Each set recomputes the radius, so a size change also widens or narrows the
        /// entity-collision broad phase.
        /// </summary>
        public int Width { get { return width; } set { width = value; calculateRadius(); } }
        public int Height { get { return height; } set { height = value; calculateRadius(); } }

        /// <summary>
        /// width / 2 is integer division. A width of 7 gives MinX = Center.X - 3 and MaxX =
        /// Center.X + 3, a span of 6.
        /// </summary>
        public float MinX { get { return Center.X - width / 2; } }
        public float MaxX { get { return Center.X + width / 2; } }
        public float MinY { get { return Center.Y - height / 2; } }
        public float MaxY { get { return Center.Y + height / 2; } }

        public Vector2 Velocity { get { return velocity; } set { velocity = value; } }

        public float Weight { get { return weight; } }

        public bool OnGround { get { return onGround; } }
        public bool OnSlope { get { return onSlope; } }
        public bool OnWall { get { return onWall; } }

        public float Radius { get { return radius; } }
        /// <summary>
        /// Half the diagonal of the box, which is the smallest circle around it. Width 30 and
        /// height 40 give a diagonal of 50 and a radius of 25.
        /// </summary>
        private void calculateRadius() 
        { 
            radiusHelper.X = width; 
            radiusHelper.Y = height;
            radius = radiusHelper.Length() * .5f; 
        }

        public bool AlwaysUpdate { get { return alwaysUpdate; } }
        public bool AlwaysDraw { get { return alwaysDraw; } }
        public bool IgnoreAllCollisions { get { return ignoreAllCollisions; } }
        #endregion

        #region Collision Flags
        public bool CollidesWithTiles { get { return collidesWithTiles; } }
        public bool CollidesWithEntities { get { return collidesWithEntities; } }
        #endregion

        public enum EntityDrawType
        {
            Background,
            Normal,
            Foreground
        }

        public virtual int GetDrawOrder() { return 0; }
        /// <summary>
        /// GetDrawOrder 5000 or more gives Foreground, -5000 or less gives Background, and anything
        /// between gives Normal. For example, 4999 is Normal.
        /// </summary>
        public EntityDrawType DrawType
        {
            get
            {
                if (GetDrawOrder() >= 5000) { return EntityDrawType.Foreground; }
                else if (GetDrawOrder() <= -5000) { return EntityDrawType.Background; }
                return EntityDrawType.Normal;
            }
        }

        /// <summary>
        /// Resets motion and life state only. Position, size, weight and the collision flags keep
        /// whatever they held before recycling.
        /// </summary>
        public virtual void Initialize()
        {
            // This method is called whenever the entity is "recycled".
            velocity = Vector2.Zero;
            alive = true;

            //Helper assets
            moveVector = Vector2.Zero;
            tileCheckResult = Vector2.Zero;
            helperVector = Vector2.Zero;
        }

        /// <summary>
        /// Sets the center directly, with no time scaling and no tile or entity checks.
        /// </summary>
        public void Teleport(Vector2 center)
        {
            this.center = center;
        }

        /// <summary>
        /// The first overload scales the step by the entity's time speed. Collision code uses the
        /// second overload with 1, so push-out distances are applied exactly, whatever the time
        /// speed.
        /// </summary>
        public void Move(Vector2 adjustment) { center += adjustment * GetEntityTimeSpeed(); }
        public void Move(Vector2 adjustment, float overrideTimeSpeed) { center += adjustment * overrideTimeSpeed; }
        protected virtual void loadContent() { }

        /// <summary>
        /// Overridable per entity. Both normal moves and gravity are multiplied by this value.
        /// </summary>
        public virtual float GetEntityTimeSpeed() { return MIRIZOTimeEngine.TimeSpeed; }

        /// <summary>
        /// Does nothing when the entity is dead. The order is velocity clamp, gravity, tile
        /// movement, then entity collisions, so entity pushes work from positions already corrected
        /// against tiles.
        /// </summary>
        public virtual void Update(float elapsedTimeMilliseconds)
        {
            //If this Entity is dead, no need to excute any code
            if (!Alive) { return; }

            #region Max Velocity
            // The clamp runs before gravity is added. The velocity used for this frame's move can
            // therefore be up to one gravity step beyond MAX_VELOCITY.
            if (velocity.X > MAX_VELOCITY)
                velocity.X = MAX_VELOCITY;
            else if (velocity.X < -MAX_VELOCITY)
                velocity.X = -MAX_VELOCITY;

            if (velocity.Y > MAX_VELOCITY)
                velocity.Y = MAX_VELOCITY;
            else if (velocity.Y < -MAX_VELOCITY)
                velocity.Y = -MAX_VELOCITY;
            #endregion

            //Apply the gravity state based on the Entity's weight
            velocity += (GameState_Playing.Gravity * weight) * GetEntityTimeSpeed();

            // The gravity step scales with weight, so an entity with weight 0 gets no gravity.
            moveAndRespondToTiles(elapsedTimeMilliseconds);

            //3. Do more complex collision handling with any Entities in the Entities array, if needed
            if (collidesWithEntities)
                collideWithEntities();
        }

        #region Collision Related Code

        /// <summary>
        /// These convert the box edges into grid rows (I) and columns (J), clamped to the grid.
        /// With tiles of 16, MinY 40 gives 2.5, which becomes row 2. A negative MinY clamps to row
        /// 0. They are properties, so they are recomputed after each push inside the loops below.
        /// </summary>
        protected int minI { get { return (int)MathHelper.Clamp(MinY / GameState_Playing.TILE_SIZE, 0, GameState_Playing.CurrentLevel.Grid_Collision.GetLength(0) - 1); } }
        protected int maxI { get { return (int)MathHelper.Clamp(MaxY / GameState_Playing.TILE_SIZE, 0, GameState_Playing.CurrentLevel.Grid_Collision.GetLength(0) - 1); } }
        protected int minJ { get { return (int)MathHelper.Clamp(MinX / GameState_Playing.TILE_SIZE, 0, GameState_Playing.CurrentLevel.Grid_Collision.GetLength(1) - 1); } }
        protected int maxJ { get { return (int)MathHelper.Clamp(MaxX / GameState_Playing.TILE_SIZE, 0, GameState_Playing.CurrentLevel.Grid_Collision.GetLength(1) - 1); } }
        /// <summary>
        /// When true, both sides of each axis are checked, whatever the sign of the velocity.
        /// </summary>
        protected virtual bool getIntenseTileCheck() { return false; }

        protected virtual void moveAndRespondToTiles(float elapsedTimeMilliseconds)
        {
            // Clears the per-frame contact flags before any handler can set them.
            moveVector = Vector2.Zero;
            onGround = false;
            onSlope = false;
            onWall = false;

            //1a. Move and check X-Axis Tile Response
            moveVector.X = Velocity.X;
            moveVector.Y = 0;
            // Moves along X only, so the side checks below resolve horizontal overlap before the
            // vertical move happens.
            Move(moveVector);
            if (collidesWithTiles)
            {
                Vector2 tempVect = Vector2.Zero;
                // Moving left or standing still checks the left column, and moving right or
                // standing still checks the right column. With zero X velocity both are checked.
                if (velocity.X <= 0 || getIntenseTileCheck())
                {
                    for (int i = minI; i <= maxI; i++)
                    {
                        // Only codes 1 to 10 are tested here. Code 11 is accepted only by the
                        // floor loop, so it never blocks sideways or from below.
                        if (GameState_Playing.CurrentLevel.Grid_Collision[i, minJ] >= 1
                            && GameState_Playing.CurrentLevel.Grid_Collision[i, minJ] <= 10)
                        {
                            tempVect = checkTile_LeftSide(i);
                            if (tempVect != Vector2.Zero) { onTileCollision_LeftSide(tempVect, GameState_Playing.CurrentLevel.Grid_Collision[i, minJ]); }
                        }
                        // Stops as soon as the entity is no longer alive, for example if an
                        // overridden handler has cleared alive, so that no further pushes are
                        // applied.
                        if (!Alive) { return; }
                    }
                }
                if (velocity.X >= 0 || getIntenseTileCheck())
                {
                    for (int i = minI; i <= maxI; i++)
                    {
                        if (GameState_Playing.CurrentLevel.Grid_Collision[i, maxJ] >= 1
                               && GameState_Playing.CurrentLevel.Grid_Collision[i, maxJ] <= 10)
                        {
                            tempVect = checkTile_RightSide(i);
                            if (tempVect != Vector2.Zero) { onTileCollision_RightSide(tempVect, GameState_Playing.CurrentLevel.Grid_Collision[i, maxJ]); }
                        }
                        if (!Alive) { return; }
                    }
                }
            }

            //2a. Move and check Y-Axis tile response
            moveVector.X = 0;
            moveVector.Y = Velocity.Y;
            Move(moveVector);
            if (collidesWithTiles)
            {
                Vector2 tempVect = Vector2.Zero;
                // Falling or still entities test the bottom row, rising or still entities test the
                // top row.
                if (velocity.Y >= 0 || getIntenseTileCheck())
                {
                    for (int j = minJ; j <= maxJ; j++)
                    {
                        if (GameState_Playing.CurrentLevel.Grid_Collision[maxI, j] >= 1
                            && GameState_Playing.CurrentLevel.Grid_Collision[maxI, j] <= 11)
                        {
                            tempVect = checkTile_Floor(j);
                            if (tempVect != Vector2.Zero) { onTileCollision_Floor(tempVect, GameState_Playing.CurrentLevel.Grid_Collision[maxI, j]); }
                        }
                        if (!Alive) { return; }
                    }
                }
                if (velocity.Y <= 0 || getIntenseTileCheck())
                {
                    for (int j = minJ; j <= maxJ; j++)
                    {
                        if (GameState_Playing.CurrentLevel.Grid_Collision[minI, j] >= 1
                            && GameState_Playing.CurrentLevel.Grid_Collision[minI, j] <= 10)
                        {
                            tempVect = checkTile_Ceiling(j);
                            if (tempVect != Vector2.Zero) { onTileCollision_Ceiling(tempVect, GameState_Playing.CurrentLevel.Grid_Collision[minI, j]); }
                        }
                        if (!Alive) { return; }
                    }
                }
            }
        }

        /// <summary>
        /// Works out how far to push the entity down out of the tile in the top row at column
        /// currentJ. The result is zero when there is no overlap or the code is not handled.
        /// </summary>
        protected Vector2 checkTile_Ceiling(int currentJ)
        {
            int tileNumber = GameState_Playing.CurrentLevel.Grid_Collision[minI, currentJ];
            tileCheckResult = Vector2.Zero;
            switch (tileNumber)
            {
                case 1:
                    tileCheckResult.X = 0;
                    // With tiles of 16 and MinY 40: 40 % 16 = 8, so the push is 16 - 8 + 1 = 9,
                    // and MinY becomes 49, one unit below the row boundary at 48.
                    tileCheckResult.Y = GameState_Playing.TILE_SIZE - (MinY % GameState_Playing.TILE_SIZE) + 1;
                    break;
                case 6: //Damage Tile
                    tileCheckResult.X = 0;
                    tileCheckResult.Y = GameState_Playing.TILE_SIZE - (MinY % GameState_Playing.TILE_SIZE) + 1;
                    break;
                case 7: //Ramp to Top-Left
                    int minY7 = minI * GameState_Playing.TILE_SIZE;
                    float relX7 = MaxX - currentJ * GameState_Playing.TILE_SIZE;
                    // relX / TILE_SIZE * TILE_SIZE equals relX, so the limit is the row top plus
                    // half the horizontal overlap. With row top 32 and relX 8 the limit is 36, and
                    // a MinY of 34 is pushed down by 36 - 34 + 2 = 4.
                    int checkHeight7 = (int)(minY7 + (relX7 / GameState_Playing.TILE_SIZE * GameState_Playing.TILE_SIZE) * .5f);
                    if (MinY < checkHeight7)
                    {
                        tileCheckResult.X = 0;
                        tileCheckResult.Y = checkHeight7 - MinY + 2;
                    }
                    break;
                case 8: //Ramp to Top-Right
                    int minY8 = minI * GameState_Playing.TILE_SIZE;
                    float relX8 = MaxX - currentJ * GameState_Playing.TILE_SIZE;
                    // Same as case 7 but raised by half a tile. Cases 9 and 10 measure relX from
                    // the tile's right edge back to MinX instead of from its left edge to MaxX.
                    int checkHeight8 = (int)(minY8 + (relX8 / GameState_Playing.TILE_SIZE * GameState_Playing.TILE_SIZE) * .5f + GameState_Playing.TILE_SIZE * .5f);
                    if (MinY < checkHeight8)
                    {
                        tileCheckResult.X = 0;
                        tileCheckResult.Y = checkHeight8 - MinY + 2;
                    }
                    break;
                case 9: //Ramp to Top-Left
                    int minY9 = minI * GameState_Playing.TILE_SIZE;
                    float relX9 = (currentJ + 1) * GameState_Playing.TILE_SIZE - MinX;
                    int checkHeight9 = (int)(minY9 + (relX9 / GameState_Playing.TILE_SIZE * GameState_Playing.TILE_SIZE) * .5f + GameState_Playing.TILE_SIZE * .5f);
                    if (MinY < checkHeight9)
                    {
                        tileCheckResult.X = 0;
                        tileCheckResult.Y = checkHeight9 - MinY + 2;
                    }
                    break;
                case 10: //Ramp to Top-Right
                    int minY10 = minI * GameState_Playing.TILE_SIZE;
                    float relX10 = (currentJ + 1) * GameState_Playing.TILE_SIZE - MinX;
                    int checkHeight10 = (int)(minY10 + (relX10 / GameState_Playing.TILE_SIZE * GameState_Playing.TILE_SIZE) * .5f);
                    if (MinY < checkHeight10)
                    {
                        tileCheckResult.X = 0;
                        tileCheckResult.Y = checkHeight10 - MinY + 2;
                    }
                    break;
            }
            return tileCheckResult;
        }

        /// <summary>
        /// Tile 6 is reported by the check but never moves or stops the entity.
        /// </summary>
        protected virtual void onTileCollision_Ceiling(Vector2 adjVector, int tileNumber)
        {
            if (tileNumber == 6) { return; }
            Move(adjVector, 1);
            if (Weight != 0)
                velocity.Y = 0;
            // On the ramp codes, a downward speed of at least 2 makes the entity leave the slanted
            // ceiling instead of resting under it.
            if (tileNumber >= 7 && tileNumber <= 10)
            {
                if (Velocity.Y < 2f) { velocity.Y = 2f; }
            }
        }

        /// <summary>
        /// Works out the upward push out of the tile in the bottom row at column currentJ. The
        /// result is negative when the entity must rise and zero when there is no contact.
        /// </summary>
        protected Vector2 checkTile_Floor(int currentJ)
        {
            int tileNumber = GameState_Playing.CurrentLevel.Grid_Collision[maxI, currentJ];
            tileCheckResult = Vector2.Zero;
            switch (tileNumber)
            {
                case 1:
                    tileCheckResult.X = 0;
                    // With tiles of 16 and MaxY 50: 50 % 16 = 2, so the push is -2.25, leaving
                    // MaxY at 47.75, just above the row boundary at 48.
                    tileCheckResult.Y = -(MaxY % GameState_Playing.TILE_SIZE + .25f);
                    break;
                case 11: //P-Through platform
                    tileCheckResult.X = 0;
                    tileCheckResult.Y = -(MaxY % GameState_Playing.TILE_SIZE + .25f);
                    // The platform is ignored when pass-through collision is off, while rising, or
                    // when the entity is more than three quarters of a tile deep. With tiles of 16
                    // that is 12, so an entity that is already mostly through drops on.
                    if (!collidesWithPassThruTiles || velocity.Y < 0 || Math.Abs(tileCheckResult.Y) > GameState_Playing.TILE_SIZE * .75f)
                        tileCheckResult.Y = 0;
                    break;
                case 2: //Ramp to Left-Bottom
                    // maxY2 is the gap from the entity's bottom to the row's bottom, less 3.
                    // atMaxY2 is half the overlap into the tile. With tiles of 16, row 3 (48 to
                    // 64), MaxY 60 and a relative X of 10: maxY2 = 1 and atMaxY2 = 5. Since 1 < 5,
                    // the push is 1 - 5 - 1 = -5.
                    int maxY2 = (int)((maxI + 1) * GameState_Playing.TILE_SIZE - 1 - MaxY) - 2;
                    int atMaxY2 = (int)((MaxX - currentJ * GameState_Playing.TILE_SIZE) / 2f);
                    if (maxY2 < atMaxY2 && atMaxY2 <= GameState_Playing.TILE_SIZE)
                    {
                        tileCheckResult.X = 0;
                        tileCheckResult.Y = maxY2 - atMaxY2 - 1;
                    }
                    break;
                case 3: //Ramp to Right-Bottom
                    int maxY3 = (int)((maxI + 1) * GameState_Playing.TILE_SIZE - 1 - MaxY) - 2;
                    // Same as case 2 but the surface starts half a tile higher. Cases 4 and 5
                    // measure from the tile's right edge back to MinX.
                    int atMaxY3 = (int)((MaxX - currentJ * GameState_Playing.TILE_SIZE) / 2f + GameState_Playing.TILE_SIZE / 2);
                    if (maxY3 < atMaxY3 && atMaxY3 <= GameState_Playing.TILE_SIZE)
                    {
                        tileCheckResult.X = 0;
                        tileCheckResult.Y = maxY3 - atMaxY3 - 1;
                    }
                    break;
                case 4: //Ramp to Left-Bottom
                    int maxY4 = (int)((maxI + 1) * GameState_Playing.TILE_SIZE - 1 - MaxY) - 2;
                    int atMaxY4 = (int)(((currentJ + 1) * GameState_Playing.TILE_SIZE - 1 - MinX) / 2f + GameState_Playing.TILE_SIZE / 2);
                    if (maxY4 < atMaxY4 && atMaxY4 <= GameState_Playing.TILE_SIZE)
                    {
                        tileCheckResult.X = 0;
                        tileCheckResult.Y = maxY4 - atMaxY4 - 1;
                    }
                    break;
                case 5: //Ramp to Right-Bottom
                    int maxY5 = (int)((maxI + 1) * GameState_Playing.TILE_SIZE - 1 - MaxY) - 2;
                    int atMaxY5 = (int)(((currentJ + 1) * GameState_Playing.TILE_SIZE - 1 - MinX) / 2f);
                    if (maxY5 < atMaxY5 && atMaxY5 <= GameState_Playing.TILE_SIZE)
                    {
                        tileCheckResult.X = 0;
                        tileCheckResult.Y = maxY5 - atMaxY5 - 1;
                    }
                    break;
                case 6: //Damage
                    tileCheckResult.X = 0;
                    tileCheckResult.Y = -(MaxY % GameState_Playing.TILE_SIZE + .25f);
                    break;
            }
            return tileCheckResult;
        }

        /// <summary>
        /// Tile 6 is skipped, and a weightless entity keeps its velocity. Every other floor contact
        /// applies the push and marks the entity as grounded.
        /// </summary>
        protected virtual void onTileCollision_Floor(Vector2 adjVector, int tileNumber)
        {
            if (tileNumber == 6) { return; }
            Move(adjVector, 1);
            onGround = true;

            // Codes 2 to 5 are slopes. The larger downward speed applies only while falling, so a
            // jump off a slope is not cancelled.
            if (tileNumber >= 2 && tileNumber <= 5)
            {
                onSlope = true;
                if (Velocity.Y > 0 && Weight != 0)
                    velocity.Y = Y_VELOCITY_ON_SLOPED_TILES;
            }
            else
            {
                if (Weight != 0)
                    velocity.Y = Y_VELOCITY_ON_FLAT_TILES;
            }
        }

        /// <summary>
        /// Checks the left column at row currentI. A plain solid tile gives a rightward push, while
        /// slope and slanted-ceiling codes give vertical pushes computed like the floor and ceiling
        /// checks.
        /// </summary>
        protected Vector2 checkTile_LeftSide(int currentI)
        {
            int tileNumber = GameState_Playing.CurrentLevel.Grid_Collision[currentI, minJ];
            tileCheckResult = Vector2.Zero;
            switch (tileNumber)
            {
                case 1:
                    // With tiles of 16 and MinX 35, the tile spans 32 to 48. 35 % 16 = 3, so the
                    // push is 16 - 3 + 1 = 14, putting MinX at 49.
                    tileCheckResult.X = GameState_Playing.TILE_SIZE - MinX % GameState_Playing.TILE_SIZE + 1;
                    tileCheckResult.Y = 0;
                    break;
                case 4: //Ramp to Left-Bottom
                    int maxY4 = (int)((maxI + 1) * GameState_Playing.TILE_SIZE - 1 - MaxY) - 2;
                    int atMaxY4 = (int)((((minJ + 1) * GameState_Playing.TILE_SIZE - 1 - MinX) / 2f) + GameState_Playing.TILE_SIZE / 2);
                    if (maxY4 < atMaxY4 && atMaxY4 <= GameState_Playing.TILE_SIZE)
                    {
                        tileCheckResult.X = 0;
                        tileCheckResult.Y = maxY4 - atMaxY4 - 1;
                    }
                    break;
                case 5: //Ramp to Right-Bottom
                    int maxY5 = (int)((maxI + 1) * GameState_Playing.TILE_SIZE - 1 - MaxY) - 2;
                    int atMaxY5 = (int)(((minJ + 1) * GameState_Playing.TILE_SIZE - 1 - MinX) / 2f);
                    if (maxY5 < atMaxY5 && atMaxY5 <= GameState_Playing.TILE_SIZE)
                    {
                        tileCheckResult.X = 0;
                        tileCheckResult.Y = maxY5 - atMaxY5 - 1;
                    }
                    break;
                case 6: //Damage Tile
                    tileCheckResult.X = GameState_Playing.TILE_SIZE - MinX % GameState_Playing.TILE_SIZE + 1;
                    tileCheckResult.Y = 0;
                    break;
                case 9: //Ramp to Top-Right
                    int minY9 = minI * GameState_Playing.TILE_SIZE;
                    float relX9 = (minJ + 1) * GameState_Playing.TILE_SIZE - MinX;
                    int checkHeight9 = (int)(minY9 + (relX9 / GameState_Playing.TILE_SIZE * GameState_Playing.TILE_SIZE) * .5f + GameState_Playing.TILE_SIZE * .5f);
                    if (MinY < checkHeight9)
                    {
                        tileCheckResult.X = 0;
                        tileCheckResult.Y = checkHeight9 - MinY + 2;
                    }
                    break;
                case 10: //Ramp to Top-Left
                    int minY10 = minI * GameState_Playing.TILE_SIZE;
                    float relX10 = (minJ + 1) * GameState_Playing.TILE_SIZE - MinX;
                    int checkHeight10 = (int)(minY10 + (relX10 / GameState_Playing.TILE_SIZE * GameState_Playing.TILE_SIZE) * .5f);
                    if (MinY < checkHeight10)
                    {
                        tileCheckResult.X = 0;
                        tileCheckResult.Y = checkHeight10 - MinY + 2;
                    }
                    break;
            }
            return tileCheckResult;
        }

        /// <summary>
        /// Only code 1 counts as a wall. Codes 4 and 5 met from the side act as floor slopes, and
        /// codes 9 and 10 act as slanted ceilings that push the entity down.
        /// </summary>
        protected virtual void onTileCollision_LeftSide(Vector2 adjVector, int tileNumber)
        {
            if (tileNumber == 6) { return; }
            Move(adjVector, 1);
            if (tileNumber == 1) { onWall = true; }
            if (tileNumber >= 4 && tileNumber <= 5)
            {
                onGround = true;
                onSlope = true;
                if (Velocity.Y > 0 && Weight != 0)
                    velocity.Y = Y_VELOCITY_ON_SLOPED_TILES;
            }
            if (tileNumber >= 9 && tileNumber <= 10)
            {
                if (Velocity.Y <= 2f) { velocity.Y = 2f; }
            }
        }

        /// <summary>
        /// Mirror of checkTile_LeftSide for the right column, using floor slope codes 2 and 3 and
        /// ceiling codes 7 and 8.
        /// </summary>
        protected Vector2 checkTile_RightSide(int currentI)
        {
            int tileNumber = GameState_Playing.CurrentLevel.Grid_Collision[currentI, maxJ];
            tileCheckResult = Vector2.Zero;
            switch (tileNumber)
            {
                case 1:
                    // With tiles of 16 and MaxX 50: 50 % 16 = 2, so the push is -3, giving MaxX
                    // 47, one unit left of the boundary at 48.
                    tileCheckResult.X = -(MaxX % GameState_Playing.TILE_SIZE + 1);
                    tileCheckResult.Y = 0;
                    break;
                case 2: //Ramp to Left-Bottom
                    int maxY2 = (int)((maxI + 1) * GameState_Playing.TILE_SIZE - 1 - MaxY) - 2;
                    int atMaxY2 = (int)((MaxX - maxJ * GameState_Playing.TILE_SIZE) / 2f);
                    if (maxY2 < atMaxY2 && atMaxY2 <= GameState_Playing.TILE_SIZE)
                    {
                        tileCheckResult.X = 0;
                        tileCheckResult.Y = maxY2 - atMaxY2 - 1;
                    }
                    break;
                case 3: //Ramp to Right-Bottom
                    int maxY3 = (int)((maxI + 1) * GameState_Playing.TILE_SIZE - 1 - MaxY) - 2;
                    int atMaxY3 = (int)((MaxX - maxJ * GameState_Playing.TILE_SIZE) / 2f + GameState_Playing.TILE_SIZE / 2);
                    if (maxY3 < atMaxY3 && atMaxY3 <= GameState_Playing.TILE_SIZE)
                    {
                        tileCheckResult.X = 0;
                        tileCheckResult.Y = maxY3 - atMaxY3 - 1;
                    }
                    break;
                case 6: //Damage Tile
                    tileCheckResult.X = -(MaxX % GameState_Playing.TILE_SIZE + 1);
                    tileCheckResult.Y = 0;
                    break;
                case 7: //Ramp to Top-Left
                    int minY7 = minI * GameState_Playing.TILE_SIZE;
                    float relX7 = MaxX - maxJ * GameState_Playing.TILE_SIZE;
                    int checkHeight7 = (int)(minY7 + (relX7 / GameState_Playing.TILE_SIZE * GameState_Playing.TILE_SIZE) * .5f);
                    if (MinY < checkHeight7)
                    {
                        tileCheckResult.X = 0;
                        tileCheckResult.Y = checkHeight7 - MinY + 2;
                    }
                    break;
                case 8: //Ramp to Top-Right
                    int minY8 = minI * GameState_Playing.TILE_SIZE;
                    float relX8 = MaxX - maxJ * GameState_Playing.TILE_SIZE;
                    int checkHeight8 = (int)(minY8 + (relX8 / GameState_Playing.TILE_SIZE * GameState_Playing.TILE_SIZE) * .5f + GameState_Playing.TILE_SIZE * .5f);
                    if (MinY < checkHeight8)
                    {
                        tileCheckResult.X = 0;
                        tileCheckResult.Y = checkHeight8 - MinY + 2;
                    }
                    break;
            }
            return tileCheckResult;
        }

        /// <summary>
        /// Mirror of onTileCollision_LeftSide. Code 1 sets onWall, codes 2 and 3 ground the entity
        /// on a slope, and codes 7 and 8 push it downward.
        /// </summary>
        protected virtual void onTileCollision_RightSide(Vector2 adjVector, int tileNumber)
        {
            if (tileNumber == 6) { return; }
            Move(adjVector, 1);
            if (tileNumber == 1) { onWall = true; }
            if (tileNumber >= 2 && tileNumber <= 3)
            {
                onGround = true;
                onSlope = true;
                if (Velocity.Y > 0 && Weight != 0)
                    velocity.Y = Y_VELOCITY_ON_SLOPED_TILES;
            }
            if (tileNumber >= 7 && tileNumber <= 8)
            {
                if (Velocity.Y <= 2f) { velocity.Y = 2f; }
            }
        }


        /// <summary>
        /// Skips dead entities, those flagged to ignore all collisions, and the entity itself.
        /// </summary>
        protected virtual bool isRelevant(Entity entity)
        {
            if (!entity.Alive || entity.IgnoreAllCollisions || entity == this) { return false; }
            return true;
        }

        /// <summary>
        /// Visits every active entity and stops once this entity is dead. Only this entity is
        /// moved, because the other side responds in its own Update.
        /// </summary>
        protected virtual void collideWithEntities()
        {
            foreach (Entity e in MIRIZOEntityEngine.ActiveEntities)
            {
                if (!Alive) { break; }
                if (!isRelevant(e)) { continue; }
                Vector2 result = checkForCollisions(e);
                if (result != Vector2.Zero)
                {
                    onCollision(e, result);
                }
            }
        }

        /// <summary>
        /// Returns the shortest push that separates this entity from other, or zero. Sloped floors
        /// are resolved here directly and always return zero.
        /// </summary>
        protected Vector2 checkForCollisions(Entity other)
        {
            Vector2 distVect = Center - other.Center;
            // Cheap circle test first. If the centers are farther apart than the two radii
            // combined, the boxes cannot overlap.
            if (distVect.Length() > Radius + other.Radius) { return Vector2.Zero; }
            // onSlopeCollision calls onCollision itself, and the zero return keeps
            // collideWithEntities from applying a second push.
            if (other is SlopedFloor)
            {
                if(MinX < other.MaxX && MaxX > other.MinX && MinY < other.MaxY && MaxY > other.MinY)
                {
                    onSlopeCollision((SlopedFloor)other);
                }
                return Vector2.Zero;
            }
            helperVector = Vector2.Zero;
            if (MinX < other.MaxX && MaxX > other.MinX && MinY < other.MaxY && MaxY > other.MinY)
            {
                float bestDist = 0f;
                if (Center.X < other.Center.X)
                {
                    bestDist = other.MinX - MaxX;
                }
                else
                {
                    bestDist = other.MaxX - MinX;
                }
                helperVector.X = 1;
                helperVector.Y = 0;
                float testDist;
                if (Center.Y < other.Center.Y)
                {
                    testDist = other.MinY - MaxY;
                }
                else
                {
                    testDist = other.MaxY - MinY;
                }

                // Prefers the vertical push unless it is at least 4 longer than the horizontal
                // one. X = -6 and Y = -9 give 9 < 10, so (0, -9) is returned, and landing on an
                // edge resolves upward instead of sideways.
                if (Math.Abs(testDist) < Math.Abs(bestDist) + 4)
                {
                    bestDist = testDist;
                    helperVector.X = 0;
                    helperVector.Y = 1;
                }
                helperVector *= bestDist;
                return helperVector;
            }
            return helperVector;
        }

        /// <summary>
        /// A push against the direction of motion cancels that velocity component. Landing sets a
        /// small downward speed, or the slope speed on a SlopedFloor, only when weight is positive,
        /// then applies the push without time scaling.
        /// </summary>
        protected virtual void onCollision(Entity other, Vector2 adjVector)
        {
            if (velocity.Y > 0 && adjVector.Y < 0)
            {
                if (Weight > 0)
                {
                    if (other is SlopedFloor)
                    {
                        velocity.Y = Y_VELOCITY_ON_SLOPED_TILES;
                    }
                    else
                    {
                        velocity.Y = 2f;
                    }
                }
                onGround = true;
            }
            if (velocity.Y < 0 && adjVector.Y > 0)
            {
                velocity.Y = 0;
            }
            if ((velocity.X < 0 && adjVector.X > 0)
                || (velocity.X > 0 && adjVector.X < 0))
            {
                velocity.X = 0;
            }
            Move(adjVector, 1);
        }

        /// <summary>
        /// Finds the slope surface height under the entity's center and lifts the entity so that
        /// its bottom sits on it. SlopedFloor instances with a negative MinX are ignored.
        /// </summary>
        protected void onSlopeCollision(SlopedFloor other)
        {
            if (other.MinX < 0) { return; }
            float totalDist = other.MaxX - other.MinX;
            float relDist = Center.X - other.MinX;
            float percent = relDist / totalDist;
            float convertedPercent = percent * 2f - 1;
            // The center's position across the floor maps from -1 at the left edge to +1 at the
            // right edge. With center Y 100, height 40, RotationPercent 0.5 and the center three
            // quarters across: 0.5 * 0.5 * 20 gives a surface at 105.
            float checkHeight = other.Center.Y + convertedPercent * (other.RotationPercent * other.Height / 2);
            // An entity whose top is already below the surface is left alone, so it can pass under
            // the slope.
            if (MinY > checkHeight) { return; }
            if (MaxY > checkHeight)  //The entity is colliding with the slope
            {
                Vector2 slopeAdjVect = new Vector2(0, checkHeight - height / 2 - center.Y);
                onCollision(other, slopeAdjVect);
            }
        }
        #endregion

        /// <summary>
        /// Subclasses that override this replace the hitbox overlay unless they call the base
        /// method. With the cheat flag on, the box is drawn translucent grey at MinX/MinY.
        /// </summary>
        public virtual void Draw(SpriteBatch spriteBatch) 
        {
            if (MIRIZOCheatEngine.DrawHitboxes)
                spriteBatch.Draw(Game1.Empty, new Rectangle((int)MinX, (int)MinY, width, height), new Color(128, 128, 128, 128));
        }
    }
}
