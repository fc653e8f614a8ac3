/*
 * Checks how ServiceConfiguration picks its authentication type: an explicit override wins, and
 * without one an API key of "none" gives None, no key gives ClientCredentials and a real key gives
 * ApiKey. ToString joins the service name and the base URL with "|".
 */
using TELTATRO.Common.Configuration;
using Xunit;

namespace TELTATRO.Common.Tests;

public class ConfigurationTests
{
    [Theory]
    [InlineData(AuthenticationType.ApiKey, "NONE", AuthenticationType.ApiKey)]
    [InlineData(null, "none", AuthenticationType.None)]
    [InlineData(null, null, AuthenticationType.ClientCredentials)]
    [InlineData(null, "k-123", AuthenticationType.ApiKey)]
    public void AuthenticationType_FollowsTheOverrideThenTheApiKey(AuthenticationType? authenticationTypeOverride, string? apiKey, AuthenticationType expected)
    {
        var configuration = new ServiceConfiguration
        {
            ServiceName = "Orders",
            ServiceAPIBaseURL = "https://orders.example.com",
            AuthenticationTypeOverride = authenticationTypeOverride,
            APIKey = apiKey
        };

        // In the first row the override wins even though the key reads "NONE".
        Assert.Equal(expected, configuration.AuthenticationType);
        Assert.Equal("Orders|https://orders.example.com", configuration.ToString());
    }
}
