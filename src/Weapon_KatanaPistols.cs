/*
 * Combines a katana slash with automatic dual pistols on one right-stick weapon. Each frame,
 * Update decides whether the katana is armed. It re-arms when the right stick drops below half
 * deflection, when another weapon is current, or on a fresh alt-fire press, and Fire_Primary
 * spends that arming on a single reflect swipe. While the katana stays unarmed and the stick is
 * held, Update fires pistol shots on their own timer, waiting 30 ms after each slash and
 * alternating hands. The draw methods read the frame and offset fields that Fire_Primary and
 * Update leave behind, and Reset returns all of them to a starting state.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Bleed_II
{
    public class Weapon_KatanaPistols : Weapon
    {
        // Katana
        private float attackButtonHeldTimer;
        /// <summary>
        /// Set by Update on stick release or a fresh alt-fire press, and cleared by Fire_Primary.
        /// While it is false, pistols may fire and attackButtonHeldTimer accumulates.
        /// </summary>
        private bool katana_isReady;
        /// <summary>
        /// Toggled on every slash. True swings with the random tilt alone, while false adds a half
        /// turn, so consecutive slashes in a flurry come from opposite sides.
        /// </summary>
        private bool katana_flurryForward;

        /// <summary>
        /// Sprite row of the swipe, cycling 0, 1, 2, 0 over successive slashes and copied onto each
        /// swipe entity.
        /// </summary>
        private int katana_swipeAnimFrameY;
        /// <summary>
        /// Column of the katana arm frame, where -1 hides the arm and 0 to 5 are visible frames.
        /// Any value of 0 or more also forces pistol shots onto the back hand.
        /// </summary>
        private int katana_armFrameX;
        /// <summary>
        /// Milliseconds left in the current flurry. Each slash resets it to KATANA_FLURRY_TIME, and
        /// once it runs out the next slash restarts the forward/back alternation.
        /// </summary>
        private float katana_flurryTimer;
        /// <summary>
        /// Serves both as the negative starting cooldown and as the cap on attackButtonHeldTimer.
        /// </summary>
        public static int KATANA_COOLDOWN_TIME { get { return 150; } }
        public static int KATANA_FLURRY_TIME { get { return 300; } }

        /// <summary>
        /// Accumulates elapsed time. Each time it passes 14 ms the katana arm advances one frame.
        /// </summary>
        private float katana_armAnimTimer;
        /// <summary>
        /// Added to the aim angle when drawing the katana arm: a random multiple of 4 degrees from
        /// -20 to 20, plus 180 degrees on backward swings.
        /// </summary>
        private float katana_armRotation;

        // Pistols
        private const int PISTOLS_DELAY_AFTER_KATANA = 30;

        /// <summary>
        /// Always true, so every shot counted down by pistols_weakShotCounter is marked weak.
        /// </summary>
        private bool PISTOLS_FIRE_WEAK_BULLETS { get { return true; } }
        public static int WEAK_PISTOL_SHOTS { get { return 2; } }

        /// <summary>
        /// Front and back arm frames are 0 at rest and 1 just after a shot, and the back arm sits
        /// at -1 while hidden after a slash. The offset selects the up, down or level aim set of
        /// sprite columns.
        /// </summary>
        private int pistols_frontArmFrameX, pistols_backArmFrameX, pistols_armFrameXOffset;
        /// <summary>
        /// Flipped before every shot, so shots alternate hands unless the katana arm is showing.
        /// </summary>
        private bool pistols_fromtArm = true;
        /// <summary>
        /// Counts down to the next allowed pistol shot. A fresh alt-fire press raises it to at
        /// least 112 ms.
        /// </summary>
        private float pistols_CooldownTimer;
        public static int PISTOLS_COOLDOWN_TIME { get { return 58; } }
        /// <summary>
        /// Counts down after each slash, keeping the pistols silent and the back arm undrawn for 30
        /// ms.
        /// </summary>
        private float pistols_delayTimer;
        /// <summary>
        /// Each arm holds its firing frame for 35 ms before returning to frame 0.
        /// </summary>
        private float pistols_frontArmAnimTimer, pistols_backArmAnimTimer;
        /// <summary>
        /// Shots still to be marked weak. Each slash and each fresh alt-fire press refills it, so
        /// the first two shots after either one are weak.
        /// </summary>
        private float pistols_weakShotCounter = WEAK_PISTOL_SHOTS;

        public Weapon_KatanaPistols()
        {
            friendlyName = "Weapons_Combo_FriendlyName";
            muzzlePosition = new Vector2(0, -128);
            cooldown = -KATANA_COOLDOWN_TIME;
        }

        /// <summary>
        /// Returns to a fresh state: katana unarmed with its arm hidden, pistols on full cooldown
        /// and post-slash delay, and the weak-shot counter refilled.
        /// </summary>
        public override void Reset()
        {
            cooldown = -KATANA_COOLDOWN_TIME;
            attackButtonHeldTimer = 0;

            katana_isReady = false;
            katana_flurryForward = false;
            katana_swipeAnimFrameY = 0;
            katana_armFrameX = -1;
            katana_flurryTimer = 0;
            katana_armAnimTimer = 0;
            katana_armRotation = 0;

            pistols_fromtArm = true;
            pistols_frontArmFrameX = 0;
            pistols_backArmFrameX = 0;
            pistols_armFrameXOffset = 0;
            pistols_CooldownTimer = PISTOLS_COOLDOWN_TIME;
            pistols_delayTimer = PISTOLS_DELAY_AFTER_KATANA;
            pistols_frontArmAnimTimer = 0;
            pistols_backArmAnimTimer = 0;
            pistols_weakShotCounter = WEAK_PISTOL_SHOTS;
        }

        public override void Fire_Primary(Vector2 shotDirection)
        {
            // Not loaded.
            if (katana_isReady == false) { return; }

            // Disarming limits the katana to one swipe per stick push, because Update re-arms it
            // only on release or a fresh alt-fire press. Restarting the delay holds the pistols
            // off for 30 ms.
            katana_isReady = false;
            pistols_delayTimer = PISTOLS_DELAY_AFTER_KATANA;

            // When the previous flurry has expired, clearing the flag makes the toggle below yield
            // true, so a new flurry always opens with a forward swing.
            if (katana_flurryTimer <= 0)
            { katana_flurryForward = false; }
            katana_flurryTimer = KATANA_FLURRY_TIME;

            // Advances the sprite row modulo 3, so after row 2 comes row 0.
            katana_swipeAnimFrameY++;
            if (katana_swipeAnimFrameY > 2) { katana_swipeAnimFrameY = 0; }
            if (katana_flurryTimer <= 0) { katana_swipeAnimFrameY = 0; }
            katana_armFrameX = 0;
            katana_armAnimTimer = 0;
            // Next(-5, 6) returns -5 to 5, giving a tilt of -20 to 20 degrees in 4-degree steps.
            katana_armRotation = MathHelper.ToRadians(Game1.RandomNumber.Next(-5, 6) * 4);

            katana_flurryForward = !katana_flurryForward;
            if (katana_flurryForward == false)
            {
                katana_armRotation += MathHelper.ToRadians(180);
            }

            // Hides the back pistol arm until the back hand next fires. DrawFrontArm tests the
            // same field, so this hides the front pistol arm as well.
            pistols_backArmFrameX = -1;
            pistols_weakShotCounter = WEAK_PISTOL_SHOTS;
            muzzlePosition = new Vector2(0, -128);

            // The swipe spawns 80 units from the neck along the aim. At speeds of 5 or more it
            // moves another 80 along the movement direction: horizontally always, vertically only
            // when airborne. For example, running right on the ground shifts it 80 further right
            // with no vertical change.
            Vector2 slashPosition = Owner.NeckPos + shotDirection * 80;

            if (Owner.Velocity.Length() >= 5)
            {
                slashPosition.X += (MIRIZOUtility.SafeNormalize(Owner.Velocity) * 80).X;
                if (Owner.OnGround == false)
                { slashPosition.Y += (MIRIZOUtility.SafeNormalize(Owner.Velocity) * 80).Y; }
            }

            int extraUpdates = 0;
            Vector2 katanaVelocity = shotDirection * 10;

            // During a dodge the swipe takes the dodge's extra updates and moves at 80% speed, 8
            // units per update instead of 10.
            if (Owner.DodgeEngine.InDodge == true)
            {
                extraUpdates = Owner.DodgeEngine.ExtraUpdates;
                katanaVelocity *= 0.8f;
            }

            PlayerBullet_Katana_ReflectSwipe swipe_reflect = MIRIZOEntityEngine.MakeGenericEntity<PlayerBullet_Katana_ReflectSwipe>(slashPosition, katanaVelocity);

            swipe_reflect.Direction = MIRIZOUtility.SafeNormalize(shotDirection);
            swipe_reflect.SetExtraUpdates(extraUpdates);
            swipe_reflect.SetOwner(Owner);

            Game1.Camera.Shake(20, 0.75f);
            MIRIZORumbleEngine.RumbleController(Owner.GetControllerIndex(), 50, 0.25f, new Vector2(0.4f, 0.4f));
            Owner.PlaySound_SwordSwing();
            MIRIZOAudioEngine.PlaySound("Sword Swing", Owner.AudioCenter, 1f, -99f, false);

            swipe_reflect.AnimFrameY = katana_swipeAnimFrameY;
            swipe_reflect.SetReflectType(Owner.AttackType);

            base.Fire_Primary(shotDirection);
        }

        public static byte MuzzleFlashAlpha
        {
            get
            {
                if (MIRIZOSaveGameEngine.CurrentData.ScreenFlashingEnabled) { return byte.MaxValue; }
                else { return (byte)(byte.MaxValue / 30); }
            }
        }

        /// <summary>
        /// The order matters. The katana arming runs first, then the katana arm animation, pistol
        /// autofire, pistol arm timers and aim offsets. The pistols therefore see katana_isReady
        /// after this frame's re-arm, so releasing the stick blocks a shot on that same frame.
        /// </summary>
        public override void Update(float elapsedTimeMilliseconds)
        {
            // Katana
            if (katana_isReady == false && Owner.WeaponEngine.CurrentWeapon is Weapon_KatanaPistols)
            {
                // Counts time spent unarmed with this weapon current, capped at 150 ms. Any armed
                // frame or weapon switch zeroes it.
                attackButtonHeldTimer += elapsedTimeMilliseconds;
                if (attackButtonHeldTimer >= KATANA_COOLDOWN_TIME) { attackButtonHeldTimer = KATANA_COOLDOWN_TIME; }
            }
            else
            { attackButtonHeldTimer = 0; }

            Vector2 tempShotDirection = Owner.CurrentReplayData.GetThumbstickVector_Right();

            // Arms the katana on any of three conditions: the stick falls below 0.5, another
            // weapon is current, or alt-fire goes from up to down this frame.
            if (tempShotDirection.Length() < 0.5f || Owner.WeaponEngine.CurrentWeapon is Weapon_KatanaPistols == false || (Owner.CurrentReplayData.IsAltFireButtonDown() == true && Owner.PreviousReplayData.IsAltFireButtonDown() == false))
            {
                katana_isReady = true;

                // If an RB input occured during katana shotgun, activate pistols shotgun
                if (Owner.CurrentReplayData.IsAltFireButtonDown() == true && Owner.PreviousReplayData.IsAltFireButtonDown() == false)
                {
                    pistols_weakShotCounter = WEAK_PISTOL_SHOTS;

                    // Raises rather than sets, so a longer remaining cooldown is kept and a
                    // shorter one is lengthened to 112 ms.
                    if (pistols_CooldownTimer < 112)
                    { pistols_CooldownTimer = 112; }
                }

                // If the stick was held the full 150 ms before this re-arm, the weapon engine's
                // cooldown timer is cleared. Shorter holds leave that timer as it is.
                if (attackButtonHeldTimer >= KATANA_COOLDOWN_TIME)
                {
                    attackButtonHeldTimer = 0;
                    Owner.WeaponEngine.ClearCooldownTimer();
                }
            }

            // --- KATANA FLURRY ARM UPDATE ---
            if (katana_armFrameX >= 0)
            {
                katana_armAnimTimer += elapsedTimeMilliseconds;

                // Frames advance once the timer passes 14 ms and stop at 5, holding the last frame
                // until the flurry ends.
                if (katana_armAnimTimer > 14)
                {
                    katana_armAnimTimer = 0;
                    katana_armFrameX++;
                    if (katana_armFrameX > 5)
                    { katana_armFrameX = 5; }
                }

                // The flurry timer only runs down while the arm is visible. When it expires the
                // arm is hidden, which also ends forced back-hand firing.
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

            // Pistols
            if (pistols_CooldownTimer > 0)
            { pistols_CooldownTimer -= elapsedTimeMilliseconds; }
            if (pistols_delayTimer > 0)
            { pistols_delayTimer -= elapsedTimeMilliseconds; }

            // Autofire needs both pistol timers expired, this weapon current, the katana unarmed
            // (stick held since the last slash) and the owner unhurt. The nested checks then add
            // dodge, taunt and stick-deflection conditions.
            if (pistols_CooldownTimer <= 0 &&
                Owner.WeaponEngine.CurrentWeapon is Weapon_KatanaPistols
                && pistols_delayTimer <= 0 && katana_isReady == false
                && Owner.IsHurt == false
                )
            {
                if (Owner.DodgeEngine.InDodge == false || Owner.DodgeEngine.CurrentDodge.CanShootWhileDodging == true)
                {
                    if (Owner.InTaunt == false)
                    {
                        if (Owner.CurrentReplayData.GetThumbstickVector_Right().Length() >= 0.5f)
                        {
                            // The unjittered stick vector becomes the engine's shot direction.
                            // Only the bullet gets the spread.
                            pistols_CooldownTimer = PISTOLS_COOLDOWN_TIME;
                            Vector2 fireDirection = Owner.CurrentReplayData.GetThumbstickVector_Right();
                            Owner.WeaponEngine.SetShotDirection(fireDirection);
                            // Next(-2, 3) yields -2 to 2, so each axis shifts by at most 0.016
                            // before renormalising.
                            fireDirection.X += Game1.RandomNumber.Next(-2, 3) / 125f;
                            fireDirection.Y += Game1.RandomNumber.Next(-2, 3) / 125f;
                            
                            fireDirection.Normalize();

                            pistols_fromtArm = !pistols_fromtArm;

                            // While the katana arm shows, the front hand is occupied, so the shot
                            // comes from the back hand.
                            if (katana_armFrameX >= 0) { pistols_fromtArm = false; }

                            // This local hides the inherited muzzlePosition field, which Update
                            // sets separately further down.
                            Vector2 muzzlePosition;

                            if (pistols_fromtArm)
                            {
                                pistols_frontArmFrameX = 1;
                                pistols_frontArmAnimTimer = 35;
                                muzzlePosition = Owner.MuzzlePosition_FrontHand;
                            }

                            else
                            {
                                pistols_backArmFrameX = 1;
                                pistols_backArmAnimTimer = 35;
                                muzzlePosition = Owner.MuzzlePosition_BackHand;
                            }

                            // Rumble
                            MIRIZORumbleEngine.RumbleController(Owner.GetControllerIndex(), 100, 0.5f, new Vector2(0.1f, 0.1f));

                            // Bullets start 64 units ahead of the hand at a random speed of 26 to
                            // 30.
                            PlayerBullet_Pistols playerBullet_Pistols = MIRIZOEntityEngine.MakeGenericEntity<PlayerBullet_Pistols>(muzzlePosition + fireDirection * 64, fireDirection * Game1.RandomNumber.Next(26, 31));
                            playerBullet_Pistols.SetOwner(Owner);
                            Game1.Camera.Shake(8, 0.8f);

                            // Only the first WEAK_PISTOL_SHOTS shots after a refill are weak.
                            // Later shots leave the counter at zero.
                            if (pistols_weakShotCounter > 0)
                            {
                                if (PISTOLS_FIRE_WEAK_BULLETS)
                                {
                                    playerBullet_Pistols.MarkAsWeak();
                                }
                                pistols_weakShotCounter--;
                            }

                            MIRIZOAudioEngine.PlaySound("Pistol Shoot", Owner.AudioCenter, 1f, -99f, false);

                            // A stationary 128 by 128 melee hitbox dealing 10 damage sits 64 units
                            // behind the hand.
                            PlayerBullet_Melee muzzle = MIRIZOEntityEngine.MakeGenericEntity<PlayerBullet_Melee>(muzzlePosition - fireDirection * 64, Vector2.Zero);
                            muzzle.Width = muzzle.Height = 128;
                            muzzle.SetDamage(10);
                            muzzle.SetOwner(Owner);

                            // Muzzle Particle
                            MIRIZOParticleEngine.GetInstance().MakeParticle(muzzlePosition, fireDirection,
                                0,
                                new Rectangle(610 + Game1.RandomNumber.Next(0, 5) * PISTOLS_DELAY_AFTER_KATANA, 100, PISTOLS_DELAY_AFTER_KATANA, 42),
                                new Vector2(15, 30),
                                Color.White,
                                MuzzleFlashAlpha,
                                0f, MIRIZOUtility.Vector2ToRadians(fireDirection),
                                0f,
                                4,
                                1,
                                55,
                                0,
                                true, 0, -1, false, false
                                );

                            // A second particle spawns 48 units behind the hand, flung in a random
                            // direction with a random starting rotation.
                            MIRIZOParticleEngine.GetInstance().MakeParticle(muzzlePosition - fireDirection * 48, MIRIZOUtility.GetRandomVector2(-35, 35) * 16,
                                2,
                                new Rectangle(192, 266, 14, 14),
                                null,
                                Color.White,
                                byte.MaxValue,
                                0f, MathHelper.ToRadians((float)(Game1.RandomNumber.Next(0, 360))),
                                0f,
                                3.2f,
                                1,
                                28,
                                3,
                                false, 0, -1, true, false
                                );
                        } // End Aim input check
                    } // End taunt check
                }
            }

            // Each arm holds frame 1 for 35 ms, then drops to 0. If a slash hid the back arm while
            // its timer was still running, this also brings it back.
            if (pistols_frontArmAnimTimer > 0)
            {
                pistols_frontArmAnimTimer -= elapsedTimeMilliseconds;
                if (pistols_frontArmAnimTimer < 0)
                {
                    pistols_frontArmAnimTimer = 0;
                    pistols_frontArmFrameX = 0;
                }
            }

            if (pistols_backArmAnimTimer > 0)
            {
                pistols_backArmAnimTimer -= elapsedTimeMilliseconds;
                if (pistols_backArmAnimTimer < 0)
                {
                    pistols_backArmAnimTimer = 0;
                    pistols_backArmFrameX = 0;
                }
            }

            // A dot product above 0.9 with the up vector selects offset 40 for upward aim, and
            // above 0.9 with the down vector selects 80. Otherwise level aim uses offset 0 and a
            // muzzle shifted 16 left.
            if (Vector2.Dot(Owner.WeaponEngine.ShotDirection, Owner.PlayerDirection_Up) > 0.9f)
            {
                pistols_armFrameXOffset = 40;
                muzzlePosition = new Vector2(0, -112);
            }

            else if (Vector2.Dot(Owner.WeaponEngine.ShotDirection, -Owner.PlayerDirection_Up) > 0.9f)
            {
                pistols_armFrameXOffset = 80;
                muzzlePosition = new Vector2(0, -112);
            }

            else
            {
                pistols_armFrameXOffset = 0;
                muzzlePosition = new Vector2(-16, -112);
            }
        }

        /// <summary>
        /// Draws only while the engine's cooldown timer runs or its weapon-out timer is nonzero.
        /// The katana arm takes priority; otherwise the pistol front arm shows unless a slash set
        /// pistols_backArmFrameX to -1.
        /// </summary>
        public override void DrawFrontArm(SpriteBatch spriteBatch, Vector2 frontShoulderCenter, SpriteEffects spriteEffects)
        {
            if (Owner.WeaponEngine.CooldownTimer > 0 || Owner.WeaponEngine.WeaponOutTimer != 0)
            {
                // Katana
                if (katana_armFrameX >= 0)
                {
                    // Katana frames are 24 by 64 columns from x 352, rotated by the aim plus the
                    // swing's tilt and scaled by 4.
                    spriteBatch.Draw(Owner.SpriteSheet, frontShoulderCenter,
                    new Rectangle(352 + katana_armFrameX * 24, 44, 24, 64),
                    Color.White, MIRIZOUtility.Vector2ToRadians(Owner.WeaponEngine.ShotDirection) + katana_armRotation, new Vector2(12, 32), 4, spriteEffects, 0f);
                }
                // Pistols
                else if (pistols_backArmFrameX >= 0)
                {
                    // Pistol columns are 20 wide from x 104, so offsets 40 and 80 jump two and
                    // four columns to the up and down sets.
                    spriteBatch.Draw(Owner.SpriteSheet, frontShoulderCenter,
                    new Rectangle(104 + pistols_frontArmFrameX * 20 + pistols_armFrameXOffset, 492, 20, 40),
                    Color.White, MIRIZOUtility.Vector2ToRadians(Owner.WeaponEngine.ShotDirection), new Vector2(10, 35), 4, spriteEffects, 0f);
                }
            }
        }

        /// <summary>
        /// Not drawn during the 30 ms post-slash delay or while pistols_backArmFrameX is -1.
        /// </summary>
        public override void DrawBackArm(SpriteBatch spriteBatch, Vector2 backShoulderCenter, SpriteEffects spriteEffects)
        {
            // Katana does not have a back arm.

            // Pistols
            if (pistols_backArmFrameX >= 0 && pistols_delayTimer <= 0)
            {
                if (Owner.WeaponEngine.CooldownTimer > 0 || Owner.WeaponEngine.WeaponOutTimer != 0)
                {
                    // Level aim maps to offset 120, a set of its own for the back arm. Up and down
                    // aim share offsets 40 and 80 with the front arm.
                    int yOffset = pistols_armFrameXOffset == 0 ? 120 : pistols_armFrameXOffset;

                    spriteBatch.Draw(Owner.SpriteSheet, backShoulderCenter,
                    new Rectangle(104 + pistols_backArmFrameX * 20 + yOffset, 492, 20, 40),
                    Color.White, MIRIZOUtility.Vector2ToRadians(Owner.WeaponEngine.ShotDirection), new Vector2(10, 35), 4, spriteEffects, 0f);
                }
            }
        }
    }
}
