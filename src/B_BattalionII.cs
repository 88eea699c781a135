/*
 * Runs a shape-shifting boss made of 30 orbiting blobs that collapses, picks one of five attack
 * forms at random, re-forms into it, attacks, and collapses again. Update first steps every
 * BlobInfo and places or parks its hitbox, then runs the current BattalionState as a numbered
 * attackPhase sequence timed by attackTimer in milliseconds. Each of the five attack forms ends by
 * setting BossState back to Transition, whose phases shrink the body, scatter the blobs, choose
 * the next form through GetRandomBossState and grow into it. The BossState setter zeroes
 * attackTimer and attackPhase on every real change, so each state starts at phase 0. Projectiles
 * are separate B_BattalionII_BlobEnemy and B_BattalionII_Missile entities, and die hands a
 * snapshot of the swarm to a B_BattalionII_Outro entity.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Bleed_II
{
    /// <summary>
    /// Tuning is held in four-entry tables read through MIRIZODifficultyEngine.GetValue. Blob
    /// sprites and their hitboxes live in two parallel lists, so hitbox i always belongs to blob i,
    /// except that during the hardest Missiles warning the first eight hitboxes are moved onto the
    /// fake missile ring instead. Width, Height and collisions change with the form being shown.
    /// </summary>
    public class B_BattalionII : Boss
    {
        /// <summary>
        /// Members 0 to 4 are the attack forms that GetRandomBossState draws with Next(0, 5).
        /// Transition is 5, so it is never drawn and is only ever assigned directly. pastBossStates
        /// stores these values as ints, so reordering the members changes which forms the random
        /// pick can return.
        /// </summary>
        public enum BattalionState
        {
            Sawblade,
            Shark,
            Chomp,
            Missiles,
            Swarm,
            Transition,
        }

        private Texture2D spriteSheet;

        /// <summary>
        /// Milliseconds spent in the current attackPhase in most phases. Transition phase 1 counts
        /// it down instead, and Sawblade phase 5 uses it as a once-only flag (0 before the first
        /// floor touch, 1 after).
        /// </summary>
        private float attackTimer;
        /// <summary>
        /// Step within the current BossState. Phases advance by += 1 unless a phase jumps
        /// explicitly, as Sawblade phase 6 does back to 5 or on to 7.
        /// </summary>
        private int attackPhase;
        /// <summary>
        /// Set true by Swarm phases 3 and 4 inside the switch and cleared just before it. The blob
        /// loop that reads it runs earlier in Update, so the hitboxes follow the value left by the
        /// previous frame.
        /// </summary>
        private bool damagingSwarm;

        /// <summary>
        /// Health is additionally multiplied by BossHealthModifier, both in the constructor and
        /// again in Initialize.
        /// </summary>
        private int[] _health = { 2200, 2300, 2500, 2800 };
        private int[] _damage = { 10, 10, 10, 10 };

        private BattalionState bossState = BattalionState.Transition;
        /// <summary>
        /// Minimum wait before Transition phase 3 may pick a new form; it is also the final pause
        /// at the end of Swarm.
        /// </summary>
        private int[] _idleTransitionTime = { 250, 200, 150, 25 };

        /// <summary>
        /// Chomp timings are in milliseconds. The chase runs for _chompChaseDuration and drops a
        /// blob every _chompBlobSpawnCooldown plus up to 63 ms of jitter. The charge warning tracks
        /// the player for _chompChargeWarningTracking, then holds its aim for
        /// _chompChargeWarningStatic.
        /// </summary>
        private int[] _chompWarmupTime = { 600, 500, 300, 150 };
        private int[] _chompChaseSpeed = { 20, 22, 24, 26 };
        private int[] _chompChaseDuration = { 3000, 3200, 3400, 3500 };
        private int[] _chompBlobSpawnCooldown = { 250, 215, 180, 150 };
        private int[] _chompSlowDownDuration = { 500, 400, 300, 250 };
        private int[] _chompChargeWarningTracking = { 500, 450, 400, 300 };
        private int[] _chompChargeWarningStatic = { 500, 400, 300, 200 };
        private int[] _chompChargeHalfSpeed = { 15, 17, 19, 23 };
        /// <summary>
        /// Blobs per explosion ring; the wall splat fires two rings of this size. The angle step is
        /// 360 divided by the count in integer maths, so 16 gives 22 degrees and 40 gives 9.
        /// </summary>
        private int[] _explosionBlobSpawnCount = { 16, 24, 32, 40 };
        private int[] _explosionBlobSpeedFast = { 18, 20, 21, 22 };
        private int[] _explosionBlobSpeedSlow = { 13, 14, 15, 15 };
        private int[] _explosionCooldown = { 1100, 1000, 700, 400 };

        /// <summary>
        /// Shark timings are in milliseconds. _sharkBlobSpawns is the size of each of the two
        /// splash groups, fast and slow. The fast group's speed is drawn from _sharkBlobSpeedFast
        /// up to five above it.
        /// </summary>
        private int[] _sharkWarning = { 600, 500, 350, 125 };
        private int[] _sharkDiveHalfSpeed = { 16, 20, 25, 30 };
        private int[] _sharkBlobSpawns = { 3, 4, 6, 8 };
        private int[] _sharkBlobSpeedFast = { 20, 22, 24, 27 };
        private int[] _sharkBlobSpeedSlow = { 15, 16, 17, 18 };
        private int[] _sharkLeapWarningTracking = { 600, 600, 500, 400 };
        private int[] _sharkLeapWarningStatic = { 500, 450, 350, 250 };
        private int[] _sharkLeapCooldown = { 600, 500, 400, 300 };
        
        /// <summary>
        /// Sawblade tuning. _sawAttackCount is how many times the saw climbs a side wall and
        /// relaunches before winding down. _sawSpawnBlobsOnWall is true only in the last entry, and
        /// there blobs also spray while the saw is within 64 px of a side wall.
        /// </summary>
        private int[] _sawWarning = { 600, 500, 300, 100 };
        private int[] _sawSprayDuration = { 75, 75, 75, 75 };
        private bool[] _sawSpawnBlobsOnWall = { false, false, false, true };
        private bool[] _sawAimBlobsAtHighPlayers = { false, false, true, true };
        private int[] _sawMoveHalfSpeed = { 15, 17, 19, 21 };
        private int[] _sawBlobSpeed = { 16, 20, 22, 24 };
        private int[] _sawBlobSpawnCooldown = { 170, 140, 100, 70 };
        private int[] _sawAttackCount = { 1, 1, 2, 2 };
        private int[] _sawCooldown = { 600, 600, 450, 300 };

        /// <summary>
        /// Swarm timings. The gap before firing is _swarmWarning plus 400 ms, and shots continue
        /// for _swarmShootDuration at one every _swarmBlobCooldown.
        /// </summary>
        private int[] _swarmWarning = { 600, 500, 300, 100 };
        private int[] _swarmBlobSpeed = { 10, 11, 13, 15 };
        private int[] _swarmBlobCooldown = { 150, 135, 115, 95 };
        private int[] _swarmShootDuration = { 2000, 2000, 2200, 2400 };
        private int[] _swarmCooldown = { 1000, 1200, 1200, 1100 };
        
        /// <summary>
        /// Only the last entry gives the eight warning missiles real hitboxes, using blobHitboxList
        /// entries 0 to 7.
        /// </summary>
        private bool[] _missilesWarningHasHitboxes = { false, false, false, true };
        private int[] _missilesWarning = { 250, 250, 250, 350 };
        /// <summary>
        /// The missile count is drawn with Next(min, max + 1), so both bounds are possible; the
        /// third entry gives 4, 5 or 6 missiles.
        /// </summary>
        private int[] _missilesSpawnCountMin = { 3, 4, 4, 5 };
        private int[] _missilesSpawnCountMax = { 4, 5, 6, 6 };
        private int[] _missilesSpawnCooldown = { 400, 350, 300, 225 };
        private int[] _missilesCooldown = { 500, 400, 250, 100 };








        /// <summary>
        /// Starts as a 256 square that ignores all collisions. Transition phase 0 shrinks it to 64,
        /// and the reshaping phases set per-form sizes later.
        /// </summary>
        public B_BattalionII()
        {
            this.Width = 256;
            this.Height = 256;
            // The same health and damage are recomputed in Initialize, so a changed difficulty is
            // picked up each time the boss is reinitialized.
            this.maxHealth = (int)(MIRIZODifficultyEngine.GetValue(_health) * MIRIZODifficultyEngine.BossHealthModifier);
            this.damage = MIRIZODifficultyEngine.GetValue(_damage);
            this.alwaysUpdate = true;
            this.collidesWithEntities = false;

            this.collidesWithTiles = false;
            this.ignoreAllCollisions = true;
            this.pointWorth = Enemy.PointWorth_Boss;
        }

        public Texture2D SpriteSheet
        {
            get
            {
                return this.spriteSheet;
            }
        }

        protected override void loadContent()
        {
            // The sprite sheet holds every form, the blob sprite and the missile sprite; all Draw
            // calls use sub-rectangles of it.
            this.spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/5_battalion");
            base.loadContent();
        }

        /// <summary>
        /// Forwards deactivation to every blob hitbox so none of them stays active without the
        /// boss.
        /// </summary>
        public override void Deactivate()
        {
            foreach (EnemyHitbox eh in this.blobHitboxList)
            {
                eh.Deactivate();
            }
            base.Deactivate();
        }

        /// <summary>
        /// Reactivates the blob hitboxes together with the boss; they start wherever their last
        /// Teleport left them.
        /// </summary>
        public override void Activate()
        {
            foreach (EnemyHitbox eh in this.blobHitboxList)
            {
                eh.Activate();
            }
            base.Activate();
        }

        /// <summary>
        /// Re-seeds each existing blob around the current Center once the room is known. If
        /// Initialize has not filled blobList yet, the loop does nothing.
        /// </summary>
        public override void SetBossRoomDimensions(int minX, int maxX, int minY, int maxY)
        {
            base.SetBossRoomDimensions(minX, maxX, minY, maxY);
            foreach (BlobInfo blob in blobList)
            {
                blob.Initialize(this.Center);
            }
        }








        /// <summary>
        /// Reading gives the running state. Writing a different state restarts its phase sequence
        /// at 0 with a zero timer.
        /// </summary>
        private BattalionState BossState
        {
            get
            {
                return this.bossState;
            }
            set
            {
                // Assigning the current state again resets nothing. Initialize therefore zeroes
                // phase and timer itself, while Transition phase 3 depends on the reset when it
                // switches straight to Swarm, which overwrites the attackPhase increment made just
                // before.
                if (this.bossState != value)
                {
                    this.attackTimer = 0f;
                    this.attackPhase = 0;
                }
                this.bossState = value;
            }
        }

        /// <summary>
        /// Index 0 holds the newest pick and index 1 the one before, both as BattalionState ints.
        /// They start as {0, 0}, which reads as Sawblade twice.
        /// </summary>
        private int[] pastBossStates = new int[2] { 0, 0 };

        /// <summary>
        /// Returns the state that filled both history slots when the last two picks were equal,
        /// otherwise 0.
        /// </summary>
        private int StaleBossState
        {
            get
            {
                if (this.pastBossStates[0] == this.pastBossStates[1])
                    return this.pastBossStates[0];
                return 0;
            }
        }

        /// <summary>
        /// The most recent pick, read back as a BattalionState.
        /// </summary>
        private BattalionState LastBossState
        {
            get
            {
                return (BattalionState)this.pastBossStates[0];
            }
        }

        /// <summary>
        /// Draws a form in minState..maxState inclusive, then shifts the history. Without repeats
        /// it rerolls up to 32 times while the draw equals the last pick; with repeats it rerolls
        /// only while the draw equals StaleBossState. For example, if the last pick was Shark (1),
        /// a draw of 1 is rerolled, and after 32 failed tries the repeat is kept.
        /// </summary>
        private BattalionState GetRandomBossState(int minState, int maxState, bool allowRepeats)
        {
            // Starting at LastBossState makes the no-repeat loop draw at least once.
            BattalionState nextState = this.LastBossState;
            

            if (allowRepeats)
            {
                // The +1 makes maxState reachable, since Next excludes its upper bound.
                nextState = (BattalionState)Game1.RandomNumber.Next(minState, maxState + 1);

                // This loop has no attempt limit; it ends only when a draw differs from
                // StaleBossState.
                while ((int)nextState == this.StaleBossState)
                    nextState = (BattalionState)Game1.RandomNumber.Next(minState, maxState + 1);
            }
            else
            {
                // try a max of 32 times
                for (int attemptCount = 32; nextState == this.LastBossState && attemptCount > 0; attemptCount--)
                    nextState = (BattalionState)Game1.RandomNumber.Next(minState, maxState + 1);
            }
            
            // Shifts the history. For example, {2, 1} followed by a pick of 4 becomes {4, 2}.
            this.pastBossStates[1] = this.pastBossStates[0];
            this.pastBossStates[0] = (int)nextState;
            return nextState;
        }



        /// <summary>
        /// Static, so other types can read these tables without a boss instance.
        /// </summary>
        public static int[] _blobHealth = { 8, 16, 40, 55 };
        public static int[] _blobDamage = { 10, 10, 10, 10 };
        
        /// <summary>
        /// Overwrites the first 30 blob positions and velocities from the given lists. It returns
        /// without any change when either list or blobList has fewer than BLOB_COUNT entries, which
        /// includes any call made before Initialize.
        /// </summary>
        public void SetAnimations(List<Vector2> positionList, List<Vector2> velocityList)
        {
            if (positionList.Count < B_BattalionII.BLOB_COUNT || velocityList.Count < B_BattalionII.BLOB_COUNT || this.blobList.Count < B_BattalionII.BLOB_COUNT)
                return;

            for (int i = 0; i < B_BattalionII.BLOB_COUNT; i++)
            {
                this.blobList[i].Center = positionList[i];
                this.blobList[i].Velocity = velocityList[i];
            }
        }


        /// <summary>
        /// Fixed at 30. It sets how many blobs and hitboxes Initialize creates, and die uses it to
        /// space the blobs 12 degrees apart.
        /// </summary>
        public static int BLOB_COUNT
        {
            get
            {
                return 30;
            }
        }

        /// <summary>
        /// Kept the same length and order as blobHitboxList; Update indexes both lists with the
        /// same i.
        /// </summary>
        private List<BlobInfo> blobList = new List<BlobInfo>();
        private List<EnemyHitbox> blobHitboxList = new List<EnemyHitbox>();

        /// <summary>
        /// Sets every blob's orbit radius. Transition uses 8 to gather the blobs tightly and 256 to
        /// spread them.
        /// </summary>
        private void allBlobs_SetRadius(int blobRadius)
        {
            foreach (BlobInfo blob in blobList)
            {
                blob.TargetRadius = blobRadius;
            }
        }

        /// <summary>
        /// Copies the boss's Center once into every blob's TargetCenter. Blobs do not follow later
        /// moves, so this is called again after each reposition (Transition phase 2, Swarm phase
        /// 4).
        /// </summary>
        private void allBlobs_FollowMe()
        {
            foreach (BlobInfo blob in blobList)
            {
                blob.TargetCenter = this.Center;
            }
        }

        /// <summary>
        /// Each blob steers toward TargetPosition, a point on a circle of TargetRadius around
        /// TargetCenter. When it gets within MOVE_SPEED of that point, it picks a new one roughly
        /// across the circle, so the swarm keeps crossing through its centre.
        /// </summary>
        private class BlobInfo
        {
            public BlobInfo()
            {
                this.lerpSpeed = Game1.RandomNumber.Next(5, 10) * 0.01f;
                this.targetPosition_RotDeg = Game1.RandomNumber.Next(0, 360);
                this.targetRadius = 256;

                // A random timer and start frame keep the 30 blobs from animating in lockstep.
                this.animTimer = Game1.RandomNumber.Next(0, 100);
                this.animFrameX = Game1.RandomNumber.Next(0, 4);

                // Next(35, 41) × 0.1 gives a draw scale from 3.5 to 4.0.
                this.scale = Game1.RandomNumber.Next(35, 41) * 0.1f;
                // Next(192, 255) gives a grey between 192 and 254, so blobs differ slightly in
                // shade.
                int brightness = Game1.RandomNumber.Next(192, 255);
                this.drawColour = new Color(brightness, brightness, brightness);

                this.isPullingIn = false;
            }

            private Vector2 targetCenter = Vector2.Zero;
            public Vector2 TargetCenter
            {
                get
                {
                    return this.targetCenter;
                }
                set
                {
                    this.targetCenter = value;
                }
            }
            private float targetPosition_RotDeg = 0f;
            private int targetRadius = 0;
            public int TargetRadius
            {
                get
                {
                    return this.targetRadius;
                }
                set
                {
                    this.targetRadius = value;
                }
            }
            /// <summary>
            /// Rotates (0, -radius) by the stored angle around TargetCenter. Angle 0 is straight
            /// above the centre on screen; with radius 256 and angle 90 the offset comes out as
            /// (256, 0), to the right.
            /// </summary>
            private Vector2 TargetPosition
            {
                get
                {
                    return this.targetCenter + Vector2.Transform(new Vector2(0f, -this.TargetRadius), Matrix.CreateRotationZ(MathHelper.ToRadians(this.targetPosition_RotDeg)));
                }
            }

            /// <summary>
            /// Jumps the angle by 180 to 224 degrees (Next(0, 45) gives 0..44), landing on the far
            /// side. For example, 300 + 200 = 500 wraps to 140.
            /// </summary>
            private void getNewTargetPosition()
            {
                this.targetPosition_RotDeg += 180 + Game1.RandomNumber.Next(0, 45);
                if (this.targetPosition_RotDeg > 360f)
                {
                    this.targetPosition_RotDeg -= 360f;
                }
                if (this.targetPosition_RotDeg < 0f)
                {
                    this.targetPosition_RotDeg += 360f;
                }
            }

            private float lerpSpeed = 1f;

            /// <summary>
            /// Per-axis speed cap for Update and the speed used by PullIn and by the Swarm spread.
            /// </summary>
            public int MOVE_SPEED
            {
                get
                {
                    return 20;
                }
            }

            private Vector2 center = Vector2.Zero;
            public Vector2 Center
            {
                get
                {
                    return this.center;
                }
                set
                {
                    this.center = value;
                }
            }

            private Vector2 velocity = Vector2.Zero;
            public Vector2 Velocity
            {
                get
                {
                    return this.velocity;
                }
                set
                {
                    this.velocity = value;
                }
            }

            /// <summary>
            /// Re-seeds the blob with a fresh random angle, a start point within TargetRadius of
            /// the new centre and a random velocity. It also makes the blob visible and ends any
            /// pull-in.
            /// </summary>
            public void Initialize(Vector2 targetCenter)
            {
                targetPosition_RotDeg = Game1.RandomNumber.Next(0, 360);
                this.targetCenter = targetCenter;
                // Next(0, TargetRadius) gives a distance below the radius (0..255 with the
                // constructor's 256) along a random direction.
                this.center = this.targetCenter + MIRIZOUtility.GetRandomVector2() * Game1.RandomNumber.Next(0, this.TargetRadius);
                this.Velocity = MIRIZOUtility.GetRandomVector2() * Game1.RandomNumber.Next(-this.MOVE_SPEED, this.MOVE_SPEED);
                this.Alpha = 255f;
                this.isPullingIn = false;
            }

            /// <summary>
            /// Restarts the blob from burstFrom, visible, with velocity 48 toward a random point on
            /// its circle. Update clamps each axis to ±MOVE_SPEED before the blob moves, so the 48
            /// mainly fixes the initial direction.
            /// </summary>
            public void Burst(Vector2 burstFrom)
            {
                this.Alpha = 255f;
                this.targetPosition_RotDeg = Game1.RandomNumber.Next(0, 360);
                this.targetCenter = burstFrom;
                this.center = this.TargetCenter;

                this.Velocity = MIRIZOUtility.NormalizedVectorFacingTarget(this.Center, this.TargetPosition) * 48f;
            }

            /// <summary>
            /// Eases velocity 10% toward a MOVE_SPEED heading at TargetCenter and switches on the
            /// stronger steering in Update. The flag stays set until Initialize clears it.
            /// </summary>
            public void PullIn()
            {
                this.Velocity = Vector2.Lerp(this.Velocity, MIRIZOUtility.NormalizedVectorFacingTarget(this.Center, this.targetCenter) * this.MOVE_SPEED, 0.1f);
                this.isPullingIn = true;
            }

            private bool isPullingIn = false;

            /// <summary>
            /// Steers each axis separately toward TargetPosition. Each update adds or subtracts
            /// extraSpeed, clamps to ±MOVE_SPEED, then moves by velocity × TimeSpeed. This
            /// bang-bang steering makes blobs overshoot and swing around their target.
            /// </summary>
            public void Update(float elapsedTimeMilliseconds)
            {
                // Steering is 1 per update per axis normally and 3 while pulling in. A blob at
                // rest therefore needs 20 updates (or 7 while pulling in) to reach full speed on
                // an axis.
                int extraSpeed = 1;
                if (this.isPullingIn)
                {
                    extraSpeed = 3;
                }

                // For example, a blob left of its target gains +1 X velocity every update until it
                // passes the target, then starts losing it again.
                if (Center.X < this.TargetPosition.X)
                {
                    this.velocity.X = MathHelper.Clamp(this.Velocity.X + extraSpeed, -this.MOVE_SPEED, this.MOVE_SPEED);
                }
                else
                {
                    this.velocity.X = MathHelper.Clamp(this.Velocity.X - extraSpeed, -this.MOVE_SPEED, this.MOVE_SPEED);
                }

                if (Center.Y < this.TargetPosition.Y)
                {
                    this.velocity.Y = MathHelper.Clamp(this.Velocity.Y + extraSpeed, -this.MOVE_SPEED, this.MOVE_SPEED);
                }
                else
                {
                    this.velocity.Y = MathHelper.Clamp(this.Velocity.Y - extraSpeed, -this.MOVE_SPEED, this.MOVE_SPEED);
                }

                // When the blob comes within 20 of its target point, the target jumps across the
                // circle, which keeps it moving instead of settling.
                this.center += this.velocity * MIRIZOTimeEngine.TimeSpeed;
                if ((this.center - this.TargetPosition).Length() <= this.MOVE_SPEED)
                {
                    this.getNewTargetPosition();
                }

                // Advances the four-frame blob animation every 62 ms, wrapping from 3 back to 0.
                animTimer += elapsedTimeMilliseconds;
                if (animTimer >= 62)
                {
                    animFrameX++;
                    if (animFrameX > 3)
                        animFrameX = 0;

                    animTimer = 0f;
                }
            }

            private float alpha = 255f;
            public float Alpha
            {
                get
                {
                    return this.alpha;
                }
                set
                {
                    // Clamped to 0..255 so it can be cast to a byte colour alpha in Draw.
                    this.alpha = MathHelper.Clamp(value, 0f, 255f);
                }
            }

            private float animTimer = 0f;
            private int animFrameX = 0;
            private float scale = 4f;
            private Color drawColour = Color.White;

            /// <summary>
            /// Faces right only while moving right; zero or negative X velocity draws the sprite
            /// flipped.
            /// </summary>
            private SpriteEffects spriteEffects
            {
                get
                {
                    if (this.velocity.X > 0f)
                        return SpriteEffects.None;
                    return SpriteEffects.FlipHorizontally;
                }
            }

            /// <summary>
            /// Hidden blobs (Alpha 0, set when a form appears) are skipped. Others are drawn
            /// centred at scale 3.5–4 with their own grey tint and Alpha as transparency.
            /// </summary>
            public void Draw(SpriteBatch spriteBatch, Texture2D spriteSheet, Vector2 offsetVector)
            {
                if (this.Alpha <= 0f)
                    return;

                spriteBatch.Draw(spriteSheet, Center + offsetVector, new Rectangle(240 + animFrameX * 40, 372, 40, 40), new Color(this.drawColour.R, this.drawColour.G, this.drawColour.B, (byte)this.Alpha),
                                0f, new Vector2(20, 20), this.scale, this.spriteEffects, 0f);
            }
        }





        #region MISSILES
        public static int[] _missilesIdleTime = { 700, 600, 450, 300 };
        public static int[] _missilesHalfSpeed = { 14, 16, 19, 22 };
        #endregion














        #region VAR

        /// <summary>
        /// The eight sprite positions of the missile ring. They sit at (-9999, -9999) when not
        /// shown, and their positions also feed the warning hitboxes and the death particles.
        /// </summary>
        private List<Vector2> fakeMissileList = new List<Vector2>();


        /// <summary>
        /// The form being shown and drawn. During Transition it still names the old form until
        /// phase 3 assigns the new one, while bossState stays Transition.
        /// </summary>
        private BattalionState activeForm = BattalionState.Transition;
        /// <summary>
        /// Body scale from 0 to 4, where 4 is full size. It drives the sprite scale, the hitbox
        /// size while reshaping, the missile ring radius and the saw and chomp sound volumes.
        /// </summary>
        private float drawScale = 4f;
        /// <summary>
        /// The last four missile rotation steps, newest first, used by GetRandomMissileRotation to
        /// avoid recent angles.
        /// </summary>
        private int[] pastMissileRotations = new int[4];


        #endregion





        /// <summary>
        /// Rebuilds all per-fight state: sound cues, health, 30 fresh blobs with hitboxes, a parked
        /// missile ring, and a Transition state at phase 0.
        /// </summary>
        public override void Initialize()
        {
            // Both looping cues start silent; Update raises and lowers their volumes each frame.
            this.loopingCue_idleLoop = MIRIZOAudioEngine.CreateLoopingCue("Anti-Battalion Group Loop", 0f, 0f);
            this.loopingCue_sawLoop = MIRIZOAudioEngine.CreateLoopingCue("Anti-Battalion Saw Loop", 0f, 0f);

            this.maxHealth = (int)(MIRIZODifficultyEngine.GetValue(_health) * MIRIZODifficultyEngine.BossHealthModifier);
            this.damage = MIRIZODifficultyEngine.GetValue(_damage);
            this.blobList.Clear();
            this.blobHitboxList.Clear();
            this.fakeMissileList.Clear();
            // Each blob gets an 80×80 hitbox owned by this boss, created at the same index.
            for (int i = 0; i < B_BattalionII.BLOB_COUNT; i++)
            {
                this.blobList.Add(new BlobInfo());
                this.blobHitboxList.Add(MIRIZOEntityEngine.Make_EnemyHitbox(80, 80, this, false));
            }
            // Eight ring slots, all parked off the map until the Missiles form places them.
            for (int i = 0; i < 8; i++)
            {
                this.fakeMissileList.Add(new Vector2(-9999f));
            }

            this.ignoreAllCollisions = true;
            this.drawScale = 4f;

            this.wasReflected = false;

            this.activeForm = BattalionState.Transition;
            // The setter resets nothing when bossState is already Transition, so phase and timer
            // are zeroed explicitly on the next lines.
            this.BossState = this.activeForm;
            this.attackPhase = 0;
            this.attackTimer = 0f;

            this.rotationSpeedRad = 0f;
            this.damagingSwarm = false;

            this.shotTimer = 0f;
            this.shotCounter = 0;

            base.Initialize();
        }

        /// <summary>
        /// Shared by Transition phases 0–2 and 4 to spawn one blob particle every 41 ms.
        /// </summary>
        private float particleTimer = 0;
        /// <summary>
        /// Set by a perfect reflect during the chomp charge. A wall splat consumes it to deal 150
        /// damage, and Transition clears it.
        /// </summary>
        private bool wasReflected = false;


        //////////////////////// UPDATE ////////////////////////
        private MIRIZOAudioEngine.LoopingCue loopingCue_idleLoop;
        private MIRIZOAudioEngine.LoopingCue loopingCue_sawLoop;

        /// <summary>
        /// Generic per-attack timer. Most phases count it up; Missiles phase 2 counts it down.
        /// Setting it to 9999 makes the next check fire at once.
        /// </summary>
        private float shotTimer = 0f;
        /// <summary>
        /// Remaining saw wall climbs in Sawblade, or remaining missiles to launch in Missiles.
        /// </summary>
        private int shotCounter;

        /// <summary>
        /// Spin in radians per update, scaled by TimeSpeed where it is applied. The target is what
        /// Sawblade eases toward.
        /// </summary>
        private float rotationSpeedRad = 0f;
        private float targetRotationSpeedRad = 0f;

        /// <summary>
        /// Frame index of the form sprite. -1 selects the chomp's closed-mouth frame, which
        /// genericAnimate wraps back into range.
        /// </summary>
        private int animFrameX = 0;
        /// <summary>
        /// Eye-blink frame for the saw: 4 at the start of a blink, counting down to 0.
        /// </summary>
        private int blinkFrameX = 0;
        private float animTimer;
        private float blinkAnimTimer;

        private float rotationRad = 0f;
        private SpriteEffects spriteEffects = SpriteEffects.None;

        /// <summary>
        /// Per frame: moves the sound cues, steps the blobs and places their hitboxes, resets
        /// per-frame flags, runs the current state's phase, calls base.Update, then handles saw
        /// volume and blinking.
        /// </summary>
        public override void Update(float elapsedTimeMilliseconds)
        {
            // Both cues are positioned at the boss with its speed each frame; only their volumes
            // differ by state.
            this.loopingCue_idleLoop.Update(this.Center, this.Velocity.Length(), this.loopingCue_idleLoop.Volume, 15f);
            this.loopingCue_sawLoop.Update(this.Center, this.Velocity.Length(), this.loopingCue_sawLoop.Volume, 15f);



            /////////////// UPDATE BLOBS /////////////// 
            for (int i = 0; i < B_BattalionII.BLOB_COUNT; i++)
            {
                // Blobs always move, even while hidden or when the body is drawn as a single form.
                this.blobList[i].Update(elapsedTimeMilliseconds);

                // Hitboxes sit on the blobs only while the previous frame's Swarm phase had set
                // damagingSwarm.
                if (this.damagingSwarm)
                {
                    this.blobHitboxList[i].Teleport(this.blobList[i].Center);
                }
                else
                {
                    // Parks the hitbox far off the map so it cannot touch a player.
                    this.blobHitboxList[i].Teleport(new Vector2(-7777f));
                }
            }
            /////////////// UPDATE BLOBS /////////////// 



            this.extraUpdates = 0;
            // weight and extraUpdates are zeroed every frame along with damagingSwarm, so each
            // takes effect only in the frames where a state sets it again.
            this.weight = 0f;
            this.damagingSwarm = false;
            switch (this.BossState)
            {
                // Transition collapses the old form into the blob swarm (phases 0–2), waits and
                // picks a form (phase 3), gathers the blobs (phase 4), then grows the new form to
                // full size (phase 5) before handing over to it.
                case BattalionState.Transition:
                    {
                        MIRIZOStyleEngine.Persist();
                        float speed = 0.12f;
                        // Taken from the phase at the start of the frame, so it covers phases 4
                        // and 5.
                        bool isReshaping = this.attackPhase > 3;
                        this.ignoreAllCollisions = true;
                        this.wasReflected = false;

                        // While collapsing, the boss is stopped, unreflectable and silent of
                        // shots, and the old form keeps a winding-down animation.
                        if (this.attackPhase <= 2)
                        {
                            this.loopingCue_idleLoop.Volume = MathHelper.Lerp(this.loopingCue_idleLoop.Volume, 1f, 0.075f);
                            this.Velocity = Vector2.Zero;
                            this.ReflectType = ReflectType.Unreflectable;

                            this.shotTimer = 0f;
                            this.shotCounter = 0;

                            // Parks the ring every frame. The Missiles case below immediately
                            // re-places it, so for that form the ring shrinks along with
                            // drawScale.
                            for (int i = 0; i < this.fakeMissileList.Count; i++)
                            {
                                this.fakeMissileList[i] = new Vector2(-9999f);
                            }

                            switch (this.ActiveForm)
                            {
                                case BattalionState.Chomp:
                                    // Chomp shows its closed-mouth frame while collapsing.
                                    this.animFrameX = -1;
                                    this.animTimer = 0f;
                                    break;
                                case BattalionState.Shark:
                                    this.genericAnimate(elapsedTimeMilliseconds, 0, 4, 16);
                                    break;
                                case BattalionState.Sawblade:
                                    // Saw spin decays 5% per update but keeps turning the sprite.
                                    this.rotationSpeedRad = MathHelper.Lerp(this.rotationSpeedRad, 0f, 0.05f * MIRIZOTimeEngine.TimeSpeed);
                                    this.rotationRad += this.rotationSpeedRad * MIRIZOTimeEngine.TimeSpeed;
                                    break;
                                case BattalionState.Missiles:
                                    this.genericAnimate(elapsedTimeMilliseconds, 0, 2, 18);
                                    // Ring radius follows drawScale: at 2 it is 64 px, with slots
                                    // 45 degrees apart (360 / 8).
                                    float spawnRadius = (this.drawScale / 4f) * 128f;
                                    for (int i = 0; i < this.fakeMissileList.Count; i++)
                                    {
                                        this.fakeMissileList[i] = this.Center + Vector2.Transform(new Vector2(0f, -spawnRadius), Matrix.CreateRotationZ(this.rotationRad + MathHelper.ToRadians(((360 / this.fakeMissileList.Count) * i))));
                                    }
                                    break;
                            }

                            // The old form sheds a large blob particle every 41 ms; Swarm and
                            // Transition have no body to shed from.
                            if (this.ActiveForm != BattalionState.Swarm && this.ActiveForm != BattalionState.Transition)
                            {
                                this.particleTimer += elapsedTimeMilliseconds;
                                if (this.particleTimer >= 41f)
                                {
                                    Vector2 direction = (MIRIZOUtility.GetRandomVector2());
                                    this.makeParticle_BlobLarge(this.Center + direction * Game1.RandomNumber.Next(32, 64), direction * Game1.RandomNumber.Next(12, 20));

                                    this.particleTimer = 0f;
                                }
                            }
                            
                        }

                        // Phase 0: a 250 ms shake build-up before the body starts to shrink.
                        if (this.attackPhase == 0)
                        {
                            // A timer at zero marks the first frame of the phase. It shrinks the
                            // hitbox to 64 once and starts the timer at 1 so this runs only once.
                            if (this.attackTimer <= 0f)
                            {
                                this.Width = 64;
                                this.Height = 64;
                                this.attackTimer = 1f;
                            }

                            float tick = 250f;
                            this.attackTimer += elapsedTimeMilliseconds;
                            // Shake grows linearly to 32; for example, after 125 ms it is 16.
                            this.ShakeIntensity = (this.attackTimer / tick) * 32f;

                            if (this.attackTimer >= tick)
                            {
                                // Points all blobs at the current centre on a 256 circle before
                                // they are burst out.
                                this.allBlobs_FollowMe();
                                this.allBlobs_SetRadius(256);
                                this.attackPhase += 1;
                                this.attackTimer = 0f;
                            }
                        }
                        else if (this.attackPhase == 1)
                        {
                            // At TimeSpeed 1, shrinking by 0.12 per update takes 25 updates to go
                            // from 4 to 1.
                            this.drawScale = MathHelper.Clamp(this.drawScale - speed * MIRIZOTimeEngine.TimeSpeed, 0f, 4f);

                            
                            this.ShakeIntensity = 32f;
                            // The timer enters this phase at 0, so the first frame bursts a blob
                            // at once; each later burst resets it to 15 ms.
                            this.attackTimer -= elapsedTimeMilliseconds;
                            if (this.attackTimer <= 0f)
                            {
                                foreach (BlobInfo blob in this.blobList)
                                {
                                    // Blobs with Alpha below 255 are the ones hidden by the last
                                    // Transition phase 4. The break releases only one per tick,
                                    // and on the first Transition none are hidden.
                                    if (blob.Alpha < 255f)
                                    {
                                        MIRIZOAudioEngine.PlaySound("Anti-Battalion Bubble Projectile Appear", this.Center, 0.95f);
                                        Game1.Camera.Shake(16f, 0.9f);
                                        
                                        this.attackTimer = 15f;
                                        blob.Burst(this.Center);
                                        break;
                                    }
                                }
                            }

                            // At scale 1, every blob still hidden bursts together so none stays
                            // invisible.
                            if (this.drawScale <= 1f)
                            {
                                foreach (BlobInfo blob in this.blobList)
                                {
                                    if (blob.Alpha < 255f)
                                        blob.Burst(this.Center);
                                }
                                this.attackPhase += 1;
                                this.attackTimer = 0f;
                            }
                        }
                        else if (this.attackPhase == 2)
                        {
                            this.drawScale = MathHelper.Clamp(this.drawScale - speed * MIRIZOTimeEngine.TimeSpeed, 0f, 4f);


                            // At scale 0.5 the body is moved into the middle 60% of the room's
                            // width and the upper half of its height. For a room from 0 to 2000, X
                            // is kept within 400..1600.
                            if (this.drawScale <= 0.5f)
                            {
                                this.center.X = MathHelper.Clamp(this.Center.X, MathHelper.Lerp(this.BossRoom_MinX, this.BossRoom_MaxX, 0.2f), MathHelper.Lerp(this.BossRoom_MinX, this.BossRoom_MaxX, 0.8f));
                                this.center.Y = MathHelper.Clamp(this.Center.Y, this.BossRoom_MinY, this.BossRoom_CenterY);

                                this.allBlobs_FollowMe();
                                this.drawScale = 0f;
                                this.attackPhase += 1;
                                this.attackTimer = 0f;
                            }
                        }
                        else if (this.attackPhase == 3)
                        {
                            this.loopingCue_idleLoop.Volume = MathHelper.Lerp(this.loopingCue_idleLoop.Volume, 1f, 0.1f);
                            // Ready only when every blob is within 2.5× its TargetRadius of the
                            // centre, which is 640 px for the 256 radius.
                            bool ready = true;
                            foreach (BlobInfo blob in this.blobList)
                            {
                                Vector2 vec = blob.Center - this.Center;
                                if (vec.Length() > blob.TargetRadius * 2.5f)
                                {
                                    ready = false;
                                }
                            }

                            this.attackTimer += elapsedTimeMilliseconds;
                            // Both the gathered swarm and the minimum idle time are needed before
                            // a new form is chosen.
                            if (ready && this.attackTimer >= MIRIZODifficultyEngine.GetValue(_idleTransitionTime))
                            {
                                // Draws one of the five attack forms, avoiding the previous one,
                                // and picks a player to target.
                                this.ActiveForm = GetRandomBossState(0, 4, false);
                                this.GetNewPlayerTarget();

                                this.attackPhase += 1;
                                this.attackTimer = 0f;
                                // Swarm needs no body, so it starts at once. The setter's reset
                                // puts Swarm at phase 0, replacing the increment above.
                                if (this.ActiveForm == BattalionState.Swarm)
                                {
                                    MIRIZOAudioEngine.PlaySound("Anti-Battalion Normal State Faces Appear", this.Center, 0.9f, -99, true);
                                    this.drawScale = 4f;
                                    this.BossState = this.ActiveForm;
                                }
                                else
                                {
                                    // Other forms gather the blobs to a radius of 8 around the
                                    // centre and pull them in.
                                    this.allBlobs_SetRadius(8);
                                    this.allBlobs_FollowMe();

                                    foreach (BlobInfo blob in this.blobList)
                                    {
                                        blob.PullIn();
                                    }

                                    if (this.ActiveForm == BattalionState.Missiles)
                                    {
                                        // A positive rotation makes Draw point the missiles
                                        // outward from the centre.
                                        this.rotationRad = MathHelper.ToRadians(Game1.RandomNumber.Next(1, 360));
                                    }
                                }

                            }
                        }
                        else if (this.attackPhase == 4)
                        {
                            // Phase 4: particles converge on the body while the blobs gather.
                            this.loopingCue_idleLoop.Volume = MathHelper.Lerp(this.loopingCue_idleLoop.Volume, 1f, 0.1f);
                            this.particleTimer += elapsedTimeMilliseconds;
                            if (this.particleTimer >= 41f)
                            {
                                Vector2 direction = (MIRIZOUtility.GetRandomVector2());
                                // Spawns 384 px out on the side opposite the direction and moves
                                // along the direction, so particles fly inward through the centre.
                                this.makeParticle_BlobLarge(this.Center + direction * -384, direction * Game1.RandomNumber.Next(16, 24));
                                this.particleTimer = 0f;
                            }

                            this.attackTimer += elapsedTimeMilliseconds;
                            // After 600 ms the form grows by 0.18 per update at TimeSpeed 1.
                            if (this.attackTimer >= 600)
                            {
                                this.drawScale = MathHelper.Clamp(this.drawScale + speed * 1.5f * MIRIZOTimeEngine.TimeSpeed, 0f, 4f);
                                // Once the form reaches scale 1 it becomes visible: particles pop
                                // at each blob, the form's sound plays, and every blob is hidden.
                                if (this.drawScale >= 1f)
                                {
                                    // initial burst
                                    Vector2 direction = Vector2.Zero;
                                    foreach (BlobInfo blob in this.blobList)
                                    {
                                        direction = MIRIZOUtility.GetRandomVector2();
                                        this.makeParticle_BlobLarge(blob.Center, Vector2.Zero);
                                    }

                                    // random bursts
                                    for (int i = 0; i < 10; i++)
                                    {
                                        direction = MIRIZOUtility.GetRandomVector2();
                                        this.makeParticle_BlobLarge(this.Center + direction * Game1.RandomNumber.Next(64, 128), direction * Game1.RandomNumber.Next(16, 24));
                                    }
                                    switch (this.ActiveForm)
                                    {
                                        case BattalionState.Chomp:
                                            MIRIZOAudioEngine.PlaySound("Anti-Battalion Turn into Eating Ball", this.Center, 1f, -99, true);
                                            break;
                                        case BattalionState.Shark:
                                            MIRIZOAudioEngine.PlaySound("Anti-Battalion Turn Into Shark", this.Center, 1f, -99, true);
                                            break;
                                        case BattalionState.Sawblade:
                                            MIRIZOAudioEngine.PlaySound("Anti-Battalion Turn into Saw", this.Center, 1f, -99, true);
                                            break;
                                        case BattalionState.Missiles:
                                            MIRIZOAudioEngine.PlaySound("Anti-Battalion Turn Into Bullet", this.Center, 1f, -99, true);
                                            break;
                                    }

                                    foreach (BlobInfo blob in this.blobList)
                                    {
                                        blob.Alpha = 0f;
                                    }

                                    this.attackPhase += 1;
                                    this.attackTimer = 0f;
                                }
                            }
                        }
                        else
                        {
                            // Phase 5: the idle loop fades out while the form grows to full scale.
                            // Then BossState takes the form, and the setter starts it at phase 0.
                            this.loopingCue_idleLoop.Volume = MathHelper.Lerp(this.loopingCue_idleLoop.Volume, 0f, 0.1f);
                            this.drawScale = MathHelper.Clamp(this.drawScale + speed * 1.5f * MIRIZOTimeEngine.TimeSpeed, 0f, 4f);


                            if (this.drawScale >= 4f)
                            {
                                MIRIZOAudioEngine.PlaySound("Anti-Battalion Shape Shift Complete per Shift", this.Center, 1f, -99, false);
                                Game1.Camera.Shake(20f, 0.875f);
                                this.loopingCue_idleLoop.Volume = 0f;
                                this.BossState = this.ActiveForm;
                            }


                        } // attackPhase

                        // While reshaping, the hitbox size scales with drawScale, and collisions
                        // switch on only above 3. For example, a Chomp at scale 2 is 110 × 110.
                        if (isReshaping)
                        switch (this.ActiveForm)
                        {
                            case BattalionState.Chomp:
                                if (this.drawScale > 3f)
                                    this.ignoreAllCollisions = false;
                                this.Width = (int)((220f) * (this.drawScale / 4f));
                                this.Height = this.Width;

                                this.genericAnimate(elapsedTimeMilliseconds, 0, 4, 20);
                                // The chomp mouth faces the targeted player while it grows.
                                Vector2 chomp_vector = MIRIZOUtility.NormalizedVectorFacingTarget(this.Center, this.PlayerTarget.Center);
                                this.rotationRad = MIRIZOUtility.Vector2ToRadians(chomp_vector);

                                if (chomp_vector.X < -0.05f)
                                    this.spriteEffects = SpriteEffects.FlipHorizontally;
                                if (chomp_vector.X > 0.05f)
                                    this.spriteEffects = SpriteEffects.None;

                                break;
                            case BattalionState.Shark:
                                if (this.drawScale > 3f)
                                    this.ignoreAllCollisions = false;
                                // The shark body is tall and thin, 96 × 400 at full scale.
                                this.Width = (int)((96f) * (this.drawScale / 4f));
                                this.Height = (int)((400f) * (this.drawScale / 4f));

                                this.genericAnimate(elapsedTimeMilliseconds, 0, 4, 16);
                                // Upside down, ready for the dive in Shark phase 0.
                                this.rotationRad = MathHelper.ToRadians(180f);
                                this.spriteEffects = SpriteEffects.None;

                                break;
                            case BattalionState.Sawblade:
                                if (this.drawScale > 3f)
                                    this.ignoreAllCollisions = false;
                                this.Width = (int)((288f) * (this.drawScale / 4f));
                                this.Height = this.Width;
                                this.rotationRad = 0f;
                                this.spriteEffects = SpriteEffects.None;

                                break;
                            case BattalionState.Missiles:
                                {
                                    // The ring radius grows from 0 to 128 as drawScale goes from 0
                                    // to 4.
                                    float spawnRadius = (this.drawScale / 4f) * 128f;
                                    for (int i = 0; i < this.fakeMissileList.Count; i++)
                                    {
                                        this.fakeMissileList[i] = this.Center + Vector2.Transform(new Vector2(0f, -spawnRadius), Matrix.CreateRotationZ(this.rotationRad + MathHelper.ToRadians(((360 / this.fakeMissileList.Count) * i))));
                                    }

                                    this.genericAnimate(elapsedTimeMilliseconds, 0, 2, 18);
                                }
                                break;
                        }
                    }
                    break;

                // Chomp winds up facing the player, chases while dropping blobs, slows, warns,
                // charges in a straight line, and splats into two blob rings when it hits a wall.
                // It then pulses and returns to Transition.
                case BattalionState.Chomp:
                    {
                        this.ignoreAllCollisions = false;

                        this.genericAnimate(elapsedTimeMilliseconds, 0, 4, 20);

                        float chomp_turningSpeed = 0.05f;
                        if (this.attackPhase == 0)
                        {
                            // Rebuilds the facing from rotationRad; a rotation of 0 faces straight
                            // up on screen.
                            Vector2 direction = Vector2.Transform(new Vector2(0f, -1f), Matrix.CreateRotationZ(this.rotationRad));
                            Vector2 target_vector = MIRIZOUtility.NormalizedVectorFacingTarget(this.Center, this.PlayerTarget.Center);

                            // The blended vector is not normalized. It only sets the angle, and
                            // the launch below normalizes it.
                            direction = Vector2.Lerp(direction, target_vector, chomp_turningSpeed * MIRIZOTimeEngine.TimeSpeed);
                            this.rotationRad = MIRIZOUtility.Vector2ToRadians(direction);

                            // The 0.05 dead zone keeps the previous flip while the mouth points
                            // almost straight up or down.
                            if (direction.X < -0.05f)
                                this.spriteEffects = SpriteEffects.FlipHorizontally;
                            if (direction.X > 0.05f)
                                this.spriteEffects = SpriteEffects.None;

                            this.attackTimer += elapsedTimeMilliseconds;
                            // Shake ramps from 0 to 8 over the warmup.
                            this.ShakeIntensity = (this.attackTimer / MIRIZODifficultyEngine.GetValue(_chompWarmupTime)) * 8f;

                            if (this.attackTimer >= MIRIZODifficultyEngine.GetValue(_chompWarmupTime))
                            {
                                // The chase starts at three quarters of chase speed; for example,
                                // 20 gives 15.
                                this.Velocity = MIRIZOUtility.SafeNormalize(direction) * MIRIZODifficultyEngine.GetValue(_chompChaseSpeed) * 0.75f;

                                this.shotCounter = 0;
                                this.shotTimer = 0f;
                                this.attackPhase += 1;
                                this.attackTimer = 0f;
                            }
                        }
                        else if (this.attackPhase == 1)
                        {
                            this.ShakeIntensity = 12f;
                            // For the two player types below, the speed is capped at 25; among the
                            // table entries only 26 is lowered.
                            int eatBall_chaseSpeed = MIRIZODifficultyEngine.GetValue(_chompChaseSpeed);
                            float eatBall_turnningSpeed = chomp_turningSpeed;

                            if (Game1.Player is Player_Plucky || Game1.Player is Player_Valentine)
                            {
                                if (eatBall_chaseSpeed > 25)
                                    eatBall_chaseSpeed = 25;

                                if (eatBall_turnningSpeed > 0.05f)
                                    eatBall_turnningSpeed = 0.05f;
                            }



                            // Each update blends 5% of the way toward full speed aimed at the
                            // player. The blend is not scaled by TimeSpeed, so the ball curves
                            // wide rather than turning sharply.
                            this.Velocity = Vector2.Lerp(this.Velocity, MIRIZOUtility.NormalizedVectorFacingTarget(this.Center, this.PlayerTarget.Center) * eatBall_chaseSpeed, eatBall_turnningSpeed);
                            this.rotationRad = MIRIZOUtility.Vector2ToRadians(this.Velocity);

                            Vector2 animDirection = this.Velocity;
                            if (animDirection.X < -0.05f)
                                this.spriteEffects = SpriteEffects.FlipHorizontally;
                            animDirection = this.Velocity;
                            if (animDirection.X > 0.05f)
                                this.spriteEffects = SpriteEffects.None;


                            this.shotTimer += elapsedTimeMilliseconds;
                            if (this.shotTimer >= MIRIZODifficultyEngine.GetValue(_chompBlobSpawnCooldown))
                            {
                                // Drops a blob 128 px behind the ball, drifting backward at 2. The
                                // negative timer reset adds 0..63 ms to the next gap.
                                spawnBlobEnemy(this.Center - MIRIZOUtility.SafeNormalize(this.Velocity) * 128, -MIRIZOUtility.SafeNormalize(this.Velocity) * 2, 0);
                                MIRIZOAudioEngine.PlaySound("Anti-Battalion Bubble Projectile Appear", this.center, 1f, -99, false);
                                this.shotTimer = -Game1.RandomNumber.Next(0, 64);
                            }

                            this.attackTimer += elapsedTimeMilliseconds;
                            if (this.attackTimer >= MIRIZODifficultyEngine.GetValue(_chompChaseDuration))
                            {
                                this.attackPhase += 1;
                                this.attackTimer = 0f;
                            }
                        }
                        else if (this.attackPhase == 2)
                        {
                            // Phase 2 brakes 10% per update and turns 10% toward the player.
                            this.Velocity = Vector2.Lerp(this.Velocity, Vector2.Zero, 0.1f * MIRIZOTimeEngine.TimeSpeed);

                            // turn towards player
                            Vector2 direction = Vector2.Transform(new Vector2(0f, -1f), Matrix.CreateRotationZ(this.rotationRad)); 
                            Vector2 target_vector = MIRIZOUtility.NormalizedVectorFacingTarget(this.Center, this.PlayerTarget.Center);
                            direction = Vector2.Lerp(direction, target_vector, 0.1f * MIRIZOTimeEngine.TimeSpeed);
                            this.rotationRad = MIRIZOUtility.Vector2ToRadians(direction);

                            if (direction.X < -0.05f)
                                this.spriteEffects = SpriteEffects.FlipHorizontally;
                            if (direction.X > 0.05f)
                                this.spriteEffects = SpriteEffects.None;



                            this.attackTimer += elapsedTimeMilliseconds;
                            if (this.attackTimer >= MIRIZODifficultyEngine.GetValue(_chompSlowDownDuration))
                            {
                                // The charge can be reflected by the matching player. With the
                                // difficulty's unreflectable chance it uses the opposite setting
                                // instead, and the boss then targets a player that matches
                                // whichever type was chosen.
                                ReflectType reflect = Enemy.DetermineReflectType(BulletReflectProperties.MatchingPlayer);
                                if (MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetUnreflectableChance()))
                                {
                                    reflect = Enemy.DetermineReflectType(BulletReflectProperties.OppositePlayer);
                                }
                                this.ReflectType = reflect;

                                this.makeParticle_ReflectWarning(this.Center, 3f, this.ReflectType);
                                this.GetNewPlayerTarget_MatchingReflectType(this.ReflectType);

                                MIRIZOAudioEngine.PlaySound("Anti-Battalion Eating Ball Charge Warn", this.Center, 1f, -99, true);

                                this.attackPhase += 1;
                                this.attackTimer = 0f;
                            }
                        }
                        else if (this.attackPhase == 3)
                        {
                            this.Velocity = Vector2.Lerp(this.Velocity, Vector2.Zero, 0.1f * MIRIZOTimeEngine.TimeSpeed);

                            // turn towards player
                            Vector2 direction = Vector2.Transform(new Vector2(0f, -1f), Matrix.CreateRotationZ(this.rotationRad));
                            Vector2 target_vector = MIRIZOUtility.NormalizedVectorFacingTarget(this.Center, this.PlayerTarget.Center);
                            // For the tracking window the aim follows the player and shake rises
                            // to 40. After that the aim freezes at full shake.
                            if (this.attackTimer <= MIRIZODifficultyEngine.GetValue(_chompChargeWarningTracking))
                            {

                                this.ShakeIntensity = (this.attackTimer / MIRIZODifficultyEngine.GetValue(_chompChargeWarningTracking)) * 40f;
                                direction = Vector2.Lerp(direction, target_vector, 0.125f * MIRIZOTimeEngine.TimeSpeed);
                            }
                            else
                            {
                                this.ShakeIntensity = 40f;
                            }



                            this.rotationRad = MIRIZOUtility.Vector2ToRadians(direction);

                            if (direction.X < -0.05f)
                                this.spriteEffects = SpriteEffects.FlipHorizontally;
                            if (direction.X > 0.05f)
                                this.spriteEffects = SpriteEffects.None;



                            this.attackTimer += elapsedTimeMilliseconds;
                            // The total warning is tracking plus static; the first entry gives 500
                            // + 500 = 1000 ms.
                            if (this.attackTimer >= MIRIZODifficultyEngine.GetValue(_chompChargeWarningTracking) + MIRIZODifficultyEngine.GetValue(_chompChargeWarningStatic))
                            {
                                // Charges along the frozen aim at _chompChargeHalfSpeed, with
                                // extraUpdates set to 1 while the charge lasts.
                                this.Velocity = MIRIZOUtility.SafeNormalize(direction) * MIRIZODifficultyEngine.GetValue(_chompChargeHalfSpeed);
                                this.attackTimer = 0f;
                                this.attackPhase += 1;
                            }
                        }
                        else if (this.attackPhase == 4)
                        {
                            this.extraUpdates = 1;

                            // A splat requires both moving toward a wall faster than 4 and having
                            // crossed it. A ball that is nearly stopped, or moving away from a
                            // wall it overlaps, does not explode.
                            int threshold = 4;


                            // Chomp State
                            if (((this.Velocity.X < -threshold && this.MinX < this.BossRoom_MinX) ||
                                (this.Velocity.X > threshold && this.MaxX > this.BossRoom_MaxX) ||
                                (this.Velocity.Y < -threshold && this.MinY < this.BossRoom_MinY) ||
                                (this.Velocity.Y > threshold && this.MaxY > this.BossRoom_MaxY)))
                            {
                                // explode
                                int angle = 360 / MIRIZODifficultyEngine.GetValue(_explosionBlobSpawnCount);
                                Vector2 direction = Vector2.Zero;
                                // Two rings follow, fast then slow. Each blob sits at i × angle
                                // plus jitter from Next(-angle/2, angle/2); with angle 15 the
                                // jitter is -7..6 degrees.
                                for (int i = 0; i < MIRIZODifficultyEngine.GetValue(_explosionBlobSpawnCount); i++)
                                {
                                    direction = Vector2.Transform(new Vector2(0f, -1f), Matrix.CreateRotationZ(i * MathHelper.ToRadians(angle) + MathHelper.ToRadians(Game1.RandomNumber.Next(-angle / 2, angle / 2))));

                                    // Spawns 64 px out from the centre at a speed from fast to
                                    // fast + 4.
                                    this.spawnBlobEnemy(this.Center + direction * 64f, direction * Game1.RandomNumber.Next(MIRIZODifficultyEngine.GetValue(_explosionBlobSpeedFast), MIRIZODifficultyEngine.GetValue(_explosionBlobSpeedFast) + 5), 0f);
                                }
                                for (int i = 0; i < MIRIZODifficultyEngine.GetValue(_explosionBlobSpawnCount); i++)
                                {
                                    direction = Vector2.Transform(new Vector2(0f, -1f), Matrix.CreateRotationZ(i * MathHelper.ToRadians(angle) + MathHelper.ToRadians(Game1.RandomNumber.Next(-angle / 2, angle / 2))));

                                    this.spawnBlobEnemy(this.Center + direction * 64f, direction * Game1.RandomNumber.Next(MIRIZODifficultyEngine.GetValue(_explosionBlobSpeedSlow), MIRIZODifficultyEngine.GetValue(_explosionBlobSpeedSlow) + 5), 0f);
                                }

                                // A perfectly reflected charge that reaches the wall costs the
                                // boss 150 health.
                                if (this.wasReflected)
                                {
                                    this.TakeReflectedDamage(150, true);
                                    this.wasReflected = false;
                                }

                                // The splat sound plays at the room's centre and the explosion at
                                // the camera's centre, so both are heard wherever the boss hit.
                                MIRIZOAudioEngine.PlaySound("Anti-Battalion Eating Ball Hit Wall SPLAT", new Vector2(this.BossRoom_CenterX, this.BossRoom_CenterY), 1f, -99, true);
                                MIRIZOAudioEngine.PlaySound("Explosion Medium", Game1.Camera.Center, 0.8f);
                                
                                // Makes the ball unreflectable again and stops it before the pulse
                                // phase.
                                this.ReflectType = ReflectType.Unreflectable;
                                this.Velocity = Vector2.Zero;
                                Game1.Camera.Shake(80f, 0.985f);

                                this.attackPhase += 1;
                                this.attackTimer = 0f;
                            }
                        }
                        else
                        {
                            // Closed mouth while the body eases toward scale 4. It snaps back to
                            // 3.75 each time it passes 3.9, which makes it pulse until the
                            // cooldown ends.
                            this.animFrameX = -1;
                            this.animTimer = 0f;
                            this.drawScale = MathHelper.Lerp(this.drawScale, 4f, 0.1f * MIRIZOTimeEngine.TimeSpeed);
                            if (this.drawScale >= 3.9f)
                                this.drawScale = 3.75f;

                            this.attackTimer += elapsedTimeMilliseconds;
                            if (this.attackTimer >= MIRIZODifficultyEngine.GetValue(_explosionCooldown))
                            {
                                this.BossState = BattalionState.Transition;
                            }
                        }

                        // Clamps the body inside the room after every chomp phase. The Y lines use
                        // Width/2, which matches Height because the chomp body is square.
                        if (this.MinX < this.BossRoom_MinX)
                        {
                            this.center.X = this.BossRoom_MinX + this.Width / 2;
                        }
                        if (this.MaxX > this.BossRoom_MaxX)
                        {
                            this.center.X = this.BossRoom_MaxX - this.Width / 2;
                        }
                        if (this.MinY < this.BossRoom_MinY)
                        {
                            this.center.Y = this.BossRoom_MinY + this.Width / 2;
                        }
                        if (this.MaxY > this.BossRoom_MaxY)
                        {
                            this.center.Y = this.BossRoom_MaxY - this.Width / 2;
                        }
                    }
                    break;
                // Shark waits upside down, dives through the floor with a splash, tracks the
                // player's X while hidden below it, leaps up with a second splash, and settles at
                // 40% of the room's height.
                case BattalionState.Shark:
                    this.ignoreAllCollisions = false;



                    this.genericAnimate(elapsedTimeMilliseconds, 0, 4, 16);
                    // extraUpdates stays at 1 for the whole shark attack.
                    this.extraUpdates = 1;
                    if (this.attackPhase == 0)
                    {
                        this.rotationRad = MathHelper.ToRadians(180f);

                        this.attackTimer += elapsedTimeMilliseconds;

                        if (this.attackTimer >= MIRIZODifficultyEngine.GetValue(_sharkWarning))
                        {
                            this.attackPhase += 1;
                            this.attackTimer = 0f;
                        }
                    }
                    else if (this.attackPhase == 1)
                    {
                        // Falls straight down, gaining 1 × TimeSpeed per update, capped at the
                        // dive half speed. Transition left Velocity at zero, so the dive starts
                        // from rest.
                        this.velocity.X = 0f;
                        this.velocity.Y = MathHelper.Clamp(this.velocity.Y + 1f * MIRIZOTimeEngine.TimeSpeed, 0, MIRIZODifficultyEngine.GetValue(_sharkDiveHalfSpeed));

                        // The splash fires once, in the first frame the body's bottom passes the
                        // floor.
                        if (this.MaxY > this.BossRoom_MaxY)
                        {
                            Vector2 spawnCenter = Vector2.Zero;
                            Vector2 direction = Vector2.Zero;
                            // Each splash has two groups of blobs along 80 px either side of the
                            // body: weight 1.5 at fast speed and weight 1 at slow speed. Speeds
                            // range from the base to base + 5.
                            for (int i = 0; i < MIRIZODifficultyEngine.GetValue(_sharkBlobSpawns); i++)
                            {
                                spawnCenter = new Vector2(this.Center.X + Game1.RandomNumber.Next(-80, 80), this.BossRoom_MaxY);
                                direction = MIRIZOUtility.GetRandomVector2(-40, 40);

                                this.spawnBlobEnemy(spawnCenter, direction * Game1.RandomNumber.Next(MIRIZODifficultyEngine.GetValue(_sharkBlobSpeedFast), MIRIZODifficultyEngine.GetValue(_sharkBlobSpeedFast) + 6), 1.5f);
                            }
                            for (int i = 0; i < MIRIZODifficultyEngine.GetValue(_sharkBlobSpawns); i++)
                            {
                                spawnCenter = new Vector2(this.Center.X + Game1.RandomNumber.Next(-80, 80), this.BossRoom_MaxY);
                                direction = MIRIZOUtility.GetRandomVector2(-40, 40);

                                this.spawnBlobEnemy(spawnCenter, direction * Game1.RandomNumber.Next(MIRIZODifficultyEngine.GetValue(_sharkBlobSpeedSlow), MIRIZODifficultyEngine.GetValue(_sharkBlobSpeedSlow) + 6), 1f);
                            }
                            // The sound plays at the last spawn point.
                            MIRIZOAudioEngine.PlaySound("Anti-Battalion Shark jump from ground", spawnCenter, 1f, -99, true);

                            Game1.Camera.Shake(40f, 0.95f);
                            this.attackPhase += 1;
                            this.attackTimer = 0f;
                        }
                    }
                    else if (this.attackPhase == 2)
                    {
                        this.velocity.X = 0f;
                        this.velocity.Y = MathHelper.Clamp(this.velocity.Y + 1f * MIRIZOTimeEngine.TimeSpeed, 0, MIRIZODifficultyEngine.GetValue(_sharkDiveHalfSpeed));

                        // Keeps diving until the top is 128 px below the floor. It then turns
                        // upright and primes shotTimer so bubbles start as soon as they are
                        // allowed.
                        if (this.MinY > this.BossRoom_MaxY + 128)
                        {
                            this.rotationRad = 0f;
                            this.Velocity = Vector2.Zero;
                            this.attackPhase += 1;
                            this.attackTimer = 0f;

                            this.shotTimer = 9999f;
                        }
                    }
                    else if (this.attackPhase == 3)
                    {
                        MIRIZOStyleEngine.Persist();

                        if (this.attackTimer < MIRIZODifficultyEngine.GetValue(_sharkLeapWarningTracking))
                        {
                            // During tracking, the hidden shark follows the player's X, held 128
                            // px below the floor.
                            this.center = new Vector2(this.PlayerTarget.Center.X, this.BossRoom_MaxY + this.Height / 2 + 128);
                        }

                        this.attackTimer += elapsedTimeMilliseconds;


                        // Camera shake ramps to 24 over the tracking time and stays there.
                        Game1.Camera.Shake(MathHelper.Clamp((this.attackTimer / MIRIZODifficultyEngine.GetValue(_sharkLeapWarningTracking)) * 24f, 0f, 24f), 0.95f);

                        // Bubbles start halfway through tracking, one every 31 ms. They are
                        // particles only and do no damage; the sound plays on GetRandomBool(30).
                        if (this.attackTimer >= MIRIZODifficultyEngine.GetValue(_sharkLeapWarningTracking) / 2f)
                        {
                            this.shotTimer += elapsedTimeMilliseconds;

                            if (this.shotTimer >= 31f)
                            {
                                Vector2 spawnCenter = new Vector2(this.Center.X + Game1.RandomNumber.Next(-80, 80), this.BossRoom_MaxY);
                                Vector2 direction = MIRIZOUtility.GetRandomVector2(-40, 40) * Game1.RandomNumber.Next(7, 15);

                                if (MIRIZOUtility.GetRandomBool(30))
                                    MIRIZOAudioEngine.PlaySound("Anti-Battalion Shark Bubble Appear", spawnCenter, 1f, -99, false);

                                if (MIRIZOUtility.GetRandomBool())
                                    this.makeParticle_BlobSmall(spawnCenter, direction);
                                else
                                    this.makeParticle_BlobLarge(spawnCenter, direction);

                                this.shotTimer = 0f;
                            }
                        }


                        // The leap starts after tracking plus static; the first entry gives 600 +
                        // 500 ms.
                        if (this.attackTimer >= MIRIZODifficultyEngine.GetValue(_sharkLeapWarningTracking) + MIRIZODifficultyEngine.GetValue(_sharkLeapWarningStatic))
                        {
                            this.attackPhase += 1;
                            this.attackTimer = 0f;
                        }
                    }
                    else if (this.attackPhase == 4)
                    {
                        // Each step covers 5% of the remaining distance to 40% room height, capped
                        // at twice the dive half speed. For example, with half speed 16 and 1000
                        // px left, the step of 50 is capped to 32.
                        Vector2 targetLoc = new Vector2(this.Center.X, MathHelper.Lerp(this.BossRoom_MinY, this.BossRoom_MaxY, 0.4f));
                        Vector2 vec = Vector2.Lerp(this.Center, targetLoc, 0.05f) - this.Center;

                        if (vec.Length() > MIRIZODifficultyEngine.GetValue(_sharkDiveHalfSpeed) * 2)
                        {
                            vec = MIRIZOUtility.SafeNormalize(vec) * MIRIZODifficultyEngine.GetValue(_sharkDiveHalfSpeed) * 2f;
                        }
                        this.center += vec * MIRIZOTimeEngine.TimeSpeed;

                        // The second splash fires as soon as the top rises above the floor.
                        if (this.MinY < this.BossRoom_MaxY)
                        {
                            Vector2 spawnCenter = Vector2.Zero;
                            Vector2 direction = Vector2.Zero;
                            for (int i = 0; i < MIRIZODifficultyEngine.GetValue(_sharkBlobSpawns); i++)
                            {
                                spawnCenter = new Vector2(this.Center.X + Game1.RandomNumber.Next(-80, 80), this.BossRoom_MaxY);
                                direction = MIRIZOUtility.GetRandomVector2(-40, 40);

                                this.spawnBlobEnemy(spawnCenter, direction * Game1.RandomNumber.Next(MIRIZODifficultyEngine.GetValue(_sharkBlobSpeedFast), MIRIZODifficultyEngine.GetValue(_sharkBlobSpeedFast) + 6), 1.5f);
                            }
                            for (int i = 0; i < MIRIZODifficultyEngine.GetValue(_sharkBlobSpawns); i++)
                            {
                                spawnCenter = new Vector2(this.Center.X + Game1.RandomNumber.Next(-80, 80), this.BossRoom_MaxY);
                                direction = MIRIZOUtility.GetRandomVector2(-40, 40);

                                this.spawnBlobEnemy(spawnCenter, direction * Game1.RandomNumber.Next(MIRIZODifficultyEngine.GetValue(_sharkBlobSpeedSlow), MIRIZODifficultyEngine.GetValue(_sharkBlobSpeedSlow) + 6), 1f);
                            }
                            MIRIZOAudioEngine.PlaySound("Anti-Battalion Shark jump from ground", spawnCenter, 1f, -99, true);

                            Game1.Camera.Shake(64f, 0.95f);
                            this.attackPhase += 1;
                            this.attackTimer = 0f;
                        }
                    }
                    else
                    {
                        Vector2 targetLoc = new Vector2(this.Center.X, MathHelper.Lerp(this.BossRoom_MinY, this.BossRoom_MaxY, 0.4f));
                        Vector2 vec = Vector2.Lerp(this.Center, targetLoc, 0.05f) - this.Center;
                        if (vec.Length() > MIRIZODifficultyEngine.GetValue(_sharkDiveHalfSpeed) * 2)
                        {
                            vec = MIRIZOUtility.SafeNormalize(vec) * MIRIZODifficultyEngine.GetValue(_sharkDiveHalfSpeed) * 2f;
                        }
                        this.center += vec * MIRIZOTimeEngine.TimeSpeed;

                        // Once the body is within 48 px below its rest point, it snaps there,
                        // stops, and waits the leap cooldown before Transition.
                        if (this.Center.Y < targetLoc.Y + 48f)
                        {
                            this.center = targetLoc;
                            this.Velocity = Vector2.Zero;

                            this.attackTimer += elapsedTimeMilliseconds;
                            if (this.attackTimer >= MIRIZODifficultyEngine.GetValue(_sharkLeapCooldown))
                            {
                                this.BossState = BattalionState.Transition;
                            }
                        }
                    }
                    break;
                // Sawblade spins up, drops and bounces on the floor, sprays, rolls to a side wall,
                // climbs it, and relaunches across the room. This repeats once per
                // _sawAttackCount, and then it spins down.
                case BattalionState.Sawblade:
                    {
                        this.ignoreAllCollisions = false;

                        // Weight is 0 unless phases 2 to 5 set it to 1.5 for the current frame.
                        this.weight = 0f;


                        this.extraUpdates = 1;

                        if (this.attackPhase == 0)
                        {
                            // Target spin is 10 degrees per update, negative when the player is to
                            // the left, so the later roll heads toward the player.
                            this.targetRotationSpeedRad = MathHelper.ToRadians(10f);
                            if (this.PlayerTarget.Center.X < this.Center.X)
                            {
                                this.targetRotationSpeedRad *= -1f;
                            }
                            this.rotationSpeedRad = 0f;
                            this.shotTimer = 0f;
                            // Loads the number of wall climbs for this attack.
                            this.shotCounter = MIRIZODifficultyEngine.GetValue(_sawAttackCount);
                            this.attackPhase += 1;
                            this.attackTimer = 0f;
                        }
                        else if (this.attackPhase == 1)
                        {
                            // Spin eases 10% toward its target during the warning.
                            this.rotationSpeedRad = MathHelper.Lerp(this.rotationSpeedRad, this.targetRotationSpeedRad, 0.1f * MIRIZOTimeEngine.TimeSpeed);

                            
                            this.attackTimer += elapsedTimeMilliseconds;
                            if (this.attackTimer >= MIRIZODifficultyEngine.GetValue(_sawWarning))
                            {
                                this.attackPhase += 1;
                                this.attackTimer = 0f;
                            }
                        }
                        else if (this.attackPhase == 2)
                        {
                            // The landing check allows a 16 × TimeSpeed margin above the floor.
                            // The first touch bounces the saw up at 10.
                            this.weight = 1.5f;
                            this.rotationSpeedRad = MathHelper.Lerp(this.rotationSpeedRad, this.targetRotationSpeedRad, 0.1f * MIRIZOTimeEngine.TimeSpeed);

                            if (this.MaxY >= this.BossRoom_MaxY - 16f * MIRIZOTimeEngine.TimeSpeed)
                            {
                                this.velocity.Y = -10f;
                                Game1.Camera.Shake(32f, 0.95f);

                                MIRIZOAudioEngine.PlaySound("Anti-Battalion Saw Hit Surface", this.Center, 1f, -99, true);
                                this.attackPhase += 1;
                                this.attackTimer = 0f;
                            }
                        }
                        else if (this.attackPhase == 3)
                        {
                            this.weight = 1.5f;

                            // The second touch starts the spray. A shotTimer of 9999 makes the
                            // first blob spawn at once.
                            if (this.MaxY >= this.BossRoom_MaxY - 16f * MIRIZOTimeEngine.TimeSpeed)
                            {
                                MIRIZOAudioEngine.PlaySound("Anti-Battalion Saw Hit Surface", this.Center, 1f, -99, true);

                                this.attackPhase += 1;
                                this.attackTimer = 0f;

                                this.shotTimer = 9999f;
                            }
                        }
                        else if (this.attackPhase == 4)
                        {
                            this.weight = 1.5f;
                            this.rotationSpeedRad = MathHelper.Lerp(this.rotationSpeedRad, this.targetRotationSpeedRad, 0.1f * MIRIZOTimeEngine.TimeSpeed);

                            this.attackTimer += elapsedTimeMilliseconds;

                            // Shake ramps to 64 over the spray duration, which is 75 ms on every
                            // entry.
                            this.ShakeIntensity = (this.attackTimer / MIRIZODifficultyEngine.GetValue(_sawSprayDuration)) * 64f;
                            if (this.attackTimer >= MIRIZODifficultyEngine.GetValue(_sawSprayDuration))
                            {
                                // Spin snaps to its target, and the roll direction follows its
                                // sign: positive rolls right.
                                this.rotationSpeedRad = this.targetRotationSpeedRad;
                                if (this.rotationSpeedRad > 0f)
                                {
                                    this.velocity.X = MIRIZODifficultyEngine.GetValue(_sawMoveHalfSpeed);
                                }
                                else
                                {
                                    this.velocity.X = -MIRIZODifficultyEngine.GetValue(_sawMoveHalfSpeed);
                                }

                                this.attackPhase += 1;
                                this.attackTimer = 0f;
                            }
                        }
                        else if (this.attackPhase == 5)
                        {
                            this.weight = 1.5f;

                            // Each time the falling saw touches the floor, the roll speed is
                            // reasserted. attackTimer goes from 0 to 1 so the impact sound and
                            // shake play only once.
                            if (this.Velocity.Y > 0f &&
                                this.MaxY >= this.BossRoom_MaxY - 16f * MIRIZOTimeEngine.TimeSpeed)
                            {
                                if (this.attackTimer <= 0f)
                                {
                                    this.attackTimer = 1f;

                                    MIRIZOAudioEngine.PlaySound("Anti-Battalion Saw Hit Surface", this.Center, 1f, -99, true);
                                    Game1.Camera.Shake(32f, 0.95f);
                                }

                                if (this.rotationSpeedRad > 0f)
                                {
                                    this.velocity.X = MIRIZODifficultyEngine.GetValue(_sawMoveHalfSpeed);
                                }
                                else
                                {
                                    this.velocity.X = -MIRIZODifficultyEngine.GetValue(_sawMoveHalfSpeed);
                                }
                            }

                            // Reaching the wall it is rolling toward stops horizontal motion and
                            // starts the climb.
                            if ((this.velocity.X < 0f && this.MinX <= this.BossRoom_MinX) ||
                                (this.velocity.X > 0f && this.MaxX >= this.BossRoom_MaxX))
                            {
                                this.velocity.X = 0f;
                                this.velocity.Y = -MIRIZODifficultyEngine.GetValue(_sawMoveHalfSpeed);
                                
                                this.attackPhase += 1;
                                this.attackTimer = 0f;
                            }
                        }
                        else if (this.attackPhase == 6)
                        {
                            // Climbs at 0.7 × half speed until the centre is above the 60% line.
                            // For a room from 0 to 1000, that means above y 600.
                            this.velocity.X = 0f;
                            this.velocity.Y = -MIRIZODifficultyEngine.GetValue(_sawMoveHalfSpeed) * 0.7f;
                            if (this.Center.Y < MathHelper.Lerp(this.BossRoom_MinY, this.BossRoom_MaxY, 0.6f))
                            {
                                // Relaunches toward the room's centre with a 10-degree spin that
                                // matches the direction of travel, plus an upward kick of 10.
                                this.rotationSpeedRad = MathHelper.ToRadians(10f);
                                this.velocity.X = MIRIZODifficultyEngine.GetValue(_sawMoveHalfSpeed);
                                if (this.Center.X > this.BossRoom_CenterX)
                                {
                                    this.rotationSpeedRad *= -1f;
                                    this.velocity.X *= -1f;
                                }
                                this.velocity.Y = -10f;
                                // Uses up one climb: it returns to rolling in phase 5 while climbs
                                // remain, otherwise it goes to phase 7 with the kick reduced to
                                // 7.5.
                                this.shotCounter -= 1;

                                this.attackPhase = 5;
                                this.attackTimer = 0f;
                                if (this.shotCounter <= 0)
                                {
                                    this.attackPhase = 7;
                                    this.velocity.Y *= 0.75f;
                                }
                            }
                        }
                        else
                        {
                            // Phase 7 lets spin and velocity decay. Transition waits for both the
                            // cooldown and a speed below 1 × TimeSpeed.
                            this.rotationSpeedRad = MathHelper.Lerp(this.rotationSpeedRad, 0f, 0.05f * MIRIZOTimeEngine.TimeSpeed);
                            this.Velocity = Vector2.Lerp(this.Velocity, Vector2.Zero, 0.075f * MIRIZOTimeEngine.TimeSpeed);

                            this.attackTimer += elapsedTimeMilliseconds;
                            if (this.attackTimer >= MIRIZODifficultyEngine.GetValue(_sawCooldown) &&
                                this.Velocity.Length() < 1f * MIRIZOTimeEngine.TimeSpeed)
                            {
                                this.Velocity = Vector2.Zero;
                                this.BossState = BattalionState.Transition;
                            }
                        }

                        // Keeps the saw inside the room. The floor clamp also cancels downward
                        // velocity, which is what lets the saw rest and roll on the floor.
                        if (this.MinX < this.BossRoom_MinX)
                        {
                            this.center.X = this.BossRoom_MinX + this.Width / 2;
                        }
                        if (this.MaxX > this.BossRoom_MaxX)
                        {
                            this.center.X = this.BossRoom_MaxX - this.Width / 2;
                        }
                        if (this.MinY < this.BossRoom_MinY)
                        {
                            this.center.Y = this.BossRoom_MinY + this.Width / 2;
                        }
                        if (this.MaxY > this.BossRoom_MaxY)
                        {
                            this.center.Y = this.BossRoom_MaxY - this.Width / 2;

                            if (this.Velocity.Y > 0f)
                            {
                                this.velocity.Y = 0f;
                            }
                        }

                        // Blobs spray while the saw is within 32 px of the floor, or, in the
                        // hardest entry, within 64 px of a side wall.
                        if (this.MaxY > this.BossRoom_MaxY - 32 || (MIRIZODifficultyEngine.GetValue(_sawSpawnBlobsOnWall) && (this.MinX < (this.BossRoom_MinX + 64) || this.MaxX > (this.BossRoom_MaxX - 64))))
                        {
                            Game1.Camera.Shake(20f, 0.95f);
                            this.shotTimer += elapsedTimeMilliseconds;
                            if (this.shotTimer >= MIRIZODifficultyEngine.GetValue(_sawBlobSpawnCooldown))
                            {
                                // The blob spawns on the trailing side of the spin, 96 px from the
                                // centre at the saw's bottom edge. Its direction's X is flipped
                                // when the spin is positive.
                                Vector2 location = new Vector2(this.Center.X - 96f, this.MaxY);
                                if (this.rotationSpeedRad < 0f)
                                    location = new Vector2(this.Center.X + 96f, this.MaxY);

                                Vector2 direction = MIRIZOUtility.GetRandomVector2(15, 25);
                                if (this.rotationSpeedRad > 0f)
                                    direction.X *= -1f;

                                // In the upper two entries, a targeted player above the room's
                                // centre line gets blobs aimed straight at them.
                                if (MIRIZODifficultyEngine.GetValue(_sawAimBlobsAtHighPlayers))
                                {
                                    this.GetNewPlayerTarget();

                                    if (this.PlayerTarget.Center.Y < this.BossRoom_CenterY)
                                        direction = MIRIZOUtility.NormalizedVectorFacingTarget(this.Center, this.PlayerTarget.Center);
                                }

                                this.spawnBlobEnemy(location, direction * Game1.RandomNumber.Next(MIRIZODifficultyEngine.GetValue(_sawBlobSpeed), MIRIZODifficultyEngine.GetValue(_sawBlobSpeed) + 6), 1.2f);
                                // The negative reset adds 0..79 ms to the next gap.
                                this.shotTimer = -Game1.RandomNumber.Next(0, 80);
                            }
                        }
                        // Rotation accumulates from the spin in every Sawblade phase.
                        this.rotationRad += (this.rotationSpeedRad) * MIRIZOTimeEngine.TimeSpeed;
                    }
                    break;
                // Swarm has no body. The blobs line up near the ceiling, shoot bubbles from random
                // blobs, and hurt on contact in the upper half. The boss then reappears somewhere
                // mid-room.
                case BattalionState.Swarm:
                    {
                        this.loopingCue_idleLoop.Volume = MathHelper.Lerp(this.loopingCue_idleLoop.Volume, 0.8f, 0.075f);
                        // The line spans 5%–95% of the room's width at 20% of its height.
                        float minX = MathHelper.Lerp(this.BossRoom_MinX, this.BossRoom_MaxX, 0.05f);
                        float maxX = MathHelper.Lerp(this.BossRoom_MinX, this.BossRoom_MaxX, 0.95f);
                        float hoverY = MathHelper.Lerp(this.BossRoom_MinY, this.BossRoom_MaxY, 0.2f);

                        if (this.attackPhase == 0)
                        {
                            this.attackTimer += elapsedTimeMilliseconds;
                            if (this.attackTimer >= 250)
                            {
                                this.attackPhase += 1;
                                this.attackTimer = 0f;
                            }
                        }
                        else if (this.attackPhase == 1)
                        {
                            // Runs for one frame only. It gives blob i a target i/30 of the way
                            // along the line, turns it 40% toward that target, and sets an orbit
                            // radius of 128..191.
                            for (int i = 0; i < this.blobList.Count; i++)
                            {
                                // For a room from 0 to 2000, blobs are 60 px apart from 100, with
                                // the last at 1840.
                                this.blobList[i].TargetCenter = new Vector2(minX + ((maxX - minX) / this.blobList.Count) * i, hoverY);

                                this.blobList[i].Velocity = Vector2.Lerp(this.blobList[i].Velocity, MIRIZOUtility.NormalizedVectorFacingTarget(this.blobList[i].Center, this.blobList[i].TargetCenter) * this.blobList[i].MOVE_SPEED, 0.4f);
                                this.blobList[i].TargetRadius = Game1.RandomNumber.Next(128, 192);
                            }

                            this.attackPhase += 1;
                            this.attackTimer = 0f;
                        }
                        else if (this.attackPhase == 2)
                        {
                            this.attackTimer += elapsedTimeMilliseconds;
                            // Waits the warning plus 400 ms before firing.
                            if (this.attackTimer >= MIRIZODifficultyEngine.GetValue(_swarmWarning) + 400)
                            {
                                this.attackPhase += 1;
                                this.attackTimer = 0f;
                            }
                        }
                        else if (this.attackPhase == 3)
                        {
                            // Turns on contact damage; Update picks up the flag at the start of
                            // the next frame.
                            this.damagingSwarm = true;
                            this.shotTimer += elapsedTimeMilliseconds;
                            if (this.shotTimer >= MIRIZODifficultyEngine.GetValue(_swarmBlobCooldown))
                            {
                                // Each shot leaves from a randomly chosen blob.
                                Vector2 spawnCenter = this.blobList[Game1.RandomNumber.Next(0, this.blobList.Count)].Center;
                                Vector2 aimCenter = Game1.Player.Center;
                                if (Game1.IsCoop && MIRIZOUtility.GetRandomBool())
                                    aimCenter = Game1.PlayerTwo.Center;
                                // Aims at a player (a coin flip picks the second one in coop). On
                                // GetRandomBool(60) it aims instead at a random point up to 384 px
                                // above the floor.
                                if (MIRIZOUtility.GetRandomBool(60))
                                    aimCenter = new Vector2(Game1.RandomNumber.Next(this.BossRoom_MinX, this.BossRoom_MaxX), this.BossRoom_MaxY - Game1.RandomNumber.Next(0, 384));

                                // Adds a spread of -8..7 degrees.
                                Vector2 direction = Vector2.Transform(MIRIZOUtility.NormalizedVectorFacingTarget(spawnCenter, aimCenter), Matrix.CreateRotationZ(MathHelper.ToRadians(Game1.RandomNumber.Next(-8, 8))));

                                this.spawnBlobEnemy(spawnCenter, direction * Game1.RandomNumber.Next(MIRIZODifficultyEngine.GetValue(_swarmBlobSpeed), MIRIZODifficultyEngine.GetValue(_swarmBlobSpeed) + 4), 0f);
                                MIRIZOAudioEngine.PlaySound("Anti-Battalion Bubble Projectile Appear", spawnCenter, 1f, -99, false);
                                Game1.Camera.Shake(20f, 0.9f);
                                this.shotTimer = 0f;
                            }

                            this.attackTimer += elapsedTimeMilliseconds;
                            if (this.attackTimer >= MIRIZODifficultyEngine.GetValue(_swarmShootDuration))
                            {
                                this.attackPhase += 1;
                                this.attackTimer = 0f;
                            }
                        }
                        else if (this.attackPhase == 4)
                        {
                            this.damagingSwarm = true;
                            this.attackTimer += elapsedTimeMilliseconds;
                            // Contact damage lasts through the cooldown. The boss then moves to a
                            // random X in the middle half of the room at 40% height, and the blobs
                            // follow it on a 256 circle.
                            if (this.attackTimer >= MIRIZODifficultyEngine.GetValue(_swarmCooldown))
                            {
                                this.center = new Vector2(Game1.RandomNumber.Next((int)MathHelper.Lerp(this.BossRoom_MinX, this.BossRoom_MaxX, 0.25f), (int)MathHelper.Lerp(this.BossRoom_MinX, this.BossRoom_MaxX, 0.75f))
                                                        , MathHelper.Lerp(this.BossRoom_MinY, this.BossRoom_MaxY, 0.4f));

                                this.allBlobs_FollowMe();
                                this.allBlobs_SetRadius(256);
                                this.attackPhase += 1;
                                this.attackTimer = 0f;
                            }
                        }
                        else
                        {
                            // Final pause of the idle transition time before handing over to
                            // Transition.
                            this.attackTimer += elapsedTimeMilliseconds;
                            if (this.attackTimer >= MIRIZODifficultyEngine.GetValue(_idleTransitionTime))
                            {
                                this.BossState = BattalionState.Transition;
                            }
                        }


                        // Hitboxes below the room's centre line are parked each frame after the
                        // blob loop placed them, so only the upper part of the swarm hurts.
                        foreach (EnemyHitbox eh in this.blobHitboxList)
                        {
                            if (eh.Center.Y > this.BossRoom_CenterY)
                            {
                                eh.Teleport(new Vector2(-7777f));
                            }
                        }
                    }
                    break;





                // Missiles shakes its ring of eight, flings them off-screen, launches separate
                // missile entities one by one, waits for them to finish, reforms the ring from far
                // outside the room, and pulses before Transition.
                case BattalionState.Missiles:
                    {
                        this.genericAnimate(elapsedTimeMilliseconds, 0, 2, 18);
                        // The ring speed in px per update, scaled by TimeSpeed.
                        int pullInSpeed = 64;

                        if (this.attackPhase == 0)
                        {
                            MIRIZOStyleEngine.Persist();
                            this.attackTimer += elapsedTimeMilliseconds;

                            this.ShakeIntensity = (this.attackTimer / MIRIZODifficultyEngine.GetValue(_missilesWarning)) * 32f;

                            // The ring drifts outward from the centre at a rate growing from 0 to
                            // 4.8 per update (64 × 0.075) over the warning.
                            float mslh_pullInPixels = MathHelper.Lerp(0f, pullInSpeed * 0.075f, this.attackTimer / MIRIZODifficultyEngine.GetValue(_missilesWarning));
                            for (int i = 0; i < this.fakeMissileList.Count; i++)
                            {
                                this.fakeMissileList[i] = this.fakeMissileList[i] + MIRIZOUtility.NormalizedVectorFacingTarget(this.Center, this.fakeMissileList[i]) * mslh_pullInPixels * MIRIZOTimeEngine.TimeSpeed;
                            }

                            if (this.attackTimer >= MIRIZODifficultyEngine.GetValue(_missilesWarning))
                            {
                                this.drawScale = 4f;
                                Game1.Camera.Shake(40f, 0.95f);
                                this.shotCounter = Game1.RandomNumber.Next(MIRIZODifficultyEngine.GetValue(_missilesSpawnCountMin), MIRIZODifficultyEngine.GetValue(_missilesSpawnCountMax) + 1);
                                this.shotTimer = 0f;

                                MIRIZOAudioEngine.PlaySound("Anti-Battalion Bullets Break Out of Formation", this.Center, 1f, -99, true);
                                this.attackTimer = 0f;
                                this.attackPhase += 1;
                            }
                            // In the hardest entry, hitboxes 0–7 ride on the warning missiles.
                            if (MIRIZODifficultyEngine.GetValue(_missilesWarningHasHitboxes))
                            {
                                for (int i = 0; i < this.fakeMissileList.Count; i++)
                                {
                                    this.blobHitboxList[i].Teleport(this.fakeMissileList[i]);
                                }
                            }
                        }
                        else if (this.attackPhase == 1)
                        {
                            MIRIZOStyleEngine.Persist();
                            bool allOutside = true;
                            float safeDistance;
                            // 1.1 × the view diagonal; for a 1920×1080 view that is about 2423 px
                            // from the camera's centre.
                            safeDistance = (new Vector2(Game1.Camera.ViewArea.Width, Game1.Camera.ViewArea.Height)).Length() * 1.1f;

                            for (int i = 0; i < this.fakeMissileList.Count; i++)
                            {
                                // Outward at the full 64 per update.
                                this.fakeMissileList[i] = this.fakeMissileList[i] + MIRIZOUtility.NormalizedVectorFacingTarget(this.Center, this.fakeMissileList[i]) * pullInSpeed * MIRIZOTimeEngine.TimeSpeed;

                                Vector2 vec = this.fakeMissileList[i] - Game1.Camera.Center;
                                if (vec.Length() < safeDistance)
                                {
                                    allOutside = false;
                                }
                            }

                            // Once all eight are beyond that distance they are parked, and the
                            // real missiles start.
                            if (allOutside)
                            {
                                for (int i = 0; i < this.fakeMissileList.Count; i++)
                                {
                                    this.fakeMissileList[i] = new Vector2(-9999f);
                                }
                                this.attackPhase += 1;
                                this.attackTimer = 0f;
                            }

                            if (MIRIZODifficultyEngine.GetValue(_missilesWarningHasHitboxes))
                            {
                                for (int i = 0; i < this.fakeMissileList.Count; i++)
                                {
                                    this.blobHitboxList[i].Teleport(this.fakeMissileList[i]);
                                }
                            }
                        }
                        else if (this.attackPhase == 2)
                        {
                            // The countdown enters at 0, so the first missile launches at once.
                            this.shotTimer -= elapsedTimeMilliseconds;
                            if (this.shotTimer <= 0f)
                            {
                                ReflectType reflect = Enemy.DetermineReflectType(BulletReflectProperties.MatchingPlayer);
                                // The opposite-player reflect type is possible only in coop.
                                if (Game1.IsCoop && MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetUnreflectableChance()))
                                {
                                    reflect = Enemy.DetermineReflectType(BulletReflectProperties.OppositePlayer);
                                }

                                // Each missile is told the room bounds, a rotation from
                                // GetRandomMissileRotation, its reflect type and this boss as
                                // parent.
                                B_BattalionII_Missile missile = MIRIZOEntityEngine.MakeGenericEntity<B_BattalionII_Missile>(Game1.CursorPosition_WorldSpace, Vector2.Zero);
                                missile.SetBossRoomDimensions(this.BossRoom_MinX, this.BossRoom_MaxX, this.BossRoom_MinY, this.BossRoom_MaxY);
                                missile.SetParameters(this.GetRandomMissileRotation(), reflect);
                                missile.SetParent(this);

                                // The next launch comes after the cooldown plus 0..79 ms.
                                this.shotTimer = MIRIZODifficultyEngine.GetValue(_missilesSpawnCooldown) + Game1.RandomNumber.Next(0, 80);
                                this.shotCounter -= 1;
                            }

                            if (this.shotCounter <= 0)
                            {
                                this.attackPhase += 1;
                                this.attackTimer = 0f;
                            }
                        }
                        else if (this.attackPhase == 3)
                        {
                            this.attackTimer += elapsedTimeMilliseconds;
                            // Waits until no missile entity is active, or 5000 ms at most.
                            if (MIRIZOEntityEngine.FindAllActive<B_BattalionII_Missile>().Count <= 0 ||
                                this.attackTimer >= 5000)
                            {
                                this.attackPhase += 1;
                                this.attackTimer = 0f;
                            }
                        }
                        else if (this.attackPhase == 4)
                        {
                            this.attackTimer += elapsedTimeMilliseconds;
                            if (this.attackTimer >= 250f)
                            {
                                // A negative rotation makes Draw point the returning missiles
                                // toward the centre.
                                this.rotationRad = MathHelper.ToRadians(-Game1.RandomNumber.Next(1, 360));
                                this.center = new Vector2(Game1.RandomNumber.Next((int)MathHelper.Lerp(this.BossRoom_MinX, this.BossRoom_MaxX, 0.25f), (int)MathHelper.Lerp(this.BossRoom_MinX, this.BossRoom_MaxX, 0.75f))
                                                        , MathHelper.Lerp(this.BossRoom_MinY, this.BossRoom_MaxY, 0.4f));
                                // Starts the ring beyond the farther side wall. For a room from 0
                                // to 2000 with the centre at 700, the radius is max(700, 1300) +
                                // 320 = 1620.
                                float mslh_length = Math.Max(Math.Abs(this.BossRoom_MinX - this.Center.X), Math.Abs(this.BossRoom_MaxX - this.Center.X)) + 320f;

                                for (int i = 0; i < this.fakeMissileList.Count; i++)
                                {
                                    this.fakeMissileList[i] = this.Center + Vector2.Transform(new Vector2(0f, -mslh_length), Matrix.CreateRotationZ(this.rotationRad + MathHelper.ToRadians(((360 / this.fakeMissileList.Count) * i))));
                                }

                                MIRIZOAudioEngine.PlaySound("Anti-Battalion Bullet Whoosh to Reform", Game1.Camera.Center);
                                this.attackPhase += 1;
                                this.attackTimer = 0f;
                            }
                        }
                        else if (this.attackPhase == 5)
                        {
                            for (int i = 0; i < this.fakeMissileList.Count; i++)
                            {
                                // Inward at 64 per update.
                                this.fakeMissileList[i] = this.fakeMissileList[i] + MIRIZOUtility.NormalizedVectorFacingTarget(this.fakeMissileList[i], this.Center) * pullInSpeed * MIRIZOTimeEngine.TimeSpeed;
                            }

                            // All eight share one radius, so checking the first tells when the
                            // ring has arrived.
                            if ((this.fakeMissileList[0] - this.Center).Length() < 128f)
                            {
                                // Snaps the ring to the radius for scale 3.9 (124.8 px).
                                this.drawScale = 3.9f;

                                float spawnRadius = (this.drawScale / 4f) * 128f;
                                for (int i = 0; i < this.fakeMissileList.Count; i++)
                                {
                                    this.fakeMissileList[i] = this.Center + Vector2.Transform(new Vector2(0f, -spawnRadius), Matrix.CreateRotationZ(this.rotationRad + MathHelper.ToRadians(((360 / this.fakeMissileList.Count) * i))));
                                }

                                Game1.Camera.Shake(40f, 0.95f);
                                
                                MIRIZOAudioEngine.PlaySound("Anti-Battalion Bullets Lock In Together Again", this.Center, 1f, -99, true);
                                this.attackPhase += 1;
                                this.attackTimer = 0f;
                            }
                        }
                        else
                        {
                            // The same pulsing as the chomp cooldown. Shake ramps to 32, and the
                            // end restores full scale before Transition.
                            this.drawScale = MathHelper.Lerp(this.drawScale, 4f, 0.1f * MIRIZOTimeEngine.TimeSpeed);
                            if (this.drawScale >= 3.9f)
                                this.drawScale = 3.75f;

                            this.attackTimer += elapsedTimeMilliseconds;

                            this.ShakeIntensity = (this.attackTimer / MIRIZODifficultyEngine.GetValue(_missilesCooldown)) * 32f;
                            if (this.attackTimer >= MIRIZODifficultyEngine.GetValue(_missilesCooldown))
                            {
                                this.drawScale = 4f;
                                this.BossState = BattalionState.Transition;
                            }

                            // The ring tracks the pulsing scale, including on the frame the state
                            // changes.
                            float spawnRadius = (this.drawScale / 4f) * 128f;
                            for (int i = 0; i < this.fakeMissileList.Count; i++)
                            {
                                this.fakeMissileList[i] = this.Center + Vector2.Transform(new Vector2(0f, -spawnRadius), Matrix.CreateRotationZ(this.rotationRad + MathHelper.ToRadians(((360 / this.fakeMissileList.Count) * i))));
                            }
                        }
                    }
                    break;
            }


            // Called after the switch, so it sees the velocity, weight and extraUpdates chosen
            // above for this frame.
            base.Update(elapsedTimeMilliseconds);


            // The saw loop is as loud as the saw is large while it is the saw or growing into it.
            // Otherwise it fades 10% per update.
            if (this.BossState == BattalionState.Sawblade ||
                (this.BossState == BattalionState.Transition && this.ActiveForm == BattalionState.Sawblade && this.attackPhase >= 3))
            {
                this.loopingCue_sawLoop.Volume = MathHelper.Lerp(0f, 1f, this.drawScale / 4f);
            }
            else
            {
                this.loopingCue_sawLoop.Volume = MathHelper.Lerp(this.loopingCue_sawLoop.Volume, 0f, 0.1f);
            }



            // While in Sawblade, the eye blinks: frame 4 counts down every 20 ms, then a pause of
            // 1000..2999 ms follows before the next blink.
            if (this.BossState == BattalionState.Sawblade)
            {
                this.blinkAnimTimer -= elapsedTimeMilliseconds;
                if (this.blinkAnimTimer <= 0f)
                {
                    if (blinkFrameX > 0)
                    {
                        this.blinkFrameX -= 1;
                        if (this.blinkFrameX <= 0)
                        {
                            this.blinkAnimTimer = Game1.RandomNumber.Next(1000, 3000);
                        }
                        else
                        {
                            this.blinkAnimTimer = 20f;
                        }
                    }
                    else
                    {
                        MIRIZOAudioEngine.PlaySound("Anti-Battalion Saw Blink Eye", this.Center, 1f, -99, false);
                        this.blinkFrameX = 4;
                        this.blinkAnimTimer = 20f;
                    }
                }
            }
        }

        /// <summary>
        /// Where the form sprite is drawn: the centre plus flinch and shake offsets.
        /// </summary>
        private Vector2 drawCenter
        {
            get
            {
                return this.Center + this.FlinchVector + this.ShakeVector;
            }
        }

        /// <summary>
        /// A plain wrapper kept separate from BossState, because during Transition the two differ.
        /// </summary>
        private BattalionState ActiveForm
        {
            get
            {
                return this.activeForm;
            }
            set
            {
                this.activeForm = value;
            }
        }

        /// <summary>
        /// Advances animFrameX every 1000/FPS ms (integer division: 16 FPS is 62 ms, 20 FPS is 50
        /// ms) and wraps it to minFrame when it leaves minFrame..maxFrame. The chomp mouth sounds
        /// play at a volume that follows drawScale.
        /// </summary>
        private void genericAnimate(float elapsedTimeMilliseconds, int minFrame, int maxFrame, int FPS)
        {
            this.animTimer += elapsedTimeMilliseconds;
            if (this.animTimer >= 1000 / FPS)
            {
                this.animFrameX++;
                this.animTimer = 0f;

                float animVolume = MathHelper.Lerp(0f, 1f, this.drawScale / 4f);
                // The chomp sounds key on frames 2 and 5. Frame 5 is above maxFrame 4, so it
                // exists only for the instant before the wrap: the sound plays and the frame
                // returns to 0.
                if (this.BossState == BattalionState.Chomp || (this.BossState == BattalionState.Transition && this.ActiveForm == BattalionState.Chomp))
                {
                    if (this.animFrameX == 2)
                    {
                        MIRIZOAudioEngine.PlaySound("Anti-Battalion Eating Ball Close Mouth", this.Center, animVolume, -99, true);
                        Game1.Camera.Shake(10f, 0.95f);
                    }
                    else if (this.animFrameX == 5)
                    {
                        MIRIZOAudioEngine.PlaySound("Anti-Battalion Eating Ball Open Mouth", this.Center, animVolume, -99, false);
                    }
                }
            }

            // The wrap also moves the -1 closed-mouth frame back to minFrame.
            if (this.animFrameX < minFrame || this.animFrameX > maxFrame)
            {
                this.animFrameX = minFrame;
            }
        }

        /// <summary>
        /// Draws only the shown form. Swarm and Transition have no case, so only the blobs appear
        /// for them. Chomp draws a white layer plus a reflect-coloured layer taken from the row
        /// ReflectTextureOffset selects.
        /// </summary>
        private void DrawActiveForm(SpriteBatch spriteBatch)
        {
            switch (this.ActiveForm)
            {
                case BattalionState.Chomp:
                    // The closed mouth is drawn unrotated and unflipped.
                    if (this.animFrameX < 0)
                    {
                        spriteBatch.Draw(this.spriteSheet, this.drawCenter, new Rectangle(480, 0, 140, 120), Color.White, 0f, new Vector2(70, 60), this.drawScale, SpriteEffects.None, 0f);
                        spriteBatch.Draw(this.spriteSheet, this.drawCenter, new Rectangle(480, 452 + this.ReflectTextureOffset * 120, 140, 120), this.ReflectColour, 0f, new Vector2(70, 60), this.drawScale, SpriteEffects.None, 0f);
                    }
                    else
                    {
                        spriteBatch.Draw(this.spriteSheet, this.drawCenter, new Rectangle(this.animFrameX * 96, 0, 96, 96), Color.White, this.rotationRad, new Vector2(48, 48), this.drawScale, this.spriteEffects, 0f);
                        spriteBatch.Draw(this.spriteSheet, this.drawCenter, new Rectangle(this.animFrameX * 96, 458 + this.ReflectTextureOffset * 96, 96, 96), this.ReflectColour, this.rotationRad, new Vector2(48, 48), this.drawScale, this.spriteEffects, 0f);
                    }

                    break;
                case BattalionState.Shark:
                    spriteBatch.Draw(this.spriteSheet, this.drawCenter, new Rectangle(this.animFrameX * 90, 192, 90, 140), Color.White, this.rotationRad, new Vector2(45, 75), this.drawScale, this.spriteEffects, 0f);

                    break;
                case BattalionState.Sawblade:
                    // The saw body rotates, while the eye overlay above it stays upright and uses
                    // blinkFrameX.
                    spriteBatch.Draw(this.spriteSheet, this.drawCenter, new Rectangle(480, 120, 140, 140), Color.White, this.rotationRad, new Vector2(70, 70), this.drawScale, SpriteEffects.None, 0f);

                    spriteBatch.Draw(this.spriteSheet, this.drawCenter, new Rectangle(450 + this.blinkFrameX * 32, 260, 32, 32), Color.White, 0f, new Vector2(16, 16), this.drawScale, SpriteEffects.None, 0f);
                    break;
                case BattalionState.Missiles:
                    float spriteRotation = 0f;
                    for (int i = 0; i < this.fakeMissileList.Count; i++)
                    {
                        // A negative rotationRad points each missile toward the centre; zero or
                        // positive points it outward.
                        if (this.rotationRad < 0f)
                        {
                            spriteRotation = MIRIZOUtility.Vector2ToRadians(MIRIZOUtility.NormalizedVectorFacingTarget(this.fakeMissileList[i], this.Center));
                        }
                        else
                        {
                            spriteRotation = MIRIZOUtility.Vector2ToRadians(MIRIZOUtility.NormalizedVectorFacingTarget(this.Center, this.fakeMissileList[i]));
                        }

                        spriteBatch.Draw(this.spriteSheet, this.fakeMissileList[i] + this.ShakeVector + this.FlinchVector, new Rectangle(this.animFrameX * 40, 332, 40, 60), Color.White, spriteRotation, new Vector2(20, 30), this.drawScale, SpriteEffects.None, 0f);
                    }
                    break;
            }
        }

        /// <summary>
        /// Small blob particle at scale 3.0..3.9.
        /// </summary>
        private void makeParticle_BlobSmall(Vector2 pCenter, Vector2 pDirection)
        {
            MIRIZOParticleEngine.GetInstance().MakeParticle(pCenter, pDirection, 0f, new Rectangle(670, 0, 30, 30), null, Color.White, 255, 0f, 0f, 0f, Game1.RandomNumber.Next(30, 40) * 0.1f, 1f, Game1.RandomNumber.Next(22, 27), 3);
        }

        /// <summary>
        /// Large blob particle at scale 3.0..4.9.
        /// </summary>
        private void makeParticle_BlobLarge(Vector2 pCenter, Vector2 pDirection)
        {
            MIRIZOParticleEngine.GetInstance().MakeParticle(pCenter, pDirection, 0f, new Rectangle(610, 0, 30, 30), null, Color.White, 255, 0f, 0f, 0f, Game1.RandomNumber.Next(30, 50) * 0.1f, 1f, Game1.RandomNumber.Next(22, 27), 5);
        }

        /// <summary>
        /// The form is drawn first, the blobs on top, then debug hitboxes when the cheat flag is
        /// on, then the base drawing.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
            this.DrawActiveForm(spriteBatch);

            foreach (BlobInfo blob in this.blobList)
            {
                // Blobs get only the flinch offset, so they do not shake with the body.
                blob.Draw(spriteBatch, this.spriteSheet, this.FlinchVector);
            }


            if (MIRIZOCheatEngine.DrawHitboxes)
            {
                foreach (EnemyHitbox eh in this.blobHitboxList)
                {
                    eh.Draw(spriteBatch);
                }
            }

            base.Draw(spriteBatch);
        }

        /// <summary>
        /// Draws a step in -3..3 that is not among the last four, with up to 32 tries, and returns
        /// it × 30 degrees. For example, with history {2, 0, -1, 3}, only -3, -2 or 1 can pass, and
        /// 1 returns 30. The history starts as all zeros, so the first missile avoids 0.
        /// </summary>
        private int GetRandomMissileRotation()
        {
            // Starting from a value already in the history forces at least one draw.
            int rot = this.pastMissileRotations[0];

            for (int a = 32; this.pastMissileRotations.Contains(rot) && a > 0; a--)
            {
                rot = Game1.RandomNumber.Next(-3, 4);
            }


            this.pastMissileRotations[3] = this.pastMissileRotations[2];
            this.pastMissileRotations[2] = this.pastMissileRotations[1];
            this.pastMissileRotations[1] = this.pastMissileRotations[0];
            this.pastMissileRotations[0] = rot;
            return rot * 30;
        }























        /// <summary>
        /// Plays the hit sound, then leaves damage handling to the base class.
        /// </summary>
        protected override void onTakeDamage(int damageAmount, Vector2 bulletDirection, int weaponCode)
        {
            MIRIZOAudioEngine.PlaySound("Anti-Battalion Get Hit", this.Center, 1f, -99, false);

            base.onTakeDamage(damageAmount, bulletDirection, weaponCode);
        }

        /// <summary>
        /// Silences both loops, arranges the blobs when the boss dies as missiles, clears its
        /// projectiles, fires death bullets for body forms, and passes a snapshot of the swarm to
        /// the outro entity before the base death.
        /// </summary>
        protected override void die(bool killedByPlayer = true)
        {
            this.loopingCue_idleLoop.Volume = 0f;
            this.loopingCue_sawLoop.Volume = 0f;

            if (this.ActiveForm == BattalionState.Missiles)
            {
                // A circle 0.6 × the view diagonal around the view's centre.
                float swapRadius = new Vector2(Game1.Camera.ViewArea.Width, Game1.Camera.ViewArea.Height).Length() * 0.6f;
                // Count clamped to 1..99; with 30 blobs the spacing is 12 degrees and every index
                // stays within the list.
                float metersBetweenBlobs = MathHelper.Clamp(this.blobList.Count, 1f, 99f);

                for (int i = 0; i < metersBetweenBlobs; i++)
                {
                    BlobInfo blob = this.blobList[i];
                    blob.Center = new Vector2(Game1.Camera.ViewArea.Center.X, Game1.Camera.ViewArea.Center.Y) + Vector2.Transform(new Vector2(0f, -swapRadius), Matrix.CreateRotationZ(MathHelper.ToRadians(i * (360f / metersBetweenBlobs))));
                    
                    this.blobList[i].Alpha = 255f;
                    this.blobList[i].PullIn();
                }
            }

            // Death particles are made at all eight ring positions.
            foreach (Vector2 FB in this.fakeMissileList)
            {
                E_5_BlobLarge.MakeDeathParticles(FB);
                E_5_BlobSmall.MakeDeathParticles(FB);
            }




            // Kills every active missile and blob enemy and dismisses enemy bullets, so nothing
            // outlives the boss.
            foreach (B_BattalionII_Missile missile in MIRIZOEntityEngine.FindAllActive<B_BattalionII_Missile>())
            {
                missile.KillMe();
            }
            foreach (B_BattalionII_BlobEnemy blobEnemy in MIRIZOEntityEngine.FindAllActive<B_BattalionII_BlobEnemy>())
            {
                blobEnemy.KillMe();
            }
            Boss.DismissEnemyBullets();



            // The giant burst fires only when the player made the kill and the form was Chomp,
            // Sawblade, Shark or Transition.
            if (this.ActiveForm == BattalionState.Chomp || this.ActiveForm == BattalionState.Sawblade || this.ActiveForm == BattalionState.Shark || this.ActiveForm == BattalionState.Transition)
            {
                if (killedByPlayer)
                {
                    this.fireDeathBullets(Enemy.DeathBulletStyle.GiantBurst, ReflectType.Unreflectable);
                }
            }
            // The outro is given the room and the current form, frame, scale, rotation, spin and
            // facing, plus each blob's position, velocity, target centre and alpha in list order.
            B_BattalionII_Outro outro = MIRIZOEntityEngine.MakeGenericEntity<B_BattalionII_Outro>(this.Center, Vector2.Zero);
            outro.SetBossRoomDimensions(this.BossRoom_MinX, this.BossRoom_MaxX, this.BossRoom_MinY, this.BossRoom_MaxY);



            List<Vector2> positionList = new List<Vector2>();
            List<Vector2> velocityList = new List<Vector2>();
            List<Vector2> targetCenter = new List<Vector2>();
            List<float> blobAlphaList = new List<float>();
            foreach (BlobInfo blob in this.blobList)
            {
                positionList.Add(blob.Center);
                velocityList.Add(blob.Velocity);
                targetCenter.Add(blob.TargetCenter);
                blobAlphaList.Add(blob.Alpha);
            }
            outro.SetAnimations(this.ActiveForm, this.animFrameX, this.drawScale, this.rotationRad, this.rotationSpeedRad, positionList, velocityList, targetCenter, blobAlphaList, this.spriteEffects);
            base.die(killedByPlayer);
        }

        /// <summary>
        /// Only a moving chomp charge (Chomp phase 4) reacts to a perfect reflect. A reflect that
        /// passes IsReflectAccurate redirects the ball at 24 along the reflect direction and marks
        /// it for 150 damage on its next wall splat.
        /// </summary>
        public override void WasReflected_Perfect(Vector2 reflectDirection, Player player)
        {
            // Set before any check, so a single perfect reflect ends the charge's reflectability
            // whether or not it redirects the ball.
            this.ReflectType = ReflectType.Unreflectable;



            if (this.Velocity == Vector2.Zero)
                return;

            if (this.BossState != BattalionState.Chomp || this.attackPhase != 4)
                return;

            if (MIRIZODifficultyEngine.IsReflectAccurate(reflectDirection, this.Velocity))
            {
                this.wasReflected = true;
                GameState_Playing.GetInstance().AddLagFrames(5);
                MIRIZOAudioEngine.PlaySound("Anti-Battalion Eating Ball Charge Deflected", this.Center, 1f, -99, true);
                // The new rotation and flip follow from this velocity, with zero X counting as
                // facing right.
                this.Velocity = MIRIZOUtility.SafeNormalize(reflectDirection) * 24;

                this.rotationRad = MIRIZOUtility.Vector2ToRadians(this.Velocity);
                if (this.Velocity.X < 0f)
                {
                    this.spriteEffects = SpriteEffects.FlipHorizontally;
                }
                else
                {
                    this.spriteEffects = SpriteEffects.None;
                }
            }

            // The base class is reached only when neither early return fired.
            base.WasReflected_Perfect(reflectDirection, player);
        }







        /// <summary>
        /// Creates a blob projectile at center with the given velocity, tells it the room bounds,
        /// and passes weight and extraUpdates, which default to 0.
        /// </summary>
        private void spawnBlobEnemy(Vector2 center, Vector2 velocity, float weight, int extraUpdates = 0)
        {
            B_BattalionII_BlobEnemy bbe = MIRIZOEntityEngine.MakeGenericEntity<B_BattalionII_BlobEnemy>(center, velocity);
            bbe.SetBossRoomDimensions(this.BossRoom_MinX, this.BossRoom_MaxX, this.BossRoom_MinY, this.BossRoom_MaxY);
            bbe.SetParameters(weight, extraUpdates);
        }
    }
}
