/*
 * Runs the endless-mode clear screen as a singleton game state that moves through a numbered phase
 * in cinePhase, advancing it each frame in mainUpdate. Phase 0 either ends replay playback and
 * jumps to the leaderboards, or finishes recording. Later phases record the streak, pop in seven
 * rank icons, slide two title pieces together and swap them for one combined title with confetti
 * (and a leaderboard upload on daily runs), then fade out a black overlay and wait for input.
 * mainDraw only reads the positions, scales, alphas, confetti list and upload panel Y that
 * mainUpdate writes. The title positions and scale are static fields, so Reset must run before
 * each showing to put them back.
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



namespace Bleed_II.EndlessMode
{
    public class GameState_EndlessClear : MIRIZOGameState
    {
        /// <summary>
        /// Created lazily by GetInstance and reused afterwards, so state carries over between
        /// showings until Reset runs.
        /// </summary>
        private static GameState_EndlessClear instance = null;


        /// <summary>
        /// Private, so GetInstance is the only way to obtain the state.
        /// </summary>
        private GameState_EndlessClear() : base()
        {
        }

        public static GameState_EndlessClear GetInstance()
        {
            if (instance == null)
            {
                instance = new GameState_EndlessClear();
            }

            return instance;
        }

        /// <summary>
        /// Largest distance in pixels between a confetti start point and its launch centre; the
        /// smallest is a tenth of it, 12.
        /// </summary>
        private int CONFETTI_START_RADIUS
        {
            get
            {
                return 128;
            }
        }

        /// <summary>
        /// Largest spread in pixels around a confetti target point; the random length is drawn
        /// between 40 and 400.
        /// </summary>
        private int CONFETTI_END_RADIUS
        {
            get
            {
                return 400;
            }
        }

        /// <summary>
        /// Adds 24 pieces; each start and end point is the given centre plus an upward unit vector
        /// rotated by a random whole degree and scaled by a random length from the matching radius
        /// range.
        /// </summary>
        private void launchConfetti(Vector2 startPos, Vector2 endPos)
        {
            for (int c = 0; c < 24; c++)
            {
                confettiList.Add(new MiniGameState_LevelClear.CineConfetti(
                startPos + (Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(MathHelper.ToRadians(MIRIZOGameStateEngine.MenuRandom.Next(0, 360)))) * MIRIZOGameStateEngine.MenuRandom.Next((int)(CONFETTI_START_RADIUS * 0.1f), (int)CONFETTI_START_RADIUS)),
                endPos + (Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(MathHelper.ToRadians(MIRIZOGameStateEngine.MenuRandom.Next(0, 360)))) * MIRIZOGameStateEngine.MenuRandom.Next((int)(CONFETTI_END_RADIUS * 0.1f), (int)CONFETTI_END_RADIUS)))
                );
            }
        }

        /// <summary>
        /// Puts every animated value back to its starting point so the cinematic replays from phase
        /// 0 with the screen fully black.
        /// </summary>
        public override void Reset()
        {
            this.cineTimer = 0;
            this.cinePhase = 0;
            this.blackAlpha = 255;

            // -9999 keeps the combined title out of view until phase 5 places it.
            GameState_EndlessClear.gameClearPosition = new Vector2(-9999, -9999);

            // The two title pieces start 1400 pixels from their targets on opposite sides, "game"
            // to the right and "clear" to the left.
            GameState_EndlessClear.introGamePosition = GameState_EndlessClear.INTRO_GAME_TARGET_POS + new Vector2(GameState_EndlessClear.INTRO_OFFSET_INITIAL, 0);
            GameState_EndlessClear.introClearPosition = GameState_EndlessClear.INTRO_CLEAR_TARGET_POS - new Vector2(GameState_EndlessClear.INTRO_OFFSET_INITIAL, 0);

            GameState_EndlessClear.gameClearScale = 4;
            GameState_EndlessClear.gameClearShineAlpha = 0;

            for (int r = 0; r < 7; r++)
            {
                // Delays become 1, 126, 251 … 751 ms; the +1 makes even rank 0 start positive, so
                // it passes through the countdown branch that plays its sound.
                this.ranksAnimDelay[r] = (r * RANK_ANIM_DELAY) + 1;
                this.ranksScale[r] = RANK_INITIAL_SCALE;
                this.ranksAlpha[r] = 0;
            }

            // Starts at the hidden Y, so the upload panel slides in only once uploading begins.
            this.uploadPanelY = UPLOAD_PANEL_INACTIVE_Y;

            this.newRecord_Score = false;
            this.newRecord_Time = false;
            this.newRecord_Streak = false;

            if (MIRIZOReplayEngine.IsWatchingReplay)
            {
                /* No music during playback */
                this.musicTrack = null;
            }
            else
            {
                this.musicTrack = "bgm_menu";
            }

            base.Reset();
        }


        /// <summary>
        /// Keeps the shared menu background animating behind this screen.
        /// </summary>
        protected override void backgroundUpdate(GameTime gameTime)
        {
            MIRIZOGameState.GameStateBackground.Update(gameTime);

            base.backgroundUpdate(gameTime);
        }

        #region Main

        /// <summary>
        /// Scale of the combined title; set to 6 on the slam and eased back toward 4 every frame at
        /// the end of mainUpdate.
        /// </summary>
        private static float gameClearScale = 4;
        private static float gameClearShineAlpha = 0;
        /// <summary>
        /// Milliseconds between one rank icon starting and the next.
        /// </summary>
        private const int RANK_ANIM_DELAY = 125;
        /// <summary>
        /// Starting scale of each rank icon, also reused in phase 2 as the per-frame alpha step, so
        /// an icon goes from alpha 0 to 255 in 13 frames.
        /// </summary>
        private const int RANK_INITIAL_SCALE = 20;

        /// <summary>
        /// Advances one cinematic phase per call; each phase sets cinePhase and cineTimer itself
        /// when it ends, and the shared easing after the chain runs in every phase.
        /// </summary>
        protected override void mainUpdate(GameTime gameTime)
        {
            if (this.cinePhase == 0)
            {
                // Nothing starts until the screen transition into this state has finished.
                if (MIRIZOGameStateEngine.InTransition)
                {
                    return;
                }

                if (MIRIZOReplayEngine.IsWatchingReplay)
                {
                    // During replay viewing the whole cinematic is skipped: playback ends and
                    // control goes straight back to the leaderboards.
                    MIRIZOReplayEngine.FinishPlayback();
                    MIRIZOReplayEngine.Reset(false, true);
                    MIRIZOGameStateEngine.ChangeGameState(GameState_Leaderboards.GetInstance());
                }
                else
                {
                    MIRIZOReplayEngine.FinishRecording(true);

                    this.cinePhase++;
                    this.cineTimer = 0;
                }
            }
            /* Save streak */
            else if (this.cinePhase == 1)
            {
                if (!MIRIZOGameStateEngine.InTransition)
                {
                    // With cheats on, the streak is neither flagged nor updated, but achievements
                    // are still checked.
                    if (!MIRIZOCheatEngine.CheatsEnabled)
                    {
                        /* Did we reach a new streak record? */
                        if ((!Game1.IsCoop && MIRIZOSaveGameEngine.CurrentData.EndlessRecords_CurrentStreak >= MIRIZOSaveGameEngine.CurrentData.EndlessRecords_BestStreak)
                        ||
                        (Game1.IsCoop && MIRIZOSaveGameEngine.CurrentData.EndlessRecords_Coop_CurrentStreak >= MIRIZOSaveGameEngine.CurrentData.EndlessRecords_Coop_BestStreak))
                        {
                            // The check runs before EndlessRecords_UpdateStreak, so it reads the
                            // records as they were before this clear; a current streak equal to
                            // the best still counts.
                            this.newRecord_Streak = true;
                        }

                        MIRIZOSaveGameEngine.CurrentData.EndlessRecords_UpdateStreak(true);
                    }
                    MIRIZOSteamHelper.CheckAchievements_EndlessClears();

                    this.cinePhase++;
                    this.cineTimer = 0;
                }
            }
            /* Fade in rank icons */
            else if (this.cinePhase == 2)
            {
                // Each icon counts its delay down by the frame time, then fades in and shrinks
                // toward scale 4; the phase ends once every icon is below 4.25.
                bool finished = true;
                for (int r = 0; r < 7; r++)
                {
                    if (this.ranksAnimDelay[r] > 0)
                    {
                        this.ranksAnimDelay[r] -= gameTime.ElapsedGameTime.Milliseconds;
                        // The sound fires only on the frame the delay crosses zero, because after
                        // that the else branch takes over.
                        if (this.ranksAnimDelay[r] <= 0)
                        {
                            /* Play sound for active ranks as they appear */
                            if (MIRIZOStatsEngine.ArcadeRanks[r] > 0)
                            {
                                MIRIZOAudioEngine.PlaySoundWithoutEffects("Text Appear score time damage style etc");
                            }
                        }
                    }
                    else
                    {
                        this.ranksAlpha[r] = (int)MathHelper.Clamp((float)this.ranksAlpha[r] + RANK_INITIAL_SCALE, (float)0, (float)255);
                        // Moving 20% of the way each frame shrinks the gap from 16 to under 0.25
                        // in 19 frames, for example 20 → 16.8 → 14.24.
                        this.ranksScale[r] = MathHelper.Lerp(this.ranksScale[r], 4, 0.2f);
                    }

                    if (this.ranksScale[r] < 4.25f)
                    {
                        // Snapping to 4 stops the lerp from creeping toward the target forever.
                        this.ranksScale[r] = 4;
                    }
                    else
                    {
                        finished = false;
                    }
                }

                if (finished)
                {
                    // Forces every icon to its final state so no half-faded icon remains when the
                    // phase changes.
                    for (int r = 0; r < 7; r++)
                    {
                        this.ranksAlpha[r] = 255;
                        this.ranksScale[r] = 4;
                    }
                    this.cinePhase++;
                    this.cineTimer = 0;
                }
            }
            /* Brief pause before Game Clear*/
            else if (this.cinePhase == 3)
            {
                // cineTimer is used only here, as a 600 ms pause before the title enters.
                this.cineTimer += gameTime.ElapsedGameTime.Milliseconds;

                if (this.cineTimer >= 600)
                {
                    MIRIZOAudioEngine.PlaySoundWithoutEffects("Level Clear Appear");

                    this.cineTimer = 0;
                    this.cinePhase++;
                }
            }
            /* Game Clear in from off-screen*/
            else if (this.cinePhase == 4)
            {
                /* Move both texts an equal distance from centre */
                float dX = MathHelper.Lerp(GameState_EndlessClear.introGamePosition.X, GameState_EndlessClear.INTRO_GAME_TARGET_POS.X - GameState_EndlessClear.INTRO_OFFSET_OVERSHOOT, 0.2f) - GameState_EndlessClear.introGamePosition.X;
                // The target lies 192 pixels past the final X, so the piece overshoots. Clamping
                // caps the step at 160 pixels per frame: from a 1592-pixel gap, 20% would be 318,
                // so the piece moves at constant speed until it is close, then eases.
                dX = MathHelper.Clamp(dX, -GameState_EndlessClear.INTRO_MOVE_SPEED_MAX, GameState_EndlessClear.INTRO_MOVE_SPEED_MAX);
                GameState_EndlessClear.introGamePosition.X += dX;
                // The "clear" piece moves by the opposite amount, mirroring the "game" piece.
                GameState_EndlessClear.introClearPosition.X -= dX;

                // A step under 4 means the gap is under 20 pixels, so the overshoot point is
                // treated as reached.
                if (Math.Abs(dX) < 4)
                {
                    this.cineTimer = 0;
                    this.cinePhase++;
                }
            }
            /* Game Clear slam into position */
            else if (this.cinePhase == 5)
            {
                /* Move both texts an equal distance from centre */
                float dX = MathHelper.Lerp(GameState_EndlessClear.introGamePosition.X, GameState_EndlessClear.INTRO_GAME_TARGET_POS.X, 0.4f) - GameState_EndlessClear.introGamePosition.X;
                // This stage eases back 40% per frame to the true target; a step under 6 means a
                // gap under 15 pixels.
                dX = MathHelper.Clamp(dX, -GameState_EndlessClear.INTRO_MOVE_SPEED_MAX, GameState_EndlessClear.INTRO_MOVE_SPEED_MAX);
                GameState_EndlessClear.introGamePosition.X += dX;
                GameState_EndlessClear.introClearPosition.X -= dX;

                if (Math.Abs(dX) < 6)
                {
                    // Both moving pieces are hidden and the single combined title drawn at its
                    // fixed position takes their place.
                    GameState_EndlessClear.introGamePosition = new Vector2(-9999, -9999);
                    GameState_EndlessClear.introClearPosition = new Vector2(-9999, -9999);
                    GameState_EndlessClear.gameClearPosition = GameState_EndlessClear.GAMECLEAR_POSITION;

                    // Clearing first leaves exactly the 48 pieces launched below.
                    this.confettiList.Clear();
                    // The bursts start just below the bottom-left (0, 848) and bottom-right (1280,
                    // 848) corners of the 1280×720 screen and aim at points around (720, 160) and
                    // (560, 160) near the title.
                    this.launchConfetti(new Vector2(128, 360 * 2) + new Vector2(-this.CONFETTI_START_RADIUS, this.CONFETTI_START_RADIUS), new Vector2(180 * 4, 40 * 4));
                    this.launchConfetti(new Vector2(288 * 4, 360 * 2) + new Vector2(this.CONFETTI_START_RADIUS, this.CONFETTI_START_RADIUS), new Vector2(140 * 4, 40 * 4));

                    MIRIZOAudioEngine.PlaySoundWithoutEffects("Confetti explosion");
                    MIRIZOAudioEngine.PlaySoundWithoutEffects("Level Clear lock into place");
                    MIRIZOAudioEngine.PlaySound("Crowd Cheer STEREO", null);

                    // A bump to scale 6 and shine 1.5, both decayed by the easing at the end of
                    // mainUpdate, gives the slam effect.
                    GameState_EndlessClear.gameClearScale = 6;
                    GameState_EndlessClear.gameClearShineAlpha = 1.5f;

                    /* Upload the daily run to the leaderboards */
                    if (GameState_Playing.IsEndlessMode && MIRIZOEndlessModeEngine.IsDailyRun && !MIRIZOCheatEngine.CheatsEnabled)
                    {
                        // Both board names use the same day number and player type and differ only
                        // in criterion.
                        int boardNum = MIRIZOEndlessModeEngine.Daily_TodaysLeaderboardNumber;
                        GameState_Leaderboards.LBPlayers boardType = GameState_Leaderboards.LBPlayers.Solo;
                        if (Game1.IsCoop)
                        {
                            boardType = GameState_Leaderboards.LBPlayers.Coop;
                        }

                        // Score and total play time are turned into integer leaderboard values by
                        // the endless engine before upload.
                        int leaderboardEntry_Score = MIRIZOEndlessModeEngine.CreateLeaderboardEntry_FromPoints(MIRIZOStatsEngine.Arcade_FinalScore);
                        int leaderboardEntry_Time = MIRIZOEndlessModeEngine.CreateLeaderboardEntry_FromTime(MIRIZOStatsEngine.PlayTime_Total);
                        byte[] replayData = null;
                        // The replay is attached only when the feature and the player's setting
                        // are both on; otherwise null is passed.
                        if (Game1.REPLAY_FEATURE_ENABLED && MIRIZOSaveGameEngine.CurrentData.RecordReplays)
                        {
                            replayData = MIRIZOReplayEngine.SavedReplay;
                        }
                        MIRIZOSteamHelper.MIRIZOLeaderboards_UploadEntry(GameState_Leaderboards.GetInstance().GetLeaderboardName_Daily(boardNum, boardType, GameState_Leaderboards.LBCriteria.Score), leaderboardEntry_Score,
                            GameState_Leaderboards.GetInstance().GetLeaderboardName_Daily(boardNum, boardType, GameState_Leaderboards.LBCriteria.Time), leaderboardEntry_Time,
                            replayData);
                    }

                    this.cinePhase++;
                    this.cineTimer = 0;
                }
            }
            /* Confetti & pause */
            else
            {
                // Confetti keeps falling for as long as the screen stays up: any dead piece is
                // relaunched from a random point above the screen.
                foreach(MiniGameState_LevelClear.CineConfetti confetti in this.confettiList)
                {
                    if (confetti.Alive)
                    {
                        confetti.Update();
                    }
                    else
                    {
                        // x runs from -640 to 1920 and y from -128 to -512, so pieces appear
                        // off-screen and across a band wider than the screen.
                        Vector2 pos = new Vector2(MIRIZOGameStateEngine.MenuRandom.Next(-640, 1920), -MIRIZOGameStateEngine.MenuRandom.Next(128, 512));
                        // Passing the same point as start and end launches the piece from there.
                        confetti.Launch(pos, pos);
                    }
                }

                if (this.cinePhase == 6)
                {
                    // Fading 32 per frame clears the overlay in 8 frames: 255 → 223 … → 31 → 0.
                    this.blackAlpha = (int)MathHelper.Clamp((float)this.blackAlpha - 32, (float)0, (float)255);
                    if (this.blackAlpha <= 0)
                    {
                        this.blackAlpha = 0;

                        this.cinePhase++;
                        this.cineTimer = 0;
                    }
                }
                else if ((Game1.MouseState.LeftButton == ButtonState.Pressed && Game1.PreviousMouseState.LeftButton != ButtonState.Pressed) ||
                   (Game1.MouseState.RightButton == ButtonState.Pressed && Game1.PreviousMouseState.RightButton != ButtonState.Pressed))
                {
                    if (!MIRIZOGameStateEngine.InTransition)
                    {
                        this.pressedOK();
                    }
                }
            }

            base.mainUpdate(gameTime);

            // Easing 10% per frame returns the scale from 6 toward 4 and the shine from 1.5 toward
            // 0.
            GameState_EndlessClear.gameClearScale = MathHelper.Lerp(GameState_EndlessClear.gameClearScale, 4, 0.1f);
            GameState_EndlessClear.gameClearShineAlpha = MathHelper.Lerp(GameState_EndlessClear.gameClearShineAlpha, 0, 0.1f);

            // The dot count steps every 400 ms through 1, 2, 3, 0, a full cycle every 1.6 s.
            this.uploadDotsTimer += gameTime.ElapsedGameTime.Milliseconds;
            if (this.uploadDotsTimer >= 400)
            {
                this.uploadDots++;
                if (this.uploadDots > 3)
                {
                    this.uploadDots = 0;
                }
                this.uploadDotsTimer = 0;
            }
            if (this.isUploading)
            {
                // Slides toward 172 while uploading and toward 200 otherwise; mainDraw multiplies
                // by 4, so 800 sits below the 720-pixel screen.
                this.uploadPanelY = MathHelper.Lerp(this.uploadPanelY, UPLOAD_PANEL_ACTIVE_Y, 0.1f);
            }
            else
            {
                this.uploadPanelY = MathHelper.Lerp(this.uploadPanelY, UPLOAD_PANEL_INACTIVE_Y, 0.1f);
            }
        }

        /// <summary>
        /// Cancel behaves exactly like OK, so any of these inputs leaves the screen.
        /// </summary>
        protected override void pressedCancel()
        {
            this.pressedOK();
        }

        protected override void pressedOK()
        {
            // Leaving is blocked until the fade has finished and the upload state reports Done.
            if (this.cinePhase > 6 && !this.isUploading)
            {
                MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu OK");

                MIRIZOEndlessModeEngine.ResetCharacters_AfterDaily();

                // Saving happens here, after the phase-1 streak update and the character reset
                // have run.
                MIRIZOSaveGameEngine.Save();
                MIRIZOGameStateEngine.ChangeGameState(GameState_Endless.GetInstance());
            }
        }


        /// <summary>
        /// Coordinates in this file are mostly written in quarter-scale units and multiplied by 4,
        /// giving (416, 160) in screen pixels.
        /// </summary>
        private static Vector2 GAMECLEAR_POSITION
        {
            get
            {
                return new Vector2(104, 40) * 4;
            }
        }

        /// <summary>
        /// Largest distance in pixels a title piece may move in one frame.
        /// </summary>
        private static float INTRO_MOVE_SPEED_MAX
        {
            get
            {
                return 160;
            }
        }

        /// <summary>
        /// 1400 pixels between each title piece's start and its target.
        /// </summary>
        private static float INTRO_OFFSET_INITIAL
        {
            get
            {
                return 350 * 4;
            }
        }

        /// <summary>
        /// 192 pixels past the target for the first slide.
        /// </summary>
        private static float INTRO_OFFSET_OVERSHOOT
        {
            get
            {
                return 48 * 4;
            }
        }

        /// <summary>
        /// Works out to (368, 100) in screen pixels.
        /// </summary>
        private static Vector2 INTRO_GAME_TARGET_POS
        {
            get
            {
                return GameState_EndlessClear.GAMECLEAR_POSITION + (new Vector2(-12, -15) * 4);
            }
        }

        private static Vector2 INTRO_CLEAR_TARGET_POS
        {
            get
            {
                // Works out to (428, 216) in screen pixels.
                return GameState_EndlessClear.GAMECLEAR_POSITION + (new Vector2(3, 14) * 4);
            }
        }

        private bool newRecord_Score = false;
        private bool newRecord_Time = false;
        private bool newRecord_Streak = false;

        /// <summary>
        /// Static, so these are shared across every access and only Reset and mainUpdate reposition
        /// them.
        /// </summary>
        private static Vector2 gameClearPosition = Vector2.Zero;
        private static Vector2 introGamePosition = Vector2.Zero;
        private static Vector2 introClearPosition = Vector2.Zero;

        private float cineTimer = 0;
        /// <summary>
        /// 0 start, 1 streak, 2 ranks, 3 pause, 4 slide, 5 slam, 6 fade, 7 and above waiting for
        /// input.
        /// </summary>
        private int cinePhase = 0;

        #endregion

        #region Upload

        /// <summary>
        /// Number of dots shown after the upload label, from 0 to 3.
        /// </summary>
        private int uploadDots = 1;
        private int uploadDotsTimer = 0;

        private float UPLOAD_PANEL_ACTIVE_Y
        {
            get
            {
                // Quarter-scale Y of the panel while visible, 688 pixels after mainDraw scales it.
                return 43 * 4f;
            }
        }
        private float UPLOAD_PANEL_INACTIVE_Y
        {
            get
            {
                return 50 * 4f;
            }
        }

        private string uploadDotsString
        {
            get
            {
                // Zero or less shows no dots; any value above 2 shows three.
                if (this.uploadDots <= 0)
                {
                    return String.Empty;
                }
                else if (this.uploadDots == 1)
                {
                    return ".";
                }
                else if (this.uploadDots == 2)
                {
                    return "..";
                }
                else
                {
                    return "...";
                }
            }
        }

        private float uploadPanelY = 0;

        private bool isUploading
        {
            get
            {
                // Every state other than Done counts as uploading, which keeps the panel shown and
                // blocks pressedOK.
                if (MIRIZOSteamHelper.CurrentUploadState == MIRIZOSteamHelper.UploadState.Done)
                {
                    return false;
                }

                return true;
            }
        }

        private string uploadMessage
        {
            get
            {
                // Each upload stage has its own label followed by the animated dots; any other
                // state shows nothing.
                switch (MIRIZOSteamHelper.CurrentUploadState)
                {
                    case MIRIZOSteamHelper.UploadState.Score:
                        return MIRIZOResource.GetString("Upload_Score_Label") + this.uploadDotsString;
                    case MIRIZOSteamHelper.UploadState.Time:
                        return MIRIZOResource.GetString("Upload_Time_Label") + this.uploadDotsString;
                    case MIRIZOSteamHelper.UploadState.Replay:
                        return MIRIZOResource.GetString("Upload_Replay_Label") + this.uploadDotsString;
                    default:
                        return String.Empty;
                }
            }
        }

        #endregion

        #region Misc

        private Vector2 CharacterPortraitPos_P1
        {
            get
            {
                // In co-op, player one's portrait moves left and up to make room for player two
                // behind it.
                if (Game1.IsCoop)
                {
                    // Coop gives (832, 328) in pixels; solo below gives (960, 360).
                    return new Vector2(52 * 4, 20 + (31 * 2)) * 4;
                }
                else
                {
                    return new Vector2(60 * 4, 22 + (34 * 2)) * 4;
                }
            }
        }
        private Vector2 CharacterPortraitPos_P2
        {
            get
            {
                // Works out to (1032, 392), behind and to the right of player one.
                return new Vector2(64.5f * 4, 24 + (37 * 2)) * 4;
            }
        }

        /// <summary>
        /// Seven entries per array, one per rank icon, indexed the same as
        /// MIRIZOStatsEngine.ArcadeRanks.
        /// </summary>
        private int[] ranksAnimDelay = new int[7];
        private float[] ranksScale = new float[7];
        private int[] ranksAlpha = new int[7];

        /// <summary>
        /// Alpha of the black overlay drawn twice in mainDraw; 255 hides everything beneath it.
        /// </summary>
        private int blackAlpha = 255;

        private List<MiniGameState_LevelClear.CineConfetti> confettiList = new List<MiniGameState_LevelClear.CineConfetti>();

        #endregion

        #region Draw

        /// <summary>
        /// Draws back to front; the overlay is drawn twice so that during the cinematic only the
        /// rank icons and titles, drawn after the second overlay, show through.
        /// </summary>
        protected override void mainDraw(SpriteBatch spriteBatch)
        {
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, SamplerState.PointClamp, DepthStencilState.None, RasterizerState.CullNone, null, ResolutionHelper.getTransformationMatrix());

            MIRIZOGameState.GameStateBackground.Draw(spriteBatch);

            if (Game1.IsCoop)
            {
                // Player two is drawn first and dimmed, so player one overlaps it.
                MiniGameState_LevelClear.DrawCharacter(spriteBatch, this.CharacterPortraitPos_P2, Game1.PlayerTwo, new Color(192, 192, 192));
            }
            MiniGameState_LevelClear.DrawCharacter(spriteBatch, this.CharacterPortraitPos_P1, Game1.Player, Color.White);

            // This first overlay dims the portraits even where confetti and stats are later drawn
            // on top.
            spriteBatch.Draw(Game1.Empty, new Rectangle(0, 0, 1280, 720), new Color(0, 0, 0, (int)this.blackAlpha));

            foreach (MiniGameState_LevelClear.CineConfetti confetti in this.confettiList)
            {
                if (confetti.Alive)
                {
                    confetti.Draw(spriteBatch);
                }
            }

            // A 1-pixel column stretched 640 pixels wide forms the panel bar from x 640
            // rightwards; the 58-pixel cap below is centred at x 560.
            spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture, new Vector2(160, this.uploadPanelY) * 4, new Rectangle(432, 476, 1, 36), Color.White, 0.0f, new Vector2(0, 18), new Vector2(160, 1) * 4, SpriteEffects.None, 0f);
            spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture, new Vector2(140, this.uploadPanelY) * 4, new Rectangle(378, 476, 58, 36), Color.White, 0.0f, new Vector2(29, 18), 4, SpriteEffects.None, 0f);
            MIRIZOMenuItem.DrawTextWithBorder(spriteBatch, new Vector2(165, this.uploadPanelY - 14) * 4, this.uploadMessage, new Color(100, 0, 102), new Color(254, 160, 255));

            {
                int rankY = 118;
                if (MIRIZOEndlessModeEngine.Endless_FinalRank >= 6)
                {
                    /* Use the S offset */
                    rankY = 124;
                }
                // The final rank picks a 50-pixel row, so rank 1 reads y 0 and rank 6 reads y 250.
                spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture, new Vector2(59, rankY) * 4, new Rectangle(344, (MIRIZOEndlessModeEngine.Endless_FinalRank - 1) * 50, 48, 50), Color.White, 0.0f, new Vector2(27, 33), 4, SpriteEffects.None, 0f);

                // Each line starts in the normal colours and switches to the record colours only
                // when its flag is set.
                Color textBgColour = MiniGameState_LevelClear.TextColourBG;
                Color textFgColour = MiniGameState_LevelClear.TextColourFG;
                if (this.newRecord_Score)
                {
                    textBgColour = MiniGameState_LevelClear.TextColourBG_NewRecord;
                    textFgColour = MiniGameState_LevelClear.TextColourFG_NewRecord;
                }
                MIRIZOMenuItem.DrawTextWithBorder(spriteBatch, new Vector2(90, 96) * 4, MIRIZOResource.GetString("General_Time_Label") + ": " + MIRIZOUtility.ConvertMillisecondsToTime(MIRIZOStatsEngine.PlayTime_Total), textBgColour, textFgColour);
                textBgColour = MiniGameState_LevelClear.TextColourBG;
                textFgColour = MiniGameState_LevelClear.TextColourFG;
                if (this.newRecord_Time)
                {
                    textBgColour = MiniGameState_LevelClear.TextColourBG_NewRecord;
                    textFgColour = MiniGameState_LevelClear.TextColourFG_NewRecord;
                }
                MIRIZOMenuItem.DrawTextWithBorder(spriteBatch, new Vector2(90, 112) * 4, MIRIZOResource.GetString("General_Score_Label") + ": " + MIRIZOStatsEngine.Arcade_FinalScore, textBgColour, textFgColour);
                textBgColour = MiniGameState_LevelClear.TextColourBG;
                textFgColour = MiniGameState_LevelClear.TextColourFG;
                // The streak is highlighted only for normal runs, since daily and seeded runs show
                // a label instead of a count.
                if (!MIRIZOEndlessModeEngine.IsDailyRun && !MIRIZOEndlessModeEngine.IsSeededRun && this.newRecord_Streak)
                {
                    textBgColour = MiniGameState_LevelClear.TextColourBG_NewRecord;
                    textFgColour = MiniGameState_LevelClear.TextColourFG_NewRecord;
                }
                // The co-op streak is used in co-op, the solo one otherwise.
                int currentStreak = MIRIZOSaveGameEngine.CurrentData.EndlessRecords_CurrentStreak;
                if (Game1.IsCoop)
                {
                    currentStreak = MIRIZOSaveGameEngine.CurrentData.EndlessRecords_Coop_CurrentStreak;
                }
                string textToUse = MIRIZOResource.GetString("Endless_Streak_Label") + ": " + currentStreak;
                if (MIRIZOEndlessModeEngine.IsDailyRun)
                {
                    textToUse = MIRIZOResource.GetString("Endless_DailyRun_Label");
                }
                else if (MIRIZOEndlessModeEngine.IsSeededRun)
                {
                    textToUse = MIRIZOResource.GetString("Endless_SeededRun_Label");
                }
                MIRIZOMenuItem.DrawTextWithBorder(spriteBatch, new Vector2(90, 128) * 4, textToUse, textBgColour, textFgColour);
            }

            // Covers the stats and upload panel too until phase 6 fades it.
            spriteBatch.Draw(Game1.Empty, new Rectangle(0, 0, 1280, 720), new Color(0, 0, 0, (int)this.blackAlpha));

            for (int r = 0; r < 7; r++)
            {
                // Icons sit 72 pixels apart, starting at x 208, on one row at y 336.
                this.drawSmallRank(spriteBatch, MIRIZOStatsEngine.ArcadeRanks[r], new Vector2(52 + (18 * r), 84) * 4, (byte)this.ranksAlpha[r], this.ranksScale[r]);
            }

            // While hidden at -9999 these pieces are drawn off-screen.
            spriteBatch.Draw(MIRIZOGameStateEngine.MenuTitlesTexture, GameState_EndlessClear.introGamePosition, new Rectangle(0, 474, 136, 32), Color.White, 0.0f, new Vector2(68, 16), 4, SpriteEffects.None, 0f);
            spriteBatch.Draw(MIRIZOGameStateEngine.MenuTitlesTexture, GameState_EndlessClear.introClearPosition, new Rectangle(356, 80, 150, 34), Color.White, 0.0f, new Vector2(75, 17), 4, SpriteEffects.None, 0f);

            // Scale starts at 6 after the slam and eases toward 4.
            spriteBatch.Draw(MIRIZOGameStateEngine.MenuTitlesTexture, GameState_EndlessClear.gameClearPosition, new Rectangle(0, 410, 162, 64), Color.White, 0.0f, new Vector2(81, 32), GameState_EndlessClear.gameClearScale, SpriteEffects.None, 0f);
            // The shine overlay is drawn only when the player allows screen flashing.
            if (MIRIZOSaveGameEngine.CurrentData.ScreenFlashingEnabled)
            {
                // The shine alpha of 1.35 on the first drawn frame gives 344, clamped to 255, so
                // the shine stays full for a few frames before fading as the value drops below 1.
                spriteBatch.Draw(MIRIZOGameStateEngine.MenuTitlesTexture, GameState_EndlessClear.gameClearPosition, new Rectangle(162, 410, 162, 64), new Color(255, 255, 255, (int)MathHelper.Clamp(255 * GameState_EndlessClear.gameClearShineAlpha, (float)0, (float)255)), 0.0f, new Vector2(81, 32), GameState_EndlessClear.gameClearScale, SpriteEffects.None, 0f);
            }

            spriteBatch.End();
        }

        /// <summary>
        /// Ranks of 0 or less draw nothing; values above 6 are clamped to 6, which uses its own
        /// 20×18 sprite.
        /// </summary>
        private void drawSmallRank(SpriteBatch spriteBatch, int rank, Vector2 position, byte alpha, float scale)
        {
            if (rank <= 0)
            {
                return;
            }

            rank = (int)MathHelper.Clamp((float)rank, (float)1, (float)6);
            if (rank >= 6)
            {
                spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture, position, new Rectangle(324, 250, 20, 18), new Color(255, 255, 255, (int)alpha), 0.0f, new Vector2(10, 11), scale, SpriteEffects.None, 0f);
            }
            else
            {
                // Ranks 1–5 use 18×14 sprites stacked 14 pixels apart, so rank 3 reads from y 28.
                spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture, position, new Rectangle(326, (rank - 1) * 14, 18, 14), new Color(255, 255, 255, (int)alpha), 0.0f, new Vector2(9, 7), scale, SpriteEffects.None, 0f);
            }
        }

        #endregion
    }
}
