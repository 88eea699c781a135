/*
 * Defines a playable character that reads its display name from the "Characters_Rival" resource
 * string, uses the He pronoun, and loads its own sprite sheet with a yellow reflect type and
 * particle colour. SetWeapons and SetDodge turn an enum choice into a weapon or dodge object and
 * wrap it in a new special engine bound to this player. The sound overrides play this character's
 * cues at the player's centre, and a few of them also trigger a Yell. The particle overrides build
 * dodge and wall-kick effects from the shared particle engine. The taunt overrides start the
 * style-engine alert and run a looping frame animation.
 */
using System.Linq;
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
    public class Player_RivalLimited : Player
    {
        public Player_RivalLimited()
            : base()
        {
            this.friendlyName = MIRIZOResource.GetString("Characters_Rival_FriendlyName");
            this.preferredPronoun = PlayerPronoun.He;
        }

        public override void Reset(bool resetAll)
        {
            // The name is fetched again on every reset, and before the base reset runs, so it
            // follows the current resource string rather than only the value read at construction.
            this.friendlyName = MIRIZOResource.GetString("Characters_Rival_FriendlyName");
            base.Reset(resetAll);
        }

        protected override void loadContent()
        {
            base.loadContent();
            // The sheet and colours are assigned after base.loadContent, so they override anything
            // the base call set; the Wryn variant sets its colour before the base call instead.
            this.spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Player/spriteSheet_rival");
            this.attackType = ReflectType.Yellow;
            // MakeParticle_DodgeBlast reads this colour for its ring particle, so it has to be set
            // before any dodge blast is spawned.
            this.particleColour = new Color(255, 255, 80);
        }

        public void SetWeapons(PlayerWeaponType weaponType)
        {
            // KatanaPistols is the fallback: it is kept for any enum value not listed below, and
            // the default case leaves it unchanged.
            Weapon w = new Weapon_KatanaPistols();
            switch (weaponType)
            {
                case PlayerWeaponType.Pistols: w = new Weapon_Pistols(); break;
                case PlayerWeaponType.Katana: w = new Weapon_Katana(); break;
                case PlayerWeaponType.RocketLauncher: w = new Weapon_RocketLauncher(); break;
                case PlayerWeaponType.LaserRifle: w = new Weapon_LaserRifle(); break;
                case PlayerWeaponType.Chainsaw: w = new Weapon_Chainsaw(); break;
                case PlayerWeaponType.White: w = new Weapon_White(); break;
                default:break;
            }
            // Each call builds a fresh SpecialWeaponEngine around the chosen weapon, so it
            // replaces the previous engine and whatever state that engine held.
            this.weaponEngine = new SpecialWeaponEngine(w, this);
        }

        public void SetDodge(PlayerDodgeType dodgeType)
        {
            // Classic is the fallback dodge for any value other than Kick, Teleport or
            // EnergyBlast.
            Dodge d = new Dodge_Classic();
            switch (dodgeType)
            {
                case PlayerDodgeType.Kick: d = new Dodge_Kick(); break;
                case PlayerDodgeType.Teleport: d = new Dodge_Teleport(); break;
                case PlayerDodgeType.EnergyBlast: d = new Dodge_Blast(); break;
                default: break;
            }
            // Like SetWeapons, this swaps in a new engine on every call instead of updating the
            // existing one.
            this.dodgeEngine = new SpecialDodgeEngine(d, this);
        }


        #region FX and Sounds

        public override void PlaySound_AirDash()
        {
            MIRIZOAudioEngine.PlaySound("Rival Dash", this.center);
        }
        public override void PlaySound_AirDashFinal()
        {
            // The louder or more important cues (last dash, hurt, death, big reflect, blast
            // release, teleport) pass the extra volume and flag arguments; the rest use the short
            // overload.
            MIRIZOAudioEngine.PlaySound("Rival Dash Last one", this.center, 1.0f, -99, true);
            // Yell is given 90 here and for a sword swing, 150 for a reflect and 300 for a big
            // reflect.
            this.Yell(90);
        }
        protected override void playSound_hurt()
        {
            MIRIZOAudioEngine.PlaySound("Rival Get Hit", this.center, 1.0f, -99, true);
        }
        protected override void playSound_death()
        {
            MIRIZOAudioEngine.PlaySound("Rival Death", this.center, 1.0f, -99, true);
        }
        protected override void playSound_enterBulletTime()
        {
            MIRIZOAudioEngine.PlaySound("Rival Enter bullet time", this.center);
        }
        public override void PlaySound_ExitBulletTime()
        {
            MIRIZOAudioEngine.PlaySound("Rival Exit bullet time", this.center);
        }
        protected override void PlaySound_taunt()
        {
            MIRIZOAudioEngine.PlaySound("Rival Taunt", this.center);
        }
        public override void PlaySound_Jump()
        {
            MIRIZOAudioEngine.PlaySound("Rival Jump", this.center);
        }
        public override void PlaySound_Land()
        {
            MIRIZOAudioEngine.PlaySound("Rival Land from jump", this.center);
        }
        public override void PlaySound_SwordSwing()
        {
            MIRIZOAudioEngine.PlaySound("Rival Sword Swing", this.center);
            this.Yell(90);
        }
        public override void PlaySound_SwordReflect()
        {
            MIRIZOAudioEngine.PlaySound("Rival Sword Reflect", this.center);
            this.Yell(150);
        }
        public override void PlaySound_SwordReflectBig()
        {
            MIRIZOAudioEngine.PlaySound("Rival Sword Reflect Big", this.center, 1.0f, -99, true);
            this.Yell(300);
        }
        public override void PlaySound_BlastCharge()
        {
            MIRIZOAudioEngine.PlaySound("Rival Energy Blast Charge", this.center);
        }
        public override void PlaySound_BlastRelease()
        {
            MIRIZOAudioEngine.PlaySound("Rival Energy Blast Release", this.center, 1.0f, -99, true);
        }
        public override void PlaySound_Kick()
        {
            MIRIZOAudioEngine.PlaySound("Rival Flying Kick", this.center);
        }
        public override void PlaySound_Teleport()
        {
            MIRIZOAudioEngine.PlaySound("Rival Teleport", this.center, 1.0f, -99, true);
        }
        public override void PlaySound_IntroStartled()
        {
            MIRIZOAudioEngine.PlaySound("Rival Exclamation Question", this.center);
        }
        public override void PlaySound_IntroStand()
        {
            MIRIZOAudioEngine.PlaySound("Rival Stand Up", this.center);
        }
        protected override void PlaySound_GotHealth()
        {
            // Gaining health reuses the taunt cue, and it plays at AudioCenter rather than at
            // center like the other cues in this class.
            MIRIZOAudioEngine.PlaySound("Rival Taunt", this.AudioCenter);
        }

        #endregion

        #region Particle FX

        public override void MakeParticle_DodgeBlast(Vector2 direction)
        {
            // The source cell is chosen by index in an 8-column grid of 52-pixel cells: for index
            // 11, the column is 11 % 8 = 3 and the row is 11 / 8 = 1, which gives Rectangle(156,
            // 52, 52, 52). It is tinted with particleColour, starts fully opaque, fades at 24 and
            // grows by 1.1.
            MIRIZOParticleEngine.GetInstance().MakeParticle(
                this.Center, //center
                Vector2.Zero, //velocity
                0, //ay
                new Rectangle((11) % 8 * 52, (11) / 8 * 52, 52, 52), //drawRect
                null, //origin
                this.particleColour, //colour
                255, //alpha
                24, //alphaSpeed
                0, //angle
                0, //aV
                3, //scale
                1.1f, //scaleSpeed
                1, //lifeSpan
                0, //fps
                false, //animOnce
                0, //typecode
                -1, //renderOffset
                true, //additiveBlend
                false //collidesWithTiles
                );
            // The second layer is rotated to match the dodge direction, pivoting at (34, 45)
            // inside its 66×75 source, so the blast points where the player dashes.
            MIRIZOParticleEngine.GetInstance().MakeParticle(
                this.Center, //center
                Vector2.Zero, //velocity
                0, //ay
                new Rectangle(340, 0, 66, 75), //drawRect
                new Vector2(34, 45), //origin
                Color.White, //colour
                255, //alpha
                24, //alphaSpeed
                MIRIZOUtility.Vector2ToRadians(direction), //angle
                0, //aV
                4, //scale
                1.05f, //scaleSpeed
                1, //lifeSpan
                0, //fps
                false, //animOnce
                0, //typecode
                -1, //renderOffset
                true, //additiveBlend
                false //collidesWithTiles
                );
        }

        public override void MakeParticle_DodgeTrail()
        {
            // Each trail puff is placed 64 units behind the player along the facing direction and
            // angled by the current velocity; it starts at alpha 160 and has a lifespan of 40.
            MIRIZOParticleEngine.GetInstance().MakeParticle(
                this.Center - this.PlayerDirection_Forward * 64.0f, //center
                Vector2.Zero, //velocity
                0, //ay
                new Rectangle(406, 0, 40, 53), //drawRect
                null, //origin
                Color.White, //colour
                160, //alpha
                24, //alphaSpeed
                MIRIZOUtility.Vector2ToRadians(this.Velocity), //angle
                0, //aV
                4, //scale
                1.1f, //scaleSpeed
                40, //lifeSpan
                1, //fps
                false, //animOnce
                0, //typecode
                -1, //renderOffset
                true, //additiveBlend
                false //collidesWithTiles
                );
        }

        protected override void MakeParticle_WallKick()
        {
            // The wall-kick puff sits 40 units below the player's centre, gets a random rotation,
            // and plays its animation once at fps 2 with no fade.
            MIRIZOParticleEngine.GetInstance().MakeParticle(
                this.Center + new Vector2(0, 40), //center
                Vector2.Zero, //velocity
                0, //ay
                new Rectangle(96, 7 * 36, 32, 32), //drawRect
                null, //origin
                Color.White, //colour
                255, //alpha
                0, //alphaSpeed
                MIRIZOUtility.Vector2ToRadians(MIRIZOUtility.GetRandomVector2()), //angle
                0, //aV
                4, //scale
                1, //scaleSpeed
                24, //lifeSpan
                2, //fps
                true, //animOnce
                0, //typecode
                -1, //renderOffset
                true, //additiveBlend
                false //collidesWithTiles
                );
        }

        #endregion

        protected override void taunt_Initiate()
        {
            base.taunt_Initiate();

            // The base call may decline to start a taunt, so the style-engine alert and FX fire
            // only when the player actually ended up in the taunt state.
            if (this.InTaunt)
                this.taunt_AlertStyleEngineAndPlayFX();
        }

        protected override void taunt_Animate(float elapsedTimeMilliseconds)
        {
            // Each time the accumulated time passes 76 ms the timer is reset to zero, which drops
            // the overshoot. With 16.7 ms frames, the fifth frame brings it to 83.5, so steps
            // really come about every 83 ms.
            this.tauntAnimTimer += elapsedTimeMilliseconds;
            if (this.tauntAnimTimer > 76)
            {
                this.tauntAnimTimer = 0;
                // Frames 0 to 5 advance on every step. After that, the frame moves on only while
                // tauntTimer is above 150, and 6 wraps back to 3, which loops 3, 4, 5. Once
                // tauntTimer drops to 150 or below, a frame of 5 stays at 5, so the taunt ends on
                // its last pose.
                if (this.tauntTimer > 150 || this.tauntFrameX < 5)
                    this.tauntFrameX++;
                if (this.tauntFrameX > 5)
                    this.tauntFrameX = 3;
            }
        }
    }
}
