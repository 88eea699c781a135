/*
 * A player laser shot that, after Fire, uses its first Update to spawn two one-frame melee bullets
 * behind the shot position and its next Update to cast a ray that damages what it hits. It then
 * animates and fades out before dying. Strength picks between hitting only the nearest entity and
 * penetrating everything along the main ray plus two parallel aim-assist rays. Strength also sets
 * the beam's lifetime, frames, width and shake. Draw renders the beam, start cap, end flare and
 * lightning from laserRay.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Bleed_II
{
    public class PlayerBullet_Laser: PlayerBullet
    {
        /// <summary>
        /// Frame range the beam loops within while lifeTimer is positive, set per strength in
        /// fireLaserWithAimAssist.
        /// </summary>
        private int MIN_FRAME_X;
        private int MAX_FRAME_X = 1;

        /// <summary>
        /// Sideways offset in pixels of each aim-assist ray from the main ray, and the hitbox-debug
        /// width when penetrating.
        /// </summary>
        private int AIM_ASSIST_LASER_WIDTH = 24;

        /// <summary>
        /// All body collisions are off because damage comes from ray casts, not overlap.
        /// </summary>
        public PlayerBullet_Laser()
            : base()
        {
            weaponCode = 9;

            Width = 64;
            Height = 64;
            damage = 100;

            collidesWithEntities = false;
            collidesWithTiles = false;
            ignoreAllCollisions = true;
        }

        /// <summary>
        /// Milliseconds the beam keeps looping its frames; once it reaches zero the frames run down
        /// and the bullet dies.
        /// </summary>
        private float lifeTimer;
        private MIRIZORay laserRay = new MIRIZORay();
        private List<Entity> hitList = new List<Entity>();
        private Vector2 laserDirection = Vector2.Zero;
        public Vector2 LaserDirection
        {
            get { return laserDirection; }
        }
        /// <summary>
        /// Held from Fire until the second Update casts the ray, then zeroed so the cast happens
        /// once; both being non-zero is the signal to cast.
        /// </summary>
        private Vector2 preservedShotDirection = Vector2.Zero;
        private Vector2 preservedShotPosition = Vector2.Zero;
        private bool stillNeedsToFire = false;
        public bool StillNeedsToFire
        {
            get { return stillNeedsToFire; }
        }
        private MIRIZORay aimAssistRay = new MIRIZORay();
        private float animTimer;
        private float lightningAnimTimer;
        private int animFrameX;
        private int lightningAnimFrameX;
        private int laserStrength;
        private Vector2 particleDirection = Vector2.Zero;
        private Vector2 shakeVector = Vector2.Zero;
        private Vector2 normalizedLaserRayDirection = Vector2.Zero;

        /// <summary>
        /// Resets every per-shot field and makes fresh rays so a reused instance carries nothing
        /// from an earlier shot.
        /// </summary>
        public override void Initialize()
        {
            lifeTimer = 0;
            
            laserRay = new MIRIZORay();
            
            hitList.Clear();
            
            laserDirection = Vector2.Zero;
            preservedShotDirection = Vector2.Zero;
            preservedShotPosition = Vector2.Zero;
            stillNeedsToFire = false;
            aimAssistRay = new MIRIZORay();
            animTimer = 0;
            lightningAnimTimer = 0;
            animFrameX = 0;
            lightningAnimFrameX = 0;
            MIN_FRAME_X = 0;
            MAX_FRAME_X = 1;
            laserStrength = 0;
            particleDirection = Vector2.Zero;
            shakeVector = Vector2.Zero;
            normalizedLaserRayDirection = Vector2.Zero;

            if (meleeBullet != null)
            {
                meleeBullet = null;
            }
            
            base.Initialize();
        }

        Boolean LASER_PENETRATES
        {
            get
            {
                if (laserStrength >= 3)
                    return true;
                return false;
            }
        }

        private PlayerBullet_Melee meleeBullet;

        /// <summary>
        /// Picks frames and lifetime for the strength, collects targets with the ray casts, then
        /// applies damage to each target.
        /// </summary>
        private void fireLaserWithAimAssist(Vector2 shotPosition, Vector2 shotDirection)
        {
            // Strength values other than 0 to 3 match no case and leave the frame range and
            // lifeTimer as they were.
            switch (laserStrength)
            {
                case 0:
                    MIN_FRAME_X = 0;
                    MAX_FRAME_X = 1;
                    lifeTimer = 100;
                    break;
                case 1:
                    MIN_FRAME_X = 1;
                    MAX_FRAME_X = 2;
                    lifeTimer = 125;
                    break;
                case 2:
                    MIN_FRAME_X = 2;
                    MAX_FRAME_X = 3;
                    lifeTimer = 125;
                    break;
                case 3:
                    MIN_FRAME_X = 2;
                    MAX_FRAME_X = 3;
                    lifeTimer = 500;
                    break;

            }
            if (LASER_PENETRATES == true)
            {
                // The main ray must be cast first because its Length bounds both side rays.
                hitList = laserRay.FindAllCollisions(shotPosition, shotDirection, -1, true);
                // The unit direction rotated by -90 degrees and scaled by 24 gives the side
                // offset, e.g. direction (1,0) gives an offset of (0,-24); the next loop uses +90
                // for (0,24).
                foreach (Entity item in aimAssistRay.FindAllCollisions(shotPosition + (Vector2.Transform(MIRIZOUtility.SafeNormalize(shotDirection), Matrix.CreateRotationZ(MathHelper.ToRadians(-90f))) * (float)AIM_ASSIST_LASER_WIDTH), shotDirection, (int)laserRay.Length, false))
                {
                    // Entities already hit by another ray are skipped so none is damaged twice.
                    if (hitList.Contains(item) == false)
                    {
                        hitList.Add(item);
                    }
                }
                foreach (Entity item in aimAssistRay.FindAllCollisions(shotPosition + (Vector2.Transform(MIRIZOUtility.SafeNormalize(shotDirection), Matrix.CreateRotationZ(MathHelper.ToRadians(90f))) * (float)AIM_ASSIST_LASER_WIDTH), shotDirection, (int)laserRay.Length, false))
                {
                    if (hitList.Contains(item) == false)
                    {
                        hitList.Add(item);
                    }
                }
            }
            else
            {
                // Non-penetrating shots keep at most the single nearest entity.
                hitList.Clear();
                Entity closestItem = laserRay.FindNearestEntity(shotPosition, shotDirection, -1);
                if (closestItem != null)
                {
                    hitList.Add(closestItem);
                }
            }
            if (hitList != null && hitList.Count > 0)
            {
                // The type checks are separate ifs, so an entity matching more than one type gets
                // each call.
                foreach (Entity item in hitList)
                {
                    if (item is Enemy)
                    {
                        (item as Enemy).TakeDamage(damage, weaponCode, laserRay.Direction, Owner);
                    }
                    if (item is EnemyHitbox)
                    {
                        (item as EnemyHitbox).TakeDamage(damage, weaponCode, laserRay.Direction, Owner);
                    }
                    if (item is WorldEntity)
                    {
                        (item as WorldEntity).WasHit(damage, weaponCode, laserRay.Direction);
                    }
                }
            }
        }

        public int LaserStrength
        {
            get { return laserStrength; }
        }

        public void Fire(Vector2 shotPosition, Vector2 shotDirection, int laserStrength, int newDamageAmount)
        {
            // Only stores the shot; nothing is cast or spawned until the following Updates.
            this.laserStrength = laserStrength;
            laserDirection = MIRIZOUtility.SafeNormalize(shotDirection);
            damage = newDamageAmount;
            preservedShotDirection = shotDirection;
            preservedShotPosition = shotPosition;
            stillNeedsToFire = true;
            laserRay = new MIRIZORay();
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            if (stillNeedsToFire)
            {
                stillNeedsToFire = false;
                // Bullets sit 128 and 48 units back along the unnormalized direction, e.g.
                // position (500,300) with direction (1,0) gives (372,300) and (452,300). A longer
                // direction vector moves them farther.
                meleeBullet = MIRIZOEntityEngine.MakeGenericEntity<PlayerBullet_Melee>(preservedShotPosition - (preservedShotDirection * 128f), Vector2.Zero);
                meleeBullet.Width = 100;
                meleeBullet.Height = 100;
                // SetDamage stores 75 percent of this laser's damage on each melee bullet.
                meleeBullet.SetDamage(this.Damage);
                meleeBullet.SetOwner(this.Owner);
                meleeBullet = MIRIZOEntityEngine.MakeGenericEntity<PlayerBullet_Melee>(preservedShotPosition - (preservedShotDirection * 48f), Vector2.Zero);
                meleeBullet.Width = 100;
                meleeBullet.Height = 100;
                meleeBullet.SetDamage(this.Damage);
                meleeBullet.SetOwner(this.Owner);
                // The field only holds each bullet while it is set up and is dropped afterwards.
                meleeBullet = null;
            }
            else
            {
                // A shot at exactly position zero or with a zero direction never casts the ray.
                if (preservedShotPosition != Vector2.Zero && preservedShotDirection != Vector2.Zero)
                {
                    fireLaserWithAimAssist(preservedShotPosition, preservedShotDirection);
                    // Frames start at the top of the range and count down.
                    animFrameX = MAX_FRAME_X;
                    animTimer = 0;
                    lightningAnimFrameX = 0;
                    lightningAnimTimer = 0;
                    preservedShotDirection = Vector2.Zero;
                    preservedShotPosition = Vector2.Zero;
                }
                if (lifeTimer > 0)
                {
                    lifeTimer -= elapsedTimeMilliseconds;
                }
                animTimer += elapsedTimeMilliseconds;
                // Each tick over 20 ms steps one frame down. While alive, strength 0 alternates
                // 1,0,1,0. After lifeTimer runs out the frame keeps falling until it goes below
                // zero and the bullet dies, e.g. from frame 3 that takes four ticks.
                if (animTimer > 20)
                {
                    animTimer = 0;
                    animFrameX -= 1;
                    if (lifeTimer > 0)
                    {
                        if (animFrameX < MIN_FRAME_X)
                        {
                            animFrameX = MAX_FRAME_X;
                        }
                    }
                    else
                    {
                        if (animFrameX < 0)
                        {
                            this.die(false);
                        }
                    }
                }
                lightningAnimTimer += elapsedTimeMilliseconds;
                // Every tick over 41 ms, advances the lightning frame through 0, 1, 2 and sprays a
                // particle from 16 units off the ray's end point at speed 1 to 4, since Next
                // excludes its upper bound.
                if (lightningAnimTimer > 41)
                {
                    lightningAnimTimer = 0;
                    lightningAnimFrameX += 1;
                    if (lightningAnimFrameX > 2)
                    {
                        lightningAnimFrameX = 0;
                    }
                    particleDirection = MIRIZOUtility.GetRandomVector2();
                    MIRIZOParticleEngine.GetInstance().MakeParticle(laserRay.EndPoint + (particleDirection * 16), particleDirection * (float)Game1.RandomNumber.Next(1, 5), 0, new Rectangle(288, 162, 12, 12),
                                                                    null, Color.White, 255, 0, 0, 0, 4, 1, 24, 3, true, 0, -1, false, false);
                }
                // Each axis gets a random value around zero; after normalizing, the offset always
                // has length shakeIntensity.
                shakeVector.X = Game1.RandomNumber.NextFloat() - 0.5f;
                shakeVector.Y = Game1.RandomNumber.NextFloat() - 0.5f;
                shakeVector = MIRIZOUtility.SafeNormalize(shakeVector);
                shakeVector *= shakeIntensity;
            }
            base.Update(elapsedTimeMilliseconds);
        }

        /// <summary>
        /// Pixel radius of the draw shake: 2 below strength 2, 6 at strength 2, 12 from strength 3.
        /// </summary>
        private float shakeIntensity
        {
            get
            {
                if (laserStrength >= 3)
                    return 12f;
                if (laserStrength == 2)
                    return 6f;
                return 2f;
            }
        }

        /// <summary>
        /// Returning false keeps the base class from reacting to any entity.
        /// </summary>
        protected override bool isRelevant(Entity entity)
        {
            //Don't want to bump into enemies or the player, just do the damage.
            return false;
        }

        /// <summary>
        /// One lightning segment covers 712 pixels, and the first segment is placed 320 pixels from
        /// the ray start.
        /// </summary>
        float LIGHTNING_SPRITE_LENGTH = 712;
        float LIGHTNING_EXTRA_START_DISTANCE = 320;

        /// <summary>
        /// Horizontal sprite scale that widens the beam with strength: 4, 5 at strength 2, 6 from
        /// strength 3.
        /// </summary>
        private float LaserScaleX
        {
            get
            {
                if (laserStrength >= 3)
                    return 6f;
                if (laserStrength >= 2)
                    return 5f;
                return 4f;
            }
        }

        private Vector2 LaserScale
        {
            get { return new Vector2(LaserScaleX, 4f); }
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // The direction with Y negated feeds every rotation and the start-cap offset below.
            normalizedLaserRayDirection = MIRIZOUtility.SafeNormalize((laserRay.Direction * new Vector2(1, -1)));
            //Start
            spriteBatch.Draw(OwnerSpriteSheet, shakeVector + laserRay.StartPoint + (normalizedLaserRayDirection * 8), new Rectangle(572 + (animFrameX * 16), 382, 16, 14),
                                    Color.White, MIRIZOUtility.Vector2ToRadians(laserRay.Direction * new Vector2(1, -1)), new Vector2(8, 0), LaserScaleX, SpriteEffects.None, 0);

            //Beam
            spriteBatch.Draw(OwnerSpriteSheet, shakeVector + laserRay.StartPoint, new Rectangle(572 + (animFrameX * 16), 360, 16, 1),
                                    Color.White, MIRIZOUtility.Vector2ToRadians(laserRay.Direction * new Vector2(1, -1)), new Vector2(8, 1), new Vector2(LaserScaleX, laserRay.Length), SpriteEffects.None, 0);
            //End
            spriteBatch.Draw(OwnerSpriteSheet, shakeVector + laserRay.EndPoint, new Rectangle(600, 44 + (lightningAnimFrameX * 32), 32, 32),
                                    Color.White, MIRIZOUtility.Vector2ToRadians(laserRay.Direction * new Vector2(1, -1)), new Vector2(16, 16), LaserScaleX, SpriteEffects.None, 0);

            //Lightning
            if (laserStrength >= 3 && lifeTimer > 0)
            {
                // The inclusive loop draws one segment more than this count. For a ray 1500 long,
                // (1500-320)/712 truncates to 1, so segments are drawn at 320 and 1032. Any length
                // under 1032 gives one segment.
                int numLightningParts = (int)((laserRay.Length - LIGHTNING_EXTRA_START_DISTANCE) / LIGHTNING_SPRITE_LENGTH);
                for (int i = 0; i <= numLightningParts; i++)
                {
                    spriteBatch.Draw(OwnerSpriteSheet, laserRay.StartPoint + (normalizedLaserRayDirection * (LIGHTNING_EXTRA_START_DISTANCE + (i * LIGHTNING_SPRITE_LENGTH))), new Rectangle(572 + (lightningAnimFrameX * 20), 176, 20, 180),
                                    Color.White, MIRIZOUtility.Vector2ToRadians(normalizedLaserRayDirection), new Vector2(10, 90), LaserScale, SpriteEffects.None, 0);
                }
            }

            base.Draw(spriteBatch);

            if (MIRIZOCheatEngine.DrawHitboxes)
            {
                // The 2-pixel source scaled by 24 spans 48 pixels, matching the two aim-assist
                // rays at ±24, while 8 gives 16 pixels.
                int lineWidth = 8;
                if (LASER_PENETRATES)
                {
                    lineWidth = AIM_ASSIST_LASER_WIDTH;
                }
                spriteBatch.Draw(Game1.Empty, laserRay.StartPoint, new Rectangle(0, 0, 2, 1), new Color(255, 0, 0, 128), laserRay.Rotation, new Vector2(1, 0),
                                    new Vector2(lineWidth, laserRay.Length), SpriteEffects.None, 0);
            }
        }
    }
}
