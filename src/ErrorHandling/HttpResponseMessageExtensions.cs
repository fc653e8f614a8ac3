/*
 * Turns HTTP responses into typed results or service exceptions. A successful response is
 * deserialized into the requested model, and a failed one goes to ThrowBestException. That method
 * tries several known JSON error shapes in turn and throws a GeneralServiceException built from
 * the first match, or from the reason phrase when none matches. Each Try method swallows its own
 * parse errors and returns normally when its shape does not match, so the next one can run.
 */
using TELTATRO.Common.ErrorHandling.Exceptions;
using TELTATRO.Common.OtherExtensions;
using Newtonsoft.Json;

namespace TELTATRO.Common.ErrorHandling;

public static class HttpResponseMessageExtensions
{
    /// <summary>
    /// Longest error body kept. Example: a 70,000-character body is cut to 65,520 characters plus
    /// "...(truncated)", 65,534 in all.
    /// </summary>
    private const int CONTENT_MAX_LENGTH = 65535;

    /// <summary>
    /// Reads the body as a string and deserializes it with FromJson only on a success status; with
    /// debugMode the raw body is also written to the console.
    /// </summary>
    public static async Task<TModel> ReturnTModelOrThrowServiceException<TModel>(this HttpResponseMessage response,
        bool debugMode = false)
    {
        if (response.IsSuccessStatusCode)
        {
            var raw = await response.Content.ReadAsStringAsync();
            if (debugMode)
            {
                Console.WriteLine("ReturnTModelOrThrowServiceException(): Response Content: " + raw);
            }

            return raw.FromJson<TModel>();
        }

        await ThrowBestException(response, debugMode);

        // The above method should throw an exception, so we never get here.  Compile warning fix!
        throw new Exception("ReturnTModelOrThrowServiceException(): Exception throw expected.");
    }

    /// <summary>
    /// Returns on success; otherwise throws the same exception types as
    /// ReturnTModelOrThrowServiceException, without debug output.
    /// </summary>
    public static async Task EnsureSuccessStatusCodeOrThrowServiceException(this HttpResponseMessage response)
    {
        if (response.IsSuccessStatusCode)
        {
            return;
        }

        await ThrowBestException(response);
    }

    /// <summary>
    /// Always ends in a throw. A 404 is reported from the request URI alone, without reading the
    /// body; any other status reads the body, caps its length and runs the shape probes before the
    /// reason-phrase fallback.
    /// </summary>
    private static async Task ThrowBestException(HttpResponseMessage response, bool debugMode = false)
    {
        if (response.StatusCode == System.Net.HttpStatusCode.NotFound)
        {
            if (debugMode)
            {
                Console.WriteLine("ThrowBestException(): NOT FOUND");
            }

            throw new NotFoundServiceException(response.RequestMessage?.RequestUri?.AbsoluteUri ??
                                               "(WARNING: HttpResponseMessage.RequestMessage?.RequestUri?.AbsoluteUri was null!)");
        }

        var rawContent = await response.Content.ReadAsStringAsync();
        if (rawContent.Length > CONTENT_MAX_LENGTH)
        {
            rawContent = rawContent.Substring(0, CONTENT_MAX_LENGTH  -15) + "...(truncated)";
        }
        if (debugMode)
        {
            Console.WriteLine("ThrowBestException(): rawContent: " + rawContent);
        }

        // Order matters because the first probe that matches throws: a full serialized
        // GeneralServiceException, then a bare ServiceErrorResponse, then a trace-ID problem body
        // or serialized HttpRequestException, then a four-key error dictionary.
        TryGeneralServiceException(rawContent);
        TryServiceErrorResponse(rawContent);
        TryHttpRequestException(rawContent, response);
        TryHttpError(rawContent);

        if (debugMode)
        {
            Console.WriteLine(
                $"ThrowBestException(): Throwing generic GeneralServiceException with FriendlyMessage = '{response.ReasonPhrase}'");
        }

        // The fallback keeps the capped body as DebugMessage so it can still be read through
        // MessageWithDebug.
        throw new GeneralServiceException(new ServiceErrorResponse { FriendlyMessage = response.ReasonPhrase ?? "", DebugMessage = rawContent });
    }

    /// <summary>
    /// Matches only a flat JSON object with Message, ExceptionMessage, ExceptionType and StackTrace
    /// keys, taking ExceptionMessage as the friendly text and StackTrace as the trace. A body that
    /// is not a string-valued object fails to parse or becomes null, the resulting exception is
    /// caught, and the method returns.
    /// </summary>
    internal static void TryHttpError(string rawContent)
    {
        ServiceErrorResponse serviceErrorFromHttpError = null;
        try
        {
            var des = JsonConvert.DeserializeObject<Dictionary<string, string>>(rawContent);
            if (!des.ContainsKey("Message") || !des.ContainsKey("ExceptionMessage") ||
                !des.ContainsKey("ExceptionType") ||
                !des.ContainsKey("StackTrace"))
            {
                return;
            }

            serviceErrorFromHttpError = new ServiceErrorResponse();
            serviceErrorFromHttpError.DebugMessage = rawContent;
            serviceErrorFromHttpError.Timestamp = DateTime.Now;


            if (des.ContainsKey("ExceptionMessage"))
            {
                serviceErrorFromHttpError.FriendlyMessage = des["ExceptionMessage"];
            }
            else if (des.ContainsKey("Message"))
            {
                serviceErrorFromHttpError.FriendlyMessage = des["Message"];
            }

            if (des.ContainsKey("StackTrace"))
            {
                serviceErrorFromHttpError.Trace = des["StackTrace"];
            }
        }
        catch
        {
        }

        // The throw sits outside the try so the empty catch cannot swallow it; a match always has
        // DebugMessage set, so every match throws.
        if (serviceErrorFromHttpError?.DebugMessage != null || serviceErrorFromHttpError?.FriendlyMessage != null)
        {
            throw new GeneralServiceException(serviceErrorFromHttpError);
        }
    }

    /// <summary>
    /// First looks for an error body with a non-empty trace ID, which Newtonsoft matches
    /// case-insensitively, e.g. {"title":"Bad","traceId":"x"}; its title and per-field errors go
    /// into the exception. Failing that, it tries the body as a serialized HttpRequestException and
    /// throws only when that carries a status code.
    /// </summary>
    private static void TryHttpRequestException(string rawContent, HttpResponseMessage httpResponseMessage)
    {
        ErrorResponseContent errorWithTraceID = null;
        try
        {
            errorWithTraceID = JsonConvert.DeserializeObject<ErrorResponseContent>(rawContent);
        }
        catch (Exception)
        {
        }

        if (!string.IsNullOrEmpty(errorWithTraceID?.TraceId))
        {
            var serviceErrorResponse = new ServiceErrorResponse
            {
                DebugMessage = httpResponseMessage.ReasonPhrase,
                FriendlyMessage = errorWithTraceID.Title,
                ResponseErrors = errorWithTraceID.Errors,
                Timestamp = DateTime.Now,
                MachineName = Environment.MachineName,
                Request = httpResponseMessage.RequestMessage?.RequestUri?.AbsoluteUri,
                Source = httpResponseMessage.Headers.Server.ToString()
            };

            throw new GeneralServiceException(serviceErrorResponse);
        }

        HttpRequestException httpRequestException = null;
        try
        {
            httpRequestException = JsonConvert.DeserializeObject<HttpRequestException>(rawContent);
        }
        catch
        {
        }

        if (httpRequestException != null)
        {
            if (httpRequestException.StatusCode != null)
            {
                throw new GeneralServiceException(new ServiceErrorResponse
                {
                    DebugMessage = httpRequestException.GetBaseException().Message,
                    FriendlyMessage = httpRequestException.Message,
                    Trace = httpRequestException.StackTrace,
                    Source = httpRequestException.Source,
                    Timestamp = DateTime.Now
                });
            }
        }
    }

    /// <summary>
    /// Throws the deserialized exception object itself, but only when its response has both a
    /// non-default timestamp and a friendly message, which separates a real serialized exception
    /// from other JSON that merely parses.
    /// </summary>
    private static void TryGeneralServiceException(string rawContent)
    {
        GeneralServiceException des = null;
        // Try for general service exception
        try
        {
            des = JsonConvert.DeserializeObject<GeneralServiceException>(rawContent);
        }
        catch
        {
        }


        if (des?.ServiceErrorResponse != null)
        {
            if (des.ServiceErrorResponse.Timestamp != default(DateTime)
                && !string.IsNullOrEmpty(des.ServiceErrorResponse.FriendlyMessage))
            {
                throw des;
            }
        }
    }

    /// <summary>
    /// Same test as above for a bare ServiceErrorResponse body, which is wrapped in a new
    /// GeneralServiceException.
    /// </summary>
    private static void TryServiceErrorResponse(string rawContent)
    {
        ServiceErrorResponse serviceError = null;
        // Try for serviceerrorinfo
        try
        {
            serviceError = JsonConvert.DeserializeObject<ServiceErrorResponse>(rawContent);
        }
        catch
        {
        }

        if (serviceError != null)
        {
            if (serviceError.Timestamp != default(DateTime)
                && !string.IsNullOrEmpty(serviceError.FriendlyMessage))
            {
                throw new GeneralServiceException(serviceError);
            }
        }
    }
}
