/*
 * Declares state fields for one part of a Level subclass: effect and intro objects, a looping
 * audio cue, two player cinematics, and frame, timer and transform values for the nuke and reticle
 * animations.
 */
#region --- NAMESPACES ---

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System.Xml.Serialization;
using Microsoft.Xna.Framework.Input;

#endregion


namespace Bleed_II
{
    public partial class Level_7_final_2 : Level
    {
        #region --- DECLARATIONS ---

        BE_7_FireworksManager fireworksManager;

        BE_7_DestructibleSkywalk be_skywalk;
        
        B_MantisCoreII_Intro mantisCoreIntro;
        B_WhaleCore_PreBoss_Intro whaleCorePreBossIntro;
        float preBossCameraX;
        B_WhaleCore_Intro whaleCoreIntro;

        /// <summary>
        /// Held as a field so the same cue instance stays reachable across calls.
        /// </summary>
        MIRIZOAudioEngine.LoopingCue loopingCue_reticle;

        PlayerCinematic cine_playerOne;
        PlayerCinematic cine_playerTwo;

        /// <summary>
        /// Each frame index is paired with a float timer, with an X frame for the nuke and a Y
        /// frame for the reticle.
        /// </summary>
        int nukeAnimFrameX;
        float nukeAnimTimer;
        int reticleAnimFrameY;
        float reticleAnimTimer;
        float reticleAlpha;
        float reticleOffset;
        float reticleRotationDeg;

        #endregion
    }
}
