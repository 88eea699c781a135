/*
 * A small blob enemy first plays an emerging animation facing one of four directions, then
 * launches out and tumbles under rotated gravity, bouncing off tiles, moving platforms and other
 * blobs. SetDirection picks the direction and restarts the emerging phase with collisions off.
 * Update advances the animation, and after the last emerging frame doneEmerging turns collisions
 * on and gives the blob its launch velocity and weight. In every later Update the velocity is
 * capped and gravity added, then moveAndRespondToTiles moves the blob one axis at a time, and
 * collideWithEntities_SPECIAL pushes it apart from overlapping blobs through onCollision. The wall
 * flags set during the tile pass are read in onCollision, and collisionCounter counts blob
 * contacts per frame so that crowding, long off-screen time or distance can remove the blob.
 */
namespace Bleed_II.EndlessMode {
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using System;

    public class E_TumbleBlobSmall : EndlessEnemy {
        #region private variables
        /// <summary>
        /// Values 0 to 3 match the integers SetDirection clamps to. None is the state before
        /// SetDirection, and rotationRad treats it like Up.
        /// </summary>
        private enum BlobDirection : int {
            Up = 0,
            Down = 1,
            Left = 2,
            Right = 3,

            None = 4
        }
        private BlobDirection blobDirection = BlobDirection.None;
        /// <summary>
        /// Angle that orients both the emerging sprite and the launch vector: Down 180°, Left -90°,
        /// Right 90°, and Up or None 0.
        /// </summary>
        private float rotationRad {
            get {
                switch (blobDirection) {
                    case BlobDirection.Down:
                        return MathHelper.ToRadians(180);
                    case BlobDirection.Left:
                        return MathHelper.ToRadians(-90);
                    case BlobDirection.Right:
                        return MathHelper.ToRadians(90);
                    default: // up
                        return 0;
                }
            }
        }
        /// <summary>
        /// Emerging plays six frames once with collisions off. Idle loops four frames with full
        /// physics.
        /// </summary>
        private BlobState blobState;
        private enum BlobState : int {
            Emerging,
            Idle
        }
        /// <summary>
        /// Milliseconds the centre has spent outside the camera view without a break. It is reset
        /// as soon as the blob is back in view.
        /// </summary>
        private float killTimer;
        private int animFrameX;
        private float animTimer;
        /// <summary>
        /// Reset at the start of each Update and increased once per non-platform contact in
        /// onCollision, so it counts contacts within one frame only.
        /// </summary>
        private int collisionCounter;
        /// <summary>
        /// Cleared at the start of every tile pass and set again by the side-tile handlers and
        /// platform contacts. onCollision uses them to drop a horizontal push toward a side that is
        /// already blocked.
        /// </summary>
        private bool onWall_Left;
        private bool onWall_Right;
        /// <summary>
        /// Reused scratch vector that holds the single-axis step for each half of the split move.
        /// </summary>
        private Vector2 moveVector_SPECIAL = Vector2.Zero;
        private Vector2 blobMoveVector = Vector2.Zero;
        #endregion

        /// <summary>
        /// Weight 0 means no gravity acts while emerging. Tile and entity collisions stay off until
        /// doneEmerging enables them.
        /// </summary>
        public E_TumbleBlobSmall() : base() {
            this.Width = 80;
            this.Height = 80;

            this.weight = 0;

            this.maxHealth = 8;
            this.damage = 10;

            this.alwaysUpdate = true;
            this.collidesWithEntities = false;
            this.collidesWithTiles = false;
            this.collidesWithPassThruTiles = true;
        }

        public override int GetDrawOrder() {
            return 190;
        }

        #region Stat accessor properties
        /// <summary>
        /// Weight applied only once the blob leaves its hole. Each frame Update adds BlobGravity
        /// times this value to the velocity.
        /// </summary>
        private float WEIGHT {
            get { return 1.2f; }
        }
        #endregion

        #region Setters
        /// <summary>
        /// Any integer is accepted: 7 clamps to 3 (Right) and -2 to 0 (Up). All collisions are
        /// switched off and the emerging animation restarts at frame 0, so the blob cannot hit
        /// anything until doneEmerging.
        /// </summary>
        public void SetDirection(int blobDirection) {
            this.ignoreAllCollisions = true;
            this.collidesWithTiles = false;
            this.collidesWithEntities = false;
            blobDirection = (int)MathHelper.Clamp((float)blobDirection, 0, 3);   // Protect agianst some lame data-query
            this.blobDirection = (BlobDirection)blobDirection;
            this.animFrameX = 0;
            this.animTimer = 0;
            this.blobState = BlobState.Emerging;
        }
        #endregion

        #region Stats
        /// <summary>
        /// Comes from the difficulty engine. Update uses it to cap the length of the velocity after
        /// the ±30 per-axis clamp.
        /// </summary>
        private int MAX_SPEED {
            get { return MIRIZODifficultyEngine.GetValue(E_TumbleSpawner_PhysBlobs._physSmallBlobSpeedMax); }
        }
        private int MIN_INIT_SPEED {    // When comes out of hole
            get { return 3; }
        }
        private int MAX_INIT_SPEED {    // When comes out of hole
            get { return 5; }
        }
        /// <summary>
        /// Largest random tilt in degrees, either way, added to the launch angle.
        /// </summary>
        private int ROTATION_VARIANCE_DEG {
            get { return 5; }
        }
        #endregion

        /// <summary>
        /// Builds the launch velocity as an upward vector (0, -speed) rotated by the direction plus
        /// a random tilt. For Right with speed 4 and no tilt, (0, -4) rotated 90° becomes (4, 0),
        /// moving right. Upward launches are then scaled by 1.5, so 4 becomes 6.
        /// </summary>
        private void doneEmerging() {
            MIRIZOAudioEngine.PlaySound("Small Blob Out Of Pipe", this.Center, 1, -99, false);
            this.ignoreAllCollisions = false;
            this.collidesWithEntities = true;
            this.collidesWithTiles = true;
            this.Velocity = Vector2.Transform(new Vector2(0, (float)-Game1.RandomNumber.Next(MIN_INIT_SPEED, MAX_INIT_SPEED)), Matrix.CreateRotationZ(this.rotationRad + MathHelper.ToRadians(Game1.RandomNumber.Next(-ROTATION_VARIANCE_DEG, ROTATION_VARIANCE_DEG))));
            if (this.blobDirection == BlobDirection.Up) { this.Velocity *= 1.5f; }
            // Shifts the centre one radius along the facing direction, so the blob starts clear of
            // the hole it was drawn emerging from.
            this.center += Vector2.Transform(new Vector2(0, -this.Radius), Matrix.CreateRotationZ(this.rotationRad));   // Small nudge
            this.weight = this.WEIGHT;                                                                                  // Last becuase results in dif vars
            this.animFrameX = 0;
            this.animTimer = 0;
            this.blobState = BlobState.Idle;
        }

        #region Update/Respawn stats
        private float CULL_DISTANCE {
            get { return 3200; }
        }
        /// <summary>
        /// Compared against killTimer in the Idle branch of Update: 2500 ms off-screen in a row
        /// removes the blob.
        /// </summary>
        private int KILL_ONCE_OFFSCREEN_FOR {   // In ms
            get { return 2500; }
        }
        #endregion

        /// <summary>
        /// Restores every per-life field to the pre-emerging default with no direction and no
        /// weight. SetDirection is what chooses a direction; without it the blob launches as if
        /// facing Up.
        /// </summary>
        public override void Initialize() {
            this.blobState = BlobState.Emerging;
            this.blobDirection = BlobDirection.None;
            this.weight = 0;
            this.killTimer = 0;
            this.animFrameX = 0;
            this.animTimer = 0;
            this.collisionCounter = 0;
            this.onWall_Left = false;
            this.onWall_Right = false;
            this.moveVector_SPECIAL = Vector2.Zero;
            this.blobMoveVector = Vector2.Zero;
            base.Initialize();
        }

        /// <summary>
        /// Rotates the level gravity by -2.5 times the camera rotation, so at camera rotation 0 it
        /// equals the level gravity unchanged. Its X part is also compared against ±0.05 to decide
        /// sideways drift on slopes and blob stacks.
        /// </summary>
        private Vector2 BlobGravity {        // Gravity in relation to screen rotation
            get {
                return Vector2.Transform(GameState_Playing.Gravity, Matrix.CreateRotationZ(-Game1.Camera.Rotation * 2.5f));
            }
        }

        public override void Update(float elapsedTimeMilliseconds) {
            if (!Alive) { return; }

            // Must happen before any collision handling this frame, or the crowding limit would
            // count contacts from earlier frames.
            this.collisionCounter = 0;  // reset

            switch (this.blobState) {
                case BlobState.Emerging:
                    this.animTimer += elapsedTimeMilliseconds;
                    // Each frame lasts 62 ms, and any time past 62 is dropped when the timer
                    // resets. Frames 0 to 5 show, and reaching frame 6 (about 372 ms) calls
                    // doneEmerging, which resets the frame to 0.
                    if (this.animTimer >= 62) {
                        this.animFrameX++;
                        this.animTimer = 0;
                    }
                    if (this.animFrameX > 5) {
                        this.doneEmerging();
                    }
                    break;
                case BlobState.Idle:
                    // Any blob more than 512 px left of the view's left edge is removed at once,
                    // without waiting on killTimer.
                    if (this.Center.X < Game1.Camera.ViewArea.Left - 512) {
                        this.alive = false; // Just remove immediatedly
                    }
                    this.animTimer += elapsedTimeMilliseconds;
                    // Idle animation loops frames 0 to 3 at 62 ms each.
                    if (this.animTimer >= 62) {
                        this.animFrameX++;
                        if (this.animFrameX > 3) {
                            this.animFrameX = 0;
                        }
                        this.animTimer = 0;
                    }
                    // Kill if off-screen for too long
                    if (this.Center.X < Game1.Camera.ViewArea.Left || this.Center.X > Game1.Camera.ViewArea.Right || this.Center.Y < Game1.Camera.ViewArea.Top || this.Center.Y > Game1.Camera.ViewArea.Bottom) {
                        // Leaving the view starts or continues the count, and coming back resets
                        // it, so only one unbroken 2500 ms absence removes the blob.
                        this.killTimer += elapsedTimeMilliseconds;
                        if (this.killTimer > this.KILL_ONCE_OFFSCREEN_FOR) {
                            this.alive = false;
                        }
                    } else {
                        this.killTimer = 0;
                    }
                    break;
            }

            // Per-frame damage tallies start from zero each update.
            this.damageTakenThisFrame_P1 = 0;
            this.damageTakenThisFrame_P2 = 0;
            this.damageTakenThisFrame_Other = 0;

            // set max velocity
            if (velocity.X > 30) {
                velocity.X = 30;
            }
            else if (velocity.X < -30) {
                velocity.X = -30;
            }
            if (velocity.Y > 30) {
                velocity.Y = 30;
            }
            else if (velocity.Y < -30) {
                velocity.Y = -30;
            }

            // The ±30 axis clamp runs first, then the length cap. Gravity is added after the cap,
            // so the speed can exceed MAX_SPEED by one gravity step going into the move.
            if (Velocity.Length() > MAX_SPEED) { Velocity = MIRIZOUtility.SafeNormalize(Velocity) * MAX_SPEED; }
            Velocity += BlobGravity * Weight;

            // Tiles are resolved before blobs, so onWall_Left, onWall_Right and onGround reflect
            // this frame's tile contacts when onCollision reads them.
            moveAndRespondToTiles(elapsedTimeMilliseconds);
            if (this.collidesWithEntities) {
                collideWithEntities_SPECIAL();
            }

            // Eight or more blob contacts in one frame remove this blob. Platform contacts do not
            // count.
            if (this.collisionCounter >= this.MAX_SIMULTANEOUS_COLLISIONS) {
                this.alive = false;
            }
            // Also removed when farther from the camera centre than twice the view width.
            if ((Center - Game1.Camera.Center).Length() > Game1.Camera.ViewArea.Width * 2) {
                alive = false;
            }
        }

        /// <summary>
        /// Impacts faster than 12 units bounce back at BOUNCE_FACTOR. Slower ones are stopped or
        /// carried along instead. For example, hitting a floor at 20 gives -20 × 0.4 = -8.
        /// </summary>
        private int MIN_BOUNCE_VELOCITY {
            get { return 12; }
        }
        private float BOUNCE_FACTOR {
            get { return 0.4f; }
        }
        /// <summary>
        /// Restricts the entity pass to small and large tumble blobs that also pass the base
        /// relevance check.
        /// </summary>
        protected override bool isRelevant(Entity entity) {
            return (entity is E_TumbleBlobSmall || entity is E_TumbleBlobLarge) && base.isRelevant(entity);  // Only collide with tumble blobs
        }
        /// <summary>
        /// Checks this blob against every relevant active entity and stops early if a collision has
        /// already killed it.
        /// </summary>
        private void collideWithEntities_SPECIAL() {
            Vector2 adjVector = Vector2.Zero;
            foreach (Entity other in MIRIZOEntityEngine.ActiveEntities) {
                if (!this.Alive) { break; }
                if (!this.isRelevant(other)) { continue; }

                adjVector = this.checkForCollision_BLOBS(other);
                if (adjVector != Vector2.Zero) {
                    this.onCollision(other, adjVector);
                }
            }
        }
        private float COLLISION_CHECK_BUFFER {
            get { return 0; }
        }
        /// <summary>
        /// Circle overlap test. If the centres are closer than the sum of the radii, it returns the
        /// separation direction from other toward this, scaled by the overlap depth. For example,
        /// radii summing to 80 with centres 60 apart give a push of 20.
        /// </summary>
        private Vector2 checkForCollision_BLOBS(Entity other) {
            if ((this.Center - other.Center).Length() > (this.Radius - COLLISION_CHECK_BUFFER) + (other.Radius - COLLISION_CHECK_BUFFER)) {
                return Vector2.Zero;
            }

            Vector2 dir = MIRIZOUtility.SafeNormalize(Center - other.Center);
            float magnitudeOfAdjVector = ((Radius - COLLISION_CHECK_BUFFER) + (other.Radius - COLLISION_CHECK_BUFFER)) - (this.Center - other.Center).Length();
            return dir * magnitudeOfAdjVector;
        }
        private int MAX_SIMULTANEOUS_COLLISIONS {
            get { return 8; }
        }
        /// <summary>
        /// Handles a push out of a platform or another blob. Platforms get the full push with
        /// bounce or carry, and blobs get a damped push that lets stacks slide apart over several
        /// frames.
        /// </summary>
        protected override void onCollision(Entity other, Vector2 adjVector) {
            // Drops the push parts that would move the blob into a side already flagged as
            // blocked, or downward while grounded.
            if ((this.onWall_Left && adjVector.X > 0) || (this.onWall_Right && adjVector.X < 0)) {
                adjVector.X = 0;
            }
            if (this.OnGround && adjVector.Y > 0) {
                adjVector.Y = 0;
            }

            // Side contact with a moving platform marks the wall flags. A fast impact bounces, and
            // otherwise the platform nudges the blob 0.2 per frame, scaled by time speed, in its
            // own direction of travel.
            if (other is WE_SpaceMovingPlatform) {
                if (adjVector.X != 0) {
                    this.onWall = true;
                    if (adjVector.X > 0) {
                        this.onWall_Right = true;
                        if (this.Velocity.X < -MIN_BOUNCE_VELOCITY) {
                            this.velocity.X *= (-this.BOUNCE_FACTOR);
                        }
                        else if (other.Velocity.X > this.Velocity.X){
                            this.velocity.X += 0.2f * MIRIZOTimeEngine.TimeSpeed;
                        }
                    }
                    if (adjVector.X < 0) {
                        this.onWall_Left = true;
                        if (this.Velocity.X > MIN_BOUNCE_VELOCITY) {
                            this.velocity.X *= (-this.BOUNCE_FACTOR);
                        }
                        else if (other.Velocity.X < this.Velocity.X){
                            this.velocity.X -= 0.2f * MIRIZOTimeEngine.TimeSpeed;
                        }
                    }
                }

                // A negative Y push means the blob rests on top of the platform. A slow blob takes
                // the platform's vertical speed, and its X speed follows the platform when the
                // platform moves faster than 1 unit horizontally.
                if (adjVector.Y != 0 && adjVector.Y < 0) {
                    if (velocity.Y > 0) { this.onGround = true; }
                    if (this.Velocity.Y > MIN_BOUNCE_VELOCITY) {
                        this.velocity.Y *= (-this.BOUNCE_FACTOR);
                    }
                    else if (other.Velocity.Y < this.Velocity.Y) {
                        velocity.Y = other.Velocity.Y;
                    }
                    if (System.Math.Abs(other.Velocity.X) > 1) {
                        if (other.Velocity.X > 0) {
                            this.velocity.X += 0.2f * MIRIZOTimeEngine.TimeSpeed;
                        }
                        else {
                            this.velocity.X -= 0.2f * MIRIZOTimeEngine.TimeSpeed;
                        }
                    }
                    else {
                        // Friction on a still platform: at velocity 10 and time speed 1, the
                        // change is (9.9 - 10) × 1 = -0.1, leaving 9.9.
                        this.velocity.X += (this.velocity.X * 0.99f - this.velocity.X) * MIRIZOTimeEngine.TimeSpeed;
                    }
                }
            }
            else {
                // Being pushed up by another blob damps vertical speed by 25%. If this blob's
                // bottom is above the other's centre, it rolls off toward its own side of that
                // blob, unless gravity leans the opposite way by more than 0.05.
                if (adjVector.Y < 0 ) {
                    this.velocity.Y *= 0.75f;
                    if (this.MaxY < other.Center.Y && this.Center.X <= other.Center.X && this.BlobGravity.X <= 0.05f) {
                        this.velocity.X -= 0.25f * MIRIZOTimeEngine.TimeSpeed;
                    }
                    else if (this.MaxY < other.Center.Y && this.Center.X > other.Center.X && this.BlobGravity.X >= -0.05f) {
                        this.velocity.X += 0.25f * MIRIZOTimeEngine.TimeSpeed;
                    }
                }

                // vector
                if (!this.OnWall) { adjVector.X *= 0.1f; }
                // Only 10% of the overlap is applied per frame (20 px becomes 2 px), and
                // horizontal pushes are cut the same way unless the blob is against a wall.
                adjVector.Y *= 0.1f;
                // Slows the blob when a faster blob pushes it sideways against the pull of
                // gravity's X component.
                if (adjVector.X != 0 && Math.Abs(other.Velocity.X) > Math.Abs(Velocity.X) && ((adjVector.X < 0 && BlobGravity.X > 0) || (adjVector.X > 0 && BlobGravity.X < 0))) {
                    velocity.X *= 0.75f;
                }

                // Counted toward the crowding limit that Update checks after this pass.
                this.collisionCounter++;
            }

            // Move also runs for platform contacts, applying the push after the flag-based
            // trimming above.
            Move(adjVector, 1f);
        }

        #region Move and Tile Response Overrides
        /// <summary>
        /// Moves along X, then along Y, checking only the grid edge the blob is moving toward. Side
        /// checks run down the columns at minJ and maxJ, and floor and ceiling checks run along the
        /// rows at maxI and minI. Tile values 1 to 10 block sides and ceilings, while floors also
        /// accept 11. Each loop returns early if a handler has killed the blob.
        /// </summary>
        protected override void moveAndRespondToTiles(float elapsedTimeMilliseconds) {
            this.moveVector_SPECIAL = Vector2.Zero;

            // x-collisions
            this.onGround = false;
            this.onSlope = false;
            this.onWall = false;
            this.onWall_Left = false;
            this.onWall_Right = false;

            this.moveVector_SPECIAL.X = this.Velocity.X;
            this.moveVector_SPECIAL.Y = 0;
            this.Move(moveVector_SPECIAL);
            if (this.CollidesWithTiles) {
                Vector2 adjVector = Vector2.Zero;
                for (int i = this.minI; i <= this.maxI; i++) {
                    if (GameState_Playing.CurrentLevel.Grid_Collision[i, this.minJ] >= 1 && GameState_Playing.CurrentLevel.Grid_Collision[i, this.minJ] <= 10) {
                        adjVector = this.checkTile_LeftSide(i);
                        if (adjVector != Vector2.Zero) {
                            this.onTileCollision_LeftSide(adjVector, GameState_Playing.CurrentLevel.Grid_Collision[i, this.minJ]);
                        }
                    }
                    if (!this.Alive) { return; }
                }
                for (int i = this.minI; i <= this.maxI; i++) {
                    if (GameState_Playing.CurrentLevel.Grid_Collision[i, this.maxJ] >= 1 && GameState_Playing.CurrentLevel.Grid_Collision[i, this.maxJ] <= 10) {
                        adjVector = this.checkTile_RightSide(i);
                        if (adjVector != Vector2.Zero) {
                            this.onTileCollision_RightSide(adjVector, GameState_Playing.CurrentLevel.Grid_Collision[i, this.maxJ]);
                        }
                    }
                    if (!this.Alive) { return; }
                }
            }

            // y-collisions
            this.moveVector_SPECIAL.X = 0;
            this.moveVector_SPECIAL.Y = this.Velocity.Y;
            this.Move(moveVector_SPECIAL);
            if (this.collidesWithTiles) {
                Vector2 adjVector = Vector2.Zero;
                // floor
                if (this.velocity.Y >= 0 || this.getIntenseTileCheck()) {
                    for (int j = this.minJ; j <= this.maxJ; j++) {
                        if (GameState_Playing.CurrentLevel.Grid_Collision[this.maxI, j] >= 1 && GameState_Playing.CurrentLevel.Grid_Collision[this.maxI, j] <= 11) {
                            adjVector = this.checkTile_Floor(j);
                            if (adjVector != Vector2.Zero) {
                                this.onTileCollision_Floor(adjVector, GameState_Playing.CurrentLevel.Grid_Collision[this.maxI, j]);
                            }
                        }
                        if (!this.Alive) { return; }
                    }
                }
                // ceiling
                if (this.velocity.Y <= 0 || this.getIntenseTileCheck()) {
                    for (int j = this.minJ; j <= this.maxJ; j++) {
                        if (GameState_Playing.CurrentLevel.Grid_Collision[this.minI, j] >= 1 && GameState_Playing.CurrentLevel.Grid_Collision[this.minI, j] <= 10) {
                            adjVector = this.checkTile_Ceiling(j);
                            if (adjVector != Vector2.Zero) {
                                this.onTileCollision_Ceiling(adjVector, GameState_Playing.CurrentLevel.Grid_Collision[this.minI, j]);
                            }
                        }
                        if (!this.Alive) { return; }
                    }
                }
            }
        }
        /// <summary>
        /// Tile 6 is ignored entirely. Any other floor tile pushes the blob out, marks it grounded,
        /// and either bounces it or sets a small downward speed.
        /// </summary>
        protected override void onTileCollision_Floor(Vector2 adjVector, int tileNumber) {
            if (tileNumber == 6) { return; }

            this.Move(adjVector, 1f);
            this.onGround = true;

            if (this.velocity.Y > MIN_BOUNCE_VELOCITY) {
                this.velocity.Y *= (-this.BOUNCE_FACTOR);
            }
            else {
                // A downward speed of 2 keeps velocity.Y non-negative, so next frame's floor check
                // still runs and the blob stays grounded.
                this.velocity.Y = 2;
            }
            if (tileNumber == 1) {
                // Tile 1 acts as flat ground with 1.5% speed loss per frame: at 10 and time speed
                // 1, X becomes 9.85.
                this.velocity.X += (this.velocity.X * 0.985f - this.velocity.X) * MIRIZOTimeEngine.TimeSpeed;
            }
            // Tiles 2 and 3 pull the blob -0.75 per frame in X, and tiles 4 and 5 pull it +0.75.
            // Either pull is skipped when rotated gravity leans the other way by more than 0.05.
            if (tileNumber == 2 || tileNumber == 3) {
                if (this.BlobGravity.X <= 0.05f) {
                    this.velocity.X -= 0.75f * MIRIZOTimeEngine.TimeSpeed;
                }
            }
            if (tileNumber == 4 || tileNumber == 5) {
                if (this.BlobGravity.X >= -0.05f) {
                    this.velocity.X += 0.75f * MIRIZOTimeEngine.TimeSpeed;
                }
            }
        }

        /// <summary>
        /// Ceilings never bounce. They only stop upward motion after pushing the blob out.
        /// </summary>
        protected override void onTileCollision_Ceiling(Vector2 adjVector, int tileNumber) {
            if (tileNumber == 6) { return; }

            this.Move(adjVector, 1f);
            if (this.Velocity.Y < 0) { this.velocity.Y = 0; }
        }

        /// <summary>
        /// This handler sets onWall_Right. Tile 1 bounces a fast impact or otherwise stops X, while
        /// other blocking tiles push the blob out but keep its horizontal speed.
        /// </summary>
        protected override void onTileCollision_LeftSide(Vector2 adjVector, int tileNumber) {
            if (tileNumber == 6) { return; }

            this.Move(adjVector, 1f);
            this.onWall = true;
            this.onWall_Right = true;

            if (tileNumber == 1 || tileNumber == 6) {
                if (this.Velocity.X < -MIN_BOUNCE_VELOCITY) {
                    this.velocity.X *= (-this.BOUNCE_FACTOR);
                }
                else {
                    this.velocity.X = 0;
                }
            }
        }

        /// <summary>
        /// This handler sets onWall_Left. Tile values are handled the same way as on the other
        /// side, with the bounce test mirrored for positive X speed.
        /// </summary>
        protected override void onTileCollision_RightSide(Vector2 adjVector, int tileNumber) {
            if (tileNumber == 6) { return; }

            this.Move(adjVector, 1f);
            this.onWall = true;
            this.onWall_Left = true;

            if (tileNumber == 1 || tileNumber == 6) {
                if (this.Velocity.X > MIN_BOUNCE_VELOCITY) {
                    this.velocity.X *= (-this.BOUNCE_FACTOR);
                }
                else {
                    this.velocity.X = 0;
                }
            }
        }
        #endregion

        /// <summary>
        /// Only kills credited to the player notify the level and the endless-mode environment. The
        /// sound and death particles always play before base.die runs.
        /// </summary>
        protected override void die(bool killedByPlayer = true) {
            if (killedByPlayer && GameState_Playing.CurrentLevel != null && GameState_Playing.CurrentLevel is Level_5_space_3) {
                (GameState_Playing.CurrentLevel as Level_5_space_3).Alert_KilledRespawningEnemy();
            }

            MIRIZOAudioEngine.PlaySound("Small Blob Die", this.Center, 1, -99, false);
            if (killedByPlayer) {
                MIRIZOEndlessModeEngine.CurrentEnvironment.Alert_KilledRespawningEnemy(EndlessEnvironment.EndlessRespawningEnemyType.Blob);
            }
            E_5_BlobSmall.MakeDeathParticles(this.Center);
            base.die(killedByPlayer);
        }

        /// <summary>
        /// Idle uses 40 × 40 frames starting at x = 400, scaled by 5 about their centre with the
        /// flinch offset and no rotation. Emerging uses 32 × 26 frames starting at x = 360, scaled
        /// by 4 and rotated by the direction about a point near the bottom edge.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch) {
            if (this.blobState == BlobState.Idle) {
                spriteBatch.Draw(MIRIZOResource.TextureEnemy, this.Center + this.FlinchVector, new Rectangle(400 + (this.animFrameX * 40), 602, 40, 40), Color.White, 0, new Vector2(20, 20), 5, SpriteEffects.None, 0);
            }
            else {  // Emerging
                spriteBatch.Draw(MIRIZOResource.TextureEnemy, this.Center, new Rectangle(360 + (this.animFrameX * 32), 642, 32, 26), Color.White, this.rotationRad, new Vector2(16, 23), 4, SpriteEffects.None, 0);
            }
            base.Draw(spriteBatch);
        }
    }
}
