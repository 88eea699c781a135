/*
 * Runs a large physics blob enemy. It first plays an emerging animation facing one of four
 * directions, then becomes a weighted body that falls along camera-rotated gravity, bounces off
 * tiles and moving platforms, and shoves against other blobs. Update drives the two-state machine,
 * clamps velocity, adds gravity, moves one axis at a time through moveAndRespondToTiles, then
 * resolves entity contacts and a hit shake that Draw reads. Hand-placed blobs skip emerging and
 * drift until the camera comes near, while spawned blobs are culled after staying offscreen. A
 * ring of orbiting bullets fades in once idle and is fired outward by die when the blob was given
 * bullets.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;


namespace Bleed_II
{
    public class E_5_PhysBlobLarge : Enemy
    {
        //=========================================================== TEXTURES
        protected Texture2D spriteSheet;
        //=========================================================== STATE
        private enum BlobState { Emerging, Idle }
        /// <summary>
        /// Emerging lasts until the frame counter passes 7, when doneEmerging switches to Idle;
        /// Update and Draw both branch on this.
        /// </summary>
        private BlobState blobState = BlobState.Emerging;

        /// <summary>
        /// Order matters: SetDirection casts the clamped numbers 0 to 3 onto Up, Down, Left and
        /// Right.
        /// </summary>
        private enum BlobDirection { Up, Down, Left, Right, None }
        /// <summary>
        /// Stays None until SetDirection is called; rotationRad treats None the same as Up, with no
        /// rotation.
        /// </summary>
        private BlobDirection blobDirection = BlobDirection.None;

        /// <summary>
        /// Frame counter shared by both states: 0 to 7 while emerging and cycling 0 to 3 while
        /// idle, each step taking 62 ms of elapsed time.
        /// </summary>
        private int animFrameX = 0;
        private float animTimer = 0;

        /// <summary>
        /// Together with a BULLET_COUNT above zero, decides whether the orbiting bullets are drawn
        /// and fired on death, and raises the draw order from 180 to 185.
        /// </summary>
        public bool HasBullets = false;
        /// <summary>
        /// Set by SetParameters or MarkAsHandPlaced; picks the bullet sprite row and the colour
        /// passed to FireBullet.
        /// </summary>
        private ReflectType bulletColour = ReflectType.Purple;
        private int bulletAnimFrameX = 0;
        private float bulletAnimTimer = 0;
        /// <summary>
        /// Base angle of the bullet ring, kept within 0 to 360 by the BulletRotationDeg setter and
        /// advanced each update.
        /// </summary>
        private float bulletRotationDeg = 0;
        /// <summary>
        /// Phase of the sine wobble in BulletOffset, kept within 0 to 360 by its setter.
        /// </summary>
        private float bulletOffsetAngleDeg = 0;
        /// <summary>
        /// Fades toward 255 only while idle; releaseBullets refuses to fire below 128, so a blob
        /// killed right after emerging releases nothing.
        /// </summary>
        private float bulletAlpha = 0;

        /// <summary>
        /// Milliseconds the drawn sprite shakes after a hit; onTakeDamage restarts it on every hit.
        /// </summary>
        private const int CUSTOM_FLINCH_TIME = 250;
        private float customflinchTimer = 0;
        private Vector2 customFlinchVector = Vector2.Zero;

        /// <summary>
        /// Set by MarkAsHandPlaced; such a blob drifts slowly and skips normal physics until the
        /// camera comes within range.
        /// </summary>
        private bool handPlaced = false;
        /// <summary>
        /// Milliseconds spent outside the camera view, reset to 0 whenever the centre is inside the
        /// view again.
        /// </summary>
        private float killTimer = 0;

        private Vector2 blobMoveVector = Vector2.Zero;

        /// <summary>
        /// The size set here is replaced by a random width in Initialize; weight 0 keeps the blob
        /// still while emerging, and tile and entity collisions stay off until doneEmerging.
        /// </summary>
        public E_5_PhysBlobLarge() : base()
        {
            this.Width = 128;
            this.Height = 128;
            this.weight = 0;
            this.maxHealth = 16;
            this.damage = 10;
            this.alwaysUpdate = true;
            this.collidesWithEntities = false;
            this.collidesWithTiles = false;
            this.collidesWithPassThruTiles = true;
        }

        public override int GetDrawOrder()
        {
            if (HasBullets)
                return 185;
            return 180;
        }

        protected override void loadContent()
        {
            spriteSheet = Game1.Instance.Content.Load<Texture2D>(@"Sprites/Enemies/enemies");

            base.loadContent();
        }

        /// <summary>
        /// Weight applied in doneEmerging; Update multiplies gravity by it every frame.
        /// </summary>
        private float WEIGHT { get { return 1.5f; } }
        /// <summary>
        /// Angle that turns the up-facing emerging art toward the blob's direction: Down 180
        /// degrees, Left -90, Right 90, and 0 for Up or None.
        /// </summary>
        private float rotationRad
        {
            get
            {
                switch (this.blobDirection)
                {
                    case BlobDirection.Down: return MathHelper.ToRadians(180);
                    case BlobDirection.Left: return MathHelper.ToRadians(-90);
                    case BlobDirection.Right: return MathHelper.ToRadians(90);
                }
                return 0;
            }
        }
        /// <summary>
        /// Prepares a spawned blob to emerge: collisions are switched off so it can sit overlapping
        /// tiles, the direction is clamped so any number maps to 0 to 3 (7 becomes Right, -2
        /// becomes Up), and the animation restarts from frame 0.
        /// </summary>
        public void SetDirection(int blobDirection)
        {
            this.ignoreAllCollisions = true;
            this.collidesWithTiles = false;
            this.collidesWithEntities = false;

            blobDirection = (int)MathHelper.Clamp((float)blobDirection, 0, 3);

            this.blobDirection = (BlobDirection)blobDirection;
            this.animFrameX = 0;
            this.animTimer = 0;
            this.blobState = BlobState.Emerging;
        }

        /// <summary>
        /// Read from the difficulty engine on each use; Update limits the velocity length to it.
        /// </summary>
        private int MAX_SPEED { get { return MIRIZODifficultyEngine.GetValue(E_5_BlobSpawner._physBigBlobSpeedMax); } }
        private int MIN_INIT_SPEED { get { return 3; } }
        private int MAX_INIT_SPEED { get { return 5; } }
        private int ROTATION_VARIANCE_DEG { get { return 5; } }
        /// <summary>
        /// Ends the emerging phase by turning collisions back on, launching the blob, moving it out
        /// of its spawn point, giving it weight and switching to Idle with the animation restarted.
        /// </summary>
        private void doneEmerging()
        {
            MIRIZOAudioEngine.PlaySound("Big Blob Out Of Pipe", this.Center);
            this.ignoreAllCollisions = false;
            this.collidesWithTiles = true;
            this.collidesWithEntities = true;

            // Next(3, 5) gives a speed of 3 or 4 along the facing direction, tilted by Next(-5,
            // 5), so -5 to 4 degrees; an upward blob gets 1.5 times that, so at most 6.
            this.Velocity = Vector2.Transform(new Vector2(0, -Game1.RandomNumber.Next(MIN_INIT_SPEED, MAX_INIT_SPEED)),
                Matrix.CreateRotationZ(rotationRad + MathHelper.ToRadians(Game1.RandomNumber.Next(-ROTATION_VARIANCE_DEG, ROTATION_VARIANCE_DEG))));
            if (this.blobDirection == BlobDirection.Up)
                this.Velocity *= 1.5f;

            // Pushes the centre one radius along the facing direction; for Right, (0, -Radius)
            // rotated 90 degrees becomes (Radius, 0), a move in +X.
            this.center += Vector2.Transform(new Vector2(0, -this.Radius), Matrix.CreateRotationZ(rotationRad));

            // Gravity starts acting only from here, since weight was 0 during the emerging phase.
            this.weight = WEIGHT;
            this.animFrameX = 0; 
            this.animTimer = 0;
            this.blobState = BlobState.Idle;
        }

        /// <summary>
        /// Range for the random width in Initialize; Next excludes the upper bound, so widths run
        /// from 130 to 149.
        /// </summary>
        private int MIN_DIMENSIONS { get { return 130; } }
        private int MAX_DIMENSIONS { get { return 150; } }

        /// <summary>
        /// Scale for the 72-pixel idle frame: Width / 150 * 4, so width 135 gives 3.6 and a sprite
        /// about 259 pixels across.
        /// </summary>
        private float drawScale { get { return (((float)this.Width / 150) * 4); } }

        /// <summary>
        /// Bullets only show or fire when hasBullets is true and the difficulty's BULLET_COUNT is
        /// above zero.
        /// </summary>
        public void SetParameters(ReflectType bulletColour, bool hasBullets)
        {
            this.bulletColour = bulletColour;
            this.HasBullets = hasBullets;
        }

        /// <summary>
        /// Yellow bullets use frames 32 pixels lower in the sprite sheet; every other colour uses
        /// the base row.
        /// </summary>
        private int BulletColourOffset
        {
            get
            {

                if (this.bulletColour == ReflectType.Yellow)
                    return 32;
                return 0;
            }
        }
        /// <summary>
        /// Wraps with one 360-degree step each way, so 361 becomes 1 and -10 becomes 350, while
        /// exactly 360 is kept.
        /// </summary>
        private float BulletRotationDeg
        {
            get
            {
                return this.bulletRotationDeg;
            }
            set
            {
                this.bulletRotationDeg = value;
                if (this.bulletRotationDeg < 0)
                    this.bulletRotationDeg += 360;
                if (this.bulletRotationDeg > 360)
                    this.bulletRotationDeg -= 360;
            }
        }
        /// <summary>
        /// Same single-step wrap as BulletRotationDeg, applied to the wobble phase.
        /// </summary>
        public float BulletOffsetAngleDeg
        {
            get
            {
                return this.bulletOffsetAngleDeg;
            }
            set
            {
                this.bulletOffsetAngleDeg = value;
                if (this.bulletOffsetAngleDeg < 0)
                    this.bulletOffsetAngleDeg += 360;
                if (this.bulletOffsetAngleDeg > 360)
                    this.bulletOffsetAngleDeg -= 360;
            }
        }
        /// <summary>
        /// Both are read from the difficulty engine on each access, so the ring drawn and the ring
        /// fired follow the current setting.
        /// </summary>
        private int BULLET_COUNT { get { return MIRIZODifficultyEngine.GetValue(E_5_BlobSpawner._blobBulletCount); } }
        private int BULLET_SPEED { get { return MIRIZODifficultyEngine.GetValue(E_5_BlobSpawner._blobBulletSpeed); } }
        /// <summary>
        /// Radius of the bullet ring: 54 plus a sine wobble of up to 6, so it swings between 48 and
        /// 60 pixels as BulletOffsetAngleDeg advances.
        /// </summary>
        private float BulletOffset
        {
            get
            {
                return 54 + ((float)Math.Sin((double)MathHelper.ToRadians(this.BulletOffsetAngleDeg)) * 6);
            }
        }
        /// <summary>
        /// Squashes the ring on idle frames 1 and 3 (0.95 by 1.05, then 1.05 by 0.95) so the
        /// bullets follow the body's pulse; other frames leave it unscaled.
        /// </summary>
        private Vector2 bulletScaleVector
        {
            get
            {
                if (this.animFrameX == 1)
                    return new Vector2(0.95f, 1.05f);
                else if (this.animFrameX == 3)
                    return new Vector2(1.05f, 0.95f);
                return Vector2.One;
            }
        }
        /// <summary>
        /// Places one bullet at the ring radius rotated by rotDeg around the centre, shifted by the
        /// same shake offset as the body and faded by bulletAlpha; the 16-pixel frame is drawn at
        /// 4x about its middle and turned to face outward.
        /// </summary>
        private void drawBullet(SpriteBatch spriteBatch, float rotDeg)
        {
            spriteBatch.Draw(this.spriteSheet,
                this.Center + this.CustomFlinchVector + (Vector2.Transform(new Vector2(0, -this.BulletOffset) * this.bulletScaleVector, Matrix.CreateRotationZ(MathHelper.ToRadians(rotDeg)))),
                new Rectangle(246, 956 + this.BulletColourOffset + (this.bulletAnimFrameX * 16), 16, 16),
                new Color(255, 255, 255, (int)this.bulletAlpha), MathHelper.ToRadians(rotDeg),
                new Vector2(8, 8), 4, SpriteEffects.None, 0);
        }
        /// <summary>
        /// Fires the ring outward: bullet i points at BulletRotationDeg + 360 / count * i, so a
        /// count of 6 gives 60-degree steps, starting 48 pixels from the centre and aimed at a
        /// point 512 pixels out.
        /// </summary>
        private void releaseBullets()
        {
            // Nothing fires when the difficulty gives no bullets, when this blob carries none, or
            // while the ring is still less than half faded in.
            if (this.BULLET_COUNT <= 0 || !this.HasBullets || this.bulletAlpha < 128)
                return;

            MIRIZOAudioEngine.PlaySound("Generic Shoot Round Bullet", this.Center, 1.25f);

            Vector2 bulletDirectionVector = Vector2.Zero;

            for (int i = 0; i < this.BULLET_COUNT; i++)
            {
                bulletDirectionVector = Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(MathHelper.ToRadians(this.BulletRotationDeg + (360f / this.BULLET_COUNT) * i)));
                FireBullet(this.Center + (bulletDirectionVector * 48), this.Center + (bulletDirectionVector * 512), false, this.BULLET_SPEED, BulletStyle.Ball96, bulletColour, 0, "AUTO");
            }
        }

        /// <summary>
        /// Distance in pixels left of the camera view past which a spawned blob is killed at once.
        /// </summary>
        private float CULL_DISTANCE { get { return 3200; } }

        public bool HandPlaced { get { return this.handPlaced; } }

        /// <summary>
        /// Sets up a blob placed directly in the level: calling doneEmerging at once skips the
        /// emerging animation, so it already has weight, collisions and a launch velocity. The
        /// default Unreflectable means no bullets, and any other colour arms the ring in that
        /// colour. alwaysUpdate is turned off here and back on in Update once the camera comes
        /// near.
        /// </summary>
        public void MarkAsHandPlaced(ReflectType bulletColour = ReflectType.Unreflectable)
        {
            this.doneEmerging();

            bool hasBullets = false;
            if (bulletColour != ReflectType.Unreflectable)
            {
                this.bulletColour = bulletColour;
                hasBullets = true;
            }

            this.handPlaced = true;
            this.HasBullets = hasBullets;
            this.alwaysUpdate = false;
        }

        /// <summary>
        /// Milliseconds a spawned blob may stay outside the view before it is killed.
        /// </summary>
        private int KILL_ONCE_OFFSCREEN_FOR { get { return 2500; } }

        /// <summary>
        /// Resets every per-life field before base.Initialize: a random starting ring angle from 0
        /// to 359, a random square size, no bullets with Purple as the colour until SetParameters
        /// or MarkAsHandPlaced, and cleared flinch, kill timer, contact count and wall flags. The
        /// direction stays None until SetDirection is called.
        /// </summary>
        public override void Initialize()
        {
            this.blobDirection = BlobDirection.None;
            this.weight = 0;
            this.blobState = BlobState.Emerging;
            this.animFrameX = 0;
            this.animTimer = 0;
            this.HasBullets = false;
            this.bulletAlpha = 0;
            this.bulletColour = ReflectType.Purple;
            this.bulletAnimFrameX = 0;
            this.bulletAnimTimer = 0;
            this.BulletRotationDeg = Game1.RandomNumber.Next(0, 360);
            this.BulletOffsetAngleDeg = 0;
            this.bulletAlpha = 0;

            // Height copies Width so the body stays square.
            this.Width = Game1.RandomNumber.Next(MIN_DIMENSIONS, MAX_DIMENSIONS);
            this.Height = this.Width;

            this.handPlaced = false;
            this.killTimer = 0;

            this.customflinchTimer = 0;
            this.customFlinchVector = Vector2.Zero;

            this.collisionCounter = 0;

            this.onWall_Left = false;
            this.onWall_Right = false;
            this.moveVector_SPECIAL = Vector2.Zero;
            this.blobMoveVector = Vector2.Zero;

            base.Initialize();
        }

        /// <summary>
        /// Level gravity turned by minus twice the camera's rotation, so a rotated view changes the
        /// direction blobs fall and slide; slope and blob-push checks read its X part.
        /// </summary>
        private Vector2 BlobGravity
        {
            get
            {
                return Vector2.Transform(GameState_Playing.Gravity, Matrix.CreateRotationZ(-Game1.Camera.Rotation * 2));
            }
        }
        /// <summary>
        /// One frame: advance the state and animation, handle hand-placed wake-up or offscreen
        /// culling, animate the ring, clamp velocity, add gravity, move through tiles, resolve
        /// entity contacts, update the shake, then kill the blob if too many blobs pressed on it at
        /// once.
        /// </summary>
        public override void Update(float elapsedTimeMilliseconds)
        {
            if (!this.Alive)
                return;

            // Counts blob contacts made this frame by onCollision; compared with
            // MAX_SIMULTANEOUS_COLLISIONS at the end.
            this.collisionCounter = 0;

            switch (this.blobState)
            {
                case BlobState.Emerging:
                    this.animTimer += elapsedTimeMilliseconds;
                    // Frames advance every 62 ms, so after eight steps the counter reaches 8 and
                    // doneEmerging resets it to 0 in Idle.
                    if (animTimer >= 62)
                    {
                        animFrameX++;
                        animTimer = 0;
                    }
                    if (this.animFrameX > 7)
                        this.doneEmerging();
                    break;
                case BlobState.Idle:
                    this.animTimer += elapsedTimeMilliseconds;
                    if (animTimer >= 62)
                    {
                        animFrameX++;
                        if (this.animFrameX > 3)
                            this.animFrameX = 0;
                        animTimer = 0;
                    }

                    // A hand-placed blob farther from the camera centre than 0.6 of the view width
                    // only sets a slow drift along gravity, at 0.4 and 0.1 of MAX_SPEED on X and
                    // Y, and returns before any physics; a view 1280 wide gives a wake distance of
                    // 768 pixels.
                    if (handPlaced)
                    {
                        Vector2 cameraCenterDist = this.Center - Game1.Camera.Center;
                        if (cameraCenterDist.Length() > Game1.Camera.ViewArea.Width * 0.6f)
                        {
                            this.velocity = MIRIZOUtility.SafeNormalize(this.BlobGravity) * MAX_SPEED * new Vector2(0.4f, 0.1f);
                            return;
                        }
                        else
                        {
                            // Once near, the blob counts as a normal spawned blob, so offscreen
                            // culling applies from the next frame.
                            this.handPlaced = false;
                            this.alwaysUpdate = true;
                        }
                    }
                    else
                    {
                        // Past CULL_DISTANCE left of the view the blob dies at once; anywhere else
                        // outside the view it dies after more than KILL_ONCE_OFFSCREEN_FOR ms in a
                        // row.
                        if (this.Center.X < Game1.Camera.ViewArea.Left - this.CULL_DISTANCE)
                        {
                            this.KillMe();
                            return;
                        }
                        else if (this.Center.X < Game1.Camera.ViewArea.Left || this.Center.X > Game1.Camera.ViewArea.Right || this.Center.Y < Game1.Camera.ViewArea.Top || this.Center.Y > Game1.Camera.ViewArea.Bottom)
                        {
                            this.killTimer += elapsedTimeMilliseconds;
                            if (killTimer > this.KILL_ONCE_OFFSCREEN_FOR)
                                this.KillMe();
                        }
                        else
                            this.killTimer = 0;
                    }
                    break;
            }

            // The ring fades in only after emerging; each Lerp step with TimeSpeed 1 closes a
            // tenth of the gap, so alpha passes 128 after about seven frames.
            if (this.blobState == BlobState.Idle)
                this.bulletAlpha = MathHelper.Lerp(this.bulletAlpha, 255, 0.1f * MIRIZOTimeEngine.TimeSpeed);
            // Ring spin and wobble scale with time speed, while the bullet frame toggles between
            // its two frames every 600 ms of elapsed time.
            this.BulletRotationDeg += 0.5f * MIRIZOTimeEngine.TimeSpeed;
            this.BulletOffsetAngleDeg += 2.2f * MIRIZOTimeEngine.TimeSpeed;
            this.bulletAnimTimer += elapsedTimeMilliseconds;
            if (this.bulletAnimTimer >= 600)
            {
                this.bulletAnimFrameX++;
                if (this.bulletAnimFrameX > 1)
                    this.bulletAnimFrameX = 0;
                this.bulletAnimTimer = 0;
            }

            // The per-frame damage tallies are cleared at each update.
            this.damageTakenThisFrame_P1 = 0;
            this.damageTakenThisFrame_P2 = 0;
            this.damageTakenThisFrame_Other = 0;

            // Each axis is capped at 30 either way first, then the total length at MAX_SPEED; (40,
            // 0) becomes (30, 0), and with a MAX_SPEED of 20 then (20, 0).
            if (this.velocity.X > 30)
                this.velocity.X = 30;
            else if (this.velocity.X < -30)
                this.velocity.X = -30;
            if (this.velocity.Y > 30)
                this.velocity.Y = 30;
            else if (this.velocity.Y < -30)
                this.velocity.Y = -30;
            if (this.Velocity.Length() > this.MAX_SPEED)
                this.Velocity = MIRIZOUtility.SafeNormalize(this.Velocity) * this.MAX_SPEED;

            // Calculate Physics
            this.Velocity += this.BlobGravity * this.Weight;
            
            // Moves X then Y against tiles; blob and platform contacts are then resolved from the
            // new position.
            this.moveAndRespondToTiles(elapsedTimeMilliseconds);

            // Entity collisions are off while emerging, so only a blob that has finished emerging
            // pushes or is pushed.
            if (collidesWithEntities == true)
                collideWithEntities_SPECIAL();

            this.customUpdateFlinch(elapsedTimeMilliseconds);

            // Eight or more blob contacts in one frame remove the blob through KillMe, which only
            // clears alive and handPlaced.
            if (this.collisionCounter >= MAX_SIMULTANEOUS_COLLISIONS)
                this.KillMe();
        }
        /// <summary>
        /// Impacts faster than 14 bounce back at 0.4 of their speed, so a Y velocity of 20 onto a
        /// floor becomes -8; slower impacts are stopped or settled instead.
        /// </summary>
        private int MIN_BOUNCE_VELOCITY { get { return 14; } }
        private float BOUNCE_FACTOR { get { return 0.40f; } }

        protected Vector2 CustomFlinchVector { get { return this.customFlinchVector; } }
        /// <summary>
        /// While the flinch timer runs, each update picks a fresh random direction and makes the
        /// shake offset 5 pixels long; once it runs out the offset returns to zero. Draw adds this
        /// offset to both the body and the bullets.
        /// </summary>
        private void customUpdateFlinch(float elapsedTimeMilliseconds)
        {
            this.customflinchTimer -= elapsedTimeMilliseconds;
            if (this.customflinchTimer <= 0)
            {
                this.customflinchTimer = 0;
                this.customFlinchVector = Vector2.Zero;
                return;
            }

            this.customFlinchVector.X = Game1.RandomNumber.NextFloat() - 0.5f;
            this.customFlinchVector.Y = Game1.RandomNumber.NextFloat() - 0.5f;
            this.customFlinchVector = MIRIZOUtility.SafeNormalize(this.customFlinchVector);
            this.customFlinchVector *= 5;
        }

        /// <summary>
        /// Only small blobs, large blobs and moving platforms take part in
        /// collideWithEntities_SPECIAL, and the base check still applies to them.
        /// </summary>
        protected override bool isRelevant(Entity entity)
        {
            if (entity != null && (entity is E_5_PhysBlobSmall || entity is E_5_PhysBlobLarge || entity is WE_SpaceMovingPlatform))
                return base.isRelevant(entity);
            return false;
        }

        /// <summary>
        /// This method is in place because we need the blob to collide differently with blobs than it does with moving platforms, so this surfaced
        /// </summary>
        private void collideWithEntities_SPECIAL()
        {
            // Walks the active entities, stopping if this blob dies mid-loop, and picks the
            // collision test by entity type.
            Vector2 adjVector = Vector2.Zero;
            foreach (Entity entity in MIRIZOEntityEngine.ActiveEntities)
            {
                if (!this.Alive)
                    return;
                if (!this.isRelevant(entity))
                    continue;

                if (entity is WE_SpaceMovingPlatform) // We need to use the actual collisions to handle the platforms
                    adjVector = checkForCollisions(entity);
                else // We need to use the weird interface being circles collide...
                    adjVector = checkForCollision_BLOBS(entity);

                if (adjVector != Vector2.Zero)
                    onCollision(entity, adjVector);
            }
        }
        private float COLLISION_CHECK_BUFFER { get { return 0; } }
        /// <summary>
        /// Circle overlap test returning a push away from the other centre as long as the overlap.
        /// Radii 70 and 40 with centres 100 apart overlap by 10, so the result is 10 pixels along
        /// the line from the other blob to this one; no overlap returns zero, which the caller
        /// ignores.
        /// </summary>
        private Vector2 checkForCollision_BLOBS(Entity other)
        {
            Vector2 normalVector = this.Center - other.Center;
            if (normalVector.Length() > (this.Radius - COLLISION_CHECK_BUFFER) + (other.Radius - COLLISION_CHECK_BUFFER))
                return Vector2.Zero;

            Vector2 adjVector = MIRIZOUtility.SafeNormalize(this.Center - other.Center);

            float distance = ((this.Radius - COLLISION_CHECK_BUFFER) + (other.Radius - COLLISION_CHECK_BUFFER)) - (this.Center - other.Center).Length();
            adjVector *= distance;

            return adjVector;
        }

        /// <summary>
        /// Set by onCollision and the side tile handlers, cleared at the start of
        /// moveAndRespondToTiles; onCollision uses them to drop pushes back into a wall.
        /// </summary>
        private bool onWall_Left = false;
        private bool onWall_Right = false;

        private int collisionCounter = 0;
        private int MAX_SIMULTANEOUS_COLLISIONS { get { return 8; } }

        /// <summary>
        /// Adjusts the push and velocity for one contact, then moves by the push. Pushes are
        /// dropped on pinned axes: rightward while onWall_Left is set, leftward while onWall_Right
        /// is set, and downward while on the ground.
        /// </summary>
        protected override void onCollision(Entity other, Vector2 adjVector)
        {
            if (onWall_Left && adjVector.X > 0)
                adjVector.X = 0;
            else if (onWall_Right && adjVector.X < 0)
                adjVector.X = 0;
            if (OnGround && adjVector.Y > 0)
                adjVector.Y = 0;

            // Platforms act as solid surfaces: side hits bounce fast blobs or nudge slow ones
            // along with the platform, and landing on top bounces, matches the platform's upward
            // speed, and carries the blob sideways.
            if (other is WE_SpaceMovingPlatform)
            {
                if (adjVector.X != 0)
                {
                    this.onWall = true;

                    if (adjVector.X > 0)
                    {
                        this.onWall_Right = true;
                        if (this.Velocity.X < -MIN_BOUNCE_VELOCITY)
                            this.velocity.X *= -BOUNCE_FACTOR;
                        else if (other.Velocity.X > this.Velocity.X)
                            this.velocity.X += 0.2f * MIRIZOTimeEngine.TimeSpeed;
                    }
                    if (adjVector.X < 0)
                    {
                        this.onWall_Left = true;
                        if (this.Velocity.X > MIN_BOUNCE_VELOCITY)
                            this.velocity.X *= -BOUNCE_FACTOR;
                        else if (other.Velocity.X < this.Velocity.X)
                            this.velocity.X -= 0.2f * MIRIZOTimeEngine.TimeSpeed;
                    }
                }
                if (adjVector.Y != 0)
                {
                    if (adjVector.Y < 0)
                    {
                        // Resting on a platform counts as ground only while the blob is moving
                        // down.
                        if (this.velocity.Y > 0) this.onGround = true;
                        if (this.Velocity.Y > MIN_BOUNCE_VELOCITY)
                            this.velocity.Y *= -BOUNCE_FACTOR;
                        else if (other.Velocity.Y < this.Velocity.Y)
                        {
                            this.velocity.Y = other.Velocity.Y;
                        }
                        // A platform moving sideways faster than 1 pulls the blob 0.2 per frame
                        // its way; otherwise X speed decays by 1% per frame as friction.
                        if (Math.Abs(other.Velocity.X) > 1)
                        {
                            if (other.Velocity.X > 0)
                                this.velocity.X += 0.2f * MIRIZOTimeEngine.TimeSpeed;
                            else
                                this.velocity.X -= 0.2f * MIRIZOTimeEngine.TimeSpeed;
                        }
                        else
                        {
                            this.velocity.X += (this.velocity.X * 0.99f - this.velocity.X) * MIRIZOTimeEngine.TimeSpeed;
                        }
                    }
                }
            }
            else
            {
                // A blob below pushes this one up: vertical speed is damped to 0.7 and, when this
                // blob's bottom is above the other's centre, it slides off toward its own side
                // unless gravity's X part leans past 0.05 the other way.
                if (adjVector.Y < 0)
                {
                    this.velocity.Y *= 0.7f;
                    if (this.MaxY < other.Center.Y)
                    {
                        if (this.Center.X <= other.Center.X && this.BlobGravity.X <= 0.05f)
                            this.velocity.X -= 0.3f * MIRIZOTimeEngine.TimeSpeed;
                        else if (this.Center.X > other.Center.X && this.BlobGravity.X >= -0.05f)
                            this.velocity.X += 0.3f * MIRIZOTimeEngine.TimeSpeed;
                    }
                }

                // Blob pushes are cut to a tenth, so overlapping blobs separate over several
                // frames; sideways pushes keep full strength while against a wall.
                if (!OnWall)
                    adjVector.X *= 0.1f;

                adjVector.Y *= 0.1f;

                // When pushed against the sideways pull of gravity by a blob moving faster
                // horizontally, X speed is damped to 0.7.
                if (adjVector.X != 0 && Math.Abs(other.Velocity.X) > Math.Abs(Velocity.X))
                    if (adjVector.X < 0 && this.BlobGravity.X > 0 || adjVector.X > 0 && this.BlobGravity.X < 0)
                        this.velocity.X *= 0.7f;

                // Only blob contacts count toward the crush limit checked in Update.
                this.collisionCounter++;
            }

            Move(adjVector);
        }

        /// <summary>
        /// Scratch vector holding one axis of movement at a time.
        /// </summary>
        private Vector2 moveVector_SPECIAL = Vector2.Zero;
        /// <summary>
        /// Moves along X first and resolves side tiles, then along Y and resolves floors and
        /// ceilings, so a diagonal move into a corner is settled one axis at a time. Every contact
        /// flag is cleared first and set again by the collision handlers.
        /// </summary>
        protected override void moveAndRespondToTiles(float elapsedTimeMilliseconds)
        {
            this.moveVector_SPECIAL = Vector2.Zero;
            this.onGround = false;
            this.onSlope = false;
            this.onWall = false;
            this.onWall_Left = false;
            this.onWall_Right = false;

            ///////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
            // 1a. Set Movement Vector To Move Right or Left (X-Axis ONLY)
            ///////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
            this.moveVector_SPECIAL.X = this.Velocity.X;
            this.moveVector_SPECIAL.Y = 0;

            ///////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
            // 1b. Move This Entity (X-Axis ONLY).
            ///////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
            Move(moveVector_SPECIAL);

            ///////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
            // 2a. Reposition On Left or Right Following Collision (X-Axis ONLY)
            ///////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
            if (this.CollidesWithTiles)
            {
                Vector2 adj = Vector2.Zero;
                // Tile rows minI to maxI are checked in the left column minJ and then the right
                // column maxJ; only tile numbers from Generic_Standard to Generic_QinP count here.
                for (int j = this.minI; j <= this.maxI; j++)
                {
                    if (GameState_Playing.CurrentLevel.Grid_Collision[j, this.minJ] >= (int)E_TileType.Generic_Standard && GameState_Playing.CurrentLevel.Grid_Collision[j, this.minJ] <= (int)E_TileType.Generic_QinP)
                    {
                        adj = checkTile_LeftSide(j);
                        if (adj != Vector2.Zero)
                            onTileCollision_LeftSide(adj, GameState_Playing.CurrentLevel.Grid_Collision[j, this.minJ]);
                    }
                    if (!Alive) // Must Check If Entity Has Died During Collision
                        return;
                }
                for (int j = this.minI; j <= this.maxI; j++)
                {
                    if (GameState_Playing.CurrentLevel.Grid_Collision[j, this.maxJ] >= (int)E_TileType.Generic_Standard && GameState_Playing.CurrentLevel.Grid_Collision[j, this.maxJ] <= (int)E_TileType.Generic_QinP)
                    {
                        adj = checkTile_RightSide(j);
                        if (adj != Vector2.Zero)
                            this.onTileCollision_RightSide(adj, GameState_Playing.CurrentLevel.Grid_Collision[j, this.maxJ]);
                    }
                    if (!Alive) // Must Check If Entity Has Died During Collision
                        return;
                }
            }

            ///////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
            // 1a. Set Movement Vector To Move Up or Down (Y-Axis ONLY)
            ///////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
            this.moveVector_SPECIAL.X = 0;
            this.moveVector_SPECIAL.Y = this.Velocity.Y;

            ///////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
            // 1b. Move This Entity (Y-Axis ONLY).
            ///////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
            Move(moveVector_SPECIAL);

            ///////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
            // 2a. Reposition On Top or Bottom Following Collision (Y-Axis ONLY)
            ///////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
            if (collidesWithTiles)
            {
                Vector2 adjVector = Vector2.Zero;

                // If we are going down (or intense tile check), check for any floor collisions
                if (this.velocity.Y >= 0 || this.getIntenseTileCheck())
                {
                    // Floor checks scan the bottom row maxI and accept tile numbers from
                    // Generic_Standard to Enemy_Blob, unlike the side and ceiling checks, which
                    // stop at Generic_QinP.
                    for (int i = this.minJ; i <= this.maxJ; i++)
                    {
                        if (GameState_Playing.CurrentLevel.Grid_Collision[this.maxI, i] >= (int)E_TileType.Generic_Standard && GameState_Playing.CurrentLevel.Grid_Collision[this.maxI, i] <= (int)E_TileType.Enemy_Blob)
                        {
                            adjVector = this.checkTile_Floor(i);
                            if (adjVector != Vector2.Zero)
                                this.onTileCollision_Floor(adjVector, GameState_Playing.CurrentLevel.Grid_Collision[this.maxI, i]);
                        }
                        if (!Alive) // Must Check If Entity Has Died During Collision
                            return;
                    }
                }
                // If we are going up (or intense tile check), check for any ceiling collisions
                if (this.velocity.Y <= 0 || this.getIntenseTileCheck())
                {
                    for (int i = this.minJ; i <= this.maxJ; i++)
                    {
                        if (GameState_Playing.CurrentLevel.Grid_Collision[this.minI, i] >= (int)E_TileType.Generic_Standard && GameState_Playing.CurrentLevel.Grid_Collision[this.minI, i] <= (int)E_TileType.Generic_QinP)
                        {
                            adjVector = this.checkTile_Ceiling(i);
                            if (adjVector != Vector2.Zero)
                                this.onTileCollision_Ceiling(adjVector, GameState_Playing.CurrentLevel.Grid_Collision[this.minI, i]);
                        }
                        if (!Alive) // Must Check If Entity Has Died During Collision
                            return;
                    }
                }
            }
        }
        /// <summary>
        /// Lands the blob: FlipyFloaty tiles are ignored, a fast fall bounces at 0.4, and a slow
        /// one is set to a downward speed of 2 so the blob keeps pressing into the floor. Standard
        /// tiles take 2% of X speed per frame; slope tiles push X by 0.75 per frame, left for the
        /// LeftUp and LeftDown kinds and right for the RightUp and RightDown kinds, unless
        /// gravity's X part leans past 0.05 the other way.
        /// </summary>
        protected override void onTileCollision_Floor(Vector2 adjVector, int tileNumber)
        {
            if (tileNumber == (int)E_TileType.Generic_FlipyFloaty)
                return;

            this.Move(adjVector);
            this.onGround = true;

            if (this.Velocity.Y > MIN_BOUNCE_VELOCITY)
                this.velocity.Y *= -BOUNCE_FACTOR;
            else
                this.velocity.Y = 2;

            if (tileNumber == (int)E_TileType.Generic_Standard)
                this.velocity.X += (this.velocity.X * 0.98f - this.velocity.X) * MIRIZOTimeEngine.TimeSpeed;
            if (tileNumber == (int)E_TileType.Generic_Slope_LeftUp || tileNumber == (int)E_TileType.Generic_Slope_LeftDown)
            {
                if (this.BlobGravity.X <= 0.05f)
                    this.velocity.X -= 0.75f * MIRIZOTimeEngine.TimeSpeed;
            }
            if (tileNumber == (int)E_TileType.Generic_Slope_RightUp || tileNumber == (int)E_TileType.Generic_Slope_RightDown)
            {
                if (this.BlobGravity.X >= -0.05f)
                    this.velocity.X += 0.75f * MIRIZOTimeEngine.TimeSpeed;
            }

        }
        /// <summary>
        /// Ceiling hits only stop upward speed, without any bounce.
        /// </summary>
        protected override void onTileCollision_Ceiling(Vector2 adjVector, int tileNumber)
        {
            if (tileNumber == (int)E_TileType.Generic_FlipyFloaty)
                return;

            this.Move(adjVector);

            if (this.Velocity.Y < 0)
                this.velocity.Y = 0;
        }
        /// <summary>
        /// Tile contact on the blob's left side: a leftward move faster than 14 bounces at 0.4 and
        /// a slower one stops. It sets onWall_Right, which onCollision reads to drop leftward
        /// pushes.
        /// </summary>
        protected override void onTileCollision_LeftSide(Vector2 adjVector, int tileNumber)
        {
            if (tileNumber == (int)E_TileType.Generic_FlipyFloaty)
                return;

            this.Move(adjVector);
            this.onWall = true;
            this.onWall_Right = true;

            if (tileNumber == (int)E_TileType.Generic_Standard || tileNumber == (int)E_TileType.Generic_FlipyFloaty)
            {
                if (this.Velocity.X < -MIN_BOUNCE_VELOCITY)
                    this.velocity.X *= -BOUNCE_FACTOR;
                else
                    this.velocity.X = 0;
            }
        }
        /// <summary>
        /// Mirror of the left-side handler: a rightward move faster than 14 bounces, and
        /// onWall_Left is set so onCollision drops rightward pushes.
        /// </summary>
        protected override void onTileCollision_RightSide(Vector2 adjVector, int tileNumber)
        {
            if (tileNumber == (int)E_TileType.Generic_FlipyFloaty)
                return;

            this.Move(adjVector);
            this.onWall = true;
            this.onWall_Left = true;

            if (tileNumber == (int)E_TileType.Generic_Standard || tileNumber == (int)E_TileType.Generic_FlipyFloaty)
            {
                if (this.Velocity.X > MIN_BOUNCE_VELOCITY)
                    this.velocity.X *= -BOUNCE_FACTOR;
                else
                    this.velocity.X = 0;

            }
        }

        /// <summary>
        /// Each hit restarts the 250 ms shake after the base damage handling.
        /// </summary>
        protected override void onTakeDamage(int damageAmount, Vector2 bulletDirection, int weaponCode)
        {
            base.onTakeDamage(damageAmount, bulletDirection, weaponCode);

            this.customflinchTimer = CUSTOM_FLINCH_TIME;
        }

        /// <summary>
        /// Alerts Level_5_space_3 when a player kills the blob, then plays the death sound, fires
        /// the bullet ring and spawns death particles before base.die.
        /// </summary>
        protected override void die(bool killedByPlayer = true)
        {
            if (killedByPlayer)
            {
                if (GameState_Playing.CurrentLevel != null && GameState_Playing.CurrentLevel is Level_5_space_3)
                    (GameState_Playing.CurrentLevel as Level_5_space_3).Alert_KilledRespawningEnemy();
            }

            MIRIZOAudioEngine.PlaySound("Big Blob Die", this.Center);
            this.releaseBullets();
            this.handPlaced = false;
            E_5_BlobLarge.MakeDeathParticles(this.Center);
            base.die(killedByPlayer);
        }
        /// <summary>
        /// Clears alive directly without calling die, so this call itself plays no sound and makes
        /// no bullets or particles.
        /// </summary>
        public void KillMe() { alive = false; this.handPlaced = false; }

        /// <summary>
        /// Idle blobs draw the body frame at drawScale plus the bullet ring. Emerging frames 0 to 3
        /// draw two small pieces half a tile to each side across the facing direction, and frames 4
        /// to 7 draw one larger piece, all rotated by rotationRad and drawn at 4x.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
            if(this.blobState == BlobState.Idle)
            {
                spriteBatch.Draw(this.spriteSheet, this.Center + this.CustomFlinchVector, new Rectangle(animFrameX * 72, 602, 72, 72), Color.White, 0, new Vector2(36, 36), drawScale, SpriteEffects.None, 0);
                // Bullet angles use the same formula as releaseBullets, so fired shots start along
                // the directions where the ring was drawn.
                if (this.BULLET_COUNT > 0 && this.HasBullets == true)
                    for (int i = 0; i < this.BULLET_COUNT; i++)
                        drawBullet(spriteBatch, this.BulletRotationDeg + (360f / this.BULLET_COUNT) * i);
            }
            else
            {
                if (animFrameX <= 3)
                {
                    Vector2 offsetVector = Vector2.Transform(new Vector2(Game1.TileSize/2, 0),
                        Matrix.CreateRotationZ(this.rotationRad));

                    spriteBatch.Draw(this.spriteSheet, this.Center + offsetVector,
                        new Rectangle(360 + (animFrameX * 32), 642, 32, 26), Color.White,
                        this.rotationRad, new Vector2(16, 23), 4, SpriteEffects.None, 0);

                    spriteBatch.Draw(this.spriteSheet, this.Center - offsetVector,
                        new Rectangle(360 + (animFrameX * 32), 642, 32, 26), Color.White,
                        this.rotationRad, new Vector2(16, 23), 4, SpriteEffects.None, 0);
                }
                else
                {
                    spriteBatch.Draw(this.spriteSheet, this.Center,
                        new Rectangle(560 + ((animFrameX - 4) * 64), 602, 64, 48), Color.White,
                        this.rotationRad, new Vector2(32, 45), 4, SpriteEffects.None, 0);
                }
            }
            base.Draw(spriteBatch);
        }
    }
}
