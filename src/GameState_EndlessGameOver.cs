/*
 * Runs the screen shown when an endless run ends, as a single shared game state driven by a phase
 * counter in mainUpdate. Once any screen transition has finished, a watched replay is closed and
 * control passes to the leaderboards with no score posted. Otherwise the recording is finished,
 * the endless streak is updated and, for a daily run with cheats off, the score and an optional
 * replay are sent to a Steam leaderboard. The state then waits until the upload state reports
 * Done, pauses a quarter second, resets characters, saves, and moves to the endless state. While
 * an upload is in progress, a panel slides up and mainDraw shows an animated status message on it.
 */
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Bleed_II.EndlessMode;
namespace Bleed_II
{
  public class GameState_EndlessGameOver : MIRIZOGameState
  {
  // -------------------------------- STATE MANAGEMENT
    private static GameState_EndlessGameOver instance;
    /// <summary>
    /// A null music track is set here, while the generation screen uses
    /// MIRIZOAudioEngine.NULL_MUSIC_CUE instead.
    /// </summary>
    private GameState_EndlessGameOver()
    {
      musicTrack = null;
    }
    /// <summary>
    /// Creates the instance on the first call and returns the same object afterwards, so phase and
    /// timer fields carry over between visits unless Reset clears them.
    /// </summary>
    public static GameState_EndlessGameOver GetInstance()
    {
      if (instance == null)
        instance = new GameState_EndlessGameOver();
      return instance;
    }
    public override void Reset()
    {
      // gets the game ready for a new game
      cinePhase = 0;
      cineTimer = 0;
      // Starting from the inactive position makes the panel slide up when an upload begins instead
      // of appearing at once.
      uploadPanelY = UPLOAD_PANEL_INACTIVE_Y;
      base.Reset();
    }
  // -------------------------------- UPDATE LOOP
    private int cinePhase;
    /// <summary>
    /// Counts milliseconds within a phase; only the final phase reads it.
    /// </summary>
    private int cineTimer;
    
    protected override void mainUpdate(GameTime gameTime)
    {
      if (cinePhase == 0)
      {
        // Returning here also skips base.mainUpdate and the dot and panel animation for this
        // frame, so nothing moves until the transition ends.
        if (MIRIZOGameStateEngine.InTransition)
          return;
        
        // if user was watching a replay, finish that up; DO NOT post a leaderboard score
        if (MIRIZOReplayEngine.IsWatchingReplay)
        {
          // end playback
          MIRIZOReplayEngine.FinishPlayback();
          // The phase is not advanced on this path; the state change to the leaderboards ends this
          // screen instead.
          MIRIZOReplayEngine.Reset(false, true);
          MIRIZOGameStateEngine.ChangeGameState(GameState_Leaderboards.GetInstance());
        }
        else
        {
          // add a new endless streak and fill out recordings
          MIRIZOReplayEngine.FinishRecording(true);
          MIRIZOSaveGameEngine.CurrentData.EndlessRecords_UpdateStreak(false);
          
          // now ready to upload everything
          cinePhase++;
          // Phase 1 checks the transition flag again before any upload, so the upload waits if a
          // transition has started since phase 0.
          cineTimer = 0;
        }
      }
      else if (cinePhase == 1)
      {
        if (!MIRIZOGameStateEngine.InTransition)
        {
          cinePhase++;
          cineTimer = 0;
        }
      }
      else if (cinePhase == 2)
      {
        // daily run -> first send score to leaderboard
        if (GameState_Playing.IsEndlessMode && MIRIZOEndlessModeEngine.IsDailyRun && !MIRIZOCheatEngine.CheatsEnabled)
        {
          // there are actually four leaderboards: how many time steps, solo/coop, score/time...
          // our data already has ^that number built in.
          int todaysLeaderboardNumber = MIRIZOEndlessModeEngine.Daily_TodaysLeaderboardNumber;
          // Solo is the default and becomes Coop in co-op play; together with today's number and
          // the Score criteria, it selects the daily leaderboard name.
          GameState_Leaderboards.LBPlayers playersValue = GameState_Leaderboards.LBPlayers.Solo;
          if (Game1.IsCoop)
            playersValue = GameState_Leaderboards.LBPlayers.Coop;
          
          // construct stuff
          int entryData = MIRIZOEndlessModeEngine.CreateLeaderboardEntry_FromPoints(MIRIZOStatsEngine.Arcade_FinalScore);
          byte[] replayData = null;
          // A replay is attached only when both the feature flag and the player's recording
          // setting allow it; otherwise null is passed with the score.
          if (Game1.REPLAY_FEATURE_ENABLED && MIRIZOSaveGameEngine.CurrentData.RecordReplays)
            replayData = MIRIZOReplayEngine.SavedReplay;
          
          // webservice - upload score
          MIRIZOSteamHelper.MIRIZOLeaderboards_UploadEntry(
            GameState_Leaderboards.GetInstance().GetLeaderboardName_Daily(todaysLeaderboardNumber, playersValue, GameState_Leaderboards.LBCriteria.Score),
            entryData, string.Empty, 0, replayData);
        }
        
        // Phase 2 runs once and advances even when nothing was uploaded, so for a run that is not
        // daily, phase 3 passes as soon as the upload state is Done.
        cineTimer = 0;
        cinePhase++;
      }
      else if (cinePhase == 3)
      {
        if (!isUploading)
        {
          // goto 'menu'
          cinePhase++;
          cineTimer = 0;
        }
      }
      else
      {
        // The final phase adds frame time until 250 ms is reached; with 16 ms frames it crosses on
        // the 16th frame (256). Once cineTimer reaches 250 the outer check fails, so the reset,
        // save and state change run only once.
        int milliseconds = 250; // quarter second
        
        if (cineTimer < milliseconds)
        {
          cineTimer += gameTime.ElapsedGameTime.Milliseconds;
          
          // change states now
          if (cineTimer >= milliseconds)
          {
            MIRIZOEndlessModeEngine.ResetCharacters_AfterDaily();
            MIRIZOSaveGameEngine.Save();
            
            MIRIZOGameStateEngine.ChangeGameState(GameState_Endless.GetInstance());
          }
        }
      }
      
      base.mainUpdate(gameTime);
      
      // common
      uploadDotsTimer += gameTime.ElapsedGameTime.Milliseconds;
      // Cycles the dot count 1, 2, 3, 0, 1 every 400 ms; uploadDotsString shows 0 as no dots.
      if (uploadDotsTimer >= 400)
      {
        uploadDots++;
        if (uploadDots > 3)
          uploadDots = 0;
        
        uploadDotsTimer = 0;
      }
      
      // Each frame moves the panel 10% of the remaining distance; going from 200 toward 172, the
      // first frame gives 197.2.
      if (isUploading)
        uploadPanelY = MathHelper.Lerp(uploadPanelY, UPLOAD_PANEL_ACTIVE_Y, 0.1f);
      else
        uploadPanelY = MathHelper.Lerp(uploadPanelY, UPLOAD_PANEL_INACTIVE_Y, 0.1f);
    }
  // -------------------------------- UPLOAD
    private int uploadDotsTimer;
    private float uploadPanelY;
    private int uploadDots = 1;
    
    // 172 = 43 accounting for multiplication/division by 4
    private float UPLOAD_PANEL_ACTIVE_Y { get { return 43f*4; } }
    // 200 = 50
    private float UPLOAD_PANEL_INACTIVE_Y { get { return 50f*4; } }
    
    private string uploadDotsString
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
    
    private bool isUploading
    {
      get
      {
        // Every state other than Done counts as uploading, so the panel stays up for any state,
        // including ones uploadMessage shows as empty text.
        if (MIRIZOSteamHelper.CurrentUploadState == MIRIZOSteamHelper.UploadState.Done)
          return false;
        return true;
      }
    }
    
    private string uploadMessage
    {
      get
      {
        // The localized label is followed by the animated dots; any other state yields empty text
        // while the panel slides away.
        switch (MIRIZOSteamHelper.CurrentUploadState)
        {
          case MIRIZOSteamHelper.UploadState.Score: return MIRIZOResource.GetString("Upload_Score_Label") + uploadDotsString;
          case MIRIZOSteamHelper.UploadState.Time: return MIRIZOResource.GetString("Upload_Time_Label") + uploadDotsString;
          case MIRIZOSteamHelper.UploadState.Replay: return MIRIZOResource.GetString("Upload_Replay_Label") + uploadDotsString;
          default: return string.Empty;
        }
      }
    }
  // -------------------------------- DRAW LOOP
    protected override void mainDraw(SpriteBatch spriteBatch)
    {
      // Coordinates are in 1280x720 space under the resolution matrix. A 1-pixel-wide strip
      // stretched 640 wide from x=640 forms the panel body, the end cap is centred at x=560, and
      // the text starts at x=660, all at the panel's current Y times 4.
      spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, SamplerState.PointClamp, 
        DepthStencilState.None, RasterizerState.CullNone, null, ResolutionHelper.getTransformationMatrix());
      
      // solid black; covers whole scren
      spriteBatch.Draw(Game1.Empty, new Rectangle(0, 0, 1280, 720), Color.Black);
      
      // entire panel - we position it to the 1280 width (160 in our coords) and the 18 height
      spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture, 
                       new Vector2(160f, uploadPanelY) * 4, 
                       new Rectangle(432, 476, 1, 36), 
                       Color.White,
                       0f,
                       new Vector2(0,18), 
                       new Vector2(160, 1)*4,
                       SpriteEffects.None, 0f);
      
      // now draw the end circles
      spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture, 
                       new Vector2(140f, uploadPanelY) * 4, 
                       new Rectangle(378, 476, 58, 36), 
                       Color.White,
                       0f,
                       new Vector2(29, 18), 
                       4,
                       SpriteEffects.None, 0f);
      
      // write message
      MIRIZOMenuItem.DrawTextWithBorder(spriteBatch, new Vector2(165, uploadPanelY - 14) * 4, uploadMessage, 
                                     new Color(100, 0, 102), new Color(254, 160, 255));
      
      spriteBatch.End();
    }
  }
}
