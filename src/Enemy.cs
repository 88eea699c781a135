/*
 * Provides the shared base for enemies: health with per-update damage limiting per source, flinch
 * and shake offsets, player targeting, and static helpers for firing bullets and bursts and making
 * particles and explosions. Damage enters through TakeDamage, either directly, through
 * TakeReflectedDamage or from an EnemyHitbox. It passes the invincibility check and the
 * limitDamage hook, is cut to what exceeds the largest hit already counted for that source this
 * update, and ends in onTakeDamage or die. Update runs the base update once plus extraUpdates more
 * times, advances flinch and shake, then clears the per-source damage totals. Initialize must run
 * before use, since it fills health and picks a target.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    public abstract class Enemy : DamagingEntity
    {
        /// <summary>
        /// Starting health for each life; Initialize copies it into health, so a subclass must set
        /// it before Initialize runs.
        /// </summary>
        protected int maxHealth = 100;
        protected int health;
        protected bool invincible;
        protected bool blocksBigShots;
        /// <summary>
        /// Number of additional base.Update passes made each Update, all with the same elapsed
        /// time; flinch and shake still advance only once.
        /// </summary>
        protected int extraUpdates;
        /// <summary>
        /// Added through MIRIZOStatsEngine when die runs with killedByPlayer true.
        /// </summary>
        protected int pointWorth;

        /// <summary>
        /// Largest damage total counted from each source since the last Update; TakeDamage applies
        /// only the part of a hit above its source's total, and Update clears all three.
        /// </summary>
        protected int damageTakenThisFrame_P1;
        protected int damageTakenThisFrame_P2;
        protected int damageTakenThisFrame_Other;

        public Enemy()
            : base()
        {
            Width = 128;
            Height = 128;
        }

        public override int GetDrawOrder()
        {
            return 200;
        }

        public int Health { get { return health; } }
        public int MaxHealth { get { return maxHealth; } }
        public bool Invincible { get { return invincible; } }
        public bool BlocksBigShots { get { return blocksBigShots; } }

        /// <summary>
        /// Draw scale of the enemy sprites: one sprite pixel is four world units.
        /// </summary>
        protected int RENDER_SCALE { get { return 4; } }

        /// <summary>
        /// Restores every per-life value so nothing from an earlier life carries over; the target
        /// is picked before base.Initialize runs.
        /// </summary>
        public override void Initialize()
        {
            health = maxHealth;
            damageTakenThisFrame_P1 = 0;
            damageTakenThisFrame_P2 = 0;
            damageTakenThisFrame_Other = 0;
            flinchTimer = 0;
            flinchVector = Vector2.Zero;

            shakeIntensity = 0;
            shakeVector = Vector2.Zero;
            desiredShakeVector = Vector2.Zero;
            degradeShaking = true;

            GetNewPlayerTarget();

            base.Initialize();
        }

        public int PointWorth { get { return pointWorth; } }
        /// <summary>
        /// Point tiers a subclass can copy into pointWorth.
        /// </summary>
        public static int PointWorth_EnemyMinor { get { return 5; } }
        public static int PointWorth_EnemyMedium { get { return 10; } }
        public static int PointWorth_EnemyMajor { get { return 25; } }
        public static int PointWorth_Boss { get { return 1000; } }

        #region PlayerTarget Stuff

        /// <summary>
        /// Filled from Game1.Player when the enemy object is constructed; the getter below falls
        /// back to Game1.Player whenever this is null.
        /// </summary>
        private Player playerTarget = Game1.Player;
        
        public Player PlayerTarget
        {
            get
            {
                if (playerTarget == null)
                {
                    return Game1.Player;
                }
                return playerTarget;
            }
        }

        /// <summary>
        /// A null argument is ignored, so the current target is kept.
        /// </summary>
        protected void SetPlayerTarget(Player newPlayerTarget)
        {
            if (newPlayerTarget != null)
            {
                playerTarget = newPlayerTarget;
            }
        }

        /// <summary>
        /// Targets Player by default; in co-op, PlayerTwo is chosen whenever
        /// MIRIZOUtility.GetRandomBool returns true.
        /// </summary>
        protected void GetNewPlayerTarget()
        {
            playerTarget = Game1.Player;

            if (Game1.IsCoop)
            {
                if (MIRIZOUtility.GetRandomBool())
                {
                    playerTarget = Game1.PlayerTwo;
                }
            }
        }

        /// <summary>
        /// Targets PlayerTwo only in co-op and only when it is strictly closer to this enemy's
        /// center than Player is; equal distances keep Player.
        /// </summary>
        protected void GetNewPlayerTarget_Nearest()
        {
            playerTarget = Game1.Player;

            if (Game1.IsCoop)
            {
                float p1Dist = (Game1.PlayerTwo.Center - this.Center).Length();
                float p2Dist = (Game1.Player.Center - this.Center).Length();
                if (p1Dist < p2Dist)
                {
                    playerTarget = Game1.PlayerTwo;
                }
            }
        }

        /// <summary>
        /// The default Unreflectable means use this enemy's own ReflectType, and if that is also
        /// Unreflectable the random pick is used. When exactly one player's AttackType matches,
        /// that player is targeted; when both or neither match, GetNewPlayerTarget picks, which
        /// outside co-op always yields Player.
        /// </summary>
        protected void GetNewPlayerTarget_MatchingReflectType(ReflectType matchType = ReflectType.Unreflectable)
        {
            if (matchType == ReflectType.Unreflectable)
            {
                matchType = this.ReflectType;

                if (matchType == ReflectType.Unreflectable)
                {
                    GetNewPlayerTarget();
                    return;
                }
            }

            bool p1Match = false;
            bool p2Match = false;

            if (Game1.Player.AttackType == matchType)
            {
                p1Match = true;
            }

            if (Game1.IsCoop)
            {
                if (Game1.PlayerTwo.AttackType == matchType)
                {
                    p2Match = true;
                }
            }

            if (p1Match && p2Match)
            {
                GetNewPlayerTarget();
            }
            else if (p1Match)
            {
                playerTarget = Game1.Player;
            }
            else if (p2Match)
            {
                playerTarget = Game1.PlayerTwo;
            }
            else
            {
                GetNewPlayerTarget();
            }
        }

        #endregion

        #region Flinching

        private const int FLINCH_TIME = 250; // The time in ms for which this enemy will flinch every time it takes damage

        private float flinchTimer; // When >0, this enemy has been damaged recently and is flinching
        private Vector2 flinchVector = Vector2.Zero; // Stores the jolt direction of the enemy when flinching

        public bool IsFlinching
        {
            get
            {
                if (flinchTimer > 0)
                {
                    return true;
                }
                return false;
            }
        }
        protected Vector2 FlinchVector { get { return flinchVector; } }

        /// <summary>
        /// Counts the timer down by elapsed milliseconds; while it stays positive the jolt gets a
        /// fresh random direction each call, passed through SafeNormalize and multiplied by 5, and
        /// at zero both are cleared. Example: a hit sets 250, and at 16 ms per update the timer
        /// reads 234, 218, … 10 over 15 updates, then goes to -6 and is cleared on the 16th.
        /// </summary>
        private void updateFlinch(float elapsedTimeMilliseconds)
        {
            flinchTimer -= elapsedTimeMilliseconds;

            if (flinchTimer <= 0)
            {
                flinchTimer = 0;
                flinchVector = Vector2.Zero;
            }
            else
            {
                flinchVector.X = Game1.RandomNumber.NextFloat() - 0.5f;
                flinchVector.Y = Game1.RandomNumber.NextFloat() - 0.5f;

                flinchVector = MIRIZOUtility.SafeNormalize(flinchVector);
                flinchVector *= 5;
            }
        }

        #endregion

        #region Shaking

        private float shakeIntensity;
        /// <summary>
        /// Writing this holds the intensity for the current update, because the setter turns off
        /// the decay; a subclass that writes it every update keeps a steady shake, and one that
        /// stops writing lets it fade.
        /// </summary>
        protected float ShakeIntensity
        {
            get { return shakeIntensity; }
            set { shakeIntensity = value; degradeShaking = false; }
        }
        private Vector2 shakeVector = Vector2.Zero;
        protected Vector2 ShakeVector { get { return shakeVector; } }
        private Vector2 desiredShakeVector = Vector2.Zero;
        private bool degradeShaking = true;

        /// <summary>
        /// Each call picks a random target offset scaled by shakeIntensity and moves shakeVector
        /// 80% of the way to it, times TimeSpeed. Unless ShakeIntensity was written since the last
        /// call, intensity then loses 10% per call at TimeSpeed 1 (10, 9, 8.1). Decay is re-armed
        /// at the end, so a single write skips only one decay step.
        /// </summary>
        private void updateShake()
        {
            desiredShakeVector.X = Game1.RandomNumber.NextFloat() - 0.5f;
            desiredShakeVector.Y = Game1.RandomNumber.NextFloat() - 0.5f;
            desiredShakeVector *= shakeIntensity;

            shakeVector = Vector2.Lerp(shakeVector, desiredShakeVector, 0.8f * MIRIZOTimeEngine.TimeSpeed);

            if (degradeShaking)
            {
                shakeIntensity = MathHelper.Lerp(shakeIntensity, 0, 0.1f * MIRIZOTimeEngine.TimeSpeed);
            }

            degradeShaking = true;
        }

        #endregion Shaking

        #region Damage / Death

        public override void WasReflected_Perfect(Vector2 reflectDirection, Player player)
        {
        }

        /// <summary>
        /// A multiplier applies only when every active player is Plucky, or every active player is
        /// ClawedGirl; a mixed co-op pair deals unmodified damage, and the product is truncated to
        /// int. The hit then goes through TakeDamage, so invincibility, death and per-update
        /// limiting all apply. The screen flash and the challenge-stadium alert run on every call,
        /// whether or not TakeDamage changed health.
        /// </summary>
        public void TakeReflectedDamage(int damageAmount, bool flashScreen = false, bool restoreFlinch = true)
        {
            if (Game1.Player is Player_Plucky && (!Game1.IsCoop || Game1.PlayerTwo is Player_Plucky))
            {
                damageAmount = (int)(damageAmount * Player_Plucky.REFLECT_DAMAGE_MODIFIER);
            }
            else if (Game1.Player is Player_ClawedGirl && (!Game1.IsCoop || Game1.PlayerTwo is Player_ClawedGirl))
            {
                damageAmount = (int)(damageAmount * Player_ClawedGirl.REFLECT_DAMAGE_MODIFIER);
            }

            MIRIZOStyleEngine.Alert_HitEnemy(12321);
            MIRIZOStyleEngine.Alert_HitEnemy(12321);
            // damageSource is null, so reflected hits go through the "other" per-frame bucket, not
            // either player's. Without restoreFlinch the hit leaves the flinch timer as it was.
            float flinchTimerBeforeHit = flinchTimer;
            TakeDamage(damageAmount, 52, Vector2.Zero, null);
            if (!restoreFlinch) { flinchTimer = flinchTimerBeforeHit; }

            if (flashScreen)
            {
                GameState_Playing.GetInstance().FlashScreen();
            }

            if (GameState_Playing.IsChallengeMode 
                && GameState_Playing.CurrentLevel != null 
                && GameState_Playing.CurrentLevel is Level_Challenge_6_stadium)
            {
                Level_Challenge_6_stadium valleyLevel = GameState_Playing.CurrentLevel as Level_Challenge_6_stadium;
                valleyLevel.Alert_SomethingCoolHappened();
            }
        }

        /// <summary>
        /// Dead enemies ignore the call, and invincible ones run invincibleHitBehaviour and lose
        /// nothing. Otherwise the amount, after limitDamage, is compared with the total already
        /// counted from the same source this update, and only the excess is applied.
        /// </summary>
        public void TakeDamage(int damageAmount, int weaponCode, Vector2 bulletDirection = default, Player damageSource = null)
        {
            if (!Alive)
            {
                return;
            }

            if (Invincible)
            {
                invincibleHitBehaviour(bulletDirection);
                MIRIZOStyleEngine.Alert_HitInvincibleEnemy();
                return;
            }

            limitDamage(ref damageAmount, weaponCode);

            // Example for one source within one update: a 30 hit applies 30 and records 30, a
            // later 50 applies only 20 and records 50, and a later 20 is ignored, so health loses
            // the largest single hit per source.
            if (damageSource == null)
            {
                if (damageAmount <= damageTakenThisFrame_Other)
                {
                    return;
                }
                else
                {
                    int newDmgTotal = damageAmount;
                    damageAmount -= damageTakenThisFrame_Other;
                    damageTakenThisFrame_Other = newDmgTotal;
                }
            }
            else if (Game1.IsCoop && damageSource == Game1.PlayerTwo)
            {
                // PlayerTwo gets its own total only in co-op; outside co-op every non-null source
                // falls to the player-one total below.
                if (damageAmount <= damageTakenThisFrame_P2)
                {
                    return;
                }
                else
                {
                    int newDmgTotal = damageAmount;
                    damageAmount -= damageTakenThisFrame_P2;
                    damageTakenThisFrame_P2 = newDmgTotal;
                }
            }
            else
            {
                if (damageAmount <= damageTakenThisFrame_P1)
                {
                    return;
                }
                else
                {
                    int newDmgTotal = damageAmount;
                    damageAmount -= damageTakenThisFrame_P1;
                    damageTakenThisFrame_P1 = newDmgTotal;
                }
            }

            MIRIZOStyleEngine.Alert_HitEnemy(weaponCode);
            
            health -= damageAmount;

            // A lethal hit clamps health to zero and calls die without starting a flinch.
            if (health <= 0)
            {
                health = 0;
                die();
            }
            else
            {
                // The sum only grows, and an applied amount can equal it only when every total was
                // zero before this hit. So onTakeDamage fires at most once between Updates, on the
                // first damaging hit (30 recorded, 30 applied), never on a top-up (50 recorded, 20
                // applied). The flinch timer still restarts on every non-lethal damaging hit.
                if (damageTakenThisFrame_P1 + damageTakenThisFrame_P2 + damageTakenThisFrame_Other <= damageAmount)
                {
                    onTakeDamage(damageAmount, bulletDirection, weaponCode);
                }

                flinchTimer = FLINCH_TIME;
            }
        }

        /// <summary>
        /// Runs before the per-update comparison, so the limited value is what gets compared and
        /// recorded.
        /// </summary>
        protected virtual void limitDamage(ref int damageAmount, int weaponCode) { } // Limits incoming damage, if desired

        /// <summary>
        /// Lets an EnemyHitbox run this enemy's invincible reaction when the hitbox itself is
        /// invincible.
        /// </summary>
        public void TriggerInvincibleHitBehaviour(Vector2 bulletDirection)
        {
            invincibleHitBehaviour(bulletDirection);
        }

        protected virtual void invincibleHitBehaviour(Vector2 bulletDirection) { }
        protected virtual void onTakeDamage(int damageAmount, Vector2 bulletDirection, int weaponCode) { }

        /// <summary>
        /// With killedByPlayer false the kill alert and the points are skipped; either way the
        /// flinch stops and the enemy is marked dead.
        /// </summary>
        protected virtual void die(bool killedByPlayer = true)
        {
            if (killedByPlayer)
            {
                MIRIZOStyleEngine.Alert_KilledEnemy();
                MIRIZOStatsEngine.AddPoints(PointWorth);
            }
            flinchTimer = 0;
            alive = false;
        }

        #endregion

        #region Bullet Firing

        protected enum DeathBulletStyle { Single, Burst, GiantBurst }

        public override void Update(float elapsedTimeMilliseconds)
        {
            base.Update(elapsedTimeMilliseconds); // Ensure there's a normal update first
            for (int i = 0; i < extraUpdates; i++)
            {
                base.Update(elapsedTimeMilliseconds);
            }

            updateFlinch(elapsedTimeMilliseconds);
            updateShake();

            // Cleared last, so the per-source window runs from the end of one Update to the end of
            // the next.
            damageTakenThisFrame_P1 = 0;
            damageTakenThisFrame_P2 = 0;
            damageTakenThisFrame_Other = 0;
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            if (MIRIZOCheatEngine.DrawHP)
            {
                // Debug health text sits 24 units above the top edge.
                MIRIZOUtility.DrawStringCentered(spriteBatch, Game1.FontDebug, Health.ToString(), new Vector2(Center.X, MinY - 24), Color.White);
            }

            if (MIRIZOCheatEngine.DrawHitboxes)
            {
                base.Draw(spriteBatch);
            }
        }

        /// <summary>
        /// Bullets fire from burstCenter in directions measured from straight up (0, -1), each
        /// spawned positionOffset units out; the aim point 512 units out only supplies the
        /// direction. degreeOffset is a fraction of the spacing between bullets, and the shots make
        /// no sound or particle.
        /// </summary>
        public static void FireBulletBurst(Vector2 burstCenter, int positionOffset, int bulletCount, int bulletSpeed, int degreesMin, int degreesMax, ReflectType burstColour, float degreeOffset = 0, BulletStyle bulletStyle = BulletStyle.Ball96)
        {
            // A span of 360 or more gives an even ring: 12 bullets are 30 degrees apart, and
            // degreeOffset 0.5 turns the whole ring by 15 degrees.
            if (degreesMax - degreesMin >= 360)
            {
                float anglePer = 360.0f / bulletCount;
                float angleOffset = anglePer * degreeOffset;
                Vector2 shotDirection = Vector2.Zero;

                for (int i = 0; i < bulletCount; i++)
                {
                    shotDirection = Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(MathHelper.ToRadians(angleOffset + (anglePer * i))));
                    FireBullet(burstCenter + (shotDirection * positionOffset), burstCenter + (shotDirection * 512), false, bulletSpeed, bulletStyle, burstColour, 0, null, false);
                }
            }
            else
            {
                // This branch fires 2 × (bulletCount / 2) + 1 bullets, so an even count gains one
                // (4 becomes 5). They are centred on the middle of the range and spaced by half
                // the span over bulletCountMod, which puts the outer ones on degreesMin and
                // degreesMax: 5 over 0..90 land at 0, 22.5, 45, 67.5 and 90.
                int bulletCountMod = (int)(bulletCount / 2.0f);
                float baseAngle = MathHelper.Lerp(degreesMin, degreesMax, 0.5f);
                float totalAngle = (degreesMax - degreesMin) / 2.0f;
                float angleOffset = totalAngle / bulletCountMod * degreeOffset;
                Vector2 shotDirection = Vector2.Zero;

                for (int i = -bulletCountMod; i <= bulletCountMod; i++)
                {
                    shotDirection = Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(MathHelper.ToRadians(angleOffset + baseAngle) + (MathHelper.ToRadians(totalAngle / bulletCountMod) * i)));
                    FireBullet(burstCenter + (shotDirection * positionOffset), burstCenter + (shotDirection * 512), false, bulletSpeed, bulletStyle, burstColour, 0, null, false);
                }
            }
        }

        /// <summary>
        /// Builds one EnemyBullet_Generic. Cheat flags may first force it unreflectable or shrink
        /// it one size; Ball256, Ball32, Blast32 and any other unlisted style stay as they are.
        /// </summary>
        public static void FireBullet(Vector2 shotOrigin, Vector2 shotTarget, bool variance, int shotSpeed, BulletStyle bulletStyle, ReflectType reflectType, int extraUpdates = 0, string cueName = "AUTO", bool makeParticle = true)
        {
            // Cheat things first
            if (MIRIZOCheatEngine.CheatsEnabled)
            {
                if (MIRIZOCheatEngine.UnreflectableBullets)
                {
                    reflectType = ReflectType.Unreflectable;
                }

                if (MIRIZOCheatEngine.TinyBullets)
                {
                    switch (bulletStyle)
                    {
                        case BulletStyle.Ball128:
                            bulletStyle = BulletStyle.Ball96;
                            break;

                        case BulletStyle.Ball96:
                            bulletStyle = BulletStyle.Ball64;
                            break;

                        case BulletStyle.Ball64:
                            bulletStyle = BulletStyle.Ball32;
                            break;

                        case BulletStyle.Blast128:
                            bulletStyle = BulletStyle.Blast96;
                            break;

                        case BulletStyle.Blast96:
                            bulletStyle = BulletStyle.Blast64;
                            break;

                        case BulletStyle.Blast64:
                            bulletStyle = BulletStyle.Blast32;
                            break;
                    }
                }
            }

            // Now fire bullet
            Vector2 direction = MIRIZOUtility.NormalizedVectorFacingTarget(shotOrigin, shotTarget);

            if (variance)
            {
                // Jitter applies only to targets at least 320 units away, turning the shot by
                // Next(-50, 50) tenths of a degree, about five degrees either way.
                if ((shotOrigin - shotTarget).Length() >= 320)
                {
                    direction = Vector2.Transform(direction, Matrix.CreateRotationZ(MathHelper.ToRadians(Game1.RandomNumber.Next(-50, 50) * 0.1f)));
                }
            }

            direction *= shotSpeed;

            // Example: shotSpeed 40 gives a length-40 vector, rescaled to 30; speeds of 30 or less
            // pass unchanged.
            if (direction.Length() > 30)
            {
                direction = MIRIZOUtility.SafeNormalize(direction) * 30;
            }

            EnemyBullet_Generic shot = MIRIZOEntityEngine.MakeGenericEntity<EnemyBullet_Generic>(shotOrigin, direction);
            shot.SetProperties(bulletStyle, reflectType, extraUpdates);

            // A null or empty cue plays nothing. "AUTO" picks the cue from the style as it stands
            // after any cheat shrink, and only Ball256 and Blast128 play with the big-shot flag; a
            // named cue always plays with it off.
            if (!string.IsNullOrEmpty(cueName))
            {
                bool isBig = false;

                if (cueName == "AUTO")
                {
                    if (bulletStyle == BulletStyle.Ball256 || bulletStyle == BulletStyle.Blast128)
                    {
                        cueName = "Generic Shoot Big Bullet";
                        isBig = true;
                    }
                    else if (bulletStyle == BulletStyle.Ball128 
                        || bulletStyle == BulletStyle.Ball96 
                        || bulletStyle == BulletStyle.Ball64 
                        || bulletStyle == BulletStyle.Ball32)
                    {
                        cueName = "Generic Shoot Round Bullet";
                    }
                    else
                    {
                        cueName = "Generic Shoot";
                    }
                }

                MIRIZOAudioEngine.PlaySound(cueName, shotOrigin, 1.0f, -99f, isBig);
            }

            if (makeParticle)
            {
                MakeBulletParticle(shotOrigin, MIRIZOUtility.SafeNormalize(direction), bulletStyle, reflectType);
            }
        }

        /// <summary>
        /// Does nothing unless the DeathBullets cheat flag is set; fires from this enemy's center
        /// unless overridePosition is given.
        /// </summary>
        protected void fireDeathBullets(DeathBulletStyle deathBulletStyle, ReflectType reflectType = ReflectType.Unreflectable, Vector2? overridePosition = null)
        {
            if (!MIRIZOCheatEngine.DeathBullets)
            {
                return;
            }

            Vector2 firePosition = this.Center;

            if (overridePosition.HasValue)
            {
                firePosition = overridePosition.Value;
            }

            if (deathBulletStyle == DeathBulletStyle.Single)
            {
                // Retargets this enemy as a side effect, preferring a player whose attack type
                // matches the bullet; the single shot uses aim jitter and makes no particle.
                GetNewPlayerTarget_MatchingReflectType(reflectType);
                FireBullet(firePosition, PlayerTarget.Center, true, Game1.RandomNumber.Next(5, 10), BulletStyle.Ball96, reflectType, 0, "AUTO", false);
            }
            else if (deathBulletStyle == DeathBulletStyle.GiantBurst)
            {
                // Two 12-bullet rings in the two colours, in random order: the inner one 32 units
                // out at full speed, the outer one 96 units out at three quarters speed (8 becomes
                // 6). The outer ring is turned half a spacing (15 degrees), so its bullets sit
                // between the inner ones.
                ReflectType burstType0 = ReflectType.Purple;
                ReflectType burstType1 = ReflectType.Yellow;
                if (MIRIZOUtility.GetRandomBool())
                {
                    burstType0 = ReflectType.Yellow;
                    burstType1 = ReflectType.Purple;
                }

                int speed = Game1.RandomNumber.Next(7, 11);
                float degreeOffset = Game1.RandomNumber.NextFloat();

                FireBulletBurst(firePosition, 32, 12, speed, 0, 360, burstType0, degreeOffset, BulletStyle.Ball96);
                FireBulletBurst(firePosition, 96, 12, (int)((float)speed * 0.75f), 0, 360, burstType1, degreeOffset + 0.5f, BulletStyle.Ball96);
            }
            else
            {
                // The count is the difficulty's enum value plus 2, kept within 3 to 5, so a value
                // of 0 still fires 3 and any value from 3 up fires 5.
                int bulletCount = (int)MathHelper.Clamp((int)MIRIZODifficultyEngine.CurrentDifficulty + 2, 3, 5);
                FireBulletBurst(firePosition, 64, bulletCount, Game1.RandomNumber.Next(5, 10), 0, 360, reflectType, Game1.RandomNumber.NextFloat(), BulletStyle.Ball96);
            }
        }

        #endregion

        #region Helper Functions

        /// <summary>
        /// Picks the small or large strip of the texture and moves down one strip height per colour
        /// value; a large style with colour value 2 starts at Y 452 + 2 × 24 = 500. The particle
        /// drifts backwards along the shot at speed 4, faces the shot and dies when its animation
        /// ends. bulletParticleSpeed is passed in the scale slot.
        /// </summary>
        protected static void MakeBulletParticle(Vector2 particlePosition, Vector2 particleDirection, BulletStyle bulletStyle, ReflectType bulletColour)
        {
            Rectangle bulletParticleRect = new Rectangle(0, 404, 40, 16);
            float bulletParticleSpeed = 4.0f;
            if (bulletStyle == BulletStyle.Blast128 || bulletStyle == BulletStyle.Ball128 || bulletStyle == BulletStyle.Ball256)
            {
                bulletParticleRect = new Rectangle(0, 452, 66, 24);
                bulletParticleSpeed = 3.5f;

                if (bulletStyle == BulletStyle.Ball256)
                {
                    bulletParticleSpeed = 5.0f;
                }
            }

            bulletParticleRect.Y += (bulletParticleRect.Height * (int)bulletColour);

            MIRIZOParticleEngine.GetInstance().MakeParticle(
                particlePosition, // position
                particleDirection * -4.0f, // speed
                0, // weight
                bulletParticleRect, // texCoords
                null, // origin
                Color.White, // colour
                255, // alpha
                0, // fade speed
                MIRIZOUtility.Vector2ToRadians(particleDirection), // rotation
                0, // rotation speed
                bulletParticleSpeed, // scale
                1, // scale factor
                24, // fps
                4, // last animation frame
                true, // dies when the animation ends
                0, // launch delay
                -1, // lifetime (none)
                false, // in background
                false); // ignores custom gravity
        }

        /// <summary>
        /// A harmful explosion is a 256 by 256 EnemyBullet_Explosion entity. A harmless one is only
        /// particles and a sound, plus a camera shake when the center is within three quarters of
        /// the view width of the camera center, e.g. 1440 units for a 1920-wide view.
        /// </summary>
        public static void MakeMissileExplosion(Vector2 center, bool isHarmful)
        {
            if (isHarmful)
            {
                EnemyBullet_Explosion explosion = MIRIZOEntityEngine.MakeGenericEntity<EnemyBullet_Explosion>(center, Vector2.Zero);
                explosion.SetParameters(256, 256, 10, true, 1f);
            }
            else
            {
                MIRIZOParticleEngine.GetInstance().Make_Explosion(center, 5, 6.7875f, true);
                MIRIZOAudioEngine.PlayCommonSound_ExplosionSmall(center);

                if ((center - Game1.Camera.Center).Length() < Game1.Camera.ViewArea.Width * 0.75f)
                {
                    GameState_Playing.Camera.Shake(32.0f, 0.95f);
                }
            }
        }

        /// <summary>
        /// Only Game1.Player is consulted, even in co-op. MatchPlayer copies that player's
        /// AttackType, or Purple when it is Unreflectable; OppositePlayer gives Purple for Yellow
        /// and Yellow for anything else, Unreflectable included. Purple and Yellow are fixed, and
        /// every other value gives Unreflectable.
        /// </summary>
        public static ReflectType DetermineReflectType(BulletReflectProperties reflectProperties)
        {
            ReflectType colour = ReflectType.Unreflectable; // This is the "not set" colour

            if (reflectProperties == BulletReflectProperties.MatchPlayer)
            {
                if (Game1.Player.AttackType == ReflectType.Unreflectable)
                {
                    return ReflectType.Purple;
                }

                return Game1.Player.AttackType;
            }
            else if (reflectProperties == BulletReflectProperties.OppositePlayer)
            {
                if (Game1.Player.AttackType == ReflectType.Yellow)
                {
                    return ReflectType.Purple;
                }
                else
                {
                    return ReflectType.Yellow;
                }
            }
            else if (reflectProperties == BulletReflectProperties.Purple)
            {
                colour = ReflectType.Purple;
            }
            else if (reflectProperties == BulletReflectProperties.Yellow)
            {
                colour = ReflectType.Yellow;
            }
            else
            {
                colour = ReflectType.Unreflectable;
            }

            return colour;
        }

        #endregion
    }
}
