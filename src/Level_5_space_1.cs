/*
 * Holds the state for the first piece of the space level: background and foreground layers, blob
 * spawners, a boss intro and its tram, a kill counter, two player cinematics, a rumble timer and
 * tileset effect resources.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    // -- LEVEL 5: SPACE --

    // PIECE 1

    public partial class Level_5_space_1 : Level
    {
        // Backgrounds
        private BackgroundEntity bg_normalBG;
        private BackgroundEntity bg_fireBG;
        /// <summary>
        /// The slow and fast debris layers each have a fire variant, matching the normal and fire
        /// backgrounds above.
        /// </summary>
        private BackgroundEntity bg_smallDebrisSlow;
        private BackgroundEntity bg_smallDebrisFireSlow;
        private BackgroundEntity bg_smallDebrisFast;
        private BackgroundEntity bg_smallDebrisFireFast;
        private BackgroundEntity bg_tunnelBG;
        /// <summary>
        /// Tunnel tubes are declared at far, mid and near depth, and each depth is split into a top
        /// and a bottom layer.
        /// </summary>
        private BackgroundEntity bg_tunnelTubesFarT;
        private BackgroundEntity bg_tunnelTubesFarB;
        private BackgroundEntity bg_tunnelTubesMidT;
        private BackgroundEntity bg_tunnelTubesMidB;
        private BackgroundEntity bg_tunnelTubesNearT;
        private BackgroundEntity bg_tunnelTubesNearB;
        private BackgroundEntity bg_tunnelCeiling;
        private BackgroundEntity bg_tunnelFloor;
        /// <summary>
        /// The tunnel ceiling and floor exist both as background and as foreground layers.
        /// </summary>
        private BackgroundEntity fg_tunnelCeiling;
        private BackgroundEntity fg_tunnelFloor;
        private BE_4_DebrisField be_debrisField;

        // Enemies
        private float threatLevel;

        private E_5_BlobSpawner blobSpawner1;
        private E_5_BlobSpawner blobSpawner2;
        /// <summary>
        /// Spawner three is split into two instances, a and b.
        /// </summary>
        private E_5_BlobSpawner blobSpawner3a;
        private E_5_BlobSpawner blobSpawner3b;
        private E_5_BlobSpawner blobSpawner4;

        // Bosses
        // Boss Intro
        private B_SegmentSlider_Intro bossIntro;
        private PTF_5_WarshipTram ptf_tram;

        // LEVEL PROGRESSION

        private int relevantKillsLeft;

        // CUTSCENES

        // Level Cinematic
        private PlayerCinematic cine_playerOne;
        private PlayerCinematic cine_playerTwo;

        // Boss Intro
        private float rumbleTimer;

        // TILESET EFFECTS

        // color grading
        private Texture2D tileSet_effects;
        /// <summary>
        /// A RenderTarget2D can be drawn into and then used as a texture.
        /// </summary>
        private RenderTarget2D renderTarget_combinedTileset;

        // GLOW FLASH

        private float gooGlowAngleDeg;
    }
}
