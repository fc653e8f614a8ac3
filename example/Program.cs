/*
 * Loads two tenants into an in-memory catalog, finds a data store by tag and lists the parent's
 * subtenants, checks a mixed e-mail list, and turns a hand-built 500 reply into a service
 * exception whose best message is printed. The catalog must be filled by SetTenants before any
 * lookup, since every lookup reads the tenants it holds.
 */
using System.Net;
using System.Text;
using TELTATRO.Common.ErrorHandling;
using TELTATRO.Common.ErrorHandling.Exceptions;
using TELTATRO.Common.OtherExtensions;
using TELTATRO.Common.Tenancy;
using TELTATRO.Common.Validation;

// A calling program loads its tenants into the catalog and looks them up.
var catalog = new WritableTenantCatalog();
// The first tenant lists the second tenant's code in SubtenantCodes, and that list is what
// GetSubtenants follows further down.
catalog.SetTenants(new[]
{
    new Tenant
    {
        Code = "acme", Name = "Acme", Area = "Sales", Domain = "acme.example.com",
        SubtenantCodes = new[] { "acme-east" },
        DataStoreConfigurations = new Dictionary<string, DataStoreConfiguration>
        {
            ["main"] = new DataStoreConfiguration { Name = "main", Tags = "Core,Reports", Type = "MSSQL" }
        }
    },
    new Tenant { Code = "acme-east", Name = "Acme East", Area = "Sales", Domain = "east.acme.example.com" }
});

// "Core" matches one entry of the comma-separated Tags "Core,Reports", so the "main" store is the
// one returned.
var store = await catalog.GetDataStoreConfiguration("acme", "Core");
Console.WriteLine($"Data store tagged Core: {store}");
var subtenants = await catalog.GetSubtenants("acme");
Console.WriteLine($"Subtenants of acme: {subtenants.Select(t => t.Code).ToCsv()}");

// An e-mail list as a user typed it.
var (isValid, error) = MultiEmailValidator.IsValid("\"Ann Lee\" <ann@acme.example.com>; bob@acme.example.com, not-an-address");
Console.WriteLine($"E-mail list valid: {isValid} ({error})");

// A 500 reply whose body is a serialized ServiceErrorResponse.
var body = new ServiceErrorResponse
{
    FriendlyMessage = "The order could not be saved.",
    DebugMessage = "Connection string Password=secret rejected",
    Timestamp = DateTime.UtcNow
}.ToJson();
// RequestMessage is set so the exception thrown below can record which request failed.
var reply = new HttpResponseMessage(HttpStatusCode.InternalServerError)
{
    Content = new StringContent(body, Encoding.UTF8, "application/json"),
    RequestMessage = new HttpRequestMessage(HttpMethod.Post, "https://orders.example.com/api/orders")
};

try
{
    // A non-success status makes this throw instead of returning a model, and the body is read
    // back as the ServiceErrorResponse serialized above.
    await reply.ReturnTModelOrThrowServiceException<object>();
}
catch (GeneralServiceException ex)
{
    Console.WriteLine($"Service error: {ex.GetBestRelevantMessage()}");
}
