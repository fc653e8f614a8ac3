/*
 * Defines the exception thrown for 404 responses, carrying the request URI, a fixed friendly
 * message and suggested action, and a local-time timestamp.
 */
namespace TELTATRO.Common.ErrorHandling.Exceptions;

public class NotFoundServiceException : GeneralServiceException
{
    public NotFoundServiceException(string request) :
        base(new ServiceErrorResponse
        {
            FriendlyMessage = "404 - Not Found",
            Request = request,
            SuggestedAction = "Make sure the server is up and you are connected",
            Timestamp = DateTime.Now
        })
    {
    }
}
