/*
 * Runs a large bouncing blob enemy that first plays an emerge animation from a pipe, then falls
 * under camera-tilted gravity, bouncing off tiles and moving platforms and pushing against other
 * blobs. It can also carry a ring of orbiting bullets that is fired outward when it dies. Pipe
 * spawns call Initialize, then SetDirection and optionally SetParameters. Level-placed blobs call
 * Initialize, then MarkAsHandPlaced, which skips the emerge animation. Each frame, Update advances
 * the Emerging/Idle state, caps velocity and adds gravity, then moves on X and Y with tile
 * handling. After that it resolves blob-to-blob overlaps, updates the flinch shake and runs the
 * kill checks. Draw reads the same blobState and animFrameX that Update advances.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II.EndlessMode
{
    /// <summary>
    /// Initialize sets Height equal to Width, so the blob stays square, and drawScale derives the
    /// sprite size from Width alone.
    /// </summary>
    public class E_TumbleBlobLarge : EndlessEnemy
    {
        //Members(private)
        private enum BlobDirection {Up, Down, Left, Right, None}
        /// <summary>
        /// Stays None until SetDirection clamps an index into 0..3. rotationRad treats None the
        /// same as Up, so a hand-placed blob launches as if emerging upward.
        /// </summary>
        private BlobDirection blobDirection = BlobDirection.None;

        private enum BlobState {Emerging, Idle}
        /// <summary>
        /// Emerging plays frames 0 to 7 once and then calls doneEmerging. Idle loops frames 0 to 3.
        /// </summary>
        private BlobState blobState;

        private int animFrameX;
        /// <summary>
        /// Milliseconds since the last frame change. A frame advances when this reaches 62, so the
        /// eight emerge frames take roughly 8 * 62 = 496 ms.
        /// </summary>
        private float animTimer;

        //BULLETS
        public bool HasBullets;
        /// <summary>
        /// Passed to FireBullet for the released bullets and also picks the sprite row through
        /// BulletColourOffset.
        /// </summary>
        private ReflectType bulletColour;

        private int bulletAnimFrameX;
        private float bulletAnimTimer;
        /// <summary>
        /// Base angle of the bullet ring. The BulletRotationDeg setter keeps it near 0..360, and
        /// bullet i sits 360 / BULLET_COUNT * i degrees further round.
        /// </summary>
        private float bulletRotationDeg;
        /// <summary>
        /// Phase of the sine wobble in BulletOffset, which makes the ring radius pulse.
        /// </summary>
        private float bulletOffsetAngleDeg;
        /// <summary>
        /// Ring opacity from 0 to 255. It only fades in while Idle, and releaseBullets fires
        /// nothing below 128, so a blob killed right after emerging drops no bullets.
        /// </summary>
        private float bulletAlpha;
        //END OF BULLETS

        private bool handPlaced;
        /// <summary>
        /// Milliseconds spent continuously outside the camera view. Any frame inside the view puts
        /// it back to zero.
        /// </summary>
        private float killTimer;

        /// <summary>
        /// Update sets this to 100 on each frame OnSlope is true and counts it down otherwise.
        /// While it is positive, a code-1 side wall lifts the blob with velocity.Y = -2 instead of
        /// stopping or bouncing it.
        /// </summary>
        private float onSlopeTimer; //blobs don't technically "get up" on slopes

        //flinching when hit
        private Vector2 customFlinchVector = Vector2.Zero;
        /// <summary>
        /// In milliseconds. onTakeDamage sets the flinch timer to this value, and
        /// customUpdateFlinch shakes the drawn sprite until the timer runs out.
        /// </summary>
        private const int CUSTOM_FLINCH_TIME = 250;
        private float customflinchTimer;

        //have extra info when handling BLOB-to-BLOB or BLOB-to-PLATFORM collisions
        private int collisionCounter;
        /// <summary>
        /// Rebuilt in moveAndRespondToTiles as two one-axis moves (X first, then Y), so each tile
        /// check sees displacement along a single axis.
        /// </summary>
        private Vector2 moveVector_SPECIAL = Vector2.Zero; //use this instead of the moveVector in the base class
        private Vector2 blobMoveVector = Vector2.Zero;
        /// <summary>
        /// Cleared at the start of each tile pass. onTileCollision_LeftSide sets onWall_Right, and
        /// onTileCollision_RightSide sets onWall_Left. onCollision then drops a positive X push
        /// while onWall_Left is set and a negative X push while onWall_Right is set.
        /// </summary>
        private bool onWall_Left, onWall_Right;

        //we have this WEIGHT - constant
        private float WEIGHT { get { return 1.5f; } }

        //member code
        public E_TumbleBlobLarge()
        {
            //assuming each entity is a square
            this.Width = 128;
            // Initialize later replaces this size with a random value between MIN_DIMENSIONS and
            // MAX_DIMENSIONS.
            this.Height = 128;

            //quick redundancy
            this.weight = 0;
            this.maxHealth = 16;
            this.damage = 10;

            //activity
            this.alwaysUpdate = true;
            // Zero weight and all collisions off let the blob hang inside the pipe while it
            // emerges; doneEmerging turns them back on.
            this.collidesWithEntities = false;
            this.collidesWithTiles = false;
            this.collidesWithPassThruTiles = true; //because the pipe is a pass thru
        }
        /// <summary>
        /// A blob that carries bullets reports a higher draw order than one without.
        /// </summary>
        public override int GetDrawOrder() { if (HasBullets) { return 185; } return 180; }

        //rotation rad
        private float rotationRad { get { switch(blobDirection) { case BlobDirection.Down: return MathHelper.ToRadians(180); case BlobDirection.Left: return MathHelper.ToRadians(-90); case BlobDirection.Right: return MathHelper.ToRadians(90); } return 0; } }

        //emerges
        public void SetDirection(int blobDirection)
        {
            //floating in the air
            this.ignoreAllCollisions = true;
            // Puts the blob back into the Emerging state with collisions off, whatever state it
            // was in before.
            this.collidesWithTiles = false;
            this.collidesWithEntities = false;

            //force argument in range
            blobDirection = (int)MathHelper.Clamp(blobDirection, 0,3);

            //from the game's world POV, the blob is emerging from a pipe .... but from direction POV, it is ready to bounce DOWN
            this.blobDirection = (BlobDirection)blobDirection;
            // With the clamp above, an argument of 7 becomes 3 (Right) and -1 becomes 0 (Up), so
            // None cannot be reached through this method.
            animFrameX = 0;
            animTimer = 0;

            blobState = BlobState.Emerging;
        }

        //constants
        private int MAX_SPEED { get { return MIRIZODifficultyEngine.GetValue(E_TumbleSpawner_PhysBlobs._physBigBlobSpeedMax); } }
        /// <summary>
        /// doneEmerging picks a random launch speed from MIN_INIT_SPEED and MAX_INIT_SPEED.
        /// MAX_SPEED comes from the difficulty engine and later caps the speed in Update.
        /// </summary>
        private int MIN_INIT_SPEED { get { return 3; } }
        private int MAX_INIT_SPEED { get { return 5; } }
        /// <summary>
        /// The launch direction is tilted by a random whole number of degrees in roughly this range
        /// either way.
        /// </summary>
        private int ROTATION_VARIANCE_DEG { get { return 5; } }
        /// <summary>
        /// Launches the blob along its emerge direction by rotating (0, -speed) by rotationRad.
        /// Right (+90°) turns (0, -4) into (4, 0), and Left (-90°) gives (-4, 0). The center is
        /// then shifted one Radius the same way, collisions are turned on and weight is set so
        /// gravity starts acting. The sound plays on every call, including from MarkAsHandPlaced.
        /// </summary>
        private void doneEmerging()
        {
            //fling out of the pipe
            MIRIZOAudioEngine.PlaySound("Big Blob Out Of Pipe", this.Center, 1, -99, false);

            this.ignoreAllCollisions = false;
            this.collidesWithTiles = true;
            this.collidesWithEntities = true;
            this.Velocity = Vector2.Transform(new Vector2(0, -Game1.RandomNumber.Next(MIN_INIT_SPEED, MAX_INIT_SPEED)), Matrix.CreateRotationZ(rotationRad + MathHelper.ToRadians(Game1.RandomNumber.Next(-ROTATION_VARIANCE_DEG, ROTATION_VARIANCE_DEG))));
            // Upward launches are scaled by 1.5, so a speed of 4 becomes 6.
            if (blobDirection == BlobDirection.Up) { this.Velocity *= 1.5f; }
            //readjust center because after applying the velocity, it starts at a different position due to emerging direction
            this.center += Vector2.Transform(new Vector2(0, -this.Radius), Matrix.CreateRotationZ(rotationRad));

            //weight!
            this.weight = WEIGHT;
            animFrameX = 0;
            animTimer = 0;

            blobState = BlobState.Idle;
        }

        //draw code
        private int MIN_DIMENSIONS { get { return 130; } }
        private int MAX_DIMENSIONS { get { return 150; } }
        /// <summary>
        /// Scales the 72-pixel body frame in proportion to Width. A Width of 140 gives 140 / 150 *
        /// 4 ≈ 3.73, so the body is drawn about 269 pixels wide.
        /// </summary>
        private float drawScale { get { return (((float)this.Width / 150) * 4); } }
        /// <summary>
        /// Initialize resets HasBullets to false and the colour to Purple, so this has to be called
        /// after Initialize to take effect.
        /// </summary>
        public void SetParameters(ReflectType bulletColour, bool hasBullets)
        {
            this.bulletColour = bulletColour;
            this.HasBullets = hasBullets;
        }
        /// <summary>
        /// Yellow bullets use sprite rows 32 pixels further down; every other colour shares the
        /// base rows.
        /// </summary>
        private int BulletColourOffset { get { if (bulletColour == ReflectType.Yellow) { return 32; } return 0; } }
        /// <summary>
        /// The wrap corrects by one turn only: -1 becomes 359 and 361 becomes 1, while 360 itself
        /// is kept. That is enough for the small per-frame increments in Update.
        /// </summary>
        private float BulletRotationDeg { get { return bulletRotationDeg; } set { bulletRotationDeg = value; if (bulletRotationDeg < 0) { bulletRotationDeg += 360; } if (bulletRotationDeg > 360) { bulletRotationDeg -= 360; } } }
        public float BulletOffsetAngleDeg { get { return bulletOffsetAngleDeg; } set { bulletOffsetAngleDeg = value; if (bulletOffsetAngleDeg < 0) { bulletOffsetAngleDeg += 360; } if (bulletOffsetAngleDeg > 360) { bulletOffsetAngleDeg -= 360; } } }
        /// <summary>
        /// Both values come from the difficulty engine. A count of zero or less turns off drawing
        /// and firing of the ring.
        /// </summary>
        private int BULLET_COUNT { get { return MIRIZODifficultyEngine.GetValue(E_TumbleSpawner_PhysBlobs._blobBulletCount); } }
        private int BULLET_SPEED { get { return MIRIZODifficultyEngine.GetValue(E_TumbleSpawner_PhysBlobs._blobBulletSpeed); } }
        /// <summary>
        /// Ring radius of 54 ± 6 pixels, so the bullets drift between 48 and 60 pixels from the
        /// center as BulletOffsetAngleDeg turns.
        /// </summary>
        private float BulletOffset { get { return 54 + ((float)Math.Sin(MathHelper.ToRadians(BulletOffsetAngleDeg)) * 6); } }
        private Vector2 bulletScaleVector
        {
            get
            {
                // Squashes and stretches the ring offset on idle frames 1 and 3, matching the body
                // animation.
                if (animFrameX == 1) { return new Vector2(0.95f, 1.05f); }
                if (animFrameX == 3) { return new Vector2(1.05f, 0.95f); }
                return Vector2.One;
            }
        }
        /// <summary>
        /// rotDeg does two jobs: it turns the straight-up offset to place the bullet on the ring,
        /// and it rotates the sprite itself. The flinch vector is added, so the ring shakes
        /// together with the body. The source row steps 16 pixels per bullet animation frame.
        /// </summary>
        private void drawBullet(SpriteBatch spriteBatch, float rotDeg)
        {
            spriteBatch.Draw(MIRIZOResource.TextureEnemy, 
                this.Center + CustomFlinchVector + Vector2.Transform(new Vector2(0, -BulletOffset) * bulletScaleVector, Matrix.CreateRotationZ(MathHelper.ToRadians(rotDeg))), 
                new Rectangle(246, 956 + BulletColourOffset + (bulletAnimFrameX * 16), 16, 16), new Color(255,255,255, (int)bulletAlpha), MathHelper.ToRadians(rotDeg), new Vector2(8, 8), 4, SpriteEffects.None, 0);
        }

        //kick bullets
        private void releaseBullets()
        {
            // Fires only when the count is positive, the blob has bullets and the ring is at least
            // half faded in.
            if (this.BULLET_COUNT <= 0 || !HasBullets || bulletAlpha < 128) { return; }

            //sound
            MIRIZOAudioEngine.PlaySound("Generic Shoot Round Bullet", this.Center, 1.25f, -99, false);

            Vector2 fromCenter = Vector2.Zero;
            // Uses the same angles as Draw. With 6 bullets and a base angle of 30, shots leave at
            // 30, 90, 150, 210, 270 and 330 degrees. Each starts 48 pixels out and aims at a point
            // 512 pixels out on the same ray.
            for (int x = 0; x < this.BULLET_COUNT; x++) //we will starting fireing in whatever direction the bullet offset angle is facing
            { 
                fromCenter = Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(MathHelper.ToRadians(this.BulletRotationDeg + ((360f / BULLET_COUNT) * x)))); 
                Enemy.FireBullet(this.Center + fromCenter * 48, this.Center + fromCenter * 512, false, BULLET_SPEED, BulletStyle.Ball96, bulletColour, 0, "AUTO", false); 
            }
        }

        //culling
        private float CULL_DISTANCE { get { return 3200f; } }
        public bool HandPlaced { get { return handPlaced; } }
        /// <summary>
        /// Used for blobs placed in the level instead of spawned from a pipe. It must follow
        /// Initialize, which clears handPlaced and resets the state to Emerging. doneEmerging runs
        /// with blobDirection still None, so the blob gets an upward launch. The default colour
        /// Unreflectable means no bullets; any other colour enables them. alwaysUpdate stays off
        /// until Update sees the camera come close.
        /// </summary>
        public void MarkAsHandPlaced(ReflectType bulletColour = ReflectType.Unreflectable)
        {
            //it is already out of the spawning pipe
            this.doneEmerging();

            bool hasBullets = false;
            if (bulletColour != ReflectType.Unreflectable) { this.bulletColour = bulletColour; hasBullets = true; }

            this.handPlaced = true;
            this.HasBullets = hasBullets;
            this.alwaysUpdate = false;
        }

        //dynamic respawn code
        private int KILL_ONCE_OFFSCREEN_FOR { get { return 2500; } }
        /// <summary>
        /// Resets the per-life state so the object can start over: a random square size, a random
        /// ring angle, a hidden ring, zero weight and the Emerging state. It then calls
        /// base.Initialize last.
        /// </summary>
        public override void Initialize()
        {
            blobDirection = BlobDirection.None;
            this.weight = 0;

            blobState = BlobState.Emerging;

            animFrameX = 0;
            animTimer = 0;

            this.HasBullets = false;

            this.bulletAlpha = 0;
            this.bulletColour = ReflectType.Purple;
            this.bulletAnimFrameX = 0;
            this.bulletAnimTimer = 0;
            // A random starting angle keeps the rings of different blobs out of step.
            this.BulletRotationDeg = Game1.RandomNumber.Next(0, 360);
            this.BulletOffsetAngleDeg = 0;
            this.bulletAlpha = 0;

            //reset size
            Width = Game1.RandomNumber.Next(MIN_DIMENSIONS, MAX_DIMENSIONS);
            Height = Width;

            handPlaced = false;
            killTimer = 0;

            this.customflinchTimer = 0;
            this.customFlinchVector = Vector2.Zero;

            collisionCounter = 0;

            onWall_Left = false;
            onWall_Right = false;
            moveVector_SPECIAL = Vector2.Zero;
            blobMoveVector = Vector2.Zero;

            this.onSlopeTimer = 0;

            base.Initialize();
        }

        //update-draw code
        private Vector2 BlobGravity { get { return Vector2.Transform(GameState_Playing.Gravity, Matrix.CreateRotationZ(-Game1.Camera.Rotation * 2.8f)); } }
        /// <summary>
        /// BlobGravity rotates the level gravity by the camera rotation times 2.8, so blobs roll as
        /// the view tilts. After the state machine, Update handles the ring animation, the per-axis
        /// ±30 clamp, the MAX_SPEED cap, gravity, movement and blob collisions, the flinch, and the
        /// kill checks. A blob farther than twice the view width from the camera center gets alive
        /// set to false directly instead of going through KillMe.
        /// </summary>
        public override void Update(float elapsedTimeMilliseconds)
        {
            if (Alive == false) { return; }
            // Counts blob overlaps handled this frame by onCollision. Reaching
            // MAX_SIMULTANEOUS_COLLISIONS (8) after the entity pass calls KillMe, so a blob
            // crushed inside a pile is removed.
            collisionCounter = 0;

            //SHOULD: bullets ALWAYS update ...... we update ourselves here
            switch(this.blobState)
            {
                case BlobState.Emerging:
                    animTimer += elapsedTimeMilliseconds;
                    if (animTimer >= 62) { animFrameX++; animTimer = 0; }

                    // Draw shows the pipe-opening sprites for frames 0 to 3 and the emerging body
                    // for frames 4 to 7. Passing 7 ends the animation.
                    if (animFrameX > 7) { this.doneEmerging(); }
                    break;
                case BlobState.Idle:
                    animTimer += elapsedTimeMilliseconds;
                    if (animTimer >= 62) { animFrameX++; if (animFrameX > 3) { animFrameX = 0; } animTimer = 0; }

                    //dynamic respawning
                    if (handPlaced)
                    {
                        // A dormant hand-placed blob keeps a fixed velocity (40% of MAX_SPEED on X
                        // and 10% on Y along gravity) and returns before gravity, movement and
                        // collisions. It wakes once it is within 60% of the view width of the
                        // camera; a 1920-pixel view gives 1152.
                        Vector2 fromCamera = (this.Center - Game1.Camera.Center);
                        if (fromCamera.Length() > (Game1.Camera.ViewArea.Width * 0.6f)) 
                        { this.velocity = MIRIZOUtility.SafeNormalize(BlobGravity) * MAX_SPEED * new Vector2(0.4f, 0.1f); return; } //move towards player
                        else 
                        { 
                            this.handPlaced = false; 
                            this.alwaysUpdate = true; //from now on we update always, like a spawned blob
                        }
                    }
                    else
                    {
                        // A spawned blob that stays outside the view rectangle for more than 2500
                        // ms in a row is killed.
                        if (this.Center.X < Game1.Camera.ViewArea.Left || this.Center.X > Game1.Camera.ViewArea.Right || this.Center.Y < Game1.Camera.ViewArea.Top || this.Center.Y > Game1.Camera.ViewArea.Bottom)
                        { killTimer += elapsedTimeMilliseconds; if (killTimer > KILL_ONCE_OFFSCREEN_FOR) { this.KillMe(); } }
                        else { killTimer = 0; }
                    }
                    break;
            }

            //bullet behaviors
            if (blobState == BlobState.Idle) { this.bulletAlpha = MathHelper.Lerp(bulletAlpha, 255, 0.1f * MIRIZOTimeEngine.TimeSpeed); }

            // These steps are per frame, scaled by TimeSpeed rather than by elapsed milliseconds,
            // and they also run while Emerging.
            this.BulletRotationDeg += 0.50f * MIRIZOTimeEngine.TimeSpeed;
            this.BulletOffsetAngleDeg += 2.2f * MIRIZOTimeEngine.TimeSpeed;

            this.bulletAnimTimer += elapsedTimeMilliseconds;
            // Two-frame bullet animation at 600 ms per frame.
            if (this.bulletAnimTimer >= 600) { this.bulletAnimFrameX++; if (this.bulletAnimFrameX > 1) { this.bulletAnimFrameX = 0; } this.bulletAnimTimer = 0; }

            //reset damage counters
            damageTakenThisFrame_P1 = 0;
            damageTakenThisFrame_P2 = 0;
            damageTakenThisFrame_Other = 0;

            //max velocity cap
            if (this.velocity.X > 30) { this.velocity.X = 30; } else if (this.velocity.X < -30) { this.velocity.X = -30; }
            if (this.velocity.Y > 30) { this.velocity.Y = 30; } else if (this.velocity.Y < -30) { this.velocity.Y = -30; }

            //speed cap
            if (Velocity.Length() > MAX_SPEED) { Velocity = MIRIZOUtility.SafeNormalize(Velocity) * MAX_SPEED; }

            //gravity
            Velocity = Velocity + BlobGravity * Weight;

            //movement
            this.moveAndRespondToTiles(elapsedTimeMilliseconds);
            // Blob collisions start only after doneEmerging turns collidesWithEntities on.
            if (this.collidesWithEntities) { this.collideWithEntities_SPECIAL(); }

            //flinch
            this.customUpdateFlinch(elapsedTimeMilliseconds);

            //forcible kill code
            if (collisionCounter >= MAX_SIMULTANEOUS_COLLISIONS) { KillMe(); }

            //kill!
            if ((this.Center - Game1.Camera.Center).Length() > (Game1.Camera.ViewArea.Width * 2)) { this.alive = false; }

            //slope timer
            if (OnSlope) { onSlopeTimer = 100; }
            // A blob that leaves a slope keeps the slope behaviour for up to 100 ms.
            if (onSlopeTimer > 0) { onSlopeTimer -= elapsedTimeMilliseconds; }
        }

        //bouncing code
        private int MIN_BOUNCE_VELOCITY { get { return 14; } }
        /// <summary>
        /// A bounce happens only above 14: impact speed 20 becomes -8 (20 * -0.4). At 14 or less,
        /// floors and code-1 walls set that axis to zero.
        /// </summary>
        private float BOUNCE_FACTOR { get { return 0.40f; } }

        //flinching when taking damage
        protected Vector2 CustomFlinchVector { get { return this.customFlinchVector; } }
        /// <summary>
        /// While the timer is positive, each frame picks a new random direction scaled to length 5.
        /// Draw and drawBullet add it to the drawn position only; Center is never changed.
        /// </summary>
        private void customUpdateFlinch(float elapsedTimeMilliseconds)
        {
            this.customflinchTimer -= elapsedTimeMilliseconds;
            if (customflinchTimer <= 0) { this.customflinchTimer = 0.0f; this.customFlinchVector = Vector2.Zero; return; }

            this.customFlinchVector.X = Game1.RandomNumber.NextFloat() - 0.5f;
            this.customFlinchVector.Y = Game1.RandomNumber.NextFloat() - 0.5f;
            this.customFlinchVector = MIRIZOUtility.SafeNormalize(this.customFlinchVector);
            this.customFlinchVector *= 5;

        }

        //collision code
        protected override bool isRelevant(Entity entity)
        {
            // Only blobs of either size are handled here, and only if the base class also accepts
            // them.
            if (((entity is E_TumbleBlobSmall) || (entity is E_TumbleBlobLarge)) && (base.isRelevant(entity) == true)) { return true; }
            return false;
        }
        private void collideWithEntities_SPECIAL()
        {
            Vector2 adjVector = Vector2.Zero;

            foreach (Entity entity in MIRIZOEntityEngine.ActiveEntities)
            {
                if (Alive == false) { return; } //if we take a nasty collision and get killed in a for loop below
                if (isRelevant(entity) == false) { continue; }

                adjVector = this.checkForCollision_BLOBS(entity);
                if (adjVector != Vector2.Zero) { this.onCollision(entity, adjVector); }
            }
        }
        private float COLLISION_CHECK_BUFFER { get { return 0; } }
        /// <summary>
        /// Returns the push that separates this blob from other. It points from other's center
        /// toward this one, and its length is the overlap depth. With radii 70 and 40 and centers
        /// 100 apart, it returns a vector of length 10. It returns zero when the circles do not
        /// overlap.
        /// </summary>
        private Vector2 checkForCollision_BLOBS(Entity other)
        {
            //we must be within each other's hit-radii
            if ((this.Center - other.Center).Length() > ((this.Radius - COLLISION_CHECK_BUFFER) + (other.Radius - COLLISION_CHECK_BUFFER))) { return Vector2.Zero; }

            Vector2 dir = MIRIZOUtility.SafeNormalize(this.Center - other.Center);
            float len = ((this.Radius - COLLISION_CHECK_BUFFER) + (other.Radius - COLLISION_CHECK_BUFFER)) - (this.Center - other.Center).Length();

            return (dir * len);
        }

        //limits how many collisiosn the blobs can have at once
        private int MAX_SIMULTANEOUS_COLLISIONS { get { return 8; } }
        
        //friend codez
        protected override void onCollision(Entity other, Vector2 adjVector)
        {
            //don't let us get pushed INTO a wall
            if ((onWall_Left == true && adjVector.X > 0) || (onWall_Right == true && adjVector.X < 0)) { adjVector.X = 0; }
            // A blob standing on ground does not take a downward push.
            if (this.OnGround == true && adjVector.Y > 0) { adjVector.Y = 0; }

            //handle movement/adjusting based upon what kind of enemy we hit
            if (other is WE_SpaceMovingPlatform)
            {
                //X
                if (adjVector.X != 0)
                {
                    // adjVector points away from the other entity, so a positive X means the
                    // platform is to the left. The blob bounces if it is moving into the platform
                    // faster than 14; otherwise it speeds up by 0.2 per frame toward the
                    // platform's speed.
                    this.onWall = true;
                    if (adjVector.X > 0) 
                    { 
                        onWall_Right = true;

                        if (Velocity.X < -MIN_BOUNCE_VELOCITY) { velocity.X *= -BOUNCE_FACTOR; } //bounching off placform
                        else if (other.Velocity.X > Velocity.X) { velocity.X += 0.2f * MIRIZOTimeEngine.TimeSpeed; } //along with the platform
                    }
                    if (adjVector.X < 0) 
                    { 
                        onWall_Left = true;

                        if (Velocity.X > MIN_BOUNCE_VELOCITY) { velocity.X *= -BOUNCE_FACTOR; } //bounching off placform
                        else if (other.Velocity.X < Velocity.X) { velocity.X -= 0.2f * MIRIZOTimeEngine.TimeSpeed; } //along with the platform
                    }
                }

                //Y
                if (adjVector.Y != 0 && adjVector.Y < 0)
                {
                    // A negative Y push means the blob is resting on top of the platform. A fast
                    // fall bounces, and otherwise the blob takes on the platform's smaller
                    // vertical speed.
                    if (velocity.Y > 0) { this.onGround = true; }

                    if (Velocity.Y > MIN_BOUNCE_VELOCITY) { velocity.Y *= -BOUNCE_FACTOR; } //bounching off placform
                    else if (other.Velocity.Y < Velocity.Y) { velocity.Y = other.Velocity.Y; } //along with the platform

                    // The blob picks up the platform's horizontal motion in 0.2 steps and, when
                    // the platform is slower than 1, loses 1% of its X speed per frame.
                    if (Math.Abs(other.Velocity.X) > 1) //gradual acceleration when horizontal platform momentum picks up
                    {
                        if (other.Velocity.X > 0) { velocity.X += 0.2f * MIRIZOTimeEngine.TimeSpeed; } else { velocity.X -= 0.2f * MIRIZOTimeEngine.TimeSpeed; }
                    }
                    else //gradual deceleration when horizontal stops
                    { velocity.X += ((velocity.X * 0.99f) - velocity.X) * MIRIZOTimeEngine.TimeSpeed; }
                }
            }
            else
            {
                //try to dislodge ourselves by pushing ourselves towards -grav
                if (adjVector.Y < 0)
                {
                    // A blob sitting on another blob loses 30% of its vertical speed. If its
                    // bottom is above the other's center, it is nudged 0.3 per frame toward the
                    // side it already leans to, unless gravity's X pulls the other way by more
                    // than 0.05.
                    this.velocity.Y *= 0.7f;
                    if (this.MaxY < other.Center.Y)
                    {
                        if (this.Center.X <= other.Center.X && BlobGravity.X <= 0.05f) { velocity.X -= 0.3f * MIRIZOTimeEngine.TimeSpeed; }

                        else if (this.Center.X > other.Center.X && BlobGravity.X >= -0.05f) { velocity.X += 0.3f * MIRIZOTimeEngine.TimeSpeed; }
                    }
                }
                //---

                //on ground - makes sliding effect better
                if (OnWall == false) { adjVector.X *= 0.10f; }

                // Between blobs only a tenth of the Y overlap is corrected per frame, and the X
                // overlap too unless OnWall is set: a 10-pixel overlap moves the blob 1 pixel.
                // Piles therefore settle gradually, while platforms get the full push.
                adjVector.Y *= 0.10f;

                //edit velocity to make it difficult to climb over other entity based on their approx distribution of weight
                if (adjVector.X != 0)
                {
                    // When the other blob is moving faster horizontally and the push goes against
                    // gravity's X, this blob loses 30% of its X speed.
                    if (Math.Abs(other.Velocity.X) > Math.Abs(this.Velocity.X)) //easier to move them out of the way
                    {
                        if ((adjVector.X < 0 && BlobGravity.X > 0) || (adjVector.X > 0 && BlobGravity.X < 0)) { this.velocity.X *= 0.70f; }
                    }
                }

                //mark collision
                this.collisionCounter++;
            }

            //USE OTHER MOVE() METHOD since we aren't adjusting for tiles
            this.Move(adjVector);
        }

        //tile collisions
        protected override void moveAndRespondToTiles(float elapsedTimeMilliseconds)
        {
            // Uses the collision grid, with i over rows and j over columns. Side walls are checked
            // in the edge columns after the X move, and floor and ceiling in the edge rows after
            // the Y move. Each handler only sees push-outs from its own axis. The flags reset here
            // describe this frame only.
            moveVector_SPECIAL = Vector2.Zero;

            //reset
            this.onGround = false;
            this.onSlope = false;
            this.onWall = false;
            this.onWall_Left = false;
            this.onWall_Right = false;

            //apply X-velocity
            this.moveVector_SPECIAL.X = Velocity.X;
            this.moveVector_SPECIAL.Y = 0;
            this.Move(moveVector_SPECIAL);

            if (this.CollidesWithTiles == true)
            {
                Vector2 adjVector = Vector2.Zero;

                //check left
                for (int i = this.minI; i <= this.maxI; i++)
                {
                    // Sides and ceilings react to tile codes 1 to 10; the floor check below also
                    // accepts 11.
                    if (GameState_Playing.CurrentLevel.Grid_Collision[i, minJ] >= 1 && GameState_Playing.CurrentLevel.Grid_Collision[i, minJ] <= 10)
                    {
                        adjVector = this.checkTile_LeftSide(i); if (adjVector != Vector2.Zero) { this.onTileCollision_LeftSide(adjVector, GameState_Playing.CurrentLevel.Grid_Collision[i, minJ]); }
                    }
                    // A handler can kill the blob, so the scan stops at once when Alive turns
                    // false.
                    if (Alive == false) { return; }
                }

                //check right
                for (int i = this.minI; i <= this.maxI; i++)
                {
                    if (GameState_Playing.CurrentLevel.Grid_Collision[i, maxJ] >= 1 && GameState_Playing.CurrentLevel.Grid_Collision[i, maxJ] <= 10)
                    {
                        adjVector = this.checkTile_RightSide(i); if (adjVector != Vector2.Zero) { this.onTileCollision_RightSide(adjVector, GameState_Playing.CurrentLevel.Grid_Collision[i, maxJ]); }
                    }
                    if (Alive == false) { return; }
                }
            }

            //move to apply y velocity
            moveVector_SPECIAL.X = 0;
            moveVector_SPECIAL.Y = Velocity.Y;
            this.Move(moveVector_SPECIAL);

            if (this.collidesWithTiles == true)
            {
                Vector2 adjVector = Vector2.Zero;

                //check down
                if (this.velocity.Y >= 0 || this.getIntenseTileCheck() == true)
                {
                    // Floor tiles are checked when falling or resting, and ceiling tiles when
                    // rising, unless getIntenseTileCheck asks for both.
                    for (int j = this.minJ; j <= this.maxJ; j++)
                    {
                        if (GameState_Playing.CurrentLevel.Grid_Collision[maxI, j] >= 1 && GameState_Playing.CurrentLevel.Grid_Collision[maxI, j] <= 11)
                        {
                            adjVector = this.checkTile_Floor(j); if (adjVector != Vector2.Zero) { this.onTileCollision_Floor(adjVector, GameState_Playing.CurrentLevel.Grid_Collision[maxI, j]); }
                        }
                        if (Alive == false) { return; }
                    }
                }

                //check up
                if (this.velocity.Y <= 0 || this.getIntenseTileCheck() == true)
                {
                    for (int j = this.minJ; j <= this.maxJ; j++)
                    {
                        if (GameState_Playing.CurrentLevel.Grid_Collision[minI, j] >= 1 && GameState_Playing.CurrentLevel.Grid_Collision[minI, j] <= 10)
                        {
                            adjVector = this.checkTile_Ceiling(j); if (adjVector != Vector2.Zero) { this.onTileCollision_Ceiling(adjVector, GameState_Playing.CurrentLevel.Grid_Collision[minI, j]); }
                        }
                        if (Alive == false) { return; }
                    }
                }
            }
        }
        protected override void onTileCollision_Floor(Vector2 adjVector, int tileNumber) //using COLLISION CODE(not HeightMap)
        {
            // Tile code 6 is ignored by all four tile handlers, so the blob passes through it.
            if (tileNumber == 6) { return; }

            this.Move(adjVector);

            // Floors bounce or stop the fall. A flat code-1 floor also keeps 98% of the X speed
            // per frame at TimeSpeed 1.
            this.onGround = true;

            //bounce
            if (Velocity.Y > MIN_BOUNCE_VELOCITY) { velocity.Y *= -BOUNCE_FACTOR; } else { velocity.Y = 0; }

            //gradually slow down the blob on flat
            if (tileNumber == 1) { velocity.X += ((velocity.X * 0.98f) - velocity.X) * MIRIZOTimeEngine.TimeSpeed; }


            //blob slopes
            if (tileNumber >= 2 && tileNumber <= 5)
            {
                // Codes 2 and 3 push the blob left and codes 4 and 5 push it right, by 0.75 per
                // frame. The push is skipped when gravity's X opposes it by more than 0.05.
                this.onSlope = true;

                if(tileNumber <= 3 && BlobGravity.X <= 0.05f)
                {
                    velocity.X -= 0.75f * MIRIZOTimeEngine.TimeSpeed;
                }
                else if(tileNumber >= 4 && BlobGravity.X >= -0.05f)
                {
                    velocity.X += 0.75f * MIRIZOTimeEngine.TimeSpeed;
                }
            }
        }
        protected override void onTileCollision_Ceiling(Vector2 adjVector, int tileNumber) //using COLLISION CODE(not HeightMap)
        {
            // Ceilings never bounce; they only cancel upward speed.
            if (tileNumber == 6) { return; }

            this.Move(adjVector);
            
            //bounce
            if (this.Velocity.Y < 0) { velocity.Y = 0; }
        }
        /// <summary>
        /// For a code-1 wall, moving left faster than 14 bounces the blob (-20 becomes 8), and
        /// slower speeds stop it. Within 100 ms of a slope, the blob is lifted instead. Other codes
        /// only push it out.
        /// </summary>
        protected override void onTileCollision_LeftSide(Vector2 adjVector, int tileNumber)
        {
            if (tileNumber == 6) { return; }

            this.Move(adjVector);

            this.onWall = true;
            this.onWall_Right = true;
            if (tileNumber == 1 || tileNumber == 6)
            {
                if (onSlopeTimer <= 0)
                {
                    if (Velocity.X < -MIN_BOUNCE_VELOCITY) { velocity.X *= -BOUNCE_FACTOR; } else { velocity.X = 0; }
                }
                else { velocity.Y = -2; }
            }
        }
        /// <summary>
        /// Mirror of the left side: moving right faster than 14 bounces the blob, and the slope
        /// timer lifts it instead of stopping it.
        /// </summary>
        protected override void onTileCollision_RightSide(Vector2 adjVector, int tileNumber)
        {
            if (tileNumber == 6) { return; }

            this.Move(adjVector);

            this.onWall = true;
            this.onWall_Left = true;
            if (tileNumber == 1 || tileNumber == 6)
            {
                if (onSlopeTimer <= 0)
                {
                    if (Velocity.X > MIN_BOUNCE_VELOCITY) { velocity.X *= -BOUNCE_FACTOR; } else { velocity.X = 0; }
                }
                else { velocity.Y = -2; }
            }
        }

        //take damage
        protected override void onTakeDamage(int damageAmount, Vector2 bulletDirection, int weaponCode)
        {
            //apply damage
            base.onTakeDamage(damageAmount, bulletDirection,weaponCode);

            //flinch
            this.customflinchTimer = CUSTOM_FLINCH_TIME;
        }
        /// <summary>
        /// Raises the level-specific respawn alert for player kills, plays the sound and raises the
        /// endless alert only for spawned blobs. It then fires the ring (if releaseBullets allows
        /// it) and spawns particles at Center, calling base.die last.
        /// </summary>
        protected override void die(bool killedByPlayer = true)
        {
            if (killedByPlayer && GameState_Playing.CurrentLevel != null && GameState_Playing.CurrentLevel is Level_5_space_3) { ((Level_5_space_3)GameState_Playing.CurrentLevel).Alert_KilledRespawningEnemy(); }//respawn enemies elsewhere

            //sound
            MIRIZOAudioEngine.PlaySound("Big Blob Die", this.Center, 1, -99, false);

            //endless
            if (handPlaced == false) { if (killedByPlayer) { MIRIZOEndlessModeEngine.CurrentEnvironment.Alert_KilledRespawningEnemy(EndlessEnvironment.EndlessRespawningEnemyType.Blob); } }

            //bullets
            releaseBullets();

            //particle effects
            handPlaced = false;
            // Reuses the static death particles of E_5_BlobLarge.
            E_5_BlobLarge.MakeDeathParticles(this.Center);

            //super
            base.die(killedByPlayer);
        }

        //drawing!
        public override void Draw(SpriteBatch spriteBatch)
        {
            // Idle draws the body with drawScale and the flinch shake, then the bullet ring.
            // Emerging draws frames 0 to 3 as the same 32x26 sprite twice, half a tile either side
            // of the center across the emerge direction. Frames 4 to 7 are one 64x48 sprite taken
            // from column animFrameX - 4. Both emerge cases use rotationRad and a fixed scale of
            // 4.
            switch(blobState)
            {
                case BlobState.Idle:
                    spriteBatch.Draw(MIRIZOResource.TextureEnemy, this.Center + CustomFlinchVector, new Rectangle(animFrameX * 72, 602, 72, 72), Color.White, 0, new Vector2(36, 36), this.drawScale, SpriteEffects.None, 0);
                    
                    //do bullets ... alway... for a visual effect
                    if(BULLET_COUNT > 0 && this.HasBullets == true) { for (int i = 0; i < BULLET_COUNT; i++) { drawBullet(spriteBatch, this.BulletRotationDeg + ((360f / BULLET_COUNT) * i)); } } 
                    break;
                case BlobState.Emerging:
                    if (animFrameX <= 3)
                    {
                        Vector2 fromCenter = Vector2.Transform(new Vector2((int)(Game1.TileSize / 2), 0), Matrix.CreateRotationZ(rotationRad));

                        spriteBatch.Draw(MIRIZOResource.TextureEnemy, this.Center + fromCenter, new Rectangle(360 + animFrameX * 32, 642, 32, 26), Color.White, rotationRad, new Vector2(16, 23), 4, SpriteEffects.None, 0);
                        spriteBatch.Draw(MIRIZOResource.TextureEnemy, this.Center - fromCenter, new Rectangle(360 + animFrameX * 32, 642, 32, 26), Color.White, rotationRad, new Vector2(16, 23), 4, SpriteEffects.None, 0);
                    }
                    else
                    { spriteBatch.Draw(MIRIZOResource.TextureEnemy, this.Center, new Rectangle(560 + ((animFrameX - 4) * 64), 602, 64, 48), Color.White, rotationRad, new Vector2(32, 45), 4, SpriteEffects.None, 0); }
                    break;
            }

            // The base draw runs after the blob's own sprites.
            base.Draw(spriteBatch);
        }
    }
}
