/*
 * Shows the results of a finished replay as one shared screen object with its own music track.
 * mainDraw lays out title sprites, the current level's name, seven arcade rank grades, total play
 * time, final score and difficulty, all read from the stats and difficulty engines. A new left or
 * right click, or the OK and cancel actions, all end the screen through finishResultsScreen, which
 * fades to the leaderboards.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Text;

namespace Bleed_II
{
    public class GameState_ReplayResult : MIRIZOGameState
    {
        /// <summary>
        /// Created on the first GetInstance call and reused afterwards.
        /// </summary>
        private static GameState_ReplayResult instance;

        private GameState_ReplayResult() : base()
        {
            // Sets the track the base state uses for this screen.
            this.musicTrack = "bgm_wryn";
        }

        public static GameState_ReplayResult GetInstance()
        {
            if (instance == null)
                instance = new GameState_ReplayResult();

            return instance;
        }

        protected override void backgroundUpdate(GameTime gameTime)
        {
            // Keeps the shared menu background animating while the results are shown.
            MIRIZOGameState.GameStateBackground.Update(gameTime);
            base.backgroundUpdate(gameTime);
        }

        /// <summary>
        /// Both buttons are edge-detected against the previous mouse state and ignored during a
        /// transition, so holding a button does not fire again on later frames.
        /// </summary>
        protected override void mainUpdate(GameTime gameTime)
        {
            /* Processing: Mouse Input */
            if (Game1.MouseState.LeftButton == ButtonState.Pressed
                    && Game1.PreviousMouseState.LeftButton != ButtonState.Pressed
                    && !MIRIZOGameStateEngine.InTransition)
            {
                pressedOK();
            }
            if (Game1.MouseState.RightButton == ButtonState.Pressed
                    && Game1.PreviousMouseState.RightButton != ButtonState.Pressed
                    && !MIRIZOGameStateEngine.InTransition)
            {
                pressedCancel();
            }

            base.mainUpdate(gameTime);
        }

        private void finishResultsScreen()
        {
            // Fades to the leaderboards through Transition_Fade, then passes null to PlayMusic.
            MIRIZOGameStateEngine.ChangeGameState(GameState_Leaderboards.GetInstance(), Transition_Fade.GetInstance(null, 8));
            MIRIZOAudioEngine.PlayMusic(null);
        }

        /// <summary>
        /// Cancel does exactly what OK does; this screen only leads forward to the leaderboards.
        /// </summary>
        protected override void pressedCancel()
        {
            finishResultsScreen();
        }

        protected override void pressedOK()
        {
            finishResultsScreen();
        }

        protected override void mainDraw(SpriteBatch spriteBatch)
        {
            #region Initialization

            // Uses the same batch setup as the other menu screens: base coordinates times 4 go
            // through ResolutionHelper's matrix, and point sampling keeps the sprites scaled by 4
            // from blending neighbouring texels.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, SamplerState.PointClamp, DepthStencilState.None, RasterizerState.CullNone, null, ResolutionHelper.getTransformationMatrix());

            #endregion

            #region Background Performance Optimized

            // Drawn first, so the labels and text below appear over it.
            MIRIZOGameState.GameStateBackground.Draw(spriteBatch);

            #endregion

            #region Main Game State Strings

            /* REP. label location */
            spriteBatch.Draw(
                MIRIZOGameStateEngine.MenuTitlesTexture,
                new Vector2(105, 37) * 4f,
                new Rectangle(472, 327, 40, 31),
                Color.White,
                0f,
                new Vector2(20, 15),
                4f,
                SpriteEffects.None,
                0f
                );

            /* DONE label location */
            spriteBatch.Draw(
                MIRIZOGameStateEngine.MenuTitlesTexture,
                new Vector2(148, 37) * 4f,
                new Rectangle(458, 382, 54, 31),
                Color.White,
                0f,
                new Vector2(27, 15),
                4f,
                SpriteEffects.None,
                0f
                );

            /* Press label location */
            spriteBatch.Draw(
                MIRIZOGameStateEngine.MenuTitlesTexture,
                new Vector2(205, 37) * 4f,
                new Rectangle(444, 413, 68, 31),
                Color.White,
                0f,
                new Vector2(34, 15),
                4f,
                SpriteEffects.None,
                0f
                );

            /* Stage name */
            MIRIZOMenuItem.DrawTextWithBorderCentered(
                spriteBatch,
                new Vector2(160, 69) * 4f,
                GameState_Leaderboards.GetFriendlyNameFromLevelIdentifier(GameState_Playing.CurrentLevel.LevelInfo),
                new Color(100, 0, 102),
                new Color(254, 160, 255)
                );

            /* Print rank grades */
            MiniGameState_LeaderboardEntry.DrawSmallRank(spriteBatch, new Vector2(106, 86) * 4f, MIRIZOStatsEngine.ArcadeRanks[0]);
            // Together with the call above, these place ArcadeRanks entries 0 to 6 in one row at
            // base y 86, at base x 106 plus 18 per entry. Scaled by 4, entry 0 sits at x 424 and
            // entry 6 at x 856.
            MiniGameState_LeaderboardEntry.DrawSmallRank(spriteBatch, new Vector2(124, 86) * 4f, MIRIZOStatsEngine.ArcadeRanks[1]);
            MiniGameState_LeaderboardEntry.DrawSmallRank(spriteBatch, new Vector2(142, 86) * 4f, MIRIZOStatsEngine.ArcadeRanks[2]);
            MiniGameState_LeaderboardEntry.DrawSmallRank(spriteBatch, new Vector2(160, 86) * 4f, MIRIZOStatsEngine.ArcadeRanks[3]);
            MiniGameState_LeaderboardEntry.DrawSmallRank(spriteBatch, new Vector2(178, 86) * 4f, MIRIZOStatsEngine.ArcadeRanks[4]);
            MiniGameState_LeaderboardEntry.DrawSmallRank(spriteBatch, new Vector2(196, 86) * 4f, MIRIZOStatsEngine.ArcadeRanks[5]);
            MiniGameState_LeaderboardEntry.DrawSmallRank(spriteBatch, new Vector2(214, 86) * 4f, MIRIZOStatsEngine.ArcadeRanks[6]);

            /* Time Stat */
            MIRIZOMenuItem.DrawTextWithBorderCentered(
                spriteBatch,
                new Vector2(160, 115) * 4f,
                MIRIZOResource.GetString("General_Time_Label") + ": "
                + MIRIZOUtility.ConvertMillisecondsToTime(MIRIZOStatsEngine.PlayTime_Total),
                new Color(100, 0, 102),
                new Color(254, 160, 255)
                );

            /* Score Stat */
            MIRIZOMenuItem.DrawTextWithBorderCentered(
                spriteBatch,
                new Vector2(160, 129) * 4f,
                MIRIZOResource.GetString("General_Score_Label") + ": "
                + MIRIZOStatsEngine.Arcade_FinalScore,
                new Color(100, 0, 102),
                new Color(254, 160, 255)
                );

            /* Difficulty */
            MIRIZOMenuItem.DrawTextWithBorderCentered(
                spriteBatch,
                new Vector2(160, 143) * 4f,
                MIRIZOResource.GetString("General_Difficulty_Label") + ": "
                + MIRIZODifficultyEngine.GetFriendlyName(MIRIZODifficultyEngine.CurrentDifficulty),
                new Color(100, 0, 102),
                new Color(254, 160, 255)
                );

            #endregion

            // Closes the batch begun at the top. The time, score and difficulty lines above are
            // centred at base x 160 on rows 115, 129 and 143, which are 14 units apart.
            spriteBatch.End();
        }
    }
}
