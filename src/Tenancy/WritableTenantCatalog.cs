/*
 * Forwards SetTenants to the base TenantCatalog and returns this same instance for chaining.
 */
using System.Collections.Generic;

namespace TELTATRO.Common.Tenancy
{
	public class WritableTenantCatalog : TenantCatalog, IWritableTenantCatalog
	{
		public ITenantCatalog SetTenants(IEnumerable<Tenant> tenants)
		{
			base.SetTenants(tenants);
			return this;
		}
	}
}
