namespace TELTATRO.Common.Logging;

/// <summary>
/// Activity record. ID and Timestamp get fresh defaults per instance, so even the parameterless
/// constructor yields a unique, UTC-stamped event, and IsSynced starts false.
/// </summary>
public class UserActivityEvent
{
    /// <summary>
    ///     Entity Primary Key
    /// </summary>
    public Guid ID { get; set; } = Guid.NewGuid();

    /// <summary>
    ///     The type of user activity.  (Example: Login, Logout, PageVisit, ButtonClick, etc.)
    /// </summary>
    public string EventType { get; set; } = string.Empty;

    /// <summary>
    ///     The category of the activity.  Can be anything you want.  Typically used for filtering in reports.  (Example:  Page
    ///     Visit, Button Click, Admin Action, etc.
    /// </summary>
    public string Category { get; set; } = string.Empty;

    /// <summary>
    ///     The time the action took place.
    /// </summary>
    public DateTime Timestamp { get; set; } = DateTime.UtcNow;

    /// <summary>
    ///     Optional.  The page name where the activity took place. (Example: Home, Dashboard, ProductsPage, etc.)
    /// </summary>
    public string? PageName { get; set; }

    /// <summary>
    ///     Optional.  The UI element that was interacted with. (Example: LoginButton, AddToCartButton, ViewDetailsLink, etc.)
    /// </summary>
    public string? ElementName { get; set; }

    /// <summary>
    ///     Optional.  Additional data from the event
    /// </summary>
    public Dictionary<string, object>? Properties { get; set; }

    /// <summary>
    ///     Optional.  The tenant code the user was working in when the event occurred.
    /// </summary>
    public string? TenantCode { get; set; }

    /// <summary>
    ///     Optional.  Set the DeviceCode if the user was using a Mobile Device.  All devices for a Tenant have a unique
    ///     identifier (DeviceCode)
    /// </summary>
    public string? DeviceCode { get; set; }

    /// <summary>
    ///     Optional. Unique ID for the currrently logged in user.  Should avoid using personal identifyable information.  GUID
    ///     strings are ideal.
    /// </summary>
    public string? UserID { get; set; }

    /// <summary>
    ///     Optional.  Identifier of the current session.
    /// </summary>
    public string? SessionID { get; set; }

    /// <summary>
    ///     Optional. Can provide a way to group multiple events together.
    /// </summary>
    public string? CorrelationID { get; set; }

    /// <summary>
    ///     Whether or not the event has been uploaded to the server.  Useful if the device doesn't have an internet connection
    ///     and we save the events locally, so that they can be
    ///     uploaded later when connection is available.
    /// </summary>
    public bool IsSynced { get; set; }

    public UserActivityEvent()
    {
    }

    /// <summary>
    /// Timestamp is stored as given with no conversion, unlike the UTC default; pass UTC to keep
    /// events comparable.
    /// </summary>
    public UserActivityEvent(string eventType, string category, DateTime timestamp)
    {
        EventType = eventType;
        Category = category;
        Timestamp = timestamp;
    }

    /// <summary>
    /// Sets Timestamp to UtcNow again, replacing the initializer value taken a moment earlier.
    /// </summary>
    public UserActivityEvent(string eventType, string category)
    {
        EventType = eventType;
        Category = category;
        Timestamp = DateTime.UtcNow;
    }
}
