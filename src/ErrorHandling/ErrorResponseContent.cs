/*
 * Holds an error body with per-field errors, type, title, status and trace ID;
 * HttpResponseMessageExtensions treats a non-empty TraceId as the sign of this shape.
 */
namespace TELTATRO.Common.ErrorHandling;

public class ErrorResponseContent
{
    public Dictionary<string, string[]> Errors { get; set; }
    public string Type { get; set; }
    public string Title { get; set; }
    public int Status { get; set; }
    public string TraceId { get; set; }
}
