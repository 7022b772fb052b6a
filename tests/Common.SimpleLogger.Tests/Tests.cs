/*
 * Checks both logging APIs by writing into a fresh temporary directory and reading the files back.
 * xUnit builds a new class instance for each test, so each test gets its own GUID-named directory.
 * LogFileTests also resets LogFile's static settings per test and derives expected paths from one
 * captured time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Common.SimpleLogger.Events;
using Xunit;

namespace Common.SimpleLogger.Tests
{
    public class LoggerTests
    {
        /// <summary>
        /// The logs folder is not created here, so these tests expect Logger to create it.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString(), "logs");

        private string[] ReadLog()
        {
            // The date part has a two-digit day and month and a four-digit year, joined by
            // underscores after the name passed to Logger.
            return File.ReadAllLines(Path.Combine(dir, $"app_{DateTime.Today:dd_MM_yyyy}.log"));
        }

        [Fact]
        public void EachLevelAppendsItsTaggedLineInOrder()
        {
            var logger = new Logger(dir, "app");
            logger.Trace("t");
            logger.Debug("d");
            logger.Info("i");
            logger.Warning("w");
            logger.Error("e");
            logger.Fatal("f");

            var lines = ReadLog();
            Assert.Equal(6, lines.Length);
            // Tags are padded to ten columns so messages line up: [TRACE] gets three spaces,
            // [INFO] four, [WARNING] one.
            Assert.EndsWith("[TRACE]   t", lines[0]);
            Assert.EndsWith("[DEBUG]   d", lines[1]);
            Assert.EndsWith("[INFO]    i", lines[2]);
            Assert.EndsWith("[WARNING] w", lines[3]);
            Assert.EndsWith("[ERROR]   e", lines[4]);
            Assert.EndsWith("[FATAL]   f", lines[5]);
        }

        [Fact]
        public void ErrorLogsTheExceptionOrItsInnerException()
        {
            var logger = new Logger(dir, "app");
            logger.Error("title", new InvalidOperationException("outer"));
            logger.Error(new Exception("wrapper", new ArgumentException("inner")));

            var lines = ReadLog();
            // A title is joined to the exception message by a dash; without a title, a wrapped
            // exception is logged by its inner message alone.
            Assert.EndsWith("[ERROR]   title - outer", lines[0]);
            Assert.EndsWith("[ERROR]   inner", lines[1]);
        }

        [Fact]
        public void SubscribersAreToldOfEachLine()
        {
            var logger = new Logger(dir, "app");
            var events = new List<LogEvent>();
            logger.LogEventDelegate += (sender, e) => events.Add(e);
            logger.Info("hello");
            logger.Error("boom");

            var lines = ReadLog();
            Assert.Equal(2, events.Count);
            // Each event carries exactly the line that was written to the file.
            Assert.Equal(lines[0], events[0].Message);
            Assert.False(events[0].IsError);
            Assert.Equal(lines[1], events[1].Message);
            Assert.True(events[1].IsError);
        }
    }

    public class LogFileTests
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        /// <summary>
        /// Captured once so every expected path in a test uses the same date.
        /// </summary>
        private readonly DateTime now = DateTime.Now;

        public LogFileTests()
        {
            // Created up front because the tests expect AddLog to write only into an existing
            // directory.
            Directory.CreateDirectory(dir);
            LogFile.LOGS_DIR = dir;
            LogFile.File_Prefix = "_app";
        }

        private string DatedLog(string clientDir = "")
        {
            // AddLog2 files sit in a dd-MM-yyyy folder with unpadded numbers in the name;
            // Path.Combine skips an empty clientDir, giving the dated folder itself.
            return Path.Combine(dir, now.ToString("dd-MM-yyyy"), clientDir, $"log_{now.Day}_{now.Month}_{now.Year}.txt");
        }

        [Fact]
        public void AddLogWritesIntoLogsDirOnlyWhenItExists()
        {
            LogFile.AddLog("first");
            // The prefix _app yields log_app_ in the file name, and the entry ends with a comma, a
            // space and the message.
            Assert.EndsWith(", first", File.ReadAllText(Path.Combine(dir, $"log_app_{now.Day}_{now.Month}_{now.Year}.txt")).TrimEnd());

            LogFile.LOGS_DIR = Path.Combine(dir, "missing");
            LogFile.AddLog("second");
            LogFile.AddLog2("third");
            Assert.False(Directory.Exists(LogFile.LOGS_DIR));
        }

        [Fact]
        public void AddLog2WritesIntoDatedAndClientFolders()
        {
            LogFile.AddLog2("plain");
            LogFile.AddLog2("client", "a\"b'c");

            Assert.EndsWith(", plain", File.ReadAllText(DatedLog()).TrimEnd());
            // Both quote kinds in the client name become underscores, so a"b'c maps to folder
            // a_b_c.
            Assert.EndsWith(", client", File.ReadAllText(DatedLog("a_b_c")).TrimEnd());
        }

        [Fact]
        public void AddLogExWritesTheExceptionThroughAddLog2()
        {
            try
            {
                throw new Exception("outer", new Exception("inner"));
            }
            catch (Exception ex)
            {
                LogFile.AddLogEx(ex, "E42");
            }

            var text = File.ReadAllText(DatedLog());
            // With no client the entry lands in the dated folder, joining the code, outer and
            // inner messages, the throwing assembly as Source, and the stack trace.
            Assert.Contains("E42, Message: outer\nInnerEx: inner\nSource: Common.SimpleLogger.Tests\nStackTrace", text);
        }
    }
}
