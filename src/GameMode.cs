namespace Bleed_II
{
    /// <summary>
    /// Story is zero, so a default value is story play.
    /// </summary>
    public enum GameMode
    {
        Story = 0,//play through the game normally
        ArcadeNewGame,//start a new arcade game
        ArcadeFreeStyle,
        Challenge,//boss rush
        Endless,
        ArcadeNewGame_Purist
    }
}
