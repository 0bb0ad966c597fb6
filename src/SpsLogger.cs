/*
 * Appends timestamped lines to one text file per day, in a "log" folder beside the executable. The
 * public methods format the message on the calling thread and write it on a background task. A
 * process-local mutex stops concurrent writes to the file from interleaving.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace sps_signer
{
    public static class SpsLogger
    {
        static private string logFolder = "log";

        public enum LoggerSeverity : int
        {
            LOGGER_INFORMATION,
            LOGGER_WARNING,
            LOGGER_ERROR
        }
        /// <summary>
        /// The mutex is unnamed, so it serializes writers within this process only. WaitOne and
        /// ReleaseMutex stay inside one logRecord call, because a Mutex must be released by the
        /// thread that acquired it.
        /// </summary>
        static private Mutex mutexObj = new Mutex();

        private static void logRecord(LoggerSeverity severity, string message)
        {
            // The time is read before waiting on the mutex, and it sets both the timestamp and the
            // day file, so lines can land slightly out of time order.
            DateTime now = DateTime.Now;
            string sign = "[-]";
            switch (severity)
            {
                case LoggerSeverity.LOGGER_INFORMATION:
                    sign = "[I]";
                    break;
                case LoggerSeverity.LOGGER_WARNING:
                    sign = "[W]";
                    break;
                case LoggerSeverity.LOGGER_ERROR:
                    sign = "[E]";
                    break;
            }

            string line = string.Format("{0} {1:dd.MM.yyyy HH:mm:ss.fff} {2}", sign, now, message);
            string fileName = string.Format(@"{0}\{1}\{2:yyyy-MM-dd}.txt", Application.StartupPath, logFolder, now);

            mutexObj.WaitOne();
            try
            {
                Directory.CreateDirectory(string.Format(@"{0}\{1}", Application.StartupPath, logFolder));

                using (StreamWriter outputFile = File.AppendText(fileName))
                {
                    outputFile.WriteLine(line);
                }
            }
            finally
            {
                mutexObj.ReleaseMutex();
            }
        }

        #region --Interface (public) methods--

        public static Task LogInformation(string format, params object[] args)
        {
            // A bad format string throws FormatException here, on the caller's thread, before any
            // task starts. Write errors surface only through the returned Task.
            string message = string.Format(format, args);

            return Task.Factory.StartNew(() => { logRecord(LoggerSeverity.LOGGER_INFORMATION, message); });
        }

        public static Task LogWarning(string format, params object[] args)
        {
            string message = string.Format(format, args);

            return Task.Factory.StartNew(() => { logRecord(LoggerSeverity.LOGGER_WARNING, message); });
        }

        public static Task LogError(string format, params object[] args)
        {
            string message = string.Format(format, args);

            return Task.Factory.StartNew(() => { logRecord(LoggerSeverity.LOGGER_ERROR, message); });
        }

        #endregion
    }
}
