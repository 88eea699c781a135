/*
 * Defines Wryn on top of Player. It sets the name and pronoun, picks a pink particle colour before
 * the base content load, plays "Wryn ..." cues at AudioCenter for each sound hook, and runs its
 * own taunt animation. The taunt uses a 41 ms tick, raises the style alert and effects when frame
 * 2 advances, loops frames 3 and 4, and forces frame 5 once tauntTimer is 50 or less. Player_Twyn
 * derives from this class and inherits that taunt animation.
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
    #region Player_Wryn Class
    public class Player_Wryn : Player
    {
        #region Constructors
        public Player_Wryn()
        {
            friendlyName = MIRIZOResource.GetString("Characters_Wryn_FriendlyName");
            preferredPronoun = PlayerPronoun.She;
        }
        #endregion // Constructors

        #region Reset()
        public override void Reset(bool resetAll)
        {
            // The name is fetched before base.Reset. Player_Twyn, which derives from this class,
            // sets its own name after calling this method.
            friendlyName = MIRIZOResource.GetString("Characters_Wryn_FriendlyName"); ;

            base.Reset(resetAll);
        }
        #endregion // Reset()

        #region LoadContent()
        protected override void loadContent()
        {
            // Unlike Player_Rival and Player_Twyn, which assign their colour after the base load,
            // this sets the colour before base.loadContent, so it is already in place while the
            // base load runs.
            particleColour = new Color(255, 128, 255);

            base.loadContent();
        }
        #endregion // LoadContent()

        #region Taunt
        protected override void taunt_Animate(float elapsedTimeMilliseconds)
        {
            tauntAnimTimer += elapsedTimeMilliseconds;
            if (tauntAnimTimer > 41f)
            {
                tauntAnimTimer = 0f;
                // The alert and effects fire on the tick that moves frame 2 to 3. The loop below
                // only cycles frames 3 and 4, so this matches once per climb up from the lower
                // frames.
                if (tauntFrameX == 2)
                    taunt_AlertStyleEngineAndPlayFX();
                tauntFrameX++;
                if (tauntFrameX > 4)
                    tauntFrameX = 3;
            }
            // This is checked on every call, outside the tick, so once tauntTimer is 50 or less
            // frame 5 is held. A tick from frame 5 increments to 6 and wraps to 3, and then this
            // line sets 5 again in the same call.
            if (tauntTimer <= 50f)
                tauntFrameX = 5;
        }
        #endregion // Taunt

        #region PlaySound_Stuff()
        public override void PlaySound_AirDash()
        { 
            MIRIZOAudioEngine.PlaySound("Wryn Dash", AudioCenter);
        }
        public override void PlaySound_AirDashFinal()
        { 
            MIRIZOAudioEngine.PlaySound("Wryn Dash Last Dash", AudioCenter, 1f, -99f, true);
            // The Yell amounts rise with the move: 90 for a swing or final dash, 150 for a reflect
            // and 300 for a big reflect.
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
            // A health pickup reuses the taunt cue rather than a cue of its own.
            MIRIZOAudioEngine.PlaySound("Wryn Taunt", AudioCenter);
        }
        #endregion // PlaySound_Stuff()
    }
    #endregion // Player_Wryn
}
