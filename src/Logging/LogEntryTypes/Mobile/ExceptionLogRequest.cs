/*
 * Describes one exception log sent from a device and formats it as readable text for a given
 * tenant.
 */
using System.Text;
using TELTATRO.Common.OtherExtensions;

namespace TELTATRO.Common.Logging.LogEntryTypes.Mobile;

public class ExceptionLogRequest
{
    public string DeviceCode { get; set; }
    public required string Message { get; set; }
    public required string StackTrace { get; set; }
    public string AssociatedObjectJson { get; set; }
    public string CorrelationID { get; set; }
    public IEnumerable<string>? Tags { get; set; }

    /// <summary>
    /// Builds a header with tenant and device (UNKNOWN when the device is null) and the message.
    /// Correlation ID, tags and associated object JSON follow only when present, and the stack
    /// trace comes last, with blank lines between sections.
    /// </summary>
    public string ToString(string tenantCode)
    {
        var builder = new StringBuilder()
            .AppendLine($"**** EXCEPTION Log for Tenant '{tenantCode}' on Device '{DeviceCode ?? "UNKNOWN"}' ****")
            .AppendLine()
            .AppendLine($"Message: {Message}");

        if (!string.IsNullOrEmpty(CorrelationID))
        {
            builder.AppendLine($"Correlation ID: {CorrelationID}");
        }

        // Tags are joined with ToCsv; null tags or an empty result skip the line.
        var tagsCsv = Tags?.ToCsv() ?? "";
        if (!string.IsNullOrEmpty(tagsCsv))
        {
            builder.AppendLine($"Tags: {tagsCsv}");
        }
        builder.AppendLine();

        if (!string.IsNullOrEmpty(AssociatedObjectJson))
        {
            builder.AppendLine($"Associated Object: {AssociatedObjectJson}");
        }

        builder
            .AppendLine()
            .AppendLine($"Stack: {StackTrace}");
        
        return builder.ToString();
    }
    
    /// <summary>
    /// Formats with "UNKNOWN" as the tenant code.
    /// </summary>
    public override string ToString()
    {
        return ToString("UNKNOWN");
    }
}
