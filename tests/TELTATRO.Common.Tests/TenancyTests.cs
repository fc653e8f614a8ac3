/*
 * Checks WritableTenantCatalog and Tenant. NewCatalog shortens the retry delay and attempt timeout
 * before loading tenants, so lookups that miss and retry end quickly. NewFamilyCatalog gives a
 * parent t1 with subtenants t1-east and t1-west plus a separate t2, and NewStoreCatalog gives t1
 * one data store, one event store and one integration, and t2 two data stores. The tests cover
 * code lookups, SetTenants validation, code rules, parent and subtenant links, reloading on a
 * miss, Tenant.Validate and store and integration lookups.
 */
using TELTATRO.Common.Tenancy;
using Xunit;

namespace TELTATRO.Common.Tests;

public class TenancyTests
{
    /// <summary>
    /// Area, Domain and Name are filled because Validate rejects any of them empty.
    /// </summary>
    private static Tenant NewTenant(string code, params string[] subtenantCodes) => new Tenant
    {
        Code = code,
        Area = "Operations",
        Domain = code + ".example.com",
        Name = "Tenant " + code,
        SubtenantCodes = subtenantCodes
    };

    private static WritableTenantCatalog NewCatalog(params Tenant[] tenants)
    {
        var catalog = new WritableTenantCatalog();
        // A 1 ms delay and a 500 ms attempt timeout keep the miss-and-retry path short in the
        // tests that look up unknown codes.
        catalog.SetRetryDelayFactory(_ => TimeSpan.FromMilliseconds(1));
        catalog.SetAttemptTimeoutFactory(() => TimeSpan.FromMilliseconds(500));
        catalog.SetTenants(tenants);
        return catalog;
    }

    private static WritableTenantCatalog NewFamilyCatalog() =>
        NewCatalog(NewTenant("t1", "t1-east", "t1-west"), NewTenant("t1-east"), NewTenant("t1-west"), NewTenant("t2"));

    [Fact]
    public async Task GetTenantByCode_TrimsAndIgnoresCase_AndThrowsForAnUnknownCode()
    {
        var catalog = NewFamilyCatalog();

        var tenant = await catalog.GetTenantByCode("  T1 ");
        // An unknown code throws ArgumentException once the lookup gives up, which the short
        // delays above keep quick.
        var error = await Assert.ThrowsAsync<ArgumentException>(() => catalog.GetTenantByCode("nobody"));

        Assert.Equal("t1", tenant!.Code);
        Assert.StartsWith("Could not find tenant 'nobody'", error.Message);
    }

    [Fact]
    public void SetTenants_RejectsAnInvalidTenantAndDuplicateCodes()
    {
        var catalog = new WritableTenantCatalog();

        // A tenant with an empty code fails Validate with ArgumentException; duplicate codes, even
        // differing only in case, throw a plain Exception, which Assert.Throws matches by exact
        // type.
        Assert.Throws<ArgumentException>(() => catalog.SetTenants(new[] { NewTenant("t1"), NewTenant("") }));
        var duplicate = Assert.Throws<Exception>(() => catalog.SetTenants(new[] { NewTenant("t1"), NewTenant("t1") }));
        Assert.Throws<Exception>(() => catalog.SetTenants(new[] { NewTenant("t1"), NewTenant("T1") }));

        Assert.StartsWith("Multiple tenants have the same code", duplicate.Message);
    }

    /// <summary>
    /// "*" matches every tenant, "parent:*" the parent and its subtenants, "parent:sub" only that
    /// subtenant, a bare code one tenant, and "*" with a suffix a pattern; matching ignores case
    /// and results come out in the order the tenants were loaded.
    /// </summary>
    [Theory]
    [InlineData("*", "t1,t1-east,t1-west,t2")]
    [InlineData("t1:*", "t1,t1-east,t1-west")]
    [InlineData("T1:T1-WEST", "t1-west")]
    [InlineData("t2", "t2")]
    [InlineData("*-EAST", "t1-east")]
    public async Task GetTenantsByTenantCodeRule_FollowsEachRuleForm(string rule, string expectedCodes)
    {
        var tenants = await NewFamilyCatalog().GetTenantsByTenantCodeRule(rule);

        Assert.Equal(expectedCodes, string.Join(",", tenants.Select(t => t.Code)));
    }

    [Fact]
    public async Task GetSubtenantsAndGetParentTenant_FollowTheSubtenantCodes()
    {
        var catalog = NewFamilyCatalog();

        // Subtenants come back in SubtenantCodes order; GetParentTenant finds the tenant whose
        // SubtenantCodes hold the given code, ignoring case, and gives null when none does.
        var subtenants = await catalog.GetSubtenants("t1");
        var parent = await catalog.GetParentTenant("T1-East");
        var noParent = await catalog.GetParentTenant("t2");

        Assert.Equal(new[] { "t1-east", "t1-west" }, subtenants.Select(t => t.Code));
        Assert.Equal("t1", parent!.Code);
        Assert.Null(noParent);
    }

    [Fact]
    public async Task GetTenantByCode_OnAMissCallsTheReloadHandlerAndFindsTheTenantItAdded()
    {
        var catalog = NewCatalog(NewTenant("t1"));
        var reloads = 0;
        // On a miss the catalog calls this handler; it reloads with a list that includes "late",
        // the lookup retried after it finds the tenant, and the handler runs once in all.
        catalog.SetReloadTenantsHandler(_ =>
        {
            reloads++;
            catalog.SetTenants(new[] { NewTenant("t1"), NewTenant("late") });
            return Task.CompletedTask;
        });

        var tenant = await catalog.GetTenantByCode("late");

        Assert.Equal("late", tenant!.Code);
        Assert.Equal(1, reloads);
    }

    [Fact]
    public async Task DisableTenantObjectsRetrievalRetries_MakesOneLookupAndNoReload()
    {
        var catalog = NewCatalog(NewTenant("t1"));
        // With retries disabled the miss throws at once: no retry and no call to the reload
        // handler.
        catalog.DisableTenantObjectsRetrievalRetries = true;
        var reloads = 0;
        catalog.SetReloadTenantsHandler(_ =>
        {
            reloads++;
            return Task.CompletedTask;
        });

        await Assert.ThrowsAsync<ArgumentException>(() => catalog.GetTenantByCode("late"));

        Assert.Equal(0, reloads);
    }

    /// <summary>
    /// Each row breaks one rule: blank code, a code containing ":" or "*", empty area, blank
    /// domain, empty name.
    /// </summary>
    [Theory]
    [InlineData(" ", "Operations", "t1.example.com", "Tenant t1")]
    [InlineData("t1:s1", "Operations", "t1.example.com", "Tenant t1")]
    [InlineData("t*", "Operations", "t1.example.com", "Tenant t1")]
    [InlineData("t1", "", "t1.example.com", "Tenant t1")]
    [InlineData("t1", "Operations", " ", "Tenant t1")]
    [InlineData("t1", "Operations", "t1.example.com", "")]
    public void Validate_RejectsAnEmptyOrForbiddenField(string code, string area, string domain, string name)
    {
        var tenant = new Tenant { Code = code, Area = area, Domain = domain, Name = name };

        Assert.Throws<ArgumentException>(tenant.Validate);
    }

    [Fact]
    public void Validate_RejectsAStoreOrIntegrationWithAnEmptyName()
    {
        var withStore = NewTenant("t1");
        withStore.DataStoreConfigurations = new Dictionary<string, DataStoreConfiguration> { ["main"] = new DataStoreConfiguration { Name = "" } };
        var withEventStore = NewTenant("t1");
        withEventStore.EventStoreConfigurations = new Dictionary<string, EventStoreConfiguration> { ["events"] = new EventStoreConfiguration() };
        var withIntegration = NewTenant("t1");
        withIntegration.ExternalIntegrations = new Dictionary<string, ExternalIntegrationConfiguration> { ["crm"] = new ExternalIntegrationConfiguration() };

        // A store or integration whose Name is empty or unset throws ArgumentNullException rather
        // than ArgumentException, and a tenant with no stores passes.
        Assert.Throws<ArgumentNullException>(withStore.Validate);
        Assert.Throws<ArgumentNullException>(withEventStore.Validate);
        Assert.Throws<ArgumentNullException>(withIntegration.Validate);
        NewTenant("t1").Validate();
    }

    [Fact]
    public void SubtenantCodes_DropsDuplicatesAndIsNeverNull()
    {
        // Duplicate codes are dropped keeping first-seen order, null is replaced with an empty
        // list, and a new tenant has no subtenants.
        Assert.Equal(new[] { "a", "b" }, NewTenant("t1", "a", "b", "a").SubtenantCodes);
        Assert.Empty(new Tenant { SubtenantCodes = null! }.SubtenantCodes);
        Assert.False(new Tenant().HasSubtenants);
    }

    /// <summary>
    /// "SQL" and "mssql" both count as MsSQL, type names match ignoring case, and "Oracle" matches
    /// none; concatenating the names of the checks that pass shows each row matches at most one
    /// check.
    /// </summary>
    [Theory]
    [InlineData("SQL", "MsSQL")]
    [InlineData("mssql", "MsSQL")]
    [InlineData("MySql", "MySQL")]
    [InlineData("Excel", "Excel")]
    [InlineData("InMemory", "InMemory")]
    [InlineData("Oracle", "")]
    public void DataStoreTypeChecks_RecogniseTheirType(string type, string expected)
    {
        var store = new DataStoreConfiguration { Name = "main", Type = type };
        var matches = new[]
        {
            store.IsMsSQL() ? "MsSQL" : null, store.IsMySQL() ? "MySQL" : null,
            store.IsExcel() ? "Excel" : null, store.IsInMemory() ? "InMemory" : null
        };

        Assert.Equal(expected, string.Concat(matches));
    }

    private static WritableTenantCatalog NewStoreCatalog()
    {
        var single = NewTenant("t1");
        // Tags are a comma-separated list; t1 has one store of each kind so it can be found
        // without a tag, while t2's two stores make a tagless lookup ambiguous.
        single.DataStoreConfigurations = new Dictionary<string, DataStoreConfiguration>
        {
            ["main"] = new DataStoreConfiguration { Name = "main", Tags = "Core,Reports", Type = "MSSQL" }
        };
        single.EventStoreConfigurations = new Dictionary<string, EventStoreConfiguration>
        {
            ["events"] = new EventStoreConfiguration { Name = "events", Tags = "Audit", Type = "Kafka" }
        };
        single.ExternalIntegrations = new Dictionary<string, ExternalIntegrationConfiguration>
        {
            ["rev"] = new ExternalIntegrationConfiguration { Name = "Revenue1", Provider = "Ledger" }
        };
        var multiple = NewTenant("t2");
        multiple.DataStoreConfigurations = new Dictionary<string, DataStoreConfiguration>
        {
            ["read"] = new DataStoreConfiguration { Name = "read", Tags = "db-read", Type = "MYSQL" },
            ["write"] = new DataStoreConfiguration { Name = "write", Tags = "db-write", Type = "MYSQL" }
        };
        return NewCatalog(single, multiple);
    }

    [Fact]
    public async Task GetDataStoreConfiguration_FindsAStoreByTagOrAsTheOnlyStore()
    {
        var catalog = NewStoreCatalog();

        // A tag must equal a whole entry of the list: "Core" matches, "Report" doesn't match
        // "Reports", and an empty tag returns the only store; with two stores and no tag, t2
        // throws InvalidOperationException.
        Assert.Equal("main", (await catalog.GetDataStoreConfiguration(" T1 ", "Core"))!.Name);
        Assert.Equal("main", (await catalog.GetDataStoreConfiguration("t1", ""))!.Name);
        Assert.Null(await catalog.GetDataStoreConfiguration("t1", "Archive"));
        Assert.Null(await catalog.GetDataStoreConfiguration("t1", "Report"));
        await Assert.ThrowsAsync<InvalidOperationException>(() => catalog.GetDataStoreConfiguration("t2", ""));
    }

    [Fact]
    public async Task StoreLookups_FindByNameAcrossTenantsAndAnswerTheHasForms()
    {
        var catalog = NewStoreCatalog();

        // The one-argument forms look up by store name across all tenants, ignoring case, and
        // throw ArgumentException when no tenant has it.
        Assert.Equal("db-write", (await catalog.GetDataStoreConfiguration("WRITE"))!.Tags);
        Assert.Equal("Kafka", (await catalog.GetEventStoreConfiguration("events"))!.Type);
        Assert.Equal("events", (await catalog.GetEventStoreConfiguration("t1", "Audit"))!.Name);
        Assert.True(await catalog.HasDataStoreConfiguration("t2", "db-read"));
        // HasDataStoreConfiguration with an empty tag is true for t2, although the matching Get
        // throws for its two stores.
        Assert.True(await catalog.HasDataStoreConfiguration("t2", ""));
        Assert.False(await catalog.HasDataStoreConfiguration("t2", "Core"));
        Assert.True(await catalog.HasEventStoreConfiguration("t1", ""));
        // t2 has no event stores, so any tag gives false.
        Assert.False(await catalog.HasEventStoreConfiguration("t2", "Audit"));
        await Assert.ThrowsAsync<ArgumentException>(() => catalog.GetDataStoreConfiguration("nowhere"));
    }

    [Fact]
    public async Task GetExternalIntegration_FindsByNameIgnoringCase()
    {
        var catalog = NewStoreCatalog();

        // Integrations are found by their Name "Revenue1", not the dictionary key "rev", with the
        // name trimmed and case ignored.
        Assert.Equal("Ledger", (await catalog.GetExternalIntegration("t1", " revenue1 "))!.Provider);
        Assert.True(await catalog.HasExternalIntegration("T1", "REVENUE1"));
        Assert.False(await catalog.HasExternalIntegration("t2", "Revenue1"));
    }
}
