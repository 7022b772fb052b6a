/*
 * Static helpers that append timestamped text to daily files under a folder set in LOGS_DIR. Every
 * helper does nothing when that folder does not exist. AddLog writes one flat file per day.
 * AddLog2 writes into a dated subfolder, and optionally into a per-client folder inside it.
 * AddLogEx formats an exception and passes it to AddLog2, so LOGS_DIR must be set before any of
 * them writes anything.
 */
using System;
using System.IO;
using System.Text;

namespace Common.SimpleLogger
{
    public static class LogFile
    {
        public static string LOGS_DIR { get; set; } = string.Empty;
        public static string File_Prefix { get; set; } = string.Empty;

        public static void AddLog(string text)
        {
            // An empty or missing LOGS_DIR silently drops the entry; this method never creates the
            // folder.
            if (Directory.Exists(LOGS_DIR) == false)
            {
                return;
            }

            var now = DateTime.Now;
            // Day and month are not zero padded here, unlike the dd-MM-yyyy folder name AddLog2
            // uses.
            StreamWriter w = File.AppendText(Path.Combine(LOGS_DIR, $"log{File_Prefix}_{now.Day}_{now.Month}_{now.Year}.txt"));
            // This reads the clock a second time, so near midnight the timestamp can fall on a
            // different day than the file name.
            w.WriteLine($"{DateTime.Now}, {text}");
            w.Close();
        }

        public static void AddLog2(string text, string clientId = "")
        {
            if (Directory.Exists(LOGS_DIR) == false)
            {
                return;
            }

            var now = DateTime.Now;
            var dir = Path.Combine(LOGS_DIR, now.ToString("dd-MM-yyyy"));
            if (!string.IsNullOrEmpty(clientId))
            {
                // Quotes in the client id become underscores before it forms part of the path.
                dir = Path.Combine(dir, clientId.ClearPath());
            }
            Directory.CreateDirectory(dir);
            // The single captured now drives the folder, the file name and the timestamp, so one
            // entry always lands in one consistent day.
            StreamWriter w = File.AppendText(Path.Combine(dir, $"log_{now.Day}_{now.Month}_{now.Year}.txt"));
            w.WriteLine($"{now}, {text}");
            w.Close();
        }

        public static void AddLogEx(Exception ex, string err_index)
        {
            var sb = new StringBuilder();
            sb.Append(err_index + ", Message: " + ex.Message + "\n");
            if (ex.InnerException != null)
            {
                sb.Append("InnerEx: " + ex.InnerException.Message + "\n");
            }
            sb.Append("Source: " + ex.Source + "\n");
            if (!string.IsNullOrEmpty(ex.StackTrace))
            {
                sb.Append("StackTrace" + ex.StackTrace + "\n");
            }

            // The trailing newline is trimmed because WriteLine adds its own; no client id is
            // passed, so exceptions go to the shared dated folder.
            AddLog2(sb.ToString().TrimEnd('\n'));
        }
    }
}
