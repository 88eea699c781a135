namespace Bleed_II
{
    /// <summary>
    /// Animations PTF_3_WhaleCore.PlayAnimation can be asked for by name. The number is the
    /// cockpit animation it plays: NukeFlap is the rival fiddling with the controls (3) while the
    /// nuke flap is open.
    /// </summary>
    public enum WhaleCore_Animation
    {
        NukeFlap = 3
    }
}
