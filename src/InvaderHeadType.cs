namespace Bleed_II
{
    /// <summary>
    /// Default is zero so an unset head is the plain one.
    /// </summary>
    public enum InvaderHeadType
    {
        Default = 0,
        Beret,
        BlackOps,

        // Row names the holiday heads use.
        Normal = Default,
        Recon = Beret
    }
}
