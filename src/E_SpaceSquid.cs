/*
 * Drives a flying enemy that circles its target player, hops to new points on a circle around that
 * player, and fires one aimed blast after a warning. Update runs two independent state machines
 * each frame: movePhase (0 means moving, any other value means idling) and shotPhase (countdown,
 * warning, firing, reset). Until a player comes within sight or it takes damage, the squid stays
 * inactive and only drifts its head. Tile-collision overrides feed contact flags that the move
 * phase latches. When the next move starts, those flags pick the direction of its arc. The draw
 * helpers derive body, head and eye positions from the tentacle frame and the head direction.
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
    /// <summary>
    /// Shares moveTimer between both movement phases: in the move phase it counts up toward
    /// MAX_MOVE_TIME, and when idling it counts down to zero.
    /// </summary>
    public class E_SpaceSquid : Enemy
    {
        //CONSTANTS:
        private int MAX_MOVE_TIME = 500;
        /// <summary>
        /// Head direction used for aiming; it is eased each frame, so it is not always unit length
        /// and is normalized wherever it is used.
        /// </summary>
        private Vector2 movementCenter = Vector2.Zero;
        private Vector2 headFacingDirection = Vector2.Zero;


        private Texture2D spriteSheet;

        private ReflectType enemyColour;

        private float rotationDeg = 0f;
        /// <summary>
        /// Vertical bob added to the draw position, clamped to -20..0, so the sprite only rises
        /// above Center and never sinks below it.
        /// </summary>
        private float yOffset;
        private float yOffsetVel;
        /// <summary>
        /// Holds milliseconds elapsed while moving, or milliseconds left while idling.
        /// </summary>
        private float moveTimer;
        /// <summary>
        /// Holds 0 while moving toward TargetPosition; any other value means idling, which is why
        /// Initialize can store 9999.
        /// </summary>
        private int movePhase;
        /// <summary>
        /// Per-difficulty tables, read through MIRIZODifficultyEngine.GetValue; every table here
        /// has four entries.
        /// </summary>
        private float[] _rotationSpeed = { 1.6f, 1.75f, 1.9f, 2f };
        private int[] _moveSpeed = { 8, 9, 10, 11 };
        private int[] _idleTimeMin = { 500, 400, 300, 200 };
        private int[] _idleTimeMax = { 1000, 900, 800, 500 };
        /// <summary>
        /// Current radius of the circle around circleCenter, eased toward desiredCircleRadius while
        /// moving.
        /// </summary>
        private float circleRadius;
        private float desiredCircleRadius;
        private float offsetRotationDeg;
        /// <summary>
        /// Degrees of arc still to sweep around circleCenter in the current move; the sign picks
        /// the direction.
        /// </summary>
        private float offsetRotationRemaining;
        /// <summary>
        /// Each endedMoveOn flag stays true once the matching contact is seen during a move and
        /// clears when velocity points away from that surface. The next move start reads them.
        /// </summary>
        private bool endedMoveOnGround;
        private bool OnCeiling;
        private bool endedMoveOnCeiling;
        private bool OnRightWall;
        private bool endedMoveOnRightWall;
        private bool OnLeftWall;
        private bool endedMoveOnLeftWall;
        private Vector2 circleCenter = Vector2.Zero;

        private float shotTimer;
        private int shotPhase;
        /// <summary>
        /// Further difficulty tables, indexed the same way as the ones above.
        /// </summary>
        private int[] _shootWarning = { 800, 700, 600, 450 };
        private int[] _timeBetweenAttacksMin = { 1250, 1200, 1000, 800 };
        private int[] _timeBetweenAttacksMax = { 2000, 1800, 1500, 1200 };
        private int[] _shotSpeedMin = { 8, 9, 12, 17 };
        private int[] _shotSpeedMax = { 12, 13, 16, 22 };
        /// <summary>
        /// Holds the milliseconds between follow-up shots in a volley; with SHOOT_COUNT at 1, no
        /// follow-up shot is fired.
        /// </summary>
        private int TIME_BETWEEN_SHOTS = 100;
        private int SHOOT_COUNT = 1;

        private float tentacleAnimTimer;
        private int tentacleFrameX;

        /// <summary>
        /// Stays false until a player enters SIGHT_RADIUS or the squid is hit; Initialize clears
        /// it.
        /// </summary>
        private bool isActive = true;
        /// <summary>
        /// Multiplier applied to SIGHT_RADIUS, set through MarkAsInactive.
        /// </summary>
        private float sightRange = 1f;

        /// <summary>
        /// Bounds of the first shot delay, in milliseconds, after Initialize.
        /// </summary>
        private int REACTION_TIME_MIN = 300;
        private int REACTION_TIME_MAX = 600;

        public E_SpaceSquid()
        {
            this.Width = 60;
            this.Height = 110;

            this.maxHealth = 16;
            this.damage = 10;
            this.knockback = 16;

            this.pointWorth = Enemy.PointWorth_EnemyMajor;
        }

        /// <summary>
        /// Loads the shared enemy sprite sheet that Draw cuts every part of the squid from.
        /// </summary>
        protected override void loadContent()
        {
            this.spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Enemies/enemies");
            base.loadContent();
        }

        /// <summary>
        /// Stores the colour and retargets to a player chosen by matching that reflect type.
        /// </summary>
        public void SetColour(ReflectType enemyColour)
        {
            this.enemyColour = enemyColour;
            GetNewPlayerTarget_MatchingReflectType(enemyColour);
        }

        /// <summary>
        /// Selects the sprite row or column: 1 for Yellow and 0 for every other colour.
        /// </summary>
        int enemyColourOffset
        {
            get
            {
                if (this.enemyColour == ReflectType.Yellow)
                    return 1;

                return 0;
            }
        }

        /// <summary>
        /// Resets to a sleeping purple squid that cannot be reflected. The first shot comes 300 to
        /// 600 ms after it wakes.
        /// </summary>
        public override void Initialize()
        {
            this.SetColour(ReflectType.Purple);
            this.ReflectType = ReflectType.Unreflectable;

            isActive = false;

            shotPhase = 0;
            shotTimer = MathHelper.Lerp(REACTION_TIME_MIN, REACTION_TIME_MAX, Game1.RandomNumber.NextFloat());

            // Any non-zero value puts Update in the idle branch, so the first move waits for
            // moveTimer to run down.
            movePhase = 9999;
            // IDLE_TIME_MAX / 2 is integer division; with the last table entry of 500, the first
            // idle lasts 250 to 500 ms.
            moveTimer = MathHelper.Lerp(IDLE_TIME_MAX / 2, IDLE_TIME_MAX, Game1.RandomNumber.NextFloat());
            headFacingDirection = Vector2.Zero;

            base.Initialize();
        }

        /// <summary>
        /// Wraps by at most one turn: -30 becomes 330 and 370 becomes 10.
        /// </summary>
        private float RotationDeg
        {
            get
            {
                return rotationDeg;
            }

            set
            {
                rotationDeg = value;

                if (rotationDeg < 0f)
                    rotationDeg += 360f;

                if (rotationDeg > 360f)
                    rotationDeg -= 360f;
            }
        }

        private int RADIUS_MIN
        {
            get
            {
                return 500;
            }
        }

        private int RADIUS_MAX
        {
            get
            {
                return 900;
            }
        }

        private float ROT_SPEED
        {
            get
            {
                return MIRIZODifficultyEngine.GetValue(_rotationSpeed);
            }
        }

        private int MOVE_SPEED
        {
            get
            {
                return MIRIZODifficultyEngine.GetValue(_moveSpeed);
            }
        }

        private int IDLE_TIME_MIN
        {
            get
            {
                return MIRIZODifficultyEngine.GetValue(_idleTimeMin);
            }
        }

        private int IDLE_TIME_MAX
        {
            get
            {
                return MIRIZODifficultyEngine.GetValue(_idleTimeMax);
            }
        }

        /// <summary>
        /// Gives the angle of the squid's target point around circleCenter, wrapped by one turn the
        /// same way as RotationDeg.
        /// </summary>
        private float OffsetRotationDeg
        {
            get
            {
                return offsetRotationDeg;
            }

            set
            {
                offsetRotationDeg = value;

                if (offsetRotationDeg < 0f)
                    offsetRotationDeg += 360f;

                if (offsetRotationDeg > 360f)
                    offsetRotationDeg -= 360f;
            }
        }

        /// <summary>
        /// Rotates (0, -circleRadius) about circleCenter by OffsetRotationDeg. At 0 degrees the
        /// point lies straight above the centre. At 90 degrees with radius 600, the rotation gives
        /// (600, 0), to the right, so increasing angles go clockwise on screen.
        /// </summary>
        private Vector2 TargetPosition
        {
            get
            {
                return this.circleCenter + Vector2.Transform(new Vector2(0f, -circleRadius), Matrix.CreateRotationZ(MathHelper.ToRadians(OffsetRotationDeg)));
            }
        }

        private int SHOOT_WARNING_TIME
        {
            get
            {
                return MIRIZODifficultyEngine.GetValue(_shootWarning);
            }
        }

        private int TIME_BETWEEN_ATTACKS_MIN
        {
            get
            {
                return MIRIZODifficultyEngine.GetValue(_timeBetweenAttacksMin);
            }
        }

        private int TIME_BETWEEN_ATTACKS_MAX
        {
            get
            {
                return MIRIZODifficultyEngine.GetValue(_timeBetweenAttacksMax);
            }
        }

        private int SHOT_SPEED_MIN
        {
            get
            {
                return MIRIZODifficultyEngine.GetValue(_shotSpeedMin);
            }
        }

        private int SHOT_SPEED_MAX
        {
            get
            {
                return MIRIZODifficultyEngine.GetValue(_shotSpeedMax);
            }
        }

        /// <summary>
        /// Spawns the blast 32 px ahead of the eye along the head direction. It is aimed at a point
        /// 512 px along that direction, at a random speed between the two shot-speed entries.
        /// </summary>
        private void fireBullet()
        {
            FireBullet(eyeCenter + (MIRIZOUtility.SafeNormalize(headFacingDirection) * 32f), eyeCenter + (MIRIZOUtility.SafeNormalize(headFacingDirection) * 512f), true, Game1.RandomNumber.Next(SHOT_SPEED_MIN, SHOT_SPEED_MAX), BulletStyle.Blast96, enemyColour, 0, "AUTO", true);
        }

        /// <summary>
        /// Scales with the camera view; with a 1920 px wide view and sightRange 1, it gives 1152
        /// px.
        /// </summary>
        protected float SIGHT_RADIUS
        {
            get
            {
                return Game1.Camera.ViewArea.Width * 0.6f * sightRange;
            }
        }

        /// <summary>
        /// Puts the squid back to sleep. It wakes when a player comes within a scaled sight range,
        /// for example half of it with 0.5.
        /// </summary>
        public void MarkAsInactive(float sightRange = 1f)
        {
            isActive = false;
            this.sightRange = sightRange;
        }

        public override void Update(float elapsedTimeMilliseconds)
        {

            if (isActive)
            {
                if (movePhase == 0)
                {
                    {
                        // Sweeps the arc first: each frame takes 7.5% of what remains, clamped to
                        // ROT_SPEED. For example, 40 remaining gives -3, clamped to -2 with the
                        // last entry, which leaves 38 and advances the angle by 2.
                        if (offsetRotationRemaining != 0f)
                        {
                            float target = MathHelper.Clamp(MathHelper.Lerp(offsetRotationRemaining, 0f, 0.075f) - offsetRotationRemaining, -ROT_SPEED, ROT_SPEED);

                            // When the step falls under 0.025 times TimeSpeed (about 0.33 degrees
                            // remaining at normal speed), the remainder is dropped instead of
                            // being swept.
                            if (Math.Abs(target) > 0.025f * MIRIZOTimeEngine.TimeSpeed)
                            {
                                offsetRotationRemaining += target * MIRIZOTimeEngine.TimeSpeed;
                                OffsetRotationDeg -= target * MIRIZOTimeEngine.TimeSpeed;
                            }
                            else
                            {
                                offsetRotationRemaining = 0;
                            }
                        }
                        else
                        {
                            // The condition holds when the arc is done, the player is within 625
                            // px (RADIUS_MIN times 1.25), and velocity points within 60 degrees of
                            // the player (dot product of at least 0.5).
                            if ((Center - PlayerTarget.Center).Length() < RADIUS_MIN * 1.25f && Vector2.Dot(MIRIZOUtility.NormalizedVectorFacingTarget(Center, PlayerTarget.Center), MIRIZOUtility.SafeNormalize(Velocity)) >= 0.5f)
                            {
                                // Together with the normal increment below, the move clock runs at
                                // three times real time here, so a dash at a close player ends
                                // sooner.
                                moveTimer += elapsedTimeMilliseconds * 2;
                                this.Velocity = Vector2.Lerp(Velocity, Vector2.Zero, 0.1f * MIRIZOTimeEngine.TimeSpeed);
                            }
                        }

                        // Eases the radius 10% per frame toward the desired value and snaps it
                        // once within 0.05 times TimeSpeed.
                        circleRadius = MathHelper.Lerp(circleRadius, desiredCircleRadius, 0.1f * MIRIZOTimeEngine.TimeSpeed);

                        if (Math.Abs(circleRadius - desiredCircleRadius) < 0.05f * MIRIZOTimeEngine.TimeSpeed)
                            circleRadius = desiredCircleRadius;

                        // Heads 20% of the remaining distance per frame. For example, 200 px away
                        // gives a 40 px step, which the cap cuts to MOVE_SPEED (11 with the last
                        // entry).
                        Vector2 targetVelocity = Vector2.Lerp(Center, TargetPosition, 0.2f) - Center;

                        if ((targetVelocity).Length() > MOVE_SPEED * MIRIZOTimeEngine.TimeSpeed)
                            targetVelocity = MIRIZOUtility.SafeNormalize(targetVelocity) * (MOVE_SPEED);

                        this.velocity = targetVelocity;

                        // Latches surface contact for the next move start; moving up clears
                        // ground, down clears ceiling, right clears right wall and left clears
                        // left wall.
                        if (OnGround)
                            endedMoveOnGround = true;

                        if (Velocity.Y < 0)
                            endedMoveOnGround = false;

                        if (OnCeiling)
                            endedMoveOnCeiling = true;

                        if (Velocity.Y > 0)
                            endedMoveOnCeiling = false;

                        if (OnRightWall)
                            endedMoveOnRightWall = true;

                        if (Velocity.X > 0)
                            endedMoveOnRightWall = false;

                        if (OnLeftWall)
                            endedMoveOnLeftWall = true;

                        if (Velocity.X < 0)
                            endedMoveOnLeftWall = false;

                        // Ends the move after MAX_MOVE_TIME (500 ms) or on reaching the target
                        // point. The squid then idles for a random IDLE_TIME span, and the angle
                        // is re-aimed at its actual bearing from circleCenter.
                        moveTimer += elapsedTimeMilliseconds;

                        if (moveTimer > MAX_MOVE_TIME || (TargetPosition - Center).Length() < (0.0125f * MIRIZOTimeEngine.TimeSpeed))
                        {
                            movePhase++;
                            moveTimer = Game1.RandomNumber.Next(IDLE_TIME_MIN, IDLE_TIME_MAX);

                            OffsetRotationDeg = MathHelper.ToDegrees(MIRIZOUtility.Vector2ToRadians(MIRIZOUtility.NormalizedVectorFacingTarget(circleCenter, Center)));
                        }
                    }
                }
                else
                {
                    // While idle, the squid glides to a stop, losing 7.5% of its velocity per
                    // frame.
                    this.velocity = Vector2.Lerp(Velocity, Vector2.Zero, 0.075f * MIRIZOTimeEngine.TimeSpeed);

                    moveTimer -= elapsedTimeMilliseconds;

                    // With the player inside RADIUS_MIN, the idle clock runs down three times as
                    // fast, so a nearby player provokes quicker moves.
                    if ((PlayerTarget.Center - Center).Length() < RADIUS_MIN)
                    moveTimer -= elapsedTimeMilliseconds * 2;

                    // Starts a new move on a circle centred on where the player is now, with a
                    // random radius between RADIUS_MIN and RADIUS_MAX.
                    if (moveTimer <= 0)
                    {
                        this.circleCenter = PlayerTarget.Center;
                        this.desiredCircleRadius = Game1.RandomNumber.Next(RADIUS_MIN, RADIUS_MAX);


                        // When the player is within RADIUS_MAX, the move starts on a circle
                        // through the squid's current position and current bearing, so it does not
                        // jump. The radius then eases outward or inward during the move.
                        if ((PlayerTarget.Center - Center).Length() < RADIUS_MAX)
                        {
                            this.circleRadius = (this.circleCenter - Center).Length();

                            OffsetRotationDeg = MathHelper.ToDegrees(MIRIZOUtility.Vector2ToRadians(MIRIZOUtility.NormalizedVectorFacingTarget(circleCenter, Center)));

                            // Picks an arc of at least 15 degrees, below the 45 + 25 + 1 bound,
                            // with a random sign.
                            this.offsetRotationRemaining = Game1.RandomNumber.Next(15, 45 + 25 + 1);

                            if (MIRIZOUtility.GetRandomBool())
                                this.offsetRotationRemaining *= -1;

                            // Each pair of terms covers one latched surface on either side of the
                            // centre. For example, if the squid ended on the ground right of
                            // circleCenter with a positive arc, the arc becomes negative.
                            if (
                                    (
                                        (endedMoveOnGround && Center.X > circleCenter.X && offsetRotationRemaining > 0) ||
                                        (endedMoveOnGround && Center.X < circleCenter.X && offsetRotationRemaining < 0) ||
                                        (endedMoveOnCeiling && Center.X > circleCenter.X && offsetRotationRemaining < 0) ||
                                        (endedMoveOnCeiling && Center.X < circleCenter.X && offsetRotationRemaining > 0) ||
                                        (endedMoveOnRightWall && Center.Y > circleCenter.Y && offsetRotationRemaining > 0) ||
                                        (endedMoveOnRightWall && Center.Y < circleCenter.Y && offsetRotationRemaining < 0) ||
                                        (endedMoveOnLeftWall && Center.Y > circleCenter.Y && offsetRotationRemaining < 0) ||
                                        (endedMoveOnLeftWall && Center.Y < circleCenter.Y && offsetRotationRemaining > 0)
                                    )
                                )
                                this.offsetRotationRemaining *= -1;

                            int touchCount = 0;

                            if (endedMoveOnGround)
                                touchCount++;

                            if (endedMoveOnCeiling)
                                touchCount++;

                            if (endedMoveOnLeftWall)
                                touchCount++;

                            if (endedMoveOnRightWall)
                                touchCount++;

                            // When two or more surfaces are latched, the arc is lengthened; for
                            // example, 40 degrees becomes 100.
                            if (touchCount >= 2)
                                offsetRotationRemaining *= 2.5f;
                        }
                        else
                        {
                            // When the player is farther away, the move jumps straight to the
                            // desired radius.
                            this.circleRadius = this.desiredCircleRadius;

                            OffsetRotationDeg = MathHelper.ToDegrees(MIRIZOUtility.Vector2ToRadians(MIRIZOUtility.NormalizedVectorFacingTarget(circleCenter, Center)));

                            // Leaves the angle at a random -10 to 10 degrees, so the target is
                            // near the point circleRadius straight above the player.
                            OffsetRotationDeg = Game1.RandomNumber.Next(-10, 11);
                        }

                        MIRIZOAudioEngine.PlaySound("Robo Squid Move", Center);

                        // Clears the latches so that the coming move records its own contacts,
                        // then enters the move phase with its clock at zero.
                        endedMoveOnGround = false;
                        endedMoveOnCeiling = false;
                        endedMoveOnRightWall = false;
                        endedMoveOnLeftWall = false;

                        movePhase = 0;
                        moveTimer = 0;
                    }
                }

                // In shot phase 0, the squid counts down; when the countdown ends, it turns
                // reflectable in its own colour and plays the warning sound.
                if (shotPhase == 0)
                {
                    this.ReflectType = ReflectType.Unreflectable;

                    shotTimer -= elapsedTimeMilliseconds;

                    if (shotTimer <= 0)
                    {
                        ReflectType = enemyColour;
                        MIRIZOAudioEngine.PlaySound("Robo Squid Shoot", Center);
                        shotTimer = 0;
                        shotPhase++;
                    }
                }
                else if (shotPhase == 1)
                {
                    // In phase 1, the squid counts up through the warning window, then fires one
                    // blast and becomes unreflectable again.
                    shotTimer += elapsedTimeMilliseconds;

                    if (shotTimer >= SHOOT_WARNING_TIME)
                    {
                        fireBullet();
                        this.ReflectType = ReflectType.Unreflectable;

                        shotPhase++;
                        shotTimer = 0;
                    }
                }
                else
                {
                    // Phases from 2 up to SHOOT_COUNT fire follow-ups TIME_BETWEEN_SHOTS apart.
                    // With SHOOT_COUNT at 1, phase 2 resets at once, giving one blast per attack
                    // and a random gap before the next.
                    if (shotPhase <= SHOOT_COUNT)
                    {
                        shotTimer += elapsedTimeMilliseconds;

                        if (shotTimer >= TIME_BETWEEN_SHOTS)
                        {
                            shotTimer = 0;
                            fireBullet();
                            shotPhase++;
                            shotTimer = 0;
                        }
                    }
                    else
                    {
                        shotPhase = 0;
                        shotTimer = Game1.RandomNumber.Next(TIME_BETWEEN_ATTACKS_MIN, TIME_BETWEEN_ATTACKS_MAX);
                    }
                }

                // Eases the head 10% per frame toward the target player, which steers both the eye
                // sprite and the shot direction.
                this.headFacingDirection = Vector2.Lerp(headFacingDirection, MIRIZOUtility.NormalizedVectorFacingTarget(Center, PlayerTarget.Center), 0.1f * MIRIZOTimeEngine.TimeSpeed);
            }
            else
            {
                // PlayerTwo is checked second, so when both players are in range in coop, the
                // squid targets PlayerTwo.
                if ((Game1.Player.Center - Center).Length() < SIGHT_RADIUS)
                {
                    isActive = true;
                    SetPlayerTarget(Game1.Player);
                }

                if (Game1.IsCoop)
                {
                    if ((Game1.PlayerTwo.Center - Center).Length() < SIGHT_RADIUS)
                    {
                        isActive = true;
                        SetPlayerTarget(Game1.PlayerTwo);
                    }
                }


                // While asleep, the head drifts back to facing right.
                this.headFacingDirection = Vector2.Lerp(headFacingDirection, new Vector2(1f , 0f), 0.1f * MIRIZOTimeEngine.TimeSpeed);
            }

            // Clears the ceiling and wall flags each frame; only the collision overrides below set
            // them again, so an old contact does not carry over.
            OnCeiling = false;
            OnRightWall = false;
            OnLeftWall = false;

            base.Update(elapsedTimeMilliseconds);

            // Gives the body a small bob: velocity eases toward 2 (downward), and frame 3 of the
            // tentacles kicks it to -6 (upward).
            this.yOffsetVel = MathHelper.Lerp(yOffsetVel, 2f, 0.125f * MIRIZOTimeEngine.TimeSpeed);
            this.yOffset = MathHelper.Clamp((yOffset + (yOffsetVel * MIRIZOTimeEngine.TimeSpeed)), -20f, 0f);

            tentacleAnimTimer += elapsedTimeMilliseconds;

            // Steps the tentacle animation every 83 ms through frames 0 to 5, so one cycle takes
            // about half a second.
            if (tentacleAnimTimer >= 83f)
            {
                tentacleFrameX++;

                if (tentacleFrameX == 3)
                    this.yOffsetVel = -6f;

                if (tentacleFrameX > 5)
                    tentacleFrameX = 0;

                tentacleAnimTimer = 0;
            }
        }

        protected override void onTileCollision_Ceiling(Vector2 adjVector, int tileNumber)
        {
            OnCeiling = true;
            base.onTileCollision_Ceiling(adjVector, tileNumber);
        }

        protected override void onTileCollision_LeftSide(Vector2 adjVector, int tileNumber)
        {
            // Records this contact as OnRightWall, which the move phase latches into
            // endedMoveOnRightWall.
            OnRightWall = true;
            base.onTileCollision_LeftSide(adjVector, tileNumber);
        }

        protected override void onTileCollision_RightSide(Vector2 adjVector, int tileNumber)
        {
            OnLeftWall = true;
            base.onTileCollision_RightSide(adjVector, tileNumber);
        }

        protected override void onTakeDamage(int damageAmount, Vector2 bulletDirection, int weaponCode)
        {
            MIRIZOAudioEngine.PlaySound("Robo Squid Get Hit", Center);

            // A hit wakes a sleeping squid and targets whichever player is nearest.
            if (!isActive)
            {
                isActive = true;
                GetNewPlayerTarget_Nearest();
            }

            base.onTakeDamage(damageAmount, bulletDirection, weaponCode);
        }

        public override void WasReflected_Perfect(Vector2 reflectDirection, Player player)
        {
            // Drops back to unreflectable after a perfect reflect until the next warning.
            this.ReflectType = ReflectType.Unreflectable;
            base.WasReflected_Perfect(reflectDirection, player);
        }

        protected override void die(bool killedByPlayer = true)
        {
            // Death bullets burst only when a player made the kill; the explosion and sound play
            // either way.
            if (killedByPlayer)
                this.fireDeathBullets(DeathBulletStyle.Burst, enemyColour);

            MIRIZOParticleEngine.GetInstance().Make_Explosion(Center, 2, 5f);

            MIRIZOAudioEngine.PlayCommonSound_ExplosionSmall(Center);

            base.die(killedByPlayer);
        }

        /// <summary>
        /// Draw position: Center plus the bob and the flinch offset.
        /// </summary>
        private Vector2 drawCenter
        {
            get
            {
                return Center + new Vector2(0, yOffset) + FlinchVector;
            }
        }

        /// <summary>
        /// Shifts the head per tentacle frame (+8, +4, -4, -4, 0, +4), so it rides the tentacle
        /// motion; frame 4 adds nothing.
        /// </summary>
        private Vector2 headCenter
        {
            get
            {
                Vector2 returnValue = drawCenter;

                if (tentacleFrameX == 0)
                    returnValue.Y += 8;
                else if (tentacleFrameX == 1)
                    returnValue.Y += 4;
                else if (tentacleFrameX == 2)
                    returnValue.Y += -4;
                else if (tentacleFrameX == 3)
                    returnValue.Y += -4;
                else if (tentacleFrameX == 5)
                    returnValue.Y += 4;

                return returnValue;
            }
        }

        /// <summary>
        /// The eye sits 16 px from the head centre along the head direction.
        /// </summary>
        private Vector2 eyeCenter
        {
            get
            {
                return (headCenter + (MIRIZOUtility.SafeNormalize(headFacingDirection) * 16));
            }
        }

        /// <summary>
        /// Draws the parts at 4x scale in order: tentacles, head, head reflect overlay, eye and eye
        /// overlay, each drawn over the one before. Tentacle frames are 50 px apart, and the colour
        /// offset picks the row or column.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(spriteSheet, drawCenter, new Rectangle(360 + (tentacleFrameX * 50), 482 + (enemyColourOffset*40), 50, 40), Color.White, 0f, new Vector2(25, 6), 4f, SpriteEffects.None, 0f);
            spriteBatch.Draw(spriteSheet, headCenter, new Rectangle(708 + (enemyColourOffset * 34), 442, 34, 42), Color.White, 0f, new Vector2(17, 25), 4f, SpriteEffects.None, 0f);
            spriteBatch.Draw(spriteSheet, headCenter, new Rectangle(708 + (ReflectTextureOffset * 34), 484, 34, 42), ReflectColour, 0f, new Vector2(17, 25), 4f, SpriteEffects.None, 0f);

            spriteBatch.Draw(spriteSheet, eyeCenter, new Rectangle(374 + (enemyColourOffset * 173), 456, 26, 26), Color.White, 0f, new Vector2(13, 13), 4f, SpriteEffects.None, 0f);
            spriteBatch.Draw(spriteSheet, eyeCenter, new Rectangle(1000, 96 + ReflectTextureOffset * 24, 24, 24), ReflectColour, 0f, new Vector2(12, 12), 4f, SpriteEffects.None, 0f);

            base.Draw(spriteBatch);
        }
    }
}
