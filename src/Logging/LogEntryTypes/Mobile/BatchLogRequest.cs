/*
 * Groups exception, warning and trace log requests from devices into one batch.
 */
namespace TELTATRO.Common.Logging.LogEntryTypes.Mobile;

public class BatchLogRequest
{
    public ExceptionLogRequest[] Exceptions { get; set; }
    public WarningLogRequest[] Warnings { get; set; }
    public InfoLogRequest[] Traces { get; set; }

    /// <summary>
    /// True when at least one of the three arrays is non-null and non-empty; null arrays count as
    /// empty.
    /// </summary>
    public bool HasAnyLogs => (Exceptions != null && Exceptions.Any()) ||
                              (Warnings != null && Warnings.Any()) ||
                              (Traces != null && Traces.Any());
}
