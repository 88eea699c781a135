/*
 * A single destructible block that blocks the player until shot to zero health. It then passes
 * through three states in Update: broken, where it is invisible and not blocking until
 * respawnTimer runs out, and respawning, where Draw grows it from nothing over REGROW_TIME. After
 * that it blocks again with full health. wasHit only counts hits while the block is solid. Each
 * hit also sets a shake that Update turns into a random offset which decays every update.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II.EndlessMode
{
    /// <summary>
    /// One block of a WE_OrganicRegenBlockField. It blocks the player and drifts with the
    /// velocity it was made with. Shot to nothing, it lets the player through, then grows back
    /// (IsRespawning) and blocks again.
    /// </summary>
    public class WE_OrganicRegenBlock : WorldEntity
    {
        /// <summary>
        /// Health is refilled from this table in Initialize and whenever a regrow finishes.
        /// </summary>
        int[] _blockHealth = new int[] { 6, 7, 8, 9 };
        /// <summary>
        /// Milliseconds a broken block stays gone before it starts to regrow.
        /// </summary>
        int[] _respawnDelay = new int[] { 2200, 1900, 1600, 1400 };
        /// <summary>
        /// Milliseconds of regrowth; Draw also divides by it to get the growing scale.
        /// </summary>
        int REGROW_TIME { get { return 600; } }

        private int health;
        private float respawnTimer;
        private float regrowTimer;
        private bool isBroken;
        private bool isRespawning;
        private Vector2 flinchVector = Vector2.Zero;
        private float flinchAmount;

        /// <summary>
        /// Width and height of a block in pixels; fields are laid out in whole blocks.
        /// </summary>
        public static int DIMENSIONS { get { return 64; } }

        public WE_OrganicRegenBlock()
        {
            Width = DIMENSIONS;
            Height = DIMENSIONS;
            collidesWithEntities = false;
            collidesWithTiles = false;
            wallJumpable = true;
            blocksBigShots = false;
            blocksPlayer = true;
            ignoreAllCollisions = false;
        }

        public override int GetDrawOrder()
        {
            // Far below LayerDrawOrder.Enemy, so the block is drawn behind entities on the usual
            // layers.
            return -4400;
        }

        public override void Initialize()
        {
            Width = DIMENSIONS;
            Height = DIMENSIONS;
            blocksPlayer = true;
            health = MIRIZODifficultyEngine.GetValue(_blockHealth);
            isBroken = false;
            isRespawning = false;
            respawnTimer = 0;
            regrowTimer = 0;
            flinchVector = Vector2.Zero;
            flinchAmount = 0;
            // Initialize turns alwaysUpdate off, so SetAlwaysUpdate_On only holds if called after
            // Initialize.
            alwaysUpdate = false;
            base.Initialize();
        }

        /// <summary>
        /// True while the block grows back after being shot away.
        /// </summary>
        public bool IsRespawning
        {
            get { return isRespawning; }
        }

        public void SetAlwaysUpdate_On()
        {
            alwaysUpdate = true;
        }

        public void SetAlwaysUpdate_Off()
        {
            alwaysUpdate = false;
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            // base.Update runs before the state changes, so a state change shows from the next
            // update.
            base.Update(elapsedTimeMilliseconds);

            if (isBroken)
            {
                respawnTimer -= elapsedTimeMilliseconds;
                if (respawnTimer <= 0)
                {
                    isBroken = false;
                    isRespawning = true;
                    regrowTimer = 0;
                }
            }
            else if (isRespawning)
            {
                regrowTimer += elapsedTimeMilliseconds;
                if (regrowTimer >= REGROW_TIME)
                {
                    isRespawning = false;
                    // Blocking returns only once fully grown; while regrowing, the player passes
                    // through and hits are ignored.
                    blocksPlayer = true;
                    health = MIRIZODifficultyEngine.GetValue(_blockHealth);
                }
            }

            // Each update shakes the block in a random direction of length flinchAmount. That
            // length decays 12.5% per update: 4, 3.5, about 3.06, and so on.
            flinchVector.X = Game1.RandomNumber.NextFloat() - 0.5f;
            flinchVector.Y = Game1.RandomNumber.NextFloat() - 0.5f;
            flinchVector = MIRIZOUtility.SafeNormalize(flinchVector) * flinchAmount;
            flinchAmount = MathHelper.Lerp(flinchAmount, 0, 0.125f * MIRIZOTimeEngine.TimeSpeed);
        }

        protected override void wasHit(int damageAmount, int weaponCode, Vector2 bulletDirection)
        {
            // While broken or regrowing, hits cause no damage, no shake and no base hit handling.
            if (!blocksPlayer)
                return;

            base.wasHit(damageAmount, weaponCode, bulletDirection);
            flinchAmount = 4;
            // With 6 health and 2 damage per hit, the third hit breaks the block.
            health -= damageAmount;
            if (health <= 0)
            {
                breakBlock();
            }
        }

        private void breakBlock()
        {
            MIRIZOAudioEngine.PlaySound("Crawling Core Dirt Block Break", Center, 0.8f, -99);
            MIRIZOParticleEngine.GetInstance().MakeParticle(Center, Vector2.Zero, -0.5f, new Rectangle(52, 0, 26, 26), null, new Color(150, 60, 90), 160, 0, Game1.RandomNumber.Next(0, 360), Game1.RandomNumber.Next(-4, 5), 3f, 1.01f, 13, 6, true, 0, -1, true, false);
            blocksPlayer = false;
            isBroken = true;
            isRespawning = false;
            // With a 2200 ms delay followed by 600 ms of regrowth, the block blocks again 2.8
            // seconds after breaking.
            respawnTimer = MIRIZODifficultyEngine.GetValue(_respawnDelay);
        }

        public void KillMe()
        {
            this.alive = false;
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            float scale = 1f;
            if (isBroken)
                scale = 0f;
            else if (isRespawning)
                scale = MathHelper.Clamp(regrowTimer / REGROW_TIME, 0f, 1f);

            if (scale > 0f)
            {
                int size = (int)(DIMENSIONS * scale);
                Vector2 drawCenter = Center + flinchVector;
                // A solid square of the block colour, centred on the shaken centre, the same
                // colour as the break particles.
                spriteBatch.Draw(Game1.Empty, new Rectangle((int)drawCenter.X - size / 2, (int)drawCenter.Y - size / 2, size, size), new Color(150, 60, 90));
            }
            base.Draw(spriteBatch);
        }
    }
}
