using TELTATRO.Common.Tenancy;
using Xunit;

namespace TELTATRO.Common.Tests;

public class TenancyTests
{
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
        var error = await Assert.ThrowsAsync<ArgumentException>(() => catalog.GetTenantByCode("nobody"));

        Assert.Equal("t1", tenant!.Code);
        Assert.StartsWith("Could not find tenant 'nobody'", error.Message);
    }

    [Fact]
    public void SetTenants_RejectsAnInvalidTenantAndDuplicateCodes()
    {
        var catalog = new WritableTenantCatalog();

        Assert.Throws<ArgumentException>(() => catalog.SetTenants(new[] { NewTenant("t1"), NewTenant("") }));
        var duplicate = Assert.Throws<Exception>(() => catalog.SetTenants(new[] { NewTenant("t1"), NewTenant("t1") }));

        Assert.StartsWith("Multiple tenants have the same code", duplicate.Message);
    }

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
}
