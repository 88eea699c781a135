/*
 * A melee thrust that damages along a line of five square hitboxes laid out in Direction from its
 * center, during the first four of its eight animation frames. Standard collision is switched off
 * and collideWithEntities is overridden. Each pass lays out the hitboxes, filters active entities
 * through a broad circle, then tests the squares, calling onCollision at most once per entity.
 * onCollision records every hit so nothing is damaged twice, reports hits to a Player_ClawedGirl
 * owner, spawns a hit particle and plays a sound on the first connection. Friction slows the
 * thrust each update, and it dies after its last frame.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    public class SpecialPlayerBullet_CGirlStab : PlayerBullet
    {
        /// <summary>
        /// Axis-aligned square with side dimensions, centred on Center; it does not rotate with
        /// Direction.
        /// </summary>
        private class StabHitbox
        {
            private int dimensions = 128;
            public Vector2 Center = Vector2.Zero;

            public StabHitbox(int dimensions)
            {
                this.dimensions = dimensions;
            }

            public float MinX { get { return Center.X - dimensions / 2; } }
            public float MaxX { get { return Center.X + dimensions / 2; } }
            public float MinY { get { return Center.Y - dimensions / 2; } }
            public float MaxY { get { return Center.Y + dimensions / 2; } }

            /// <summary>
            /// The comparisons are strict, so squares that only touch along an edge do not collide.
            /// </summary>
            public bool CollidesWithEntity(Entity other)
            {
                //AABB Test
                if (MinX < other.MaxX &&
                    MaxX > other.MinX &&
                    MinY < other.MaxY &&
                    MaxY > other.MinY) //Collide
                {
                    return true;
                }

                return false;
            }

            public void Draw(SpriteBatch spriteBatch)
            {
                // Draws the covered area as a translucent grey square, used only by the debug
                // hitbox view in Draw.
                spriteBatch.Draw(Game1.Empty, new Rectangle((int)MinX, (int)MinY, dimensions, dimensions), new Color(128, 128, 128, 128));
            }
        }

        private int animFrameX = 0;
        private float animTimer = 0;

        /// <summary>
        /// Built by createHitboxes and repositioned before every collision pass; positionHitboxes
        /// indexes entries 0 to 4, so the list must hold five.
        /// </summary>
        private List<StabHitbox> hitboxList = new List<StabHitbox>();
        private Vector2 direction = Vector2.Zero;
        private List<Entity> alreadyHitList = new List<Entity>();

        /// <summary>
        /// Creates and initializes a new SpecialPlayerBullet_CGirlStab.
        /// </summary>
        public SpecialPlayerBullet_CGirlStab()
        {
            weaponCode = 888;

            Width = 64;
            Height = 64;

            ignoreAllCollisions = true;
            collidesWithEntities = true; // Custom!
            collidesWithTiles = false;

            damage = 28;
        }

        public override int GetDrawOrder()
        {
            // Draw order drops by 5 per frame, from 395 at frame 0 to 360 at frame 7.
            return 395 - 5 * animFrameX;
        }

        /// <summary>
        /// Initialize resets damage to 28, so this only has an effect when called after Initialize.
        /// </summary>
        public void MarkAsWeak()
        {
            damage = 18;
        }

        private int HITBOX_COUNT { get { return 5; } }
        private void createHitboxes()
        {
            hitboxList.Clear();
            for (int i = 0; i < HITBOX_COUNT; i++)
            {
                // Sides come out as 160, 152, 144, 136 and 128; with five boxes the clamp never
                // engages.
                int len = (int)MathHelper.Clamp(160 - i * 8, 112, 160);
                hitboxList.Add(new StabHitbox(len));
            }
        }
        private void positionHitboxes()
        {
            Vector2 dirNorm = MIRIZOUtility.SafeNormalize(Direction);
            // Offsets along the normalised direction come to -128, -16, 96, 216 and 320 pixels, so
            // the first box sits behind the center and the rest step forward.
            hitboxList[0].Center = Center + dirNorm * (256 - 128 - 128 - 128);
            hitboxList[1].Center = Center + dirNorm * (256 - 128 - 128 - 16);
            hitboxList[2].Center = Center + dirNorm * (256 - 128 - 128 + 96);
            hitboxList[3].Center = Center + dirNorm * (256 - 128 - 128 + 216);
            hitboxList[4].Center = Center + dirNorm * (256 - 128 - 128 + 320);
        }

        public Vector2 Direction
        {
            get { return direction; }
            set
            {
                direction = value; //Unit Vector
            }
        }

        /// <summary>
        /// Initialize resets extraUpdates to 0, so this must be called after Initialize.
        /// </summary>
        public void SetExtraUpdates(int extraUpdates)
        {
            this.extraUpdates = extraUpdates;
        }

        public override void Initialize()
        {
            alreadyHitList.Clear();

            animFrameX = 0;
            animTimer = 0;

            extraUpdates = 0;

            damage = 28;

            createHitboxes();

            base.Initialize();
        }

        /// <summary>
        /// Friction is applied per update, not per millisecond: after 10 updates the velocity is
        /// 0.975^10, about 0.78 of its starting value.
        /// </summary>
        public override void Update(float elapsedTimeMilliseconds)
        {
            // Animate
            animTimer += elapsedTimeMilliseconds;
            // Integer division makes the threshold 16 ms and the test is strict, so at about 16.7
            // ms per update the frame advances on every update.
            if (animTimer > 1000 / 60)
            {
                animTimer = 0;

                animFrameX += 1;

                if (animFrameX > 7)
                {
                    // With one frame per update the thrust lasts about eight updates, and it stops
                    // dealing damage after frame 3.
                    die(false); //Kill the hitbox. No invincibility animation
                }
            }


            // This attack hits more than other bullets, so it lasts longer, and has extra friction to slow it down.
            // This means a lower terminal velocity too!

            velocity *= 0.975f;


            // Check for collisions.

            base.Update(elapsedTimeMilliseconds);
        }

        private int broadPhaseCircle_Radius { get { return 256; } }
        /// <summary>
        /// Broad circle of radius 256 centred 156 pixels ahead along Direction; an entity is
        /// skipped when its center is farther from this point than 256 plus its own radius.
        /// </summary>
        private Vector2 broadPhaseCircle_Center { get { return Center + MIRIZOUtility.SafeNormalize(Direction) * (256 - 128 - 128 + 156); } }

        private int MAX_DAMAGE_FRAME { get { return 3; } } //At animFrame 4 and above dealing damage is disabled

        protected override void collideWithEntities()
        {
            if (!Alive) return; //If this Player_Bullet is dead, ignore all this.

            // Frames 4 to 7 still animate and draw but no longer test any entity.
            if (animFrameX > MAX_DAMAGE_FRAME) return; //Fall out before testing

            // Rebuilds the list when it is short, as before Initialize has run, because
            // positionHitboxes needs all five entries.
            if (hitboxList.Count < HITBOX_COUNT)
            {
                createHitboxes();
            }
            positionHitboxes();


            foreach(Entity entity in MIRIZOEntityEngine.ActiveEntities)
            {
                if (!isRelevant(entity)) continue;

                // onCollision records an enemy hitbox as its owner, so the hitbox itself is not
                // found here; onCollision checks the owner instead.
                if (alreadyHitList.Contains(entity)) continue; //This enemy was already collided with! Skip testing it!

                //Use broad-phase...
                Vector2 broadDist = entity.Center - broadPhaseCircle_Center;
                if (broadDist.Length() > broadPhaseCircle_Radius + entity.Radius) continue; //Skip it if we dont hit the entity broadly

                //Avoid multiple collisions from the multiple hitboxes
                bool collides = false;
                // Stops at the first overlapping square, so an entity overlapping several squares
                // still gets a single onCollision call.
                foreach (StabHitbox hb in hitboxList) //For every hitbox
                {
                    if (hb.CollidesWithEntity(entity))
                    {
                        collides = true;
                        break;
                    }
                }

                // onCollision ignores the adjustment vector and uses Direction itself when
                // applying damage.
                if (collides) onCollision(entity, Direction);
            }
        }

        protected override void onCollision(Entity other, Vector2 adjVector)
        {
            //Store if this attack connected beforehand
            bool alreadyConnectedOnce = false;
            // Captured before this hit is recorded, so the sound below plays only on the call that
            // takes the list from empty to non-empty, which happens once until Initialize clears
            // it.
            if (alreadyHitList.Count > 0) alreadyConnectedOnce = true;


            if (other is Enemy)
            {
                if (alreadyHitList.Contains(other)) return;
                alreadyHitList.Add((Enemy)other); //Add

                ((Enemy)other).TakeDamage(Damage, weaponCode, Direction, Owner);

                //Alert the owner
                if (Owner is Player_ClawedGirl)
                {
                    ((Player_ClawedGirl)Owner).Alert_LandedAttack(Player_ClawedGirl.ClawedGirlAttack.Stab, ((Enemy)other).Invincible);
                }

                //Particle Effect
                SpecialPlayerBullet_CGirlSwipe.MakeParticle_enemyHit(other.Center);
            }
            else if (other is EnemyHitbox)
            {
                // A hitbox with no owner cannot be recorded and is skipped.
                if (((EnemyHitbox)other).Owner == null) return;
                if (alreadyHitList.Contains(((EnemyHitbox)other).Owner)) return;
                alreadyHitList.Add(((EnemyHitbox)other).Owner); //Add

                ((EnemyHitbox)other).TakeDamage(Damage, weaponCode, Direction, Owner);

                //Alert the owner
                if (Owner is Player_ClawedGirl)
                {
                    ((Player_ClawedGirl)Owner).Alert_LandedAttack(Player_ClawedGirl.ClawedGirlAttack.Stab, ((EnemyHitbox)other).Invincible);
                }

                //Particle Effect
                SpecialPlayerBullet_CGirlSwipe.MakeParticle_enemyHit(other.Center);
            }
            else if (other is WorldEntity)
            {
                if (alreadyHitList.Contains(other)) return;
                alreadyHitList.Add(other); //Add

                ((WorldEntity)other).WasHit(Damage, weaponCode, Direction);

                // A world object counts as a landed attack only when it is not invincible.
                if (!((WorldEntity)other).IsInvincible && Owner is Player_ClawedGirl)
                {
                    ((Player_ClawedGirl)Owner).Alert_LandedAttack(Player_ClawedGirl.ClawedGirlAttack.Stab, false);
                }
            }


            //Did the attack initially connect on the first "successful" connection?
            if (!alreadyConnectedOnce && alreadyHitList.Count > 0)
            {
                MIRIZOAudioEngine.PlaySound("Clawed Girl Attack Hit", Owner.AudioCenter);
                alreadyConnectedOnce = true;
            }
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // Sprite frames lie 36 pixels apart from x 482. The point (18, 112), near the bottom
            // of the 132-pixel-tall frame, is placed at Center, and the image is rotated to
            // Direction and scaled 4x.
            spriteBatch.Draw(OwnerSpriteSheet, Center, new Rectangle(482 + animFrameX * 36, 264, 36, 132), Color.White, MIRIZOUtility.Vector2ToRadians(Direction), new Vector2(18, 112), 4, SpriteEffects.None, 0);

            // The debug view shows the squares only while they can still deal damage; their
            // positions come from the last collision pass.
            if (MIRIZOCheatEngine.DrawHitboxes && animFrameX <= MAX_DAMAGE_FRAME)
            {
                foreach (StabHitbox hb in hitboxList)
                {
                    hb.Draw(spriteBatch);
                }
            }

            base.Draw(spriteBatch);
            
        }
    }
}
