/*
 * Runs both logging APIs once against one directory: a Logger instance whose event echoes each
 * line to the console, then the static LogFile calls, then one wrapped exception passed to both.
 */
using System;
using System.IO;
using Common.SimpleLogger;

namespace Example
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            // The first argument, if given, names the directory; otherwise "logs" under the
            // current directory is used, made absolute for the closing message.
            var dir = Path.GetFullPath(args.Length > 0 ? args[0] : "logs");

            var logger = new Logger(dir, "example");
            logger.LogEventDelegate += (sender, e) => Console.WriteLine($"{(e.IsError ? "error" : "event")}: {e.Message}");
            logger.Trace("trace line");
            logger.Debug("debug line");
            logger.Info("info line");
            logger.Warning("warning line");
            logger.Error("error line");
            logger.Fatal("fatal line");

            // LogFile takes its settings from static fields, so they are set before its first
            // call.
            LogFile.LOGS_DIR = dir;
            LogFile.File_Prefix = "_example";
            LogFile.AddLog("a line from AddLog");
            LogFile.AddLog2("a line from AddLog2", "client \"42\"");
            try
            {
                throw new Exception("outer", new InvalidOperationException("inner"));
            }
            catch (Exception ex)
            {
                logger.Error("while working", ex);
                LogFile.AddLogEx(ex, "ERR-1");
            }

            Console.WriteLine($"Logs written to {dir}");
        }
    }
}
