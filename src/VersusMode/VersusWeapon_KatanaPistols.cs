/*
 * Combines a katana and twin pistols, driven by the owner's replay input. Fire_Primary spawns a
 * katana swing only when the katana is armed. Update re-arms it when the right stick is below half
 * deflection, alt-fire is freshly pressed, or another weapon is current. Update also fires the
 * pistols by itself while the katana is unarmed, so shots follow a swing while the stick stays
 * held, after an 80 ms gap. Swings within 300 ms alternate direction. Each swing or fresh alt-fire
 * press makes the next two shots weak. The draw methods read the frame and timer fields set by
 * both methods.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Bleed_II.VersusMode
{
    public class VersusWeapon_KatanaPistols : Weapon
    {
        /// <summary>
        /// Time spent with the katana unarmed while this weapon is current, capped at 150 ms;
        /// re-arming after reaching the cap clears the weapon engine's cooldown.
        /// </summary>
        private float attackButtonHeldTimer;

        /// <summary>
        /// katana_flurryForward flips with every swing; when it is false, the swing arm is turned
        /// an extra 180 degrees.
        /// </summary>
        private bool katana_isReady, katana_flurryForward;
        private int katana_swipeAnimFrameY;
        /// <summary>
        /// Timings in milliseconds: this value caps attackButtonHeldTimer and sets the starting
        /// cooldown, while KATANA_FLURRY_TIME is the window within which swings keep alternating.
        /// </summary>
        public static int KATANA_COOLDOWN_TIME { get { return 150; } }
        public static int KATANA_FLURRY_TIME { get { return 300; } }

        private int katana_armFrameX;
        private float katana_flurryTimer, katana_armAnimTimer, katana_armRotation;



        private const int PISTOLS_DELAY_AFTER_KATANA = 80; //how long the pistols must wait before firing after the katana

        /// <summary>
        /// A back-arm frame of -1 hides both pistol arms in the draw methods; frame 1 is the pose
        /// just after a shot and 0 the resting pose.
        /// </summary>
        private int pistols_frontArmFrameX, pistols_backArmFrameX, pistols_armFrameXOffset;
        public static int PISTOLS_COOLDOWN_TIME { get { return 100; } }

        private float pistols_CooldownTimer, pistols_delayTimer, pistols_frontArmAnimTimer, pistols_backArmAnimTimer;

        private bool PISTOLS_FIRE_WEAK_BULLETS { get { return true; } }
        public static int WEAK_PISTOL_SHOTS { get { return 2; } }
        /// <summary>
        /// Number of upcoming shots still to be marked weak; each swing and each fresh alt-fire
        /// press resets it to two.
        /// </summary>
        private float pistols_weakShotCounter = WEAK_PISTOL_SHOTS;


        /// <summary>
        /// Hand used for the latest shot, true for the front hand; it is toggled before each shot.
        /// </summary>
        private bool pistols_fromtArm = true;


        public override void Reset()
        {
            cooldown = -KATANA_COOLDOWN_TIME;
            attackButtonHeldTimer = 0;

            katana_isReady = false;
            katana_flurryForward = false;
            katana_swipeAnimFrameY = 0;

            katana_armFrameX = -1;
            katana_flurryTimer = katana_armAnimTimer = katana_armRotation = 0;

            pistols_fromtArm = true;
            pistols_frontArmFrameX = pistols_backArmFrameX = pistols_armFrameXOffset = 0;
            pistols_CooldownTimer = PISTOLS_COOLDOWN_TIME;
            pistols_delayTimer = PISTOLS_DELAY_AFTER_KATANA;
            pistols_frontArmAnimTimer = pistols_backArmAnimTimer = 0;
            pistols_weakShotCounter = WEAK_PISTOL_SHOTS;
        }
        public VersusWeapon_KatanaPistols()
        {
            friendlyName = "Weapons_Combo_FriendlyName";

            muzzlePosition = new Vector2(0, -128);
            cooldown = -KATANA_COOLDOWN_TIME;
        }


        public override void Fire_Primary(Vector2 shotDirection)
        {
            // Without a stick release, a fresh alt-fire press or a weapon change in between, a
            // second call does nothing.
            if (!katana_isReady)
                return;

            katana_isReady = false;
            //reset the pistol cooldown so there's a gap
            pistols_delayTimer = PISTOLS_DELAY_AFTER_KATANA;



            #region Handle katana's swing position & count
            // A pause longer than the 300 ms flurry window resets the direction, so after the
            // toggle below, the first swing of a new flurry is always forward.
            if (katana_flurryTimer <= 0)
                katana_flurryForward = false;


            katana_flurryTimer = KATANA_FLURRY_TIME;


            // Swipe frames cycle 0, 1, 2 across consecutive swings and are passed on to the swing
            // entity.
            katana_swipeAnimFrameY++;
            if (katana_swipeAnimFrameY > 2)
                katana_swipeAnimFrameY = 0;
            if (katana_flurryTimer <= 0)
                katana_swipeAnimFrameY = 0;
            #endregion

            katana_armFrameX = 0;
            katana_armAnimTimer = 0;
            // Random tilt of -20 to 20 degrees in 4-degree steps, because Next excludes its upper
            // bound.
            katana_armRotation = MathHelper.ToRadians(Game1.RandomNumber.Next(-5, 6) * 4);

            katana_flurryForward = !katana_flurryForward;
            //rotate the arm around 180, since we're flipping directions
            if (!katana_flurryForward)
            {
                katana_armRotation += MathHelper.ToRadians(180);
            }


            // Hides the pistol arms until the back hand fires again, which sets this to 1.
            pistols_backArmFrameX = -1;
            pistols_weakShotCounter = WEAK_PISTOL_SHOTS;






            muzzlePosition = new Vector2(0, -128);




            // The swing appears 80 units from the neck along the aim. For example, moving straight
            // right at speed 5 or more shifts it 80 more units right, and the vertical shift
            // applies only when airborne.
            Vector2 centerPosition = Owner.NeckPos + shotDirection * 80;
            //prevent being able to hit yourself by firing in a direction and getting hit in the face
            if (Owner.Velocity.Length() >= 5)
            {
                centerPosition.X += MIRIZOUtility.SafeNormalize(Owner.Velocity).X * 80;
                if (!Owner.OnGround)
                    centerPosition.Y += MIRIZOUtility.SafeNormalize(Owner.Velocity).Y * 80;
            }

            // During a dodge the swing moves at 80% speed and gets the same number of extra
            // updates as the dodge.
            Vector2 shotVelocity = shotDirection * 10;
            int dodgeExtraUpdates = 0;
            if (Owner.DodgeEngine.InDodge)
            {
                dodgeExtraUpdates = Owner.DodgeEngine.ExtraUpdates;
                shotVelocity *= 0.8f;
            }
            VersusBullet_Katana katanaSwing = MIRIZOEntityEngine.MakeGenericEntity<VersusBullet_Katana>(centerPosition, shotVelocity);
            katanaSwing.Direction = MIRIZOUtility.SafeNormalize(shotDirection);
            katanaSwing.SetExtraUpdates(dodgeExtraUpdates);
            katanaSwing.SetOwner(Owner);

            Game1.Camera.Shake(20, 0.75f);
            MIRIZORumbleEngine.RumbleController(Owner.GetControllerIndex(), 50, 0.25f, new Vector2(0.4f, 0.4f));
            Owner.PlaySound_SwordSwing();
            MIRIZOAudioEngine.PlaySound("Sword Swing", Owner.AudioCenter);


            katanaSwing.AnimFrameY = katana_swipeAnimFrameY;

            katanaSwing.SetReflectType(Owner.AttackType);

            base.Fire_Primary(shotDirection);
        }
        /// <summary>
        /// The flash is fully opaque when screen flashing is enabled, and otherwise uses alpha 8 so
        /// it stays faint.
        /// </summary>
        public static byte MuzzleFlashAlpha
        { 
            get
            {
                if (MIRIZOSaveGameEngine.CurrentData.ScreenFlashingEnabled)
                    return 255;
                return 8;
            }
        }
        public override void Update(float elapsedTimeMilliseconds)
        {
            #region Track length of alt-fire button is down for
            // Counts only on frames that start unarmed with this weapon current; any other frame
            // clears it, so the 150 ms cap must be reached within one unarmed stretch.
            if (!katana_isReady && Owner.WeaponEngine.CurrentWeapon is VersusWeapon_KatanaPistols)
            {
                attackButtonHeldTimer += elapsedTimeMilliseconds;
                if (attackButtonHeldTimer >= KATANA_COOLDOWN_TIME)
                    attackButtonHeldTimer = KATANA_COOLDOWN_TIME;
            }
            else attackButtonHeldTimer = 0;
            #endregion


            //if the player is not currently swinging
            if (Owner.CurrentReplayData.GetThumbstickVector_Right().Length() < 0.5f
                || Owner.CurrentReplayData.IsAltFireButtonDown() && !Owner.PreviousReplayData.IsAltFireButtonDown()
                || !(Owner.WeaponEngine.CurrentWeapon is VersusWeapon_KatanaPistols))
            {
                // While the katana is armed the pistols cannot fire, so each of these conditions
                // also stops pistol fire until the next swing.
                katana_isReady = true;
                //if the player just pressed the alt-fire button, re-enable the guns since the player clicked
                if (Owner.CurrentReplayData.IsAltFireButtonDown() && !Owner.PreviousReplayData.IsAltFireButtonDown())
                {
                    pistols_weakShotCounter = WEAK_PISTOL_SHOTS;

                    // A fresh alt-fire press holds the pistols back for at least 112 ms (100 +
                    // 12), even if they were ready.
                    if (pistols_CooldownTimer < VersusWeapon_KatanaPistols.PISTOLS_COOLDOWN_TIME + 12)
                        pistols_CooldownTimer = VersusWeapon_KatanaPistols.PISTOLS_COOLDOWN_TIME + 12;
                }


                // True only on the frame the katana re-arms after 150 ms or more unarmed, because
                // the timer was built up earlier in this same frame.
                if (attackButtonHeldTimer >= KATANA_COOLDOWN_TIME)
                {
                    attackButtonHeldTimer = 0;
                    Owner.WeaponEngine.ClearCooldownTimer();
                }
            }


            #region Animate Katana Out
            // The katana arm steps one frame every 14 ms or more, up to frame 5, and holds there;
            // when the 300 ms flurry window runs out, the arm is hidden with -1.
            if (katana_armFrameX >= 0)
            {
                katana_armAnimTimer += elapsedTimeMilliseconds;
                if (katana_armAnimTimer > 14)
                {
                    katana_armAnimTimer = 0;

                    katana_armFrameX++;
                    if (katana_armFrameX > 5)
                        katana_armFrameX = 5;
                }

                if (katana_flurryTimer > 0)
                {
                    katana_flurryTimer -= elapsedTimeMilliseconds;
                    if (katana_flurryTimer <= 0)
                    {
                        katana_flurryTimer = 0;
                        katana_armFrameX = -1;
                    }
                }

            }
            #endregion



            #region Update PISTOLS_COOLDOWN_TIME and weapon delay timers
            if (pistols_CooldownTimer > 0)
                pistols_CooldownTimer -= elapsedTimeMilliseconds;

            if (pistols_delayTimer > 0)
                pistols_delayTimer -= elapsedTimeMilliseconds;
            #endregion

            #region Pistols Firing logic
            // Pistol fire needs this weapon current, both the cooldown and the post-swing delay
            // expired, the katana unarmed and the owner unhurt.
            if (pistols_CooldownTimer <= 0 
                && Owner.WeaponEngine.CurrentWeapon is VersusWeapon_KatanaPistols
                && pistols_delayTimer <= 0
                && !katana_isReady
                && !Owner.IsHurt)
            {
                if (!Owner.DodgeEngine.InDodge 
                    || Owner.DodgeEngine.CurrentDodge.CanShootWhileDodging)
                {
                    if (Owner.InTaunt == false)
                    {
                        // Uses the same half-deflection threshold below which the katana re-arms.
                        if (Owner.CurrentReplayData.GetThumbstickVector_Right().Length() >= 0.5f)
                        {
                            pistols_CooldownTimer = PISTOLS_COOLDOWN_TIME;

                            Vector2 shotDirection = Owner.CurrentReplayData.GetThumbstickVector_Right();
                            // The engine keeps the exact stick direction for aiming the arms; only
                            // the bullet gets the spread.
                            Owner.WeaponEngine.SetShotDirection(shotDirection);
                            // Spread per axis is -0.016 to 0.016 in steps of 0.008 before
                            // normalizing again, so (1, 0) with only Y shifted by 0.016 becomes
                            // about (0.99987, 0.016).
                            shotDirection.X += (Game1.RandomNumber.Next(-2, 3) / 125.0f);
                            shotDirection.Y += (Game1.RandomNumber.Next(-2, 3) / 125.0f);
                            shotDirection.Normalize();





                            // Hands alternate with each shot, but while the katana arm is showing,
                            // every shot comes from the back hand.
                            pistols_fromtArm = !pistols_fromtArm;
                            if (katana_armFrameX >= 0)
                                pistols_fromtArm = false;


                            Vector2 shotPosition;
                            if (pistols_fromtArm)
                            {
                                // Frame 1 is held for 35 ms as the firing pose, then the timers
                                // below return it to 0.
                                pistols_frontArmFrameX = 1;
                                pistols_frontArmAnimTimer = 35;
                                shotPosition = Owner.MuzzlePosition_FrontHand;
                            }
                            else
                            {
                                pistols_backArmFrameX = 1;
                                pistols_backArmAnimTimer = 35;
                                shotPosition = Owner.MuzzlePosition_BackHand;
                            }


                            MIRIZORumbleEngine.RumbleController(Owner.GetControllerIndex(), 100, 0.5f, new Vector2(0.1f, 0.1f));



                            // The bullet starts 64 units ahead of the chosen muzzle with velocity
                            // 28 along the spread direction.
                            VersusBullet_Pistols bullet = MIRIZOEntityEngine.MakeGenericEntity<VersusBullet_Pistols>(shotPosition + shotDirection * 64, shotDirection * 28);
                            bullet.SetOwner(Owner);

                            Game1.Camera.Shake(8, 0.8f);



                            // Only the first two shots after a swing or fresh alt-fire press are
                            // weak; after that the counter stays at zero.
                            if (pistols_weakShotCounter > 0)
                            {
                                if (PISTOLS_FIRE_WEAK_BULLETS)
                                    bullet.MarkAsWeak();
                                pistols_weakShotCounter--;
                            }


                            MIRIZOAudioEngine.PlaySound("Pistol Shoot", Owner.AudioCenter);

                            // The muzzle flash picks one of five 30-pixel-wide frames at random
                            // and uses MuzzleFlashAlpha.
                            MIRIZOParticleEngine.GetInstance().MakeParticle(shotPosition, shotDirection, 0,
                                new Rectangle(610 + Game1.RandomNumber.Next(0, 5) * 30, 100, 30, 42), new Vector2(15, 30), Color.White,
                                 MuzzleFlashAlpha, 0, MIRIZOUtility.Vector2ToRadians(shotDirection), 0, 4, 1, 55, 0, true);





                            // A second particle starts 48 units behind the muzzle with a random
                            // velocity and a random starting rotation.
                            MIRIZOParticleEngine.GetInstance().MakeParticle(shotPosition - shotDirection * 48, MIRIZOUtility.GetRandomVector2(-35, 35) * 16, 2, new Rectangle(192, 266, 14, 14), null,
                                Color.White, 255, 0, MathHelper.ToRadians(Game1.RandomNumber.Next(0, 360)), 0, 3.2f, 1.0f, 28, 3, false);
                        }
                    }
                }
            }
            #endregion
            #region Cooldown Animation Timers and Offsets
            // After the 35 ms firing pose ends, the arm returns to frame 0.
            if (pistols_frontArmAnimTimer > 0)
            {
                pistols_frontArmAnimTimer -= elapsedTimeMilliseconds;
                if (pistols_frontArmAnimTimer < 0)
                {
                    pistols_frontArmFrameX = 0;
                    pistols_frontArmAnimTimer = 0;
                }
            }

            if (pistols_backArmAnimTimer > 0)
            {
                pistols_backArmAnimTimer -= elapsedTimeMilliseconds;
                if (pistols_backArmAnimTimer < 0)
                {
                    pistols_backArmFrameX = 0;
                    pistols_backArmAnimTimer = 0;
                }
            }





            // Aiming close to the owner's up selects the arm columns at offset 40, aiming close to
            // down selects offset 80, and anything else uses 0. With a unit-length ShotDirection,
            // a dot product above 0.9 means within about 26 degrees.
            if (Vector2.Dot(Owner.WeaponEngine.ShotDirection, Owner.PlayerDirection_Up) > 0.9f)
            {
                pistols_armFrameXOffset = 40;
                muzzlePosition = new Vector2(0, -112);
            }
            else if (Vector2.Dot(Owner.WeaponEngine.ShotDirection, -Owner.PlayerDirection_Up) > 0.9f)
            {
                pistols_armFrameXOffset = PISTOLS_DELAY_AFTER_KATANA;
                muzzlePosition = new Vector2(0, -112);
            }
            else
            {
                pistols_armFrameXOffset = 0;
                muzzlePosition = new Vector2(-16, -112);
            }
            #endregion
        }


        public override void DrawFrontArm(SpriteBatch spriteBatch, Vector2 frontShoulderCenter, SpriteEffects spriteEffects)
        {
            // Arms are drawn only while the engine reports a cooldown or a non-zero weapon-out
            // timer. The katana arm takes priority and is rotated by the aim plus the swing tilt,
            // which includes 180 degrees for backward swings.
            if (Owner.WeaponEngine.CooldownTimer > 0 || Owner.WeaponEngine.WeaponOutTimer != 0)
            {
                if (katana_armFrameX >= 0)
                {
                    spriteBatch.Draw(Owner.SpriteSheet, frontShoulderCenter,
                        new Rectangle(352 + katana_armFrameX * 24, 44, 24, 64), Color.White,
                        MIRIZOUtility.Vector2ToRadians(Owner.WeaponEngine.ShotDirection) + katana_armRotation,
                        new Vector2(12, 32),
                        4, spriteEffects, 0);
                }
                else if (pistols_backArmFrameX >= 0)
                {
                    // The front pistol arm's source x is 104 + frame * 20 + offset, so frame 1
                    // aiming up reads from x = 164.
                    spriteBatch.Draw(Owner.SpriteSheet, frontShoulderCenter,
                        new Rectangle(104 + pistols_frontArmFrameX * 20 + pistols_armFrameXOffset, 492, 20, 40),
                        Color.White, MIRIZOUtility.Vector2ToRadians(Owner.WeaponEngine.ShotDirection),
                        new Vector2(10, 35), 4, spriteEffects, 0);
                }
            }
        }
        public override void DrawBackArm(SpriteBatch spriteBatch, Vector2 backShoulderCenter, SpriteEffects spriteEffects)
        {
            if (pistols_backArmFrameX >= 0)
            {
                // The back arm also stays hidden during the 80 ms delay after a swing.
                if (pistols_delayTimer <= 0)
                {
                    if (Owner.WeaponEngine.CooldownTimer > 0 || Owner.WeaponEngine.WeaponOutTimer != 0)
                    {
                        int combinedOffset = pistols_armFrameXOffset + 0;
                        // Level aim uses a separate back-arm column at offset 120, so frame 1
                        // reads from x = 244; up and down use the same offsets as the front arm.
                        if (combinedOffset == 0) combinedOffset = PISTOLS_DELAY_AFTER_KATANA + 40;

                        spriteBatch.Draw(Owner.SpriteSheet, backShoulderCenter,
                            new Rectangle(104 + pistols_backArmFrameX * 20 + combinedOffset, 492, 20, 40),
                            Color.White,
                            MIRIZOUtility.Vector2ToRadians(Owner.WeaponEngine.ShotDirection),
                            new Vector2(10, 35),
                            4, spriteEffects, 0);
                    }
                }
            }
        }
    }
}
