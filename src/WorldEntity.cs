/*
 * Base for stationary world objects: it sets large non-moving defaults, exposes blocking flags,
 * filters incoming hits and draws a debug hitbox. Wall-jumping and big-shot blocking are reported
 * false whenever the object does not block the player. WasHit drops hits on dead, invincible or
 * already-hit objects before calling the overridable wasHit. Update clears the hit flag after the
 * base update, so at most one hit lands per update cycle. Draw shows nothing unless hitbox drawing
 * is switched on.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Design;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Bleed_II
{
    public abstract class WorldEntity : ReflectableEntity
    {
        protected bool isInvincible;

        protected bool blocksPlayer = true; //Defaults to true.
        
        protected bool wallJumpable;
        protected bool blocksBigShots;
        private bool wasHitThisFrame; //placed here so I can let AngryShield decide if it wants to reflect or not

        /// <summary>
        /// The defaults give a 128 px square with zero weight and no collision passes. Subclasses
        /// replace them in their own constructors, which run after this one.
        /// </summary>
        public WorldEntity()
        {
            this.Width = 128;
            this.Height = 128;

            this.weight = 0;

            this.collidesWithEntities = false;
            this.collidesWithTiles = false;
            this.ignoreAllCollisions = false;
        }

        /// <summary>
        /// The empty body means a perfect reflection has no effect on the object itself.
        /// </summary>
        public override void WasReflected_Perfect(Vector2 reflectDirection, Player player)
        {
            //provide no default reaction; these should accociate a GrabBag to refelct off of
            //but worldEntities DO handle collisions directly for anything besides parallel pipe
        }


        public bool IsInvincible
        {
            get
            {
                return this.isInvincible;
            }
        }

        public bool BlocksPlayer
        {
            get
            {
                return this.blocksPlayer;
            }
        }

        public bool WallJumpable
        {
            get
            {
                if (!BlocksPlayer)
                    return false;
                return this.wallJumpable;
            }
        }

        public bool BlocksBigShots
        {
            get
            {
                if (!BlocksPlayer)
                    return false;
                return this.blocksBigShots;
            }
        }

        /// <summary>
        /// The hit flag is set only after wasHit returns, and only when every check passes, so a
        /// rejected hit does not use up the object's one hit for this cycle.
        /// </summary>
        public void WasHit(int damageAmount, int weaponCode, Vector2 bulletDirection)
        {
            if (!this.Alive)
                return;

            if (this.wasHitThisFrame)
                return;

            if (this.IsInvincible)
            {
                return;
            }

            this.wasHit(damageAmount, weaponCode, bulletDirection);
            this.wasHitThisFrame = true;
        }

        protected virtual void wasHit(int damageAmount, int weaponCode, Vector2 bulletDirection)
        {
            MIRIZOStyleEngine.Alert_HitWorldEntity(weaponCode);
        }


        public override void Update(float elapsedTimeMilliseconds)
        {
            base.Update(elapsedTimeMilliseconds);
            this.wasHitThisFrame = false;
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            if (MIRIZOCheatEngine.DrawHitboxes == false)
                return;

            // Unreflectable objects get a translucent blue box scaled by half their size. Other
            // reflect types use the base hitbox drawing.
            if (ReflectType == ReflectType.Unreflectable)
            {
                spriteBatch.Draw(
                    Game1.Empty,
                    Center,
                    null,
                    new Color(96, 96, 192, 128),
                    0.0f,
                    Vector2.One,
                    new Vector2(Width / 2, Height / 2),
                    SpriteEffects.None,
                    0
                );
            }
            else
                base.Draw(spriteBatch);
        }
    }
} // Bleed_II
