/*
 * Defines the Rival player character on top of Player. It sets the display name and pronoun, then
 * swaps in its own sprite sheet, a Yellow reflect type and a yellow particle colour once the base
 * content load has run. Each sound hook plays a "Rival ..." cue, and the class builds its own
 * dodge and wall-kick particles. Its taunt differs in two ways: the style alert and effects fire
 * as soon as the taunt starts, and the frame loop runs on a 76 ms tick and settles on frame 5 near
 * the end.
 */
#region Using Statements
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
#endregion //Using Statements


namespace Bleed_II
{
    #region Player_Rival Class
    public class Player_Rival : Player
    {
        #region Constructors
        public Player_Rival()
        {
            friendlyName = MIRIZOResource.GetString("Characters_Rival_FriendlyName");
            preferredPronoun = PlayerPronoun.He;
        }
        #endregion // Constructors

        #region Reset()
        public override void Reset(bool resetAll)
        {
            // The name is fetched again before base.Reset runs, so each reset reads the resource
            // string afresh rather than keeping the one from construction.
            friendlyName = MIRIZOResource.GetString("Characters_Rival_FriendlyName");

            base.Reset(resetAll);
        }
        #endregion // Reset()

        #region LoadContent()
        protected override void loadContent()
        {
            // The base load runs first, and the sprite sheet, attack type and particle colour are
            // assigned after it, so they take precedence over any value the base load sets.
            base.loadContent();

            spriteSheet = Game1.Instance.Content.Load<Texture2D>(@"Sprites/Player/spriteSheet_rival");
            
            attackType = ReflectType.Yellow;
            particleColour = new Color(255, 255, 80);
        }
        #endregion // LoadContent()

        #region PlaySound_Stuff()
        public override void PlaySound_AirDash()
        { 
            MIRIZOAudioEngine.PlaySound("Rival Dash", center);
        }
        public override void PlaySound_AirDashFinal()
        { 
            // Hurt, death, final dash, big reflect, blast release and teleport use the longer
            // PlaySound overload, all with the same trailing 1f, -99f, true arguments. The other
            // cues pass only the name and position.
            MIRIZOAudioEngine.PlaySound("Rival Dash Last one", center, 1f, -99f, true);
            Yell(90);
        }
        protected override void playSound_hurt()
        { 
            MIRIZOAudioEngine.PlaySound("Rival Get Hit", center, 1f, -99f, true);
        }
        protected override void playSound_death()
        { 
            MIRIZOAudioEngine.PlaySound("Rival Death", center, 1f, -99f, true);
        }
        protected override void playSound_enterBulletTime()
        { 
            MIRIZOAudioEngine.PlaySound("Rival Enter bullet time", center);
        }
        public override void PlaySound_ExitBulletTime()
        { 
            MIRIZOAudioEngine.PlaySound("Rival Exit bullet time", center);
        }
        protected override void PlaySound_taunt()
        { 
            MIRIZOAudioEngine.PlaySound("Rival Taunt", center);
        }
        public override void PlaySound_Jump()
        { 
            MIRIZOAudioEngine.PlaySound("Rival Jump", center);
        }
        public override void PlaySound_Land()
        { 
            MIRIZOAudioEngine.PlaySound("Rival Land from jump", center);
        }
        public override void PlaySound_SwordSwing()
        { 
            MIRIZOAudioEngine.PlaySound("Rival Sword Swing", center);
            Yell(90);
        }
        public override void PlaySound_SwordReflect()
        { 
            MIRIZOAudioEngine.PlaySound("Rival Sword Reflect", center);
            // The Yell amounts rise with the move: 90 for a swing or final dash, 150 for a reflect
            // and 300 for a big reflect.
            Yell(150);
        }
        public override void PlaySound_SwordReflectBig()
        { 
            MIRIZOAudioEngine.PlaySound("Rival Sword Reflect Big", center, 1f, -99f, true);
            Yell(300);
        }
        public override void PlaySound_BlastCharge()
        {
            MIRIZOAudioEngine.PlaySound("Rival Energy Blast Charge", center);
        }
        public override void PlaySound_BlastRelease()
        {
            MIRIZOAudioEngine.PlaySound("Rival Energy Blast Release", center, 1f, -99f, true);
        }
        public override void PlaySound_Kick()
        { 
            MIRIZOAudioEngine.PlaySound("Rival Flying Kick", center);
        }
        public override void PlaySound_Teleport()
        { 
            MIRIZOAudioEngine.PlaySound("Rival Teleport", center, 1f, -99f, true);
        }
        public override void PlaySound_IntroStartled()
        { 
            MIRIZOAudioEngine.PlaySound("Rival Exclamation Question", center);
        }
        public override void PlaySound_IntroStand()
        { 
            MIRIZOAudioEngine.PlaySound("Rival Stand Up", center);
        }
        protected override void PlaySound_GotHealth()
        {
            // Unlike the other Rival cues, this one reuses the taunt sound and is positioned at
            // AudioCenter rather than center.
            MIRIZOAudioEngine.PlaySound("Rival Taunt", AudioCenter);
        }
        #endregion // PlaySound_Stuff()

        #region MakeParticle_Stuff
        public override void MakeParticle_DodgeBlast(Vector2 direction)
        {
            // Two particles spawn at Center: a tinted one in particleColour, then a white one
            // rotated to the angle of the dodge direction.
            MIRIZOParticleEngine.GetInstance().MakeParticle(Center, Vector2.Zero, 0f, new Rectangle(156, 52, 52, 52), null, particleColour, 255, 24f, 0f, 0f, 3f, 1.1f, 1, 0, false, 0, -1, true);
            MIRIZOParticleEngine.GetInstance().MakeParticle(Center, Vector2.Zero, 0f, new Rectangle(340, 0, 66, 75), new Vector2(34f, 45f), Color.White, 255, 24f, MIRIZOUtility.Vector2ToRadians(direction), 0f, 4f, 1.05f, 1, 0, false, 0, -1, true);
        }
        public override void MakeParticle_DodgeTrail()
        {
            // Spawned 64 units behind Center along the facing. For example, with
            // PlayerDirection_Forward (1, 0) it appears at Center.X - 64, rotated to match
            // Velocity.
            MIRIZOParticleEngine.GetInstance().MakeParticle(Center - ((PlayerDirection_Forward) * 64), Vector2.Zero, 0f, new Rectangle(406, 0, 40, 53), null, Color.White, 160, 24f, MIRIZOUtility.Vector2ToRadians(Velocity), 0f, 4f, 1.1f, 40, 1, false, 0, -1, true);
        }
        protected override void MakeParticle_WallKick()
        {
            // Offset by (0, 40) from Center and given a rotation taken from a random vector, so
            // successive kicks vary in orientation.
            MIRIZOParticleEngine.GetInstance().MakeParticle(Center + new Vector2(0f, 40f), Vector2.Zero, 0f, new Rectangle(96, 252, 32, 32), null, Color.White, 255, 0f, MIRIZOUtility.Vector2ToRadians(MIRIZOUtility.GetRandomVector2()), 0f, 4f, 1f, 24, 2, true, 0, -1, true);
        }
        #endregion // MakeParticle_Stuff

        #region Taunt
        protected override void taunt_Initiate()
        {
            base.taunt_Initiate();

            // Effects fire only if the base call actually entered the taunt state, so a refused
            // taunt stays silent.
            if (InTaunt)
                taunt_AlertStyleEngineAndPlayFX();
        }
        protected override void taunt_Animate(float elapsedTimeMilliseconds)
        {
            tauntAnimTimer += elapsedTimeMilliseconds;
            // The timer resets to zero instead of subtracting 76, so any overshoot past the tick
            // is dropped.
            if (tauntAnimTimer > 76f)
            {
                tauntAnimTimer = 0f;
                // Frames loop 3, 4, 5 while tauntTimer exceeds 150; once it is 150 or less, they
                // still climb to 5 but stop there. For example, frame 5 with tauntTimer 200 goes
                // to 6 and wraps to 3, while frame 5 with tauntTimer 100 stays at 5.
                if (tauntTimer > 150f || tauntFrameX < 5)
                    tauntFrameX++;
                if (tauntFrameX > 5)
                    tauntFrameX = 3;
            }
        }
        #endregion // Taunt
    }
    #endregion // Player_Rival
}
