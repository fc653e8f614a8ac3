using TELTATRO.Common.Configuration;

namespace TELTATRO.Common.Http;

/// <summary>
/// Factory for creating and configuring HTTP clients at runtime.
/// Provides fallback-aware, suffix-aware client configuration.
/// </summary>
public interface IRuntimeHttpClientFactory
{
    /// <summary>
    /// Configures an HTTP client by name with runtime configuration values.
    /// </summary>
    /// <param name="clientName">Name of the client to configure (can be a suffix)</param>
    /// <param name="baseURL">Base URL for the client</param>
    /// <param name="authenticationType">Authentication type (e.g., ApiKey)</param>
    /// <param name="apiKey">API key value when authentication type requires it</param>
    void ConfigureClient(string clientName, string baseURL, AuthenticationType authenticationType, string? apiKey = null);

    /// <summary>
    /// Configures multiple HTTP clients at once from service configurations.
    /// </summary>
    /// <param name="serviceConfigurations">Collection of service configurations</param>
    void ConfigureClients(IEnumerable<ServiceConfiguration> serviceConfigurations);

    /// <summary>
    /// Gets an HTTP client by name (with suffix/fallback resolution).
    /// </summary>
    /// <param name="clientName">Name of the client to retrieve</param>
    /// <returns>Configured HttpClient instance</returns>
    HttpClient GetClient(string clientName);

    /// <summary>
    /// Checks if a client has been configured (with suffix/fallback resolution).
    /// </summary>
    /// <param name="clientName">Name of the client to check</param>
    /// <returns>True if configured, false otherwise</returns>
    bool IsClientConfigured(string clientName);

    /// <summary>
    /// Checks if all specified clients are configured (with suffix/fallback resolution).
    /// </summary>
    /// <param name="clientNames">Names of clients to check</param>
    /// <returns>True if all are configured, false otherwise</returns>
    bool AreAllClientsConfigured(params string[] clientNames);

    /// <summary>
    /// Gets all configured client names and their base URLs.
    /// </summary>
    /// <returns>Dictionary of client names to their base URLs</returns>
    IReadOnlyDictionary<string, string> GetConfiguredClients();

    /// <summary>
    /// Gets the configuration for a specific client (with suffix/fallback resolution).
    /// </summary>
    /// <param name="clientName">Name of the client</param>
    /// <returns>Service configuration or null if not found</returns>
    ServiceConfiguration? GetConfiguration(string clientName);
}
