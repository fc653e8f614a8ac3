/*
 * Holds a service's settings with defaults for name and base URL, and derives the authentication
 * type from an explicit override or from the API key value. ToString and the debugger display both
 * show the name and base URL joined by a pipe.
 */
using System.Diagnostics;

namespace TELTATRO.Common.Configuration;

/// <summary>
///     NOTE, if not using an appsettings.json file, these defaults will be respected!
/// </summary>
[DebuggerDisplay("ServiceConfiguration: {ServiceName}|{ServiceAPIBaseURL}")]
public class ServiceConfiguration : IServiceConfiguration
{
    public virtual string ServiceName { get; set; } = string.Empty;
    public virtual string RunEnvironment { get; set; }
    public virtual string ServiceAPIBaseURL { get; set; } = string.Empty;
    public virtual string? APIRoutePrefix { get; set; }
    public bool DisableAuthorizationRequirement { get; set; }
    public virtual AuthenticationType? AuthenticationTypeOverride { get; set; }

    /// <summary>
    /// Chosen in order: a set override wins; otherwise APIKey "none" in any case gives None, a
    /// null, empty or blank APIKey gives ClientCredentials, and any other key gives ApiKey.
    /// Example: APIKey "abc" with no override yields ApiKey.
    /// </summary>
    public virtual AuthenticationType AuthenticationType
    {
        get
        {
            if (AuthenticationTypeOverride.HasValue)
            {
                return AuthenticationTypeOverride.Value;
            }

            if (string.Equals(APIKey, "NONE", StringComparison.OrdinalIgnoreCase))
            {
                return AuthenticationType.None;
            }

            if (string.IsNullOrWhiteSpace(APIKey))
            {
                return AuthenticationType.ClientCredentials;
            }

            return AuthenticationType.ApiKey;
        }
    }

    public virtual string? APIKey { get; set; }
    public virtual bool IsDebugMode { get; set; }

    public override string ToString()
    {
        return ServiceName + "|" + ServiceAPIBaseURL;
    }
}
