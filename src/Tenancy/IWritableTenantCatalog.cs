namespace TELTATRO.Common.Tenancy;

/// <summary>
/// Represents a writable catalog of tenants, providing functionalities for managing tenant data
/// and configurations. This interface extends the functionalities of ITenantCatalog and introduces
/// methods to set tenants and register a reload handler.
/// </summary>
public interface IWritableTenantCatalog : ITenantCatalog
{
    /// <summary>
    /// Returns the catalog through its read-only ITenantCatalog interface.
    /// </summary>
    ITenantCatalog SetTenants(IEnumerable<Tenant> tenants);
    /// <summary>
    /// The handler receives a cancellation token.
    /// </summary>
    void SetReloadTenantsHandler(Func<CancellationToken, Task> reloadTenantsHandler);
}
