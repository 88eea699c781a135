using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Bleed_II
{
    /// <summary>
    /// Game state for testing the various backgrounds and environmental things.
    /// </summary>
    public class GameState_BGTest : MIRIZOGameState
    {
        #region member variables
        /// <summary>
        /// Created lazily by GetInstance; the constructor is private, so this is the only way to
        /// get the state.
        /// </summary>
        private static GameState_BGTest instance;
        private int randomScore = 0;
        /// <summary>
        /// Result of encoding randomScore with X. It stays 0 until X is pressed, even if a score
        /// was rolled with Z.
        /// </summary>
        private int randomScore_AsEntry = 0;
        private int retrieved_randomScore = 0;
        private int retrieved_entryPhase = 0;

        /// <summary>
        /// Kept for the whole life of the state, so its index moves forward with each Right press
        /// until Left sets it back.
        /// </summary>
        MIRIZOFakeRandom fakeRandom = new MIRIZOFakeRandom();
        /// <summary>
        /// Set to -1 after a reset so the screen shows that nothing has been drawn since the index
        /// was moved.
        /// </summary>
        int fakeRandomResult = -1;
        #endregion
        #region constructors
        private GameState_BGTest()
            : base()
        {
            
        }
        public static GameState_BGTest GetInstance()
        {
            if (instance == null)
            {
                instance = new GameState_BGTest();
            }
            return instance;
        }
        #endregion
        #region gameState functions
        protected override void mainUpdate(GameTime gameTime)
        {
            //TEST FOR RANDOM SCORE
            if (Game1.Kbs.IsKeyDown(Keys.Z) && Game1.Pkbs.IsKeyUp(Keys.Z))
            {
                // Z rolls a new raw score. It is not encoded until X is pressed.
                randomScore = Game1.RandomNumber.Next(0, 99999);
            }
            
            //TEST FOR WRITING RANDOM SCORE AS LEADERBOARD ENTRY
            if (Game1.Kbs.IsKeyDown(Keys.X) && Game1.Pkbs.IsKeyUp(Keys.X) )
            {
                randomScore_AsEntry = Bleed_II.EndlessMode.MIRIZOEndlessModeEngine.CreateLeaderboardEntry_FromTime(randomScore);
            }

            //TEST FOR RETRIEVING DATA FROM RANDOM ENTRY
            if (Game1.Kbs.IsKeyDown(Keys.C) && Game1.Pkbs.IsKeyUp(Keys.C))
            {
                // C decodes phase and time from the same literal entry value every time, not from
                // randomScore_AsEntry.
                retrieved_entryPhase = Bleed_II.EndlessMode.MIRIZOEndlessModeEngine.GetPhase_FromLeaderboardEntry(1062207808);
                retrieved_randomScore = Bleed_II.EndlessMode.MIRIZOEndlessModeEngine.GetTime_FromLeaderboardEntry(1062207808);
            }

            //fake rng test
            if (Game1.Kbs.IsKeyDown(Keys.Space) && Game1.Pkbs.IsKeyUp(Keys.Space))
            {
                
            }
            if (Game1.Kbs.IsKeyDown(Keys.Left) && Game1.Pkbs.IsKeyUp(Keys.Left))
            {
                // Left moves the generator to index 495, so pressing Right after it gives a
                // repeatable sequence from that point.
                fakeRandom.SetIndex(495);
                fakeRandomResult = -1;
            }
            if (Game1.Kbs.IsKeyDown(Keys.Right) && Game1.Pkbs.IsKeyUp(Keys.Right))
            {
                fakeRandomResult = fakeRandom.Next(0, 255);
            }

            // Dialogue and the shared background are updated here before the base update.
            MIRIZODialogueEngine.GetInstance().Update(gameTime);
            MIRIZOGameState.GameStateBackground.Update(gameTime);
            base.mainUpdate(gameTime);
        }
        /// <summary>
        /// Maps 0 to 12 to the matching News_Message resource string. Any other number returns the
        /// fixed fallback text.
        /// </summary>
        private string getNewsString(int number)
        {
            switch (number)
            {
                case 0:
                    return MIRIZOResource.GetString("News_Message00");
                case 1:
                    return MIRIZOResource.GetString("News_Message01");
                case 2:
                    return MIRIZOResource.GetString("News_Message02");
                case 3:
                    return MIRIZOResource.GetString("News_Message03");
                case 4:
                    return MIRIZOResource.GetString("News_Message04");
                case 5:
                    return MIRIZOResource.GetString("News_Message05");
                case 6:
                    return MIRIZOResource.GetString("News_Message06");
                case 7:
                    return MIRIZOResource.GetString("News_Message07");
                case 8:
                    return MIRIZOResource.GetString("News_Message08");
                case 9:
                    return MIRIZOResource.GetString("News_Message09");
                case 10:
                    return MIRIZOResource.GetString("News_Message10");
                case 11:
                    return MIRIZOResource.GetString("News_Message11");
                case 12:
                    return MIRIZOResource.GetString("News_Message12");
                default:
                    return "IF YOU'RE READING THIS I MADE A MISTAKE";
            }
        }
        protected override void mainDraw(SpriteBatch spriteBatch)
        {
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, SamplerState.PointClamp, DepthStencilState.None, RasterizerState.CullNone, null, ResolutionHelper.getTransformationMatrix());
            // With Deferred sorting, sprites are only sent to the device at End, so this clear
            // still happens before the text is drawn.
            Game1.Instance.GraphicsDevice.Clear(Color.Gray);
            
            // Rows are 40 units apart, with wider gaps between the groups of test values.
            spriteBatch.DrawString(MIRIZOResource.FontMenuItems, "Today's Entry Phase: " + Bleed_II.EndlessMode.MIRIZOEndlessModeEngine.Daily_TodaysLeaderboardEntryPhase.ToString(), new Vector2(32, 32), Color.Black);
            spriteBatch.DrawString(MIRIZOResource.FontMenuItems, "Today's Seed: " + Bleed_II.EndlessMode.MIRIZOEndlessModeEngine.Daily_TodaysSeed.ToString(), new Vector2(32, 72), Color.Black);
            spriteBatch.DrawString(MIRIZOResource.FontMenuItems, "Random #: " + randomScore.ToString(), new Vector2(32, 112), Color.Black);
            spriteBatch.DrawString(MIRIZOResource.FontMenuItems, "Phase + # (As Entry): " + randomScore_AsEntry.ToString(), new Vector2(32, 192), Color.Black);
            spriteBatch.DrawString(MIRIZOResource.FontMenuItems, "Retrieved Phase: " + retrieved_entryPhase.ToString(), new Vector2(32, 272), Color.Black);
            spriteBatch.DrawString(MIRIZOResource.FontMenuItems, "Retrieved #: " + retrieved_randomScore.ToString(), new Vector2(32, 312), Color.Black);

            spriteBatch.DrawString(MIRIZOResource.FontMenuItems, "Fake RNG Index: " + fakeRandom.GetIndex().ToString(), new Vector2(32, 392), Color.Black);
            spriteBatch.DrawString(MIRIZOResource.FontMenuItems, "Fake RNG Output: " + fakeRandomResult.ToString(), new Vector2(32, 432), Color.Black);

            spriteBatch.End();
        }
        #endregion
    }
}
