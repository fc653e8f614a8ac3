namespace TELTATRO.Common.Configuration;

/// <summary>
///     Configuration settings for retrieving API Tenant Query information
/// </summary>
public class TenancyClientConfiguration : ITenancyClientConfiguration
{
    /// <summary>
    /// Settings for the tenant query; only ApplicationTenantArea may be null.
    /// </summary>
    public virtual string? ApplicationTenantArea { get; set; }
    public virtual string TenantConfigurationQueryUrl { get; set; }
    public virtual string TenantConfigurationQueryAccessKey { get; set; }
}
