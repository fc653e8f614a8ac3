namespace TELTATRO.Common.Identity;

/// <summary>
///     Represents user information typically extracted from an authentication token.
/// </summary>
public class UserInfo
{
    /// <summary>
    ///     Gets or sets the ID or PrimaryEmail from the user in the scope of the current request.
    /// </summary>
    public string? UserID { get; set; }

    /// <summary>
    ///     Gets or sets the username (typically PrimaryEmail) of the user.
    /// </summary>
    public string? Username { get; set; }

    /// <summary>
    ///     Gets or sets the email address of the user.
    /// </summary>
    public string? Email { get; set; }

    /// <summary>
    ///     Gets or sets the phone number of the user.
    /// </summary>
    public string? PhoneNumber { get; set; }

    /// <summary>
    ///     Gets or sets the first name of the user.
    /// </summary>
    public string? FirstName { get; set; }

    /// <summary>
    ///     Gets or sets the last name of the user.
    /// </summary>
    public string? LastName { get; set; }

    /// <summary>
    ///     Gets or sets the roles assigned to the user.
    /// </summary>
    public string[]? Roles { get; set; }

    /// <summary>
    /// First non-null of Username, Email, PhoneNumber, UserID, else "Unknown". An empty string
    /// still counts as a value and is returned.
    /// </summary>
    public override string ToString()
    {
        return Username ?? Email ?? PhoneNumber ?? UserID ?? "Unknown";
    }
}
