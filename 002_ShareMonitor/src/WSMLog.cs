/*
 * Appends timestamped lines to a log file in the temp directory, opening it on the first write and
 * keeping its writer and stream in static fields shared by all callers; closeSW closes them.
 */
using System;
using System.IO;
using System.Text;


namespace ShareMonitor
{
    class WSMLog
    {
        public const string LOGFILEPATH = "log_WSM.txt";

        static FileStream fileHandle;

        static StreamWriter logHandle;

        static StreamWriter getSW()
        {
            // Both handles are set together, so the file is opened only on the first call.
            if (logHandle == null && fileHandle == null)
            {
                string logPath = Path.Combine(Path.GetTempPath(), LOGFILEPATH);
                try
                {
                    fileHandle = new FileStream(logPath, FileMode.Append);
                    logHandle = new StreamWriter(fileHandle, Encoding.Default);
                }
                catch (Exception )
                {
                    // create unique log file name by adding date in it
                    string sLogFile = DateTime.Now.ToString() + "_" + LOGFILEPATH;
                    // Date separators and spaces become underscores so the timestamp can be used
                    // in a file name.
                    sLogFile = sLogFile.Replace('/', '_');
                    sLogFile = sLogFile.Replace(':', '_');
                    sLogFile = sLogFile.Replace(' ', '_');
                    sLogFile = Path.Combine(Path.GetTempPath(), sLogFile);
                    fileHandle = new FileStream(sLogFile, FileMode.Append);
                    logHandle = new StreamWriter(fileHandle, Encoding.Default);
                }
            }
            return logHandle;
        }

        public static void closeSW()
        {
            if (logHandle != null)
                logHandle.Close();
            if (fileHandle != null)
                fileHandle.Close();
        }

        public static void writeLog(string logText)
        {
            // Each line starts with an apostrophe, then the current time and a colon before the
            // text.
            getSW().WriteLine("'" + DateTime.Now.ToString() + ":" + logText);
            
            // Flushing after every line keeps the file current even if closeSW is never called.
            if (logHandle != null)
                logHandle.Flush();

            if (fileHandle != null)
                fileHandle.Flush();
        }
    }
}
