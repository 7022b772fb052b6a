/*
 * Signature that handlers of the logger's per-line event must match.
 */
namespace Common.SimpleLogger.Events
{
    public delegate void LogEventHandler(object sender, LogEvent e);
}
