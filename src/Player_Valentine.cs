using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    /// <summary>
    /// Valentine: fires her special weapon in her current colour and carries a shield of that
    /// colour. Alt-fire switches the colour between purple and yellow. While the shield is ready
    /// (not in the middle of a switch) it absorbs enemy bullets and lasers of her colour
    /// (MIRIZORay catches the lasers and calls AbsorbedLaser); she cannot fire during a switch.
    /// </summary>
    public class Player_Valentine : Player
    {
        #region Private Data Members

        /// <summary>
        /// Counts down after a colour switch; the shield is down and the weapon holds fire until it
        /// reaches zero.
        /// </summary>
        private float shieldSwitchTimer;
        private float laserAbsorbFXTimer;

        #endregion

        #region Constants

        private const int SHIELD_SWITCH_TIME = 250;

        /// <summary>
        /// Half the side of the square shield around her centre. It is larger than her hitboxes,
        /// so bullets and lasers reach it first.
        /// </summary>
        private const int SHIELD_HALF_SIZE = 96;

        #endregion

        public Player_Valentine() : base()
        {
            friendlyName = MIRIZOResource.GetString("Characters_Valentine_FriendlyName");
            preferredPronoun = PlayerPronoun.She;
        }

        protected override void loadContent()
        {
            base.loadContent();

            spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Player/spriteSheet_valentine");

            attackType = ReflectType.Purple;
            particleColour = new Color(255, 128, 255);

            SpecialWeapon_Valentine weapon = new SpecialWeapon_Valentine();
            weaponEngine = new SpecialWeaponEngine(weapon, this);

            Dodge_Classic dodge = new Dodge_Classic();
            dodgeEngine = new SpecialDodgeEngine(dodge, this);
        }

        public override void Reset(bool resetAll)
        {
            friendlyName = MIRIZOResource.GetString("Characters_Valentine_FriendlyName");

            // The weapon's reset also goes back to purple.
            attackType = ReflectType.Purple;
            shieldSwitchTimer = 0;
            laserAbsorbFXTimer = 0;

            base.Reset(resetAll);
        }

        #region Shield

        public int ShieldMinX { get { return (int)Center.X - SHIELD_HALF_SIZE; } }
        public int ShieldMaxX { get { return (int)Center.X + SHIELD_HALF_SIZE; } }
        public int ShieldMinY { get { return (int)Center.Y - SHIELD_HALF_SIZE; } }
        public int ShieldMaxY { get { return (int)Center.Y + SHIELD_HALF_SIZE; } }

        /// <summary>
        /// The shield is up, and its colour can be switched, once the last switch has finished and
        /// she is neither hurt nor in a cutscene.
        /// </summary>
        public bool IsShieldReadyToSwitch
        {
            get { return shieldSwitchTimer <= 0 && !IsHurt && !InCutscene; }
        }

        public bool IsReadyToFire
        {
            get { return shieldSwitchTimer <= 0; }
        }

        private void switchShield()
        {
            if (attackType == ReflectType.Purple)
            {
                attackType = ReflectType.Yellow;
            }
            else
            {
                attackType = ReflectType.Purple;
            }

            shieldSwitchTimer = SHIELD_SWITCH_TIME;

            MIRIZORumbleEngine.RumbleController(GetControllerIndex(), 80, 0.5f, new Vector2(0.2f));
            MIRIZOAudioEngine.PlaySound("Valentine Shield Appear", AudioCenter, 1f, -99f, false);
            MakeParticle_TeleportBlast(true, 4f);
        }

        /// <summary>
        /// Called by MIRIZORay every frame a laser of her colour ends on the shield. The laser
        /// does no harm then; a short invincibility covers the frame it is caught.
        /// </summary>
        public void AbsorbedLaser(Vector2 laserDirection)
        {
            Alert_ReflectedBigAttack();

            laserAbsorbFXTimer -= 16;
            if (laserAbsorbFXTimer <= 0)
            {
                laserAbsorbFXTimer = 96;

                // Sparks thrown back along the beam from the side it hits.
                Vector2 back = -MIRIZOUtility.SafeNormalize(laserDirection);
                MakeParticle_ColouredSmoke(Center + back * SHIELD_HALF_SIZE, back * Game1.RandomNumber.Next(4, 10), false, 255, 8, 1);
                MIRIZORumbleEngine.RumbleController(GetControllerIndex(), 50, 0.3f, new Vector2(0.2f));
                MIRIZOAudioEngine.PlaySound("Valentine Shield Get Hit-1", AudioCenter, 0.6f, -99f, false);
            }
        }

        /// <summary>
        /// Enemy bullets of her colour that touch the shield are absorbed before her hitboxes are
        /// tested.
        /// </summary>
        private void absorbBullets()
        {
            foreach (EnemyBullet enemyBullet in MIRIZOEntityEngine.FindAllActive<EnemyBullet>())
            {
                // Lasers are caught by MIRIZORay, not here.
                if (!enemyBullet.Alive || enemyBullet.IgnoreAllCollisions || enemyBullet is EnemyBullet_Laser)
                {
                    continue;
                }
                // A purple shield takes only purple bullets and a yellow one only yellow.
                if (enemyBullet.ReflectType != attackType)
                {
                    continue;
                }

                if (enemyBullet.MaxX > ShieldMinX && enemyBullet.MinX < ShieldMaxX &&
                    enemyBullet.MaxY > ShieldMinY && enemyBullet.MinY < ShieldMaxY)
                {
                    enemyBullet.WasAbsorbed();
                    MIRIZOAudioEngine.PlaySound("Valentine Shield Get Hit-1", AudioCenter, 0.8f, -99f, false);
                }
            }
        }

        #endregion

        public override void PlayerUpdate(float elapsedTimeMilliseconds, MIRIZOReplayEngine.ReplayFrameData newReplayData)
        {
            if (shieldSwitchTimer > 0)
            {
                shieldSwitchTimer -= elapsedTimeMilliseconds;
                if (shieldSwitchTimer < 0)
                {
                    shieldSwitchTimer = 0;
                }
            }

            // Alt-fire switches on the press edge only, so holding it does not keep switching.
            if (!InCutscene && !IsHurt && IsShieldReadyToSwitch &&
                newReplayData.IsAltFireButtonDown() && !CurrentReplayData.IsAltFireButtonDown() && !newReplayData.WasJustInMenu())
            {
                switchShield();
            }

            if (IsShieldReadyToSwitch)
            {
                absorbBullets();
            }

            // Her shots always take the shield's colour.
            if (WeaponEngine.CurrentWeapon is SpecialWeapon_Valentine)
            {
                ((SpecialWeapon_Valentine)WeaponEngine.CurrentWeapon).SetBulletColour(attackType);
            }

            base.PlayerUpdate(elapsedTimeMilliseconds, newReplayData);
        }

        /// <summary>
        /// The frame advances every 41 ms; the effects fire once, on the step from frame 2 to 3,
        /// and the frame then loops 3, 4.
        /// </summary>
        protected override void taunt_Animate(float elapsedTimeMilliseconds)
        {
            tauntAnimTimer += elapsedTimeMilliseconds;
            if (tauntAnimTimer > 41f)
            {
                tauntAnimTimer = 0f;
                if (tauntFrameX == 2)
                    taunt_AlertStyleEngineAndPlayFX();
                tauntFrameX++;
                if (tauntFrameX > 4)
                    tauntFrameX = 3;
            }
            if (tauntTimer <= 50f)
                tauntFrameX = 5;
        }

        #region Sound
        protected override void playSound_hurt()
        {
            MIRIZOAudioEngine.PlaySound("Valentine Get Hit-1", AudioCenter, 1f, -99f, true);
        }

        protected override void playSound_death()
        {
            MIRIZOAudioEngine.PlaySound("Valentine HP 0 STEREO-1", AudioCenter, 1f, -99f, true);
        }

        protected override void PlaySound_taunt()
        {
            MIRIZOAudioEngine.PlaySound("Valentine Taunt", AudioCenter, 1f, -99f, false);
        }

        public override void PlaySound_IntroStartled()
        {
            MIRIZOAudioEngine.PlaySound("Valentine Frustration", AudioCenter, 1f, -99f, false);
        }

        public override void PlaySound_IntroStand()
        {
            MIRIZOAudioEngine.PlaySound("Valentine Short Laugh", AudioCenter, 1f, -99f, false);
        }

        protected override void PlaySound_GotHealth()
        {
            MIRIZOAudioEngine.PlaySound("Valentine Short Laugh", AudioCenter, 1f, -99f, false);
        }
        #endregion
    }
}
