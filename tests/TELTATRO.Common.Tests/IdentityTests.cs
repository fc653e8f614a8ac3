/*
 * Checks the fallback order of UserInfo.ToString: Username, then Email, then PhoneNumber, then
 * UserID, and "Unknown" when all four are null.
 */
using TELTATRO.Common.Identity;
using Xunit;

namespace TELTATRO.Common.Tests;

public class IdentityTests
{
    /// <summary>
    /// Each row nulls one more field from the front, so every step of the fallback is reached once.
    /// </summary>
    [Theory]
    [InlineData("ann", "ann@example.com", "555-1234", "u-1", "ann")]
    [InlineData(null, "ann@example.com", "555-1234", "u-1", "ann@example.com")]
    [InlineData(null, null, "555-1234", "u-1", "555-1234")]
    [InlineData(null, null, null, "u-1", "u-1")]
    [InlineData(null, null, null, null, "Unknown")]
    public void ToString_ShowsTheBestNameKnown(string? username, string? email, string? phoneNumber, string? userId, string expected)
    {
        var user = new UserInfo { Username = username, Email = email, PhoneNumber = phoneNumber, UserID = userId };

        Assert.Equal(expected, user.ToString());
    }
}
