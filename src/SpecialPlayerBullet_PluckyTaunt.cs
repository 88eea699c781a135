/*
 * Pulses once: on its first Update it scans all active entities and perfectly reflects every
 * reflectable one in range, sending it away from the pulse center, then kills itself. Each
 * reflection raises a style alert and chooses a large or a small effect. Large targets (bosses,
 * boss hitboxes and the listed heavy projectiles) also alert the owner, cap the Plucky weapon's
 * misfire counter, rumble and shake harder. Collisions are ignored entirely, so the scan is the
 * pulse's only effect.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Steamworks;

namespace Bleed_II
{
    public class SpecialPlayerBullet_PluckyTaunt : PlayerBullet
    {
        //yyyy
        //==============================
        //init functions

        public SpecialPlayerBullet_PluckyTaunt()
        {
            weaponCode = 99999;

            Width = 256;
            Height = 256;

            // With every collision flag off, the 256-pixel Width/Height play no part in
            // reflection; the scan measures from Center using TAUNT_RADIUS.
            ignoreAllCollisions = true;
            collidesWithEntities = false;
            collidesWithTiles = false;

            // This value is never dealt by the scan below, which only reflects entities.
            damage = 1;
        }

        //yyyy
        //==============================
        //update

        public override void Update(float elapsedTimeMilliseconds)
        {
			//bullets also have somewhat of a hitbox for reflection!
            const float TAUNT_RADIUS = 320f;

            foreach (Entity currentEntity in MIRIZOEntityEngine.ActiveEntities)
            {
                if (!currentEntity.Alive || currentEntity.IgnoreAllCollisions || currentEntity == this)
                    continue;

                if (currentEntity is ReflectableEntity) {
                    //create adjvector
                    if (((ReflectableEntity)currentEntity).ReflectType == ReflectType.Unreflectable)
                        continue;

                    // Reach test: the distance between centers must be less than the entity's
                    // radius plus 320. Example: an entity with radius 16 whose center is 330 px
                    // away is reflected, because 330 < 336.
                    Vector2 simulatedAdjVector = currentEntity.Center - this.Center;
                    if (simulatedAdjVector.Length() < (currentEntity.Radius + TAUNT_RADIUS)) {
                        //reflect

                        ((ReflectableEntity)currentEntity).WasReflected_Perfect(
                            MIRIZOUtility.NormalizedVectorFacingTarget(this.Center, currentEntity.Center),
                            Owner);

                        if (currentEntity is EnemyBullet) {
                            MIRIZOStyleEngine.Alert_ReflectedBullet();
                        }
                        else {
                            MIRIZOStyleEngine.Alert_ReflectedAttack();
                        }

                        //get reflect effect point
                        float reflectEffectDistance = MathHelper.Clamp((currentEntity.Center - this.Center).Length(), 0f, TAUNT_RADIUS);

                        // The effect point lies on the line toward the entity: at the entity's
                        // center when it is within 320 px, otherwise on the 320-pixel circle.
                        // Example: an entity 330 px away gets its effect 320 px out.
                        Vector2 effectPoint = this.Center + (MIRIZOUtility.NormalizedVectorFacingTarget(this.Center, currentEntity.Center) * reflectEffectDistance);

                        //make particle effect

                        if ((currentEntity is Boss) ||
                            (currentEntity is EnemyHitbox && ((EnemyHitbox)currentEntity).Owner is Boss) ||
                            (currentEntity is EnemyBullet_Grenade) ||
                            (currentEntity is EB_Hairball) ||
                            (currentEntity is EB_Valentine_PII_Grenade) ||
                            (currentEntity is EB_ShieldInvader_SpecialHugeBullet) ||
                            (currentEntity is EnemyBullet_Generic && ((EnemyBullet_Generic)currentEntity).BulletStyle == BulletStyle.Ball256))
                        {
							
							//get special styling too
							this.Owner.Alert_ReflectedBigAttack();
							
							// Big-target branch. ClearMisfireCounter caps the safe-shot count at
							// 2, so the weapon's next misfire roll comes within three shots;
							// rumble and the large burst follow.
							MIRIZOAudioEngine.PlaySound("Sword Reflect Huge", Center, 1f, -99f, true);

                            //refill misfire counter
                            if (this.Owner.WeaponEngine.CurrentWeapon is SpecialWeapon_Plucky) {
                                ((SpecialWeapon_Plucky)(Owner.WeaponEngine.CurrentWeapon)).ClearMisfireCounter();
                            }

                            MIRIZORumbleEngine.RumbleController(Owner.GetControllerIndex(), 50f, 0.25f, new Vector2(0.75f, 0.75f));
                            
                            makeParticle_reflectLarge(effectPoint, (ReflectableEntity)currentEntity);
                        }
                        else {
                            // Every other reflected entity gets the normal sound and the small
                            // burst.
                            MIRIZOAudioEngine.PlaySound("Sword Reflect Normal", Center);
                            makeParticle_reflectSmall(effectPoint, (ReflectableEntity)currentEntity);
                        }
                    }
                }
            }

            // Dies on its first Update whether or not anything was hit, so each pulse reflects
            // only what is in range at that moment.
            die(false);
        }

        /// <summary>
        /// Builds the big reflect burst at pCenter: a core that depends on the entity type, two
        /// speed lines, five radial lines, a camera shake and one lag frame. Non-generic bullets
        /// get a 1.25× scale, and the Yellow reflect type selects the second sprite row.
        /// </summary>
        private void makeParticle_reflectLarge(Vector2 pCenter, ReflectableEntity reflectedEntity) {
            Vector2 directionFacingTarget = MIRIZOUtility.NormalizedVectorFacingTarget(this.Center, reflectedEntity.Center);

            float scalar = 1f;
            if (!(reflectedEntity is EnemyBullet_Generic))
                scalar = 1.25f;

            int animFrameY = 0;
            if (reflectedEntity.ReflectType == ReflectType.Yellow)
                animFrameY = 1;

            // Generic bullets get a slash aimed along the reflect direction, Yellow types get one
            // circle, and all others get a pink-tinted circle with a white layer.
            if (reflectedEntity is EnemyBullet_Generic) {
                //Big Slash

                MIRIZOParticleEngine.GetInstance().MakeParticle(
                    pCenter,
                    MIRIZOUtility.SafeNormalize(directionFacingTarget),
                    0f,
                    new Rectangle(66, 452 + (animFrameY * 24), 66, 24),
                    new Vector2(33, 8),
                    Color.White,
                    255,
                    0f,
                    MIRIZOUtility.Vector2ToRadians(directionFacingTarget),
                    0f,
                    5f * scalar,
                    1f,
                    27,
                    3,
                    true);
            }
            else if (reflectedEntity.ReflectType == ReflectType.Yellow) {
                //Bold Circle

                MIRIZOParticleEngine.GetInstance().MakeParticle(
                    pCenter,
                    Vector2.Zero,
                    0f,
                    new Rectangle(104, 104, 52, 52),
                    null,
                    Color.White,
                    255,
                    0f,
                    0f,
                    0f,
                    5f * scalar,
                    1.04f,
                    24,
                    2,
                    true);

            } 
			else {
                //Pink/Bold Circle

                MIRIZOParticleEngine.GetInstance().MakeParticle(
                    pCenter,
                    Vector2.Zero,
                    0f,
                    new Rectangle(104, 52, 52, 52),
                    null,
                    new Color(255, 126, 233, 255),
                    255,
                    0f,
                    0f,
                    0f,
                    5f * scalar,
                    1.04f,
                    24,
                    2,
                    true);

                // White layer drawn over the tinted circle at the same scale and lifetime.
                MIRIZOParticleEngine.GetInstance().MakeParticle(
                    pCenter,
                    Vector2.Zero,
                    0f,
                    new Rectangle(104, 200, 52, 52),
                    null,
                    Color.White,
                    255,
                    0f,
                    0f,
                    0f,
                    5f * scalar,
                    1.04f,
                    24,
                    2,
                    true);

            }

            //Forward Speed Line
            MIRIZOParticleEngine.GetInstance().MakeParticle(pCenter,
                Vector2.Zero,
                0f,
                new Rectangle(330, 457 + (animFrameY * 22), 200, 14),
                new Vector2(125, 7),
                Color.White,
                255,
                0f,
                MIRIZOUtility.Vector2ToRadians(directionFacingTarget) + MathHelper.ToRadians(90),
                0f,
                5f,
                0.6f,
                1,
                0);

            //Backwards Speed Line
            MIRIZOParticleEngine.GetInstance().MakeParticle(pCenter,
                Vector2.Zero,
                0f,
                new Rectangle(330, 457 + (animFrameY * 22), 200, 14),
                null,
                Color.White,
                255,
                0f,
                MIRIZOUtility.Vector2ToRadians(directionFacingTarget),
                0f,
                2.5f,
                0.6f,
                1,
                0);

			float SPEEDY_LINES = 5f;

			float currSpeed = 4f;
			float currAngle = 0;
            
			for (int i = 0; i < SPEEDY_LINES; i++)
			{
				// Speed 2.00 to 3.99; Next excludes its upper bound.
				currSpeed = (float)(Game1.RandomNumber.Next(200, 400))/100f;
				// Each line sits in its own 72° sector: angle = 72 × i plus a random −36..35°.
				// Example: i = 2 gives 108° to 179°.
				currAngle = MathHelper.ToRadians(((360f/SPEEDY_LINES) * i) + Game1.RandomNumber.Next(-1 * (int)(180f/SPEEDY_LINES), (int)(180f/SPEEDY_LINES)));
				

				//Speedy Line
				MIRIZOParticleEngine.GetInstance().MakeParticle(pCenter,
					Vector2.Transform(new Vector2(0, -8), Matrix.CreateRotationZ(currAngle)),
					0f,
					new Rectangle(418, 223 + (animFrameY * 78), 14, 78),
					new Vector2(7, 78),
					Color.White,
					255,
					0f,
					currAngle,
					0f,
					currSpeed * scalar,
					1f,
					40,
					4,
					true);
			}

			
            // The shake and lag frame are only added for large reflections; the small burst shakes
            // less and adds no lag.
            Game1.Camera.Shake(40, 0.9f);

            GameState_Playing.GetInstance().AddLagFrames(1);
        }

        /// <summary>
        /// Lighter burst for ordinary reflections: one small arc aimed along the reflect direction,
        /// a shake of 20 and shorter speed lines.
        /// </summary>
        private void makeParticle_reflectSmall(Vector2 pCenter, ReflectableEntity reflectedEntity) {
            Vector2 directionFacingTarget = MIRIZOUtility.NormalizedVectorFacingTarget(this.Center, reflectedEntity.Center);

            int animFrameY = 0;
            if (reflectedEntity.ReflectType == ReflectType.Yellow)
                animFrameY = 1;

            //Little Circle

            MIRIZOParticleEngine.GetInstance().MakeParticle(
                pCenter,
                Vector2.Zero,
                0f,
                new Rectangle(40, 404 + (animFrameY * 16), 40, 16),
                new Vector2(20, 6),
                Color.White,
                255,
                0f,
                MIRIZOUtility.Vector2ToRadians(directionFacingTarget),
                0f,
                4f,
                1f,
                27,
                3,
                true);

            Game1.Camera.Shake(20, 0.9f);

            //Forward Speed Line
            MIRIZOParticleEngine.GetInstance().MakeParticle(pCenter,
                Vector2.Zero,
                0f,
                new Rectangle(330, 457 + (animFrameY * 22), 200, 14),
                new Vector2(125, 7),
                Color.White,
                255,
                0f,
                MIRIZOUtility.Vector2ToRadians(directionFacingTarget) + MathHelper.ToRadians(90),
                0f,
                3f,
                0.6f,
                1,
                0);

            //Backwards Speed Line
            MIRIZOParticleEngine.GetInstance().MakeParticle(pCenter,
                Vector2.Zero,
                0f,
                new Rectangle(330, 457 + (animFrameY * 22), 200, 14),
                null,
                Color.White,
                255,
                0f,
                MIRIZOUtility.Vector2ToRadians(directionFacingTarget),
                0f,
                1.5f,
                0.6f,
                1,
                0);
        }
    }
}
