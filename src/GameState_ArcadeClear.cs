/*
 * Runs the end-of-arcade results screen as a singleton game state. mainUpdate steps an integer
 * cinePhase through a fixed sequence: finish replay recording (or hand off to the replay result
 * state when a replay is being watched), detect new score and time records, reveal seven small
 * rank icons one after another, slam two title sprites together into one title, launch confetti
 * and upload leaderboard entries, then fade the scene in from black. Reset must run before the
 * state is shown, because it restores every timer, position, scale and alpha the phases consume.
 * mainDraw reads the same fields each frame and layers the background, portraits and stats beneath
 * a black overlay whose alpha only drops in phase 6, so ranks and titles show over black until
 * then. pressedOK, reached from keys or mouse clicks, saves records and leaves only after the fade
 * and any upload are done.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Bleed_II
{
	/// <summary>
	/// Only reachable through GetInstance; the private constructor keeps other code from creating
	/// further instances.
	/// </summary>
	public class GameState_ArcadeClear : MIRIZOGameState
	{
        /// <summary>
        /// Created lazily by GetInstance and reused for every visit, which is why Reset has to
        /// restore all per-run fields.
        /// </summary>
        private static GameState_ArcadeClear instance;

        /// <summary>
        /// Stagger between successive rank icons, in milliseconds. Reset gives rank r a delay of r
        /// * 125 + 1, so the delays are 1, 126, 251 … 751 ms.
        /// </summary>
        const int RANK_ANIM_DELAY = 125;
        /// <summary>
        /// Starting scale of each rank icon. It is also reused as the per-frame alpha step in phase
        /// 2 and as the source width of the rank-6 sprite in drawSmallRank.
        /// </summary>
        const int RANK_INITIAL_SCALE = 20;
        /// <summary>
        /// One slot per entry drawn from MIRIZOStatsEngine.ArcadeRanks: the remaining delay,
        /// current scale and alpha (0 to 255) of each of the seven icons.
        /// </summary>
        int[] ranksAnimDelay = new int[7];
        float[] ranksScale = new float[7];
        int[] ranksAlpha = new int[7];
        /// <summary>
        /// Alpha of the two full-screen black overlays in mainDraw; it stays at 255 until phase 6
        /// lowers it.
        /// </summary>
        int blackAlpha = 255;
        /// <summary>
        /// Set in phase 1 by comparing this run with the stored records, before pressedOK updates
        /// them. mainDraw reads the flags to recolour the score and time lines.
        /// </summary>
        bool newRecord_Score = false;
        bool newRecord_Time = false;

        /// <summary>
        /// Rests at 4. Phase 5 bumps it to 6 and mainUpdate eases it back each frame, so the title
        /// pops on lock-in.
        /// </summary>
        static float gameClearScale = 4f;
        /// <summary>
        /// Strength of the shine overlay. Drawing clamps it to full alpha above 1, so the 1.5 set
        /// on lock-in decays to 1.35, 1.215 and 1.09 over the first three drawn frames, all fully
        /// opaque.
        /// </summary>
        static float gameClearShineAlpha = 0f;
        /// <summary>
        /// Parked at -9999 (off screen) until phase 5 finishes, so the combined title is not drawn
        /// during the slam.
        /// </summary>
        static Vector2 gameClearPosition = Vector2.Zero;
        /// <summary>
        /// Positions of the two halves that slide toward each other in phases 4 and 5; each frame
        /// they move by equal and opposite amounts.
        /// </summary>
        static Vector2 introGamePosition = Vector2.Zero;
        static Vector2 introClearPosition = Vector2.Zero;
        /// <summary>
        /// Milliseconds accumulated within the current phase; every phase change resets it to 0.
        /// </summary>
        float cineTimer = 0;
        int cinePhase = 0;
        /// <summary>
        /// Confetti pieces for both bursts. The list is cleared and refilled with 48 pieces when
        /// the title locks, and pieces are recycled rather than removed once they die.
        /// </summary>
        List<MiniGameState_LevelClear.CineConfetti> confettiList = new List<MiniGameState_LevelClear.CineConfetti>();

        /// <summary>
        /// Bounds for the random spread of launch points around the burst origin and of landing
        /// points around the target.
        /// </summary>
        private int CONFETTI_START_RADIUS { get { return 128; } }
        private int CONFETTI_END_RADIUS { get { return 400; } }

        private GameState_ArcadeClear()
            : base()
        {
        }

        /// <summary>
        /// Creates the instance on the first call and returns that same instance afterwards.
        /// </summary>
        public static GameState_ArcadeClear GetInstance()
        {
            if (instance == null)
            {
                instance = new GameState_ArcadeClear();
            }

            return instance;
        }

        /// <summary>
        /// Adds 24 pieces, each starting at a random point around startPos and heading for a random
        /// point around endPos. A direction comes from rotating (0, -1) by a whole-degree angle
        /// from 0 to 359, then scaling by a random distance: 12 to 127 pixels for the start
        /// (Random.Next excludes its upper bound) and 40 to 399 for the end.
        /// </summary>
        private void launchConfetti(Vector2 startPos, Vector2 endPos)
        {
            for (int x = 0; x < 24; x++)
            {
                confettiList.Add(new MiniGameState_LevelClear.CineConfetti(
                    startPos + (Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(MathHelper.ToRadians(MIRIZOGameStateEngine.MenuRandom.Next(0, 360)))) * MIRIZOGameStateEngine.MenuRandom.Next((int)(CONFETTI_START_RADIUS * 0.1f), CONFETTI_START_RADIUS)),
                    endPos + (Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(MathHelper.ToRadians(MIRIZOGameStateEngine.MenuRandom.Next(0, 360)))) * MIRIZOGameStateEngine.MenuRandom.Next((int)(CONFETTI_END_RADIUS * 0.1f), CONFETTI_END_RADIUS))
                    ));
            }
        }

        /// <summary>
        /// Restores every phase, timer, position, scale and alpha, so a later visit plays the whole
        /// sequence again from the start.
        /// </summary>
        public override void Reset()
        {
            cineTimer = 0;
            cinePhase = 0;
            blackAlpha = 255;

            gameClearPosition = new Vector2(-9999, -9999);
            // Both halves begin 1400 pixels outside their targets on opposite sides: the first
            // word to the right, the second to the left.
            introGamePosition = INTRO_GAME_TARGET_POS + new Vector2(INTRO_OFFSET_INITIAL, 0);
            introClearPosition = INTRO_CLEAR_TARGET_POS - new Vector2(INTRO_OFFSET_INITIAL, 0);
            gameClearScale = 4f;
            gameClearShineAlpha = 0f;

            for (int r = 0; r < 7; r++)
            {
                // The + 1 keeps even the first delay positive, so phase 2 counts it down and plays
                // the appear sound for rank 0 like the others.
                ranksAnimDelay[r] = (r * RANK_ANIM_DELAY) + 1;
                ranksScale[r] = RANK_INITIAL_SCALE;
                ranksAlpha[r] = 0;
            }

            // The panel starts in its lowered position and slides up only while isUploading
            // reports work in progress.
            uploadPanelY = UPLOAD_PANEL_INACTIVE_Y;
            newRecord_Score = false;
            newRecord_Time = false;
            // musicTrack is cleared while a replay is watched; phase 0 then switches to the replay
            // result state without playing the sequence.
            if (MIRIZOReplayEngine.IsWatchingReplay)
            {
                musicTrack = null;
            }
            else
            {
                musicTrack = "bgm_menu";
            }

            base.Reset();
        }

        protected override void backgroundUpdate(GameTime gameTime)
        {
            MIRIZOGameState.GameStateBackground.Update(gameTime);

            base.backgroundUpdate(gameTime);
        }

        /// <summary>
        /// Advances at most one phase per call. The easing of the title scale, shine and upload
        /// panel then runs on every frame, whatever the phase.
        /// </summary>
        protected override void mainUpdate(GameTime gameTime)
        {
            if (cinePhase == 0)
            {
                // Waits until the incoming transition has ended, so nothing starts while the
                // screen is still changing.
                if (MIRIZOGameStateEngine.InTransition)
                {
                    return;
                }

                // During replay playback, playback is finished and the replay engine reset before
                // the state switches. cinePhase stays 0, so none of the cinematic phases run.
                if (MIRIZOReplayEngine.IsWatchingReplay)
                {
                    MIRIZOReplayEngine.FinishPlayback();
                    MIRIZOReplayEngine.Reset(false, true);

                    MIRIZOGameStateEngine.ChangeGameState(GameState_ReplayResult.GetInstance());
                }
                else
                {
                    // Recording has to be finished before phase 5, because the leaderboard upload
                    // reads MIRIZOReplayEngine.SavedReplay.
                    MIRIZOReplayEngine.FinishRecording(true);

                    cinePhase++;
                    cineTimer = 0;
                }
            }
            else if (cinePhase == 1)
            {
                //Fade in
                if (!MIRIZOGameStateEngine.InTransition)
                {
                    // With cheats on, the record checks are skipped and both flags stay false. The
                    // score must beat the stored value for the current difficulty strictly, and
                    // the time must be strictly lower, so a tie is not a new record.
                    if (!MIRIZOCheatEngine.CheatsEnabled)
                    {
                        if (MIRIZOStatsEngine.Arcade_FinalScore > GameState_Arcade.GetScoreArray()[(int)MIRIZODifficultyEngine.CurrentDifficulty])
                        {
                            newRecord_Score = true;
                        }
                        if (MIRIZOStatsEngine.PlayTime_Total < GameState_Arcade.GetTimeArray()[(int)MIRIZODifficultyEngine.CurrentDifficulty])
                        {
                            newRecord_Time = true;
                        }
                    }

                    // These achievement calls run on the single frame that leaves phase 1.
                    MIRIZOSteamHelper.CheckAchievement_ArcadeNoHearts();
                    MIRIZOSteamHelper.SetAchievement_ArcadeClear();

                    cinePhase++;
                    cineTimer = 0;
                }
            }
            else if (cinePhase == 2)
            {
                // Rank reveal
                bool stackOfRanksFinish = true;

                // Each icon first counts its delay down by the frame's milliseconds and plays the
                // appear sound on the frame the delay reaches zero. From the next frame it gains
                // 20 alpha per frame (full after 13 frames) while its scale eases 20% of the way
                // toward 4.
                for (int x = 0; x < 7; x++)
                {
                    if (ranksAnimDelay[x] > 0)
                    {
                        ranksAnimDelay[x] -= gameTime.ElapsedGameTime.Milliseconds;
                        if (ranksAnimDelay[x] <= 0)
                        {
                            MIRIZOAudioEngine.PlaySoundWithoutEffects("Text Appear score time damage style etc");
                        }
                    }
                    else
                    {
                        ranksAlpha[x] = (int)MathHelper.Clamp(ranksAlpha[x] + RANK_INITIAL_SCALE, 0, (int)byte.MaxValue);
                        // Starting from 20, the gap of 16 shrinks by a factor of 0.8 per frame and
                        // drops under 0.25 after 19 frames, when the check below snaps it to 4. An
                        // icon still waiting keeps scale 20 and holds the phase open.
                        ranksScale[x] = MathHelper.Lerp(ranksScale[x], 4f, 0.2f);
                    }

                    // snap to 4
                    if (ranksScale[x] < 4.25f)
                        ranksScale[x] = 4f;
                    else
                        stackOfRanksFinish = false;
                }

                // move to next step (slam) when stack of ranks is finished
                if (stackOfRanksFinish)
                {
                    // Sets the final values outright, so later drawing does not depend on the
                    // easing having landed exactly.
                    for (int x = 0; x < 7; x++)
                    {
                        ranksAlpha[x] = (int)byte.MaxValue;
                        ranksScale[x] = 4f;
                    }

                    cinePhase++;
                    cineTimer = 0;
                }
            }
            else if (cinePhase == 3)
            {
                // Pause briefly before slamming the word
                cineTimer += gameTime.ElapsedGameTime.Milliseconds;

                // A 600 ms pause of accumulated frame time after the last rank settles.
                if (cineTimer >= 600)
                {
                    MIRIZOAudioEngine.PlaySoundWithoutEffects("Level Clear Appear");
                    cineTimer = 0;
                    cinePhase++;
                }
            }
            else if (cinePhase == 4)
            {
                // Slam!
                float xMove = MathHelper.Clamp(MathHelper.Lerp(introGamePosition.X, INTRO_GAME_TARGET_POS.X - INTRO_OFFSET_OVERSHOOT, 0.2f) - introGamePosition.X, -INTRO_MOVE_SPEED_MAX, INTRO_MOVE_SPEED_MAX);
                // xMove is 20% of the distance to a point 192 pixels past the target, clamped to
                // ±160 per frame. From the 1400-pixel start the gap is 1592, so the first word
                // moves left 160 per frame until the gap drops below 800, then slows down; the
                // second word moves right by the same amount.
                introGamePosition.X += xMove;
                introClearPosition.X -= xMove;

                // The overshoot ends once a step is under 4 pixels, that is, within 20 pixels of
                // the overshoot point.
                if (Math.Abs(xMove) < 4)
                {
                    cineTimer = 0;
                    cinePhase++;
                }
            }
            else if (cinePhase == 5)
            {
                // Slam into place
                float xMove = MathHelper.Clamp(MathHelper.Lerp(introGamePosition.X, INTRO_GAME_TARGET_POS.X, 0.4f) - introGamePosition.X, -INTRO_MOVE_SPEED_MAX, INTRO_MOVE_SPEED_MAX);
                // Now eases 40% of the way back toward the true target. Starting about 172–192
                // pixels past it, the first step is roughly 70 pixels to the right.
                introGamePosition.X += xMove;
                introClearPosition.X -= xMove;

                // Lock-in happens once a step is under 6 pixels (within 15 of the target): both
                // halves are parked off screen and the combined title takes their place.
                if (Math.Abs(xMove) < 6)
                {
                    introGamePosition = new Vector2(-9999, -9999);
                    introClearPosition = new Vector2(-9999, -9999);

                    gameClearPosition = GAMECLEAR_POSITION;

                    // Clearing first drops any pieces left from an earlier visit before the two
                    // new bursts of 24 are added.
                    confettiList.Clear();
                    
                    // The bursts start just below the bottom corners, at (0, 848) and (1280, 848),
                    // and cross over: the left burst aims at (720, 160) and the right burst at
                    // (560, 160).
                    launchConfetti(new Vector2(128, 720) + new Vector2(-CONFETTI_START_RADIUS, CONFETTI_START_RADIUS), new Vector2(720, 160));
                    launchConfetti(new Vector2(1152, 720) + new Vector2(CONFETTI_START_RADIUS, CONFETTI_START_RADIUS), new Vector2(560, 160));
                    MIRIZOAudioEngine.PlaySoundWithoutEffects("Confetti explosion");
                    MIRIZOAudioEngine.PlaySoundWithoutEffects("Level Clear lock into place");
                    MIRIZOAudioEngine.PlaySound("Crowd Cheer STEREO");
                    gameClearScale = 6f;
                    gameClearShineAlpha = 1.5f;

                    // Entries are uploaded only for arcade runs without cheats. Board names are
                    // built from coop or solo, new game or freestyle, and the current difficulty,
                    // with one board for score and one for time.
                    if (GameState_Playing.IsArcadeMode && !MIRIZOCheatEngine.CheatsEnabled)
                    {
                        // Gamemode
                        GameState_Leaderboards.LBGameMode lbGameMode = GameState_Leaderboards.LBGameMode.Freestyle;
                        if (GameState_Playing.GameMode == GameMode.ArcadeNewGame)
                            lbGameMode = GameState_Leaderboards.LBGameMode.NewGame;

                        // Local or Coop
                        GameState_Leaderboards.LBPlayers lbLocalOrCoop = GameState_Leaderboards.LBPlayers.Solo;
                        if (Game1.IsCoop)
                            lbLocalOrCoop = GameState_Leaderboards.LBPlayers.Coop;

                        // The replay bytes are sent only when both the replay feature and the
                        // player's RecordReplays setting are on; otherwise null is passed.
                        byte[] lbReplay = null;
                        if (Game1.REPLAY_FEATURE_ENABLED && MIRIZOSaveGameEngine.CurrentData.RecordReplays)
                            lbReplay = MIRIZOReplayEngine.SavedReplay;

                        // Time for leaderboards
                        MIRIZOSteamHelper.MIRIZOLeaderboards_UploadEntry(GameState_Leaderboards.GetInstance().GetLeaderboardName(lbLocalOrCoop, lbGameMode, MIRIZODifficultyEngine.CurrentDifficulty, GameState_Leaderboards.LBCriteria.Score),
                            MIRIZOStatsEngine.Arcade_FinalScore,
                            GameState_Leaderboards.GetInstance().GetLeaderboardName(lbLocalOrCoop, lbGameMode, MIRIZODifficultyEngine.CurrentDifficulty, GameState_Leaderboards.LBCriteria.Time),
                            MIRIZOStatsEngine.PlayTime_Total,
                            lbReplay);
                    }

                    cinePhase++;
                    cineTimer = 0;
                }
            }
            else
            {
                // Update confetti
                foreach (MiniGameState_LevelClear.CineConfetti c in confettiList)
                {
                    // Dead pieces are relaunched from a random point above the screen, with x from
                    // -640 to 1919 and y from -128 to -511. The same point is passed as both start
                    // and end.
                    if (c.Alive)
                        c.Update();
                    else
                    {
                        Vector2 newStartPos = new Vector2(MIRIZOGameStateEngine.MenuRandom.Next(640 * -1, 640 * 3), -MIRIZOGameStateEngine.MenuRandom.Next(128, 512));
                        c.Launch(newStartPos, newStartPos);
                    }
                }

                // fade in from black
                if (cinePhase == 6)
                {
                    // Drops by 32 per frame and reaches 0 after 8 frames (255, 223 … 31, then
                    // clamped to 0); phase 7 then accepts input.
                    blackAlpha = (int)MathHelper.Clamp(blackAlpha - 32, 0, byte.MaxValue);
                    if (blackAlpha <= 0)
                    {
                        blackAlpha = 0;
                        cinePhase++;
                        cineTimer = 0;
                    }
                }
                else
                {
                    // LMB/RMB exits to arcade menu
                    if ((((Game1.MouseState.LeftButton == ButtonState.Pressed && Game1.PreviousMouseState.LeftButton != ButtonState.Pressed) ||
                        (Game1.MouseState.RightButton == ButtonState.Pressed && Game1.PreviousMouseState.RightButton != ButtonState.Pressed))))
                    {
                        // Clicks reach pressedOK only in phase 7 and outside transitions, and
                        // pressedOK applies its own phase and upload checks as well.
                        if (!MIRIZOGameStateEngine.InTransition)
                        {
                            pressedOK();
                        }
                    }
                }
            }

            // Runs on every frame after the phase logic, whatever the phase.
            base.mainUpdate(gameTime);

            // Eases 10% per frame, so the 6 set at lock-in falls back toward 4 (6, 5.8, 5.62 …)
            // while the shine fades out.
            gameClearScale = MathHelper.Lerp(gameClearScale, 4f, 0.1f);
            gameClearShineAlpha = MathHelper.Lerp(gameClearShineAlpha, 0f, 0.1f);

            // Upload box
            uploadDotsTimer += gameTime.ElapsedGameTime.Milliseconds;
            // Every 400 ms the dot count steps through 1, 2, 3, 0 and round again, giving one to
            // three dots or none.
            if (uploadDotsTimer >= 400)
            {
                uploadDots++;
                if (uploadDots > 3)
                    uploadDots = 0;
                uploadDotsTimer = 0;
            }

            // Slide y pos
            if (isUploading)
                uploadPanelY = MathHelper.Lerp(uploadPanelY, UPLOAD_PANEL_ACTIVE_Y, 0.1f);
            else
                uploadPanelY = MathHelper.Lerp(uploadPanelY, UPLOAD_PANEL_INACTIVE_Y, 0.1f);
        }

        /// <summary>
        /// Cancel behaves exactly like OK.
        /// </summary>
        protected override void pressedCancel()
        {
            pressedOK();
        }

        /// <summary>
        /// Records are written and saved only here, so the new-record flags computed in phase 1
        /// still compare against the old values.
        /// </summary>
        protected override void pressedOK()
        {
            // Must have risen AND finished uploading
            if (cinePhase > 6 && !isUploading)
            {
                MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu OK");
                MIRIZOSaveGameEngine.CurrentData.ArcadeRecords_UpdateScore(MIRIZOStatsEngine.Arcade_FinalScore);
                MIRIZOSaveGameEngine.CurrentData.ArcadeRecords_UpdateTimes(MIRIZOStatsEngine.PlayTime_Total);
                MIRIZOSaveGameEngine.Save();
                MIRIZOGameStateEngine.ChangeGameState(GameState_Arcade.GetInstance());
            }
        }

        /// <summary>
        /// Centre of the combined title, (440, 160) after the 4× scale. The two halves settle at
        /// fixed offsets from it, at (392, 100) and (452, 216).
        /// </summary>
        private static Vector2 GAMECLEAR_POSITION { get { return new Vector2(110, 40) * 4f; } }
        /// <summary>
        /// Per-frame cap on the slam movement, in pixels.
        /// </summary>
        private static float INTRO_MOVE_SPEED_MAX { get { return 160f; } }
        private static float INTRO_OFFSET_INITIAL { get { return 1400f; } }
        private static float INTRO_OFFSET_OVERSHOOT { get { return 192f; } }
        private static Vector2 INTRO_GAME_TARGET_POS { get { return GAMECLEAR_POSITION + new Vector2(-12, -15) * 4f; } }
        private static Vector2 INTRO_CLEAR_TARGET_POS { get { return GAMECLEAR_POSITION + new Vector2(3, 14) * 4f; } }

        /// <summary>
        /// Panel heights before the 4× scale: 172 puts the panel's centre at 688 on a 720-high
        /// screen, and 200 puts it at 800, below the bottom edge.
        /// </summary>
        float UPLOAD_PANEL_ACTIVE_Y { get { return 172; } }
        float UPLOAD_PANEL_INACTIVE_Y { get { return 200; } }
        int uploadDots = 1;
        int uploadDotsTimer = 0;
        float uploadPanelY;
        /// <summary>
        /// Text form of uploadDots: any value of 3 or more gives three dots, and 0 or less gives
        /// none.
        /// </summary>
        string uploadDotsString
        {
            get
            {
                if (uploadDots <= 0)
                    return string.Empty;
                else if (uploadDots == 1)
                    return ".";
                else if (uploadDots == 2)
                    return "..";
                else
                    return "...";
            }
        }

        /// <summary>
        /// True for every upload state except Done; while true, the panel stays raised and
        /// pressedOK does nothing.
        /// </summary>
        bool isUploading { get { return MIRIZOSteamHelper.CurrentUploadState != MIRIZOSteamHelper.UploadState.Done; } }
        /// <summary>
        /// Label for the current upload step followed by the animated dots; Done and any other
        /// state give an empty string.
        /// </summary>
        string uploadMessage
        {
            get
            {
                switch(MIRIZOSteamHelper.CurrentUploadState)
                {
                    case MIRIZOSteamHelper.UploadState.Score:
                        return MIRIZOResource.GetString("Upload_Score_Label") + uploadDotsString;
                    case MIRIZOSteamHelper.UploadState.Time:
                        return MIRIZOResource.GetString("Upload_Time_Label") + uploadDotsString;
                    case MIRIZOSteamHelper.UploadState.Replay:
                        return MIRIZOResource.GetString("Upload_Replay_Label") + uploadDotsString;
                    default:
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// In coop the first portrait moves up and left to (832, 328) to make room for the second
        /// at (1032, 392); in solo play it sits at (960, 360).
        /// </summary>
        private Vector2 CharacterPortraitPos_P1
        {
            get
            {
                if (Game1.IsCoop)
                {
                    return new Vector2(208, 82) * 4f;
                }
                else
                {
                    return new Vector2(240, 90) * 4f;
                }
            }
        }

        private Vector2 CharacterPortraitPos_P2
        {
            get
            {
                return new Vector2(258, 98) * 4f;
            }
        }

        /// <summary>
        /// Draw order sets the layering. The background and portraits come first, then the first
        /// black overlay. Confetti, the upload panel, the final rank and the time and score lines
        /// follow, then a second overlay of the same alpha. The rank icons and titles are drawn
        /// last, so they alone stay visible while blackAlpha is 255.
        /// </summary>
        protected override void mainDraw(SpriteBatch spriteBatch)
        {
            // Point sampling with clamping keeps the 4×-scaled sprites sharp, and
            // non-premultiplied blending lets the Color alpha values below fade them.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, SamplerState.PointClamp, DepthStencilState.None, RasterizerState.CullNone, null, ResolutionHelper.getTransformationMatrix());

            MIRIZOGameState.GameStateBackground.Draw(spriteBatch);

            if (Game1.IsCoop)
            {
                // The second player is drawn first and tinted grey, so the first player's portrait
                // overlaps it.
                MiniGameState_LevelClear.DrawCharacter(spriteBatch, CharacterPortraitPos_P2, Game1.PlayerTwo, new Color(192, 192, 192));
            }
            MiniGameState_LevelClear.DrawCharacter(spriteBatch, CharacterPortraitPos_P1, Game1.Player, Color.White);

            spriteBatch.Draw(Game1.Empty, new Rectangle(0, 0, 1280, 720), new Color(0, 0, 0, blackAlpha));

            // Confetti under upload panel and main logo
            foreach (MiniGameState_LevelClear.CineConfetti c in confettiList)
                if (c.Alive) c.Draw(spriteBatch);
            
            // Draw upload panel and text
            spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture, new Vector2(160, uploadPanelY) * 4f, new Microsoft.Xna.Framework.Rectangle(432, 476, 1, 36), Color.White,
                    0, new Vector2(0, 18), new Vector2(160, 1) * 4f, SpriteEffects.None, 0);
            // A 1-pixel-wide strip stretched 640 pixels to the right from x = 640 forms the panel
            // body, and this 58 × 36 cap is centred at x = 560 over its left end.
            spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture, new Vector2(140, uploadPanelY) * 4f, new Microsoft.Xna.Framework.Rectangle(378, 476, 58, 36), Color.White,
                    0, new Vector2(29, 18), new Vector2(4), SpriteEffects.None, 0);
            // The text sits 56 pixels above the panel's centre line and moves with the panel.
            MIRIZOMenuItem.DrawTextWithBorder(spriteBatch, new Vector2(165, uploadPanelY - 14) * 4f,
                uploadMessage,
                new Color(100, 0, 102), new Color(254, 160, 255));

            int yOffset = 118;
            // The source frame is chosen by final rank in 50-pixel rows: rank 1 reads from y = 0
            // and rank 3 from y = 100. Rank 6 or more is drawn 24 pixels lower.
            if (MIRIZOStatsEngine.Arcade_FinalRank >= 6)
                yOffset += 6;
            spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture, new Vector2(65, yOffset) * 4f, new Microsoft.Xna.Framework.Rectangle(344, (MIRIZOStatsEngine.Arcade_FinalRank - 1) * 50, 48, 50), Color.White,
                    0, new Vector2(27, 33), 4, SpriteEffects.None, 0);
            // String and Score
            Color textBGColor = MiniGameState_LevelClear.TextColourBG;
            Color textFGColor = MiniGameState_LevelClear.TextColourFG;

            // Time and score pick their highlight colours independently, so either line can show a
            // record on its own.
            if (newRecord_Time)
            {
                textBGColor = MiniGameState_LevelClear.TextColourBG_NewRecord;
                textFGColor = MiniGameState_LevelClear.TextColourFG_NewRecord;
            }
            MIRIZOMenuItem.DrawTextWithBorder(spriteBatch, new Vector2(96, 102) * 4f, MIRIZOResource.GetString("General_Time_Label") + ": " + MIRIZOUtility.ConvertMillisecondsToTime(MIRIZOStatsEngine.PlayTime_Total), textBGColor, textFGColor);

            textBGColor = MiniGameState_LevelClear.TextColourBG;
            textFGColor = MiniGameState_LevelClear.TextColourFG;
            if (newRecord_Score)
            {
                textBGColor = MiniGameState_LevelClear.TextColourBG_NewRecord;
                textFGColor = MiniGameState_LevelClear.TextColourFG_NewRecord;
            }
            MIRIZOMenuItem.DrawTextWithBorder(spriteBatch, new Vector2(96, 118) * 4f, MIRIZOResource.GetString("General_Score_Label") + ": " + MIRIZOStatsEngine.Arcade_FinalScore.ToString(), textBGColor, textFGColor);

            // black overlay for ranks
            spriteBatch.Draw(Game1.Empty, new Rectangle(0, 0, 1280, 720), new Color(0, 0, 0, blackAlpha));

            // Rank Stack
            for (int r = 0; r < 7; r++)
            {
                // Icons are 72 pixels apart, from x = 232 for the first to x = 664 for the
                // seventh, all at y = 336.
                drawSmallRank(spriteBatch, MIRIZOStatsEngine.ArcadeRanks[r], new Vector2(58 + r * 18, 84) * 4f, (byte)ranksAlpha[r], ranksScale[r]);
            }


            // Slamming control
            spriteBatch.Draw(MIRIZOGameStateEngine.MenuTitlesTexture, introGamePosition, new Microsoft.Xna.Framework.Rectangle(0, 474, 136, 32), Color.White,
                    0, new Vector2(68, 16), new Vector2(4), SpriteEffects.None, 0);
            spriteBatch.Draw(MIRIZOGameStateEngine.MenuTitlesTexture, introClearPosition, new Microsoft.Xna.Framework.Rectangle(356, 80, 150, 34), Color.White,
                    0, new Vector2(75, 17), new Vector2(4), SpriteEffects.None, 0);

            // GAME_CLEAR! in a superior font
            spriteBatch.Draw(MIRIZOGameStateEngine.MenuTitlesTexture, gameClearPosition, new Microsoft.Xna.Framework.Rectangle(0, 410, 162, 64), Color.White,
                    0, new Vector2(81, 32), gameClearScale, SpriteEffects.None, 0);
            // The shine layer is drawn only when screen flashing is enabled; the title itself is
            // drawn either way.
            if (MIRIZOSaveGameEngine.CurrentData.ScreenFlashingEnabled)
                spriteBatch.Draw(MIRIZOGameStateEngine.MenuTitlesTexture, gameClearPosition, new Microsoft.Xna.Framework.Rectangle(162, 410, 162, 64), new Color(255, 255, 255, (int)MathHelper.Clamp(255 * gameClearShineAlpha, 0, 255)),
                        0, new Vector2(81, 32), gameClearScale, SpriteEffects.None, 0);

            spriteBatch.End();
        }

        /// <summary>
        /// The rank is clamped to 1–6, so out-of-range values still pick a frame. Ranks 1–5 use 18
        /// × 14 frames stacked 14 pixels apart (rank 3 reads from y = 28), and rank 6 has its own
        /// 20 × 18 frame. The origins sit near the frame centres, so scaling from 20 down to 4
        /// shrinks each icon in place.
        /// </summary>
        void drawSmallRank(SpriteBatch spriteBatch, int rank, Vector2 position, byte alpha, float scale)
        {
            rank = (int)MathHelper.Clamp(rank, 1, 6);
            if (rank >= 6)
            {
                spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture, position, new Microsoft.Xna.Framework.Rectangle(324, 250, RANK_INITIAL_SCALE, 18), new Color(255, 255, 255, (int)alpha),
                        0, new Vector2(10, 11), scale, SpriteEffects.None, 0);
            }
            else
            {
                spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture, position, new Microsoft.Xna.Framework.Rectangle(326, (rank - 1) * 14, 18, 14), new Color(255, 255, 255, (int)alpha),
                        0, new Vector2(9, 7), scale, SpriteEffects.None, 0);
            }
        }
	}
}
