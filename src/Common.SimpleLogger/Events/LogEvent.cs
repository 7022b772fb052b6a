/*
 * Carries one logged line, plus a flag saying whether it came from an error-level entry, to anyone
 * subscribed to the logger's event.
 */
using System;

namespace Common.SimpleLogger.Events
{
    public class LogEvent : EventArgs
    {
        public bool IsError { get; private set; }
        public string Message { get; private set; } = string.Empty;

        public LogEvent(string msg, bool is_error)
        {
            this.Message = msg;
            this.IsError = is_error;
        }
    }
}
