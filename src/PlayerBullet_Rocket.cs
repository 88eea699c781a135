/*
 * Runs a player rocket that speeds up every frame up to a cap, trails smoke and, on hitting
 * anything, spawns two overlapping explosions that carry its real damage. Update sets range and
 * velocity, runs the smoke emitter and a three-frame animation, then calls base.Update for
 * movement. Hits come back through onCollision, which calls die, and die makes the explosions and
 * effects before base.die.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System;
using Steamworks;

namespace Bleed_II
{
    public class PlayerBullet_Rocket : PlayerBullet
    {
        /// <summary>
        /// Each frame adds 15 % of the current velocity, so a rocket with zero velocity never
        /// starts moving.
        /// </summary>
        const float SPEED_INCREASE_FACTOR = 1.15f;
        const int MAX_SPEED = 30;
        
        private float fxTimer = 0;
        private float animTimer = 0;
        private int animFrameX = 0;

        //==============================
        public PlayerBullet_Rocket() : base()
        {
            weaponCode = 7;

            Width = 40;
            Height = 40;

            // Contact damage is only 1; the explosions in die deal 46 and 23.
            damage = 1;
            extraUpdates = 0;
        }

        //==============================
        public override void Initialize()
        {
            fxTimer = 0;
            animTimer = 0;
            animFrameX = 0;

            base.Initialize();
        }

        //==============================
        public override void Update(float elapsedTimeMilliseconds)
        {
            //Range
            extraUpdates = 1;
            
            //Acceleration
            Vector2 addVel = velocity * SPEED_INCREASE_FACTOR - velocity;
            // TimeSpeed scales the gain. At speed 10 and time speed 1 the speed goes 11.5, 13.2
            // and so on, and passes the cap of 30 on the eighth frame.
            velocity += addVel * MIRIZOTimeEngine.TimeSpeed;
            if (velocity.Length() > MAX_SPEED)
            {
                // Keeps the direction and clamps the length to MAX_SPEED.
                velocity = MIRIZOUtility.SafeNormalize(velocity) * MAX_SPEED;
            }
            
            //Emitter
            fxTimer += elapsedTimeMilliseconds;
            // A smoke puff spawns after more than 15 ms: 48 units behind the rocket plus a random
            // 24-unit offset, drifting backward at speed 2, turned by a random −16 to 15 degrees.
            if (fxTimer > 15)
            {
                fxTimer = 0;
                MIRIZOParticleEngine.GetInstance().MakeParticle(
                    Center - MIRIZOUtility.SafeNormalize(Velocity) * 48f + MIRIZOUtility.GetRandomVector2() * 24f,
                    Vector2.Transform(MIRIZOUtility.SafeNormalize(-Velocity) *2, 
                    Matrix.CreateRotationZ(MathHelper.ToRadians(Game1.RandomNumber.Next(-16, 16)))),
                    -0.25f,
                    new Rectangle(392,578,18,18), null, Color.White, 255, 0, MathHelper.ToRadians(Game1.RandomNumber.Next(0, 360)), 0, 4, 1, 72, 6, true, 0, -1, true);
            }
            
            //Animation
            animTimer += elapsedTimeMilliseconds;
            // Cycles frames 0, 1 and 2, advancing after more than 41 ms.
            if (animTimer > 41)
            {
                animTimer = 0;
                animFrameX += 1;
                if (animFrameX > 2)
                {
                    animFrameX = 0;
                }
            }

            base.Update(elapsedTimeMilliseconds);
        }

        //==============================
        protected override void onCollision(Entity other, Vector2 adjVector)
        {
            // The Alive check keeps a bullet-blocking volume from exploding an already dead
            // rocket; enemies, hitboxes and world entities explode it on contact.
            if (other is BlockingVolume && ((BlockingVolume)other).BlocksBullets)
            {
                if (Alive)
                {
                    die(false);
                }
            }
            else if (other is Enemy || other is EnemyHitbox || other is WorldEntity)
            {
                die(false);
            }
        }

        //==============================
        protected override void die(bool hitInvincibleEnemy)
        {
            //Normal explosion.
            PlayerBullet_Explosion pbex = MIRIZOEntityEngine.MakeGenericEntity<PlayerBullet_Explosion>(Center, MIRIZOUtility.SafeNormalize(Velocity));
            // Main blast: 256 by 256 with 46 damage, followed by the special-interaction check.
            pbex.SetParameters(256, 256, 46, weaponCode);
            pbex.SetOwner(Owner);
            pbex.CheckForSpecialInteractions(0, false);
            
            //Extra explosion.
            pbex = MIRIZOEntityEngine.MakeGenericEntity<PlayerBullet_Explosion>(Center, MIRIZOUtility.SafeNormalize(Velocity));
            // Outer blast twice as wide at half damage, with the same weapon code.
            pbex.SetParameters(512, 512, 23, weaponCode);
            pbex.SetOwner(Owner);

            MIRIZOParticleEngine.GetInstance().MakeParticle(Center, Vector2.Zero, 0, new Rectangle(104, 52, 52, 52), null, new Color(248, 248, 96), 128, 20, 0, 0, 9, 1.025f, 22, 2, true, 0, -1, true, true);
            Vector2 randVector = Vector2.Zero;
            MIRIZOParticleEngine.GetInstance().MakeParticle(Center, Vector2.Zero, 0, new Rectangle(0, 104, 52, 52), null, Color.White, 255, 0, 0, 0, 6, 1, 24, 4);
            // Five debris particles start 64 to 127 units out, each using one of two sprites with
            // even odds.
            for (int i = 0; i < 5; i += 1)
            {
                randVector = MIRIZOUtility.GetRandomVector2();
                if (Game1.RandomNumber.Next(0, 2) == 0)
                {
                    MIRIZOParticleEngine.GetInstance().MakeParticle(Center + randVector * Game1.RandomNumber.Next(64, 128), randVector * 4, new Rectangle(26, 26, 26, 26), 28, 7);
                }
                else
                {
                    MIRIZOParticleEngine.GetInstance().MakeParticle(Center + randVector * Game1.RandomNumber.Next(64, 128), randVector * 4, new Rectangle(162, 156, 18, 18), 24, 6);
                }
            }

            MIRIZOAudioEngine.PlayCommonSound_ExplosionSmall(Center);
            Game1.Camera.Shake(40, 0.9f);

            base.die(hitInvincibleEnemy);
        }

        //==============================
        public override void Draw(SpriteBatch spriteBatch)
        {
            // Frame X is 216 + 16 × animFrameX on the owner's sheet; origin (8,19) is the centre
            // of the 16 by 38 frame, rotated to face Velocity and drawn at 4.5 times size.
            spriteBatch.Draw(OwnerSpriteSheet, Center, new Rectangle(216 + animFrameX * 16, 536, 16, 38), Color.White, MIRIZOUtility.Vector2ToRadians(Velocity), new Vector2(8, 19), 4.5f, SpriteEffects.None, 0);
            base.Draw(spriteBatch);
        }
    }
}
