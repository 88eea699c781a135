/*
 * Controls a moving platform that has no collisions and is invincible at the entity level. It
 * eases along X toward TargetX and keeps its own float health pool. Damage comes in through
 * Command_TakeDamage. Once health falls to zero or below, Die sets off an explosion and calls the
 * overridable killHitboxes and spawnWreck hooks. Each update also computes shake and flinch
 * vectors from health for subclasses to use when drawing. Low health triggers the
 * MakeDamageParticles hook.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Steamworks;

namespace Bleed_II
{
    public class WE_Coop_VehiclePlatform : WorldEntity
    {
        protected Texture2D spriteSheet;

        private const float MOVE_SPEED = 10f;
        private const float MAX_HEALTH = 20;
        private const float HEALTH_REGEN_PERCENT = 0.25f;
        private float health = MAX_HEALTH;

        private float targetX;

        protected Vector2 drawOriginOffset = Vector2.Zero;
        private Vector2 desiredShakeVector = Vector2.Zero;
        protected Vector2 shakeVector = Vector2.Zero;

        protected float flinchTimer;
        protected float flinchIntensity;
        protected Vector2 flinchVector = Vector2.Zero;

        public WE_Coop_VehiclePlatform() : base()
        {
            Width = 64;
            Height = 64;

            alwaysUpdate = true;
            alwaysDraw = true;

            isInvincible = true;

            ignoreAllCollisions = true;
            collidesWithEntities = false;
            collidesWithTiles = false;
        }

        /// <summary>
        /// Always true, so Die always calls spawnWreck.
        /// </summary>
        private bool SPAWN_WRECK_ON_DEATH => true;

        protected override void loadContent()
        {
            spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/2_coop");

            base.loadContent();
        }

        public virtual int GetLaserBlockerHeight()
        {
            return 96;
        }

        public Vector2 DrawOrigin => Center + drawOriginOffset;

        public float TargetX
        {
            get => targetX;
            set => targetX = value;
        }

        public override void Initialize()
        {
            // Starts moving right at full MOVE_SPEED.
            velocity.X = MOVE_SPEED;
            health = MAX_HEALTH;
            base.Initialize();
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            // Aims for 10% of the gap, clamped to ±10. A gap of 300 px gives 30, cut to 10; a gap
            // of 40 px gives 4. The actual velocity then eases 2.5% per update toward that value.
            float targetXVelocity = MathHelper.Clamp(MathHelper.Lerp(Center.X, TargetX, 0.1f) - Center.X, -MOVE_SPEED, MOVE_SPEED);

            // Approaches target new X
            float newXVelocity = MathHelper.Lerp(velocity.X, targetXVelocity, 0.025f * MIRIZOTimeEngine.TimeSpeed);
            velocity.X = newXVelocity;

            // Any TargetX at or left of center snaps the platform onto it and zeroes velocity, so
            // movement only settles from the left.
            if (Center.X >= targetX)
            {
                center.X = targetX;
                velocity = Vector2.Zero;
            }

            // Regeneration only lifts health toward 25% of max (5). It closes 1% of the gap per
            // update and never goes above 5.
            if (health < MAX_HEALTH * HEALTH_REGEN_PERCENT)
                health = MathHelper.Lerp(health, MAX_HEALTH * HEALTH_REGEN_PERCENT, 0.01f * MIRIZOTimeEngine.TimeSpeed);

            // Update Parent
            base.Update(elapsedTimeMilliseconds);

            // Shake
            desiredShakeVector.X = 0;
            // Vertical shake target is random within ±6 px; horizontal shake is always 0.
            desiredShakeVector.Y = (Game1.RandomNumber.NextFloat() - 0.5f) * 12f;

            shakeVector = Vector2.Lerp(shakeVector, desiredShakeVector, 0.5f * MIRIZOTimeEngine.TimeSpeed);
            // Flinch decays 5% per update between bursts.
            flinchIntensity = MathHelper.Lerp(flinchIntensity, 0.0f, 0.05f * MIRIZOTimeEngine.TimeSpeed);

            flinchTimer += elapsedTimeMilliseconds;

            if (flinchTimer >= 500)
            {
                // Intensity is 8 at or below 25% health, falling linearly to 2 at full health. At
                // 10 health, 0.5 - 0.25 = 0.25 gives 6.
                flinchIntensity = MathHelper.Lerp(8f, 0.0f, MathHelper.Clamp((health / MAX_HEALTH) - HEALTH_REGEN_PERCENT, 0.0f, 1f));

                // Compares health with MOVE_SPEED, so particles appear while health is below 10.
                if (health < MOVE_SPEED)
                    MakeDamageParticles();

                flinchTimer = Game1.RandomNumber.Next(250, 400);

                // Lower health makes the next wait shorter, since the timer counts up to 500. Full
                // health restarts at 0 for 500 ms. At 10 health it restarts at 125–199 for about
                // 300–375 ms.
                flinchTimer *= 1 - (health / MAX_HEALTH);
            }

            flinchVector.X = Game1.RandomNumber.NextFloat() - 0.5f;
            flinchVector.Y = Game1.RandomNumber.NextFloat() - 0.5f;

            // A fresh random direction is taken every update and scaled by the current intensity.
            flinchVector = MIRIZOUtility.SafeNormalize(flinchVector);
            flinchVector *= flinchIntensity;
        }

        protected virtual void MakeDamageParticles() { }

        public void Command_Die()
        {
            // Goes through the same screen-edge check, so it can be ignored.
            Command_TakeDamage(9999);
        }

        public void Command_TakeDamage(int damage)
        {
            // Damage is dropped while center is within 256 px of the view's padded left edge.
            if (Center.X < Game1.Camera.ViewArea.Left + Game1.Camera.Padding_Horizontal + 256)
                return;

            health -= damage;

            if (health <= 0)
            {
                Die();
            }
        }

        public virtual void Die()
        {
            // Keeps a second lethal hit from exploding or spawning a wreck again.
            if (!Alive)
                return;

            killHitboxes();

            alive = false;
            // The explosion sits 256 px left of center at the bottom edge, with size 256.
            Boss.MakeParticle_FinalExplosion(new Vector2(Center.X - 256, MaxY), false, 16 * 16, true, 0, true, false);

            if (SPAWN_WRECK_ON_DEATH)
                spawnWreck();
        }

        protected virtual void killHitboxes() { }

        protected virtual void spawnWreck() { }

        /// <summary>
        /// Removes the platform with no Alive check, explosion or wreck.
        /// </summary>
        public void KillMe()
        {
            killHitboxes();
            alive = false;
        }
    }
}
