/*
 * Defines a service exception that wraps a ServiceErrorResponse and builds its Message from that
 * response's fields, passing the friendly message, request and parameter values through
 * LogRedactor. Constructors fill the response from a given object, from separate message fields,
 * or from a failed HttpResponseMessage whose body and request are captured.
 * HttpResponseMessageExtensions throws it, and may also deserialize one straight from a JSON error
 * body.
 */
using System.Reflection;
using System.Text;
using TELTATRO.Common.Logging;

namespace TELTATRO.Common.ErrorHandling.Exceptions;

public class GeneralServiceException : Exception
{
    /// <summary>
    /// Every constructor sets this, and Message and MessageWithDebug read it without a null check.
    /// </summary>
    public ServiceErrorResponse ServiceErrorResponse { get; set; }

    /// <summary>
    /// Builds one line per non-empty field in a fixed order, then trims the trailing newline; with
    /// nothing set the result is an empty string. Example: FriendlyMessage "Login failed Pwd=abc"
    /// and SuggestedAction "Retry" give "Login failed Pwd=******" then "Suggested Action: Retry".
    /// </summary>
    public override string Message
    {
        get
        {
            var messageBuilder = new StringBuilder();

            if (!string.IsNullOrEmpty(ServiceErrorResponse.FriendlyMessage))
            {
                messageBuilder.AppendLine(LogRedactor.Redact(ServiceErrorResponse.FriendlyMessage));
            }

            if (!string.IsNullOrEmpty(ServiceErrorResponse.SuggestedAction))
            {
                // The suggested action is appended as is, without redaction.
                messageBuilder.AppendLine($"Suggested Action: {ServiceErrorResponse.SuggestedAction}");
            }

            if (!string.IsNullOrEmpty(ServiceErrorResponse.Request))
            {
                messageBuilder.AppendLine(
                    $"Request: {LogRedactor.Redact(ServiceErrorResponse.Request)}");
            }

            if (ServiceErrorResponse.RequestParameters != null && ServiceErrorResponse.RequestParameters.Any())
            {
                // Each pair becomes "Key: name, Value: text" with only the value redacted, and
                // pairs are joined by " | "; for example {id: 5} gives "Request Parameters: Key:
                // id, Value: 5".
                var paramsString = string.Join(" | ",
                    ServiceErrorResponse.RequestParameters
                        .Select(x => "Key: " + x.Key + ", Value: " + LogRedactor.Redact(Convert.ToString(x.Value))));
                messageBuilder.AppendLine($"Request Parameters: {paramsString}");
            }

            return messageBuilder.ToString().Trim();
        }
    }

    /// <summary>
    /// Adds the redacted DebugMessage on a new line after Message, or returns Message alone when
    /// there is no debug text.
    /// </summary>
    public string MessageWithDebug =>
        string.IsNullOrEmpty(ServiceErrorResponse.DebugMessage)
            ? Message
            : Message + " " + Environment.NewLine + LogRedactor.Redact(ServiceErrorResponse.DebugMessage);

    public GeneralServiceException()
    {
        ServiceErrorResponse = new ServiceErrorResponse();
    }

    /// <summary>
    /// The base message is set too, but callers read the Message override above.
    /// </summary>
    public GeneralServiceException(ServiceErrorResponse content) : base(content.FriendlyMessage)
    {
        ServiceErrorResponse = content;
    }

    /// <summary>
    /// Stamps the machine name and UTC time; the base message stays at its default because Message
    /// is rebuilt from ServiceErrorResponse.
    /// </summary>
    public GeneralServiceException(string friendlyMessage, string debugMessage, string suggestedAction,
        string request, IDictionary<string, object>? requestParameters = null)
    {
        ServiceErrorResponse = new ServiceErrorResponse
        {
            DebugMessage = debugMessage,
            FriendlyMessage = friendlyMessage,
            SuggestedAction = suggestedAction,
            Request = request,
            RequestParameters = requestParameters,
            MachineName = Environment.MachineName,
            Timestamp = DateTime.UtcNow
        };
    }

    public GeneralServiceException(string friendlyMessage, string debugMessage, string suggestedAction,
        Exception innerException, string request, IDictionary<string, object>? requestParameters = null) :
        base(friendlyMessage, innerException)
    {
        ServiceErrorResponse = new ServiceErrorResponse
        {
            DebugMessage = debugMessage,
            FriendlyMessage = friendlyMessage,
            SuggestedAction = suggestedAction,
            Request = request,
            RequestParameters = requestParameters,
            MachineName = Environment.MachineName,
            Timestamp = DateTime.UtcNow
        };
    }

    /// <summary>
    /// Reads the response body without awaiting: it takes the first non-public instance field of
    /// the content object whose name contains "bufferedContent" or "content", decodes it as UTF-8
    /// bytes, and falls back to the content's ToString() when that yields nothing. Any failure,
    /// including a field that is not a byte array, leaves placeholder text instead of throwing.
    /// </summary>
    public GeneralServiceException(HttpResponseMessage httpResponseMessage,
        string shortDescriptionOfWhatUserWasTryingToDo = "process the record", string suggestedAction = "Try again")
    {
        string responseContent = "";
        try
        {
            if (httpResponseMessage.Content != null)
            {
                var field = httpResponseMessage.Content.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance)
                    .FirstOrDefault(f => f.Name.Contains("bufferedContent") || f.Name.Contains("content"));

                // then we can call GetValue on this field
                if (field != null)
                {
                    var valueAsObject = field.GetValue(httpResponseMessage.Content);

                    if (valueAsObject != null)
                    {
                        responseContent = Encoding.UTF8.GetString((byte[])valueAsObject);
                    }
                }

                if (string.IsNullOrEmpty(responseContent))
                {
                    responseContent = httpResponseMessage.Content.ToString();
                }
            }
        }
        catch
        {
            responseContent = "[Content could not be read]";
        }

        string requestContent;
        try
        {
            requestContent = "";
            // Uses the request content's ToString(); a read error becomes placeholder text.
            if (httpResponseMessage.RequestMessage?.Content != null)
            {
                requestContent = httpResponseMessage.RequestMessage.Content.ToString();
            }
        }
        catch
        {
            requestContent = "[Request content could not be read]";
        }

        // Example: the default arguments with body "oops" give FriendlyMessage "Could not process
        // the record.  Response was: oops", with the description lowercased first. Request joins
        // the URI and the request text with a blank line between them.
        ServiceErrorResponse = new ServiceErrorResponse
        {
            FriendlyMessage = "Could not " + shortDescriptionOfWhatUserWasTryingToDo.ToLower() +
                              ".  Response was: " + responseContent,
            DebugMessage = responseContent,
            Request = httpResponseMessage.RequestMessage?.RequestUri?.ToString() +
                      Environment.NewLine + Environment.NewLine + requestContent,
            SuggestedAction = suggestedAction,
            MachineName = Environment.MachineName,
            Timestamp = DateTime.UtcNow
        };
    }
}
