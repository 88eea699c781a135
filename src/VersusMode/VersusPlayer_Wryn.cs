/*
 * Gives the Wryn versus player its own sprite sheet, purple reflect type, pink particle colour,
 * voice lines and taunt timing on top of VersusPlayer. loadContent calls the base first so the
 * versus weapon and dodge engines exist before the look is changed. Every sound here plays at
 * AudioCenter, and the swing, reflect and final dash sounds also call Yell. The taunt alert and
 * effects are triggered from taunt_Animate as the frames pass 2, not when the taunt starts.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Bleed_II.VersusMode {
    public class VersusPlayer_Wryn : VersusPlayer {
        public VersusPlayer_Wryn() : base() {
        }
        /// <summary>
        /// The base load runs first, and then the sprite sheet, reflect type and particle colour
        /// are overwritten.
        /// </summary>
        protected override void loadContent() {
            base.loadContent();
            this.spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Player/spriteSheet_wryn");
            this.attackType = ReflectType.Purple;
            this.particleColour = new Color(255, 128, 255);
        }

        #region TAUNT OVERRIDE
        /// <summary>
        /// The frame advances on each tick longer than 41 ms, and the timer resets to 0. The alert
        /// and effects fire on the tick that leaves frame 2. Frames above 4 wrap to 3, so after the
        /// first pass the loop is 3, 4, 3, 4 and this method does not return to frame 2.
        /// </summary>
        protected override void taunt_Animate(float elapsedTimeMilliseconds) {
            this.tauntAnimTimer += elapsedTimeMilliseconds;
            if (this.tauntAnimTimer > 41) {
                this.tauntAnimTimer = 0;
                if (this.tauntFrameX == 2) {
                    this.taunt_AlertStyleEngineAndPlayFX();	
                }

                this.tauntFrameX++;
                if (this.tauntFrameX > 4) {
                    this.tauntFrameX = 3;
                }
            }

            // This runs on every call, after any tick. Once tauntTimer is 50 or less, frame 5
            // overrides the loop's result; for example, a tick that takes 5 to 6 and wraps it to 3
            // still ends on 5.
            if (this.tauntTimer <= 50) {
                this.tauntFrameX = 5;
            }
        }
        #endregion

        #region AUDIO 
        public override void PlaySound_AirDash() {
            MIRIZOAudioEngine.PlaySound("Wryn Dash", this.AudioCenter, 1.0f, -99.0f, false);
        }

        public override void PlaySound_AirDashFinal() {
            MIRIZOAudioEngine.PlaySound("Wryn Dash Last Dash", this.AudioCenter, 1.0f, -99.0f, true);
            this.Yell(90);
        }

        protected override void playSound_hurt() {
            MIRIZOAudioEngine.PlaySound("Wryn Get Hit", this.AudioCenter, 1.0f, -99.0f, true);
        }

        protected override void playSound_death() {
            MIRIZOAudioEngine.PlaySound("Wryn Death", this.AudioCenter, 1.0f, -99.0f, true);
        }

        protected override void playSound_enterBulletTime() {
            MIRIZOAudioEngine.PlaySound("Wryn Enter Bullet Time", this.AudioCenter, 1.0f, -99.0f, false);
        }

        public override void PlaySound_ExitBulletTime() {
            MIRIZOAudioEngine.PlaySound("Wryn Exit Bullet Time", this.AudioCenter, 1.0f, -99.0f, false);
        }

        protected override void PlaySound_taunt() {
            MIRIZOAudioEngine.PlaySound("Wryn Taunt", this.AudioCenter, 1.0f, -99.0f, false);
        }

        public override void PlaySound_Jump() {
            MIRIZOAudioEngine.PlaySound("Wryn Jump", this.AudioCenter, 1.0f, -99.0f, false);
        }

        public override void PlaySound_Land() {
            MIRIZOAudioEngine.PlaySound("Wryn Land", this.AudioCenter, 1.0f, -99.0f, false);
        }

        public override void PlaySound_SwordSwing() {
            // Yell strength rises with the move: 90 for a swing, 150 for a reflect and 300 for a
            // big reflect.
            MIRIZOAudioEngine.PlaySound("Wryn Sword Swing", this.AudioCenter, 1.0f, -99.0f, false);
            this.Yell(90);
        }

        public override void PlaySound_SwordReflect() {
            MIRIZOAudioEngine.PlaySound("Wryn Sword Reflect", this.AudioCenter, 1.0f, -99.0f, false);
            this.Yell(150);
        }

        public override void PlaySound_SwordReflectBig() {
            MIRIZOAudioEngine.PlaySound("Wryn Sword Reflect Big", this.AudioCenter, 1.0f, -99.0f, true);
            this.Yell(300);
        }

        public override void PlaySound_BlastCharge() {
            MIRIZOAudioEngine.PlaySound("Wryn Energy Blast Charge", this.AudioCenter, 1.0f, -99.0f, false);
        }

        public override void PlaySound_BlastRelease() {
            MIRIZOAudioEngine.PlaySound("Wryn Energy Release", this.AudioCenter, 1.0f, -99.0f, true);
        }

        public override void PlaySound_Kick() {
            MIRIZOAudioEngine.PlaySound("Wryn Flying Kick", this.AudioCenter, 1.0f, -99.0f, false);
        }

        public override void PlaySound_Teleport() {
            MIRIZOAudioEngine.PlaySound("Wryn Teleport", this.AudioCenter, 1.0f, -99.0f, true);
        }

        public override void PlaySound_IntroStartled() {
            MIRIZOAudioEngine.PlaySound("Wryn ExclamationQuestion", this.AudioCenter, 1.0f, -99.0f, false);
        }

        public override void PlaySound_IntroStand() {
            MIRIZOAudioEngine.PlaySound("Wryn Stand Up", this.AudioCenter, 1.0f, -99.0f, false);
        }

        /// <summary>
        /// The health pickup reuses the taunt clip rather than a sound of its own.
        /// </summary>
        protected override void PlaySound_GotHealth() {
            MIRIZOAudioEngine.PlaySound("Wryn Taunt", this.AudioCenter, 1.0f, -99.0f, false);
        }
        #endregion
    }
}
