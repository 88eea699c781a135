/*
 * Katana swing that both damages and reflects attacks. Update steps a five-frame animation at FPS
 * and kills the swing after the last frame. The isRelevant override handles each candidate until
 * frame 2: on frames 0-1 it runs the reflect check on any ReflectableEntity, which can reflect it
 * or, under the difficulty's PoorReflectBehaviour, destroy it, then adds rumble, particles, sound
 * and shake. Hits that reach onCollision damage each enemy, hitbox owner or world object at most
 * once per swing through alreadyHitList. Initialize resets all of this per swing, so
 * SetExtraUpdates, Direction and SetReflectType must be applied after it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bleed_II
{
    public class PlayerBullet_Katana_ReflectSwipe : PlayerBullet
    {
        /// <summary>
        /// Scale used for the second parry flash in the small reflect effect.
        /// </summary>
        private const float SWIPE_SCALE = 1.5f;

        //bullet is a spritesheet animation that is 5 frames long
        private const int FPS = 56;

        /// <summary>
        /// Current column 0-4 of the swing; it also gates reflects (up to MAX_REFLECT_FRAME) and
        /// damage (up to MAX_DAMAGE_FRAME).
        /// </summary>
        private int animFrameX;
        /// <summary>
        /// Milliseconds counted toward the next frame; it is reset to 0 rather than carried over,
        /// so leftover time is dropped.
        /// </summary>
        private float animTimer;

        private int animFrameY;
        /// <summary>
        /// Sprite row, clamped by the setter to 0-2; setting 5 stores 2, and Draw then reads y =
        /// 396 + 2 * 32 = 460.
        /// </summary>
        public int AnimFrameY
        {
            get { return animFrameY; }
            set
            {
                this.animFrameY = (int)MathHelper.Clamp(value, 0, 2);
            }
        }

        /// <summary>
        /// Facing of the swing, used for draw rotation, the reflect direction, the damage direction
        /// and placing the exclusion circle; it is zero after Initialize until set.
        /// </summary>
        private Vector2 direction = Vector2.Zero;

        private ReflectType reflectType;

        /// <summary>
        /// Entities already damaged by this swing; enemy hitboxes are stored by their Owner, so
        /// several hitboxes of one enemy take only one hit.
        /// </summary>
        private List<Entity> alreadyHitList = new List<Entity>();

        public PlayerBullet_Katana_ReflectSwipe() : base()
        {
            weaponCode = 3;
            Width = 300;
            Height = 300;
            collidesWithTiles = false;
            damage = 14;
        }

        /// <summary>
        /// Initialize sets extraUpdates back to 0, so this must be called after Initialize for the
        /// value to stick.
        /// </summary>
        public void SetExtraUpdates(int extraUpdates)
        {
            this.extraUpdates = extraUpdates;
        }
        /// <summary>
        /// Resets per-swing state; animFrameY is written directly, bypassing the clamp, and the
        /// color falls back to Purple.
        /// </summary>
        public override void Initialize()
        {
            alreadyHitList.Clear();

            animFrameX = 0;
            animTimer = 0;

            animFrameY = 0;

            direction = Vector2.Zero;

            reflectType = ReflectType.Purple;

            extraUpdates = 0;

            base.Initialize();
        }
        
        /// <summary>
        /// Reflects only happen on animation frames 0 and 1.
        /// </summary>
        private int MAX_REFLECT_FRAME
        {
            get { return 1; }
        }

        /// <summary>
        /// True only while the difficulty allows sword laser reflects and the swing is still on
        /// frame 0 or 1, the same window checkCollision_ReflectableEntitiesOnly uses.
        /// </summary>
        public bool CanReflectLasers
        {
            get
            {
                if (!MIRIZODifficultyEngine.SWORD_CAN_REFLECT_LASERS) return false;

                else if (this.animFrameX > MAX_REFLECT_FRAME) return false;
                else return true;
            }
        }

        public Vector2 Direction
        {
            get { return direction; }
            set
            {
                direction = value;
            }
        }

        public ReflectType ReflectType
        {
            get { return reflectType; }
        }
        public void SetReflectType(ReflectType reflectType)
        {
            this.reflectType = reflectType;
        }

        /// <summary>
        /// An entity must overlap this 165-radius circle around the swing center to be reflected at
        /// all.
        /// </summary>
        private float CIRCLE_INCLUSIVE_RADIUS { get { return 165; } }
        private Vector2 CIRCLE_INCLUSIVE_CENTER
        {
            get { return this.Center; }
        }
        private float CIRCLE_EXCLUSIVE_RADIUS { get { return 180; } }
        /// <summary>
        /// A 180-radius circle centered 168 units behind the swing, opposite Direction; with Center
        /// (0,0) and Direction (1,0) its center is (-168,0). Overlapping it makes the reflect a
        /// poor one.
        /// </summary>
        private Vector2 CIRCLE_EXCLUSIVE_CENTER
        {
            get { return this.Center - MIRIZOUtility.SafeNormalize(this.Direction) * (CIRCLE_INCLUSIVE_RADIUS + 3); }
        }

        /// <summary>
        /// False when the entity misses the inclusive circle, true when it misses the exclusion
        /// circle, and otherwise PoorReflectBehaviour decides. With Center (0,0), Direction (1,0)
        /// and entity radius 10, an entity at (150,0) is 150 from center (&lt; 175) and 318 from
        /// (-168,0) (&gt; 190), so it returns true; one at (-50,0) is 118 from the exclusion center
        /// (&lt; 190), so the poor-reflect rule applies.
        /// </summary>
        private bool collidesWith_ReflectableEntitiesOnly(ReflectableEntity reflectableEntity)
        {
            Vector2 originInclToEntity = this.CIRCLE_INCLUSIVE_CENTER - reflectableEntity.Center;
            if(originInclToEntity.Length() > this.CIRCLE_INCLUSIVE_RADIUS + reflectableEntity.Radius) return false;
            if ((CIRCLE_EXCLUSIVE_CENTER - reflectableEntity.Center).Length() < this.CIRCLE_EXCLUSIVE_RADIUS + reflectableEntity.Radius)
            {
                switch (MIRIZODifficultyEngine.PoorReflectBehaviour)
                {
                    case (PoorReflectBehaviour.Normal):
                        return true;
                    // Kill destroys enemy bullets in the poor zone without reflecting them, as a
                    // side effect of this check; other reflectables are still reflected.
                    case (PoorReflectBehaviour.Kill):
                        if (reflectableEntity is EnemyBullet)
                        {
                            ((EnemyBullet)reflectableEntity).KillMe();
                            return false;
                        }
                        else
                        {
                            return true;
                        }
                    // Nullify and any unlisted value leave the entity untouched and unreflected.
                    case (PoorReflectBehaviour.Nullify):
                        return false;
                    default:
                        return false;
                }
            }


            return true;
        }
        /// <summary>
        /// Runs only on frames 0-1 and only for entities reflectable by the current color. A hit
        /// passes the normalized Direction and Owner to WasReflected_Perfect, raises a style alert
        /// for a bullet or another attack, then picks the large or small effect.
        /// </summary>
        private void checkCollision_ReflectableEntitiesOnly(ReflectableEntity reflectableEntity)
        {
            if (this.animFrameX > MAX_REFLECT_FRAME || !reflectableEntity.IsReflectable(this.reflectType)) return;

            if (collidesWith_ReflectableEntitiesOnly(reflectableEntity))
            {
                reflectableEntity.WasReflected_Perfect(MIRIZOUtility.SafeNormalize(this.Direction), this.Owner);
                if (reflectableEntity is EnemyBullet) { MIRIZOStyleEngine.Alert_ReflectedBullet(); }
                else { MIRIZOStyleEngine.Alert_ReflectedAttack(); }

                // The effect sits on the line from the swing center toward the entity, capped at
                // 165 units; an entity 200 away gets it 165 out, and one 80 away gets it at 80.
                float reflectedEntityDistToHilt = MathHelper.Clamp((reflectableEntity.Center - this.Center).Length(), 0, CIRCLE_INCLUSIVE_RADIUS);
                Vector2 reflectedParticleLocation = this.Center + MIRIZOUtility.NormalizedVectorFacingTarget(this.Center, reflectableEntity.Center) * reflectedEntityDistToHilt;
                // Bosses, boss-owned hitboxes and the listed heavy bullet types count as big
                // reflects. They get controller rumble, an owner alert and the large effect.
                if (reflectableEntity is Boss
                    || (reflectableEntity is EnemyHitbox && ((EnemyHitbox)reflectableEntity).Owner is Boss)
                    || reflectableEntity is EnemyBullet_Grenade
                    || reflectableEntity is EB_Hairball
                    || reflectableEntity is EB_Valentine_PII_Grenade
                    || reflectableEntity is EB_ShieldInvader_SpecialHugeBullet
                    || (reflectableEntity is EnemyBullet_Generic && ((EnemyBullet_Generic)reflectableEntity).BulletStyle == BulletStyle.Ball256)
                    )
                {
                    MIRIZORumbleEngine.RumbleController(this.Owner.GetControllerIndex(), 50, 0.25f, new Vector2(0.75f, 0.75f));
                    this.Owner.Alert_ReflectedBigAttack();
                    this.makeParticle_reflectLarge(reflectedParticleLocation, reflectableEntity);
                }
                else
                {
                    this.makeParticle_reflectSmall(reflectedParticleLocation, reflectableEntity);
                }
            }
        }
        /// <summary>
        /// Large reflect feedback: explosion sprites, two crossed parry flashes, two sounds, five
        /// speedlines, a camera shake and one lag frame.
        /// </summary>
        private void makeParticle_reflectLarge(Vector2 pCenter, ReflectableEntity reflectedEntity)
        {
            float colorScalar = 1;
            // Anything but a generic bullet (a boss, a hitbox, a special bullet) gets its
            // explosion and speedline values scaled by 1.25.
            if(!(reflectedEntity is EnemyBullet_Generic)) colorScalar = 1.25f;


            int colorCoefficient = 0;
            // A yellow swing takes the sprite one row lower in each sheet region, with offsets of
            // 24, 22 or 78 pixels depending on the particle.
            if (this.reflectType == ReflectType.Yellow) colorCoefficient = 1;

            // A generic bullet gets one explosion aligned with velocity; otherwise yellow gets one
            // burst, and purple gets a pink-tinted burst plus a white one.
            if (reflectedEntity is EnemyBullet_Generic)
            {
                MIRIZOParticleEngine.GetInstance().MakeParticle(
                    //explosion
                    pCenter, MIRIZOUtility.SafeNormalize(this.Velocity),
                    0, new Rectangle(66, 452 + (colorCoefficient * 24), 66, 24), new Vector2(33, 8), Color.White, 255,
                    0, MIRIZOUtility.Vector2ToRadians(this.Velocity), 0, (float)(5f * colorScalar), 1f, 27, 3, true, 0
                    );
            }
            else if (this.reflectType == ReflectType.Yellow)
            {
                //explosion
                MIRIZOParticleEngine.GetInstance().MakeParticle(
                    pCenter, Vector2.Zero,
                    0, new Rectangle(104, 104, 52, 52), null, Color.White, 255,
                    0, 0, 0, (float)(5 * colorScalar), 1 + 1f / 24 * 1, 24, 2, true, 0
                    );
            }
            else
            {
                //explosion
                MIRIZOParticleEngine.GetInstance().MakeParticle(
                    pCenter, Vector2.Zero,
                    0, new Rectangle(104, 52, 52, 52), null, new Color(255, 126, 233), 255,
                    0, 0, 0, (float)(5 * colorScalar), 1 + 1f / 24 * 1, 24, 2, true, 0
                    );


                //explosion
                MIRIZOParticleEngine.GetInstance().MakeParticle(
                    pCenter, Vector2.Zero,
                    0, new Rectangle(104, 200, 52, 52), null, Color.White, 255,
                    0, 0, 0, (float)(5 * colorScalar), 1 + 1f / 24 * 1, 24, 2, true, 0
                    );
            }


            //parry flash
            MIRIZOParticleEngine.GetInstance().MakeParticle(
                pCenter, Vector2.Zero,
                0, new Rectangle(330, 457 + (colorCoefficient * 22), 200, 14), new Vector2(125, 7), Color.White, 255,
                0, MIRIZOUtility.Vector2ToRadians(this.Velocity) + MathHelper.ToRadians(90), 0, (float)(5f * 1f), 1f / 25 * 15, 1, 0, false, 0
                );

            //parry flash 2
            MIRIZOParticleEngine.GetInstance().MakeParticle(
                pCenter, Vector2.Zero,
                0, new Rectangle(330, 457 + (colorCoefficient * 22), 200, 14), null, Color.White, 255,
                0, MIRIZOUtility.Vector2ToRadians(this.Velocity), 0, (float)(5f * 0.5f), 1f / 25 * 15, 1, 0, false, 0
                );

            MIRIZOAudioEngine.PlaySound("Sword Reflect Huge", this.Center, 1, -99, true);
            this.Owner.PlaySound_SwordReflectBig();

            //speedlines
            float testN = 5;
            float testSpeed = 4;
            float testRads = 0;
            // Five speedlines spread around a circle. Line i sits at 72 * i degrees plus a random
            // offset from -36 to 35, so i = 2 lands between 108 and 179 degrees. Each starts with
            // velocity (0,-8) rotated to that angle and gets a random testSpeed of 2.00-3.99,
            // times colorScalar.
            for (int i = 0; i < testN; i++)
            {
                testSpeed = (Game1.RandomNumber.Next(200, 400) * 0.01f);
                testRads = MathHelper.ToRadians((360 / testN * i) + Game1.RandomNumber.Next((int)-(180 / testN), (int)(180 / testN)));
                MIRIZOParticleEngine.GetInstance().MakeParticle(
                    pCenter, Vector2.Transform(new Vector2(0, -8), Matrix.CreateRotationZ(testRads)), 0f,
                    new Rectangle(418, 223 + colorCoefficient * 78, 14, 78), new Vector2(7, 78), Color.White, 255,
                    0f, testRads, 0f, testSpeed * (float)colorScalar, 1f, 40, 4, true
                    );
            }

            // Big reflects shake twice as hard as small ones (40 against 20).
            Game1.Camera.Shake(40, 0.9f);
            GameState_Playing.GetInstance().AddLagFrames(1);
        }
        /// <summary>
        /// Small reflect feedback: sounds, one explosion along velocity, a lighter shake and the
        /// same two parry flashes at smaller scales.
        /// </summary>
        private void makeParticle_reflectSmall(Vector2 pCenter, ReflectableEntity reflectedEntity)
        {
            MIRIZOAudioEngine.PlaySound("Sword Reflect Normal", this.Center, 1, -99);
            this.Owner.PlaySound_SwordReflect();
            int colorCoefficient = 0;
            if (this.reflectType == ReflectType.Yellow) colorCoefficient = 1;

            //explosion
            MIRIZOParticleEngine.GetInstance().MakeParticle(
                pCenter, Vector2.Zero,
                0, new Rectangle(40, 404 + (colorCoefficient * 16), 40, 16), new Vector2(20, 6), Color.White, 255,
                0, MIRIZOUtility.Vector2ToRadians(this.Velocity), 0, 4, 1, 27, 3, true, 0
                );

            
            Game1.Camera.Shake(20, 0.9f);

            //parry flash
            MIRIZOParticleEngine.GetInstance().MakeParticle(
                pCenter, Vector2.Zero,
                0, new Rectangle(330, 457 + (colorCoefficient * 22), 200, 14), new Vector2(125, 7), Color.White, 255,
                0, MIRIZOUtility.Vector2ToRadians(this.Velocity) + MathHelper.ToRadians(90), 0, 3, 1f / 25 * 15, 1, 0, false, 0
                );

            //parry flash 2
            MIRIZOParticleEngine.GetInstance().MakeParticle(
                pCenter, Vector2.Zero,
                0, new Rectangle(330, 457 + (colorCoefficient * 22), 200, 14), null, Color.White, 255,
                0, MIRIZOUtility.Vector2ToRadians(this.Velocity), 0, SWIPE_SCALE, 1f / 25 * 15, 1, 0, false, 0
                );

        }

        //damage happens during animFrames 0 - MAX_DAMAGE_FRAME (inclusive)
        private int MAX_DAMAGE_FRAME
        {
            // Frame 2 still deals damage but no longer reflects, since MAX_REFLECT_FRAME is 1.
            get { return 2; }
        }
        /// <summary>
        /// Rejects dead entities, entities that ignore collisions, the swing itself, and everything
        /// after frame 2. Only ReflectableEntity types go further: the reflect check runs here
        /// first, and then base.isRelevant gives the answer, so a reflected entity is still weighed
        /// for damage in the same pass.
        /// </summary>
        protected override bool isRelevant(Entity entity)
        {
            if (!entity.Alive || entity.IgnoreAllCollisions || entity == this) return false;
            if (this.animFrameX > MAX_DAMAGE_FRAME) return false;

            if(entity is ReflectableEntity)
            {
                this.checkCollision_ReflectableEntitiesOnly((ReflectableEntity)entity);
                return base.isRelevant(entity);
            }

            return false;
        }
        /// <summary>
        /// Hit spark at the target with a random rotation of 0-359 degrees; the sprite row is
        /// (int)ReflectType * 78.
        /// </summary>
        private void makeParticle_enemyHit(Vector2 pCenter)
        {
            //explosion
            MIRIZOParticleEngine.GetInstance().MakeParticle(
                    pCenter, Vector2.Zero,
                    0, new Rectangle(488, 223 + (int)this.ReflectType * 78, 14, 78), null, Color.White, 255,
                    0, MathHelper.ToRadians(Game1.RandomNumber.Next(0, 360)), 0, 4f, 1.05f, 48, 3, true, 0
                    );
        }
        /// <summary>
        /// Damages each target at most once per swing, pushing along Direction; only enemies and
        /// hitboxes get a spark. A hitbox with no Owner is skipped, and hitboxes are tracked by
        /// their owner.
        /// </summary>
        protected override void onCollision(Entity other, Vector2 adjVector)
        {
            if (other is Enemy)
            {
                if (this.alreadyHitList.Contains(other)) { return; }
                this.alreadyHitList.Add((Enemy)other);
                ((Enemy)other).TakeDamage(this.Damage, this.weaponCode, this.Direction, this.Owner);

                makeParticle_enemyHit(other.Center);
            }
            else if (other is EnemyHitbox)
            {
                if (((EnemyHitbox)other).Owner == null) return; //intangible
                if (this.alreadyHitList.Contains(((EnemyHitbox)other).Owner)) { return; }
                this.alreadyHitList.Add(((EnemyHitbox)other).Owner);
                ((EnemyHitbox)other).TakeDamage(this.Damage, this.weaponCode, this.Direction, this.Owner);

                makeParticle_enemyHit(other.Center);
            }
            else if (other is WorldEntity)
            {
                if (this.alreadyHitList.Contains(other)) { return; }
                this.alreadyHitList.Add(other);
                ((WorldEntity)other).WasHit(this.Damage, this.weaponCode, this.Direction);
            }
        }

        /// <summary>
        /// The frame advances after each 17 ms stretch, and the swing dies once it passes frame 4.
        /// Velocity loses 2.5% on every Update call, so its decay follows the call rate, not
        /// elapsed time.
        /// </summary>
        public override void Update(float elapsedTimeMilliseconds)
        {
            this.animTimer += elapsedTimeMilliseconds;
            if (this.animTimer > 1000 / FPS)
            {
                this.animTimer = 0;

                this.animFrameX++;
                if (this.animFrameX > 4) this.die(false);
            }
            velocity *= 0.975f;

            base.Update(elapsedTimeMilliseconds);
        }

        /// <summary>
        /// Column animFrameX * 52, row chosen by AnimFrameY, drawn at 6x scale and rotated to
        /// Direction.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(OwnerSpriteSheet, this.Center, new Rectangle(animFrameX * 52, 396 + AnimFrameY * 32, 52, 32), Color.White, MIRIZOUtility.Vector2ToRadians(this.direction),
                new Vector2(26, 26), 6, SpriteEffects.None, 0);
            base.Draw(spriteBatch);
        }
    }
}
