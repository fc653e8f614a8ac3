/*
 * Defines a sealed trace log entry whose constructors copy the message, correlation ID, trimmed
 * tenant code and tags, and stamp the current UTC time.
 */
namespace TELTATRO.Common.Logging.LogEntryTypes;

public sealed class TraceEventLog : EventLogBase
{
    [Obsolete("Please use the overload with LogMetaData instead.  If it's null, use LogMetaData.None")]
    public TraceEventLog(string message, string correlationID, string? tenantCode = null, IEnumerable<string>? tags = null)
    {
        LogMessage = message;
        CorrelationID = correlationID;
        TenantCode = tenantCode?.Trim();
        Tags = tags;
        OccurredOn = DateTime.UtcNow;
    }

    /// <summary>
    /// Same as the string overload, with the Guid turned into its default string form.
    /// </summary>
    [Obsolete("Please use the overload with LogMetaData instead.  If it's null, use LogMetaData.None")]
    public TraceEventLog(string message, Guid correlationID, string? tenantCode = null, IEnumerable<string>? tags = null)
    {
        LogMessage = message;
        CorrelationID = correlationID.ToString();
        TenantCode = tenantCode?.Trim();
        Tags = tags;
        OccurredOn = DateTime.UtcNow;
    }

    /// <summary>
    /// Takes the correlation ID, tenant code and tags from LogMetaData instead of separate
    /// arguments; the tenant code is trimmed as in the other overloads.
    /// </summary>
    public TraceEventLog(string message, LogMetaData logMetaData)
    {
        LogMessage = message;
        CorrelationID = logMetaData.CorrelationID;
        TenantCode = logMetaData.TenantCode?.Trim();
        Tags = logMetaData.Tags;
        OccurredOn = DateTime.UtcNow;
    }
}
