/*
 * Runs a small physics blob enemy that first plays an emerging animation facing one of four
 * directions, then launches itself and moves under rotated gravity, bouncing off tiles, moving
 * platforms and other blobs. SetDirection arms the blob; Update advances the Emerging animation
 * until doneEmerging enables collisions, sets the launch velocity and switches to Idle. After
 * that, each Update clamps velocity, adds gravity, resolves tile contacts one axis at a time in
 * moveAndRespondToTiles, then resolves entity contacts through onCollision. The wall and ground
 * flags set during the tile pass are read by onCollision in the same frame, so tile resolution
 * must run first. The blob removes itself when it stays off screen, drifts far left of the view,
 * or touches too many blobs in one frame.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    public class E_5_PhysBlobSmall : Enemy
    {
        #region Fields

        protected Texture2D spriteSheet;

        /// <summary>
        /// Emerging until doneEmerging runs, then Idle; this picks the Update branch and which
        /// sprite Draw uses.
        /// </summary>
        BlobState blobState;
        /// <summary>
        /// Stays None until SetDirection is called; the ordering of BlobDirection must match the
        /// spawner's enum, because the value arrives as an int.
        /// </summary>
        BlobDirection blobDirection = BlobDirection.None;

        /// <summary>
        /// Milliseconds spent continuously outside the camera view while Idle; reset to zero
        /// whenever the centre is back inside the view.
        /// </summary>
        float killTimer;

        /// <summary>
        /// Current sprite column: 0 to 6 while emerging (reaching 6 ends it), 0 to 3 looping while
        /// idle.
        /// </summary>
        int animFrameX;
        float animTimer;

        /// <summary>
        /// Number of blob-to-blob contacts resolved this frame; cleared at the start of Update and
        /// compared against MAX_SIMULTANEOUS_COLLISIONS at the end.
        /// </summary>
        int collisionCounter;

        /// <summary>
        /// Scratch vector that holds one axis of movement at a time, so horizontal and vertical
        /// tile collisions are resolved separately.
        /// </summary>
        Vector2 moveVector_SPECIAL = Vector2.Zero;

        /// <summary>
        /// Set by the tile side handlers during moveAndRespondToTiles; onCollision uses them to
        /// discard blob pushes toward a side already in tile contact.
        /// </summary>
        bool onWall_Left;
        bool onWall_Right;

        Vector2 blobMoveVector = Vector2.Zero;

        #endregion

        #region Constructor(s) & Load

        /// <summary>
        /// Starts with zero weight and with entity and tile collisions off; doneEmerging turns on
        /// the real weight and collisions once the emerge animation ends.
        /// </summary>
        public E_5_PhysBlobSmall()
        {
            this.Width = 80;
            this.Height = 80;

            this.weight = 0f;

            this.maxHealth = 8;
            this.damage = 10;

            alwaysUpdate = true;

            collidesWithEntities = false;
            collidesWithTiles = false;
            collidesWithPassThruTiles = true;
        }
        public override int GetDrawOrder()
        {
            return 190;
        }
        protected override void loadContent()
        {
            spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Enemies/enemies");

            base.loadContent();
        }

        #endregion

        float WEIGHT { get { return 1.2f; } }
        /// <summary>
        /// Launch and sprite angle for each direction: Up 0, Down 180, Left -90, Right +90 degrees;
        /// None also gives 0.
        /// </summary>
        float rotationRad
        {
            get
            {
                switch (blobDirection)
                {
                    case BlobDirection.Down:
                        return MathHelper.ToRadians(180);
                    case BlobDirection.Left:
                        return MathHelper.ToRadians(-90f);
                    case BlobDirection.Right:
                        return MathHelper.ToRadians(90f);
                    default:
                        return 0f;
                }
            }
        }
        /// <summary>
        /// Arms a freshly made blob. It clears collisions and restarts the Emerging animation, so
        /// it must be called after the entity is created and before it starts moving.
        /// </summary>
        public void SetDirection(int blobDirection)
        {
            ignoreAllCollisions = true;
            collidesWithTiles = false;
            collidesWithEntities = false;

            // Clamped to 0..3, so a direction passed in this way is never None.
            blobDirection = (int)MathHelper.Clamp(blobDirection, 0, 3);

            this.blobDirection = (BlobDirection)blobDirection;

            animFrameX = 0;
            animTimer = 0f;

            blobState = BlobState.Emerging;
        }

        /// <summary>
        /// Read from the difficulty engine on every access, so a change in difficulty takes effect
        /// on the next frame's speed cap.
        /// </summary>
        int MAX_SPEED { get { return MIRIZODifficultyEngine.GetValue(E_5_BlobSpawner._physSmallBlobSpeedMax); } }
        int MIN_INIT_SPEED { get { return 3; } }
        int MAX_INIT_SPEED { get { return 5; } }
        int ROTATION_VARIANCE_DEG { get { return 5; } }
        /// <summary>
        /// Ends the emerge phase by turning on collisions and gravity weight and launching the blob
        /// outward along its direction.
        /// </summary>
        private void doneEmerging()
        {
            MIRIZOAudioEngine.PlaySound("Small Blob Out Of Pipe", Center);

            ignoreAllCollisions = false;
			collidesWithEntities = true;
			collidesWithTiles = true;

            // Random.Next excludes its upper bound, so the speed is 3 or 4 and the angle jitter is
            // -5..4 degrees. For example, speed 4 facing Right rotates (0,-4) by +90 degrees to
            // about (4,0); facing Left it gives (-4,0).
            Velocity = Vector2.Transform(new Vector2(0f, -Game1.RandomNumber.Next(MIN_INIT_SPEED, MAX_INIT_SPEED)), Matrix.CreateRotationZ(rotationRad + MathHelper.ToRadians(Game1.RandomNumber.Next(-ROTATION_VARIANCE_DEG, ROTATION_VARIANCE_DEG))));
            if (blobDirection == BlobDirection.Up)
            {
                Velocity *= 1.5f;
            }
            // Shifts the blob out by one Radius along its facing so it leaves the spawner's mouth
            // instead of overlapping it.
            center += Vector2.Transform(new Vector2(0f, -Radius), Matrix.CreateRotationZ(rotationRad));

            weight = WEIGHT;

            animFrameX = 0;
            animTimer = 0f;

            blobState = BlobState.Idle;
        }

        float CULL_DISTANCE { get { return 3200f; } }
        int KILL_ONCE_OFFSCREEN_FOR { get { return 2500; } }
        /// <summary>
        /// Resets every per-life field, so a reused instance restarts in Emerging with no direction
        /// until SetDirection is called again.
        /// </summary>
        public override void Initialize()
        {
            blobState = BlobState.Emerging;
            blobDirection = BlobDirection.None;

            weight = 0f;

            killTimer = 0f;

            animFrameX = 0;
            animTimer = 0f;

            collisionCounter = 0;

            onWall_Left = false;
            onWall_Right = false;

            moveVector_SPECIAL = Vector2.Zero;
            blobMoveVector = Vector2.Zero;

            base.Initialize();
        }
        /// <summary>
        /// World gravity rotated by twice the negative camera rotation; a zero camera rotation
        /// leaves gravity unchanged.
        /// </summary>
        Vector2 BlobGravity { get { return Vector2.Transform(GameState_Playing.Gravity, Matrix.CreateRotationZ(-Game1.Camera.Rotation * 2f)); } }
        /// <summary>
        /// Dead blobs do nothing. The state branch runs first, then velocity clamping, gravity,
        /// tile movement, and finally entity collision; the blob-contact limit is checked only
        /// after all of these.
        /// </summary>
        public override void Update(float elapsedTimeMilliseconds)
        {
            if (!Alive)
            {
                return;
            }

            // Reset every frame, so the limit counts contacts within a single frame, not across
            // frames.
            collisionCounter = 0;

            switch (blobState)
            {
                case BlobState.Emerging:
                    animTimer += elapsedTimeMilliseconds;
                    // Advances one frame every 62 ms; frame 6 is reached after roughly 372 ms,
                    // which ends the emerge phase.
                    if (animTimer >= 62)
                    {
                        animFrameX++;
                        animTimer = 0f;
                    }
                    if (animFrameX > 5)
                    {
                        doneEmerging();
                    }
                    break;
                case BlobState.Idle:
                    // Removes the blob once its centre is more than 512 units left of the view's
                    // left edge.
                    if (Center.X < Game1.Camera.ViewArea.Left - 512)
                    {
                        alive = false;
                    }

                    // Loops frames 0 to 3 at 62 ms each.
                    animTimer += elapsedTimeMilliseconds;
                    if (animTimer >= 62)
                    {
                        animFrameX++;
                        if (animFrameX > 3)
                        {
                            animFrameX = 0;
                        }
                        animTimer = 0f;
                    }

                    // Far-left culling calls KillMe and leaves Update at once, skipping physics
                    // for this frame.
                    if (Center.X < Game1.Camera.ViewArea.Left - CULL_DISTANCE)
                    {
                        KillMe();
                        return;
                    }
                    else if (Center.X < Game1.Camera.ViewArea.Left || Center.X > Game1.Camera.ViewArea.Right || Center.Y < Game1.Camera.ViewArea.Top || Center.Y > Game1.Camera.ViewArea.Bottom)
                    {
                        // Anywhere outside the view rectangle counts; after more than 2500 ms in a
                        // row outside it, the blob is removed.
                        killTimer += elapsedTimeMilliseconds;
                        if (killTimer > KILL_ONCE_OFFSCREEN_FOR)
                        {
                            alive = false;
                        }
                    }
                    else
                    {
                        killTimer = 0f;
                    }
                    break;
            }

            damageTakenThisFrame_P1 = 0;
            damageTakenThisFrame_P2 = 0;
            damageTakenThisFrame_Other = 0;

            //cap vector
            if (velocity.X > 30f)
            {
                velocity.X = 30;
            }
            else if (velocity.X < -30f)
            {
                velocity.X = -30;
            }
            if (velocity.Y > 30f)
            {
                velocity.Y = 30;
            }
            else if (velocity.Y < -30f)
            {
                velocity.Y = -30;
            }

            //cap speed
            if (Velocity.Length() > MAX_SPEED)
            {
                // After clamping each axis to ±30, the overall length is capped; a velocity of
                // (30,30) has length about 42.4 and is scaled down to MAX_SPEED in the same
                // direction.
                Velocity = MIRIZOUtility.SafeNormalize(Velocity) * MAX_SPEED;
            }

            // Gravity is added after the caps, so this frame's movement can exceed MAX_SPEED by up
            // to one gravity step.
            Velocity += BlobGravity * Weight;

            // Tile resolution must run before entity collision, because it sets the onGround and
            // onWall flags that onCollision reads.
            moveAndRespondToTiles(elapsedTimeMilliseconds);

            if (collidesWithEntities)
            {
                collideWithEntities_SPECIAL();
            }

            // A blob squeezed by eight or more blobs in one frame is removed.
            if (collisionCounter >= MAX_SIMULTANEOUS_COLLISIONS)
            {
                alive = false;
            }
        }

        int MIN_BOUNCE_VELOCITY { get { return 12; } }
        float BOUNCE_FACTOR { get { return .4f; } }
        /// <summary>
        /// Limits entity collision to small blobs, large blobs and moving platforms, on top of
        /// whatever the base filter allows.
        /// </summary>
        protected override bool isRelevant(Entity entity)
        {
            return (((entity is E_5_PhysBlobSmall) || (entity is E_5_PhysBlobLarge) || (entity is WE_SpaceMovingPlatform))
                && base.isRelevant(entity));
        }
        /// <summary>
        /// Walks the active entities. Platforms use the base box check and blobs use a circle
        /// check, and each non-zero push is resolved right away, so later checks see the already
        /// moved position.
        /// </summary>
        void collideWithEntities_SPECIAL()
        {
            Vector2 adjVector = Vector2.Zero;

            foreach (Entity entity in MIRIZOEntityEngine.ActiveEntities)
            {
                // Stops early once a collision has removed this blob.
                if (!this.Alive)
                {
                    break;
                }

                if (!isRelevant(entity))
                {
                    continue;
                }

                if (entity is WE_SpaceMovingPlatform)
                {
                    adjVector = checkForCollisions(entity);
                }
                else
                {
                    adjVector = checkForCollision_BLOBS(entity);
                }

                if (adjVector != Vector2.Zero)
                {
                    onCollision(entity, adjVector);
                }
            }
        }
        float COLLISION_CHECK_BUFFER { get { return 0f; } }
        /// <summary>
        /// Circle overlap test: it returns a push that moves this blob directly away from the other
        /// by their overlap depth, or zero when they do not touch.
        /// </summary>
        Vector2 checkForCollision_BLOBS(Entity other)
        {
            // For example, radii 40 and 60 at distance 90 give depth 10, so the push is 10 units
            // along the unit vector from the other's centre to this one's. The buffer is
            // subtracted from each radius and is currently 0.
            if ((Center - other.Center).Length() > (Radius - COLLISION_CHECK_BUFFER) + (other.Radius - COLLISION_CHECK_BUFFER))
            {
                return Vector2.Zero;
            }

            Vector2 normalVec = MIRIZOUtility.SafeNormalize(Center - other.Center);
            float depth = (Radius - COLLISION_CHECK_BUFFER) + (other.Radius - COLLISION_CHECK_BUFFER) - (Center - other.Center).Length();

            return normalVec * depth;
        }
        int MAX_SIMULTANEOUS_COLLISIONS { get { return 8; } }
        /// <summary>
        /// Resolves one entity contact by changing velocity according to the kind of entity hit,
        /// then applying the push.
        /// </summary>
        protected override void onCollision(Entity other, Vector2 adjVector)
        {
            // Discards push components toward a side that tile contact already holds this frame,
            // and downward pushes while grounded.
            if ((onWall_Left && adjVector.X > 0) || (onWall_Right && adjVector.X < 0))
            {
                adjVector.X = 0;
            }
            if (OnGround && adjVector.Y > 0f)
            {
                adjVector.Y = 0f;
            }

            // A platform contact counts as a solid surface: a hard impact bounces, and a gentle
            // one carries the blob along with the platform.
            if (other is WE_SpaceMovingPlatform)
            {
                //side
                if (adjVector.X != 0f)
                {
                    onWall = true;
                    if (adjVector.X > 0f)
                    {
                        onWall_Right = true;
                        // Impacts faster than 12 reverse and keep 40 percent of the speed; for
                        // example, -20 becomes 8.
                        if (Velocity.X < -MIN_BOUNCE_VELOCITY)
                        {
                            this.velocity.X *= -BOUNCE_FACTOR;
                        }
                        else
                        {
                            // When the platform moves faster in the blob's direction, the blob
                            // gains 0.2 per frame scaled by time speed.
                            if (other.Velocity.X > this.Velocity.X)
                            {
                                this.velocity.X += 0.2f * MIRIZOTimeEngine.TimeSpeed;
                            }
                        }
                    }
                    if (adjVector.X < 0f)
                    {
                        onWall_Left = true;
                        if (Velocity.X > MIN_BOUNCE_VELOCITY)
                        {
                            this.velocity.X *= -BOUNCE_FACTOR;
                        }
                        else
                        {
                            if (other.Velocity.X < this.Velocity.X)
                            {
                                this.velocity.X -= 0.2f * MIRIZOTimeEngine.TimeSpeed;
                            }
                        }
                    }
                }

                //floor/ceiling
                if (adjVector.Y != 0f)
                {
                    if (adjVector.Y < 0f)
                    {
                        // Counts as grounded only when the blob is moving downward onto the
                        // platform.
                        if (velocity.Y > 0)
                        {
                            onGround = true;
                        }

                        if (Velocity.Y > MIN_BOUNCE_VELOCITY)
                        {
                            this.velocity.Y *= -BOUNCE_FACTOR;
                        }
                        else
                        {
                            // Otherwise the blob takes the platform's vertical speed when the
                            // platform is moving up faster than the blob.
                            if (other.Velocity.Y < this.Velocity.Y)
                            {
                                this.velocity.Y = other.Velocity.Y;
                            }
                        }

                        // A platform moving more than 1 horizontally drags a resting blob 0.2 per
                        // frame in its direction.
                        if (Math.Abs(other.Velocity.X) > 1f)
                        {
                            if (other.Velocity.X > 0f)
                            {
                                this.velocity.X += 0.2f * MIRIZOTimeEngine.TimeSpeed;
                            }
                            else
                            {
                                this.velocity.X -= 0.2f * MIRIZOTimeEngine.TimeSpeed;
                            }
                        }
                        else
                        {
                            // Otherwise applies 1 percent friction scaled by time speed; at time
                            // speed 1, 10 becomes 9.9.
                            this.velocity.X += (this.velocity.X * 0.99f - this.velocity.X) * MIRIZOTimeEngine.TimeSpeed;
                        }
                    }
                }
            }
            else
            {

                //floor/ceiling
                if (adjVector.Y < 0f)
                {
                    //floor

                    this.velocity.Y *= 0.75f;
                    // Resting on another blob whose centre lies below this blob's bottom edge
                    // pushes it 0.25 away from that centre, unless sideways gravity beyond 0.05
                    // pulls the other way, so stacked blobs slide off each other.
                    if (MaxY < other.Center.Y)
                    {
                        if (Center.X <= other.Center.X && BlobGravity.X <= 0.05f)
                        {
                            this.velocity.X -= 0.25f * MIRIZOTimeEngine.TimeSpeed;
                        }
                        else if (Center.X > other.Center.X && BlobGravity.X >= -0.05f)
                        {
                            this.velocity.X += 0.25f * MIRIZOTimeEngine.TimeSpeed;
                        }
                    }
                }

                // Blob pushes are applied at only 10 percent (horizontally only when not on a
                // wall), so overlapping blobs separate over several frames; for example, a 10 unit
                // overlap moves this blob 1 unit.
                if (!this.OnWall)
                {
                    adjVector.X *= 0.1f;
                }
                adjVector.Y *= 0.1f;

                //side
                if (adjVector.X != 0f)
                {
                    // When the other blob is moving faster horizontally and the push runs against
                    // sideways gravity, this blob's horizontal speed is cut to 75 percent.
                    if (Math.Abs(other.Velocity.X) > Math.Abs(Velocity.X))
                    {
                        if (    (adjVector.X < 0f && BlobGravity.X > 0f)    ||  (adjVector.X > 0f && BlobGravity.X < 0f)    )
                        {
                            this.velocity.X *= .75f;
                        }
                    }
                }

                // Only blob contacts count toward the per-frame limit; platform contacts do not.
                collisionCounter++;
            }

            Move(adjVector, 1f);
        }

        /// <summary>
        /// Moves along X, resolves left and right tiles, then moves along Y and resolves floor and
        /// ceiling tiles. Doing this one axis at a time keeps a corner contact from being treated
        /// as both a wall and a floor.
        /// </summary>
        protected override void moveAndRespondToTiles(float elapsedTimeMilliseconds)
        {
            // Contact flags describe only this frame, so they are cleared before any movement.
            moveVector_SPECIAL = Vector2.Zero;

            onGround = false;
            onSlope = false;
            onWall = false;
            onWall_Left = false;
            onWall_Right = false;

            moveVector_SPECIAL.X = Velocity.X;
            moveVector_SPECIAL.Y = 0f;

            Move(moveVector_SPECIAL);

            if (CollidesWithTiles)
            {
                Vector2 adjVector = Vector2.Zero;

                // Scans Grid_Collision at minJ for every index from minI to maxI. Values 1 to 10
                // count as solid for sides.
                for (int j = minI; j <= maxI; j++)
                {
                    if (GameState_Playing.CurrentLevel.Grid_Collision[j, minJ] >= 1 && GameState_Playing.CurrentLevel.Grid_Collision[j, minJ] <= 10)
                    {
                        adjVector = checkTile_LeftSide(j);
                        if (adjVector != Vector2.Zero)
                        {
                            onTileCollision_LeftSide(adjVector, GameState_Playing.CurrentLevel.Grid_Collision[j, minJ]);
                        }
                    }
                    // A tile handler may have removed the blob, so scanning stops immediately.
                    if (!Alive)
                    {
                        return;
                    }
                }
                for (int k = minI; k <= maxI; k++)
                {
                    if (GameState_Playing.CurrentLevel.Grid_Collision[k, maxJ] >= 1 && GameState_Playing.CurrentLevel.Grid_Collision[k, maxJ] <= 10)
                    {
                        adjVector = checkTile_RightSide(k);
                        if (adjVector != Vector2.Zero)
                        {
                            onTileCollision_RightSide(adjVector, GameState_Playing.CurrentLevel.Grid_Collision[k, maxJ]);
                        }
                    }
                    if (!Alive)
                    {
                        return;
                    }
                }
            }

            moveVector_SPECIAL.X = 0f;
            moveVector_SPECIAL.Y = Velocity.Y;

            Move(moveVector_SPECIAL);

            if (collidesWithTiles)
            {
                Vector2 adjVector = Vector2.Zero;

                // The floor row is checked when the blob is falling or still, or whenever
                // getIntenseTileCheck asks for it; values up to 11 count as floor.
                if (velocity.Y >= 0 || getIntenseTileCheck())
                {
                    for (int l = minJ; l <= maxJ; l++)
                    {
                        if (GameState_Playing.CurrentLevel.Grid_Collision[maxI, l] >= 1 && GameState_Playing.CurrentLevel.Grid_Collision[maxI, l] <= 11)
                        {
                            adjVector = checkTile_Floor(l);
                            if (adjVector != Vector2.Zero)
                            {
                                onTileCollision_Floor(adjVector, GameState_Playing.CurrentLevel.Grid_Collision[maxI, l]);
                            }
                        }
                        if (!Alive)
                        {
                            return;
                        }
                    }
                }

                // The ceiling row is checked when the blob is rising or still, or whenever
                // getIntenseTileCheck asks for it.
                if (velocity.Y <= 0 || getIntenseTileCheck())
                {
                    for (int m = minJ; m <= maxJ; m++)
                    {
                        if (GameState_Playing.CurrentLevel.Grid_Collision[minI, m] >= 1 && GameState_Playing.CurrentLevel.Grid_Collision[minI, m] <= 10)
                        {
                            adjVector = checkTile_Ceiling(m);
                            if (adjVector != Vector2.Zero)
                            {
                                onTileCollision_Ceiling(adjVector, GameState_Playing.CurrentLevel.Grid_Collision[minI, m]);
                            }
                        }
                        if (!Alive)
                        {
                            return;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Pushes the blob out of a floor tile, marks it grounded, then applies bounce and per-tile
        /// sideways effects.
        /// </summary>
        protected override void onTileCollision_Floor(Vector2 adjVector, int tileNumber)
        {
            // Tile value 6 is skipped entirely: no push and no velocity change.
            if (tileNumber == 6)
            {
                return;
            }
            else
            {
                Move(adjVector);
            }
            onGround = true;

            // Landing faster than 12 bounces at 40 percent (20 becomes -8); slower landings set
            // vertical speed to 2 rather than 0.
            if (Velocity.Y > MIN_BOUNCE_VELOCITY)
            {
                this.velocity.Y *= -BOUNCE_FACTOR;
            }
            else
            {
                this.velocity.Y = 2f;
            }

            // Tile 1 applies 1.5 percent horizontal friction, scaled by time speed.
            if (tileNumber == 1)
            {
                this.velocity.X += (this.velocity.X * 0.985f - this.velocity.X) * MIRIZOTimeEngine.TimeSpeed;
            }
            // Tiles 2 and 3 push the blob 0.75 left, and tiles 4 and 5 push it 0.75 right, unless
            // sideways gravity above 0.05 points the other way.
            if (tileNumber == 2 || tileNumber == 3)
            {
                if (BlobGravity.X <= .05f)
                {
                    this.velocity.X -= .75f * MIRIZOTimeEngine.TimeSpeed;
                }
            }
            if (tileNumber == 4 || tileNumber == 5)
            {
                if (BlobGravity.X >= -.05f)
                {
                    this.velocity.X += .75f * MIRIZOTimeEngine.TimeSpeed;
                }
            }
        }
        /// <summary>
        /// Pushes the blob out of a ceiling tile and cancels any upward speed, without bouncing.
        /// </summary>
        protected override void onTileCollision_Ceiling(Vector2 adjVector, int tileNumber)
        {
            if (tileNumber == 6)
            {
                return;
            }
            else
            {
                Move(adjVector);
            }

            if (Velocity.Y < 0f)
            {
                this.velocity.Y = 0f;
            }
        }
        /// <summary>
        /// Pushes the blob out of a tile on its left and sets onWall_Right, which onCollision uses
        /// to drop positive X pushes.
        /// </summary>
        protected override void onTileCollision_LeftSide(Vector2 adjVector, int tileNumber)
        {
            if (tileNumber == 6)
            {
                return;
            }
            else
            {
                Move(adjVector);
            }

            onWall = true;
            onWall_Right = true;

			// Only tile 1 changes speed: a hit faster than 12 bounces at 40 percent, and anything
			// slower stops horizontal motion.
			if (tileNumber == 1 || tileNumber == 6)
			{
				if (Velocity.X < -MIN_BOUNCE_VELOCITY)
				{
					this.velocity.X *= -BOUNCE_FACTOR;
				}
				else
				{
					this.velocity.X = 0f;
				}
			}
		}
        /// <summary>
        /// Mirror of the left side: it sets onWall_Left and bounces off tile 1 when moving right
        /// faster than 12.
        /// </summary>
        protected override void onTileCollision_RightSide(Vector2 adjVector, int tileNumber)
        {
            if (tileNumber == 6)
            {
                return;
            }
            else
            {
                Move(adjVector);
            }

            onWall = true;
            onWall_Left = true;

			if (tileNumber == 1 || tileNumber == 6)
			{
				if (Velocity.X > MIN_BOUNCE_VELOCITY)
				{
					this.velocity.X *= -BOUNCE_FACTOR;
				}
				else
				{
					this.velocity.X = 0f;
				}
			}
		}

        /// <summary>
        /// Tells Level_5_space_3 about kills made by the player, then plays the death sound and
        /// particles before the base death handling.
        /// </summary>
        protected override void die(bool killedByPlayer = true)
        {
            if (killedByPlayer && GameState_Playing.CurrentLevel != null && GameState_Playing.CurrentLevel is Level_5_space_3)
            {
                ((Level_5_space_3)GameState_Playing.CurrentLevel).Alert_KilledRespawningEnemy();
            }

            MIRIZOAudioEngine.PlaySound("Small Blob Die", Center);

            E_5_BlobSmall.MakeDeathParticles(Center);

            base.die(killedByPlayer);
        }

        /// <summary>
        /// Only clears the alive flag; Update uses it for far-left culling.
        /// </summary>
        public void KillMe()
        {
            this.alive = false;
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            if (blobState == BlobState.Idle)
            {
                // Idle sprite: 40x40 cells starting at x 400, centred and drawn at 5x scale with
                // the flinch offset; for example, frame 3 reads x 520.
                spriteBatch.Draw(spriteSheet, (Center + FlinchVector), new Rectangle(400 + animFrameX * 40, 602, 40, 40), Color.White, 0f, new Vector2(20f, 20f), 5f, SpriteEffects.None, 0f);
            }
            else
            {
                // Emerging sprite: 32x26 cells starting at x 360, rotated to face the direction,
                // with the origin near the bottom centre and 4x scale.
                spriteBatch.Draw(spriteSheet, (Center), new Rectangle(360 + animFrameX * 32, 642, 32, 26), Color.White, rotationRad, new Vector2(16f, 23f), 4f, SpriteEffects.None, 0f);
            }

            base.Draw(spriteBatch);
        }

        /// <summary>
        /// The order must stay Up, Down, Left, Right, because SetDirection casts ints 0 to 3 to
        /// this enum.
        /// </summary>
        enum BlobDirection
        {
            Up,
            Down,
            Left,
            Right,
            None,
        }

        enum BlobState
        {
            Emerging,
            Idle
        }
    }
}
