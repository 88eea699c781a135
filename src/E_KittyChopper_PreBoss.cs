/*
 * Drives a non-colliding background helicopter that trails the player horizontally, drifts with a
 * random visual wobble, tilts with its motion and, while KITTY_CHOPPER_ATTACKS is true, cycles
 * through picking a missile count, waiting a cooldown and firing missiles one by one. Update
 * steers chopperTarget toward a lead point ahead of the player, or off to the left once Dismiss
 * has been called. Update also advances the animation timers. Draw reads the same offset, rotation
 * and frame fields to place the body, cockpit, muzzle flash and rotor.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II {
    public class E_KittyChopper_PreBoss : Enemy {

        /// <summary>
        /// Each table below is indexed by difficulty through MIRIZODifficultyEngine.GetValue; the
        /// first two entries use 9999 ms so the lowest difficulties wait far longer between volleys
        /// and shots.
        /// </summary>
        private readonly int[] _attackCooldownMin = new int[] {
            9999,
            9999,
            3000,
            2000
        };

        private readonly int[] _attackCooldownMax = new int[] {
            9999,
            9999,
            5000,
            4000
        };

        private readonly int[] _missileCountMin = new int[] {
            1,
            1,
            2,
            3
        };

        private readonly int[] _missileCountMax = new int[] {
            1,
            1,
            3,
            4
        };

        private readonly int[] _shotCooldownMin = new int[] {
            9999,
            9999,
            80,
            70
        };

        private readonly int[] _shotCooldownMax = new int[] {
            9999,
            9999,
            200,
            180
        };

        private bool KITTY_CHOPPER_ATTACKS;
        private Texture2D spriteSheet;
        private bool isDismissed;
        private MIRIZOAudioEngine.LoopingCue loopingCue_rotors;
        private float attackTimer;
        private float shotTimer;
        /// <summary>
        /// 0 rolls a new volley, 1 counts down the cooldown, and any higher value fires missiles
        /// until shotCounter runs out.
        /// </summary>
        private int attackPhase;
        private int shotCounter;

        /// <summary>
        /// Smoothed steering goal; velocity is derived from the gap between Center and this point.
        /// </summary>
        private Vector2 chopperTarget = Vector2.Zero;
        /// <summary>
        /// Purely visual wobble added in drawCenter; it never moves Center itself.
        /// </summary>
        private Vector2 offsetVector = Vector2.Zero;
        private Vector2 targetOffsetVector = Vector2.Zero;
        private Vector2 offsetVelocity = Vector2.Zero;
        private float rotationRad;
        private float rotorAnimTimer;
        private int rotorAnimFrameX;
        private float cockpitAnimTimer;
        private int cockpitAnimFrameY;
        private float muzzleFlashTimer;
        private int muzzleFlashFrameY;

        private float scale = 3.25f;

        /// <summary>
        /// The chopper is invincible and ignores all collisions, so it only acts through the
        /// missiles it spawns.
        /// </summary>
        public E_KittyChopper_PreBoss() {
            Width = 64;
            Height = 64;
            weight = 0;
            maxHealth = 9999;
            invincible = true;
            damage = 0;
            knockback = 0;
            alwaysUpdate = true;
            collidesWithEntities = false;
            collidesWithTiles = false;
            ignoreAllCollisions = true;
        }

        public override int GetDrawOrder() {
            return -7500;
        }

        public void Activate() {
            alive = true;
        }

        public void Deactivate() {
            // The looping rotor cue is silenced here because Update stops feeding it only after
            // Dismiss, not after deactivation.
            loopingCue_rotors.Volume = 0;
            alive = false;
        }

        protected override void loadContent() {
            spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/2_kittyChopper");
            base.loadContent();
        }

        public void Dismiss() {
            isDismissed = true;
        }

        public override void Initialize() {
            // The cue starts at zero volume and position; Update supplies Center and speed each
            // frame while not dismissed.
            loopingCue_rotors = MIRIZOAudioEngine.CreateLoopingCue("Kitty Chopper Helicopter Loop", 0f, 0f);

            isDismissed = false;
            attackPhase = 0;
            attackTimer = 0;
            shotTimer = 0;
            shotCounter = 0;

            base.Initialize();
        }

        public override void Update(float elapsedTimeMilliseconds) {
            if(!isDismissed)
                loopingCue_rotors.Update(Center, Velocity.Length(), 0.925f, 15);

            Vector2 target = PlayerTarget.Center;

            // The lead applies only while the player moves right and is off a wall; multiplying by
            // (1536, 0) drops the Y part, so the chopper aims ahead only horizontally.
            if(PlayerTarget.Velocity.X > 0 && !PlayerTarget.OnWall)
                target += MIRIZOUtility.SafeNormalize(PlayerTarget.Velocity) * new Vector2(1536f, 0);

            if(isDismissed)
                target = new Vector2(-999, Center.Y);
            else if(KITTY_CHOPPER_ATTACKS) {
                if(attackPhase == 0) {
                    if(MIRIZOUtility.GetRandomBool())
                        GetNewPlayerTarget();

                    shotTimer = 0;
                    // Random.Next excludes its upper bound, hence the +1; at the third difficulty
                    // entry this yields 2 or 3 missiles.
                    shotCounter = Game1.RandomNumber.Next(MIRIZODifficultyEngine.GetValue(_missileCountMin), MIRIZODifficultyEngine.GetValue(_missileCountMax) + 1);
                    // The upper bound is exclusive here, so the third entry gives 3000 to 4999 ms;
                    // when min equals max (9999) Next returns 9999.
                    attackTimer = Game1.RandomNumber.Next(MIRIZODifficultyEngine.GetValue(_attackCooldownMin), MIRIZODifficultyEngine.GetValue(_attackCooldownMax));
                    attackPhase++;
                }

                else if(attackPhase == 1) {
                    attackTimer -= elapsedTimeMilliseconds;

                    if(attackTimer <= 0) {
                        attackPhase++;
                        attackTimer = 0;
                    }
                }

                else {
                    // shotTimer was zeroed in phase 0, so the first missile fires on the first
                    // frame of this phase.
                    shotTimer -= elapsedTimeMilliseconds;

                    if(shotTimer <= 0) {
                        // Each missile spawns 64 px above the muzzle, shifted horizontally by -160
                        // to 159 px.
                        MIRIZOEntityEngine.MakeGenericEntity<B_KittyChopper_BGMissile>(muzzlePosition + new Vector2(Game1.RandomNumber.Next(-160, 160), -64), Vector2.Zero);

                        muzzleFlashFrameY = 1;

                        shotCounter--;
                        shotTimer = Game1.RandomNumber.Next(MIRIZODifficultyEngine.GetValue(_shotCooldownMin), MIRIZODifficultyEngine.GetValue(_shotCooldownMax));
                    }

                    if(shotCounter <= 0) {
                        attackPhase = 0;
                        attackTimer = 0;
                    }
                }
            }

            // chopperTarget closes a quarter of its gap each frame, scaled by time speed, damping
            // sudden jumps in the player's lead point.
            chopperTarget = Vector2.Lerp(chopperTarget, target, 0.25f * MIRIZOTimeEngine.TimeSpeed);

            // The desired speed is 2.5% of the horizontal gap: 1000 px away gives 25 px per frame,
            // and velocity eases 10% toward it per frame.
            float targetVelocityX = MathHelper.Lerp(Center.X, chopperTarget.X, 0.025f) - Center.X;
            velocity.X = MathHelper.Lerp(Velocity.X, targetVelocityX, 0.1f * MIRIZOTimeEngine.TimeSpeed);

            float maxOffset = 7f;
            // Once the wobble is within two steps of its goal, a new goal up to 128 px away is
            // chosen so the drift never settles.
            if((offsetVector - targetOffsetVector).Length() < maxOffset * 2f * MIRIZOTimeEngine.TimeSpeed)
                targetOffsetVector = MIRIZOUtility.GetRandomVector2() * 128f;

            offsetVelocity = Vector2.Lerp(offsetVelocity, MIRIZOUtility.NormalizedVectorFacingTarget(offsetVector, targetOffsetVector) * maxOffset, 0.035f * MIRIZOTimeEngine.TimeSpeed);

            // Caps the wobble speed at maxOffset (7 px per frame) after the lerp.
            if(offsetVelocity.Length() > maxOffset)
                offsetVelocity = MIRIZOUtility.SafeNormalize(offsetVelocity) * maxOffset;
            
            offsetVector += offsetVelocity;

            float targetRotationRad = 0;

            // Tilt uses the combined body and wobble speed; beyond 2 px per frame either way it
            // leans 10 degrees toward the motion.
            if(targetVelocityX + offsetVelocity.X < -2)
                targetRotationRad = MathHelper.ToRadians(-10);

            if(targetVelocityX + offsetVelocity.X > 2)
                targetRotationRad = MathHelper.ToRadians(10);

            rotationRad = MathHelper.Lerp(rotationRad, targetRotationRad, 0.05f * MIRIZOTimeEngine.TimeSpeed);

            extraUpdates = 0;

            if(!isDismissed) {
                float distanceToTarget = (Center - chopperTarget).Length();

                // When far behind, Center is pushed by half the velocity once per threshold
                // crossed, so past 1.5 view widths it gains 1.5 times the velocity on top of the
                // base update.
                if(distanceToTarget > Game1.Camera.ViewArea.Width * 0.5f)
                    center += velocity * 0.5f;
                if(distanceToTarget > Game1.Camera.ViewArea.Width * 1f)
                    center += velocity * 0.5f;
                if(distanceToTarget > Game1.Camera.ViewArea.Width * 1.5f)
                    center += velocity * 0.5f;
            }
            
            base.Update(elapsedTimeMilliseconds);

            rotorAnimTimer += elapsedTimeMilliseconds;

            // Four rotor frames, 0 to 3, advance every 15 ms.
            if(rotorAnimTimer >= 15) {
                rotorAnimTimer = 0;
                rotorAnimFrameX++;

                if(rotorAnimFrameX > 3)
                    rotorAnimFrameX = 0;
            }

            cockpitAnimTimer += elapsedTimeMilliseconds;

            if(cockpitAnimTimer >= 200f) {
                int previousCockpitAnimFrameY = cockpitAnimFrameY;
                // Every 200 ms a cockpit frame from 0 to 2 is drawn, always differing from the
                // previous one; frame 0 means no cockpit overlay is drawn.
                while(previousCockpitAnimFrameY == cockpitAnimFrameY)
                    cockpitAnimFrameY = Game1.RandomNumber.Next(0, 3);

                cockpitAnimTimer = 0;
            }

            // A shot sets the flash to frame 1; it then steps every 20 ms through 3 and wraps to
            // 0, where it stays until the next shot.
            if(muzzleFlashFrameY > 0) {
                muzzleFlashTimer += elapsedTimeMilliseconds;

                if(muzzleFlashTimer >= 20f) {
                    muzzleFlashFrameY++;

                    if(muzzleFlashFrameY > 3)
                        muzzleFlashFrameY = 0;

                    muzzleFlashTimer = 0;
                }
            }
            else
                muzzleFlashTimer = 0;
        }
        
        private Vector2 drawCenter => Center + offsetVector + FlinchVector;

        private Color drawColour => new Color(192, 192, 224);

        /// <summary>
        /// The rotor and muzzle offsets are rotated by the body tilt and multiplied by scale so
        /// those parts stay attached to the tilted, enlarged sprite.
        /// </summary>
        private Vector2 rotorPosition => drawCenter + Vector2.Transform(new Vector2(0, -64), Matrix.CreateRotationZ(rotationRad)) * scale;

        private Vector2 muzzlePosition => drawCenter + Vector2.Transform(new Vector2(0, 45), Matrix.CreateRotationZ(rotationRad)) * scale;

        public override void Draw(SpriteBatch spriteBatch) {
            spriteBatch.Draw(spriteSheet, drawCenter, new Rectangle(1 * 562, 192, 140, 122), drawColour, rotationRad, new Vector2(70, 66), scale, SpriteEffects.None, 0);

            if(cockpitAnimFrameY > 0)
                spriteBatch.Draw(spriteSheet, drawCenter, new Rectangle(1 * 562, 314 + ((cockpitAnimFrameY - 1) * 50), 140, 50), drawColour, rotationRad, new Vector2(70, 27), scale, SpriteEffects.None, 0);

            spriteBatch.Draw(spriteSheet, muzzlePosition, new Rectangle(1 * 702, 192 + (muzzleFlashFrameY * 40), 38, 40), drawColour, rotationRad, new Vector2(19, 20), scale, SpriteEffects.None, 0);

            // The rotor strip is 14 px wide and 258 px tall, so an extra 90 degree turn lays it
            // horizontally across the top of the body.
            spriteBatch.Draw(spriteSheet, rotorPosition, new Rectangle(212 + (rotorAnimFrameX * 14), 0, 14, 258), drawColour, rotationRad + MathHelper.ToRadians(90), new Vector2(7, 129), scale, SpriteEffects.None, 0);

            base.Draw(spriteBatch);
        }
    }
}
