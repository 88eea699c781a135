/*
 * Brief kick hitbox lasting 80 ms that damages each touched enemy, hitbox owner or world object
 * once, along its velocity. The first Update after any hit spawns a single impact particle thrown
 * roughly along the owner's movement. The kick ends when the timer runs out or KillMe is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Bleed_II
{
    class PlayerBullet_Kick : PlayerBullet
    {



        /// <summary>
        /// Lifetime in ms; Initialize restores it for each kick.
        /// </summary>
        private const int KICK_LIFE_TIME = 80;


         /// <summary>
         /// Makes the impact particle appear once per kick, however many targets are hit.
         /// </summary>
         private bool playedHitEffect;

         private float kickLifeTimer = KICK_LIFE_TIME;
         private List<Entity> alreadyHitList = new List<Entity>();
        public PlayerBullet_Kick() : base()
        {
            weaponCode = 5;
            Width = 160;
            Height = 160;
            this.damage = 12;
            this.collidesWithTiles = false;
            
        }

        public override void Initialize()
        {
            alreadyHitList.Clear();
            kickLifeTimer = KICK_LIFE_TIME;
            this.playedHitEffect = false;
            base.Initialize();
        }

        /// <summary>
        /// Same once-per-target rules as the swipe projectile: hitboxes count by owner, and those
        /// with no owner are skipped.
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
            // Fires on the Update after onCollision records its first target. The direction is the
            // owner's normalized velocity rotated by a random -45 to 44 degrees. The particle
            // starts 64 units out along it and moves at 4 times that vector.
            if (this.alreadyHitList.Count > 0 && !this.playedHitEffect)
            {
                Vector2 pVelocity = Vector2.Transform(MIRIZOUtility.SafeNormalize(this.Owner.Velocity), Matrix.CreateRotationZ(MathHelper.ToRadians(Game1.RandomNumber.Next(-45, 45))));
                int colorCoefficient = 0;
                // Yellow owners use the sprite 38 pixels lower.
                if (this.Owner.AttackType == ReflectType.Yellow) colorCoefficient = 38;

                MIRIZOParticleEngine.GetInstance().MakeParticle(
                    this.Center + (pVelocity * 64), pVelocity * 4,
                    0, new Rectangle(784, 296 + colorCoefficient, 48, 38), new Vector2(24, 36), Color.White, 255,
                    0, MIRIZOUtility.Vector2ToRadians(pVelocity), 0, 5, 1, 24, 4, true, 0
                    );

                this.playedHitEffect = true;
            }

            kickLifeTimer -= elapsedTimeMilliseconds;
            base.Update(elapsedTimeMilliseconds);
            // The timer is checked after base.Update, so the expiring frame still gets its base
            // update before alive is cleared.
            if(kickLifeTimer <= 0)
            {
                this.alive = false;
            }
        }
        /// <summary>
        /// Ends the kick at once by clearing alive and emptying the timer.
        /// </summary>
        public void KillMe()
        {
            this.alive = false;
            this.kickLifeTimer = 0;
        }
    }
}
