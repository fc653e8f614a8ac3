/*
 * Declares service settings such as name, environment, base URL, route prefix and API key, plus an
 * AuthenticationType enum with None, ApiKey and ClientCredentials.
 */
namespace TELTATRO.Common.Configuration;

public interface IServiceConfiguration
{
    string ServiceName { get; }
    string RunEnvironment { get; set; }
    string ServiceAPIBaseURL { get; set; }
    string? APIRoutePrefix { get; set; }
    bool DisableAuthorizationRequirement { get; set; }
    AuthenticationType? AuthenticationTypeOverride { get; set; }
    /// <summary>
    /// Read-only here; ServiceConfiguration derives it from the override and APIKey.
    /// </summary>
    AuthenticationType AuthenticationType { get; }
    string? APIKey { get; set; }
    bool IsDebugMode { get; set; }
}

public enum AuthenticationType
{
    None,
    ApiKey,
    ClientCredentials
}
