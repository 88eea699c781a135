/*
 * An invader driven by attackPhase, advanced step by step in Update. Phase 0 runs along X until it
 * crosses leapAtX and then leaps; phase 1 waits in the air and plays an unfurl animation before
 * arming its weapon; phase 2 fires while airborne; any later phase runs it left, darkening, until
 * it passes bossRoom_MinX and is removed. Landing moves it on from phases 1 and 2. SetParameters
 * must supply non-negative X values and a non-zero leap velocity after Initialize, because
 * Initialize resets both X values to -1 and Update removes the invader while any of them is unset.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    /// <summary>
    /// An invader that runs through the tunnel towards a set point, leaps into the air, fires at the player while airborne, and then runs off to the left.
    /// </summary>
    public class E_TunnelInvader : E_InvaderBase
    {
        #region Variables and Attributes

        private int[] _customRifleWarmUp = new int[] { 300, 300, 250, 200 };     // Warm-up time before the first rifle shot, per difficulty
        private int[] _customRocketWarmUp = new int[] { 250, 250, 200, 150 };    // Warm-up time before the first rocket shot, per difficulty

        private int bossRoom_MinX = -1;           // Once running off, this invader is removed after passing this X position
        private int leapAtX = -1;                 // The X position at which this invader leaps
        /// <summary>
        /// Stored as absolute values by SetParameters; the leap always applies it negated, and only
        /// the X part may be flipped toward the player.
        /// </summary>
        private Vector2 leapVelocity = Vector2.Zero;

        #endregion

        #region Virtual Property Overrides

        public override int GetDrawOrder()
        {
            // Once landed and running off (phase 3 and up) it uses 195 instead of 200.
            if (this.attackPhase > 2)
                return 195;
            return 200;
        }

        #endregion

        #region Constructor and Initialization

        /// <summary>
        /// Starts with alwaysUpdate set, 16 max health and a damage value of 10.
        /// </summary>
        public E_TunnelInvader()
        {
            this.alwaysUpdate = true;
            this.maxHealth = 16;
            this.damage = 10;
        }

        /// <summary>
        /// Must be called after spawning. Without valid parameters this invader removes itself on its first update.
        /// </summary>
        public void SetParameters(int minX, int leapAtX, Vector2 leapVelocity)
        {
            this.bossRoom_MinX = minX;
            this.leapAtX = leapAtX;
            // Signs are dropped here because Update negates both parts at the leap, so (10, -20)
            // and (-10, 20) both give a leap of (-10, -20) before the player check.
            this.leapVelocity = new Vector2(Math.Abs(leapVelocity.X), Math.Abs(leapVelocity.Y));
        }

        public override void Initialize()
        {
            this.HeadType = InvaderHeadType.Beret;
            this.backpackType = InvaderBackpackType.None;
            this.WeaponType = InvaderWeaponType.Rifle;

            base.Initialize();

            this.weight = 1.75f;
            this.isFacingRight = true;

            // These go back to -1 on each Initialize, so SetParameters has to be called after it
            // or the guard in Update removes the invader.
            this.bossRoom_MinX = -1;
            this.leapAtX = -1;

            this.EnemyState = E_InvaderBase.InvaderState.Idle;
            this.attackPhase = 0;
            this.attackTimer = 0f;
        }

        #endregion

        #region Logic and Movement

        public override void Update(float elapsedTimeMilliseconds)
        {
            this.isActive = true;
            int runSpeed = 32;

            // A negative X value or a zero leap velocity means no parameters were set; the invader
            // is removed before anything else runs, including base.Update.
            if (this.bossRoom_MinX < 0 || this.leapAtX < 0 || this.leapVelocity == Vector2.Zero)
            {
                this.alive = false;
                return;
            }

            if (this.attackPhase == 0)
            {
                // Run towards the leaping point
                this.isFacingRight = true;
                this.genericAnimate(elapsedTimeMilliseconds, 0, 7, 9, 32f);

                bool reachedLeapPoint = false;
                // Moves 32 px per update, scaled by TimeSpeed, toward leapAtX and counts the point
                // as reached once it is crossed. The position is not snapped, so from X 990 with
                // leapAtX 1000 the invader ends at 1022 and leaps from there.
                if (this.Center.X < this.leapAtX)
                {
                    this.center.X += runSpeed * MIRIZOTimeEngine.TimeSpeed;
                    if (this.Center.X >= this.leapAtX)
                        reachedLeapPoint = true;
                }
                else
                {
                    this.center.X -= runSpeed * MIRIZOTimeEngine.TimeSpeed;
                    if (this.Center.X <= this.leapAtX)
                        reachedLeapPoint = true;
                }

                if (reachedLeapPoint == true)
                {
                    // Leaps up and to the left by default. If the player is to the right, X
                    // becomes positive at 80%, so a leap velocity of (10, 20) gives (-10, -20) or
                    // (8, -20).
                    this.velocity.X = -this.leapVelocity.X;
                    this.velocity.Y = -this.leapVelocity.Y;

                    if (Game1.Player.Center.X > this.Center.X)
                        this.velocity.X *= -0.8f;

                    this.GetNewPlayerTarget_MatchingReflectType(this.InvaderColour);
                    MIRIZOAudioEngine.PlaySound("Invader Jump", this.Center);

                    this.attackPhase++;
                    this.attackTimer = 0f;
                }
            }
            else if (this.attackPhase == 1)
            {
                // Airborne: wait, then unfurl and prepare to fire
                if (this.attackTimer < MIRIZODifficultyEngine.GetValue(this._officerUnfurlDelay))
                {
                    // Until the difficulty-picked unfurl delay has built up, it keeps the running
                    // animation while airborne.
                    this.attackTimer += elapsedTimeMilliseconds;
                    this.genericAnimate(elapsedTimeMilliseconds, 0, 7, 9, 32f);
                }
                else
                {
                    // Unfurl: body row 4 is played backward from frame 2 (or lower) to 0, one
                    // frame per 50 ms. Stepping below 0 switches to aiming row 2 and arms the
                    // weapon.
                    this.animFrameBodyY = 4;
                    if (this.animFrameBodyX > 2)
                        this.animFrameBodyX = 2;

                    this.animTimerBody += elapsedTimeMilliseconds;
                    if (this.animTimerBody >= 50f)
                    {
                        this.animFrameBodyX--;
                        this.animTimerBody = 0f;

                        if (this.animFrameBodyX < 0)
                        {
                            this.animFrameBodyX = 0;
                            this.animFrameBodyY = 2;

                            this.armRotationRad = MIRIZOUtility.Vector2ToRadians(MIRIZOUtility.NormalizedVectorFacingTarget(this.shoulderPosition, Game1.Player.Center));

                            // The first shot waits for the warm-up from the custom tables, picked
                            // by difficulty, rather than the weapon cooldown used between later
                            // shots.
                            if (this.WeaponType == InvaderWeaponType.Rifle)
                                this.shotTimer = MIRIZODifficultyEngine.GetValue(this._customRifleWarmUp);
                            else
                                this.shotTimer = MIRIZODifficultyEngine.GetValue(this._customRocketWarmUp);

                            this.shotCounter = this.getWeaponShotCount();

                            MIRIZOAudioEngine.PlaySound("Invader Attack Warning", this.Center);
                            // The reflect type takes the invader's colour at the point it is ready
                            // to fire.
                            this.ReflectType = this.InvaderColour;

                            this.attackPhase++;
                            this.attackTimer = 0f;
                        }
                    }

                    this.animate_head_lookAtPlayer();
                    this.animate_arm_aimAtPlayer();
                }

                // Checked after the unfurl step, so landing advances the phase whether or not the
                // unfurl finished. If both happen in one update, the phase goes from 1 straight to
                // 3.
                if (this.OnGround == true)
                {
                    this.animFrameBodyX = 5;
                    this.animFrameBodyY = 0;
                    this.attackPhase++;
                    this.attackTimer = 0f;
                }
            }
            else if (this.attackPhase == 2)
            {
                // Airborne: fire at the player
                this.animFrameBodyY = 2;
                // The body frame follows vertical speed: within 3 of zero uses frame 2, rising
                // (negative Y) uses frame 0 and falling uses frame 1.
                if (Math.Abs(this.Velocity.Y) < 3f)
                    this.animFrameBodyX = 2;
                else if (this.Velocity.Y < 0f)
                    this.animFrameBodyX = 0;
                else
                    this.animFrameBodyX = 1;

                this.animate_head_lookAtPlayer();
                this.animate_head_lookAtPlayer();
                this.animate_arm_aimAtPlayer();

                // Shots continue only while shotCounter is above 0. Each shot reloads shotTimer
                // with getWeaponCooldown, so after the warm-up the shots are spaced by that
                // cooldown.
                if (this.shotCounter > 0)
                {
                    this.shotTimer -= elapsedTimeMilliseconds;
                    if (this.shotTimer <= 0f)
                    {
                        this.fireWeapon();
                        this.shotTimer = this.getWeaponCooldown();
                        this.shotCounter--;
                    }
                }

                // Landing ends firing and moves to the run-off phase even if shots remain.
                if (this.OnGround == true)
                {
                    this.genericAnimate(elapsedTimeMilliseconds, 0, 7, 9, 32f);
                    this.attackPhase++;
                    this.attackTimer = 0f;
                }
            }
            else
            {
                // Landed: run off into the background
                this.isFacingRight = true;
                this.genericAnimate(elapsedTimeMilliseconds, 0, 7, 9, 32f);
                // Brightness closes 12.5% of the gap toward 96 per update at TimeSpeed 1, while
                // the invader runs left at a fixed 30.
                this.drawBrightness = MathHelper.Lerp(this.drawBrightness, 96f, 0.125f * MIRIZOTimeEngine.TimeSpeed);
                this.velocity.X = -30f;

                // Removal happens once its centre passes left of bossRoom_MinX.
                if (this.Center.X < this.bossRoom_MinX)
                    this.alive = false;
            }

            base.Update(elapsedTimeMilliseconds);

            // While unfurling, this invader can't be hit
            if (this.animFrameBodyY == 4)
            {
                // While the body is on the unfurl row, the three hitboxes are moved to (-9999,
                // -9999) after base.Update, so nothing at the invader's position can overlap them.
                this.hb_T.Teleport(new Vector2(-9999f));
                this.hb_M.Teleport(new Vector2(-9999f));
                this.hb_B.Teleport(new Vector2(-9999f));
            }
        }

        #endregion

        #region Death

        protected override Enemy spawnCorpse()
        {
            // The corpse is flung up and to the left at (-25, -8). Facing is forced to right
            // before it is copied, so every corpse faces right.
            Vector2 corpseVelocity = new Vector2(-25f, -8f);
            this.isFacingRight = true;

            E_TunnelInvader_Outro corpse = MIRIZOEntityEngine.MakeGenericEntity<E_TunnelInvader_Outro>(this.Center, corpseVelocity);
            corpse.HeadType = this.HeadType;
            corpse.BackpackType = this.BackpackType;
            corpse.IsFacingRight = this.isFacingRight;
            corpse.InvaderColour = this.InvaderColour;
            return corpse;
        }

        #endregion
    }
}
