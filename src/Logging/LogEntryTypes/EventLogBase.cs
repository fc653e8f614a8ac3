/*
 * Defines the fields shared by event log entries: correlation ID, tenant code, message, occurrence
 * time and optional tags.
 */
namespace TELTATRO.Common.Logging.LogEntryTypes;

public abstract class EventLogBase
{
    public string? CorrelationID { get; set; }

    public string? TenantCode { get; set; }

    public virtual string LogMessage { get; set; }

    public virtual DateTime OccurredOn { get; set; }

    public virtual IEnumerable<string>? Tags { get; set; }
}
