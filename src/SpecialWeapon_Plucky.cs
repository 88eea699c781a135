/*
 * Drives Plucky's alternating two-handed shot with random misfires. Each Fire_Primary jitters the
 * aim, swaps hands, spawns a bullet and a stationary 96-pixel melee hitbox behind the hand, and
 * uses misfireCounter to decide whether the bullet is powerful. The counter counts down safe
 * shots, and the owner's ChanceOfMisfire is rolled only when it reaches zero; a misfire refills it
 * by stress level and sets a longer cooldown. Update winds down the arm recoil frames and sets the
 * arm frame offset and muzzle from the aim, and both Draw arm methods read these values.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Steamworks;

namespace Bleed_II
{
    public class SpecialWeapon_Plucky : Weapon
    {
        //yyyy
        //==============================
        //properties

        private int COOLDOWN_NORMAL
        {
            get { return 80; }
        }

        private int COOLDOWN_MISFIRE
        {
            get { return 250; }
        }

        /// <summary>
        /// Safe shots granted after a Reset or a misfire: 6 at High stress, 11 at Medium, and 16
        /// otherwise, so higher stress brings misfire rolls back sooner.
        /// </summary>
        private int NO_MISFIRES_WITHIN(Player_Plucky.StressLevel stressLevel) {
                    switch(stressLevel) {
                        case Player_Plucky.StressLevel.High:
                            return 6;

                        case Player_Plucky.StressLevel.Medium:
                            return 11;

                        default:
                            return 16;
                    }
                }

        /// <summary>
        /// Caps the safe-shot count at 2, so the next misfire roll comes by the third shot at the
        /// latest. A counter already at 0 to 2 is left unchanged.
        /// </summary>
        public void ClearMisfireCounter() {
            if (misfireCounter > 2)
                misfireCounter = 2;
        }

        //yyyy
        //==============================
        //members

        private bool frontArm = true;
        private Vector2 shotPosition = Vector2.Zero;

        /// <summary>
        /// Safe shots left before misfire rolls begin again.
        /// </summary>
        private int misfireCounter;

        /// <summary>
        /// Sprite-sheet x offset that selects the up (40), down (80) or sideways (0) arm frames.
        /// </summary>
        private int armFrameXOffset;

        private int frontArmFrameX;
        private int backArmFrameX;
        private float frontArmAnimTimer;
        private float backArmAnimTimer;

        /// <summary>
        /// Holds only the most recently spawned melee hitbox.
        /// </summary>
        private PlayerBullet_Melee meleeBullet;

        //yyyy
        //==============================
        //init functions

        public SpecialWeapon_Plucky()
        {
            friendlyName = "Characters_Plucky_FriendlyName";

            shakeIntensity = 6f;
            shakeDegredation = 0.9f;

            muzzlePosition = new Vector2(-2, -19) * 4;
			
			// Reset replaces this with COOLDOWN_NORMAL (80).
			cooldown = 72;
        }

        public override void Reset()
        {
            frontArm = true;

            armFrameXOffset = 0;

            frontArmFrameX = 0;
            backArmFrameX = 0;
            frontArmAnimTimer = 0;
            backArmAnimTimer = 0;

            shotPosition = Vector2.Zero;

            // After a Reset, shots 1 to 16 count 16 down to 0, so shot 17 is the first to roll for
            // a misfire.
            misfireCounter = NO_MISFIRES_WITHIN(Player_Plucky.StressLevel.Normal);

			cooldown = COOLDOWN_NORMAL;
        }

        //yyyy
        //==============================
        //fireweapon

        public override void Fire_Primary(Vector2 shotDirection)
        {
			// Adds −2..2 / 125 (at most ±0.016) to each component before renormalizing, for a
			// slight spread.
			shotDirection.X += ((Game1.RandomNumber.Next(-2, 3) / 125f));
			shotDirection.Y += ((Game1.RandomNumber.Next(-2, 3) / 125f));
			
			shotDirection.Normalize();
			
            // Toggled before use, so after a Reset (frontArm true) the first shot comes from the
            // back hand.
            frontArm = !frontArm;

            if (frontArm)
            {
                frontArmFrameX = 1;
                // Holds the recoil frame for 60 ms; Update counts it down.
                frontArmAnimTimer = 60f;
                shotPosition = Owner.MuzzlePosition_FrontHand;
            }
            else
            {
                backArmFrameX = 1;
                backArmAnimTimer = 60f;
                shotPosition = Owner.MuzzlePosition_BackHand;
            }

            bool isPowerfulBullet = false;

            // Spawned 64 px ahead of the hand at speed 26 to 30 (Next excludes 31). The owner is
            // set before any MarkAsPowerful call.
            SpecialPlayerBullet_Plucky generatedPlayerBullet = MIRIZOEntityEngine.MakeGenericEntity<SpecialPlayerBullet_Plucky>(shotPosition + (shotDirection * 64), shotDirection * (float)(Game1.RandomNumber.Next(26, 31)));
            generatedPlayerBullet.SetOwner(Owner);

            if (misfireCounter > 0) {
                misfireCounter--;
            }
            else {
                // Rolls only when the counter is 0 and the owner is a Player_Plucky; any other
                // owner never misfires.
                if (Owner is Player_Plucky && MIRIZOUtility.GetRandomBool(((Player_Plucky)Owner).ChanceOfMisfire)) {

                    generatedPlayerBullet.MarkAsPowerful();

                    misfireCounter = NO_MISFIRES_WITHIN(((Player_Plucky)Owner).PluckyStressLevel);
                    isPowerfulBullet = true;
                }
            }

            if (isPowerfulBullet) {
                // A misfire forces the longer cooldown, with heavy shake, rumble and two sounds.
                cooldown = COOLDOWN_MISFIRE;

                Game1.Camera.Shake(80, 0.95f);
                MIRIZORumbleEngine.RumbleController(Owner.GetControllerIndex(), 150f, 0.8f, new Vector2(0.95f, 0.95f));

                MIRIZOAudioEngine.PlaySound("Plucky Misfire", Owner.AudioCenter, 1f, -99f, true);
                MIRIZOAudioEngine.PlaySound("Explosion Small", Owner.AudioCenter, .9f);

                    Vector2 directionVector = Vector2.Zero;
                    float currentAngle = 0f;
                    int randomSpeed = 0;

                    //random smoke
                    for (int i = 0; i < 9; i++)
                    {
                            directionVector = MIRIZOUtility.GetRandomVector2();
                            currentAngle = MathHelper.ToRadians(Game1.RandomNumber.Next(0, 360));
                            randomSpeed = (int)(Game1.RandomNumber.Next(6, 15));

                            // Nine smoke puffs start 32 px from the owner in random directions, at
                            // speed 6 to 14.
                            Owner.MakeParticle_ColouredSmoke(Owner.Center + (directionVector * 32f), directionVector * randomSpeed, true);
                    }
            }
            else {
                // Normal shots reset the cooldown, undoing any longer misfire cooldown.
                cooldown = COOLDOWN_NORMAL;

                MIRIZORumbleEngine.RumbleController(Owner.GetControllerIndex(), 50f, 0.5f, new Vector2(0.075f, 0.075f));
                MIRIZOAudioEngine.PlaySound("Plucky Shoot", Owner.AudioCenter);
            }
			
			if (Owner is Player_Plucky)
				((Player_Plucky)Owner).Alert_JustFired(isPowerfulBullet);
			
			//BIG SYNCING WHEEL
			meleeBullet = MIRIZOEntityEngine.MakeGenericEntity<PlayerBullet_Melee>(shotPosition - (shotDirection * 48), Vector2.Zero);
            // A stationary melee hitbox, 96 by 96 with damage 10, placed 48 px behind the hand.
            meleeBullet.Width = 96;
            meleeBullet.Height = 96;
            meleeBullet.SetDamage(10);
            meleeBullet.SetOwner(Owner);

            // The base call runs last, after this shot's cooldown has been set.
            base.Fire_Primary(shotDirection);
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            //yyyy
            //arm animations

            if (frontArmAnimTimer > 0)
            {
                frontArmAnimTimer -= elapsedTimeMilliseconds;
                // A timer below 0 means the 60 ms recoil is over, so the arm returns to frame 0.
                if (frontArmAnimTimer < 0)
                {
                    frontArmFrameX = 0;
                    frontArmAnimTimer = 0;
                }
            }

            if (backArmAnimTimer > 0)
            {
                backArmAnimTimer -= elapsedTimeMilliseconds;
                if (backArmAnimTimer < 0)
                {
                    backArmFrameX = 0;
                    backArmAnimTimer = 0;
                }
            }

            //yyyy
            //adjust muzzle

            if (Vector2.Dot(Owner.WeaponEngine.ShotDirection, Owner.PlayerDirection_Up) > 0.9f)
            {
                // A dot product above 0.9 means the aim is within about 26° of up for unit
                // vectors. Up aims use offset 40, down aims 80, and sideways aims 0 with the
                // muzzle shifted 16 px.
                armFrameXOffset = 40;

                muzzlePosition = new Vector2(0, -112);
            }
            else if (Vector2.Dot(Owner.WeaponEngine.ShotDirection, -Owner.PlayerDirection_Up) > 0.9f)
            {
                armFrameXOffset = 80;

                muzzlePosition = new Vector2(0, -112);
            }
            else
            {
                armFrameXOffset = 0;

                muzzlePosition = new Vector2(-16, -112);
            }


            base.Update(elapsedTimeMilliseconds);
        }

        /// <summary>
        /// The source x is 528 + 20 × frame + armFrameXOffset. The arm is rotated to the aim about
        /// the shoulder pivot (10, 22) and scaled 4×.
        /// </summary>
        public override void DrawFrontArm(SpriteBatch spriteBatch, Vector2 frontShoulderCenter, SpriteEffects spriteEffects)
        {
            spriteBatch.Draw(Owner.SpriteSheet,
                frontShoulderCenter,
                new Rectangle(528 + (20 * frontArmFrameX) + (armFrameXOffset), 16, 20, 28),
                Color.White,
                MIRIZOUtility.Vector2ToRadians(Owner.WeaponEngine.ShotDirection),
                new Vector2(10, 22),
                4f,
                spriteEffects,
                0f);
        }

        /// <summary>
        /// The back arm shares the up and down frames but uses its own sideways frames at offset
        /// 120. Example: the sideways recoil frame reads x = 528 + 20 + 120 = 668.
        /// </summary>
        public override void DrawBackArm(SpriteBatch spriteBatch, Vector2 backShoulderCenter, SpriteEffects spriteEffects)
        {
            spriteBatch.Draw(Owner.SpriteSheet,
                backShoulderCenter,
                new Rectangle(528 + (20 * backArmFrameX) + ((armFrameXOffset == 0) ? 120 : armFrameXOffset), 16, 20, 28),
                Color.White,
                MIRIZOUtility.Vector2ToRadians(Owner.WeaponEngine.ShotDirection),
                new Vector2(10, 22),
                4f,
                spriteEffects,
                0f);
        }

    }
}
