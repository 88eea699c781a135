/*
 * A short-lived sword swipe that steps through five animation columns at a fixed rate and dies
 * after the last one. Its two jobs are to deflect reflectable entities during its earliest frames
 * and to damage each target once per swing. Collision flows through isRelevant, which runs the
 * reflect check on every live reflectable entity as a side effect and then defers to the base
 * test. onCollision then applies damage, with alreadyHitList blocking repeats. The reflect zone is
 * the area inside an inclusive circle around Center but outside an exclusive circle pushed back
 * along Direction.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bleed_II.VersusMode
{
    public class VersusBullet_Katana : VersusBullet
    {
        private const float SWIPE_SCALE = 1.5f;
        private const int FPS = 56;

        private int animFrameX, animFrameY;
        private float animTimer;
        private Vector2 direction = Vector2.Zero;
        private ReflectType reflectType;
        /// <summary>
        /// Entities already damaged this swing. Hitboxes are recorded by their owner, so one enemy
        /// with several hitboxes is damaged only once per swing.
        /// </summary>
        private List<Entity> alreadyHitList = new List<Entity>();

        /// <summary>
        /// Large square body, tile collisions off, base damage 14.
        /// </summary>
        public VersusBullet_Katana()
        {
            weaponCode = 3;
            Width = 300;
            Height = 300;
            collidesWithTiles = false;
            damage = 14;
        }

        /// <summary>
        /// Selects the sprite row in Draw. The setter clamps to 0..2, but Initialize writes the
        /// field directly to 0.
        /// </summary>
        public int AnimFrameY
        {
            get { return animFrameY; }
            set { animFrameY = (int)MathHelper.Clamp((float)value, 0, 2); }
        }

        public void SetExtraUpdates(int extraUpdates)
        {
            this.extraUpdates = extraUpdates;
        }

        /// <summary>
        /// Resets every per-swing field, including the hit list and extra updates, before the base
        /// initialization. A reused instance therefore starts at frame 0 with the purple reflect
        /// type and an empty hit list.
        /// </summary>
        public override void Initialize()
        {
            alreadyHitList.Clear();

            animFrameX = 0;
            animTimer = 0f;
            animFrameY = 0;
            direction = Vector2.Zero;
            reflectType = ReflectType.Purple;
            extraUpdates = 0;

            base.Initialize();
        }

        /// <summary>
        /// True for animation columns 0 to 2. VersusBullet_Pistols reads this to decide whether an
        /// opposing swipe can turn its bullet around.
        /// </summary>
        public bool CanReflectVersusBullets
        {
            get { return animFrameX <= 2; }
        }

        /// <summary>
        /// Reflection in checkCollision_ReflectableEntitiesOnly and CanReflectLasers is limited to
        /// columns 0 and 1.
        /// </summary>
        private int MAX_REFLECT_FRAME
        {
            get { return 1; }
        }

        /// <summary>
        /// Requires the difficulty flag and a column no later than MAX_REFLECT_FRAME.
        /// </summary>
        public bool CanReflectLasers
        {
            get {
                if (!MIRIZODifficultyEngine.SWORD_CAN_REFLECT_LASERS)
                    return false;

                if (animFrameX > MAX_REFLECT_FRAME)
                    return false;

                return true;
            }
        }

        public Vector2 Direction
        {
            get { return direction; }
            set { direction = value; }
        }

        public ReflectType ReflectType
        {
            get { return reflectType; }
        }

        public void SetReflectType(ReflectType reflectType)
        {
            this.reflectType = reflectType;
        }

        public static float CIRCLE_INCLUSIVE_RADIUS
        {
            get { return 165; }
        }

        /// <summary>
        /// The outer circle shares the swipe's Center, with radius 165.
        /// </summary>
        public Vector2 CIRCLE_INCLUSIVE_CENTER
        {
            get { return Center; }
        }

        public static float CIRCLE_EXCLUSIVE_RADIUS
        {
            get { return 180; }
        }

        /// <summary>
        /// Sits 168 units behind Center, opposite Direction, with radius 180. Example: Center (0,0)
        /// and Direction (1,0) give (-168,0).
        /// </summary>
        public Vector2 CIRCLE_EXCLUSIVE_CENTER
        {
            get { return Center - MIRIZOUtility.SafeNormalize(Direction) * 168; }
        }

        /// <summary>
        /// Returns true when the entity overlaps the inclusive circle and clears the exclusive one.
        /// Example with Center (0,0), Direction (1,0) and entity radius 10. At (100,0), the
        /// distance 100 is within 175, and the distance 268 from (-168,0) is at least 190, so the
        /// result is true. At (-50,0), the distance 50 passes the first test, but 118 is under 190,
        /// so the difficulty setting decides.
        /// </summary>
        private bool collidesWith_ReflectableEntitiesOnly(ReflectableEntity reflectableEntity)
        {
            Vector2 delta;

            //Check outer circle
            delta = CIRCLE_INCLUSIVE_CENTER - reflectableEntity.Center;
            if (delta.Length() > CIRCLE_INCLUSIVE_RADIUS + reflectableEntity.Radius)
                return false;

            //Check inner circle
            delta = CIRCLE_EXCLUSIVE_CENTER - reflectableEntity.Center;
            // The entity overlaps the back circle, which makes this a poor reflect. Ignore still
            // reflects it. Kill destroys an EnemyBullet and reports no reflect, while other types
            // still reflect. Ghost and any other value let it pass untouched.
            if (delta.Length() < CIRCLE_EXCLUSIVE_RADIUS + reflectableEntity.Radius)
            {
                switch (MIRIZODifficultyEngine.PoorReflectBehaviour)
                {
                    case PoorReflectBehaviour.Ignore:
                        return true;

                    case PoorReflectBehaviour.Kill:
                        if (reflectableEntity is EnemyBullet)
                        {
                            ((EnemyBullet)reflectableEntity).KillMe();
                            return false;
                        }
                        else
                            return true;

                    case PoorReflectBehaviour.Ghost:
                        return false;

                    default:
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Applies a perfect reflect, sending the entity along the normalized Direction and handing
        /// it to this swipe's Owner. It then raises a style alert and spawns effects sized by what
        /// was reflected.
        /// </summary>
        private void checkCollision_ReflectableEntitiesOnly(ReflectableEntity reflectableEntity)
        {
            if (animFrameX > MAX_REFLECT_FRAME)
                return;

            if (!reflectableEntity.IsReflectable(reflectType))
                return;

            if (collidesWith_ReflectableEntitiesOnly(reflectableEntity))
            {
                //Reflect the bullet
                reflectableEntity.WasReflected_Perfect(MIRIZOUtility.SafeNormalize(Direction), Owner);
                if (reflectableEntity is EnemyBullet)
                    MIRIZOStyleEngine.Alert_ReflectedBullet();
                else
                    MIRIZOStyleEngine.Alert_ReflectedAttack();

                //Make the particle systems
                float adjustedDistance;
                Vector2 delta = reflectableEntity.Center - Center;
                // The clamp keeps the effect point on the line from Center toward the entity,
                // never farther than 165 out. An entity 240 away gets its effects at 165.
                adjustedDistance = MathHelper.Clamp(delta.Length(), 0, CIRCLE_INCLUSIVE_RADIUS);//Dist between the blocked entity and the current player's center

                Vector2 particleMakerLocation = Center + MIRIZOUtility.NormalizedVectorFacingTarget(Center, reflectableEntity.Center) * adjustedDistance;

                // This list selects the big-reflect path: controller rumble, the owner's
                // big-reflect alert, and the large particle burst. Everything else gets the small
                // burst.
                if (reflectableEntity is Boss
                    || (reflectableEntity is EnemyHitbox && ((EnemyHitbox)reflectableEntity).Owner is Boss) //Don't use the "is LargeEnemyHitbox" because there is also that FastMelee boss
                    || reflectableEntity is EnemyBullet_Grenade
                    || reflectableEntity is EB_Hairball
                    || reflectableEntity is EB_Valentine_PII_Grenade
                    || reflectableEntity is EB_ShieldInvader_SpecialHugeBullet
                    || (reflectableEntity is EnemyBullet_Generic && ((EnemyBullet_Generic)reflectableEntity).BulletStyle == BulletStyle.Ball256))
                {
                    //Big
                    MIRIZORumbleEngine.RumbleController(Owner.GetControllerIndex(), 50, 0.25f, new Vector2(0.75f, 0.75f));
                    Owner.Alert_ReflectedBigAttack();

                    makeParticle_reflectLarge(particleMakerLocation, reflectableEntity);
                }
                else
                {
                    //Small
                    makeParticle_reflectSmall(particleMakerLocation, reflectableEntity);
                }
            }
        }

        /// <summary>
        /// Builds the heavy reflect effect. Non-generic bullets scale up by 1.25. The Yellow
        /// reflect type moves every sprite source one row down. The effect ends with a strong
        /// camera shake and one lag frame added to the playing state.
        /// </summary>
        private void makeParticle_reflectLarge(Vector2 pCenter, ReflectableEntity reflectedEntity)
        {
            float scaleMod = 1f;

            if (!(reflectedEntity is EnemyBullet_Generic))
                scaleMod = 1.25f;

            int yOffset = 0;
            if (reflectType == ReflectType.Yellow)
                yOffset = 1;

            if (reflectedEntity is EnemyBullet_Generic)
            {
                //Speed lines
                MIRIZOParticleEngine.GetInstance().MakeParticle(pCenter, MIRIZOUtility.SafeNormalize(Velocity), 0,
                    new Rectangle(66, 452 + (yOffset * 24), 66, 24), new Vector2(33, 8),
                    Color.White, 255, 0, MIRIZOUtility.Vector2ToRadians(Velocity), 0,
                    5 * scaleMod, 1f, 27, 3, true, 0, -1, false, false);
            }
            else
            {
                if (reflectType == ReflectType.Yellow)
                {
                    MIRIZOParticleEngine.GetInstance().MakeParticle(pCenter, Vector2.Zero, 0,
                        new Rectangle(104, 104, 52, 52), null,
                        Color.White, 255, 0, 0, 0,
                        5 * scaleMod, 1.04f, 24, 2, true, 0, -1, false, false);
                }
                else
                {
                    MIRIZOParticleEngine.GetInstance().MakeParticle(pCenter, Vector2.Zero, 0,
                        new Rectangle(104, 52, 52, 52), null,
                        new Color(255, 126, 233), 255, 0, 0, 0,
                        5 * scaleMod, 1.04f, 24, 2, true, 0, -1, false, false);
                    MIRIZOParticleEngine.GetInstance().MakeParticle(pCenter, Vector2.Zero, 0,
                        new Rectangle(104, 200, 52, 52), null,
                        Color.White, 255, 0, 0, 0,
                        5 * scaleMod, 1.04f, 24, 2, true, 0, -1, false, false);
                }
            }

            //Beam
            MIRIZOParticleEngine.GetInstance().MakeParticle(pCenter, Vector2.Zero, 0,
                    new Rectangle(330, 457 + (22 * yOffset), 200, 14), new Vector2(125, 7),
                    Color.White, 255, 0, MIRIZOUtility.Vector2ToRadians(Velocity) + MathHelper.ToRadians(90), 0,
                    5, 0.6f, 1, 0, false, 0, -1, false, false);
            MIRIZOParticleEngine.GetInstance().MakeParticle(pCenter, Vector2.Zero, 0,
                new Rectangle(330, 457 + (22 * yOffset), 200, 14), null,
                Color.White, 255, 0, MIRIZOUtility.Vector2ToRadians(Velocity), 0,
                2.5f, 0.6f, 1, 0, false, 0, -1, false, false);

            //Audio
            MIRIZOAudioEngine.PlaySound("Sword Reflect Huge", Center, 1f, -99f, true);
            Owner.PlaySound_SwordReflectBig();

            //Slashes
            float slashCount = 5;
            float slashScale = 4;
            float slashRotation = 0;
            for (int i = 0; i < slashCount; i++)
            {
                slashScale = (Game1.RandomNumber.Next(200, 400) * 0.01f);
                slashRotation = MathHelper.ToRadians(360 / slashCount * i + Game1.RandomNumber.Next(-(int)(180 / slashCount), (int)(180 / slashCount)));
                MIRIZOParticleEngine.GetInstance().MakeParticle(pCenter, Vector2.Transform(new Vector2(0, -8), Matrix.CreateRotationZ(slashRotation)), 0,
                        new Rectangle(418, 223 + (yOffset * 78), 14, 78), new Vector2(7, 78),
                        Color.White, 255, 0, slashRotation, 0,
                        slashScale * scaleMod, 1f, 40, 4, true, 0, -1, false, false);
            }

            Game1.Camera.Shake(40, 0.9f);
            GameState_Playing.GetInstance().AddLagFrames(1);
        }

        /// <summary>
        /// A lighter version of the large effect: normal reflect sounds, one slash, half the camera
        /// shake, and SWIPE_SCALE for the second beam.
        /// </summary>
        private void makeParticle_reflectSmall(Vector2 pCenter, ReflectableEntity reflectedEntity)
        {
            MIRIZOAudioEngine.PlaySound("Sword Reflect Normal", Center);
            Owner.PlaySound_SwordReflect();

            //Slashes
            int yOffset = 0;
            if (reflectType == ReflectType.Yellow)
                yOffset = 1;
            MIRIZOParticleEngine.GetInstance().MakeParticle(pCenter, Vector2.Zero, 0,
                    new Rectangle(40, 404 + (yOffset * 16), 40, 16), new Vector2(20, 6),
                    Color.White, 255, 0, MIRIZOUtility.Vector2ToRadians(Velocity), 0,
                    4, 1f, 27, 3, true, 0, -1, false, false);
            Game1.Camera.Shake(20, 0.9f);

            //Beam
            MIRIZOParticleEngine.GetInstance().MakeParticle(pCenter, Vector2.Zero, 0,
                    new Rectangle(330, 457 + (22 * yOffset), 200, 14), new Vector2(125, 7),
                    Color.White, 255, 0, MIRIZOUtility.Vector2ToRadians(Velocity) + MathHelper.ToRadians(90), 0,
                    3, 0.6f, 1, 0, false, 0, -1, false, false);
            MIRIZOParticleEngine.GetInstance().MakeParticle(pCenter, Vector2.Zero, 0,
                new Rectangle(330, 457 + (22 * yOffset), 200, 14), null,
                Color.White, 255, 0, MIRIZOUtility.Vector2ToRadians(Velocity), 0,
                SWIPE_SCALE, 0.6f, 1, 0, false, 0, -1, false, false);
        }

        private int MAX_DAMAGE_FRAME
        {
            get { return 2; }
        }

        /// <summary>
        /// Swipes past column 2 ignore everything. Only ReflectableEntity instances ever reach the
        /// base test, so any other entity never produces an onCollision call. For those that do,
        /// the reflect check runs first, even if the base test then rejects them.
        /// </summary>
        protected override bool isRelevant(Entity entity)
        {
            if (!entity.Alive || entity.IgnoreAllCollisions || entity == this)
                return false;

            if (animFrameX > MAX_DAMAGE_FRAME)
                return false;

            if (entity is ReflectableEntity)
            {
                checkCollision_ReflectableEntitiesOnly((ReflectableEntity)entity);
                return base.isRelevant(entity);
            }

            return false;
        }

        private void makeParticle_enemyHit(Vector2 pCenter)
        {
            // ReflectType's integer value picks the sprite row, 78 pixels per step, and the
            // rotation is a random whole degree from 0 to 359.
            MIRIZOParticleEngine.GetInstance().MakeParticle(pCenter, Vector2.Zero, 0,
                new Rectangle(488, 223 + (int)ReflectType * 78, 14, 78), null,
                Color.White, 255, 0, MathHelper.ToRadians(Game1.RandomNumber.Next(0, 360)), 0,
                4, 1.05f, 48, 3, true, 0, -1, false, false);
        }

        protected override void onCollision(Entity other, Vector2 adjVector)
        {
            if (other is Enemy)
            {
                if (alreadyHitList.Contains(other))
                    return;
                alreadyHitList.Add(other);

                ((Enemy)other).TakeDamage(Damage, weaponCode, Direction, Owner);
                makeParticle_enemyHit(other.Center);
            }
            else if (other is EnemyHitbox)
            {
                // Hitboxes without an owner are skipped entirely: no damage and no hit-list entry.
                if (((EnemyHitbox)other).Owner == null)
                    return;

                if (alreadyHitList.Contains(((EnemyHitbox)other).Owner))
                    return;
                alreadyHitList.Add(((EnemyHitbox)other).Owner);

                ((EnemyHitbox)other).TakeDamage(Damage, weaponCode, Direction, Owner);
                makeParticle_enemyHit(other.Center);
            }
            else if (other is WorldEntity)
            {
                if (alreadyHitList.Contains(other))
                    return;
                // World entities get WasHit, which takes no owner, and spawn no particles here.
                alreadyHitList.Add(other);
                ((WorldEntity)other).WasHit(Damage, weaponCode, Direction);
            }
        }

        /// <summary>
        /// 1000 / FPS is integer division, giving 17 ms. With 16.7 ms updates the timer reads 16.7
        /// and then 33.4, so the column advances every second update. Resetting to 0 throws away
        /// the overshoot. die(false) fires once the column passes 4, yet the rest of this update
        /// still runs.
        /// </summary>
        public override void Update(float elapsedTimeMilliseconds)
        {
            animTimer += elapsedTimeMilliseconds;
            if (animTimer > 1000 / FPS)
            {
                animTimer = 0;
                animFrameX++;
                if (animFrameX > 4)
                    die(false);
            }

            // Velocity decays 2.5% per update before the base movement uses it.
            velocity *= 0.975f;

            base.Update(elapsedTimeMilliseconds);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // The source column follows the animation column in 52-pixel steps. The row follows
            // AnimFrameY in 32-pixel steps. The sprite is rotated to Direction and drawn at 6×
            // scale.
            spriteBatch.Draw(OwnerSpriteSheet, Center, new Rectangle(animFrameX * 52, 396 + AnimFrameY * 32, 52, 32), Color.White, MIRIZOUtility.Vector2ToRadians(Direction), new Vector2(26, 26), 6, SpriteEffects.None, 0);
            base.Draw(spriteBatch);
        }
    }
}
