/*
 * Gives the rival versus player its own sprite sheet, yellow reflect type, particle colour, voice
 * lines, particles and taunt timing on top of VersusPlayer. loadContent calls the base first so
 * the versus weapon and dodge engines are built before the look is changed. The sound overrides
 * play at center, except the health pickup, which reuses the taunt clip at AudioCenter. The taunt
 * alert fires once when a taunt starts, and the frames then loop on a 76 ms tick.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Bleed_II.VersusMode {
    public class VersusPlayer_Rival : VersusPlayer {
        public VersusPlayer_Rival() : base() {
        }
        /// <summary>
        /// The base load runs first, and then the sprite sheet, reflect type and particle colour it
        /// left are overwritten.
        /// </summary>
        protected override void loadContent() {
            base.loadContent();
            this.spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Player/spriteSheet_rival");
            this.attackType = ReflectType.Yellow;
            this.particleColour = new Color(255, 255, 80);
        }

        #region SOUND FX
        public override void PlaySound_AirDash() {
            MIRIZOAudioEngine.PlaySound("Rival Dash", this.center, 1.0f, -99.0f, false);
        }

        public override void PlaySound_AirDashFinal() {
            // The final dash also calls Yell with 90, the same value used by the sword swing.
            MIRIZOAudioEngine.PlaySound("Rival Dash Last one", this.center, 1.0f, -99.0f, true);
            this.Yell(90);
        }

        protected override void playSound_hurt() {
            MIRIZOAudioEngine.PlaySound("Rival Get Hit", this.center, 1.0f, -99.0f, true);
        }

        protected override void playSound_death() {
            MIRIZOAudioEngine.PlaySound("Rival Death", this.center, 1.0f, -99.0f, true);
        }

        protected override void playSound_enterBulletTime() {
            MIRIZOAudioEngine.PlaySound("Rival Enter bullet time", this.center, 1.0f, -99.0f, false);
        }

        public override void PlaySound_ExitBulletTime() {
           MIRIZOAudioEngine.PlaySound("Rival Exit bullet time", this.center, 1.0f, -99.0f, false);
        }

        protected override void PlaySound_taunt() {
            MIRIZOAudioEngine.PlaySound("Rival Taunt", this.center, 1.0f, -99.0f, false);
        }

        public override void PlaySound_Jump() {
            MIRIZOAudioEngine.PlaySound("Rival Jump", this.center, 1.0f, -99.0f, false);
        }

        public override void PlaySound_Land() {
            MIRIZOAudioEngine.PlaySound("Rival Land from jump", this.center, 1.0f, -99.0f, false);
        }

        /// <summary>
        /// Yell strength rises with the move: 90 for a swing, 150 for a reflect and 300 for a big
        /// reflect.
        /// </summary>
        public override void PlaySound_SwordSwing() {
            MIRIZOAudioEngine.PlaySound("Rival Sword Swing", this.center, 1.0f, -99.0f, false);
            this.Yell(90);
        }

        public override void PlaySound_SwordReflect() {
            MIRIZOAudioEngine.PlaySound("Rival Sword Reflect", this.center, 1.0f, -99.0f, false);
            this.Yell(150);
        }

        public override void PlaySound_SwordReflectBig() {
            MIRIZOAudioEngine.PlaySound("Rival Sword Reflect Big", this.center, 1.0f, -99.0f, true);
            this.Yell(300);
        }

        public override void PlaySound_BlastCharge() {
            MIRIZOAudioEngine.PlaySound("Rival Energy Blast Charge", this.center, 1.0f, -99.0f, false);
        }

        public override void PlaySound_BlastRelease() {
            MIRIZOAudioEngine.PlaySound("Rival Energy Blast Release", this.center, 1.0f, -99.0f, true);
        }

        public override void PlaySound_Kick() {
            MIRIZOAudioEngine.PlaySound("Rival Flying Kick", this.center, 1.0f, -99.0f, false);
        }

        public override void PlaySound_Teleport() {
            MIRIZOAudioEngine.PlaySound("Rival Teleport", this.center, 1.0f, -99.0f, true);
        }

        public override void PlaySound_IntroStartled() {
            MIRIZOAudioEngine.PlaySound("Rival Exclamation Question", this.center, 1.0f, -99.0f, false);
        }

        public override void PlaySound_IntroStand() {
            MIRIZOAudioEngine.PlaySound("Rival Stand Up", this.center, 1.0f, -99.0f, false);
        }

        /// <summary>
        /// Reuses the taunt clip and, unlike the other sounds here, plays it at AudioCenter.
        /// </summary>
        protected override void PlaySound_GotHealth() {
            MIRIZOAudioEngine.PlaySound("Rival Taunt", this.AudioCenter, 1.0f, -99.0f, false);
        }
        #endregion

        #region PARTICLES
        /// <summary>
        /// Spawns two particles at Center: a ring tinted with particleColour and a white burst
        /// rotated toward direction.
        /// </summary>
        public override void MakeParticle_DodgeBlast(Vector2 direction) {
            MIRIZOParticleEngine.GetInstance().MakeParticle(Center, Vector2.Zero, 0.0f, new Rectangle(156, 52, 52, 52), null, this.particleColour, 255, 24.0f, 0.0f, 0.0f, 3.0f, 1.1f, 1, 0, false, 0, -1, true, false);
            MIRIZOParticleEngine.GetInstance().MakeParticle(Center, Vector2.Zero, 0.0f, new Rectangle(340, 0, 66, 75), new Vector2(34, 45), Color.White, 255, 24.0f, MIRIZOUtility.Vector2ToRadians(direction), 0.0f, 4.0f, 1.05f, 1, 0, false, 0, -1, true, false);
        }

        /// <summary>
        /// The trail is placed 64 units behind the player along PlayerDirection_Forward, at alpha
        /// 160 and rotated to Velocity.
        /// </summary>
        public override void MakeParticle_DodgeTrail() {
            MIRIZOParticleEngine.GetInstance().MakeParticle(Center - (this.PlayerDirection_Forward * 64), Vector2.Zero, 0.0f, new Rectangle(406, 0, 40, 53), null, Color.White, 160, 24.0f, MIRIZOUtility.Vector2ToRadians(this.Velocity), 0.0f, 4.0f, 1.1f, 40, 1, false, 0, -1, true, false);
        }

        protected override void MakeParticle_WallKick() {
            // The kick particle spawns 40 units below Center with a random rotation.
            MIRIZOParticleEngine.GetInstance().MakeParticle(Center + new Vector2(0, 40), Vector2.Zero, 0.0f, new Rectangle(96, 252, 32, 32), null, Color.White, 255, 0.0f, MIRIZOUtility.Vector2ToRadians(MIRIZOUtility.GetRandomVector2()), 0.0f, 4, 1, 24, 2, true, 0, -1, true, false);
        }
        #endregion

        #region Taunting Overrides
        /// <summary>
        /// The alert and effects fire only when the base call actually put the player into a taunt.
        /// </summary>
        protected override void taunt_Initiate() {
            base.taunt_Initiate();
            if (this.InTaunt) {
                this.taunt_AlertStyleEngineAndPlayFX();	
            }
        }

        /// <summary>
        /// The frame advances on each tick longer than 76 ms, and the timer resets to 0, dropping
        /// any overshoot. Frames climb to 5, then loop 3, 4, 5, 3… while tauntTimer exceeds 150.
        /// Once tauntTimer is 150 or less, the frame rises only until it reaches 5 and then holds
        /// there.
        /// </summary>
        protected override void taunt_Animate(float elapsedTimeMilliseconds) {
	        this.tauntAnimTimer += elapsedTimeMilliseconds;
	        if (this.tauntAnimTimer > 76) {
		        this.tauntAnimTimer = 0;
		
		        //If about to start getting impatient, then point or skip to the middle
		        if (this.tauntTimer > 150 || this.tauntFrameX < 5) {
			        this.tauntFrameX++;
                }

		        if (this.tauntFrameX > 5) {
			        this.tauntFrameX = 3;
                }
	        }
        }
        #endregion
    }
}
