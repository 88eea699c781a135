/*
 * Tracks near misses around the player: a 320 by 320 box kept centred on the owner that reports a
 * touching Enemy, EnemyHitbox or EnemyBullet as a dodged attack. Update runs the inherited entity
 * update only after the cooldown has run out, and only while the owner is in a non-blast dodge or
 * while Plucky is double-jumping. Each detection calls the style engine's alert and restarts a 200
 * ms cooldown. During that cooldown IsActive is true and the debug box turns red.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    public class DodgeDetector : Entity
    {
        private Player owner = null;

        /// <summary>
        /// Counted down by elapsed milliseconds in Update; while it is above zero the inherited
        /// update is skipped.
        /// </summary>
        private const int DETECTION_COOLDOWN_TIME = 200;
        private float cooldownTimer = 0f;

        public DodgeDetector(Player owner)
        {
            this.owner = owner;

            Width = 320;
            Height = 320;

            weight = 0f;

            collidesWithEntities = true;
            collidesWithTiles = false;

            Initialize();
        }
        public override void Initialize()
        {
            cooldownTimer = 0f;

            base.Initialize();
        }
        protected override bool isRelevant(Entity entity)
        {
            return (((entity is Enemy) || (entity is EnemyHitbox) ||
                    (entity is EnemyBullet))
                && base.isRelevant(entity));
        }
        protected override void onCollision(Entity other, Vector2 adjVector)
        {
            MIRIZOStyleEngine.Alert_DodgedAttack();

            cooldownTimer = DETECTION_COOLDOWN_TIME;
        }

        public bool IsActive
        {
            get
            {
                if (cooldownTimer > 0f) { return true; }

                return false;
            }
        }
        public override void Update(float elapsedTimeMilliseconds)
        {
            // Recentred before any branch so the box follows the owner even during the cooldown.
            this.center = owner.Center;

            if (cooldownTimer > 0f)
            {
                cooldownTimer -= elapsedTimeMilliseconds;
            }
            else
            {
                if (owner.DodgeEngine.InDodge && !(owner.DodgeEngine.CurrentDodge is Dodge_Blast))
                {
                    base.Update(elapsedTimeMilliseconds);
                }
                // Extra code for Plucky, because her displacement 
                // on Fire double-jump will mostly leave the dodge-bubble behind and thus will not detect much
                // (unless an update is called,
                // hence listed beneath the other code, so as not to call an update twice)
                else if (owner is Player_Plucky && ((Player_Plucky)owner).IsInDoubleJump)
                {
                    base.Update(elapsedTimeMilliseconds);
                }
            }
        }
        public override void Draw(SpriteBatch spriteBatch)
        {
            if (!MIRIZOCheatEngine.DrawHitboxes) { return; }

            if (cooldownTimer <= 0f)
            {
                // Green marks a detector that is ready; the red branch below marks the cooldown.
                spriteBatch.Draw(Game1.Empty, new Rectangle((int)MinX, (int)MinY, Width, Height),
                    new Color(0, 128, 0, 128));
            }
            else
            {
                spriteBatch.Draw(Game1.Empty, new Rectangle((int)MinX, (int)MinY, Width, Height),
                    new Color(128, 0, 0, 128));
            }
        }
    }
}
