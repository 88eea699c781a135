using System;
using System.IO;

namespace Bleed_II
{
    /// <summary>
    /// Records what happens in a play session (games started, bosses defeated, deaths, quits)
    /// as lines of text in exhibitionLog.txt, in the save folder. Each line is written straight
    /// through, so the log survives the game being closed at any moment.
    /// </summary>
    public class GALVEVIAMessageRecorder
    {
        private static GALVEVIAMessageRecorder instance;

        private const string LOG_FILE_NAME = "exhibitionLog.txt";

        private static string logFilePath;

        private GALVEVIAMessageRecorder()
        {
            logFilePath = Path.Combine(MIRIZOSaveGameEngine.GetSavePath(), LOG_FILE_NAME);
        }

        public static void GetInstance()
        {
            if (instance == null)
            {
                instance = new GALVEVIAMessageRecorder();
            }
        }

        /// <summary>
        /// Appends message to the log as one line, after the local date and time when
        /// withTimestamp is set.
        /// </summary>
        public static void Record_Exhibition(string message, bool withTimestamp)
        {
            GetInstance();

            string line = withTimestamp ? "[" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "] " + message : message;
            File.AppendAllText(logFilePath, line + Environment.NewLine);
        }
    }
}
