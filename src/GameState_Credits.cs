using Microsoft.Xna.Framework;

namespace Bleed_II
{
    /// <summary>
    /// The story's credits, shown after the last chapter: the rows of GameState_BoringCredits, which
    /// can only be skipped once the save allows it (SaveGameData.CanSkipCredits). When they end,
    /// the unlocks screen shows what the clear unlocked, and then the main menu.
    /// </summary>
    public class GameState_Credits : GameState_BoringCredits
    {
        static GameState_Credits instance;

        private GameState_Credits() { }

        public static new GameState_Credits GetInstance()
        {
            if (instance == null)
            {
                instance = new GameState_Credits();
            }
            return instance;
        }

        protected override void creditsOver()
        {
            MIRIZOGameStateEngine.ChangeGameState(GameState_Unlocks.GetInstance());
        }

        protected override void pressedOK()
        {
            if (MIRIZOSaveGameEngine.CurrentData.CanSkipCredits) creditsOver();
        }

        protected override void pressedCancel()
        {
            if (MIRIZOSaveGameEngine.CurrentData.CanSkipCredits) creditsOver();
        }
    }
}
