/*
 * Describes one warning log from a device: a required message plus optional associated object
 * JSON, device, correlation ID and tags.
 */
namespace TELTATRO.Common.Logging.LogEntryTypes.Mobile;

public class WarningLogRequest
{
    public required string Message { get; set; }
    public string AssociatedObjectJson { get; set; }
    public string DeviceCode { get; set; }
    public string CorrelationID { get; set; }
    public IEnumerable<string>? Tags { get; set; }
}
