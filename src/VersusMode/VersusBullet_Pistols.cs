/*
 * A fast projectile that moves against tiles with a tiny 4×4 body but tests entities with a larger
 * simulated box, 80×80 with radius 57, in its own loop. Base entity collisions are switched off.
 * Each update clamps velocity per axis and moves through tiles. It then scans active entities,
 * turns each relevant one into a push vector with simulatedCheckForCollisions, and dispatches any
 * nonzero result to onCollision. The scan stops as soon as the bullet dies. Opposing pistol
 * bullets and katana swipes get special hit tests. The pistol case ricochets both bullets. The
 * katana case kills this bullet and spawns a VersusBullet_Reflected owned by this bullet's owner.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Linq;

namespace Bleed_II.VersusMode
{
    public class VersusBullet_Pistols : VersusBullet
    {
        //NOTE: SIMULATED ACTIONS
        //This class reproduces a lot of basic behavior, but with lower amounts of precision.
        //With the current approach, as of Steam PATCH 2.1.1, bullets do not detect collisions between frames.
        //To patch this issue, I wrote an alternative implementation just for this class, in which bullets are extruded to larger hitbox sizes.
        //This doesn't affect the main update for the bullet, but we run checks for collisions before applying the update properly.
        const int TILE_HITBOX_DIMENSIONS            = 4;
        const int ENTITY_HITBOX_DIMENSIONS          = 80;
        const float ENTITY_HITBOX_RADIUS            = 57;
        /// <summary>
        /// Two opposing pistol bullets count as touching within twice this value, 136 units, at any
        /// sampled position.
        /// </summary>
        const float PISTOL_VS_PISTOL_RADIUS         = 68;

        /// <summary>
        /// Starts at 1 and is decremented at the top of Update, so Draw shows nothing until the
        /// first update has run.
        /// </summary>
        int suppressDrawCounter                             = 1;
        Vector2 simulatedAdjVector                          = Vector2.Zero;         //This value is distinct so that we can perform MIDPROCESS actions on it.
        Vector2 simulatedHelperVector                       = Vector2.Zero;         //This is a scratch pad for "simulatedAdjVector". If it collides, then we store the value in "simulatedHelperVector" to avoid changing the value of "simulatedAdjVector".
        
        public VersusBullet_Pistols()
        {
            weaponCode = 6;
            Width = TILE_HITBOX_DIMENSIONS;
            Height = TILE_HITBOX_DIMENSIONS;
            collidesWithEntities = false;       //This vastly improves performance.
            collidesWithTiles = true;
            damage = 10;
        }

        public override void Initialize()
        {
            // Damage is restored here, so a MarkAsWeak call made before Initialize is lost. The
            // weak state lasts only one life.
            damage                      = 10;
            suppressDrawCounter         = 1;
            simulatedAdjVector          = Vector2.Zero;
            simulatedHelperVector       = Vector2.Zero;
            base.Initialize();
        }

        public void MarkAsWeak()
        {
            // Lowers damage from 10 to 8. It must be called after Initialize, which resets damage.
            damage = 8;
        }

#region SIMULATED hitbox functions, which are exclusively used in SIMULATED bullet updates.
        private float simulatedMinX { get { return Center.X - ENTITY_HITBOX_DIMENSIONS/2; } }
        private float simulatedMaxX { get { return Center.X + ENTITY_HITBOX_DIMENSIONS/2; } }
        private float simulatedMinY { get { return Center.Y - ENTITY_HITBOX_DIMENSIONS/2; } }
        private float simulatedMaxY { get { return Center.Y + ENTITY_HITBOX_DIMENSIONS/2; } }
#endregion

        public static int EXTRA_UPDATES
        {
            get { return 7; }
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            if (!Alive)
                return;
            // The clamp below is per axis, so a diagonal shot can still reach about 42.4 units per
            // update (30·√2).
            suppressDrawCounter--;

            //Velocity caps
            if (velocity.X > 30)
                velocity.X = 30;
            else if (velocity.X < -30)
                velocity.X = -30;
            if (velocity.Y > 30)
                velocity.Y = 30;
            else if (velocity.Y < -30)
                velocity.Y = -30;

            simulatedBaseUpdate(elapsedTimeMilliseconds);

            //HARD-CODING STANDARD GAMEPLAY TRANSLATION VALUES
            if (MaxX < GameState_Playing.Camera.ViewArea.Left - 1024
                || MinX > GameState_Playing.Camera.ViewArea.Right + 1024
                || MaxY < GameState_Playing.Camera.ViewArea.Top - 1024
                || MinY > GameState_Playing.Camera.ViewArea.Bottom + 1024)
            {
                alive = false;
            }
        }

        private void simulatedBaseUpdate(float elapsedTimeMilliseconds)
        {
            moveAndRespondToTiles(elapsedTimeMilliseconds);

            // Breaking once the bullet is dead means a fatal collision skips every later entity in
            // this pass.
            foreach (Entity entity in MIRIZOEntityEngine.ActiveEntities)
            {
                if (!Alive)
                    break;
                if (!isRelevant(entity))
                    continue;

                simulatedAdjVector = simulatedCheckForCollisions(entity);
                if (simulatedAdjVector != Vector2.Zero)
                    onCollision(entity, simulatedAdjVector);
            }
        }

        /// <summary>
        /// Same as "checkForCollision", but uses simulated hitboxes.
        /// </summary>
        private Vector2 simulatedCheckForCollisions(Entity other)
        {
            // Only opposing VersusBullets are special-cased. Same-owner bullets, and opposing
            // bullets of other types, fall through to the generic circle and box test below.
            if (other is VersusBullet && ((VersusBullet)other).Owner != Owner)
            {
                if (other is VersusBullet_Pistols)      //In this case, no update is necessary. Simply check the other bullet's positions over a few frames.
                {
                    // Samples the other bullet at its current position and at one step back, one
                    // ahead and two ahead (four samples). A hit anywhere counts, covering
                    // crossings that happen between updates.
                    for (int i = -1; i <= 2; i++)
                    {
                        Vector2 delta = this.Center - (other.Center + other.Velocity * i);
                        if (delta.Length() < PISTOL_VS_PISTOL_RADIUS * 2)
                            return Vector2.One;     //Arbitrary value to denote a hit condition
                    }
                    return Vector2.Zero;
                }
                else if (other is VersusBullet_Katana)  //In this specific case, for some reason, we NEED to simulate the position of the katana bullet to perform collision checks, otherwise the bullet will simply pass through whenever the katana is reflecting.
                {
                    if (((VersusBullet_Katana)other).CanReflectVersusBullets)
                    {
                        // Mirrors the katana's own reflect geometry: inside the inclusive circle
                        // and clear of the exclusive back circle, using this bullet's Radius.
                        Vector2 deltaOuter = ((VersusBullet_Katana)other).CIRCLE_INCLUSIVE_CENTER - this.Center;
                        if (deltaOuter.Length() < VersusBullet_Katana.CIRCLE_INCLUSIVE_RADIUS + this.Radius)
                        {
                            Vector2 deltaInner = ((VersusBullet_Katana)other).CIRCLE_EXCLUSIVE_CENTER - this.Center;
                            if (deltaInner.Length() > VersusBullet_Katana.CIRCLE_EXCLUSIVE_RADIUS + this.Radius)
                                return Vector2.One;     //Arbitrary value to denote a hit condition
                        }
                    }
                    return Vector2.Zero;
                }
            }

            Vector2 delta_ = this.Center - other.Center;
            // A cheap circle reject using the simulated radius 57 before any box test.
            if (delta_.Length() > ENTITY_HITBOX_RADIUS + other.Radius)
                return Vector2.Zero;
            else if (other is SlopedFloor)
            {
                // Sloped floors are handled by onSlopeCollision on box overlap. A zero vector is
                // always returned, so onCollision is never called for them.
                if (simulatedMinX < other.MaxX && simulatedMaxX > other.MinX && simulatedMinY < other.MaxY && simulatedMaxY > other.MinY)
                    onSlopeCollision(((SlopedFloor)other));
                return Vector2.Zero;
            }
            else
            {
                simulatedHelperVector = Vector2.Zero;

                // Strict overlap guarantees a nonzero penetration on both axes, so a hit never
                // comes back as Vector2.Zero.
                if (simulatedMinX < other.MaxX && simulatedMaxX > other.MinX && simulatedMinY < other.MaxY && simulatedMaxY > other.MinY)
                {
                    float smallestDelta = 0, curDelta = 0;
                    if (this.Center.X < other.Center.X)
                        curDelta = other.MinX - this.simulatedMaxX;
                    else
                        curDelta = other.MaxX - this.simulatedMinX;
                    smallestDelta = curDelta;
                    simulatedHelperVector.X = 1;
                    simulatedHelperVector.Y = 0;

                    if (this.Center.Y < other.Center.Y)
                        curDelta = other.MinY - this.simulatedMaxY;
                    else
                        curDelta = other.MaxY - this.simulatedMinY;
                    // The Y axis wins ties within 4 units. Example: an X penetration of -10 and a
                    // Y penetration of -12 give |-12| < 14, so the result is (0,-12).
                    if (Math.Abs(curDelta) < Math.Abs(smallestDelta) + TILE_HITBOX_DIMENSIONS)
                    {
                        smallestDelta = curDelta;
                        simulatedHelperVector.X = 0;
                        simulatedHelperVector.Y = 1;
                    }

                    simulatedHelperVector *= smallestDelta;
                    return simulatedHelperVector;
                }
                else
                    return simulatedHelperVector;
            }
        }

        /// <summary>
        /// With hitInvincibleEnemy set, only a slash appears. Otherwise a casing, a shockwave and
        /// three random bursts appear, and a Player_Wryn owner in co-op selects alternate sprite
        /// rows. The casing offset comes from Next(-24,24), so between -24 and 23 per axis.
        /// </summary>
        protected override void die(bool hitInvincibleEnemy)
        {
            if (hitInvincibleEnemy)
            {
                //Only produce a slash
                MIRIZOParticleEngine.GetInstance().MakeParticle(Center, Vector2.Zero, 0,
                    new Rectangle(588, 287, 42, 42), null,
                    Color.White, 255, 0, 0, 0,
                    4, 1, 58, 3, true, 0, -1, false, false);
            }
            else
            {
                int yOffset = 0;
                if (Game1.IsCoop && Owner is Player_Wryn)
                    yOffset = 1;

                //Bullet casing, shockwave and burst
                MIRIZOParticleEngine.GetInstance().MakeParticle(Center + new Vector2(Game1.RandomNumber.Next(-24, 24), Game1.RandomNumber.Next(-24, 24)), Vector2.Zero, 0,
                    new Rectangle(40, 284 + (yOffset * 40), 40, 40), null,
                    Color.White, 255, 0, MIRIZOUtility.Vector2ToRadians(Velocity), 0,
                    4f, 1f, 64, 4, true, 0, -1, false, false);

                //Make burst particle systems
                Vector2 randomVector = Vector2.Zero;
                for (int i = 0; i < 3; i++)
                {
                    randomVector = MIRIZOUtility.GetRandomVector2();
                        MIRIZOParticleEngine.GetInstance().MakeParticle(Center + (randomVector * 16), randomVector * 12, 0,
                            new Rectangle(544 - yOffset * 256, 223 - yOffset * 61, 12, 12), null,
                            Color.White, 255, 8, 0, 0,
                            4, 1, Game1.RandomNumber.Next(30, 40), 3, true, 0, -1, false, false);
                }
            }

            base.die(hitInvincibleEnemy);
        }

        /// <summary>
        /// Called from excessive collisions.
        /// </summary>
        public void MakeParticle_Ricochet()
        {
            MIRIZOAudioEngine.PlaySound("Hit Invincible", Center);
            // Reverses the travel direction with random jitter: a rotation of 150 to 209 degrees.
            // The particle speed is 32 to 63.
            Vector2 direction = Vector2.Transform(MIRIZOUtility.SafeNormalize(Velocity), Matrix.CreateRotationZ(MathHelper.ToRadians(Game1.RandomNumber.Next(150, 210))));

            MIRIZOParticleEngine.GetInstance().MakeParticle(Center + direction * 32, direction * Game1.RandomNumber.Next(32, 64), 0,
                new Rectangle(544, 287, 11, 86), new Vector2(6, 86),
                Color.White, 255, 0, MIRIZOUtility.Vector2ToRadians(direction), 0,
                4, 1f, 24, 3, true, 0, -1, MIRIZOUtility.GetRandomBool(), false);
        }

        /// <summary>
        /// In co-op the bullet sprite is taken 13 pixels further left on the sheet.
        /// </summary>
        private int coopOffsetX { get { if (Game1.IsCoop) return 1; return 0; } }
        private byte BulletAlpha
        {
            get
            {
                // Full opacity when screen flashing is enabled, otherwise 160 out of 255.
                if (MIRIZOSaveGameEngine.CurrentData.ScreenFlashingEnabled)
                    return 255; //Full opacity
                return 160; //Semi-transparent
            }
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            if (suppressDrawCounter > 0)
                return;

            spriteBatch.Draw(OwnerSpriteSheet, Center, new Rectangle(522 - (coopOffsetX * 13), 44, 13, 64), new Color(255, 255, 255, (int)BulletAlpha), MIRIZOUtility.Vector2ToRadians(Velocity), 
                new Vector2(6, 9), 4, SpriteEffects.None, 0);
            
            base.Draw(spriteBatch);

            if (MIRIZOCheatEngine.DrawHitboxes)
            {
                // The debug overlay draws the simulated 80×80 box, not the 4×4 tile body.
                spriteBatch.Draw(Game1.Empty, new Rectangle((int)simulatedMinX, (int)simulatedMinY, ENTITY_HITBOX_DIMENSIONS, ENTITY_HITBOX_DIMENSIONS), new Color(128, 128, 128, 128));
            }
        }

        protected override void onCollision(Entity other, Vector2 adjVector)
        {
            // Bullet-blocking volumes end the bullet with the slash-only death.
            if ((other is BlockingVolume) && ((BlockingVolume)other).BlocksBullets && Alive)
            {
                die(true);
                return;
            }

            if (other is VersusBullet && ((VersusBullet)other).Owner != Owner)
            {
                if (other is VersusBullet_Pistols)
                {
                    // Pistol against pistol ends both bullets with slash deaths and gives each a
                    // ricochet particle.
                    die(true);
                    ((VersusBullet_Pistols)other).die(true);
                    MakeParticle_Ricochet();
                    ((VersusBullet_Pistols)other).MakeParticle_Ricochet();
                }
                else if (other is VersusBullet_Katana)
                {
                    die(false);
                    // The replacement bullet starts at this bullet's Center, heads along the
                    // katana's normalized velocity at speed 30, and belongs to this bullet's
                    // owner.
                    VersusBullet_Reflected reflected = MIRIZOEntityEngine.MakeGenericEntity<VersusBullet_Reflected>(Center, MIRIZOUtility.SafeNormalize(other.Velocity) * 30f);
                    reflected.SetOwner(Owner);
                }
            }

            // The checks below run even after a VersusBullet branch. The Alive guards stop a
            // second die call when the bullet is already dead.
            if (other is Enemy)
            {
                ((Enemy)other).TakeDamage(Damage, weaponCode, velocity, Owner);
                if (Alive)
                {
                    // Damage is always applied first. An invincible target then adds a ricochet
                    // and a slash-only death.
                    if (((Enemy)other).Invincible)
                        MakeParticle_Ricochet();
                    die(((Enemy)other).Invincible);
                }
            }
            else if (other is EnemyHitbox)
            {
                ((EnemyHitbox)other).TakeDamage(Damage, weaponCode, velocity, Owner);
                if (Alive)
                {
                    if (((EnemyHitbox)other).Invincible)
                        MakeParticle_Ricochet();
                    die(((EnemyHitbox)other).Invincible);
                }
            }
            else if (other is WorldEntity)
            {
                ((WorldEntity)other).WasHit(Damage, weaponCode, velocity);
                // A world entity that survives leaves the bullet with a slash-only death only if
                // it reports IsInvincible.
                if (Alive)
                    die(((WorldEntity)other).IsInvincible);
            }
        }
    }
}
