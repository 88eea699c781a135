/*
 * Charged bullet fired by Valentine's special weapon. It tests entities itself with a 96-unit
 * square hitbox, while its Width and Height stay at the 40-unit tile size. Each Update clamps
 * velocity and runs the move-and-collide step once, plus extraUpdates more times. It then advances
 * a two-frame animation and removes the bullet once it is 1024 units past the camera view. Entity
 * hits go to onCollision with a push vector from simulatedCheckForCollisions. On death it damages
 * every eligible enemy in a circle, spawns break and shockwave particles and plays a sound, with
 * the colour from SetBulletColour choosing texture rows.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace Bleed_II
{
    public class SpecialPlayerBullet_Valentine:PlayerBullet
    {
        private ReflectType bulletColour;

        private int animFrameX;
        private float animTimer;

        private const int TILE_HITBOX_DIMENSIONS = 40;
        private const int ENTITY_HITBOX_DIMENSIONS = 96;
        /// <summary>
        /// Combined radius for circle tests: 96*0.5 + 40*0.5 = 68. It is used both for the distance
        /// check before the box test and for the area damage.
        /// </summary>
        private const float ENTITY_HITBOX_RADIUS = ENTITY_HITBOX_DIMENSIONS*0.5f + TILE_HITBOX_DIMENSIONS*0.5f;

        public SpecialPlayerBullet_Valentine():base()
        {
            this.weaponCode = 77777;
            this.Width = TILE_HITBOX_DIMENSIONS;
            this.Height = TILE_HITBOX_DIMENSIONS;
            // simulatedBaseUpdate tests entities itself, using the 96-unit box below instead of
            // the 40-unit Width and Height.
            this.collidesWithEntities = false;
            this.collidesWithTiles = true;
            this.damage = 12;
            // With one extra update, Update runs the move-and-collide step twice per frame.
            this.extraUpdates = 1;
        }

        /// <summary>
        /// These four bounds form a 96-unit square around Center, the box used against entities.
        /// </summary>
        private float simulatedMinX
        {
            get
            {
                return Center.X - ENTITY_HITBOX_DIMENSIONS * 0.5f;
            }
        }

        private float simulatedMaxX
        {
            get
            {
                return Center.X + ENTITY_HITBOX_DIMENSIONS * 0.5f;
            }
        }

        private float simulatedMinY
        {
            get
            {
                return Center.Y - ENTITY_HITBOX_DIMENSIONS * 0.5f;
            }
        }

        private float simulatedMaxY
        {
            get
            {
                return Center.Y + ENTITY_HITBOX_DIMENSIONS * 0.5f;
            }
        }

        public void SetBulletColour(ReflectType bulletColour)
        {
            this.bulletColour = bulletColour;
        }

        private int textureOffset
        {
            get
            {
                // Yellow selects the second texture row; every other colour uses the first.
                if (this.bulletColour == ReflectType.Yellow)
                {
                    return 1;
                }

                return 0;
            }
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            if (!Alive)
            {
                return;
            }

            // Each axis is clamped to ±30 separately, so a diagonal velocity can reach about 42
            // units in length.
            if (this.velocity.X > 30)
            {
                this.velocity.X = 30;
            }

            else if (this.velocity.X < -30)
            {
                this.velocity.X = -30;
            }

            if (this.velocity.Y > 30)
            {
                this.velocity.Y = 30;
            }

            else if (this.velocity.Y < -30)
            {
                this.velocity.Y = -30;
            }

            // base.Update is not called, so movement and collision come only from these calls. The
            // loop stops early if a collision killed the bullet.
            simulatedBaseUpdate(elapsedTimeMilliseconds);

            for (int i = 0; i < this.extraUpdates; i++)
            {
                if (!Alive)
                {
                    break;
                }
                else
                {
                    simulatedBaseUpdate(elapsedTimeMilliseconds);
                }
            }

            animTimer += elapsedTimeMilliseconds;

            // Every 62 ms the frame flips between 0 and 1, and the timer resets to 0, discarding
            // any overshoot.
            if (animTimer >= 62)
            {
                if (animFrameX == 1)
                {
                    animFrameX = 0;
                }
                else
                {
                    animFrameX = 1;
                }

                animTimer = 0;
            }

            // Beyond 1024 units outside the camera view the bullet is removed by clearing alive
            // directly. This bypasses die, so no area damage, particles or sound are produced.
            if (MaxX < GameState_Playing.Camera.ViewArea.Left - 1024
                || MinX > GameState_Playing.Camera.ViewArea.Right + 1024
                || MaxY < GameState_Playing.Camera.ViewArea.Top - 1024
                || MinY > GameState_Playing.Camera.ViewArea.Bottom + 1024)
            {
                this.alive = false;
                return;
            }
        }

        /// <summary>
        /// Moves against tiles, then tests each active entity. It returns as soon as the bullet is
        /// no longer alive, so a dead bullet reports no further hits.
        /// </summary>
        private void simulatedBaseUpdate(float elapsedTimeMilliseconds)
        {
            moveAndRespondToTiles(elapsedTimeMilliseconds);

            foreach (Entity e in MIRIZOEntityEngine.ActiveEntities)
            {
                if (!Alive)
                {
                    return;
                }

                else if (!isRelevant(e))
                {
                    continue;
                }

                simulatedAdjVector = simulatedCheckForCollisions(e);

                // A zero vector means no overlap, or a slope, which the check has already handled.
                if (simulatedAdjVector != Vector2.Zero)
                {
                    onCollision(e, simulatedAdjVector);
                }
            }
        }

        /// <summary>
        /// Fields shared across calls; each check overwrites them before use.
        /// </summary>
        private Vector2 simulatedAdjVector = Vector2.Zero;
        private Vector2 simulatedHelperVector = Vector2.Zero;
        /// <summary>
        /// Returns Vector2.Zero when the centres are further apart than 68 plus other.Radius, or
        /// when the boxes don't overlap. Sloped floors go to onSlopeCollision and also return zero.
        /// Otherwise it returns a push along a single axis, sized to the overlap with the nearer
        /// face of other.
        /// </summary>
        private Vector2 simulatedCheckForCollisions(Entity other)
        {
            float distance = (Center - other.Center).Length();
            if (distance > ENTITY_HITBOX_RADIUS + other.Radius)
            {
                return Vector2.Zero;
            }

            if (other is SlopedFloor)
            {
                if (simulatedMinX < other.MaxX && simulatedMaxX > other.MinX && simulatedMinY < other.MaxY && simulatedMaxY > other.MinY)
                {
                    this.onSlopeCollision((SlopedFloor)other);
                }

                return Vector2.Zero;
            }

            simulatedHelperVector = Vector2.Zero;
            if (simulatedMinX < other.MaxX && simulatedMaxX > other.MinX && simulatedMinY < other.MaxY && simulatedMaxY > other.MinY)
            {
                float xPenetration = 0;
                float yPenetration = 0;

                if (Center.X < other.Center.X)
                {
                    // Negative when the bullet is left of other, positive when it is right,
                    // measured between the facing edges.
                    xPenetration = other.MinX - simulatedMaxX;
                }
                else
                {
                    xPenetration = other.MaxX - simulatedMinX;
                }

                // yPenetration holds the current best push (the X one), and xPenetration is reused
                // below for the Y push.
                yPenetration = xPenetration;
                simulatedHelperVector.X = 1;
                simulatedHelperVector.Y = 0;
                {
                    if (Center.Y < other.Center.Y)
                    {
                        xPenetration = other.MinY - simulatedMaxY;
                    }

                    else
                    {
                        xPenetration = other.MaxY - simulatedMinY;
                    }


                    // The Y axis wins unless it is at least 4 units deeper than X. Example: X push
                    // -10 and Y push -12 gives 12 < 14, so the result is (0, -12).
                    if (Math.Abs(xPenetration) < Math.Abs(yPenetration) + 4)
                    {
                        yPenetration = xPenetration;
                        simulatedHelperVector.X = 0;
                        simulatedHelperVector.Y = 1;
                    }

                    simulatedHelperVector *= yPenetration;
                    return simulatedHelperVector;
                }
            }

            return simulatedHelperVector;
        }

        private void makeAOEBullet()
        {
            // Hits every active enemy whose circle lies within enemy.Radius + 68 of Center,
            // skipping dead, collision-ignoring and invincible ones. There is no falloff: each one
            // takes the full Damage.
            foreach (Enemy enemy in MIRIZOEntityEngine.FindAllActive<Enemy>())
            {
                if (!enemy.Alive || enemy.IgnoreAllCollisions || enemy.Invincible)
                {
                    continue;
                }

                if ((enemy.Center - Center).Length() < enemy.Radius + ENTITY_HITBOX_RADIUS)
                {
                    enemy.TakeDamage(Damage, WeaponCode, Velocity, Owner);
                }
            }
        }

        protected override void die(bool hitInvincibleEnemy)
        {
            makeAOEBullet();

            // BULLET PARTICLE
            MIRIZOParticleEngine.GetInstance().MakeParticle(Center + new Vector2(Game1.RandomNumber.Next(-12, 12), Game1.RandomNumber.Next(-12, 12)), Vector2.Zero, 0, new Rectangle(0, 324 - this.textureOffset * TILE_HITBOX_DIMENSIONS, TILE_HITBOX_DIMENSIONS, TILE_HITBOX_DIMENSIONS), null, Color.White, 255, 0, MIRIZOUtility.Vector2ToRadians(this.Velocity), 0, 4, 1, 24, 5, true, 0, -1, true, false);

            // SHOCKWAVE
            Color shockwaveColour = new Color(255, 128, 255);
            if (this.bulletColour == ReflectType.Yellow)
            {
                shockwaveColour = new Color(255, 255, 128);
            }

            // Two passes, each picking one random direction and spawning a tinted and a white
            // particle 24 units out from Center, both moving outward at 2 units.
            for (int i = 0; i < 2; i++)
            {
                Vector2 circleVector = MIRIZOUtility.GetRandomVector2();

                MIRIZOParticleEngine.GetInstance().MakeParticle(Center + circleVector * 24f, circleVector * 2f, 0, new Rectangle(0, 156, 18, 18), null, shockwaveColour, 255, 0, MIRIZOUtility.Vector2ToRadians(circleVector), 0, 4, 1, 30, 7, true, 18, -1, false, false);
                MIRIZOParticleEngine.GetInstance().MakeParticle(Center + circleVector * 24f, circleVector * 2f, 0, new Rectangle(156, 174, 18, 18), null, Color.White, 255, 0, MIRIZOUtility.Vector2ToRadians(circleVector), 0, 4, 1, 30, 5, true, 18, -1, false, false);
            }

            // AUDIO
            MIRIZOAudioEngine.PlaySound("Bullet Break", Center, 0.8f, -99f, false);

            base.die(hitInvincibleEnemy);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // Source rect x is 504 or 530 by animation frame, and y is 396 or 434 by colour. It is
            // drawn at scale 4, rotated to the velocity.
            spriteBatch.Draw(OwnerSpriteSheet, Center, new Rectangle(504 + animFrameX * 26, 396 + this.textureOffset * 38, 26, 38), Color.White, MIRIZOUtility.Vector2ToRadians(Velocity), new Vector2(13, 21), 4, SpriteEffects.None, 0);

            base.Draw(spriteBatch);
        }
    }
}
