using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    /// <summary>
    /// Boss-derived mine with three states. Idle drifts and bounces, Detonate counts down to an
    /// explosion, and Launch flies out, waits, then fires at a player. Launch() and Detonate() only
    /// take effect while the mine is Idle, so a launched mine cannot be detonated and a detonating
    /// one cannot be launched.
    /// </summary>
    public class B_WarshipCore_Mine : Boss
    {
        private Texture2D spriteSheet;
        /// <summary>
        /// Leaves Idle only through Launch() or Detonate(). Initialize is the only shown code that
        /// sets it back to Idle.
        /// </summary>
        private MineState state;

        /// <summary>
        /// Vector2.Zero means "no target", so a target at exactly the origin is treated as none.
        /// Idle, Detonate and Launch phase 0 steer toward it while it is set.
        /// </summary>
        private Vector2 targetPosition = Vector2.Zero;
        /// <summary>
        /// Has a different meaning in each place. It counts up through the Detonate phases, counts
        /// down as the Launch warm-up in phase 1, and counts down as the 3200 ms lifetime after a
        /// reflect.
        /// </summary>
        private float mineTimer;
        /// <summary>
        /// Paces the repeated AoE particles in Detonate phase 2. Setting it to 9999 makes the first
        /// check pass at once.
        /// </summary>
        private float fxTimer;
        /// <summary>
        /// Step index within the current state, reset to 0 whenever a state is entered.
        /// </summary>
        private int minePhase;
        /// <summary>
        /// Set by any tile contact or bullet hit. It turns on air drag in Idle and silences the
        /// bounce sound after the first bounce.
        /// </summary>
        private bool bouncedOnce;
        private float rotationRad;

        /// <summary>
        /// Share of speed kept on a bounce; the hit component is negated and scaled. For example,
        /// an X speed of 8 becomes -6.
        /// </summary>
        private float BOUNCE_FACTOR = 0.75f;

        /// <summary>
        /// Used three ways: as half the explosion entity's size (384x384), as the particle scatter
        /// range in die, and in the AoE particle scale, (192+32)/200*8 = 8.96.
        /// </summary>
        private int EXPLOSION_RADIUS = 192;

        /// <summary>
        /// Boss that launched the mine; an accurate reflect aims straight back at it. It is null
        /// until Launch sets it.
        /// </summary>
        private B_WarshipCore_PII owner;
        /// <summary>
        /// Set by MarkSlow and cleared by Initialize. It is only read in Launch phase 2, where it
        /// forces extraUpdates to 0.
        /// </summary>
        private bool isSlowed;
        /// <summary>
        /// In the Launch state this switches Update away from the launch phases to the
        /// reflected-flight branch.
        /// </summary>
        private bool wasReflected;

        public B_WarshipCore_Mine()
        {
            Width = 96;
            Height = 96;
            weight = 0;
            maxHealth = 9999;

            damage = MIRIZODifficultyEngine.GetValue(B_WarshipCore_PI._minesDamage);
            invincible = true;
            alwaysUpdate = true;
            // Not colliding with entities means contact with the boss is found by the distance
            // checks in Update instead. Tile collisions still reach the overrides below.
            collidesWithEntities = false;
            collidesWithTiles = true;
        }

        public override int GetDrawOrder()
        {
            return 540;
        }

        protected override void loadContent()
        {
            spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/5_warshipCore");
            base.loadContent();
        }

        /// <summary>
        /// Resets all per-use state, so the mine starts Idle with no owner, no target, zeroed
        /// timers and a random spin. Damage is read again so the current difficulty value applies.
        /// </summary>
        public override void Initialize()
        {
            fxTimer = 0;
            targetPosition = Vector2.Zero;

            // Random whole-degree starting angle from 0 to 359.
            RotationRad = MathHelper.ToRadians(Game1.RandomNumber.Next(0, 360));

            owner = null;
            extraUpdates = 0;
            wasReflected = false;
            // Unreflectable while idle. Launch replaces this with the reflect type it is given.
            reflectType = ReflectType.Unreflectable;

            state = MineState.Idle;
            bouncedOnce = false;

            mineTimer = 0;
            minePhase = 0;
            isSlowed = false;
            damage = MIRIZODifficultyEngine.GetValue(B_WarshipCore_PI._minesDamage);

            base.Initialize();
        }

        /// <summary>
        /// State logic sets velocity first, then base.Update runs. The speed cap and spin are
        /// applied after base.Update, so they see the velocity it left.
        /// </summary>
        public override void Update(float elapsedTimeMilliseconds)
        {
            // The drag form v += (v*f - v)*TimeSpeed takes (1-f) of the speed per unit of
            // TimeSpeed. With f = 0.98 and TimeSpeed 1, a speed of 10 becomes 9.8. Speeds under
            // the threshold snap to zero.
            float bfAir = 0.98f;
            float bfMinSpeedThreshold = 0.05f;
            switch (state)
            {
                case MineState.Idle:
                    {
                        extraUpdates = 0;
                        wasReflected = false;
                        // Moves at the difficulty's targeted speed until within 128 px of the
                        // target. The target is then cleared and the mine coasts.
                        if (targetPosition != Vector2.Zero)
                        {
                            velocity = MIRIZOUtility.NormalizedVectorFacingTarget(Center, targetPosition) * (float)MIRIZODifficultyEngine.GetValue(B_WarshipCore_PI._minesTargetedSpeed);
                            Vector2 diff = Center - targetPosition;
                            if (diff.Length() <= 128)
                            {
                                targetPosition = Vector2.Zero;
                            }
                        }
                        else
                        {
                            // Spiked walls act as extra walls. A mine moving toward a wall and
                            // within 32 px of its inner edge calls the matching tile handler with
                            // tileNumber 1. For example, if a right-side wall has MinX 1000 and
                            // the mine has MaxX 970 while moving right, 970 > 968, so X is
                            // negated. The next frame no longer passes the velocity test.
                            foreach (B_WarshipCore_SpikedWall SW in MIRIZOEntityEngine.FindAllActive<B_WarshipCore_SpikedWall>())
                            {
                                if (Velocity.X > 0 && SW.IsOnRightSide && this.MaxX > (SW.MinX - 32))
                                {
                                    onTileCollision_LeftSide(new Vector2(-1, 0), 1);
                                }
                                else if (Velocity.X < 0 && !SW.IsOnRightSide && this.MinX < (SW.MaxX + 32))
                                {
                                    onTileCollision_RightSide(new Vector2(1, 0), 1);
                                }
                            }

                            // Drag starts only after the first bounce or hit. Until then, an
                            // untargeted mine keeps whatever velocity it has.
                            if (bouncedOnce)
                            {
                                velocity += (velocity * bfAir - velocity) * MIRIZOTimeEngine.TimeSpeed;
                            }
                            if (velocity.Length() < bfMinSpeedThreshold)
                            {
                                velocity = Vector2.Zero;
                            }
                        }
                        break;
                    }
                case MineState.Detonate:
                    {
                        extraUpdates = 0;
                        wasReflected = false;
                        // Same steering as Idle but with an 80 px arrival radius. Without a
                        // target, drag is heavier (0.95) and applies even before any bounce.
                        if (targetPosition != Vector2.Zero)
                        {
                            velocity = MIRIZOUtility.NormalizedVectorFacingTarget(this.Center, targetPosition) * (float)MIRIZODifficultyEngine.GetValue(B_WarshipCore_PI._minesTargetedSpeed);
                            Vector2 diff = Center - targetPosition;
                            if (diff.Length() <= 80)
                            {
                                targetPosition = Vector2.Zero;
                            }
                        }
                        else
                        {
                            velocity += (velocity * 0.95f - velocity) * MIRIZOTimeEngine.TimeSpeed;
                            if (velocity.Length() < bfMinSpeedThreshold)
                            {
                                velocity = Vector2.Zero;
                            }
                        }
                        // Beats in the second half of the warning W. Timing runs: bleep and
                        // particle at the start, a bleep after W/2, particles every W/8+10 ms, a
                        // last bleep after another W/2, then explosion W/8 later. With W = 2000:
                        // particles at about 1000, 1260, 1520 and 1780 ms, last bleep at 2000, die
                        // at 2250.
                        int toBeat = 4;
                        if (minePhase == 0)
                        {
                            makeAoeParticle();
                            MIRIZOAudioEngine.PlaySound("Warship Core Bomb Bleep", Center, 1f);
                            minePhase++;
                            mineTimer = 0;
                        }
                        else if (minePhase == 1)
                        {
                            mineTimer += elapsedTimeMilliseconds;
                            if (mineTimer >= MIRIZODifficultyEngine.GetValue(B_WarshipCore_PI._minesDetonateWarning) / 2)
                            {
                                MIRIZOAudioEngine.PlaySound("Warship Core Bomb Bleep", Center, 1f);
                                minePhase++;
                                mineTimer = 0;
                                // Forces phase 2 to spawn a particle on its first frame.
                                fxTimer = 9999;
                            }
                        }
                        else if (minePhase == 2)
                        {
                            fxTimer += elapsedTimeMilliseconds;
                            if (fxTimer >= MIRIZODifficultyEngine.GetValue(B_WarshipCore_PI._minesDetonateWarning) / 2 / toBeat + 10)
                            {
                                makeAoeParticle();
                                fxTimer = 0;
                            }
                            mineTimer += elapsedTimeMilliseconds;
                            if (mineTimer >= MIRIZODifficultyEngine.GetValue(B_WarshipCore_PI._minesDetonateWarning) / 2)
                            {
                                MIRIZOAudioEngine.PlaySound("Warship Core Bomb Bleep Last one", Center, 1f);
                                minePhase++;
                                mineTimer = 0;
                            }
                        }
                        else
                        {
                            mineTimer += elapsedTimeMilliseconds;
                            if (mineTimer >= MIRIZODifficultyEngine.GetValue(B_WarshipCore_PI._minesDetonateWarning) / 2 / toBeat)
                            {
                                die(false);
                            }
                        }
                        break;
                    }
                case MineState.Launch:
                    {
                        // Reflected flight checks every active PII boss, not only the owner. On
                        // overlap it reports the mine's velocity and explodes. The break only
                        // leaves the loop; the lifetime countdown still runs this frame.
                        if (wasReflected)
                        {
                            foreach (B_WarshipCore_PII PII in MIRIZOEntityEngine.FindAllActive<B_WarshipCore_PII>())
                            {
                                Vector2 diff = Center - PII.Center;
                                if (diff.Length() < (Radius + PII.Radius))
                                {
                                    PII.WasHitByMine(velocity);
                                    die(false);
                                    break;
                                }
                            }
                            // Counts down the 3200 ms set by the reflect. At zero the mine is
                            // removed with alive = false, without die(), so no explosion entity or
                            // MineBreaker is made.
                            if (mineTimer > 0)
                            {
                                mineTimer -= elapsedTimeMilliseconds;
                                if (mineTimer <= 0)
                                {
                                    alive = false;
                                }
                            }
                        }
                        else if (minePhase == 0)
                        {
                            // Fly-out. With a target it moves at speed 10 until within 128 px;
                            // without one it slows with factor 0.85. Below speed 4 it moves on.
                            // For example, speed 10 at TimeSpeed 1 falls to 8.5, 7.2, 6.1, 5.2,
                            // 4.4, 3.8, so phase 1 starts after six frames.
                            extraUpdates = 1;
                            if (targetPosition != Vector2.Zero)
                            {
                                int faster = 10;
                                velocity = MIRIZOUtility.NormalizedVectorFacingTarget(this.Center, targetPosition) * faster;
                                Vector2 diff = Center - targetPosition;
                                if (diff.Length() <= 128)
                                {
                                    targetPosition = Vector2.Zero;
                                }
                            }
                            else
                            {
                                velocity += (velocity * 0.85f - velocity) * MIRIZOTimeEngine.TimeSpeed;
                            }
                            if (velocity.Length() < 4)
                            {
                                minePhase++;
                            }
                        }
                        else if (minePhase == 1)
                        {
                            // Warm-up. The mine brakes with factor 0.875 and counts mineTimer down
                            // from Launch's warmupTime. At zero it plays the shoot sound and moves
                            // on.
                            extraUpdates = 0;
                            velocity += (velocity * 0.875f - velocity) * MIRIZOTimeEngine.TimeSpeed;
                            if (velocity.Length() < 1)
                            {
                                velocity = Vector2.Zero;
                            }
                            mineTimer -= elapsedTimeMilliseconds;
                            if (mineTimer <= 0)
                            {
                                MIRIZOAudioEngine.PlaySound("Warship Core Phase B Shoot Bomb", Center, 1f, -99, true);
                                mineTimer = 0;
                                minePhase++;
                            }
                        }
                        else if (minePhase == 2)
                        {
                            // Runs for a single frame. It sets the launch velocity toward
                            // PlayerTarget once, then moves to phase 3. No branch handles phase 3,
                            // so the velocity is left alone; in Launch any tile contact calls die.
                            extraUpdates = 1;
                            if (isSlowed)
                            {
                                extraUpdates = 0;
                            }
                            velocity = MIRIZOUtility.NormalizedVectorFacingTarget(Center, PlayerTarget.Center, -3, 3) * (float)MIRIZODifficultyEngine.GetValue(B_WarshipCore_PII._mineLaunchHalfspeed);
                            mineTimer = 0;
                            minePhase++;
                        }
                        break;
                    }
                default:
                    break;
            }
            base.Update(elapsedTimeMilliseconds);

            //speed limit
            if (this.Velocity.Length() > 30)
            {
                this.Velocity = MIRIZOUtility.SafeNormalize(this.Velocity) * 30;
            }

            // Spin per update is speed/30 × 12°, clamped to 2°–12°, then scaled by TimeSpeed. For
            // example, speed 15 gives 6°, and a mine at rest still turns 2°.
            RotationRad += MathHelper.Clamp(this.Velocity.Length() / 30 * MathHelper.ToRadians(12), MathHelper.ToRadians(2), MathHelper.ToRadians(12)) * MIRIZOTimeEngine.TimeSpeed;
        }

        public float RotationRad
        {
            get { return rotationRad; }
            set { rotationRad = value; }
        }

        /// <summary>
        /// Both layers draw a 44x44 cell scaled by 4 (176 px) about its centre, using the same
        /// rotation. The overlay cell steps 44 px right per ReflectTextureOffset and is tinted
        /// ReflectColour.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
            //bomb
            spriteBatch.Draw(spriteSheet, this.Center, new Rectangle(460, 272, 44, 44), Color.White, RotationRad, new Vector2(22, 22), 4, SpriteEffects.None, 0f);
            //deflect colour overlay
            spriteBatch.Draw(spriteSheet, this.Center, new Rectangle(504 + ReflectTextureOffset * 44, 272, 44, 44), ReflectColour, RotationRad, new Vector2(22, 22), 4, SpriteEffects.None, 0f);
            base.Draw(spriteBatch);
        }

        /// <summary>
        /// Passing Vector2.Zero clears the target.
        /// </summary>
        public void SetTargetPosition(Vector2 targetPosition)
        {
            this.targetPosition = targetPosition;
        }

        public void SetRotationRad(float rotationRad)
        {
            this.RotationRad = rotationRad;
        }

        public void MarkSlow()
        {
            isSlowed = true;
        }

        /// <summary>
        /// Ignored unless Idle. warmupTime goes into mineTimer, which phase 1 counts down in
        /// milliseconds. If no player is given, the target is chosen to match the new reflect type.
        /// </summary>
        public void Launch(ReflectType reflectType, int warmupTime, B_WarshipCore_PII owner, Player minePlayerTarget = null)
        {
            if (state != MineState.Idle)
            {
                return;
            }

            this.owner = owner;
            wasReflected = false;
            this.reflectType = reflectType;

            state = MineState.Launch;
            minePhase = 0;
            mineTimer = warmupTime;

            if (minePlayerTarget == null)
            {
                GetNewPlayerTarget_MatchingReflectType(this.ReflectType);
            }
            else
            {
                this.SetPlayerTarget(minePlayerTarget);
            }
        }

        /// <summary>
        /// Ignored unless Idle. Starts the countdown from phase 0, and fxTimer 9999 makes the first
        /// paced particle immediate.
        /// </summary>
        public void Detonate()
        {
            if (state != MineState.Idle)
            {
                return;
            }

            state = MineState.Detonate;
            minePhase = 0;
            mineTimer = 0;
            fxTimer = 9999;
        }

        private void makeAoeParticle()
        {
            MIRIZOParticleEngine.GetInstance().MakeParticle(Center, Vector2.Zero, 0, new Rectangle(156, 104, 52, 52), default(Vector2), Color.White, (byte)128, 2.0f, 0, 0, (((float)EXPLOSION_RADIUS) + 32) / 200 * 8, 1.01f, 16, 1, true);
        }

        /// <summary>
        /// Launched mines ignore hits. Otherwise a hit cancels steering, turns on Idle drag, and
        /// adds 1.5 along the bullet direction.
        /// </summary>
        protected override void invincibleHitBehaviour(Vector2 bulletDirection)
        {
            if (state == MineState.Launch)
            {
                return;
            }
            targetPosition = Vector2.Zero;
            bouncedOnce = true;
            velocity += MIRIZOUtility.SafeNormalize(bulletDirection) * 1.5f;
        }

        /// <summary>
        /// In Launch, any tile contact explodes the mine. In other states the hit component is
        /// reflected by BOUNCE_FACTOR, with a sound only on the first bounce. bouncedOnce is set
        /// either way before the base handler runs.
        /// </summary>
        protected override void onTileCollision_Ceiling(Vector2 adjVector, int tileNumber)
        {
            if (state == MineState.Launch)
            {
                die(false);
            }
            else
            {
                velocity.Y *= -BOUNCE_FACTOR;
                if (!bouncedOnce)
                {
                    MIRIZOAudioEngine.PlaySound("Warship Core Phase B Bomb Bounce Off Wall", Center, 1f);
                }
            }
            bouncedOnce = true;
            base.onTileCollision_Ceiling(adjVector, tileNumber);
        }

        protected override void onTileCollision_Floor(Vector2 adjVector, int tileNumber)
        {
            if (state == MineState.Launch)
            {
                die(false);
            }
            else
            {
                velocity.Y *= -BOUNCE_FACTOR;
                if (!bouncedOnce)
                {
                    MIRIZOAudioEngine.PlaySound("Warship Core Phase B Bomb Bounce Off Wall", Center, 1f);
                }
            }
            bouncedOnce = true;
            base.onTileCollision_Floor(adjVector, tileNumber);
        }

        /// <summary>
        /// Also called by Idle's spiked-wall check for a mine moving right toward a right-side
        /// wall.
        /// </summary>
        protected override void onTileCollision_LeftSide(Vector2 adjVector, int tileNumber)
        {
            if (state == MineState.Launch)
            {
                die(false);
            }
            else
            {
                velocity.X *= -BOUNCE_FACTOR;
                if (!bouncedOnce)
                {
                    MIRIZOAudioEngine.PlaySound("Warship Core Phase B Bomb Bounce Off Wall", Center, 1f);
                }
            }
            bouncedOnce = true;
            base.onTileCollision_LeftSide(adjVector, tileNumber);
        }

        /// <summary>
        /// Also called by Idle's spiked-wall check for a mine moving left toward a left-side wall.
        /// </summary>
        protected override void onTileCollision_RightSide(Vector2 adjVector, int tileNumber)
        {
            if (state == MineState.Launch)
            {
                die(false);
            }
            else
            {
                velocity.X *= -BOUNCE_FACTOR;
                if (!bouncedOnce)
                {
                    MIRIZOAudioEngine.PlaySound("Warship Core Phase B Bomb Bounce Off Wall", Center, 1f);
                }
            }
            bouncedOnce = true;
            base.onTileCollision_RightSide(adjVector, tileNumber);
        }

        public override void WasReflected_Perfect(Vector2 reflectDirection, Player player)
        {
            // The mine becomes Unreflectable even when it is too slow, so a failed reflect below
            // speed 10 cannot be retried.
            ReflectType = ReflectType.Unreflectable;
            if (velocity.Length() < 10)
            {
                //too slow to reflect
                return;
            }
            mineTimer = 3200;
            wasReflected = true;
            // If the reflect direction is accurate toward the owner, the mine is aimed exactly at
            // the owner. Otherwise it flies along the reflect direction. Both paths use the capped
            // speed of 30.
            if (owner != null && (MIRIZODifficultyEngine.IsReflectAccurate(reflectDirection, MIRIZOUtility.NormalizedVectorFacingTarget(owner.Center, this.Center))))
            {
                velocity = (MIRIZOUtility.NormalizedVectorFacingTarget(this.Center, owner.Center)) * 30;
            }
            else
            {
                Velocity = MIRIZOUtility.SafeNormalize(reflectDirection) * 30;
            }
            MIRIZOAudioEngine.PlaySound("Warship Core Phase B Bomb Deflected", Center, 1f, -99, true);
            base.WasReflected_Perfect(reflectDirection, player);
        }

        protected override void die(bool killedByPlayer = true)
        {
            // Each explosion spawns a 384x384 explosion entity, two particles, and a MineBreaker
            // that checks for the boss once. KillMe skips all of this.
            EnemyBullet_Explosion bulletExplosion = MIRIZOEntityEngine.MakeGenericEntity<EnemyBullet_Explosion>(Center, Vector2.Zero);
            bulletExplosion.SetParameters(EXPLOSION_RADIUS * 2, EXPLOSION_RADIUS * 2, 10, true);
            // Each particle lands at a random whole-number point in the square ±192 px around the
            // centre.
            for (int i = 0; i < 2; i++)
            {
                MIRIZOParticleEngine.GetInstance().MakeParticle(new Vector2(Game1.RandomNumber.Next((int)Center.X - EXPLOSION_RADIUS, (int)Center.X + EXPLOSION_RADIUS), Game1.RandomNumber.Next((int)Center.Y - EXPLOSION_RADIUS, (int)Center.Y + EXPLOSION_RADIUS)), Vector2.Zero, 0, new Rectangle(0, 104, 52, 52), default(Vector2), Color.White, (byte)255, 0, 0, 0, 6.0f, 1.00f, 24, 4, true, Game1.RandomNumber.Next(0, 150));
            }
            MIRIZOEntityEngine.MakeGenericEntity<E_WarshipCore_MineBreaker>(Center, Vector2.Zero);

            base.die(killedByPlayer);
        }

        /// <summary>
        /// Removes the mine with a visual explosion only. It makes no explosion entity or
        /// MineBreaker, and die() is not called.
        /// </summary>
        public void KillMe()
        {
            MIRIZOParticleEngine.GetInstance().Make_Explosion(Center, 7, 6, false);
            alive = false;
        }

        private enum MineState
        {
            Idle,
            Detonate,
            Launch
        }
    }

    /// <summary>
    /// One-frame 224x224 probe made by the mine's die. On its first Update it tells each
    /// overlapping PII boss (by radius sum) that it was hit, then removes itself.
    /// </summary>
    public class E_WarshipCore_MineBreaker : Entity
    {
        public E_WarshipCore_MineBreaker()
        {
            Width = 224;
            Height = 224;
            weight = 0;
            alwaysUpdate = true;
            ignoreAllCollisions = true;
            collidesWithEntities = false;
            collidesWithTiles = false;
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            float distanceDiff = 0;

            foreach (B_WarshipCore_PII PII in MIRIZOEntityEngine.FindAllActive<B_WarshipCore_PII>())
            {
                distanceDiff = (Center - PII.Center).Length();
                if (distanceDiff < (Radius + PII.Radius))
                {
                    PII.WasHitByMineBreaker(Center, Radius, true);
                }
            }

            // Runs whether or not anything was hit, so the probe lasts exactly one update.
            alive = false;
        }
    }
}
