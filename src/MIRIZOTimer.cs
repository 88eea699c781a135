namespace Bleed_II
{
    /// <summary>
    /// Time unit constants for timers kept in milliseconds.
    /// </summary>
    public class MIRIZOTimer
    {
        public static int MillisecondsInSecond
        {
            get { return 1000; }
        }
    }
}
