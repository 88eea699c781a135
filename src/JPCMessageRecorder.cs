namespace Bleed_II
{
    /// <summary>
    /// The earlier name of the session recorder: messages go to the same log as
    /// GALVEVIAMessageRecorder.
    /// </summary>
    public static class JPCMessageRecorder
    {
        public static void Record_Exhibition(string message, bool withTimestamp)
        {
            GALVEVIAMessageRecorder.Record_Exhibition(message, withTimestamp);
        }
    }
}
