using System;
using System.Diagnostics;
using System.IO;

namespace SylaTra
{
    public class Logger
    {
        public static readonly Logger Instance = new Logger();

        public enum Level
        {
            Debug,
            Info,
            Error,
        }


        string logBaseName = "Log";

        String logFileName = string.Empty;

        StreamWriter streamWriter;

        bool loggingEnabled = true;

        void OpenLogFile()
        {
            // Get the abbreviated name of the current day of the week.
            DateTimeOffset ts = System.DateTimeOffset.Now;

            string day = string.Empty;
            switch (ts.DayOfWeek)
            {
                case System.DayOfWeek.Sunday: day = "Sun"; break;
                case System.DayOfWeek.Monday: day = "Mon"; break;
                case System.DayOfWeek.Tuesday: day = "Tue"; break;
                case System.DayOfWeek.Wednesday: day = "Wed"; break;
                case System.DayOfWeek.Thursday: day = "Thu"; break;
                case System.DayOfWeek.Friday: day = "Fri"; break;
                case System.DayOfWeek.Saturday: day = "Sat"; break;
            }

            try {
                logFileName = Util.MyFolder() + "log." + day + ".txt";
                // Deleting before opening in append mode means each day's file starts empty the
                // first time it is opened in a process, so the same weekday file is reused a week
                // later without old entries; ViewLog reopens the file without this.
                System.IO.File.Delete(logFileName);
                streamWriter = new StreamWriter(logFileName, true);
            } catch (Exception) { }

            // If the app folder path fails, falls back to "Log.txt" relative to the current
            // working directory; if that also fails, streamWriter stays null and logging silently
            // does nothing.
            if (streamWriter == null) {
                try {
                    logFileName = logBaseName + ".txt";
                    streamWriter = new StreamWriter(logFileName, true);
                } catch (Exception) { }
            }
        }

        internal static string Path()
        {
            if (Instance.streamWriter == null) Instance.OpenLogFile();
            // Flushes so a caller reading the file sees every buffered entry.
            Flush();
            return Instance.logFileName;
        }

        internal void ViewLog()
        {
            try {
                // Opening first guarantees logFileName names the current day's file; closing then
                // releases the file so it can be read, and reopening appends to it again.
                if (streamWriter == null) OpenLogFile();
                Close();
                Console.Write(System.IO.File.ReadAllText(logFileName));
                streamWriter = new StreamWriter(logFileName, true);
            } catch (Exception) { }
        }

        internal void Debug(string str)
        {
        }

        internal void Error(string str)
        {
            WriteLog(Level.Error, str);
        }

        internal void Info(string str)
        {
            WriteLog(Level.Info, str);
        }

        bool autoFlush = true;

        private void WriteLog(Level level, string str)
        {
            try {

                // TimeStamp = HH:MM:SS + ms.
                lock (this) {
                    if (streamWriter == null) {

                        OpenLogFile();
                    }

                    if (streamWriter == null)
                        return;

                    // Example: 09:05:07 and 42 ms gives "09:05:07.042 Info "; milliseconds are
                    // padded to three digits.
                    string timeStamp =
                        String.Format("{0:00}", System.DateTime.Now.Hour) + ":" +
                        String.Format("{0:00}", System.DateTime.Now.Minute) + ":" +
                        String.Format("{0:00}", System.DateTime.Now.Second) + "." +
                        String.Format("{0:000}", System.DateTime.Now.Millisecond) + " " +
                        level + " ";
                    streamWriter.Write(timeStamp);
                    streamWriter.WriteLine(str);

                    // Error entries are always flushed so they survive a crash even if autoFlush
                    // is turned off.
                    if (autoFlush || level == Level.Error) {
                        streamWriter.Flush();
                    }
                }
            } catch (Exception) {
                // A write failure only clears loggingEnabled; nothing here reads it, so later
                // calls still try to write.
                if (loggingEnabled) {
                    loggingEnabled = false;
                }
            }
        }

        internal void Close()
        {
            if (streamWriter == null) return;
            try {
                streamWriter.Close();
                streamWriter = null;
            } catch (Exception) { }
        }

        internal static void Flush()
        {
            if (Instance.streamWriter == null) return;

            Instance.streamWriter.Flush();
        }
    }
}
