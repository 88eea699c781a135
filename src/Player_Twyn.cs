/*
 * Defines Twyn as a variant of Player_Wryn. It keeps Wryn's 41 ms taunt animation and style-alert
 * timing by not overriding them, but swaps in its own name, sprite sheet, Yellow reflect type and
 * yellow particle colour. Its constructor, Reset and loadContent each run Wryn's version first and
 * assign afterwards, so Twyn's values replace Wryn's name and pink colour. Its sound overrides
 * play the same Wryn cues as Player_Wryn, and its particle overrides use the same arguments as
 * Player_Rival's.
 */
#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
#endregion //Using Statements

namespace Bleed_II
{
    #region Player_Twyn Class
    public class Player_Twyn : Player_Wryn
    {
        #region Constructors
        /// <summary>
        /// The Player_Wryn constructor runs before this body, so these assignments overwrite the
        /// Wryn name set there.
        /// </summary>
        public Player_Twyn()
        {
            friendlyName = MIRIZOResource.GetString("Characters_Twyn_FriendlyName");
            preferredPronoun = PlayerPronoun.She;
        }
        #endregion // Constructors

        #region Reset()
        public override void Reset(bool resetAll)
        {
            // Order matters here. base.Reset is Player_Wryn.Reset, which writes the Wryn name, so
            // the Twyn name has to be set after it.
            base.Reset(resetAll);

            friendlyName = MIRIZOResource.GetString("Characters_Twyn_FriendlyName");
        }
        #endregion // Reset()

        #region LoadContent()
        protected override void loadContent()
        {
            // Player_Wryn's load assigns a pink particleColour before the Player load; the yellow
            // colour below is assigned afterwards and replaces it.
            base.loadContent();
            
            spriteSheet = Game1.Instance.Content.Load<Texture2D>(@"Sprites/Player/spriteSheet_twyn");
            
            // Player_Wryn sets no attack type, so Yellow here comes from Twyn alone.
            attackType = ReflectType.Yellow;
            particleColour = new Color(255, 255, 80);
        }
        #endregion // LoadContent()

        #region MakeParticle_Stuff
        public override void MakeParticle_DodgeBlast(Vector2 direction)
        {
            // Player_Wryn has no particle overrides, so these three replace the Player versions
            // for Twyn only. The first particle takes the yellow particleColour set in
            // loadContent.
            MIRIZOParticleEngine.GetInstance().MakeParticle(Center, Vector2.Zero, 0f, new Rectangle(156, 52, 52, 52), null, particleColour, 255, 24f, 0f, 0f, 3f, 1.1f, 1, 0, false, 0, -1, true);
            MIRIZOParticleEngine.GetInstance().MakeParticle(Center, Vector2.Zero, 0f, new Rectangle(340, 0, 66, 75), new Vector2(34f, 45f), Color.White, 255, 24f, MIRIZOUtility.Vector2ToRadians(direction), 0f, 4f, 1.05f, 1, 0, false, 0, -1, true);
        }
        public override void MakeParticle_DodgeTrail()
        {
            // Placed 64 units behind Center along PlayerDirection_Forward and rotated to match
            // Velocity.
            MIRIZOParticleEngine.GetInstance().MakeParticle(Center - ((PlayerDirection_Forward) * 64), Vector2.Zero, 0f, new Rectangle(406, 0, 40, 53), null, Color.White, 160, 24f, MIRIZOUtility.Vector2ToRadians(Velocity), 0f, 4f, 1.1f, 40, 1, false, 0, -1, true);
        }
        protected override void MakeParticle_WallKick()
        {
            // Placed at Center offset by (0, 40), with a rotation taken from a random vector.
            MIRIZOParticleEngine.GetInstance().MakeParticle(Center + new Vector2(0f, 40f), Vector2.Zero, 0f, new Rectangle(96, 252, 32, 32), null, Color.White, 255, 0f, MIRIZOUtility.Vector2ToRadians(MIRIZOUtility.GetRandomVector2()), 0f, 4f, 1f, 24, 2, true, 0, -1, true);
        }
        #endregion // MakeParticle_Stuff

        #region PlaySound_Stuff()
        public override void PlaySound_AirDash()
        {
            // Every cue below matches Player_Wryn's override exactly, including the Yell amounts
            // and the longer overload's trailing arguments. Renaming a Wryn cue therefore means
            // changing it in both classes.
            MIRIZOAudioEngine.PlaySound("Wryn Dash", AudioCenter);
        }
        public override void PlaySound_AirDashFinal()
        {
            MIRIZOAudioEngine.PlaySound("Wryn Dash Last Dash", AudioCenter, 1f, -99f, true);
            Yell(90);
        }
        protected override void playSound_hurt()
        {
            MIRIZOAudioEngine.PlaySound("Wryn Get Hit", AudioCenter, 1f, -99f, true);
        }
        protected override void playSound_death()
        {
            MIRIZOAudioEngine.PlaySound("Wryn Death", AudioCenter, 1f, -99f, true);
        }
        protected override void playSound_enterBulletTime()
        {
            MIRIZOAudioEngine.PlaySound("Wryn Enter Bullet Time", AudioCenter);
        }
        public override void PlaySound_ExitBulletTime()
        {
            MIRIZOAudioEngine.PlaySound("Wryn Exit Bullet Time", AudioCenter);
        }
        protected override void PlaySound_taunt()
        {
            MIRIZOAudioEngine.PlaySound("Wryn Taunt", AudioCenter);
        }
        public override void PlaySound_Jump()
        {
            MIRIZOAudioEngine.PlaySound("Wryn Jump", AudioCenter);
        }
        public override void PlaySound_Land()
        {
            MIRIZOAudioEngine.PlaySound("Wryn Land", AudioCenter);
        }
        public override void PlaySound_SwordSwing()
        {
            MIRIZOAudioEngine.PlaySound("Wryn Sword Swing", AudioCenter);
            Yell(90);
        }
        public override void PlaySound_SwordReflect()
        {
            MIRIZOAudioEngine.PlaySound("Wryn Sword Reflect", AudioCenter);
            Yell(150);
        }
        public override void PlaySound_SwordReflectBig()
        {
            MIRIZOAudioEngine.PlaySound("Wryn Sword Reflect Big", AudioCenter, 1f, -99f, true);
            Yell(300);
        }
        public override void PlaySound_BlastCharge()
        {
            MIRIZOAudioEngine.PlaySound("Wryn Energy Blast Charge", AudioCenter);
        }
        public override void PlaySound_BlastRelease()
        {
            MIRIZOAudioEngine.PlaySound("Wryn Energy Release", AudioCenter, 1f, -99f, true);
        }
        public override void PlaySound_Kick()
        {
            MIRIZOAudioEngine.PlaySound("Wryn Flying Kick", AudioCenter);
        }
        public override void PlaySound_Teleport()
        {
            MIRIZOAudioEngine.PlaySound("Wryn Teleport", AudioCenter, 1f, -99f, true);
        }
        public override void PlaySound_IntroStartled()
        {
            MIRIZOAudioEngine.PlaySound("Wryn ExclamationQuestion", AudioCenter);
        }
        public override void PlaySound_IntroStand()
        {
            MIRIZOAudioEngine.PlaySound("Wryn Stand Up", AudioCenter);
        }
        protected override void PlaySound_GotHealth()
        {
            // A health pickup reuses the taunt cue, as in Player_Wryn.
            MIRIZOAudioEngine.PlaySound("Wryn Taunt", AudioCenter);
        }
        #endregion // PlaySound_Stuff()
    }
    #endregion // Player_Twyn
}
