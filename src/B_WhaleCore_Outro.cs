/*
 * Runs a boss's destruction sequence. Over the first 800 ms the craft speeds up sideways in the
 * direction it faces, while the shake and the explosion interval ramp up. After that it also
 * falls, and once it is well past the room bounds it goes silent and is marked not alive. Each
 * Update also advances the cockpit, head and jet frames and a drifting wobble offset. Draw builds
 * the craft from one sprite sheet, with each part placed relative to drawOrigin, so loadContent
 * must run before Draw and Initialize before Update. SetAnimations lets a caller hand over facing,
 * offsets and angles so the outro continues from that pose.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    public class B_WhaleCore_Outro : Boss
    {
        private Texture2D spriteSheet;
        private MIRIZOAudioEngine.LoopingCue loopingCue_thrusters;

        private float outroTimer;
        private int outroPhase;

        float cockpit_animTimer;
        int cockpit_animFrameX;
        int cockpit_animFrameY;

        #region animations

        int rival_headFrameY;
        float rival_armAnimTimer;
        enum RivalCockpitAnimation { Idle, Damaged, Laughing, Fiddling, Shooting }
        RivalCockpitAnimation cockpitAnimation;

        float nukeFlap_Lerp;

        float jet_animTimer;
        int jet_animFrameX;

        #endregion

        public B_WhaleCore_Outro()
        {
            Width = 128;
            Height = 128;

            // The outro is scenery only: nothing collides with it, tiles don't stop it and it
            // can't be damaged.
            this.ignoreAllCollisions = true;
            this.collidesWithTiles = false;
            this.invincible = true;
        }

        public override int GetDrawOrder()
        {
            return -6000;
        }

        protected override void loadContent()
        {
            // Every part drawn in Draw comes from this single sheet, cut out by fixed source
            // rectangles.
            spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/7_whaleCore");

            base.loadContent();
        }

        public override void Initialize()
        {
            // Update calls this cue every frame, so Initialize must run first.
            this.loopingCue_thrusters = MIRIZOAudioEngine.CreateLoopingCue("Semi Core Jet loop", 1, 0.0f);

            this.outroTimer = 0;
            this.outroPhase = 0;

            base.Initialize();
        }

        /// <summary>
        /// Always zero here, but every part offset and every Draw call still rotates by it, so a
        /// nonzero value would turn the whole craft about drawOrigin.
        /// </summary>
        float rotationRad = MathHelper.ToRadians(0f);
        bool isFacingRight = true;
        Vector2 offsetVector = Vector2.Zero;
        Vector2 targetOffsetVector = Vector2.Zero;
        Vector2 rival_armDirectionVector = Vector2.Zero;
        float jet_rotationRad = MathHelper.ToRadians(180f);
        float laserCannon_RotationDeg = 135f;

        /// <summary>
        /// Writes the cannon angle straight to the field, so the 0–360 wrap in the
        /// LaserCannon_RotationDeg setter does not apply to values passed here.
        /// </summary>
        public void SetAnimations(bool isFacingRight, Vector2 offsetVector, Vector2 targetOffsetVector, float laserCannon_RotationDeg, float jet_rotationRad)
        {
            this.isFacingRight = isFacingRight;
            this.laserCannon_RotationDeg = laserCannon_RotationDeg;
            this.jet_rotationRad = jet_rotationRad;

            this.offsetVector = offsetVector;
            this.targetOffsetVector = targetOffsetVector;
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            // Fed with the craft's centre and five times its current speed, so the thruster loop
            // follows the craft as it accelerates away.
            this.loopingCue_thrusters.Update(this.Center, this.Velocity.Length() * 5.0f, 0.8f, 15.0f);

            MIRIZOStyleEngine.Persist();

            #region INTRODUCTION

            // Forced every frame, so the cockpit always plays the damaged row during the outro,
            // whatever state it had before.
            cockpitAnimation = RivalCockpitAnimation.Damaged;

            if (outroPhase == 0)
            {
                // Phase 0 ramps the effects up linearly over 800 ms. For example, at outroTimer
                // 400 with a 16 ms frame, smokeInterval is 16 × 0.5 = 8 and ShakeIntensity is 20.
                var TRANSITION_TIME = 800f;
                outroTimer += elapsedTimeMilliseconds;

                //spawning smoke when destruction begins

                var smokeInterval = elapsedTimeMilliseconds * (outroTimer / TRANSITION_TIME);

                // Explosions are scattered over a box 1600 wide, from 200 above to 250 below the
                // centre.
                this.makeParticles_RandomExplosions(smokeInterval, (int)(this.Center.X - 800), (int)(this.Center.X + 800), (int)(this.Center.Y - 200), (int)(this.Center.Y + 250), "Explosion Small");

                this.ShakeIntensity = 40 * (outroTimer / TRANSITION_TIME);

                // Per frame and scaled by TimeSpeed, so slow motion slows the acceleration too. At
                // TimeSpeed 1 with 16 ms frames, phase 0 lasts about 50 frames and reaches about
                // 3.75 from rest.
                var addSpeed = 0.075f;
                if(this.isFacingRight == false)
                {
                    addSpeed = addSpeed * -1f;
                }

                this.velocity.X= MathHelper.Clamp( (this.Velocity.X + addSpeed * MIRIZOTimeEngine.TimeSpeed), -20, 20);

                //Going to next phase
                if (outroTimer >= TRANSITION_TIME)
                {
                    // outroTimer is reset to zero so phase 1 can reuse it as the off-screen
                    // countdown.
                    outroPhase++;
                    outroTimer = 0;
                }
            }
            else
            {
                // Phase 1 keeps every effect at full strength: the interval is the whole frame
                // time and the shake stays at 40.
                var smokeInterval = elapsedTimeMilliseconds;

                this.makeParticles_RandomExplosions(smokeInterval, (int)(this.Center.X - 800), (int)(this.Center.X + 800), (int)(this.Center.Y - 200), (int)(this.Center.Y + 250), "Explosion Small");

                this.ShakeIntensity = 40;

                var addSpeed = 0.15f;
                if (this.isFacingRight == false)
                {
                    addSpeed = addSpeed * -1f;
                }

                // Twice the phase-0 push, still capped at ±20.
                this.velocity.X = MathHelper.Clamp((this.Velocity.X + addSpeed * MIRIZOTimeEngine.TimeSpeed), -20, 20);
                // Gravity-like fall, floored at 0 so the craft never rises. At 0.1 per frame it
                // reaches the cap of 10 after 100 frames at TimeSpeed 1.
                this.velocity.Y = MathHelper.Clamp((this.Velocity.Y + 0.1f * MIRIZOTimeEngine.TimeSpeed), 0, 10);

                // && binds tighter than ||, so this fires in three cases: moving left and past
                // MinX by 1250, moving right and past MaxX by 1250, or more than 750 below MaxY.
                if (this.Velocity.X < 0 && this.Center.X < this.BossRoom_MinX - 1250 || this.Velocity.X > 0 && this.Center.X > this.BossRoom_MaxX + 1250 || this.Center.Y > this.BossRoom_MaxY + 750)
                {
                    // Counts only while the craft is out of bounds. The timer started at zero when
                    // phase 1 began.
                    this.outroTimer += elapsedTimeMilliseconds;
                    if(this.outroTimer >= 250)
                    {
                        // The thrusters are muted before the craft is marked not alive, so the
                        // loop does not keep sounding after it is gone.
                        loopingCue_thrusters.Volume = 0;
                        this.alive = false;
                    }

                }
            }

            #endregion

            // Called after this frame's velocity and shake intensity have been set.
            base.Update(elapsedTimeMilliseconds);

            #region animations

            //animating the cockpit
            this.cockpit_animTimer += elapsedTimeMilliseconds;

            if (cockpitAnimation == RivalCockpitAnimation.Damaged)
            {
                // On top of the normal increment, so the damaged row runs at 1.5× speed. With 16
                // ms frames the timer gains 24 per frame and steps about every 6 frames instead of
                // 8.
                this.cockpit_animTimer = this.cockpit_animTimer + elapsedTimeMilliseconds * 0.5f;
            }

            //if the arm animation timer is above 0, decrease it
            if (this.rival_armAnimTimer > 0)
            {
                this.rival_armAnimTimer -= elapsedTimeMilliseconds;
            }

            // Every 125 timer units the frame steps within the current animation's row, wrapping
            // to 0 after the row's last column. Damaged cycles columns 0, 1, 2 on row 1.
            if (this.cockpit_animTimer >= 125)
            {
                switch (cockpitAnimation)
                {
                    case RivalCockpitAnimation.Idle:
                        this.cockpit_animFrameY = 0;
                        this.cockpit_animFrameX++;
                        if (this.cockpit_animFrameX > 3)
                        {
                            this.cockpit_animFrameX = 0;
                        }
                        break;

                    case RivalCockpitAnimation.Damaged:
                        this.cockpit_animFrameY = 1;
                        this.cockpit_animFrameX++;
                        if (this.cockpit_animFrameX > 2)
                        {
                            this.cockpit_animFrameX = 0;
                        }
                        break;

                    case RivalCockpitAnimation.Laughing:
                        this.cockpit_animFrameY = 2;
                        this.cockpit_animFrameX++;
                        if (this.cockpit_animFrameX > 2)
                        {
                            this.cockpit_animFrameX = 0;
                        }
                        break;

                    case RivalCockpitAnimation.Fiddling:
                        this.cockpit_animFrameY = 0;
                        // Next(0, 6) gives 0–5. Results 3–5 all collapse to column 3 with a random
                        // row 1 or 2, so column 3 comes up half the time.
                        this.cockpit_animFrameX = Game1.RandomNumber.Next(0, 6);
                        if(this.cockpit_animFrameX >= 3)
                        {
                            this.cockpit_animFrameX = 3;
                            this.cockpit_animFrameY = Game1.RandomNumber.Next(1, 3);
                        }
                        break;

                    case RivalCockpitAnimation.Shooting:
                        this.cockpit_animFrameY = 3;
                        this.cockpit_animFrameX++;
                        if (this.cockpit_animFrameX > 1)
                        {
                            this.cockpit_animFrameX = 0;
                        }
                        break;
                }

                // Reset to 0 rather than reduced by 125, so any excess time from the frame is
                // dropped.
                this.cockpit_animTimer = 0;
            }

            // Runs every frame, not only on a step, so frames left over from another animation are
            // pulled into the current row's range at once.
            switch (this.cockpitAnimation)
            {
                case RivalCockpitAnimation.Idle:
                    this.cockpit_animFrameX = (int)MathHelper.Clamp(this.cockpit_animFrameX, 0, 3);
                    this.cockpit_animFrameY = 0;
                    break;

                case RivalCockpitAnimation.Damaged:
                    this.cockpit_animFrameX = (int)MathHelper.Clamp(this.cockpit_animFrameX, 0, 2);
                    this.cockpit_animFrameY = 1;
                    break;

                case RivalCockpitAnimation.Laughing:
                    this.cockpit_animFrameX = (int)MathHelper.Clamp(this.cockpit_animFrameX, 0, 2);
                    this.cockpit_animFrameY = 2;
                    break;

                case RivalCockpitAnimation.Fiddling:
                    this.cockpit_animFrameX = (int)MathHelper.Clamp(this.cockpit_animFrameX, 0, 3);
                    this.cockpit_animFrameY = (int)MathHelper.Clamp(this.cockpit_animFrameY, 0, 2);
                    break;

                case RivalCockpitAnimation.Shooting:
                    this.cockpit_animFrameX = (int)MathHelper.Clamp(this.cockpit_animFrameX, 0, 1);
                    this.cockpit_animFrameY = 3;
                    break;
            }

            // Vector2.Lerp(a, b, t) returns a + (b − a)t. With the fresh aim as a and the previous
            // vector as b, each frame keeps 85% of the new aim toward the player and 15% of the
            // old vector at TimeSpeed 1.
            this.rival_armDirectionVector = Vector2.Lerp(MIRIZOUtility.NormalizedVectorFacingTarget(this.rival_ArmPivot, Game1.Player.Center), this.rival_armDirectionVector, 0.15f * MIRIZOTimeEngine.TimeSpeed);

            var upVector = MIRIZOUtility.SafeNormalize(this.rival_armDirectionVector);

            //General Up - DIRECTLY UP
            var dotProduct = Vector2.Dot(new Vector2(0, -1), upVector);
            // Within about 25° of vertical (cos > 0.9) the head uses a dedicated up (1) or down
            // (6) frame.
            if (dotProduct > 0.9f)
            {
                this.rival_headFrameY = 1;
            }
            //General Up - DIRECTLY DOWN
            else if (dotProduct < -0.9f)
            {
                this.rival_headFrameY = 6;
            }
            //Left
            else if (this.rival_armDirectionVector.X < 0)
            {
                // Below 0.4 in magnitude means roughly horizontal. For example, aiming at (-1, 0)
                // gives a dot product of 0 and head frame 3; aiming up-left uses 0 and down-left
                // uses 5.
                if (Math.Abs(dotProduct) < 0.4f)
                {
                    this.rival_headFrameY = 3;
                }
                else if (dotProduct > 0)
                {
                    this.rival_headFrameY = 0;
                }
                else
                {
                    this.rival_headFrameY = 5;
                }
            }
            //Right
            else
            {
                if (Math.Abs(dotProduct) < 0.4f)
                {
                    // Mirrors the left case: horizontal 4, up-right 2, down-right 7.
                    this.rival_headFrameY = 4;
                }
                else if (dotProduct > 0)
                {
                    this.rival_headFrameY = 2;
                }
                else
                {
                    this.rival_headFrameY = 7;
                }
            }

            //animating the jets
            this.jet_animTimer += elapsedTimeMilliseconds;
            // The flame cycles through frames 0–2, one step every 20 ms.
            if (this.jet_animTimer >= 20)
            {
                this.jet_animFrameX++;
                if (this.jet_animFrameX > 2)
                {
                    this.jet_animFrameX = 0;
                }

                this.jet_animTimer = 0;
            }

            #endregion

            // When the wobble gets within 12 px of its target, a new random target scaled by 40 is
            // chosen, so the craft drifts around its centre indefinitely.
            if ((this.offsetVector - this.targetOffsetVector).Length() < 12f)
            {
                this.targetOffsetVector = MIRIZOUtility.GetRandomVector2() * 40;
            }

            // Moves 4% of the remaining distance per frame at TimeSpeed 1, so the wobble slows as
            // it nears the target and then picks a new one.
            this.offsetVector = Vector2.Lerp(this.offsetVector, this.targetOffsetVector, 0.04f * MIRIZOTimeEngine.TimeSpeed);
        }

        #region draw tags

        private SpriteEffects spriteEffects
        {
            get
            {
                if (this.isFacingRight)
                {
                    return SpriteEffects.None;
                }
                else
                {
                    return SpriteEffects.FlipHorizontally;
                }
            }
        }


        private Vector2 drawOrigin
        {
            get
            {
                // Every part position derives from this point, so shake, flinch and wobble move
                // the whole craft together.
                return this.Center + this.ShakeVector + this.FlinchVector + this.offsetVector;
            }
        }

        private Vector2 transformVector
        {
            get
            {
                // Mirrors the X of every part offset when facing left, so parts stay in place on
                // the flipped hull sprite.
                if (this.spriteEffects == SpriteEffects.FlipHorizontally)
                {
                    return new Vector2(-1, 1);
                }

                return new Vector2(1, 1);
            }
        }

        private Vector2 cockpit_Position
        {
            get
            {
                // Part offsets are sprite-sheet pixels times the draw scale of 4. For example,
                // (160, -10) becomes (640, -40) facing right and (-640, -40) facing left, then is
                // rotated by rotationRad.
                return this.drawOrigin + Vector2.Transform(new Vector2(160, -10) * 4f * this.transformVector, Matrix.CreateRotationZ(this.rotationRad));
            }
        }

        private Vector2 rival_HeadPosition
        {
            get
            {
                return this.cockpit_Position;
            }
        }

        private Vector2 rival_ArmPivot
        {
            get
            {
                // Also the start point for the aim direction computed in Update.
                return this.drawOrigin + Vector2.Transform(new Vector2(158f, -1f) * 4f * this.transformVector, Matrix.CreateRotationZ(this.rotationRad));
            }
        }

        private SpriteEffects rival_ArmSpriteEffects
        {
            get
            {
                // The arm sprite flips on its own aim direction, not on the craft's facing.
                if (this.rival_armDirectionVector.X < 0)
                {
                    return SpriteEffects.FlipHorizontally;
                }

                return SpriteEffects.None;
            }
        }

        private Vector2 rival_MuzzlePosition
        {
            get
            {
                return this.rival_ArmPivot + MIRIZOUtility.SafeNormalize(this.rival_armDirectionVector) * 128;
            }
        }

        private int rival_ArmFrameY
        {
            get
            {
                int result = 0;

                // Near-vertical aims (|X| < 0.4) use row 2 for up or 4 for down; all other aims
                // use row 0. Each row is followed by its firing variant, chosen while
                // rival_armAnimTimer is positive.
                if (Math.Abs(rival_armDirectionVector.X) < 0.4f)
                {
                    if (rival_armDirectionVector.Y < 0)
                    {
                        result = 2;
                    }
                    else
                    {
                        result = 4;
                    }
                }

                //adding the animation frame
                if (rival_armAnimTimer > 0)
                {
                    result++;
                }

                return result;
            }
        }

        private Vector2 missileCannonT_Position
        {
            get
            {
                return this.drawOrigin + Vector2.Transform(new Vector2(-214, -27) * 4f * this.transformVector, Matrix.CreateRotationZ(this.rotationRad));
            }
        }

        private Vector2 missileCannonM_Position
        {
            get
            {
                return this.drawOrigin + Vector2.Transform(new Vector2(-214, -5) * 4f * this.transformVector, Matrix.CreateRotationZ(this.rotationRad));
            }
        }

        private Vector2 missileCannonB_Position
        {
            get
            {
                return this.drawOrigin + Vector2.Transform(new Vector2(-214, 17) * 4f * this.transformVector, Matrix.CreateRotationZ(this.rotationRad));
            }
        }

        private Vector2 nukeFlap_Position
        {
            get
            {
                // nukeFlap_Lerp at 0 puts the flap at the closed offset and at 1 at the open one.
                // The two differ only by 8 sprite pixels in Y.
                return Vector2.Lerp(this.nukeFlap_Position_CLOSED, this.nukeFlap_Position_OPEN, this.nukeFlap_Lerp);
            }
        }

        private Vector2 nukeFlap_Position_CLOSED
        {
            get
            {
                return this.drawOrigin + Vector2.Transform(new Vector2(-18, -42) * 4f * this.transformVector, Matrix.CreateRotationZ(this.rotationRad));
            }
        }

        private Vector2 nukeFlap_Position_OPEN
        {
            get
            {
                return this.drawOrigin + Vector2.Transform(new Vector2(-18, -34) * 4f * this.transformVector, Matrix.CreateRotationZ(this.rotationRad));
            }
        }

        private Vector2 nukeSilo_Position
        {
            get
            {
                return this.drawOrigin + Vector2.Transform(new Vector2(-18, -37) * 4f * this.transformVector, Matrix.CreateRotationZ(this.rotationRad));
            }
        }

        private Vector2 jetB_Position
        {
            get
            {
                return this.drawOrigin + Vector2.Transform(new Vector2(-141, 45) * 4f * this.transformVector, Matrix.CreateRotationZ(this.rotationRad));
            }
        }

        private Vector2 jetBM_Position
        {
            get
            {
                return this.drawOrigin + Vector2.Transform(new Vector2(-89, 45) * 4f * this.transformVector, Matrix.CreateRotationZ(this.rotationRad));
            }
        }

        private Vector2 jetFM_Position
        {
            get
            {
                return this.drawOrigin + Vector2.Transform(new Vector2(-13, 45) * 4f * this.transformVector, Matrix.CreateRotationZ(this.rotationRad));
            }
        }

        private Vector2 jetF_Position
        {
            get
            {
                return this.drawOrigin + Vector2.Transform(new Vector2(39, 45) * 4f * this.transformVector, Matrix.CreateRotationZ(this.rotationRad));
            }
        }

        private Vector2 laser_Position
        {
            get
            {
                return this.drawOrigin + Vector2.Transform(new Vector2(95, 15 ) * 4f * this.transformVector, Matrix.CreateRotationZ(this.rotationRad));
            }
        }

        float LaserCannon_RotationDeg
        {
            get
            {
                return this.laserCannon_RotationDeg;
            }
            // The wrap is applied once per assignment, so -30 becomes 330 and 370 becomes 10, but
            // -400 only becomes -40.
            set
            {
                this.laserCannon_RotationDeg = value;

                if (this.laserCannon_RotationDeg < 0)
                {
                    this.laserCannon_RotationDeg += 360;
                }

                if (this.laserCannon_RotationDeg > 360)
                {
                    this.laserCannon_RotationDeg = this.laserCannon_RotationDeg - 360;
                }
            }
        }

        float LaserCannon_RotationRad
        {
            get
            {
                return MathHelper.ToRadians(this.LaserCannon_RotationDeg);
            }
        }

        private Vector2 Laser_DirectionVector
        {
            get
            {
                // Rotating (0, -1) by the cannon angle gives 0° as up and 90° as right. The
                // default 135° gives about (0.71, 0.71), down and to the right.
                return Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(this.LaserCannon_RotationRad));
            }
        }

        private Vector2 Laser_Origin
        {
            get
            {
                // 112 px along the barrel direction from the cannon pivot.
                return this.laser_Position + Laser_DirectionVector * 112;
            }
        }

        private Vector2 finB_Position
        {
            get
            {
                return this.drawOrigin + Vector2.Transform(new Vector2(-139, -52) * 4f * this.transformVector, Matrix.CreateRotationZ(this.rotationRad));
            }
        }

        private Vector2 finM_Position
        {
            get
            {
                return this.drawOrigin + Vector2.Transform(new Vector2(-22, -61) * 4f * this.transformVector, Matrix.CreateRotationZ(this.rotationRad));
            }
        }

        private Color DrawColour => Color.White;

        #endregion

        public override void Draw(SpriteBatch spriteBatch)
        {
            #region wing fins

            // Draw order sets the layering: fins first behind the hull, then the nuke parts, the
            // jets, the cockpit and finally the laser cannon on top.
            spriteBatch.Draw(spriteSheet, this.finB_Position, new Rectangle(138, 383, 81, 54), this.DrawColour, rotationRad, new Vector2(40, 40), 4, this.spriteEffects, 0.0f);
                        
            spriteBatch.Draw(spriteSheet, this.finM_Position, new Rectangle(219, 383, 62, 54), this.DrawColour, rotationRad, new Vector2(31, 31), 4, this.spriteEffects, 0.0f);
            
            #endregion
            
            // The hull is the 408×116 region at the top left of the sheet, drawn at 4× and flipped
            // with the facing.
            spriteBatch.Draw(spriteSheet, this.drawOrigin, new Rectangle(0, 0, 408, 116), this.DrawColour, rotationRad, new Vector2(204, 52), 4, this.spriteEffects, 0.0f);

            #region nuke

            // The flap is drawn before the silo, so the silo covers it where they overlap.
            spriteBatch.Draw(spriteSheet, this.nukeFlap_Position, new Rectangle(545, 372, 96, 14), this.DrawColour, rotationRad, new Vector2(48, 7), 4, this.spriteEffects, 0.0f);
            
            spriteBatch.Draw(spriteSheet, this.nukeSilo_Position, new Rectangle(545, 312, 104, 20), this.DrawColour, rotationRad, new Vector2(52, 10), 4, this.spriteEffects, 0.0f);

            #endregion

            #region jets

            // Flames take frame columns 46 px apart in the source. Their origin (23, 0) is the top
            // centre, so after the extra 180° turn they extend away from the nozzle. They are
            // never mirrored, so only jet_rotationRad sets their direction.
            spriteBatch.Draw(spriteSheet, this.jetB_Position, new Rectangle(this.jet_animFrameX * 46, 374, 46, 64), this.DrawColour, MathHelper.ToRadians(180) + this.jet_rotationRad + rotationRad, new Vector2(23, 0), 4, SpriteEffects.None, 0.0f);
            
            spriteBatch.Draw(spriteSheet, this.jetBM_Position, new Rectangle(this.jet_animFrameX * 46, 374, 46, 64), this.DrawColour, MathHelper.ToRadians(180) + this.jet_rotationRad + rotationRad, new Vector2(23, 0), 4, SpriteEffects.None, 0.0f);
           
            spriteBatch.Draw(spriteSheet, this.jetFM_Position, new Rectangle(this.jet_animFrameX * 46, 374, 46, 64), this.DrawColour, MathHelper.ToRadians(180) + this.jet_rotationRad + rotationRad, new Vector2(23, 0), 4, SpriteEffects.None, 0.0f);
            
            spriteBatch.Draw(spriteSheet, this.jetF_Position, new Rectangle(this.jet_animFrameX * 46, 374, 46, 64), this.DrawColour, MathHelper.ToRadians(180) + this.jet_rotationRad + rotationRad, new Vector2(23, 0), 4, SpriteEffects.None, 0.0f);

            // The jet housings are drawn over the flames at the same points, centred on their
            // 58×58 frame.
            spriteBatch.Draw(spriteSheet, this.jetB_Position, new Rectangle(409, 58, 58, 58), this.DrawColour, this.jet_rotationRad + rotationRad, new Vector2(29, 29), 4, SpriteEffects.None, 0.0f);
            spriteBatch.Draw(spriteSheet, this.jetBM_Position, new Rectangle(409, 58, 58, 58), this.DrawColour, this.jet_rotationRad + rotationRad, new Vector2(29, 29), 4, SpriteEffects.None, 0.0f);
            spriteBatch.Draw(spriteSheet, this.jetFM_Position, new Rectangle(409, 58, 58, 58), this.DrawColour, this.jet_rotationRad + rotationRad, new Vector2(29, 29), 4, SpriteEffects.None, 0.0f);
            spriteBatch.Draw(spriteSheet, this.jetF_Position, new Rectangle(409, 58, 58, 58), this.DrawColour, this.jet_rotationRad + rotationRad, new Vector2(29, 29), 4, SpriteEffects.None, 0.0f);

            #endregion

            #region cockpit
            
            // The cockpit and pilot are drawn only when Game1.IsRivalInUse is false.
            if (!Game1.IsRivalInUse)
            {
                // Cockpit frames sit in 64 px cells starting at Y 116, directly under the hull
                // region.
                spriteBatch.Draw(spriteSheet, this.cockpit_Position, new Rectangle(this.cockpit_animFrameX * 64, 116 + this.cockpit_animFrameY * 64, 64, 64), this.DrawColour, rotationRad, new Vector2(32, 32), 4, this.spriteEffects, 0.0f);

                // The head and arm layers appear only in the Shooting animation, with the arm
                // rotated to its smoothed aim.
                if (this.cockpitAnimation == RivalCockpitAnimation.Shooting)
                {
                    spriteBatch.Draw(spriteSheet, this.rival_HeadPosition, new Rectangle(696, this.rival_headFrameY * 44, 44, 44), this.DrawColour, rotationRad, new Vector2(22, 22), 4, this.spriteEffects, 0.0f);

                    spriteBatch.Draw(spriteSheet, this.rival_ArmPivot, new Rectangle(536, this.rival_ArmFrameY * 44, 20, 44), this.DrawColour, MIRIZOUtility.Vector2ToRadians(rival_armDirectionVector), new Vector2(10, 37), 4, this.rival_ArmSpriteEffects, 0.0f);
                }
            }

            #endregion

            #region laser
            // The cannon rotates only by its own angle, ignoring rotationRad and the facing flip.
            spriteBatch.Draw(spriteSheet, this.laser_Position, new Rectangle(409, 0, 58, 58), this.DrawColour, this.LaserCannon_RotationRad, new Vector2(29, 33), 4, SpriteEffects.None, 0.0f);

            #endregion

            base.Draw(spriteBatch);
        }
    }
}
