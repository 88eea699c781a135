/*
 * Holds the per-level state for one part of a partial Level subclass: debris background layers, an
 * intro missile, a cinematic for each of two players, an intro boss, a looping warship ambience
 * cue and a rumble timer, with no logic of its own here.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Steamworks;

namespace Bleed_II
{
    public partial class Level_4_launch_1 : Level
    {
        #region Instance variables

        #region Sprites

        // Debris background
        BackgroundEntity beDebrisBG;
        /// <summary>
        /// Front debris layer, declared with the same BackgroundEntity type as beDebrisBG.
        /// </summary>
        BackgroundEntity beDebrisFG;


        // Intro missile
        BE_4_IntroMissile introMissile;


        // Player cinematic
        PlayerCinematic cine_playerOne;
        /// <summary>
        /// Second player's cinematic, held separately from cine_playerOne.
        /// </summary>
        PlayerCinematic cine_playerTwo;

        #endregion
        
        #region Bosses

        // Intro boss
        B_ChaffSpammer_Intro bossIntro;

        #endregion
        
        #region Audio

        // Warship ambience
        private MIRIZOAudioEngine.LoopingCue loopingCue_warship;

        #endregion
        
        // Floats
        private float rumbleTimer;

        #endregion

    }
}
