/*
 * Base class for versus-mode projectiles. Each bullet updates every frame and collides with
 * entities and tiles. It dies on touching any tile except number 6, a bullet-blocking volume, an
 * enemy, an enemy hitbox or a world entity. Initialize makes the host player the owner, so any
 * SetOwner call must come after it or it is overwritten. Owner decides which player hitboxes and
 * bullets it can collide with. Update runs extra movement passes and removes bullets far outside
 * the camera view.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II.VersusMode
{
    public abstract class VersusBullet : Entity
    {
        #region --- Private fields ---

        /// <summary>
        /// Passed through Damage to every TakeDamage or WasHit call this bullet makes.
        /// </summary>
        protected int damage = 5;
        /// <summary>
        /// Number of additional base Update passes per frame, each with the same elapsed time. For
        /// example, 2 gives up to three passes a frame.
        /// </summary>
        protected int extraUpdates;
        /// <summary>
        /// Forwarded to the targets' damage methods; zero unless a subclass changes it.
        /// </summary>
        protected int weaponCode;
        private Player owner;

        #endregion

        public VersusBullet()
        {
            weaponCode = 0;
            alwaysUpdate = true;
            collidesWithEntities = true;
            collidesWithTiles = true;
        }

        public override int GetDrawOrder()
        {
            return 400;
        }

        public int Damage => damage;
        public int ExtraUpdates => extraUpdates;
        public int WeaponCode => weaponCode;

        #region --- Multiplayer variables and functions ---

        /// <summary>
        /// The Player who fired this bullet. Default is the host.
        /// </summary>
        public Player Owner => owner;

        /// <summary>
        /// Used to set an explicit owner. Intended for use by child AIs which run the Player.CheckWeaponFire function.
        /// </summary>
        public void SetOwner(Player owner)
        {
            this.owner = owner;
        }

        /// <summary>
        /// Simply safeguards against accessing from outside the spritesheet that is tied to this entity's owner.
        /// </summary>
        protected Texture2D OwnerSpriteSheet
        {
            get
            {
                // Falls back to the host's sheet when no owner is set, such as before Initialize
                // or after SetOwner(null).
                if (owner != null)
                {
                    return owner.SpriteSheet;
                }
                else
                {
                    return Game1.Player.SpriteSheet;
                }
            }
        }

        /// <summary>
        /// We simplify matters a lot by setting the host as the default bullet owner.
        /// </summary>
        public override void Initialize()
        {
            SetOwner(Game1.Player);
            base.Initialize();
        }

        #endregion

        protected override bool isRelevant(Entity entity)
        {
            // Owners are compared by reference, so a bullet skips its own owner's hitbox and
            // bullets from the same owner. Enemies, enemy hitboxes, world entities and blocking
            // volumes are always candidates, and base.isRelevant must also agree.
            return ((entity is PlayerHitbox && ((PlayerHitbox)entity).Owner != Owner)
                || (entity is VersusBullet && ((VersusBullet)entity).Owner != Owner)
                || entity is Enemy
                || entity is EnemyHitbox
                || entity is WorldEntity
                || entity is BlockingVolume)
                && base.isRelevant(entity);
        }

        protected override void onCollision(Entity other, Vector2 adjVector)
        {
            // A blocking volume that does not block bullets matches no later branch, so the bullet
            // passes through it.
            if (other is BlockingVolume
                && ((BlockingVolume)other).BlocksBullets
                && Alive)
            {
                die(true);
                return;
            }

            // Damage is dealt before the Alive check; a bullet that died earlier this step never gets
            // here, as the collision loop of Entity stops once it is dead.
            if (other is Enemy)
            {
                ((Enemy)other).TakeDamage(Damage, weaponCode, velocity, Owner);
                if (Alive)
                {
                    // Tells die whether the target was invincible, so subclasses can react
                    // differently; the bullet dies either way.
                    die(((Enemy)other).Invincible);
                }
            }
            else if (other is EnemyHitbox)
            {
                ((EnemyHitbox)other).TakeDamage(Damage, weaponCode, velocity, Owner);
                if (Alive)
                {
                    die(((EnemyHitbox)other).Invincible);
                }
            }
            else if (other is WorldEntity)
            {
                ((WorldEntity)other).WasHit(Damage, weaponCode, velocity);
                if (Alive)
                {
                    die(((WorldEntity)other).IsInvincible);
                }
            }
        }

        protected override void onTileCollision_Ceiling(Vector2 adjVector, int tileNumber)
        {
            // Tile 6 is the only tile number that lets the bullet pass; the same rule holds on
            // every side.
            if (tileNumber != 6)
            {
                die(true);
            }
        }

        protected override void onTileCollision_Floor(Vector2 adjVector, int tileNumber)
        {
            if (tileNumber != 6)
            {
                die(true);
            }
        }

        protected override void onTileCollision_LeftSide(Vector2 adjVector, int tileNumber)
        {
            if (tileNumber != 6)
            {
                die(true);
            }
        }

        protected override void onTileCollision_RightSide(Vector2 adjVector, int tileNumber)
        {
            if (tileNumber != 6)
            {
                die(true);
            }
        }

        /// <summary>
        /// Only clears alive here; subclass overrides can use the flag from the collision handlers.
        /// </summary>
        protected virtual void die(bool hitInvincibleEnemy)
        {
            alive = false;
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            base.Update(elapsedTimeMilliseconds);

            // Stops early once a pass kills the bullet, so no further passes run after it has
            // died.
            for (int i = 0; i < extraUpdates; ++i)
            {
                if (!Alive)
                {
                    break;
                }
                base.Update(elapsedTimeMilliseconds);
            }

            // Uses a 640-unit margin on each side of the view. With ViewArea.Left at 1000, a
            // bullet whose MaxX is 359 dies, and one at 360 lives.
            if (MaxX < GameState_Playing.Camera.ViewArea.Left - 640
                || MinX > GameState_Playing.Camera.ViewArea.Right + 640
                || MaxY < GameState_Playing.Camera.ViewArea.Top - 640
                || MinY > GameState_Playing.Camera.ViewArea.Bottom + 640)
            {
                alive = false;
            }
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // Bullets are invisible unless hitbox drawing is switched on; then a translucent blue
            // marker is drawn at Center.
            if (!MIRIZOCheatEngine.DrawHitboxes)
                return;

            spriteBatch.Draw(Game1.Empty, this.Center, null, new Color(0, 0, 128, 128), 0, Vector2.One, new Vector2(Width / 2, Height / 2), SpriteEffects.None, 0);
        }
    }
}
