/*
 * Adds an associated object and an elapsed time in milliseconds to an event log entry.
 */
namespace TELTATRO.Common.Logging.LogEntryTypes;

public class ObjectEventLog : EventLogBase
{
    public virtual object? AssociatedObject { get; set; }
    public virtual decimal ElapsedMilliseconds { get; set; }
}
