namespace Bleed_II
{
    /// <summary>
    /// Gamepad buttons numbered 0 to 13 in this order, with None last at 14.
    /// </summary>
    public enum MIRIZOInput_Button
    {
        A = 0,
        B,
        X,
        Y,
        LeftTrigger,
        LeftShoulder,
        RightTrigger,
        RightShoulder,
        LStickButton,
        RStickButton,
        DPadUp,
        DPadDown,
        DPadLeft,
        DPadRight,
        /// <summary>
        /// Adding a button before None shifts None's value.
        /// </summary>
        None
    }
}
