/*
 * Describes one informational trace log from a device, with a required message.
 */
namespace TELTATRO.Common.Logging.LogEntryTypes.Mobile;

public class InfoLogRequest
{
    public required string Message { get; set; }
    public string DeviceCode { get; set; }
    public string CorrelationID { get; set; }
    public IEnumerable<string>? Tags { get; set; }
}
