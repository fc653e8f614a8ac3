/*
 * Describes a tenant's link to an external provider's tenant and organization; ToString shows only
 * name, provider and tags.
 */
namespace TELTATRO.Common.Tenancy;
public class ExternalIntegrationConfiguration
{
    public string Name { get; set; }
    public string Provider { get; set; }
    public string ExternalTenantID { get; set; }
    public string ExternalOrganizationID { get; set; }
    public string Tags { get; set; }
    public string ExternalTenantAdminAccount { get; set; }

    public override string ToString() => $"{Name}|{Provider}|{Tags}";
}
