/*
 * Declares the tenant area, query URL and access key used for tenant configuration lookups.
 */
namespace TELTATRO.Common.Configuration;

public interface ITenancyClientConfiguration
{
    string? ApplicationTenantArea { get; set; }
    string TenantConfigurationQueryUrl { get; set; }
    string TenantConfigurationQueryAccessKey { get; set; }
}
