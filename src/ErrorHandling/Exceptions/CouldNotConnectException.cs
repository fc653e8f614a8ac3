/*
 * Defines an exception for failed connections, with the standard constructors: none, a message, a
 * message with inner exception, and the serialization constructor passed through to the base.
 */
using System.Runtime.Serialization;

namespace TELTATRO.Common.ErrorHandling.Exceptions;

public class CouldNotConnectException : Exception
{
    public CouldNotConnectException()
    {
    }

    public CouldNotConnectException(string message) : base(message)
    {
    }

    public CouldNotConnectException(string message, Exception innerException) : base(message, innerException)
    {
    }

    protected CouldNotConnectException(SerializationInfo serializationInfo, StreamingContext streamingContext) : base(
        serializationInfo, streamingContext)
    {
    }
}
