/*
 * Checks the JSON helpers: ToJson and FromJson with the shared settings, JsonEquals telling equal
 * and unequal objects apart, the camel-case and type-naming serializers, and reading a serialized
 * GeneralServiceException back with ToGeneralServiceException.
 */
using TELTATRO.Common.Configuration;
using TELTATRO.Common.ErrorHandling.Exceptions;
using TELTATRO.Common.OtherExtensions;
using TELTATRO.Common.Serialization;
using Newtonsoft.Json.Linq;
using Xunit;

namespace TELTATRO.Common.Tests;

public class SerializationTests
{
    public class Invoice
    {
        public AuthenticationType Authentication { get; set; }
        public decimal Amount { get; set; }
        public decimal Quantity { get; set; }
        public DateTime IssuedOn { get; set; }
        public List<string>? Lines { get; set; }
    }

    [Fact]
    public void ToJson_WritesWithTheHouseSettingsAndFromJsonReadsItBack()
    {
        var invoice = new Invoice
        {
            Authentication = AuthenticationType.ApiKey,
            Amount = 12.500m,
            Quantity = 3.0m,
            IssuedOn = new DateTime(2026, 3, 4, 5, 6, 7, DateTimeKind.Utc),
            Lines = new List<string> { "desk" }
        };

        var json = invoice.ToJson();
        var back = json.FromJson<Invoice>();

        // Enums are written by name, decimals lose trailing zeros (12.500 to 12.5, 3.0 to 3), and
        // a UTC DateTime is written in ISO form ending in "Z".
        Assert.Equal("{\"Authentication\":\"ApiKey\",\"Amount\":12.5,\"Quantity\":3,\"IssuedOn\":\"2026-03-04T05:06:07Z\",\"Lines\":[\"desk\"]}", json);
        // Reading back keeps DateTimeKind.Utc rather than turning the time into local time.
        Assert.Equal(DateTimeKind.Utc, back.IssuedOn.Kind);
        Assert.Equal(new[] { "desk" }, back.Lines);
        Assert.True(invoice.JsonEquals(back));
        Assert.False(invoice.JsonEquals(new Invoice()));
        // FromJson without a type argument gives a JObject for an object body.
        Assert.IsType<JObject>(invoice.ObjectToJson().FromJson());
    }

    [Fact]
    public void JsonHelpers_GiveNullOrDefaultForANullSource()
    {
        // A null source gives null from ToJson and the default, 0, from FromJson<int>; a JSON null
        // for a list stays null rather than becoming empty.
        Assert.Null(((object)null!).ToJson());
        Assert.Equal(0, ((string)null!).FromJson<int>());
        Assert.Null("{\"Lines\":null}".FromJson<Invoice>().Lines);
    }

    [Fact]
    public void ObjectToJsonConverters_CamelCaseAndTypeNames()
    {
        Assert.Equal("{\"firstName\":\"Ann\"}", new { FirstName = "Ann" }.ToCamelCaseJson());
        Assert.Equal("{\"FirstName\":\"Ann\"}", new { FirstName = "Ann" }.ObjectToJson());
        // ObjectToJson writes "$type" first with the assembly-qualified name for a named class,
        // but not for the anonymous object above.
        Assert.StartsWith("{\"$type\":\"TELTATRO.Common.Tests.SerializationTests+Invoice, TELTATRO.Common.Tests\"", new Invoice().ObjectToJson());
    }

    [Fact]
    public void ToGeneralServiceException_ReadsASerializedExceptionBack()
    {
        var json = new GeneralServiceException("Order is locked", "row 7", "Wait", "PUT /orders/7").ToJson();

        var back = json.ToGeneralServiceException();

        Assert.Equal("Order is locked", back!.ServiceErrorResponse.FriendlyMessage);
        Assert.Equal("row 7", back.ServiceErrorResponse.DebugMessage);
        Assert.Equal("PUT /orders/7", back.ServiceErrorResponse.Request);
    }

    [Fact]
    public void ToGeneralServiceException_GivesNullForNullAndAFailureForText()
    {
        var failure = "not json".ToGeneralServiceException();

        // The JSON literal "null" gives a null exception, while text that isn't JSON gives a
        // failure exception whose Request holds that text.
        Assert.Null("null".ToGeneralServiceException());
        Assert.Equal("Failed to deserialize exception", failure!.ServiceErrorResponse.FriendlyMessage);
        Assert.Equal("not json", failure.ServiceErrorResponse.Request);
    }
}
