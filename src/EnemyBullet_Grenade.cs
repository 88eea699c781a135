/*
 * Drives a large grenade-type enemy bullet that flies under weight, is forced to Unreflectable on
 * Initialize, and blows up on any tile hit. It can also blow up mid-air once it has kept falling
 * for 300 ms. While flying it trails coloured particles every 100 ms and draws a warning ring that
 * shrinks and fades in as the fuse runs. Every path to die spawns an explosion entity and, if the
 * difficulty asks for it and the grenade is on screen, a ring of Ball96 bullets.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Bleed_II
{
    public class EnemyBullet_Grenade : EnemyBullet
    {
        #region Fields
        /// <summary>
        /// Chooses between the 80 px grenade and the 168 px grenade in the constructor, Initialize,
        /// Update, Draw and the reflect handler.
        /// </summary>
        private const bool SMALL_GRENADES = false;
        #region Throw Out of Level
        /// <summary>
        /// For destroying the grenade mid-flight, before it leaves the map.  However, grenades should usually hit the Player first and die normally.
        /// </summary>
        private float explosionWarningTimer = 0f;
        /// <summary>
        /// Milliseconds of steady falling before the mid-air explosion; explosionWarningTimer
        /// counts up toward it.
        /// </summary>
        private const float EXPLOSION_WARNING = 300;
        #endregion
        #region Animation
        private float animTimer;
        private float fxTimer;
        private int animFrameX;
        #endregion
        #endregion
        #region Properties
        public override int GetDrawOrder()
        {
            return 510;
        }
        /// <summary>
        /// Rises in a straight line from 0 to 255 as the fuse runs; at 150 ms, 127.5 is cut down to
        /// 127.
        /// </summary>
        private byte explosionWarningAlpha
        {
            get { return (byte)MathHelper.Lerp(0, 255, (explosionWarningTimer / EXPLOSION_WARNING)); }
        }
        /// <summary>
        /// Shrinks from 9 to 4 as the fuse runs, ending at the same scale as the grenade sprite; at
        /// 150 ms it is 6.5.
        /// </summary>
        private float explosionWarningScale
        {
            get { return MathHelper.Lerp(9, 4, (explosionWarningTimer / EXPLOSION_WARNING)); }
        }
        #endregion
        #region Methods

        #region General
        /// <summary>
        /// Sets size, damage and heal amount, plus weight, always-update and tiles-only collision.
        /// The grenade hits the player through its explosion and bullets, not by touching other
        /// entities.
        /// </summary>
        public EnemyBullet_Grenade()
            : base()
        {
            if (SMALL_GRENADES)
            {
                this.Width = 80;
                this.Height = 80;
                damage = MIRIZODifficultyEngine.GetValue(DifficultyValue.EnemyBulletDamage_Large);
                absorbHealAmount = 6;
            }
            else//normal grenades
            {
                this.Width = 168;
                this.Height = 168;
                damage = MIRIZODifficultyEngine.GetValue(DifficultyValue.EnemyBulletDamage_Huge);
                absorbHealAmount = 10;
            }

            this.weight = 2.5f;
            this.alwaysUpdate = true;
            this.collidesWithEntities = false;
            this.collidesWithTiles = true;
        }

        /// <summary>
        /// Reads damage and heal amount from the difficulty again and sets the fuse back to zero
        /// each time Initialize runs. It also forces ReflectType to Unreflectable before
        /// base.Initialize.
        /// </summary>
        public override void Initialize()
        {
            if (SMALL_GRENADES)
            {
                absorbHealAmount = 6;
                damage = MIRIZODifficultyEngine.GetValue(DifficultyValue.EnemyBulletDamage_Large);
            }
            else
            {
                absorbHealAmount = 10;
                damage = MIRIZODifficultyEngine.GetValue(DifficultyValue.EnemyBulletDamage_Huge);
            }

            explosionWarningTimer = 0f;
            ReflectType = ReflectType.Unreflectable;
            base.Initialize();
        }
        /// <summary>
        /// Updates movement first, so the falling check sees this frame's velocity. Then it
        /// advances the fuse, the two-frame animation and the trail particles.
        /// </summary>
        public override void Update(float elapsedTimeMilliseconds)
        {
            base.Update(elapsedTimeMilliseconds);

            //dumb name, but it explodes the grenade if it starts falling
            if (MIRIZODifficultyEngine.GetValue(E_InvaderBase._grenadesExplodeInTheAir) && Velocity.Y > 0)//going down; grenade may be messing up due to a ton of upwards bullets slowing it down to a stop and putting it above the screen
            {
                // The fuse only builds while the grenade keeps moving down with the setting on;
                // any frame that is not falling sets it back to 0. Update carries on after die is
                // called in the same frame.
                explosionWarningTimer += elapsedTimeMilliseconds;
                if (explosionWarningTimer >= EXPLOSION_WARNING)
                {
                    this.die();
                }
            }
            else explosionWarningTimer = 0f;

            #region Animation
            animTimer += elapsedTimeMilliseconds;
            if (animTimer > 50)
            {
                animTimer = 0;
                animFrameX++;
                if (animFrameX > 1) animFrameX = 0;
            }
            #endregion

            fxTimer += elapsedTimeMilliseconds;
            if (fxTimer >= 100)
            {
                fxTimer = 0;



                // The trail moves along the direction of travel, turned by a random whole number
                // of degrees from -25 to 24.
                Vector2 tempVelo = Vector2.Transform(MIRIZOUtility.SafeNormalize(Velocity), Matrix.CreateRotationZ(MathHelper.ToRadians(Game1.RandomNumber.Next(-25, 25))));

                // Spreads where particles appear by up to half the grenade's radius around its
                // center.
                Vector2 rand = MIRIZOUtility.GetRandomVector2() * Radius * 0.5f;
                #region Particle FX
                if (SMALL_GRENADES)
                {
                    MIRIZOParticleEngine.GetInstance().MakeParticle(
                        this.Center + rand,
                        tempVelo * 4,
                        0, new Rectangle(018, 156, 18, 18), null, particleColour, 255, 0, 0, 0, 4, 1, 32, 6, true, 0, -1);
                    MIRIZOParticleEngine.GetInstance().MakeParticle(
                        this.Center + rand,
                        tempVelo * 4,
                        0, new Rectangle(174, 174, 18, 18), null, Color.White, 255, 0, 0, 0, 4, 1, 32, 4, true, 0, -1);
                }
                else//normal grenade
                {
                    MIRIZOParticleEngine.GetInstance().MakeParticle(
                        this.Center + rand,
                        tempVelo * 4,
                        0,
                        new Rectangle(052, 000, 26, 26), null, particleColour, 255, 0, 0, 0, 4, 1, 16, 6, true, 0, -1);
                    MIRIZOParticleEngine.GetInstance().MakeParticle(
                        this.Center + rand,
                        tempVelo * 4,
                        0,
                        new Rectangle(052, 174, 26, 26), null, Color.White, 255, 0, 0, 0, 4, 1, 16, 3, true, 0, -1);
                }
                #endregion
            }

        }

        /// <summary>
        /// Tint for the trail and the warning ring: pink-purple for Purple, yellow for Yellow, and
        /// blue for Unreflectable or any other type.
        /// </summary>
        private Color particleColour
        {
            get
            {
                if (ReflectType == ReflectType.Purple)
                {
                    return new Color(255, 128, 255);
                }
                else if (ReflectType == ReflectType.Yellow)
                {
                    return new Color(255, 255, 80);
                }
                else
                {
                    return new Color(000, 176, 255);
                }
            }
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // The colour index picks a block of two animation frames. For the large grenade each
            // block is 132 px wide, so Unreflectable on frame 1 starts at 242 + 264 + 66 = 572.
            int colour = 1;
            if (ReflectType == ReflectType.Yellow) colour = 0;
            if (ReflectType == ReflectType.Unreflectable) colour = 2;

            if (SMALL_GRENADES)
            {
                spriteBatch.Draw(MIRIZOResource.TextureEnemy,
                            this.Center,
                            new Rectangle(638 + (colour * 68) + (animFrameX * 34), 700, 34, 34),
                            Color.White,
                            MIRIZOUtility.Vector2ToRadians(Velocity),
                            new Vector2(17, 17),
                            4f, SpriteEffects.None, 0f);
            }
            else//regular grenades
            {
                // The warning ring is drawn before the grenade sprite and is not rotated. It is
                // skipped while the fuse is at 0, where the alpha is 0.
                if (explosionWarningAlpha > 0)
                {
                    spriteBatch.Draw(MIRIZOResource.TextureEnemy,
                                this.Center,
                                new Rectangle(954, 650, 68, 68),
                                new Color(particleColour.R, particleColour.G, particleColour.B, explosionWarningAlpha),
                                0,
                                new Vector2(34, 34),
                                explosionWarningScale,
                                SpriteEffects.None, 0f);
                }
                spriteBatch.Draw(MIRIZOResource.TextureEnemy,
                            this.Center,
                            new Rectangle(242 + (colour * 132) + (animFrameX * 66), 674, 66, 66),
                            Color.White,
                            MIRIZOUtility.Vector2ToRadians(Velocity),
                            new Vector2(33, 33),
                            4f, SpriteEffects.None, 0f);
            }
            base.Draw(spriteBatch);
        }
        /// <summary>
        /// A perfect reflect creates a player bullet at 15 times reflectDirection; the large
        /// grenade becomes a large Ball256 reflected bullet.
        /// </summary>
        public override void WasReflected_Perfect(Vector2 reflectDirection, Player player)
        {
            if (SMALL_GRENADES)
            {
                PlayerBullet_ReflectedBullet pb = MIRIZOEntityEngine.MakeGenericEntity<PlayerBullet_ReflectedBullet>(Center, reflectDirection * 15f);
                pb.SetProperties(BulletStyle.Ball128, reflectType);//Set bullet style to what this one was
                pb.SetOwner(player);//owner
            }
            else//regular grenade
            {
                PlayerBullet_ReflectedBullet_Large pb = MIRIZOEntityEngine.MakeGenericEntity<PlayerBullet_ReflectedBullet_Large>(Center, reflectDirection * 15f);
                pb.SetProperties(BulletStyle.Ball256, reflectType);//Set bullet style to what this one was
                pb.SetOwner(player);//owner
            }
            base.WasReflected_Perfect(reflectDirection, player);
        }
        /// <summary>
        /// Spawns an absorb particle 32 px ahead along the direction of travel and sets alive to
        /// false. It does not call die or base.WasAbsorbed, so there is no explosion or bullet
        /// burst.
        /// </summary>
        public override void WasAbsorbed()
        {
            int colour = 1;
            if (ReflectType == ReflectType.Yellow) colour = 0;
            if (ReflectType == ReflectType.Unreflectable) colour = 2;

            MIRIZOParticleEngine.GetInstance().MakeParticle(
                MIRIZOUtility.SafeNormalize(Velocity) * 32 + Center,
                MIRIZOUtility.SafeNormalize(Velocity),
                0,
                new Rectangle(790, 88 + (58 * colour), 58, 58), new Vector2(29, 29),
                Color.White,
                255, 0, MIRIZOUtility.Vector2ToRadians(Velocity), 0, 4, 1, 24, 3, true, 0, -1);
            this.alive = false;
        }
        #endregion
        #region Collision
        /// <summary>
        /// Each tile-hit handler moves the center 40 px back from the surface it struck, then calls
        /// die. The explosion and burst then start away from the wall, and the base tile handlers
        /// are not called.
        /// </summary>
        protected override void onTileCollision_Ceiling(Vector2 adjVector, int tileNumber)
        {
            this.center.Y += 40;
            this.die();
        }

        protected override void onTileCollision_Floor(Vector2 adjVector, int tileNumber)
        {
            this.center.Y -= 40;
            this.die();
        }

        protected override void onTileCollision_LeftSide(Vector2 adjVector, int tileNumber)
        {
            this.center.X += 40;
            this.die();
        }

        protected override void onTileCollision_RightSide(Vector2 adjVector, int tileNumber)
        {
            this.center.X -= 40;
            this.die();
        }
        #endregion

        /// <summary>
        /// Plays the explosion sound and spawns a 256 px explosion that carries the grenade's
        /// Damage. If the difficulty's grenade bullet count is above 0 and the center lies inside
        /// the camera's view, it also fires a Ball96 burst with the grenade's reflect type, using
        /// the difficulty's count and speed.
        /// </summary>
        protected override void die()
        {
            MIRIZOAudioEngine.PlayCommonSound_ExplosionSmall(Center);
            EnemyBullet_Explosion exp = MIRIZOEntityEngine.MakeGenericEntity<EnemyBullet_Explosion>(Center, Vector2.Zero);
            exp.SetParameters(256, 256, this.Damage, true);

            #region Grenade Spawn bullets
            //only if On-Screen
            if (MIRIZODifficultyEngine.GetValue(E_InvaderBase._grenadeBulletCount) > 0)
            {
                Rectangle viewArea = Game1.Camera.ViewArea;
                Vector2 c = Center;
                // Contains uses whole-number coordinates, so the fractional part of the center is
                // dropped before the on-screen test.
                if (viewArea.Contains((int)c.X, (int)Center.Y))
                {
                    Enemy.FireBulletBurst(Center, 32, MIRIZODifficultyEngine.GetValue(E_InvaderBase._grenadeBulletCount), MIRIZODifficultyEngine.GetValue(E_InvaderBase._grenadeBulletSpeed), 0, 360, ReflectType, Game1.RandomNumber.NextFloat(), BulletStyle.Ball96);
                }
            }
            #endregion

            base.die();
        }
        #endregion
    }
}
