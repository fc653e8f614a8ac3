namespace TELTATRO.Common.ErrorHandling;

/// <summary>
/// Centralized error code constants for backend service responses.
/// These codes are returned by the backend and can be used by any frontend
/// for consistent error handling and user messaging.
/// </summary>
public static class ServiceErrorCodes
{
    /// <summary>
    /// Constraint violation on a unique key/index (duplicate value detected).
    /// </summary>
    public const string UniqueKeyViolation = "UniqueKeyViolation";
}
