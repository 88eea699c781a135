/*
 * Controls a flying enemy that stays dormant until a player comes within sight or it is hit, and
 * then alternates between idling and circling around a point fixed at its target player's
 * position. While circling it remembers which surfaces it touched, so that the next circle turns
 * away from them. Independently, a shot cycle makes it reflectable during a warning window, fires
 * a bullet along its smoothly turning head direction, and then waits a random cooldown. Update
 * shares the phase counters, timers and surface flags between these parts, and Draw stacks
 * tentacle, head and eye sprites with a bobbing offset driven by the tentacle animation.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II.EndlessMode {
    #region New improved Security Squid
    public class E_SecuritySquid : EndlessEnemy {
        Texture2D spriteSheet;
        public E_SecuritySquid() : base() {
            Width = 60; Height = 110;
            maxHealth = 15;
            damage = 10;
            knockback = 16;
            pointWorth = PointWorth_EnemyMajor;
        }
        public override int GetDrawOrder() {
            return 550;
        }
        protected override void loadContent() {
            spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Enemies/enemies");
            base.loadContent();
        }

        #region Movement

        ReflectType enemyColour;
        /// <summary>
        /// Initialize calls this and then zeroes headFacingDirection, so the facing passed here
        /// only sticks when SetParameters is called again after Initialize.
        /// </summary>
        public void SetParameters(bool isFacingRight, ReflectType squidColour) {
            enemyColour = squidColour;
            GetNewPlayerTarget_MatchingReflectType(enemyColour);
            if (isFacingRight) headFacingDirection = new Vector2(1, 0);
            else headFacingDirection = new Vector2(-1, 0);
        }

        Vector2 movementCenter = Vector2.Zero;
        Vector2 headFacingDirection = Vector2.Zero;


        int MAX_MOVE_TIME = 500;
        float[] _rotationSpeed = { 1.6f, 1.75f, 1.9f, 2.0f };
        int[] _moveSpeed = { 8, 9, 10, 11 };
        int[] _idleTimeMin = { 500, 400, 300, 200 };
        int[] _idleTimeMax = { 1000, 900, 800, 500 };

        private float ROT_SPEED => MIRIZODifficultyEngine.GetValue(_rotationSpeed);
        private int MOVE_SPEED => MIRIZODifficultyEngine.GetValue(_moveSpeed);
        private int IDLE_TIME_MIN => MIRIZODifficultyEngine.GetValue(_idleTimeMin);
        private int IDLE_TIME_MAX => MIRIZODifficultyEngine.GetValue(_idleTimeMax);
        private int RADIUS_MIN => 500;
        private int RADIUS_MAX => 900;
        Vector2 circleCenter = Vector2.Zero;


        private float offsetRotationDeg;
        private float OffsetRotationDeg {
            get => offsetRotationDeg;
            set { offsetRotationDeg = value; if (offsetRotationDeg < 0) offsetRotationDeg += 360; if (offsetRotationDeg > 360) offsetRotationDeg -= 360; }
        }
        private float rotationDeg;
        private float RotationDeg {
            get => rotationDeg;
            set { rotationDeg = value; if (rotationDeg < 0) rotationDeg += 360; if (rotationDeg > 360) rotationDeg -= 360; }
        }
        /// <summary>
        /// Rotating (0, -radius) puts angle 0 directly above circleCenter, and increasing angles
        /// move the point clockwise on screen, so 90 is to the right.
        /// </summary>
        private Vector2 TargetPosition => circleCenter + Vector2.Transform(new Vector2(0, -circleRadius), Matrix.CreateRotationZ(MathHelper.ToRadians(OffsetRotationDeg)));


        private float circleRadius = 0;
        private float desiredCircleRadius = 0;
        private float offsetRotationRemaining = 0;

        int TIME_BETWEEN_SHOTS = 100;
        int SHOOT_COUNT = 1;

        #endregion

        #region Shooting
        int[] _shootWarning = { 800, 700, 600, 450 };
        int[] _timeBetweenAttacksMin = { 1250, 1200, 1000, 800 };
        int[] _timeBetweenAttacksMax = { 2000, 1800, 1500, 1200 };
        int[] _shotSpeedMin = { 8, 9, 12, 17 };
        int[] _shotSpeedMax = { 12, 13, 16, 22 };
        private int SHOOT_WARNING_TIME => MIRIZODifficultyEngine.GetValue(_shootWarning);
        private int TIME_BETWEEN_ATTACKS_MIN => MIRIZODifficultyEngine.GetValue(_timeBetweenAttacksMin);
        private int TIME_BETWEEN_ATTACKS_MAX => MIRIZODifficultyEngine.GetValue(_timeBetweenAttacksMax);
        int REACTION_TIME_MIN = 300;
        int REACTION_TIME_MAX = 600;
        #endregion

        bool isActive = true;
        public override void Initialize() {
            SetParameters(true, ReflectType.Purple);
            ReflectType = ReflectType.Unreflectable;
            isActive = false;
            shotPhase = 0;
            // The first shot waits 300 to 600 ms, and movePhase 9999 selects the idle branch,
            // because any value other than 0 means idle.
            shotTimer = MathHelper.Lerp(REACTION_TIME_MIN, REACTION_TIME_MAX, Game1.RandomNumber.NextFloat());
            movePhase = 9999;
            // The first idle lasts half to all of the maximum idle time, for example 500 to 1000
            // ms at the lowest difficulty.
            moveTimer = MathHelper.Lerp(IDLE_TIME_MAX / 2, IDLE_TIME_MAX, Game1.RandomNumber.NextFloat());
            headFacingDirection = Vector2.Zero;
            base.Initialize();
        }
        float sightRange = 1;
        /// <summary>
        /// With a 1920-wide view and sightRange 0.5, the squid wakes when a player is within 576
        /// pixels of its centre.
        /// </summary>
        protected float SIGHT_RADIUS => Game1.Camera.ViewArea.Width * 0.6f * sightRange;
        //This method is called by the EEnv when it spawns in an inactive squid. It allows us to alert it later
        public void MarkAsInactive(float sightRange = 1) {
            isActive = false;
            this.sightRange = sightRange;
        }
        /// <summary>
        /// These collision callbacks only raise flags; Update clears them just before base.Update,
        /// so the movement code sees only what was set since the previous clear. Note that the
        /// right-side callback sets OnLeftWall and the left-side callback sets OnRightWall.
        /// </summary>
        protected override void onTileCollision_Ceiling(Vector2 adjVector, int tileNumber) {
            OnCeiling = true;
            base.onTileCollision_Ceiling(adjVector, tileNumber);
        }
        protected override void onTileCollision_RightSide(Vector2 adjVector, int tileNumber) {
            OnLeftWall = true;
            base.onTileCollision_RightSide(adjVector, tileNumber);
        }
        protected override void onTileCollision_LeftSide(Vector2 adjVector, int tileNumber) {
            OnRightWall = true;
            base.onTileCollision_LeftSide(adjVector, tileNumber);
        }
        bool OnCeiling = false;
        bool OnRightWall = false;
        bool OnLeftWall = false;
        bool endedMoveOnGround = false;
        bool endedMoveOnCeiling = false;
        bool endedMoveOnRightWall = false;
        bool endedMoveOnLeftWall = false;
        public override void Update(float elapsedTimeMilliseconds) {
            if (isActive) {
                #region Movement
                #region Circle around
                if (movePhase == 0) {
                    if (offsetRotationRemaining != 0) {
                        // The step is 7.5% of the remaining angle, capped at ROT_SPEED. With 40
                        // remaining it would be -3, which is clamped to -1.6, so OffsetRotationDeg
                        // gains 1.6 and the remaining angle drops to 38.4. The rotation stops once
                        // the step falls to 0.025 or less, which happens at about a third of a
                        // degree remaining.
                        float rotSpeed = MathHelper.Clamp(MathHelper.Lerp(offsetRotationRemaining, 0, 0.075f) - offsetRotationRemaining, -ROT_SPEED, ROT_SPEED);
                        if (Math.Abs(rotSpeed) > 0.025f * MIRIZOTimeEngine.TimeSpeed) {
                            offsetRotationRemaining += rotSpeed * MIRIZOTimeEngine.TimeSpeed;
                            OffsetRotationDeg -= rotSpeed * MIRIZOTimeEngine.TimeSpeed;
                        }
                        else offsetRotationRemaining = 0;
                    }
                    else {//Slow down when close to player and angled attack (If not in teh middle of a line attack)
                        Vector2 vecToPlayer = Center - PlayerTarget.Center;
                        // This applies within 625 pixels of the player and while the velocity is
                        // within 60 degrees of pointing at the player. It ends the move three
                        // times as fast.
                        if (vecToPlayer.Length() < RADIUS_MIN * 1.25f) {
                            if (Vector2.Dot(MIRIZOUtility.NormalizedVectorFacingTarget(Center, PlayerTarget.Center), MIRIZOUtility.SafeNormalize(Velocity)) >= 0.5f) {
                                moveTimer += elapsedTimeMilliseconds * 2;
                                Velocity = Vector2.Lerp(Velocity, Vector2.Zero, 0.1f * MIRIZOTimeEngine.TimeSpeed);
                            }
                        }
                    }

                    //Move in/out based on circleRadius
                    circleRadius = MathHelper.Lerp(circleRadius, desiredCircleRadius, 0.1f * MIRIZOTimeEngine.TimeSpeed);
                    // Snapping stops the 10% easing from creeping toward the desired radius
                    // forever.
                    if (Math.Abs(circleRadius - desiredCircleRadius) < 0.05f * MIRIZOTimeEngine.TimeSpeed) circleRadius = desiredCircleRadius;

                    //Find the next movement vector, and set velocity to be that
                    Vector2 moveVector = Vector2.Lerp(Center, TargetPosition, 0.2f) - Center;
                    // The squid covers 20% of the gap each frame, up to MOVE_SPEED. A point 100
                    // pixels away gives 20, which is cut to 8 at the lowest difficulty.
                    if (moveVector.Length() > MOVE_SPEED * MIRIZOTimeEngine.TimeSpeed) moveVector = MIRIZOUtility.SafeNormalize(moveVector) * (float)MOVE_SPEED;

                    velocity = moveVector;

                    //This stuff is part of falling off of walls
                    //I would normally just put this in the OnTileCollision methods but they only update when the enemy is on/near-ish screen,
                    //whereas moving in circles extends beyond this. So to prevent falling off of an off-screen ceiling etc..
                    if (OnGround) endedMoveOnGround = true;
                    // Each surface flag latches once touched during the move and is cleared by
                    // velocity along the matching axis. Ground is cleared by upward motion,
                    // ceiling by downward motion, the right-wall flag by positive X and the
                    // left-wall flag by negative X.
                    if (Velocity.Y < 0) endedMoveOnGround = false;
                    if (OnCeiling)
                        endedMoveOnCeiling = true;

                    if (Velocity.Y > 0) endedMoveOnCeiling = false;
                    if (OnRightWall)
                        endedMoveOnRightWall = true;
                    if (Velocity.X > 0) endedMoveOnRightWall = false;

                    if (OnLeftWall)
                        endedMoveOnLeftWall = true;
                    if (Velocity.X < 0) endedMoveOnLeftWall = false;

                    //Move to next phase if time ran out or if target is reached
                    moveTimer += elapsedTimeMilliseconds;
                    // A circle lasts at most 500 ms of moveTimer, so it can end with rotation
                    // still remaining; the near-player branch above shortens it further.
                    if (moveTimer > MAX_MOVE_TIME || (TargetPosition - Center).Length() < 0.0125f * MIRIZOTimeEngine.TimeSpeed) {
                        movePhase++;
                        moveTimer = Game1.RandomNumber.Next(IDLE_TIME_MIN, IDLE_TIME_MAX);
                        OffsetRotationDeg = MathHelper.ToDegrees(MIRIZOUtility.Vector2ToRadians(MIRIZOUtility.NormalizedVectorFacingTarget(circleCenter, Center)));
                    }
                }
                #endregion
                #region Idle and get a new followTarget

                else {
                    // The squid drifts to a halt at 7.5% per frame, and the idle countdown runs
                    // three times as fast while the player is within 500 pixels.
                    velocity = Vector2.Lerp(Velocity, Vector2.Zero, 0.075f * MIRIZOTimeEngine.TimeSpeed);
                    moveTimer -= elapsedTimeMilliseconds;
                    Vector2 vectorToPlayer = PlayerTarget.Center - Center;
                    if (vectorToPlayer.Length() < RADIUS_MIN) moveTimer -= elapsedTimeMilliseconds * 2;
                    // The circle is centred on where the player is now and is not updated as the
                    // player moves. Next's upper bound is exclusive, so the radius falls in
                    // 500..899.
                    if (moveTimer <= 0) {
                        circleCenter = PlayerTarget.Center;
                        desiredCircleRadius = Game1.RandomNumber.Next(RADIUS_MIN, RADIUS_MAX);
                        Vector2 vecBetween = PlayerTarget.Center - Center;
                        // When starting inside 900 pixels, the radius starts at the current
                        // distance and the angle at the squid's own bearing, so the target begins
                        // on the squid. The squid then eases out to the new radius while sweeping
                        // 15 to 70 degrees in a random direction.
                        if (vecBetween.Length() < RADIUS_MAX) {
                            circleRadius = (circleCenter - Center).Length();
                            OffsetRotationDeg = MathHelper.ToDegrees(MIRIZOUtility.Vector2ToRadians(MIRIZOUtility.NormalizedVectorFacingTarget(circleCenter, Center)));
                            offsetRotationRemaining = Game1.RandomNumber.Next(15, 71);
                            if (MIRIZOUtility.GetRandomBool()) offsetRotationRemaining *= -1;

                            //If on a wall, always rotate towards the open direction
                            if ((endedMoveOnGround && Center.X > circleCenter.X && offsetRotationRemaining > 0) ||
                                (endedMoveOnGround && Center.X < circleCenter.X && offsetRotationRemaining < 0) ||
                                (endedMoveOnCeiling && Center.X > circleCenter.X && offsetRotationRemaining < 0) ||
                                (endedMoveOnCeiling && Center.X < circleCenter.X && offsetRotationRemaining > 0) ||
                                (endedMoveOnRightWall && Center.Y > circleCenter.Y && offsetRotationRemaining > 0) ||
                                (endedMoveOnRightWall && Center.Y < circleCenter.Y && offsetRotationRemaining < 0) ||
                                (endedMoveOnLeftWall && Center.Y > circleCenter.Y && offsetRotationRemaining < 0) ||
                                (endedMoveOnLeftWall && Center.Y < circleCenter.Y && offsetRotationRemaining > 0)) {
                                // For example, a squid that ended on the ground to the right of
                                // the centre with a positive (clockwise) sweep would head down
                                // into the floor, so the sweep is reversed.
                                offsetRotationRemaining *= -1;
                            }

                            int onWallCount = 0;
                            if (endedMoveOnGround) onWallCount++;
                            if (endedMoveOnCeiling) onWallCount++;
                            if (endedMoveOnLeftWall) onWallCount++;
                            if (endedMoveOnRightWall) onWallCount++;
                            // Touching two or more surfaces, as in a corner, stretches the sweep
                            // to 2.5 times, for example 40 becomes 100 degrees.
                            if (onWallCount >= 2) offsetRotationRemaining *= 2.5f;
                        }
                        else {//If it's outside of teh circle before starting teh 360 loop, then just look in that direction, don't go teh full 360
                            // From farther away, the target is placed on the full circle along the
                            // squid's own bearing, jittered by up to 10 degrees. A squid 1200
                            // pixels out with a 700 radius therefore closes about 500 pixels in a
                            // near-straight line.
                            circleRadius = desiredCircleRadius;
                            OffsetRotationDeg = MathHelper.ToDegrees(MIRIZOUtility.Vector2ToRadians(MIRIZOUtility.NormalizedVectorFacingTarget(circleCenter, Center)));
                            OffsetRotationDeg += Game1.RandomNumber.Next(-10, 11);
                        }

                        MIRIZOAudioEngine.PlaySound("Robo Squid Move", Center);
                        // Surface memory only covers one move, so it is cleared whenever a new
                        // move starts.
                        endedMoveOnGround = false; endedMoveOnCeiling = false; endedMoveOnRightWall = false; endedMoveOnLeftWall = false;
                        movePhase = 0;
                        moveTimer = 0;
                    }
                }
                #endregion
                #endregion

                #region Shooting
                // ReflectType is forced to Unreflectable every frame while waiting, so only the
                // warning window can be reflected.
                if (shotPhase == 0) {
                    ReflectType = ReflectType.Unreflectable;
                    shotTimer -= elapsedTimeMilliseconds;
                    if (shotTimer <= 0) {
                        // Taking on the squid's colour opens the warning window. Phase 1 does not
                        // reset ReflectType, so the value set by WasReflected_Perfect holds until
                        // the shot.
                        ReflectType = enemyColour;
                        MIRIZOAudioEngine.PlaySound("Robo Squid Shoot", Center);
                        shotTimer = 0;
                        shotPhase++;
                    }
                }
                else if (shotPhase == 1) {
                    shotTimer += elapsedTimeMilliseconds;
                    // The single warning shot fires after SHOOT_WARNING_TIME, for example 800 ms
                    // at the lowest difficulty.
                    if (shotTimer >= SHOOT_WARNING_TIME) {
                        fireBullet();
                        ReflectType = ReflectType.Unreflectable;
                        shotPhase++;
                        shotTimer = 0;
                    }
                }
                else if (shotPhase <= SHOOT_COUNT) {
                    // Phases 2 through SHOOT_COUNT fire follow-up bullets TIME_BETWEEN_SHOTS
                    // apart, so a volley totals SHOOT_COUNT bullets. With SHOOT_COUNT at 1, this
                    // branch never runs.
                    shotTimer += elapsedTimeMilliseconds;
                    if (shotTimer >= TIME_BETWEEN_SHOTS) {
                        shotTimer = 0;
                        fireBullet();
                        shotPhase++;
                        shotTimer = 0;
                    }
                }
                else {
                    // The cooldown is drawn with an exclusive upper bound, for example 1250..1999
                    // ms at the lowest difficulty.
                    shotPhase = 0;
                    shotTimer = Game1.RandomNumber.Next(TIME_BETWEEN_ATTACKS_MIN, TIME_BETWEEN_ATTACKS_MAX);
                }

                // The head turns 10% of the way toward the target player each frame, starting from
                // the zero vector set by Initialize.
                headFacingDirection = Vector2.Lerp(headFacingDirection, MIRIZOUtility.NormalizedVectorFacingTarget(Center, PlayerTarget.Center), 0.1f * MIRIZOTimeEngine.TimeSpeed);
                #endregion
            }
            else {
                //Check if a player is close enough to alert it. Both players in coop
                if ((Game1.Player.Center - Center).Length() < SIGHT_RADIUS) {
                    isActive = true;
                    SetPlayerTarget(Game1.Player);
                }
                // Player two is checked second, so when both players are in sight the squid
                // targets player two.
                if (Game1.IsCoop) if ((Game1.PlayerTwo.Center - Center).Length() < SIGHT_RADIUS) {
                        isActive = true;
                        SetPlayerTarget(Game1.PlayerTwo);
                    }
            }

            //Reset wall collision checks
            OnCeiling = false;
            // The flags are cleared before base.Update so that collisions during this frame's
            // physics are the only ones seen next frame.
            OnRightWall = false;
            OnLeftWall = false;
            base.Update(elapsedTimeMilliseconds);

            //Reduce rising velocity and reset it to boost upwards when shooting
            yOffsetVel = MathHelper.Lerp(yOffsetVel, 2, 0.125f * MIRIZOTimeEngine.TimeSpeed);
            // yOffsetVel eases toward 2 (downward), while yOffset is clamped to -20..0. The kick
            // of -6 on tentacle frame 3 therefore lifts the body up to 20 pixels, and it then
            // settles back to 0.
            yOffset = MathHelper.Clamp(yOffset + yOffsetVel * MIRIZOTimeEngine.TimeSpeed, -20, 0);

            tentacleAnimTimer += elapsedTimeMilliseconds;
            // The tentacle animation cycles through six frames about 83 ms apart, so each bob
            // repeats roughly every half second.
            if (tentacleAnimTimer >= 83) {
                tentacleFrameX++;
                if (tentacleFrameX == 3) yOffsetVel = -6;
                if (tentacleFrameX > 5) tentacleFrameX = 0;
                tentacleAnimTimer = 0;
            }
        }
        int movePhase = 0;
        float moveTimer = 0;
        int shotPhase = 0;
        int SHOT_SPEED_MIN { get => MIRIZODifficultyEngine.GetValue(_shotSpeedMin); }
        int SHOT_SPEED_MAX { get => MIRIZODifficultyEngine.GetValue(_shotSpeedMax); }
        /// <summary>
        /// The bullet starts 32 pixels out from the eye and aims at a point 512 pixels along the
        /// head direction. Its speed is drawn from SHOT_SPEED_MIN up to, but not including,
        /// SHOT_SPEED_MAX.
        /// </summary>
        private void fireBullet() {
            Enemy.FireBullet(eyeCenter + MIRIZOUtility.SafeNormalize(headFacingDirection) * 32,
              eyeCenter + MIRIZOUtility.SafeNormalize(headFacingDirection) * 512,
              true, Game1.RandomNumber.Next(SHOT_SPEED_MIN, SHOT_SPEED_MAX), BulletStyle.Blast96, enemyColour,
              0, "AUTO", true);
        }
        float shotTimer = 0;

        #region Hinderances (Life)
        public override void WasReflected_Perfect(Vector2 reflectDirection, Player player) {
            // After a perfect reflection the squid cannot be reflected again until the next
            // warning window sets its colour.
            ReflectType = ReflectType.Unreflectable;
            base.WasReflected_Perfect(reflectDirection, player);
        }

        #endregion

        #region Drawing
        int enemyColourOffset => (enemyColour == ReflectType.Yellow) ? 1 : 0;
        protected override void onTakeDamage(int damageAmount, Vector2 bulletDirection, int weaponCode) {
            MIRIZOAudioEngine.PlaySound("Robo Squid Get Hit", Center);
            // A hit wakes a dormant squid and targets the nearest player instead of the one
            // matched by colour.
            if (!isActive) { isActive = true; GetNewPlayerTarget_Nearest(); }
            base.onTakeDamage(damageAmount, bulletDirection, weaponCode);
        }
        protected override void die(bool killedByPlayer = true) {
            // Death bullets are only released when a player made the kill; the explosion and sound
            // always play.
            if (killedByPlayer) fireDeathBullets(DeathBulletStyle.Burst, enemyColour);
            MIRIZOParticleEngine.GetInstance().Make_Explosion(Center, 2, 5);
            MIRIZOAudioEngine.PlayCommonSound_ExplosionSmall(Center);
            base.die(killedByPlayer);
        }

        Vector2 drawCenter => Center + new Vector2(0, yOffset) + FlinchVector;
        Vector2 headCenter {
            get {
                Vector2 diff = drawCenter;
                // The head bobs with the tentacle frames: +8, +4, -4, -4, 0 and +4 pixels for
                // frames 0 to 5.
                if (tentacleFrameX == 0) diff.Y += 8;
                else if (tentacleFrameX == 1) diff.Y += 4;
                else if (tentacleFrameX == 2) diff.Y += -4;
                else if (tentacleFrameX == 3) diff.Y += -4;
                else if (tentacleFrameX == 5) diff.Y += 4;
                return diff;
            }
        }
        /// <summary>
        /// With headFacingDirection still zero after Initialize, the eye sits on the head centre.
        /// </summary>
        Vector2 eyeCenter => headCenter + MIRIZOUtility.SafeNormalize(headFacingDirection) * 16;
        int tentacleFrameX = 0;
        float tentacleAnimTimer = 0;
        float yOffset = 0;
        float yOffsetVel = 0;
        public override void Draw(SpriteBatch spriteBatch) {
            //Tentacles
            int tentacleFrame = tentacleFrameX;
            // Every layer is drawn at scale 4 and depth 0 in the order tentacles, head, head
            // reflect overlay, eye and eye overlay. The Yellow colour selects the neighbouring
            // sheet region for each sprite.
            spriteBatch.Draw(spriteSheet, drawCenter,
                new Rectangle(360 + tentacleFrame * 50, 482 + enemyColourOffset * 40, 50, 40), Color.White,
                0, new Vector2(25, 6), 4, SpriteEffects.None,
                0);
            //Head
            spriteBatch.Draw(spriteSheet, headCenter,
                new Rectangle(708 + enemyColourOffset * 34, 442, 34, 42), Color.White,
                0, new Vector2(17, 25), 4, SpriteEffects.None,
                0);
            //reflect/unreflect
            spriteBatch.Draw(spriteSheet, headCenter,
                new Rectangle(708 + ReflectTextureOffset * 34, 484, 34, 42), ReflectColour,
                0, new Vector2(17, 25), 4, SpriteEffects.None,
                0);

            //Eye
            spriteBatch.Draw(spriteSheet, eyeCenter,
                new Rectangle(374 + enemyColourOffset * 173, 456, 26, 26), Color.White,
                0, new Vector2(13, 13), 4, SpriteEffects.None,
                0);
            // The eye overlay takes its frame from ReflectTextureOffset and its tint from
            // ReflectColour, so it changes with ReflectType, just like the head overlay.
            spriteBatch.Draw(spriteSheet, eyeCenter,
                new Rectangle(1000, 96 + ReflectTextureOffset * 24, 24, 24), ReflectColour,
                0, new Vector2(12, 12), 4, SpriteEffects.None,
                0);
            base.Draw(spriteBatch);
        }
        #endregion
    }
    #endregion
}
