/*
 * Missile attack for B_BattalionII. SetParameters places it on an outer arc above a point near the
 * room floor and points it inward. Update then runs three phases keyed by attackPhase: glide to an
 * inner arc, hover while turning toward PlayerTarget and shaking harder, then dash along its
 * heading until it crosses a room edge. A perfect, accurate reflection switches it to spinning
 * reflected flight that damages the parent when it leaves the room. Hits on the missile are passed
 * to the parent at 66%.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Bleed_II
{
    public class B_BattalionII_Missile : Boss
    {
        private Texture2D spriteSheet;
        private EnemyHitbox hitbox;
        private float rotationRad;

        /// <summary>
        /// Reused per phase: a play-once sound flag in phases 0 and 2 (0 means not yet played), and
        /// elapsed hover milliseconds in phase 1.
        /// </summary>
        private float attackTimer;
        private int attackPhase;
        private bool wasReflected;

        /// <summary>
        /// Initialize clears this, so SetParent has to come after Initialize for damage forwarding
        /// to reach the boss.
        /// </summary>
        B_BattalionII parent;
        private float rotAroundMissileAreaRad;

        private SpriteEffects spriteEffects;
        private float animTimer;
        private int animFrameX;

        public B_BattalionII_Missile()
            : base()
        {
            Width = 88;
            Height = 88;
            
            maxHealth = 9999;
            invincible = false;
            damage = 10;
            knockback = 20;
            alwaysUpdate = true;
            collidesWithEntities = false;
            collidesWithTiles = false;
        }

        protected override void loadContent()
        {
            spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/5_battalion");
            base.loadContent();
        }

        private Vector2 hitboxPosition
        {
            get
            {
                // Offset of 13 sprite pixels toward the nose, times the draw scale of 4, rotated
                // with the sprite: at rotation 0 the hitbox centre sits 52 pixels above Center.
                return Center + Vector2.Transform(new Vector2(0.0f, -13.0f) * 4.0f, Matrix.CreateRotationZ(rotationRad));
            }
        }

        public override void Initialize()
        {
            parent = null;
            hitbox = MIRIZOEntityEngine.Make_EnemyHitbox(56, 56, this, false);
            attackPhase = 0;
            attackTimer = 0.0f;
            wasReflected = false;
            base.Initialize();
        }

        public void SetParent(B_BattalionII parent)
        {
            this.parent = parent;
        }

        private Vector2 MISSILE_AREA_CENTER
        {
            get { return new Vector2(BossRoom_CenterX, BossRoom_MaxY - 96); }
        }

        private float MISSILE_AREA_RADIUS_OUTER
        {
            get { return Math.Max(BossRoom_Width, BossRoom_Height); }
        }

        /// <summary>
        /// For a 1600x900 room the outer radius is 1600 and this inner hover radius is 600.
        /// </summary>
        private float MISSILE_AREA_RADIUS_INNER
        {
            get { return Math.Max(BossRoom_Width, BossRoom_Height) * 0.375f; }
        }

        private Vector2 MISSILE_AREA_RADIUS_MODIFIER
        {
            get { return new Vector2(1.0f, 0.9f); }
        }

        public void SetParameters(float rotAroundMissileAreaDeg, ReflectType missileColour)
        {
            this.rotAroundMissileAreaRad = MathHelper.ToRadians(MathHelper.Clamp(rotAroundMissileAreaDeg, -90.0f, 90.0f));
            // With XNA's Z rotation, (0, -R) lands straight above the area centre at angle 0 and
            // directly right of it at +90 degrees. Vertical offsets are scaled by 0.9, so for R =
            // 1600 at angle 0 the missile starts 1440 pixels above MISSILE_AREA_CENTER.
            this.center = MISSILE_AREA_CENTER + Vector2.Transform(new Vector2(0.0f, -MISSILE_AREA_RADIUS_OUTER), Matrix.CreateRotationZ(rotAroundMissileAreaRad)) * MISSILE_AREA_RADIUS_MODIFIER;
            this.rotationRad = MIRIZOUtility.Vector2ToRadians(MIRIZOUtility.NormalizedVectorFacingTarget(this.center, MISSILE_AREA_CENTER));
            hitbox.ReflectType = missileColour;
            // Target choice is keyed to the colour just assigned, so the hitbox colour must be set
            // first.
            GetNewPlayerTarget_MatchingReflectType(hitbox.ReflectType);
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            // Cleared every frame and raised to 1 only in reflected flight and in the dash phase.
            extraUpdates = 0;
            float moveSpeed = 48.0f;
            if(wasReflected)
            {
                extraUpdates = 1;

                // Spin direction follows the sign of horizontal velocity, at 16 degrees per update
                // scaled by TimeSpeed.
                if (Velocity.X < 0.0f)
                {
                    rotationRad -= MathHelper.ToRadians(16.0f) * MIRIZOTimeEngine.TimeSpeed;
                }
                else
                {
                    rotationRad += MathHelper.ToRadians(16.0f) * MIRIZOTimeEngine.TimeSpeed;
                }

                if ((Velocity.X > 0.0f && MaxX > BossRoom_MaxX) || (Velocity.X < 0.0f && MinX < BossRoom_MinX) ||
                    (Velocity.Y > 0.0f && MaxY > BossRoom_MaxY) || (Velocity.Y < 0.0f && MinY < BossRoom_MinY))
                {
                    // Leaving the room after a reflection is what damages the boss: 64 reflected
                    // damage if the parent still lives, then a camera shake and death.
                    if (parent != null && parent.Alive)
                    {
                        parent.TakeReflectedDamage(64, false);
                    }
                    Game1.Camera.Shake(24.0f, 0.95f);
                    die(false);
                }
            }
            else
            {
                if(attackPhase == 0)
                {
                    // Plays the arrival sound once, when the missile first comes within 128 pixels
                    // of the room bounds.
                    if (attackTimer <= 0.0f && Center.X > BossRoom_MinX - 128 && Center.X < BossRoom_MaxX + 128 && Center.Y > BossRoom_MinY - 128 && Center.Y < BossRoom_MaxY + 128)
                    {
                        MIRIZOAudioEngine.PlaySound("Anti-Battalion Bullet Appear on Screen", Center, 1.0f, -99, false);
                        attackTimer = 1.0f;
                    }

                    Vector2 desiredPosition = MISSILE_AREA_CENTER + Vector2.Transform(new Vector2(0.0f, -MISSILE_AREA_RADIUS_INNER), Matrix.CreateRotationZ(rotAroundMissileAreaRad)) * MISSILE_AREA_RADIUS_MODIFIER;
                    // Each update moves 10% of the remaining gap, capped at 48: a 1000-pixel gap
                    // gives a step of 48, a 300-pixel gap a step of 30. The 16-pixel test checks
                    // the step before TimeSpeed scaling, so the phase ends once the gap is 160
                    // pixels or less.
                    Vector2 distance = Vector2.Lerp(Center, desiredPosition, 0.10f) - Center;
                    if (distance.Length() > moveSpeed)
                    {
                        distance = MIRIZOUtility.SafeNormalize(distance) * moveSpeed;
                    }
                    center += distance * MIRIZOTimeEngine.TimeSpeed;
                    if(distance.Length() <= 16)
                    {
                        attackPhase++;
                        attackTimer = 0.0f;
                    }
                }
                else if(attackPhase == 1)
                {
                    // Keeps converging on the same hover point during the wind-up, since phase 0
                    // stopped up to 160 pixels short.
                    Vector2 desiredPosition = MISSILE_AREA_CENTER + Vector2.Transform(new Vector2(0.0f, -MISSILE_AREA_RADIUS_INNER), Matrix.CreateRotationZ(rotAroundMissileAreaRad)) * MISSILE_AREA_RADIUS_MODIFIER;
                    Vector2 distance = Vector2.Lerp(Center, desiredPosition, 0.10f) - Center;
                    if (distance.Length() > moveSpeed)
                    {
                        distance = MIRIZOUtility.SafeNormalize(distance) * moveSpeed;
                    }
                    center += distance * MIRIZOTimeEngine.TimeSpeed;

                    // The heading is the sprite's up vector. It is blended 7.5% per update toward
                    // the player direction and turned back into an angle, so the missile turns
                    // gradually.
                    Vector2 heading = Vector2.Transform(new Vector2(0.0f, -1.0f), Matrix.CreateRotationZ(rotationRad));
                    Vector2 nectHeading = MIRIZOUtility.NormalizedVectorFacingTarget(Center, PlayerTarget.Center);
                    heading = Vector2.Lerp(heading, nectHeading, 0.075f * MIRIZOTimeEngine.TimeSpeed);
                    rotationRad = MIRIZOUtility.Vector2ToRadians(heading);

                    attackTimer += elapsedTimeMilliseconds;

                    // Shake ramps linearly from 0 to 24 over the idle time; at half the idle time
                    // it is 12.
                    ShakeIntensity = MathHelper.Lerp(0.0f, 24.0f, attackTimer / MIRIZODifficultyEngine.GetValue(B_BattalionII._missilesIdleTime) );

                    if (attackTimer >= MIRIZODifficultyEngine.GetValue(B_BattalionII._missilesIdleTime))
                    {
                        // Launch starts with a backward kick of 10 along the heading, which phase
                        // 2 then blends toward forward speed.
                        Velocity = heading * -10.0f;
                        attackPhase++;
                        attackTimer = 0.0f;
                    }
                }
                else
                {
                    extraUpdates = 1;

                    Vector2 heading = Vector2.Transform(new Vector2(0.0f, -1.0f), Matrix.CreateRotationZ(rotationRad));
                    // Velocity moves 12.5% per update toward heading times _missilesHalfSpeed. The
                    // zoom sound waits until velocity is within 90 degrees of the heading, that
                    // is, once the backward kick has been overcome.
                    Velocity = Vector2.Lerp(Velocity, heading * (float)MIRIZODifficultyEngine.GetValue(B_BattalionII._missilesHalfSpeed), 0.125f * MIRIZOTimeEngine.TimeSpeed);

                    if (attackTimer <= 0.0f && Vector2.Dot(MIRIZOUtility.SafeNormalize(Velocity), MIRIZOUtility.SafeNormalize(heading)) >= 0.0f)
                    {
                        MIRIZOAudioEngine.PlaySound("Anti-Battalion Bullet Zoom Towards Player", Center, 1.0f, -99, true);
                        attackTimer = 1.0f;
                    }

                    // The edge test uses heading, not velocity, so it checks the side the missile
                    // faces even while the kick still carries it the other way.
                    if (
                        (heading.X > 0.0f && MaxX > BossRoom_MaxX) ||
                        (heading.X < 0.0f && MinX < BossRoom_MinX) ||
                        (heading.Y > 0.0f && MaxY > BossRoom_MaxY) ||
                        (heading.Y < 0.0f && MinY < BossRoom_MinY)
                        )
                    {
                        die(false);
                    }
                }

                if (Vector2.Transform(new Vector2(0.0f, -1.0f), Matrix.CreateRotationZ(rotationRad)).X < 0.0f)
                {
                    spriteEffects = SpriteEffects.FlipHorizontally;
                }
                else
                {
                    spriteEffects = SpriteEffects.None;
                }
            }
            base.Update(elapsedTimeMilliseconds);

            // During the approach glide the missile ignores collisions and its hitbox is parked at
            // (-7777, -7777). From phase 1 on, or once reflected, the hitbox follows
            // hitboxPosition.
            if (wasReflected == false && attackPhase == 0)
            {
                this.ignoreAllCollisions = true;
                hitbox.Teleport(new Vector2(-7777.0f));
            }
            else
            {
                this.ignoreAllCollisions = false;
                hitbox.Teleport(hitboxPosition);
            }

            animTimer += elapsedTimeMilliseconds;
            if (animTimer >= 55.0f)
            {
                animFrameX++;
                if (animFrameX > 2)
                {
                    animFrameX = 0;
                }
                animTimer = 0.0f;
            }
        }

        protected override void onTakeDamage(int damageAmount, Vector2 bulletDirection, int weaponCode)
        {
            if (parent != null && parent.Alive)
            {
                // Passes 66% of each hit to a living parent, truncated: a 10-damage hit forwards
                // 6. Health is then reset to MaxHealth, so hits never use up the missile's 9999
                // pool.
                parent.TakeDamage((int)(damageAmount * 0.66f), -1, Vector2.Zero, null);
            }
            base.onTakeDamage(damageAmount, bulletDirection, weaponCode);
            this.health = this.MaxHealth;
        }

        protected override void die(bool killedByPlayer = true)
        {           
            MIRIZOAudioEngine.PlaySound("Anti-Battalion Bullet Disappear into wall", Center, 1.0f, -99, false);
            E_5_BlobLarge.MakeDeathParticles(Center);
            E_5_BlobSmall.MakeDeathParticles(Center);
            base.die(killedByPlayer);
        }

        public void KillMe()
        {
            die(false);
        }

        public override void WasReflected_Perfect(Vector2 reflectDirection, Player player)
        {
            // Becomes unreflectable on any perfect reflect attempt, even one that is inaccurate or
            // comes while the missile is stationary.
            this.hitbox.ReflectType = ReflectType.Unreflectable;

            // With zero velocity the method returns early, skipping the base handler too.
            if (Velocity == Vector2.Zero)
            {
                return;
            }
            if (MIRIZODifficultyEngine.IsReflectAccurate(reflectDirection, Velocity))
            {
                wasReflected = true;
                MIRIZOAudioEngine.PlaySound("Anti-Battalion Deflect Bullet", Center, 1.0f, -99, true);
                // The reflected missile flies at speed 30 along the reflect direction, not along
                // its own reversed velocity.
                Velocity = MIRIZOUtility.SafeNormalize(reflectDirection) * 30.0f;
            }

            base.WasReflected_Perfect(reflectDirection, player);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // Draws two layers: a plain body from x = 40·frame, then an overlay from x = 120 +
            // 40·frame in the row chosen by ReflectTextureOffset, tinted ReflectColour. Origin
            // (20, 30) at scale 4 makes it rotate about the sprite centre.
            spriteBatch.Draw(spriteSheet, Center + ShakeVector + FlinchVector, new Rectangle(animFrameX * 40, 332, 40, 60), Color.White, rotationRad, new Vector2(20.0f, 30.0f), 4.0f, spriteEffects, 0.0f);
            spriteBatch.Draw(spriteSheet, Center + ShakeVector + FlinchVector, new Rectangle(120 + animFrameX*40, 332 + hitbox.ReflectTextureOffset * 60, 40, 60), hitbox.ReflectColour, rotationRad, new Vector2(20.0f, 30.0f), 4.0f, spriteEffects, 0.0f);
            base.Draw(spriteBatch);

            if (MIRIZOCheatEngine.DrawHitboxes)
            {
                hitbox.Draw(spriteBatch);
            }
        }
    }
}
