/*
 * Defines an exception that keeps a friendly message and suggested action apart from the debug
 * message passed to the base, and redacts the friendly text when building Message.
 */
namespace TELTATRO.Common.ErrorHandling.Exceptions;

using Logging;

public class SimpleFriendlyException : Exception
{
    public string? FriendlyMessage { get; set; }
    public string? SuggestedAction { get; set; }

    /// <summary>
    /// Replaces the base Data with a dictionary set once in the constructor: either the one given
    /// or a new empty dictionary.
    /// </summary>
    public override System.Collections.IDictionary Data { get; }

    /// <summary>
    /// Uses FriendlyMessage, or the base message when it is null, redacted; a non-empty
    /// SuggestedAction adds a second line. Example: "Bad Key=x" with "Retry" gives "Bad Key=******"
    /// then "Suggested Action: Retry".
    /// </summary>
    public override string Message
    {
        get
        {
            if (!string.IsNullOrEmpty(SuggestedAction))
            {
                return
                    $"{LogRedactor.Redact(FriendlyMessage ?? base.Message)}  {Environment.NewLine}Suggested Action: {SuggestedAction}";
            }

            return LogRedactor.Redact(FriendlyMessage ?? base.Message);
        }
    }

    public SimpleFriendlyException(string friendlyMessage, string suggestedAction)
    {
        FriendlyMessage = friendlyMessage;
        SuggestedAction = suggestedAction;

        Data = new Dictionary<string, object?>();
    }

    public SimpleFriendlyException(string friendlyMessage, string suggestedAction, string debugMessage,
        Exception? innerException = null, System.Collections.IDictionary? data = null)
        : base(debugMessage, innerException)
    {
        FriendlyMessage = friendlyMessage;
        SuggestedAction = suggestedAction;
        Data = data ?? new Dictionary<string, object?>();
    }
}
