/*
 * Runs the arcade game-over sequence as a phase machine that mainUpdate advances one step per
 * frame. It first finishes the replay recording, or, if a replay was only being watched, hands
 * control to the replay result screen. It then waits for the screen transition to end and posts
 * the final score to a Steam leaderboard when the run was arcade mode with cheats off. Next it
 * waits until MIRIZOSteamHelper reports its upload state as Done, and after a further 250 ms it
 * stores the score locally, saves, and returns to the arcade menu. While an upload is under way, a
 * panel slides up showing the current upload step with animated dots. Reset rewinds the phase so
 * the single shared instance can run the sequence again.
 */
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Steamworks;

namespace Bleed_II
{
    public class GameState_ArcadeGameOver : MIRIZOGameState
    {
        /// <summary>
        /// Y positions are in the unscaled units that mainDraw multiplies by 4. At 200 the panel's
        /// top edge is 800 − 18×4 = 728 pixels, below the 720-pixel-high black background, so the
        /// panel is hidden. At 172 it is raised into view.
        /// </summary>
        private float UPLOAD_PANEL_ACTIVE_Y
        {
            get
            {
                return 172;
            }
        }

        private float UPLOAD_PANEL_INACTIVE_Y
        {
            get
            {
                return 200;
            }
        }

        /// <summary>
        /// Created lazily by GetInstance and reused for every game over.
        /// </summary>
        private static GameState_ArcadeGameOver instance;
        /// <summary>
        /// 0 = replayUpload, 1 = fadeOut, 2 = scoreUpload, 3 = uploadFinish, 4 = done
        /// </summary>
        private int cinePhase;
        /// <summary>
        /// Counts milliseconds only in the final phase; the earlier phases just zero it.
        /// </summary>
        private int cineTimer;
        /// <summary>
        /// Number of trailing dots shown after the upload label. It cycles 1, 2, 3, 0 every 400 ms,
        /// driven by uploadDotsTimer.
        /// </summary>
        private int uploadDots = 1;
        private int uploadDotsTimer;
        /// <summary>
        /// Eased toward the active or inactive Y every frame, depending on isUploading.
        /// </summary>
        private float uploadPanelY;

        private GameState_ArcadeGameOver()
            : base()
        {
            this.musicTrack = null;
        }

        public static GameState_ArcadeGameOver GetInstance()
        {
            if (instance == null)
            {
                instance = new GameState_ArcadeGameOver();
            }
            
            return GameState_ArcadeGameOver.instance;
        }

        public override void Reset()
        {
            this.cinePhase = 0;
            this.cineTimer = 0;
            // Starts hidden so the panel slides in once an upload begins.
            this.uploadPanelY = UPLOAD_PANEL_INACTIVE_Y;

            base.Reset();
        }

        protected override void mainUpdate(GameTime gameTime)
        {
            if (this.cinePhase == 0) // replay upload (be quick)
            {
                // Don't upload replays while transition is happening
                if (MIRIZOGameStateEngine.InTransition)
                {
                    // Returning here also skips base.mainUpdate and the dot and panel animation
                    // for this frame.
                    return;
                }
                // Don't upload replay if just watching replay
                if (MIRIZOReplayEngine.IsWatchingReplay)
                {
                    MIRIZOReplayEngine.FinishPlayback();
                    MIRIZOReplayEngine.Reset(false, true); // just clear the actions, still recording but not saving anything

                    // cinePhase stays 0 on this path, so none of the upload phases run.
                    MIRIZOGameStateEngine.ChangeGameState(GameState_ReplayResult.GetInstance());
                }
                else
                {
                    // Save current replay in memory
                    MIRIZOReplayEngine.FinishRecording(true);

                    // Phase 1 then only waits for the fade-out transition to end.
                    cinePhase = 1;
                    cineTimer = 0;
                }
            }
            else if (this.cinePhase == 1) // fadeOut
            {
                if (!MIRIZOGameStateEngine.InTransition)
                {
                    cinePhase += 1;
                    cineTimer = 0;
                }
            }
            else if (this.cinePhase == 2) // Do score upload (take as long as you like)
            {
                // If this test fails, no upload is requested, but the phase still advances. Phase
                // 3 then moves on as soon as the helper's state reads Done.
                if (GameState_Playing.IsArcadeMode && !MIRIZOCheatEngine.CheatsEnabled)
                {
                    // Any arcade mode other than ArcadeNewGame is filed under the Freestyle board.
                    GameState_Leaderboards.LBGameMode mode = GameState_Leaderboards.LBGameMode.Freestyle;
                    if (GameState_Playing.GameMode == GameMode.ArcadeNewGame)
                    {
                        mode = GameState_Leaderboards.LBGameMode.NewGame;
                    }

                    GameState_Leaderboards.LBPlayers players = GameState_Leaderboards.LBPlayers.Solo;
                    if (Game1.IsCoop)
                    {
                        players = GameState_Leaderboards.LBPlayers.Coop;
                    }

                    // The replay is attached only when the feature is on and the player's
                    // RecordReplays setting is on; otherwise null is passed.
                    byte[] replayFile = null;
                    if (Game1.REPLAY_FEATURE_ENABLED && MIRIZOSaveGameEngine.CurrentData.RecordReplays)
                    {
                        replayFile = MIRIZOReplayEngine.SavedReplay;
                    }


                    // Upload score to leaderboards
                    // Get Score Leaderboards
                    MIRIZOSteamHelper.MIRIZOLeaderboards_UploadEntry(
                        GameState_Leaderboards.GetInstance().GetLeaderboardName(players, mode, MIRIZODifficultyEngine.CurrentDifficulty, GameState_Leaderboards.LBCriteria.Score),
                        MIRIZOStatsEngine.Arcade_FinalScore,
                        string.Empty, 0, replayFile);
                }

                // Advances in the same frame as the request, so the request is made once.
                cineTimer = 0;
                cinePhase += 1;
            }
            else if (this.cinePhase == 3) // Wait for uploads to finish
            {
                // isUploading is true for every upload state except Done, including the Score,
                // Time and Replay steps.
                if (!isUploading) // Only change state after uploads are done
                {
                    cinePhase += 1;
                    cineTimer = 0;
                }
            }
            else // wait for animation and go back to arcade menu (no upload, only local changes)
            {
                // With 16 ms frames, cineTimer reaches 256 on the 16th frame and the hand-off
                // runs. It then stays at or above 250, so the outer check stops it from running
                // again.
                int waitTime = 250;

                if (cineTimer < waitTime)
                {
                    cineTimer += gameTime.ElapsedGameTime.Milliseconds;
                    if (cineTimer >= waitTime)
                    {
                        // The local record is updated whether or not a leaderboard upload took
                        // place.
                        MIRIZOSaveGameEngine.CurrentData.ArcadeRecords_UpdateScore(MIRIZOStatsEngine.Arcade_FinalScore);
                        MIRIZOSaveGameEngine.Save();

                        MIRIZOGameStateEngine.ChangeGameState(GameState_Arcade.GetInstance());
                    }
                }
            }


            base.mainUpdate(gameTime);


            // Check how many dots need to show
            uploadDotsTimer += gameTime.ElapsedGameTime.Milliseconds;
            // Every 400 ms, uploadDots steps 1→2→3→0→1, so the label shows ".", "..", "...", then
            // nothing.
            if (uploadDotsTimer >= 400)
            {
                uploadDots += 1;

                if (uploadDots > 3)
                {
                    uploadDots = 0;
                }

                uploadDotsTimer = 0;
            }

            // Animate panel
            if (isUploading)
            {
                // Moves 10% of the remaining distance each frame. From 200 toward 172 this gives
                // 197.2, then 194.68, and so on, approaching 172 without a fixed end frame.
                this.uploadPanelY = MathHelper.Lerp(this.uploadPanelY, UPLOAD_PANEL_ACTIVE_Y, 0.1f);
            }
            else
            {
                this.uploadPanelY = MathHelper.Lerp(this.uploadPanelY, UPLOAD_PANEL_INACTIVE_Y, 0.1f);
            }
        }

        #region Properties

        /// <summary>
        /// Values of 0 or less give no dots, and any value of 3 or more gives three.
        /// </summary>
        private string uploadDotsString
        {
            get
            {
                if (uploadDots <= 0)
                {
                    return string.Empty;
                }
                else if (uploadDots == 1)
                {
                    return ".";
                }
                else if (uploadDots == 2)
                {
                    return "..";
                }
                else 
                {
                    return "...";
                }
            }
        }
        /// <summary>
        /// True in every upload state except Done.
        /// </summary>
        private bool isUploading
        {
            get
            {
                if (MIRIZOSteamHelper.CurrentUploadState == MIRIZOSteamHelper.UploadState.Done)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }
        /// <summary>
        /// Builds the localized label for the current upload step plus the animated dots. Any other
        /// state, Done included, yields an empty string, so the panel shows no text as it slides
        /// away.
        /// </summary>
        private string uploadMessage
        {
            get
            {
                switch (MIRIZOSteamHelper.CurrentUploadState)
                {
                    case MIRIZOSteamHelper.UploadState.Score:
                        return MIRIZOResource.GetString("Upload_Score_Label") + uploadDotsString;

                    case MIRIZOSteamHelper.UploadState.Time:
                        return MIRIZOResource.GetString("Upload_Time_Label") + uploadDotsString;

                    case MIRIZOSteamHelper.UploadState.Replay:
                        return MIRIZOResource.GetString("Upload_Replay_Label") + uploadDotsString;
                }

                return string.Empty;
            }
        }

        #endregion

        /// <summary>
        /// Fills the screen black, then draws the sliding panel. A 1-pixel-wide strip is stretched
        /// 160×4 pixels wide, and a 58-pixel end piece is drawn at scale 4. Both are centred
        /// vertically on uploadPanelY×4 through an origin Y of 18. The outlined text sits 14 units
        /// above that centre.
        /// </summary>
        protected override void mainDraw(SpriteBatch spriteBatch)
        {
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, SamplerState.PointClamp, DepthStencilState.None, RasterizerState.CullNone, null, ResolutionHelper.getTransformationMatrix());

            // Draw black background
            spriteBatch.Draw(Game1.Empty, new Rectangle(0, 0, 1280, 720), Color.Black);


            // Draw fond to animate
            spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture, new Vector2(160, uploadPanelY) * 4, new Rectangle(432, 476, 1, 36), Color.White, 0, new Vector2(0, 18), new Vector2(160, 1) * 4, SpriteEffects.None, 0);
            spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture, new Vector2(160 - 20, uploadPanelY) * 4, new Rectangle(378, 476, 54 + 4, 36), Color.White, 0, new Vector2(29, 18), 4, SpriteEffects.None, 0);

            // Draw upload message
            MIRIZOMenuItem.DrawTextWithBorder(spriteBatch, new Vector2(160 + 5, uploadPanelY - 14) * 4, uploadMessage, new Color(100, 0, 102), new Color(254, 160, 255));


            spriteBatch.End();
        }

    }
}
