/*
 * Defines a service exception built from just a friendly message and a request, timestamped in
 * local time.
 */
namespace TELTATRO.Common.ErrorHandling.Exceptions;

public class SimpleMessageServiceException : GeneralServiceException
{
    public SimpleMessageServiceException(string friendlyMessage, string request) :
        base(new ServiceErrorResponse { FriendlyMessage = friendlyMessage, Request = request, Timestamp = DateTime.Now })
    {
    }
}
