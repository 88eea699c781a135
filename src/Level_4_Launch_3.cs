/*
 * Declares the per-instance state of one part of a partial Level subclass, with no methods of its
 * own: background and debris layers, float timers, intro objects, door offsets, a kill counter, a
 * looping audio cue, per-player cinematics, destruction layers and a fire texture with a render
 * target, all set and used by code elsewhere in the class.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    public partial class Level_4_launch_3 : Level
    {
        // FIELDS

        // ==========
        // = Only Me VARS =
        // ==========

        // Background

        BackgroundEntity be_smallDebrisSlow;
        BackgroundEntity be_smallDebrisFast;
        BackgroundEntity bg_normalBG;
        BackgroundEntity bg_fireBG;

        BackgroundEntity bg_smallDebrisFireSlow;
        BackgroundEntity bg_smallDebrisFireFast;

        BE_4_DebrisField be_debrisField;
        float threatLevel;
        float debrisSpawnTimer;

        // Boss robots intro
        B_RoboGuppy_Intro intro_guppy;
        B_RoboWorms_Intro intro_worms;
        B_RoboWhite_Intro intro_white;
        B_RoboBunny_Intro intro_bunny;

        float doorLeftOffsetY;
        float doorRightOffsetY;

        int relevantKillsLeft;

        MIRIZOAudioEngine.LoopingCue loopingCue_debrisField;

        // Cinematic
        PlayerCinematic cine_playerOne;
        PlayerCinematic cine_playerTwo;       

        BackgroundDestruction destructionBG_leftBot;
        BackgroundDestruction destructionBG_leftMid;
        BackgroundDestruction destructionBG_leftTop;

        BackgroundDestruction destructionBG_rightBot;
        BackgroundDestruction destructionBG_rightMid;
        BackgroundDestruction destructionBG_rightTop;

        BackgroundDestruction destructionFG_main;

        // Specific BG destruction: Fire flames

        Texture2D tileSet_fire;
        /// <summary>
        /// A RenderTarget2D can be drawn into on the GPU and then drawn as an ordinary Texture2D,
        /// so it can hold a tileset built at runtime.
        /// </summary>
        RenderTarget2D renderTarget_combinedTileset;
    }
}
