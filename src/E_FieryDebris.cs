/*
 * Drives a burning debris enemy that flies under its own velocity with zero weight and explodes on
 * any tile contact. It also destroys itself and any E_InvaderBase within reach. SetDebrisSize
 * picks a small or large variant, and size, health, draw order, flame scale, flame speed and death
 * effects all follow from it. Initialize always resets to small, so a large piece must call
 * SetDebrisSize(true) afterwards. Update animates the flame and spins the debris. It despawns
 * pieces that stay out of the camera's horizontal span for 4000 ms or fall far below or behind the
 * view, then checks for nearby invaders.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bleed_II
{
    public class E_FieryDebris : Enemy
    {
        int LIFE_TIME
        {
            get
            {
                return 4000;
            }
        }

        float rotationSpeedRad;
        float lifeTimer;
        int debrisIndexX;

        public E_FieryDebris()
            : base()
        {
            Width = 80;
            Height = 80;
            weight = 0f;

            maxHealth = 16;
            damage = 10;
            alwaysUpdate = true;
            alwaysDraw = true;

            collidesWithEntities = false;
            collidesWithTiles = true;
        }

        /// <summary>
        /// Large debris uses order 495 and small debris uses 545, so the two sizes layer at
        /// different depths relative to other entities.
        /// </summary>
        public override int GetDrawOrder()
        {
            if (IsLarge)
            {
                return 495;
            }
            return 545;
        }

        public override void Initialize()
        {
            SetDebrisSize(false);
            // Random whole-degree starting angle from 0 to 359.
            debrisRotationRad = MathHelper.ToRadians(Game1.RandomNumber.Next(0, 360));
            // Next(125, 250) * 0.01 gives 1.25 to 2.49 degrees, converted to radians. Update
            // subtracts this per frame, scaled by time speed.
            rotationSpeedRad = MathHelper.ToRadians(Game1.RandomNumber.Next(125, 250) * 0.01f);
            onGround = false;
            onWall = false;
            lifeTimer = LIFE_TIME;

            base.Initialize();
        }

        bool IsLarge
        {
            get
            {
                // Derived from the sprite index. Small pieces draw indices 0 to 2 and large pieces
                // draw 3 or 4, so the index alone records the size.
                if (debrisIndexX <= 2)
                {
                    return false;
                }
                return true;
            }
        }

        float fireScale
        {
            get
            {
                if (IsLarge)
                {
                    return 4.2f;
                }
                return 2.6f;
            }
        }

        int FPS
        {
            get
            {
                if (IsLarge)
                {
                    return 18;
                }
                return 22;
            }
        }

        float fireAnimTimer;
        int fireAnimFrameX;
        public void SetDebrisSize(bool isLarge)
        {
            if (isLarge)
            {
                Width = 112;
                Height = 112;
                // Next(3, 5) excludes 5, so large debris uses index 3 or 4.
                debrisIndexX = Game1.RandomNumber.Next(3, 5);
                maxHealth = 22;
            }
            else
            {
                Width = 64;
                Height = 64;
                debrisIndexX = Game1.RandomNumber.Next(0, 3);
                maxHealth = 8;
            }
            // Refills health after the maximum changes, so switching size mid-life also restores
            // full health.
            health = MaxHealth;
        }

        float debrisRotationRad = 0;
        public override void Update(float elapsedTimeMilliseconds)
        {

            // Set every frame so the shake offset used when drawing stays at a constant intensity.
            ShakeIntensity = 8f;
            fireAnimTimer += elapsedTimeMilliseconds;
            if (fireAnimTimer >= 1000 / FPS)
            {
                ++fireAnimFrameX;
                if (fireAnimFrameX > 3)
                {
                    fireAnimFrameX = 0;
                }
                fireAnimTimer = 0;
            }
           

            debrisRotationRad -= rotationSpeedRad * MIRIZOTimeEngine.TimeSpeed;
            base.Update(elapsedTimeMilliseconds);

            {
                // The life timer is refilled while the centre lies horizontally inside the view.
                // It only drains while the piece is off to either side, and 4000 ms of continuous
                // absence removes it.
                if (Center.X > Game1.Camera.ViewArea.Left && Center.X < Game1.Camera.ViewArea.Right)
                {
                    //active
                    lifeTimer = LIFE_TIME;
                }
                else
                {
                    lifeTimer -= elapsedTimeMilliseconds;
                    if (lifeTimer <= 0)
                    {
                        alive = false;
                    }
                }
            }
            {
                //leave world delete
                if (Center.Y > Game1.Camera.ViewArea.Bottom + 40 * 16)
                {
                    alive = false;
                }
                if (Center.X < Game1.Camera.ViewArea.Left - 40 * 32)
                {
                    alive = false;
                }
            }

            // Skipped if the piece was removed above. This stops a despawned piece from destroying
            // invaders on the same frame.
            if (alive)
            {
                List<E_InvaderBase> invaders = MIRIZOEntityEngine.FindAllActive<E_InvaderBase>();
                foreach (E_InvaderBase invader in invaders)
                {
                    // Any active invader whose centre is closer than twice this piece's radius is
                    // hit. The debris dies without crediting the player and the invader is told it
                    // was struck.
                    if ((invader.Center - Center).Length() < Radius * 2)
                    {
                        //kill
                        die(false);
                        invader.WasHitByDebris();
                    }
                }
            }
        }

        /// <summary>
        /// Each of the four tile collision handlers ends the debris with no player credit, so no
        /// death bullets fire and the level is not alerted.
        /// </summary>
        protected override void onTileCollision_Ceiling(Vector2 adjVector, int tileNumber)
        {
            die(false);
        }

        protected override void onTileCollision_Floor(Vector2 adjVector, int tileNumber)
        {
            die(false);
        }

        protected override void onTileCollision_LeftSide(Vector2 adjVector, int tileNumber)
        {
            die(false);
        }

        protected override void onTileCollision_RightSide(Vector2 adjVector, int tileNumber)
        {
            die(false);
        }

        protected override void die(bool killedByPlayer = true)
        {
            if (killedByPlayer)
            {
                fireDeathBullets(DeathBulletStyle.Single, ReflectType.Yellow);
            }

            // Only a player kill reports to the launch level, through a type check on the current
            // level.
            if (killedByPlayer)
            {
                Level level = GameState_Playing.CurrentLevel;
                if (level != null)
                {
                    if (level is Level_4_launch_3)
                    {
                        ((Level_4_launch_3)level).Alert_KilledRespawningEnemy();
                    }
                }
            }

            if (IsLarge)
            {
                // Large pieces shake the camera and make one medium explosion. Small pieces
                // instead make two small explosions offset 24 px in random directions.
                Game1.Camera.Shake(20f, 0.95f);
                MIRIZOParticleEngine.GetInstance().Make_Explosion(Center, 2, 5f, false);
                MIRIZOAudioEngine.PlaySound("Explosion Medium", Center, 0.9f, -99f, true);
            }
            else
            {
                //special explosions
                Vector2 randomPosOffset = Vector2.Zero;
                for (int a = 0; a < 2; ++a)
                {
                    randomPosOffset = MIRIZOUtility.GetRandomVector2();
                    MIRIZOParticleEngine.GetInstance().Make_SmallExplosion(Center + randomPosOffset * 24, randomPosOffset * 2f, false, 0);
                }
                MIRIZOAudioEngine.PlaySound("Explosion Small", Center, 0.9f, -99f, false);
                
            }
            base.die(killedByPlayer);
        }

        /// <summary>
        /// Ends the piece by clearing alive directly, bypassing die, so no explosion, sound or
        /// bullets are produced.
        /// </summary>
        public void KillMe()
        {
            alive = false;
        }

        float FireRotationRad
        {
            get
            {
                // The flame points along the direction of travel and trails behind the moving
                // debris.
                return MIRIZOUtility.Vector2ToRadians(Velocity);
            }
        }

        Vector2 DrawCenter
        {
            get
            {
                return Center + FlinchVector + ShakeVector;
            }
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // The flame frame is 62x94, stepping 62 px per frame from x = 776. It pivots 25 px
            // from its top and is drawn at the shaken centre without the flinch offset that the
            // debris body uses.
            spriteBatch.Draw(MIRIZOResource.TextureEnemy, Center + ShakeVector,
                new Rectangle(776 + (fireAnimFrameX * 62), 459, 62, 94),
                Color.White, FireRotationRad, new Vector2(62 / 2f, 25f), fireScale, SpriteEffects.None, 0f);

            // The debris sprite is 44x48, stepping 44 px per index from x = 780. It is drawn at
            // scale 4 around its centre (22, 24).
            spriteBatch.Draw(MIRIZOResource.TextureEnemy, DrawCenter,
                new Rectangle(780 + debrisIndexX * (11 * 4), 554, 11 * 4, 4 * 12),
                Color.White, debrisRotationRad, new Vector2(11 * 4 / 2f, 6 * 4), 4, SpriteEffects.None, 0f);

            base.Draw(spriteBatch);
        }
    }
}
