/*
 * Defines a playable character that reads its display name from the "Characters_Wryn" resource
 * string, uses the She pronoun, and sets a pink particle colour before the base content loads.
 * SetWeapons and SetDodge map an enum choice to a weapon or dodge object, with KatanaPistols and
 * Classic as fallbacks, and wrap it in a new special engine bound to this player. The taunt
 * animation fires the style-engine alert partway through and then holds a final frame near the end
 * of the taunt. Every sound cue plays at AudioCenter.
 */
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Steamworks;
using Bleed_II.Entities.Player.Characters._Limited;

namespace Bleed_II
{
    public class Player_WrynLimited : Player
    {
        public Player_WrynLimited()
            : base()
        {
            this.friendlyName = MIRIZOResource.GetString("Characters_Wryn_FriendlyName");
            this.preferredPronoun = PlayerPronoun.She;
        }

        public override void Reset(bool resetAll)
        {
            this.friendlyName = MIRIZOResource.GetString("Characters_Wryn_FriendlyName");
            base.Reset(resetAll);
        }

        protected override void loadContent()
        {
            // The colour is set before base.loadContent, unlike the Rival variant, and no sprite
            // sheet is loaded here.
            this.particleColour = new Color(255, 128, 255);
            base.loadContent();
        }

        public void SetWeapons(PlayerWeaponType weaponType)
        {
            Weapon w = new Weapon_KatanaPistols();
            switch (weaponType)
            {
                case PlayerWeaponType.Pistols: w = new Weapon_Pistols(); break;
                case PlayerWeaponType.Katana: w = new Weapon_Katana(); break;
                case PlayerWeaponType.RocketLauncher: w = new Weapon_RocketLauncher(); break;
                case PlayerWeaponType.LaserRifle: w = new Weapon_LaserRifle(); break;
                case PlayerWeaponType.Chainsaw: w = new Weapon_Chainsaw(); break;
                case PlayerWeaponType.White: w = new Weapon_White(); break;
                default: break;
            }
            // A new engine is created on every call, replacing the current one.
            this.weaponEngine = new SpecialWeaponEngine(w, this);
        }

        public void SetDodge(PlayerDodgeType dodgeType)
        {
            Dodge d = new Dodge_Classic();
            switch (dodgeType)
            {
                case PlayerDodgeType.Kick: d = new Dodge_Kick(); break;
                case PlayerDodgeType.Teleport: d = new Dodge_Teleport(); break;
                case PlayerDodgeType.EnergyBlast: d = new Dodge_Blast(); break;
                default: break;
            }
            // Any value other than Kick, Teleport or EnergyBlast keeps the Classic dodge.
            this.dodgeEngine = new SpecialDodgeEngine(d, this);
        }

        /// <summary>
        /// Unlike the Rival variant, the alert is not sent from taunt_Initiate; it is fired from
        /// inside this animation instead.
        /// </summary>
        protected override void taunt_Animate(float elapsedTimeMilliseconds)
        {
            this.tauntAnimTimer += elapsedTimeMilliseconds;
            // Steps happen once the accumulated time passes 41 ms, and each step resets the timer
            // to zero.
            if (this.tauntAnimTimer > 41)
            {
                this.tauntAnimTimer = 0;
                // The alert fires on the step that moves the frame from 2 to 3. The loop
                // afterwards only covers 3 and 4, so it does not fire again unless something else
                // resets the frame.
                if (this.tauntFrameX == 2)
                    this.taunt_AlertStyleEngineAndPlayFX();
                this.tauntFrameX++;
                // Frames loop 3, 4, 3, 4, because 5 wraps back to 3 right away.
                if (this.tauntFrameX > 4)
                    this.tauntFrameX = 3;
            }

            // This check runs on every call, after the step, so once tauntTimer is 50 or lower,
            // frame 5 wins even if the step just wrapped to 3, and the last pose holds.
            if (this.tauntTimer <= 50)
                this.tauntFrameX = 5;
        }

        #region FX and Sounds

        public override void PlaySound_AirDash()
        {
            MIRIZOAudioEngine.PlaySound("Wryn Dash", this.AudioCenter);
        }
        public override void PlaySound_AirDashFinal()
        {
            MIRIZOAudioEngine.PlaySound("Wryn Dash Last Dash", this.AudioCenter, 1.0f, -99, true);
            // The final dash uses the louder overload and adds a Yell of 90, matching the sword
            // swing.
            this.Yell(90);
        }
        protected override void playSound_hurt()
        {
            MIRIZOAudioEngine.PlaySound("Wryn Get Hit", this.AudioCenter, 1.0f, -99, true);
        }
        protected override void playSound_death()
        {
            MIRIZOAudioEngine.PlaySound("Wryn Death", this.AudioCenter, 1.0f, -99, true);
        }
        protected override void playSound_enterBulletTime()
        {
            MIRIZOAudioEngine.PlaySound("Wryn Enter Bullet Time", this.AudioCenter);
        }
        public override void PlaySound_ExitBulletTime()
        {
            MIRIZOAudioEngine.PlaySound("Wryn Exit Bullet Time", this.AudioCenter);
        }
        protected override void PlaySound_taunt()
        {
            MIRIZOAudioEngine.PlaySound("Wryn Taunt", this.AudioCenter);
        }
        public override void PlaySound_Jump()
        {
            MIRIZOAudioEngine.PlaySound("Wryn Jump", this.AudioCenter);
        }
        public override void PlaySound_Land()
        {
            MIRIZOAudioEngine.PlaySound("Wryn Land", this.AudioCenter);
        }
        public override void PlaySound_SwordSwing()
        {
            MIRIZOAudioEngine.PlaySound("Wryn Sword Swing", this.AudioCenter);
            this.Yell(90);
        }
        public override void PlaySound_SwordReflect()
        {
            MIRIZOAudioEngine.PlaySound("Wryn Sword Reflect", this.AudioCenter);
            this.Yell(150);
        }
        public override void PlaySound_SwordReflectBig()
        {
            MIRIZOAudioEngine.PlaySound("Wryn Sword Reflect Big", this.AudioCenter, 1.0f, -99, true);
            // A big reflect gets the longest Yell (300), compared with 150 for a normal reflect.
            this.Yell(300);
        }
        public override void PlaySound_BlastCharge()
        {
            MIRIZOAudioEngine.PlaySound("Wryn Energy Blast Charge", this.AudioCenter);
        }
        public override void PlaySound_BlastRelease()
        {
            MIRIZOAudioEngine.PlaySound("Wryn Energy Release", this.AudioCenter, 1.0f, -99, true);
        }
        public override void PlaySound_Kick()
        {
            MIRIZOAudioEngine.PlaySound("Wryn Flying Kick", this.AudioCenter);
        }
        public override void PlaySound_Teleport()
        {
            MIRIZOAudioEngine.PlaySound("Wryn Teleport", this.AudioCenter, 1.0f, -99, true);
        }
        public override void PlaySound_IntroStartled()
        {
            MIRIZOAudioEngine.PlaySound("Wryn ExclamationQuestion", this.AudioCenter);
        }
        public override void PlaySound_IntroStand()
        {
            MIRIZOAudioEngine.PlaySound("Wryn Stand Up", this.AudioCenter);
        }
        protected override void PlaySound_GotHealth()
        {
            // Gaining health reuses the taunt cue.
            MIRIZOAudioEngine.PlaySound("Wryn Taunt", this.AudioCenter);
        }

        #endregion
    }
}
