/*
 * Contract for writing entries to a system log and an error log. System-log entries arrive either
 * as prebuilt ObjectEventLog or TraceEventLog objects or as a trace message. Error-log entries are
 * built from exceptions, including GeneralServiceException, SimpleFriendlyException and
 * SimpleMessageServiceException, optionally with an associated object or extra debugging text.
 * Older overloads that take correlation ID, tenant code and tags as separate parameters are marked
 * obsolete in favour of overloads taking LogMetaData.
 */
using TELTATRO.Common.ErrorHandling.Exceptions;
using TELTATRO.Common.Logging.LogEntryTypes;

namespace TELTATRO.Common.Logging;

public interface IEventLogger
{
    #region AddToSystemLog variations
    void AddToSystemLog(ObjectEventLog objectEventLog);
    void AddToSystemLog(TraceEventLog traceEventLog);
    
    /// <summary>
    /// Obsolete without the error flag, so existing callers still build but get a warning; when no
    /// metadata exists, callers should switch to the LogMetaData overload and pass
    /// LogMetaData.None.
    /// </summary>
    [Obsolete("Please use the overload with LogMetaData instead.  If it's null, use LogMetaData.None")]
    void AddToSystemLog(string traceMessage, IEnumerable<string>? tags = null);

    
    [Obsolete("Please use the overload with LogMetaData instead.  If it's null, use LogMetaData.None")]
    void AddToSystemLog(string traceMessage, string correlationID, IEnumerable<string>? tags = null);

    
    [Obsolete("Please use the overload with LogMetaData instead.  If it's null, use LogMetaData.None")]
    void AddToSystemLog(string traceMessage, string correlationID, string? tenantCode, IEnumerable<string>? tags = null);
    
    /// <summary>
    /// Preferred trace overload, replacing the separate correlation ID, tenant code and tags
    /// parameters of the three obsolete variants above.
    /// </summary>
    void AddToSystemLog(string traceMessage, LogMetaData logMetaData);
    #endregion

    #region AddToErrorLog variations that don't support the SimpleFriendlyException ... the SimpleFriendlyException is to be used for user surfaced errors only
    /// <summary>
    /// Logs a friendly description and suggested action with no exception object; the obsolete
    /// message points callers to the SimpleFriendlyException overload with LogMetaData.
    /// </summary>
    [Obsolete("Please use the overload with SimpleFriendlyException and LogMetaData instead.  If meta data is null, use LogMetaData.None")]
    void AddToErrorLog(string friendlyErrorDescription, string suggestedAction, string correlationID, string? tenantCode = null, IEnumerable<string>? tags = null);

    [Obsolete("Please use the overload with SimpleFriendlyException and LogMetaData instead.  If meta data is null, use LogMetaData.None")]
    void AddToErrorLog(Exception ex, string friendlyErrorDescription, string suggestedAction, string correlationID, string? tenantCode = null, IEnumerable<string>? tags = null);

    [Obsolete("Please use the overload with LogMetaData instead.  If it's null, use LogMetaData.None")]
    void AddToErrorLog(Exception ex, string? correlationID = null, string? tenantCode = null, IEnumerable<string>? tags = null);

    [Obsolete("Please use the overload with LogMetaData instead.  If it's null, use LogMetaData.None")]
    void AddToErrorLog(Exception ex, object? associatedObject, string? correlationID = null, string? tenantCode = null, IEnumerable<string>? tags = null);

    [Obsolete("Please use the overload with LogMetaData instead.  If it's null, use LogMetaData.None")]
    void AddToErrorLog(GeneralServiceException ex, string? correlationID = null, string? tenantCode = null, IEnumerable<string>? tags = null);

    #endregion

    #region AddToErrorLog variations that can be called everywhere

    /// <summary>
    /// Current overloads always take LogMetaData last, optionally preceded by an associated object,
    /// extra debugging text, or both.
    /// </summary>
    void AddToErrorLog(Exception ex, LogMetaData logMetaData);
    
    void AddToErrorLog(Exception ex, string extraDebuggingInfo, LogMetaData logMetaData);

    void AddToErrorLog(Exception ex, object associatedObject, LogMetaData logMetaData);

    void AddToErrorLog(Exception ex, object associatedObject, string extraDebuggingInfo, LogMetaData logMetaData);

    /// <summary>
    /// Overload choice follows the static type of the argument, so a GeneralServiceException held
    /// in an Exception variable binds to the plain Exception overload, not this one.
    /// </summary>
    void AddToErrorLog(GeneralServiceException ex, LogMetaData logMetaData);

    void AddToErrorLog(GeneralServiceException ex, string extraDebuggingInfo, LogMetaData logMetaData);
    
    void AddToErrorLog(SimpleFriendlyException ex, LogMetaData logMetaData);
    
    void AddToErrorLog(SimpleFriendlyException ex, string extraDebuggingInfo, LogMetaData logMetaData);
    
    void AddToErrorLog(SimpleMessageServiceException ex, LogMetaData logMetaData);
    
    void AddToErrorLog(SimpleMessageServiceException ex, string extraDebuggingInfo, LogMetaData logMetaData);
    
    #endregion
}
