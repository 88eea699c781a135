namespace Bleed_II
{
    /// <summary>
    /// Draw orders (see Entity.GetDrawOrder) for entities that move between depths. AfterPlayer
    /// sits deep in the normal layer, so it is drawn behind the player; BeforeBoss is drawn over
    /// bosses, which use the Enemy default of 200. The same pair is written as 25 and 250 in
    /// B_Valentine_PII_Squid and B_Valentine_PI_Invader.
    /// </summary>
    public enum DrawOrder
    {
        AfterPlayer = 25,
        BeforeBoss = 250
    }
}
