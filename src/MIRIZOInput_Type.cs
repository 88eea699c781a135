namespace Bleed_II
{
    /// <summary>
    /// Input devices: GamePad1 to GamePad4 are 0 to 3, MouseAndKeyboard 4.
    /// </summary>
    public enum MIRIZOInput_Type
    {
        GamePad1 = 0,
        GamePad2,
        GamePad3,
        GamePad4,
        MouseAndKeyboard
    }
}
