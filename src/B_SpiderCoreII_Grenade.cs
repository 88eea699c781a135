/*
 * Drives a boss grenade that drifts to a target point, waits to be armed, swells, and then bursts
 * into a ring of bullets unless the player reflects it back. The spawner calls SetParameters after
 * Initialize, because Initialize clears the parent; the parent then polls IsReady and calls
 * Trigger to arm the grenade. Update steps a phase counter: 0 approaches the target, 1 waits, 2
 * runs out the trigger delay and then grows, 3 counts up to the explosion. Once reflected, the
 * grenade stops steering itself, travels on its velocity and tests the parent's hitboxes on each
 * update. Scale decides the draw order, whether collisions are ignored, and the draw brightness.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Bleed_II
{
    public class B_SpiderCoreII_Grenade : Boss
    {
        #region Constants & Fields
        //CONSTANTS
        private Texture2D spriteSheet;

        //FIELDS
        private B_SpiderCoreII parent = null;

        /// <summary>
        /// Set only by WasReflected_Perfect and cleared by Initialize; it switches Update to the
        /// reflected branch and stops explode from firing bullets.
        /// </summary>
        private bool wasReflected = false;
        /// <summary>
        /// Given by SetParameters but copied to ReflectType only when the grenade reaches full
        /// size, so it cannot be reflected while still growing; it also picks the bullet colour and
        /// the sprite column.
        /// </summary>
        private ReflectType grenadeColour = ReflectType.Unreflectable;

        /// <summary>
        /// 0 = approaching the target, 1 = parked until Trigger, 2 = trigger delay and then growth,
        /// 3 = explosion warning.
        /// </summary>
        private int attackPhase = 0;
        /// <summary>
        /// Milliseconds; counts down in phase 2 and up in phase 3.
        /// </summary>
        private float attackTimer = 0;

        private Vector2 targetPosition = Vector2.Zero;
        /// <summary>
        /// Both in degrees; rotationSpeed is degrees per update at TimeSpeed 1.
        /// </summary>
        private float rotationDeg = 0f, rotationSpeed = 0f;
        /// <summary>
        /// Backing field for Scale, which clamps every write to 3.5..4.
        /// </summary>
        private float scale = 4f;
        #endregion

        #region Initialization Methods
        public B_SpiderCoreII_Grenade()
            : base()
        {
            Width = 80;
            Height = 80;

            weight = 0f;
            maxHealth = 9999;

            invincible = true;
            ignoreAllCollisions = false;
            collidesWithEntities = false;
            collidesWithTiles = false;
        }

        public override int GetDrawOrder()
        {
            // 3.75 is the middle of the scale range and the same threshold Update uses to ignore
            // collisions, so a small grenade the player can pass through sorts at 100 and a grown
            // one at 250.
            return (Scale <= 3.75f ? 100 : 250);
        }

        protected override void loadContent()
        {
            spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/7_spiderCore");
            base.loadContent();
        }

        public Vector2 TargetPosition { get { return targetPosition; } }
        public void SetParameters(Vector2 targetPosition, ReflectType grenadeColour, float rotationDeg, B_SpiderCoreII parent)
        {
            this.targetPosition = targetPosition;
            this.grenadeColour = grenadeColour;
            this.rotationDeg = rotationDeg;
            this.parent = parent;

            // Spins 2 degrees per update, in a random direction.
            rotationSpeed = 2f;
            if (MIRIZOUtility.GetRandomBool())
            {
                rotationSpeed *= -1f;
            }
        }

        /// <summary>
        /// True only while the grenade is parked in phase 1 and has not been reflected.
        /// </summary>
        public bool IsReady { get { return (!wasReflected && attackPhase == 1 ? true : false); } }
        /// <summary>
        /// extraWaitTime is a delay in milliseconds before growth starts; calls in any other phase
        /// or after a reflect are ignored, so a second trigger does not restart the delay.
        /// </summary>
        public void Trigger(int extraWaitTime)
        {
            if (!IsReady)
            {
                return;
            }

            attackPhase = 2;
            attackTimer = extraWaitTime;
        }

        /// <summary>
        /// Resets per-spawn state; targetPosition, grenadeColour and rotationSpeed are left for
        /// SetParameters to supply.
        /// </summary>
        public override void Initialize()
        {
            attackPhase = 0;
            attackTimer = 0;

            Scale = SCALE_MIN;
            ReflectType = ReflectType.Unreflectable;

            parent = null;

            wasReflected = false;

            base.Initialize(); //Base Implementation
        }
        #endregion

        #region Update Methods
        public override void Update(float elapsedTimeMilliseconds)
        {
            // Reset on each update so only a reflected grenade gets the extra update.
            extraUpdates = 0;

            if (wasReflected)
            {
                extraUpdates = 1;
                Scale = SCALE_MAX;

                #region Hit Parent?
                // Vulnerable hitboxes are tested first, so a grenade that overlaps both kinds
                // counts as a hit; the early returns skip base.Update and the bounds check for
                // this update.
                if (parent != null && parent.Alive)
                {
                    List<EnemyHitbox> hbs = new List<EnemyHitbox>();

                    //Vulnerable
                    hbs = parent.GetHitboxes_Vulnerable();
                    foreach (EnemyHitbox hb in hbs)
                    {
                        Vector2 dist = Center - hb.Center;
                        if (dist.Length() < hb.Radius + Radius)
                        {
                            parent.Alert_HitByGrenade();
                            explode();
                            return;
                        }
                    }

                    //Invincible
                    hbs.Clear();
                    hbs = parent.GetHitboxes_Invincible();
                    foreach (EnemyHitbox hb in hbs)
                    {
                        Vector2 dist = Center - hb.Center;
                        if (dist.Length() < hb.Radius + Radius)
                        {
                            // Hitting an armoured part only destroys the grenade and does not
                            // alert the parent.
                            KillMe();
                            return;
                        }
                    }
                }
                #endregion

                rotationDeg += 20f * MIRIZOTimeEngine.TimeSpeed;
            }
            else
            {
                // Moves 7.5% of the remaining distance, capped by the difficulty speed. For
                // example, 400 px away gives a 30 px step, cut to 20 if the cap is 20, then scaled
                // by TimeSpeed. The step shrinks near the target, so the approach slows down.
                Vector2 moveVector = Vector2.Lerp(Center, targetPosition, 0.075f) - Center;
                if (moveVector.Length() > MIRIZODifficultyEngine.GetValue(B_SpiderCoreII._grenadeMoveSpeed))
                {
                    moveVector = MIRIZOUtility.SafeNormalize(moveVector) * (float)MIRIZODifficultyEngine.GetValue(B_SpiderCoreII._grenadeMoveSpeed);
                }
                center += moveVector * MIRIZOTimeEngine.TimeSpeed;

                #region Attack Handling
                if (attackPhase == 0)
                {
                    #region Check Proximity
                    Vector2 dist = Center - targetPosition;
                    // The arrival radius scales with TimeSpeed.
                    if (dist.Length() < 128f * MIRIZOTimeEngine.TimeSpeed)
                    {
                        attackPhase++;
                        attackTimer = 0;
                    }
                    #endregion
                }
                else if (attackPhase == 1)
                {
                    //Do nothing, wait for Trigger()
                }
                else if (attackPhase == 2)
                {
                    #region Get Bigger
                    attackTimer -= elapsedTimeMilliseconds;
                    if (attackTimer <= 0)
                    {
                        // At TimeSpeed 1, growing from 3.5 to 4 takes 25 updates once the delay
                        // has run out.
                        Scale += 0.02f * MIRIZOTimeEngine.TimeSpeed;
                        if (Scale >= SCALE_MAX)
                        {
                            // Only at this point does the grenade become reflectable, in its given
                            // colour.
                            ReflectType = grenadeColour;
                            attackTimer = 0;
                            attackPhase++;
                        }
                    }
                    #endregion
                }
                else
                {
                    #region Explode
                    attackTimer += elapsedTimeMilliseconds;
                    if (attackTimer >= MIRIZODifficultyEngine.GetValue(B_SpiderCoreII._grenadeExplodeWarning))
                    {
                        explode();
                    }
                    #endregion
                }
                #endregion

                rotationDeg += rotationSpeed * MIRIZOTimeEngine.TimeSpeed;
            }

            #region Can Be Ignored By Player
            // Small grenades, not yet triggered or still growing, let the player pass through; a
            // reflected grenade is forced to full scale, so it always collides.
            if (Scale <= 3.75f)
            {
                ignoreAllCollisions = true;
            }
            else
            {
                ignoreAllCollisions = false;
            }
            #endregion

            base.Update(elapsedTimeMilliseconds); //Base Implementation

            #region Check Corners
            // Leaving the room sideways clamps the grenade one width inside the wall and detonates
            // it there; leaving 512 px above or below removes it without an explosion.
            if (Center.X < BossRoom_MinX ||
                Center.X > BossRoom_MaxX)
            {
                center.X = MathHelper.Clamp(Center.X, BossRoom_MinX + Width, BossRoom_MaxX - Width);
                explode();
                return;
            }
            else
            {
                if (Center.Y < BossRoom_MinY - 512 ||
                    Center.Y > BossRoom_MaxY + 512)
                {
                    alive = false;
                    return;
                }
            }
            #endregion
        }
        #endregion

        #region Other Methods
        private void explode()
        {
            // A reflected grenade makes an explosion with the flag false and fires no bullets; an
            // unreflected one fires a full 0 to 360 degree spread of grenadeColour bullets, with
            // count and speed taken from the difficulty settings.
            Enemy.MakeMissileExplosion(Center, !wasReflected);
            if (!wasReflected)
            {
                Enemy.FireBulletBurst(Center, 40, MIRIZODifficultyEngine.GetValue(B_SpiderCoreII._grenadeBulletCount), MIRIZODifficultyEngine.GetValue(B_SpiderCoreII._grenadeBulletSpeed), 0, 360, grenadeColour, Game1.RandomNumber.NextFloat(), BulletStyle.Ball96);
            }

            alive = false;
        }
        public void KillMe()
        {
            // Destroys the grenade without firing bullets.
            Enemy.MakeMissileExplosion(Center, false);
            alive = false;
        }
        #endregion

        #region Reflect Methods
        public override void WasReflected_Perfect(Vector2 reflectDirection, Player player)
        {
            // Made unreflectable at once so it cannot be reflected twice; it leaves at speed 30
            // along the reflect direction, and the reflected branch of Update no longer moves
            // center itself.
            ReflectType = ReflectType.Unreflectable;
            velocity = MIRIZOUtility.SafeNormalize(reflectDirection) * 30f;
            wasReflected = true;

            base.WasReflected_Perfect(reflectDirection, player); //Base Implementation
        }
        #endregion

        #region Draw Methods
        private float SCALE_MIN { get { return 3.5f; } }
        private float SCALE_MAX { get { return 4f; } }

        private float BRIGHTNESS_MIN { get { return 128f; } }
        private float BRIGHTNESS_MAX { get { return 255f; } }

        private float Scale
        {
            get
            {
                return scale;
            }
            set
            {
                scale = MathHelper.Clamp(value, SCALE_MIN, SCALE_MAX);
            }
        }
        /// <summary>
        /// 0 at minimum scale and 1 at maximum; for example, Scale 3.75 gives 0.5, so
        /// drawBrightness is 191.5 and DrawColor uses 191 per channel.
        /// </summary>
        private float ScaledAmount { get { return (Scale - SCALE_MIN) / (SCALE_MAX - SCALE_MIN); } }

        private float drawBrightness { get { return MathHelper.Lerp(BRIGHTNESS_MIN, BRIGHTNESS_MAX, MathHelper.Clamp(ScaledAmount, 0f, 1f)); } }
        protected Color DrawColor { get { return new Color((byte)drawBrightness, (byte)drawBrightness, (byte)drawBrightness); } }

        private int TextureOffsetX
        {
            // Yellow grenades use the frame 34 px to the right in both sprite layers.
            get { return (grenadeColour == ReflectType.Yellow ? 34 : 0); }
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // A body layer from x 198 (66 * 3) and an overlay from x 266 that takes its alpha from
            // ReflectColour; both share the rotation, pivot and scale.
            spriteBatch.Draw(spriteSheet,
                             Center,
                             new Rectangle(66 * 3 + TextureOffsetX, 460, 34, 46),
                             DrawColor,
                             MathHelper.ToRadians(rotationDeg),
                             new Vector2(17, 17),
                             Scale,
                             SpriteEffects.None,
                             0);

            spriteBatch.Draw(spriteSheet,
                             Center,
                             new Rectangle(266 + TextureOffsetX, 460, 34, 46),
                             new Color(DrawColor.R, DrawColor.G, DrawColor.B, ReflectColour.A),
                             MathHelper.ToRadians(rotationDeg),
                             new Vector2(17, 17),
                             Scale,
                             SpriteEffects.None,
                             0);

            base.Draw(spriteBatch); //Base Implementation
        }
        #endregion
    }
}
