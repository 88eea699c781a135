/*
 * Travelling katana slash. For its first 200 ms it loops frames 0-1 and drops a half-alpha
 * afterimage on each frame tick; after that it slows by 25% per tick, plays on up to frame 4 and
 * disappears. Each enemy, hitbox owner or world object it touches is damaged once, pushed along
 * its velocity.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Bleed_II
{
    public class PlayerBullet_Katana_SwipeProjectile : PlayerBullet
    {
        //bullet is a spritesheet animation that is 5 frames long
        private const int FPS = 64;

        private int animFrameX;
        private float animTimer;
        /// <summary>
        /// Remaining travel time in ms, clamped so it never goes below 0; reaching 0 switches
        /// Update to the fade-out phase.
        /// </summary>
        float lifeTimer = 200;

        private List<Entity> alreadyHitList = new List<Entity>();

        public PlayerBullet_Katana_SwipeProjectile() : base()
        {
            weaponCode = 4;
            Width = 192;
            Height = 192;
            this.damage = 10;
            collidesWithTiles = false;
            // Initialize leaves extraUpdates alone, so this constructor value stays.
            this.extraUpdates = 1;
        }
        public override void Initialize()
        {
            alreadyHitList.Clear();
            lifeTimer = 200;
            animFrameX = 0;
            animTimer = 0;

            base.Initialize();
        }

        /// <summary>
        /// Separate ifs, not else-if, so an object matching several types meets each check, but
        /// alreadyHitList stops a second hit on the same object.
        /// </summary>
        protected override void onCollision(Entity other, Vector2 adjVector)
        {
            if (other is Enemy)
            {
                if (this.alreadyHitList.Contains(other)) { return; }
                this.alreadyHitList.Add((Enemy)other);
                ((Enemy)other).TakeDamage(this.Damage, this.weaponCode, this.velocity, this.Owner);
            }
            if (other is EnemyHitbox)
            {
                if (((EnemyHitbox)other).Owner == null) return; //intangible
                if (this.alreadyHitList.Contains(((EnemyHitbox)other).Owner)) { return; }
                this.alreadyHitList.Add(((EnemyHitbox)other).Owner);
                ((EnemyHitbox)other).TakeDamage(this.Damage, this.weaponCode, this.velocity, this.Owner);
            }
            if (other is WorldEntity)
            {
                if (this.alreadyHitList.Contains(other)) { return; }
                this.alreadyHitList.Add((WorldEntity)other);
                ((WorldEntity)other).WasHit(this.Damage, this.weaponCode, this.velocity);
            }
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            if(this.lifeTimer > 0)
            {
                this.lifeTimer -= elapsedTimeMilliseconds;
                if (this.lifeTimer <= 0) this.lifeTimer = 0;
            }


            this.animTimer += elapsedTimeMilliseconds;
            if (this.animTimer > 1000 / FPS)
            {
                this.animTimer = 0;

                this.animFrameX++;

                // Travel phase: the afterimage is placed one velocity step ahead, and frames wrap
                // from 1 back to 0.
                if (this.lifeTimer > 0)
                {
                    MIRIZOParticleEngine.GetInstance().MakeParticle(this.Center + this.velocity, Vector2.Zero,
                        0, new Rectangle(314, 254, 52, 32), new Vector2(26, 26), Color.White, 128, 24, MIRIZOUtility.Vector2ToRadians(this.velocity), 0, 6, 1.025f, 0, 0
                        );

                    if (this.animFrameX > 1) this.animFrameX = 0;
                }
                else
                {
                    // Fade phase: each tick scales speed by 0.75 and advances a frame. Starting
                    // from frame 1 it shows 2, 3 and 4, and the tick that reaches 5 clears alive.
                    velocity *= 0.75f;
                    if (this.animFrameX > 4) this.alive = false;
                }
            }
            
            base.Update(elapsedTimeMilliseconds);
        }


        public override void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(OwnerSpriteSheet, this.Center, new Rectangle(animFrameX * 52, 460, 52, 32), Color.White, MIRIZOUtility.Vector2ToRadians(this.Velocity),
                new Vector2(26, 26), 6, SpriteEffects.None, 0);
            base.Draw(spriteBatch);
        }
    }
}
