using System;
using System.IO;

namespace Logging
{
    /// <summary>
    /// Writes the library's messages to the log file, RegistryInterface.log in the temp folder.
    /// Each call appends one line: the time, the level and the message.
    /// </summary>
    public static class Logger
    {
        /// <summary>
        /// Full path of the log file.
        /// </summary>
        private static readonly string logFilePath = Path.Combine(Path.GetTempPath(), "RegistryInterface.log");

        /// <summary>
        /// Keeps two threads from appending to the file at the same time.
        /// </summary>
        private static readonly object fileLock = new object();

        /// <summary>
        /// Writes an error message to the log file.
        /// </summary>
        public static void Error(string message)
        {
            Write("ERROR", message);
        }

        /// <summary>
        /// Writes a debug message to the log file.
        /// </summary>
        public static void Debug(string message)
        {
            Write("DEBUG", message);
        }

        private static void Write(string level, string message)
        {
            lock (fileLock)
                File.AppendAllText(logFilePath, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + level + " " + message + Environment.NewLine);
        }
    }
}
