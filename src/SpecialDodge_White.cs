/*
 * Runs a three-charge air dash that has two modes: a normal dash, and a fire dodge that is taken
 * when the owner is a Player_White whose fire dodge is ready. Initiate picks the mode and
 * recomputes the tuning values through refreshDodgeProperties. It then builds a camera-corrected,
 * per-axis-scaled dodge vector and timer, spends one charge, and plays rumble, sound and
 * particles. Update refills the charges on the ground or in free fall, counts the dodge down (more
 * slowly while jump is held), and during a fire dodge spawns three explosions every 48 ms and
 * removes nearby non-laser enemy bullets. On every update it also pulls the vector toward the left
 * stick. When the timer runs out, the vector is zeroed and a fire-dodging Player_White is told the
 * fire dodge is over.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace Bleed_II
{
    public class SpecialDodge_White : Dodge
    {
        /// <summary>
        /// Cleared by Reset and at the start of each Initiate, and set only there. It stays set
        /// after the dodge ends until the next Initiate or Reset, so the steering restriction in
        /// Update keeps applying in that time.
        /// </summary>
        bool inFireDodge;
        /// <summary>
        /// Counts milliseconds between trail particles. Initiate sets it to 500, which is past the
        /// 35 ms threshold, so the first trail particle appears on the first update.
        /// </summary>
        float trailFXTimer;
        /// <summary>
        /// Counts milliseconds between explosion volleys. A fire dodge starts it at 9999 so the
        /// first volley goes off on the first update.
        /// </summary>
        float fireDodgeAttackTimer;

        public SpecialDodge_White() : base()
        {
            this.refreshDodgeProperties();
        }

        /// <summary>
        /// The normal values are written first and then overridden for a fire dodge, so the result
        /// depends only on the current flag. Callers must decide inFireDodge before calling this.
        /// The fire dodge lasts longer (200 ms instead of 150), steers less (0.05 instead of 0.09)
        /// and disables shooting.
        /// </summary>
        private void refreshDodgeProperties()
        {
            DODGE_SPEED = new Vector2(19, 13);
            DODGE_TIME = 150;
            AIR_CONTROL = 0.09f;
            MAX_DODGES = 3;

            CAN_SHOOT_WHILE_DODGING = true;
            EXTRA_UPDATES = 1;

            if (this.InFireDodge) {
                DODGE_TIME = 200;
                AIR_CONTROL = 0.05f;
                CAN_SHOOT_WHILE_DODGING = false;
            }
        }

        public override void Reset()
        {
            this.inFireDodge = false;
            this.trailFXTimer = 0;
            this.fireDodgeAttackTimer = 0;
            base.Reset();
        }

        public bool InFireDodge
        {
            get { return this.inFireDodge; }
        }

        public override void Initiate(Vector2 dodgeDirection)
        {
            // check if fire dodge is available
            this.inFireDodge = false;
            // The owner's type is checked on every dodge. The ready fire dodge is spent through
            // Alert_UsedFireDodge before the flag is set.
            if (this.Owner != null && this.Owner is Player_White && ((Player_White)this.Owner).IsFireDodgeReady) {
                // spend the fire dodge
                ((Player_White)this.Owner).Alert_UsedFireDodge();

                // change dodge params
                this.inFireDodge = true;
                fireDodgeAttackTimer = 9999;
            }
            this.refreshDodgeProperties();

            this.dodgeVector = dodgeDirection;
            // Negative Y points up here. On the ground, any input that is not pointing up by more
            // than 0.2 is flattened to horizontal, and no input at all becomes a straight-up dash.
            // For example, an input of (0.7, -0.1) on the ground becomes (0.7, 0), which
            // normalises to (1, 0).
            if (this.Owner.OnGround && this.dodgeVector.Y > -0.2f) this.dodgeVector.Y = 0;
            if (this.dodgeVector == Vector2.Zero) this.dodgeVector.Y = -1;
            this.dodgeVector = Vector2.Transform(this.dodgeVector, Matrix.CreateRotationZ(-GameState_Playing.Camera.Rotation));
            this.dodgeVector = MIRIZOUtility.SafeNormalize(this.dodgeVector);
            // Multiplying by a Vector2 scales each axis on its own, so horizontal dashes are
            // faster than vertical ones. A normalised (0.6, -0.8) becomes (11.4, -10.4).
            this.dodgeVector *= DODGE_SPEED;
            this.dodgeTimer = DODGE_TIME;

            // The charge count is only decremented here and refilled in Update. Reaching 0 selects
            // the final-dash sound and the smoke burst below.
            this.dodgesRemaining--;
            this.trailFXTimer = 500;

            // rumble
            MIRIZORumbleEngine.RumbleController(this.Owner.GetControllerIndex(), 40, 0.5f, new Vector2(0.2f, 0.2f));

            // fx
            this.Owner.MakeParticle_DodgeBlast(this.dodgeVector);
            MIRIZOAudioEngine.PlaySound("White Initiate Fiery Dash", this.Owner.AudioCenter, 0.85f, -99, true);
            if(this.InFireDodge) MIRIZOAudioEngine.PlaySound("White6", this.Owner.AudioCenter, 1.0f);

            if (this.dodgesRemaining > 0) this.Owner.PlaySound_AirDash();
            else this.Owner.PlaySound_AirDashFinal();

            // On the last charge, five smoke puffs spawn at random offsets of 12 to 47 units (Next
            // excludes its upper bound), each moving outward along its own offset direction at a
            // speed of 4 to 11.
            if (this.dodgesRemaining <= 0)
            {
                Vector2 dir = Vector2.Zero;
                float angle = 0;
                float dist = 0;
                int s = 0;
                for (int i = 0; i < 5; i++) {
                    dir = MIRIZOUtility.GetRandomVector2();
                    angle = MathHelper.ToRadians(Game1.RandomNumber.Next(0, 360));
                    dist = Game1.RandomNumber.Next(12, 48);
                    s = Game1.RandomNumber.Next(4, 12);
                    this.Owner.MakeParticle_ColouredSmoke(this.Owner.Center + dir * dist, dir * s, true, 255, 0, 1.0f);
                }
            }
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            // Standing on the ground or entering free fall restores all three charges, and this
            // check runs on every update.
            if (this.Owner.OnGround || this.Owner.PlayerState == PlayerState.FreeFall)
                this.dodgesRemaining = this.MAX_DODGES;

            // friction
            this.dodgeVector *= 0.999f;

            // slow down time b/c the player is jumping in the air
            float time = elapsedTimeMilliseconds;
            // Holding jump scales only the dodge countdown. A 150 ms dodge then lasts about 150 /
            // 0.325 ≈ 462 ms. The explosion timer below still uses the unscaled time.
            if (this.Owner.CurrentReplayData.IsJumpButtonDown()) time *= 0.325f;

            if (this.dodgeTimer > 0)
            {
                this.dodgeTimer -= time;

                if (this.InFireDodge) {
                    this.fireDodgeAttackTimer += elapsedTimeMilliseconds;
                    // Each volley places explosions 52 units ahead, at the centre and 80 units
                    // behind the player, with sizes 144, 120 and 160. All of them are aimed along
                    // the dodge direction and owned by the player.
                    if (this.fireDodgeAttackTimer >= 48) {
                        // front explosion
                        var explosionBullet = MIRIZOEntityEngine.MakeGenericEntity<PlayerBullet_Explosion>(this.Owner.Center + this.Owner.PlayerDirection_Forward * 52.0f, MIRIZOUtility.SafeNormalize(this.DodgeVector));
                        explosionBullet.SetParameters(144, 144, 30, 111);
                        explosionBullet.SetOwner(this.Owner);
                        explosionBullet.CheckForSpecialInteractions(0, false);

                        // center explosion
                        explosionBullet = MIRIZOEntityEngine.MakeGenericEntity<PlayerBullet_Explosion>(this.Owner.Center, MIRIZOUtility.SafeNormalize(this.DodgeVector));
                        explosionBullet.SetParameters(120, 120, 30, 111);
                        explosionBullet.SetOwner(this.Owner);
                        explosionBullet.CheckForSpecialInteractions(0, false);

                        // back explosion
                        explosionBullet = MIRIZOEntityEngine.MakeGenericEntity<PlayerBullet_Explosion>(this.Owner.Center - this.Owner.PlayerDirection_Forward * 80.0f, MIRIZOUtility.SafeNormalize(this.DodgeVector));
                        explosionBullet.SetParameters(160, 160, 30, 111);
                        explosionBullet.SetOwner(this.Owner);
                        explosionBullet.CheckForSpecialInteractions(0, false);

                        this.fireDodgeAttackTimer = 0;
                    }

                    // get any and all bullets near the owner and destroy them!
                    bool absorbedAny = false;
                    // Every active enemy bullet except lasers is removed when its centre is within
                    // its own radius plus 110 of the player. The style engine gets a single alert
                    // per update, however many bullets were removed.
                    foreach (var e in MIRIZOEntityEngine.FindAllActive<EnemyBullet>())
                    {
                        if (e is EnemyBullet_Laser) {
                            // lasers are not destroyed
                        }
                        else {
                            var dist = e.Center - this.Owner.Center;
                            if (dist.Length() < e.Radius + 110) {
                                e.KillMe();
                                absorbedAny = true;
                            }
                        }
                    }
                    if (absorbedAny) {
                        MIRIZOStyleEngine.Alert_AbsorbedBullet();
                    }
                }

                // particles trail
                if (this.Owner.DodgeEngine.InDodge)
                    this.trailFXTimer += elapsedTimeMilliseconds;
                if (this.trailFXTimer >= 35)
                {
                    if (this.InFireDodge) {
                        // fire trail fx
                        var randOffset = new Vector2(Game1.RandomNumber.Next(-64, 64), Game1.RandomNumber.Next(-64, 64));
                        MIRIZOParticleEngine.GetInstance().MakeParticle(
                            this.Owner.Center + this.Owner.PlayerDirection_Forward * 48.0f + randOffset, //center
                            Vector2.Transform(this.Owner.PlayerDirection_Forward, Matrix.CreateRotationZ(MathHelper.ToRadians(Game1.RandomNumber.Next(160, 200)))) * 8, //velocity
                            0, //ay
                            new Rectangle((8) % 8 * 26, (8) / 8 * 26, 26, 26), //drawRect
                            null, //origin
                            Color.White, //colour
                            255, //alpha
                            0, //alphaSpeed
                            MIRIZOUtility.Vector2ToRadians(randOffset), //angle
                            0, //aV
                            4, //scale
                            1, //scaleSpeed
                            40, //lifeSpan
                            8, //fps
                            true, //animOnce
                            0, //typecode
                            -1, //renderOffset
                            MIRIZOUtility.GetRandomBool(), //additiveBlend
                            false); //collidesWithTiles
                    }
                    else {
                        // normal dodge fx
                        this.Owner.MakeParticle_DodgeTrail();
                    }
                    this.trailFXTimer = 0;
                }

                // dodge's done!
                if (this.dodgeTimer <= 0)
                {
                    // The timer is clamped to 0 and the vector cleared, so the next dodge starts
                    // from rest. The Player_White is notified only when the dodge ending was a
                    // fire dodge.
                    this.dodgeTimer = 0;
                    this.dodgeVector = Vector2.Zero;
                    if (this.InFireDodge && this.Owner is Player_White)
                        ((Player_White)this.Owner).Alert_FireDodgeOver();
                }
            }

            {
                // inertia
                Vector2 holdVector = this.Owner.CurrentReplayData.GetThumbstickVector_Left();
                // Steering runs on every update, even when no dodge is in progress.
                if (holdVector != Vector2.Zero) {
                    // restrict x-axis control with fire dodge
                    if (
                        !this.InFireDodge ||
                        Vector2.Dot(MIRIZOUtility.SafeNormalize(holdVector), MIRIZOUtility.SafeNormalize(this.dodgeVector)) > -0.75f
                        ) {
                        // During a fire dodge, stick input more than about 139 degrees away from
                        // the dodge direction (a dot product of -0.75 or lower) is ignored, so the
                        // dash cannot be reversed.
                        var newVector = holdVector;
                        if (newVector != Vector2.Zero) newVector.Normalize();
                        newVector *= DODGE_SPEED;
                        newVector = Vector2.Transform(newVector, Matrix.CreateRotationZ(-GameState_Playing.Camera.Rotation));
                        // Each update moves the vector a fraction AIR_CONTROL of the way toward
                        // the stick target. With 0.09, a dodge of (19, 0) and a stick target of
                        // (-19, 0) give 19 + 0.09 × (-38) = 15.58. That case only applies in a
                        // normal dodge, because a fire dodge ignores stick input that points
                        // straight back.
                        this.dodgeVector = Vector2.Lerp(this.dodgeVector, newVector, AIR_CONTROL);
                    }
                }
            }
        }
    }
}
