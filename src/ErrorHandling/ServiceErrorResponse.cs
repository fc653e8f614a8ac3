/*
 * Carries the details of a service error: request and parameters, friendly and debug messages,
 * per-field errors, code, suggested action, trace, machine, source and timestamp.
 * GeneralServiceException builds its Message from these fields.
 */
namespace TELTATRO.Common.ErrorHandling;

public class ServiceErrorResponse
{
    public string Request { get; set; }

    public IDictionary<string, object> RequestParameters { get; set; }

    public string FriendlyMessage { get; set; }
    public string DebugMessage { get; set; }
    public IDictionary<string, string[]> ResponseErrors { get; set; }
    public string ErrorCode { get; set; }
    public string UniqueKeyViolationIndexName { get; set; }

    public string SuggestedAction { get; set; }
    public string Trace { get; set; }
    public string MachineName { get; set; }
    public string Source { get; set; }
    public DateTime Timestamp { get; set; }
}
