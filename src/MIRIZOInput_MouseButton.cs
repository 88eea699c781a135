namespace Bleed_II
{
    /// <summary>
    /// Mouse buttons: Left 0, Middle 1, Right 2, None 3.
    /// </summary>
    public enum MIRIZOInput_MouseButton
    {
        LeftButton = 0,
        MiddleButton,
        RightButton,
        None
    }
}
