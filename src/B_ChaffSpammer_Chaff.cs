/*
 * Runs one spinning chaff projectile for the chaff-spammer boss, in a normal or a tough variant
 * that differ in health, draw order, spin direction, sprite cell and smoke tint. Initialize rolls
 * a random cruising speed cap, and clears the tough flag and pushed state. MarkTough therefore
 * only lasts if it is called after Initialize. PushMe sets a new velocity and a separate cap, and
 * Update bleeds off any speed above the active cap. A chaff that drifts 256 px outside the boss
 * room is removed silently, unless DontCheckOutOfBoundsThisFrame was called before that frame's
 * Update.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    public class B_ChaffSpammer_Chaff : Boss
    {
        private Texture2D spriteSheet;

        /// <summary>
        /// Cruising speed cap, re-rolled on every Initialize.
        /// </summary>
        private float MAX_SPEED_NORMAL = 1.5f;
        /// <summary>
        /// Speed cap used once PushMe has run; each push overwrites it.
        /// </summary>
        private float MAX_SPEED_PUSHED = 9f;
        private float rotationRad;
        private bool pushed;
        private bool isTough;

        /// <summary>
        /// One-frame opt-out flag; Update sets it back to true at its end.
        /// </summary>
        private bool checkOutOfBounds = true;

        /// <summary>
        /// Stats come from the difficulty engine, and Initialize re-reads them. The chaff ignores
        /// both tiles and other entities, so it moves only by its velocity.
        /// </summary>
        public B_ChaffSpammer_Chaff()
        {
            Width = 46;
            Height = 46;
            weight = 0;
            maxHealth = MIRIZODifficultyEngine.GetValue(B_ChaffSpammer._chaffHealthNormal);
            damage = MIRIZODifficultyEngine.GetValue(B_ChaffSpammer._chaffDamage);
            knockback = 5;

            alwaysUpdate = true;
            collidesWithEntities = false;
            collidesWithTiles = false;
            blocksBigShots = false;
        }

        public override int GetDrawOrder()
        {
            // Tough chaff get a higher draw order than normal chaff.
            return (isTough == true ? 5500 : 5000);
        }

        protected override void loadContent()
        {
            spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/4_chaffSpammer");

            base.loadContent();
        }

        public override void Initialize()
        {
            maxHealth = MIRIZODifficultyEngine.GetValue(B_ChaffSpammer._chaffHealthNormal);
            damage = MIRIZODifficultyEngine.GetValue(B_ChaffSpammer._chaffDamage);
            isTough = false;
            pushed = false;

            // The roll is in tenths of a pixel per step, so a roll of 15 gives a cap of 1.5.
            MAX_SPEED_NORMAL = Game1.RandomNumber.Next(
                MIRIZODifficultyEngine.GetValue(B_ChaffSpammer._chaffMinSpeed),
                MIRIZODifficultyEngine.GetValue(B_ChaffSpammer._chaffMaxSpeed)) * 0.1f;

            // One-in-four chance of a faster Chaff.
            if (MIRIZOUtility.GetRandomBool(25) == true)
            {
                // The fast band starts at twice the minimum and reaches past three times the
                // maximum, so with bounds of 10 and 20 it runs from 2.0 to roughly 6.0.
                MAX_SPEED_NORMAL = Game1.RandomNumber.Next(
                    MIRIZODifficultyEngine.GetValue(B_ChaffSpammer._chaffMinSpeed) * 2,
                    MIRIZODifficultyEngine.GetValue(B_ChaffSpammer._chaffMaxSpeed) * 3) * 0.1f;
            }

            // Random starting angle in whole degrees, so chaff do not spin in sync.
            rotationRad = MathHelper.ToRadians(Game1.RandomNumber.Next(0, 360));

            base.Initialize();
        }

        /// <summary>
        /// Replaces the velocity outright instead of adding to it. If the new velocity is longer
        /// than pushSpeed, Update decays it down to that cap. Pushed stays set until the next
        /// Initialize.
        /// </summary>
        public void PushMe(Vector2 pushVector, float pushSpeed)
        {
            velocity = pushVector;

            MAX_SPEED_PUSHED = pushSpeed;
            pushed = true;
        }

        /// <summary>
        /// Refills health to the new, tougher maximum so the upgrade counts at once.
        /// </summary>
        public void MarkTough()
        {
            isTough = true;
            maxHealth = MIRIZODifficultyEngine.GetValue(B_ChaffSpammer._chaffHealthTough);
            health = maxHealth;
        }

        public void DontCheckOutOfBoundsThisFrame() { checkOutOfBounds = false; }

        public override void Update(float elapsedTimeMilliseconds)
        {
            // The active cap is the pushed cap after any push, and the cruising cap otherwise.
            float CURRENT_TARGET_SPEED = 0f;
            if (pushed == true)
            {
                CURRENT_TARGET_SPEED = MAX_SPEED_PUSHED;
            }
            else
            {
                CURRENT_TARGET_SPEED = MAX_SPEED_NORMAL;
            }

            // This branch only slows the chaff down. A chaff already at or under the cap keeps its
            // velocity unchanged and is never sped up.
            if (Velocity.Length() > CURRENT_TARGET_SPEED)
            {
                // This is v = v × (1 − 0.05 × TimeSpeed). At TimeSpeed 1, a speed of 10 becomes
                // 9.5.
                velocity += (velocity * 0.95f - velocity) * MIRIZOTimeEngine.TimeSpeed;

                // If one decay step overshoots below the cap, the speed snaps back up to exactly
                // the cap, keeping the same direction.
                if (Velocity.Length() < CURRENT_TARGET_SPEED)
                { velocity = MIRIZOUtility.SafeNormalize(Velocity) * CURRENT_TARGET_SPEED; }
            }

            // Both variants turn 1.5° per time-scaled step, but in opposite directions.
            if (isTough == true)
            { rotationRad += MathHelper.ToRadians(1.5f) * MIRIZOTimeEngine.TimeSpeed; }
            else
            { rotationRad -= MathHelper.ToRadians(1.5f) * MIRIZOTimeEngine.TimeSpeed; }

            base.Update(elapsedTimeMilliseconds);

            // die(false) plays no hit sound, so off-screen removal stays silent.
            if (checkOutOfBounds == true)
            {
                // OOB: disappear.
                if (Center.X < BossRoom_MinX - 256 ||
                    Center.X > BossRoom_MaxX + 256 ||
                    Center.Y < BossRoom_MinY - 256 ||
                    Center.Y > BossRoom_MaxY + 256)
                { die(false); }
            }
            // Re-arming here limits DontCheckOutOfBoundsThisFrame to a single Update.
            checkOutOfBounds = true;
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            if (isTough == true)
            {
                // Sprite cells are 28 px wide and sit 32 px apart. The tough cell starts at x = 32
                // and the normal one at x = 0. The origin at (14, 14) centres the cell, and scale
                // 4 draws it at 112 px.
                spriteBatch.Draw(spriteSheet, Center + FlinchVector,
                    new Rectangle?(new Rectangle(1 * (8 * 4), 0, 7 * 4, 7 * 4)),
                    Color.White, rotationRad, new Vector2(3.5f * 4, 3.5f * 4), 4, SpriteEffects.None, 0.0f);
            }
            else
            {
                spriteBatch.Draw(spriteSheet, Center + FlinchVector,
                    new Rectangle?(new Rectangle(0 * (8 * 4), 0, 7 * 4, 7 * 4)),
                    Color.White, rotationRad, new Vector2(3.5f * 4, 3.5f * 4), 4, SpriteEffects.None, 0.0f);
            }

            base.Draw(spriteBatch);
        }

        /// <summary>
        /// Only weapon code 7 is touched. Its hits below 46 are set to 6, so 30 becomes 6 and 3
        /// becomes 6, while 46 or more passes through unchanged.
        /// </summary>
        protected override void limitDamage(ref int damageAmount, int weaponCode)
        {
            // Block upgrade 2.
            if (weaponCode == 7 && damageAmount < 10 * 4 + 6)
            { damageAmount = (2 * 3); }
        }

        /// <summary>
        /// Goes through die(false), so the hit sound plays only when makeNoise asks for it.
        /// </summary>
        public void KillMe(bool makeNoise)
        {
            if (makeNoise == true)
            {
                MIRIZOAudioEngine.PlaySound("Chaff Spammer Get Hit",
                    Center, 1, -99);
            }

            die(false);
        }

        /// <summary>
        /// Smoke always spawns. The hit sound depends on killedByPlayer, which defaults to true
        /// when die is called with no argument.
        /// </summary>
        protected override void die(bool killedByPlayer = true)
        {
            MakeParticle_ColouredSmoke(Center, Vector2.Zero, 255, 0f, 1f);

            if (killedByPlayer == true)
            {
                MIRIZOAudioEngine.PlaySound("Chaff Spammer Get Hit",
                    Center, 1, -99);
            }

            base.die(killedByPlayer);
        }

        /// <summary>
        /// Yellowish tint for tough chaff and pink for normal ones, matching the two sprite cells.
        /// </summary>
        private Color ParticleColour
        {
            get
            {
                if (isTough == true)
                { return new Color(255, 255, 80); }
                else
                { return new Color(255, 128, 255); }
            }
        }

        /// <summary>
        /// Spawns two overlapping particles with the same random rotation. One is a tinted cell and
        /// the other is a white cell from a lower row of the sheet.
        /// </summary>
        public void MakeParticle_ColouredSmoke(Vector2 particleCenter, Vector2 particleVelocity, byte alpha = 255, float fadeSpeed = 0f, float scaleFactor = 1f)
        {
            float rotation = MathHelper.ToRadians(Game1.RandomNumber.Next(0, 360));

            MIRIZOParticleEngine.GetInstance().MakeParticle(
                particleCenter,
                particleVelocity, 0f, new Rectangle(26, 0, 26, 26),
                null, ParticleColour, alpha, fadeSpeed, rotation, 0f, 4f, scaleFactor, 22, 7, true);

            MIRIZOParticleEngine.GetInstance().MakeParticle(
                particleCenter,
                particleVelocity, 0f, new Rectangle(26, 174, 26, 26),
                null, Color.White, alpha, fadeSpeed, rotation, 0f, 4f, scaleFactor, 22, 4, true);
        }
    }
}
