namespace TELTATRO.Common.Tenancy;

/// <summary>
/// Tenant catalog
/// </summary>
public interface ITenantCatalog
{
    /// <summary>
    /// Retrieves all tenants
    /// </summary>
    IReadOnlyDictionary<string, Tenant> AllTenants { get; }
    
    /// <summary>
    /// If true, we'll immediately throw an exception when we try to get tenant objects (data stores or event stores) that don't exist.  If false, we'll retry a few times.
    /// </summary>
    bool DisableTenantObjectsRetrievalRetries { get; }
    
    /// <summary>
    /// Loads a specific tenant by its unique code key.
    /// </summary>
    /// <param name="tenantCode">Tenant code being requested</param>
    /// <param name="cancellationToken"></param>
    Task<Tenant?> GetTenantByCode(string tenantCode, CancellationToken cancellationToken = default);
    
    /// <summary>
    /// Retrieves the DataStoreConfiguration for a specific tenant and tag combination, using
    /// the HasTag method to match configurations. This allows for flexible tag specifications
    /// such as "Core" within a tag list like "Core,Demo".
    /// </summary>
    /// <param name="tenantCode">Tenant code</param>
    /// <param name="tag">The tag to identify the desired DataStore configuration</param>
    /// <param name="cancellationToken">Cancellation token</param>
    Task<DataStoreConfiguration?> GetDataStoreConfiguration(string tenantCode, string tag,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Retrieves the DataStoreConfiguration based on the specified data store name.
    /// </summary>
    /// <param name="dataStoreName">The unique name identifier for the data store to retrieve the configuration for.</param>
    /// <param name="cancellationToken">Cancellation token</param>
    /// <returns>
    /// A task that represents the asynchronous operation, containing the DataStoreConfiguration associated
    /// with the specified data store name, or null if no matching configuration is found.
    /// </returns>
    Task<DataStoreConfiguration?> GetDataStoreConfiguration(string dataStoreName,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Determines whether a specific tenant has a data store configuration associated with the given tag.
    /// </summary>
    /// <param name="tenantCode">The unique code identifying the tenant whose configuration is being checked.</param>
    /// <param name="tag">The specific tag to check within the tenant's data store configurations.</param>
    /// <param name="cancellationToken">Cancellation token</param>
    /// <returns>A boolean indicating whether the tenant has a data store configuration for the specified tag.</returns>
    Task<bool> HasDataStoreConfiguration(string tenantCode, string tag, CancellationToken cancellationToken = default);
    
    /// <summary>
    /// Retrieves the event store configuration for a specific tenant and tag combination, using
    /// the HasTag method to match configurations, similar to GetDataStoreConfiguration.
    /// </summary>
    /// <param name="tenantCode">Tenant code</param>
    /// <param name="tag">The tag to identify the desired event store configuration</param>
    /// <param name="cancellationToken">Cancellation token</param>
    Task<EventStoreConfiguration?> GetEventStoreConfiguration(string tenantCode, string tag,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Retrieves the EventStoreConfiguration based on the specified event store name.
    /// </summary>
    /// <param name="eventStoreName">The unique name identifier for the event store to retrieve the configuration for.</param>
    /// <param name="cancellationToken">Cancellation token</param>
    /// <returns>
    /// A task that represents the asynchronous operation, containing the EventStoreConfiguration associated
    /// with the specified event store name, or null if no matching configuration is found.
    /// </returns>
    Task<EventStoreConfiguration?> GetEventStoreConfiguration(string eventStoreName,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Determines whether a specific tenant has an event store configuration associated with the given tag.
    /// </summary>
    /// <param name="tenantCode">The unique code identifying the tenant whose configuration is being checked.</param>
    /// <param name="tag">The specific tag to check within the tenant's event store configurations.</param>
    /// <param name="cancellationToken">Cancellation token</param>
    /// <returns>A boolean indicating whether the tenant has an event store configuration for the specified tag.</returns>
    Task<bool> HasEventStoreConfiguration(string tenantCode, string tag, CancellationToken cancellationToken = default);

    /// <summary>
    /// Retrieves information about an external integration that's expected to be configured for the specified tenant
    /// </summary>
    /// <param name="tenantCode">Tenant code</param>
    /// <param name="name">The name of the external integration (e.g., "Revenue1")</param>
    /// <param name="cancellationToken">Cancellation token</param>
    /// <returns>The configuration for the specified external integration, or null if not found</returns>
    Task<ExternalIntegrationConfiguration?> GetExternalIntegration(string tenantCode, string name, CancellationToken cancellationToken = default);
    
    /// <summary>
    /// Presence check that pairs with GetExternalIntegration. It takes the same tenant code and
    /// integration name, and returns a bool instead of a configuration that may be null. This lets
    /// callers test for an integration without handling null. Like the other lookups, it accepts an
    /// optional cancellation token.
    /// </summary>
    Task<bool> HasExternalIntegration(string tenantCode, string name, CancellationToken cancellationToken = default);

    /// <summary>
    /// Retrieves all tenants that match the specified tenant code rule.
    /// </summary>
    /// <param name="tenantCodeRule">
    /// The rule used to match tenant codes. Supports wildcard characters (*) to match patterns.
    /// For example, a rule of "*subtenant" would match any tenant code that ends with "subtenant".
    /// </param>
    /// <returns>
    /// An array of <see cref="Tenant"/> objects that match the given tenant code pattern. If no tenants match the rule, an empty array is returned.
    /// </returns>
    Task<Tenant[]> GetTenantsByTenantCodeRule(string tenantCodeRule, CancellationToken cancellationToken = default);


    /// <summary>
    /// Retrieves one or more subtenants of the specified tenant, based on the rule defined by the "subtenant_tenantcode_rule" key in the parent tenant.
    /// </summary>
    /// <param name="tenantCode">The tenant code of the parent tenant</param>
    /// <param name="cancellationToken"></param>
    /// <returns>An array of subtenants that match the rule.  An empty array will be returned if nothing matches</returns>
    Task<Tenant[]> GetSubtenants(string tenantCode, CancellationToken cancellationToken = default);
    
    /// <summary>
    /// Retrieves the parent tenant of the specified subtenant, based on the naming convention.
    /// </summary>
    /// <param name="tenantCode">The tenant code of the subtenant.</param>
    /// <param name="cancellationToken"></param>
    /// <returns>The <see cref="Tenant"/> object representing the parent tenant if found; null if no parent tenant exists.</returns>
    Task<Tenant?> GetParentTenant(string tenantCode, CancellationToken cancellationToken = default);
}
