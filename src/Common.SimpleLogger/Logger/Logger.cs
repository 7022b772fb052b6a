/*
 * Writes leveled, timestamped lines to one file per day, inside a folder created when the logger
 * is constructed. It also raises an event with each line so other code can mirror the output.
 * Every public level method funnels into WriteFormattedLog. That method builds the prefix, appends
 * to the file under a per-instance lock and then notifies subscribers, flagging ERROR and FATAL as
 * errors. Failures during the file write are swallowed, and the event still fires afterwards.
 */
using System;
using System.IO;
using System.Text;
using Common.SimpleLogger.Events;

namespace Common.SimpleLogger
{
    public class Logger
    {
        /// <summary>
        /// The numeric order matters, because any value at or above ERROR marks the raised event as
        /// an error.
        /// </summary>
        private enum LogLevel
        {
            TRACE = 0,
            INFO = 1,
            DEBUG = 2,
            WARNING = 3,
            ERROR = 4,
            FATAL = 5
        }

        private const string FILE_EXT = ".log";

        /// <summary>
        /// This lock serialises writes within one instance only, so two Logger objects aimed at the
        /// same file do not share it.
        /// </summary>
        private readonly object fileLock = new object();
        private readonly string datetimeFormat;
        private readonly string dir = string.Empty;
        private readonly string fileName = string.Empty;

        /// <summary>
        /// Raised synchronously on the calling thread after the file write, outside the lock.
        /// </summary>
        public event LogEventHandler LogEventDelegate;

        public Logger(string dir, string fileName)
        {
            this.datetimeFormat = "yyyy-MM-dd HH:mm:ss.fff";
            this.dir = dir;
            this.fileName = fileName;
            // Creating the folder up front keeps later writes from failing on a missing directory;
            // an invalid path throws here instead.
            Directory.CreateDirectory(dir);
        }

        protected virtual void OnLogEvent(LogEvent e)
        {
            LogEventDelegate?.Invoke(this, e);
        }

        protected void AddEvent(string msg, bool is_error)
        {
            this.OnLogEvent(new LogEvent(msg, is_error));
        }

        public void Debug(string text)
        {
            this.WriteFormattedLog(LogLevel.DEBUG, text);
        }

        public void Error(string text)
        {
            this.WriteFormattedLog(LogLevel.ERROR, text);
        }

        public void Error(Exception ex)
        {
            this.Error(string.Empty, ex);
        }

        /// <summary>
        /// When an inner exception exists, only its message, stack trace and source are written,
        /// not the outer exception's. A non-empty title is prefixed as "title - ".
        /// </summary>
        public void Error(string title, Exception ex)
        {
            var sb = new StringBuilder();
            if (ex.InnerException == null)
            {
                sb.Append(ex.Message + "\n");
                if (!string.IsNullOrEmpty(ex.StackTrace))
                {
                    sb.Append("StackTrace: " + ex.StackTrace + "\n");
                }
                if (!string.IsNullOrEmpty(ex.Source))
                {
                    sb.Append("Source: " + ex.Source + "\n");
                }
            }
            else
            {
                sb.Append(ex.InnerException.Message + "\n");
                if (!string.IsNullOrEmpty(ex.InnerException.StackTrace))
                {
                    sb.Append("StackTrace: " + ex.InnerException.StackTrace + "\n");
                }
                if (!string.IsNullOrEmpty(ex.InnerException.Source))
                {
                    sb.Append("Source: " + ex.InnerException.Source + "\n");
                }
            }

            string msg = !string.IsNullOrEmpty(title) ? $"{title} - {sb}" : sb.ToString();
            // The final newline is trimmed because the stream writer adds its own line break.
            this.WriteFormattedLog(LogLevel.ERROR, msg.TrimEnd('\n'));
        }

        public void Fatal(string text)
        {
            this.WriteFormattedLog(LogLevel.FATAL, text);
        }

        public void Info(string text)
        {
            this.WriteFormattedLog(LogLevel.INFO, text);
        }

        public void Trace(string text)
        {
            this.WriteFormattedLog(LogLevel.TRACE, text);
        }

        public void Warning(string text)
        {
            this.WriteFormattedLog(LogLevel.WARNING, text);
        }

        /// <summary>
        /// With append false the day's file would be truncated; WriteFormattedLog always passes
        /// true.
        /// </summary>
        private void WriteLine(string text, bool append = false)
        {
            try
            {
                if (string.IsNullOrEmpty(text))
                {
                    return;
                }

                lock (this.fileLock)
                {
                    // The name takes today's date, so fileName "app" gives app_dd_MM_yyyy.log and
                    // a new file starts each day; the writer is disposed before the lock is
                    // released.
                    using var writer = new StreamWriter(Path.Combine(dir, $"{fileName}_{DateTime.Today:dd_MM_yyyy}{FILE_EXT}"), append, Encoding.UTF8);
                    writer.WriteLine(text);
                }
            }
            catch
            {
            }
        }

        private void WriteFormattedLog(LogLevel level, string text)
        {
            // Labels are padded to the same width so that message text lines up in the file across
            // levels.
            string pretext = level switch
            {
                LogLevel.TRACE => $"{DateTime.Now.ToString(datetimeFormat)} [TRACE]   ",
                LogLevel.INFO => $"{DateTime.Now.ToString(datetimeFormat)} [INFO]    ",
                LogLevel.DEBUG => $"{DateTime.Now.ToString(datetimeFormat)} [DEBUG]   ",
                LogLevel.WARNING => $"{DateTime.Now.ToString(datetimeFormat)} [WARNING] ",
                LogLevel.ERROR => $"{DateTime.Now.ToString(datetimeFormat)} [ERROR]   ",
                LogLevel.FATAL => $"{DateTime.Now.ToString(datetimeFormat)} [FATAL]   ",
                _ => ""
            };
            string line = pretext + text;
            this.WriteLine(line, append: true);
            // Subscribers receive the full prefixed line, and they receive it even when the file
            // write failed.
            this.AddEvent(line, level >= LogLevel.ERROR);
        }
    }
}
