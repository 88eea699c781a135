/*
 * Holds one part of the Level_5_space_2 level's state: background layers, blob spawners, a boss
 * intro, a tram, a looping rumble cue, cinematic players, and timers and angles, all declared here
 * with no logic.
 */
namespace Bleed_II
{
	using Microsoft.Xna.Framework.Content;
	using Microsoft.Xna.Framework.Graphics;
	using Microsoft.Xna.Framework.Input;
	using Microsoft.Xna.Framework.Media;
	using Microsoft.Xna.Framework;
	
	// ========================================
	
	public partial class Level_5_space_2 : Level
	{
		/// <summary>
		/// Fifteen background layers in one declaration list, including tunnel tubes split into top
		/// and bottom at three depths.
		/// </summary>
		BackgroundEntity
			bg_normalBG,
			bg_fireBG,
			bg_smallDebrisSlow,
			bg_smallDebrisFireSlow,
			bg_smallDebrisFast,
			bg_smallDebrisFireFast,
			bg_tunnelBG,
			bg_tunnelTubesFarT,
			bg_tunnelTubesFarB,
			bg_tunnelTubesMidT,
			bg_tunnelTubesMidB,
			bg_tunnelTubesNearT,
			bg_tunnelTubesNearB,
			bg_tunnelCeiling,
			bg_tunnelFloor;
		float threatLevel;
		E_5_WeightlessBlobSpawner blobSpawner1, blobSpawner2, blobSpawner3, blobSpawner4, blobSpawnerNewA, blobSpawnerNewB;
		B_WarshipCore_PI_Intro bossIntro;
		int relevantKillsLeft;
		PTF_5_WarshipTram ptf_tram;
		MIRIZOAudioEngine.LoopingCue loopingCue_rumble;
		PlayerCinematic cine_playerOne, cine_playerTwo;
		float rumbleTimer, alarmTimer;
		
		Texture2D tileSet_effects;
		/// <summary>
		/// An XNA render target is a GPU surface that can be drawn into and then sampled as a
		/// texture.
		/// </summary>
		RenderTarget2D renderTarget_combinedTileset;
		float gooGlowAngleDeg, boxOffsetAngleDeg, boxRotDeg1, boxRotDeg2, boxRotDeg3;
		float doorsTopShakeAmount, doorsBottomShakeAmount;
		float doorsBottom_ClosedAmount, doorsTop_ClosedAmount;
	}
}
