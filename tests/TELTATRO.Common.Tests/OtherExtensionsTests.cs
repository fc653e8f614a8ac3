/*
 * Tests the general-purpose extension methods: exception message helpers, string, number and phone
 * formatting, date rounding and time-zone conversion, case-insensitive dictionary lookups,
 * dotted-path reads, type names and checks, URI helpers and collection helpers. Each test feeds a
 * few inputs and asserts the exact output, so the expected strings pin down details such as
 * trailing spaces and separators.
 */
using Humanizer;
using Newtonsoft.Json.Linq;
using TELTATRO.Common.ErrorHandling;
using TELTATRO.Common.ErrorHandling.Exceptions;
using TELTATRO.Common.OtherExtensions;
using Xunit;

namespace TELTATRO.Common.Tests;

public class OtherExtensionsTests
{
    [Fact]
    public void HumanizeAndPreserveSpecialCharacters_KeepsBracketsAndSpaces()
    {
        // Humanizer splits "SomeTitle" and "myValue" into title-cased words while the space and
        // the brackets stay in place.
        Assert.Equal("Some Title (My Value)", "SomeTitle (myValue)".HumanizeAndPreserveSpecialCharacters(LetterCasing.Title));
    }

    [Fact]
    public void GetAllMessages_JoinsTheChainOrGivesAnInnerFriendlyException()
    {
        var plain = new Exception("Save failed", new InvalidOperationException("Disk full"));
        var friendly = new Exception("Save failed", new SimpleFriendlyException("Order is locked", "Wait", "row 7"));

        // With no friendly exception in the chain, GetAllMessages joins every message with the
        // separator; FromHierarchy walks the same chain by following InnerException until it is
        // null.
        Assert.Equal("Save failed|Disk full", plain.GetAllMessages("|"));
        // An inner SimpleFriendlyException takes over: the outer "Save failed" does not appear,
        // and the text comes from the friendly exception, ending with two separators.
        Assert.Equal("Order is locked|Suggested Action: Wait||", friendly.GetAllMessages("|"));
        Assert.Equal(new[] { "Save failed", "Disk full" }, plain.FromHierarchy(ex => ex.InnerException).Select(ex => ex.Message));
    }

    [Fact]
    public void GetBestRelevantMessage_SkipsGenericTextsAndUsesAServiceExceptionsFriendlyText()
    {
        var genericOuter = new Exception("Exception has been thrown by the target of an invocation.", new Exception("Disk full"));
        var genericInner = new Exception("Save failed", new NullReferenceException());
        var service = new Exception("Bad Request", new GeneralServiceException(new ServiceErrorResponse { FriendlyMessage = "Bad Request", DebugMessage = "Name is required" }));

        // Every result ends with a space; the outer text here is the generic reflection wrapper
        // message, so the inner "Disk full" is used instead.
        Assert.Equal("Disk full ", genericOuter.GetBestRelevantMessage());
        // The inner NullReferenceException carries only its default message, so the outer "Save
        // failed" is kept.
        Assert.Equal("Save failed ", genericInner.GetBestRelevantMessage());
        // When a GeneralServiceException is in the chain its friendly and debug texts are used,
        // joined by two spaces and a newline.
        Assert.Equal("Bad Request  " + Environment.NewLine + "Name is required ", service.GetBestRelevantMessage());
        // A null exception gives "Unknown error" rather than throwing, since an extension method
        // can be called on null.
        Assert.Equal("Unknown error", ((Exception)null!).GetBestRelevantMessage());
    }

    [Fact]
    public void GetBestRelevantMessage_AddsTheDatabaseActionWhenAskedAndTheReturnedMessageNamesADatabaseFault()
    {
        var exception = new Exception("A task was canceled: connect timeout");

        // Passing true appends the database suggested action when the message reads as a database
        // fault, as this timeout does; without true, or for "Disk full", only the message and its
        // trailing space come back.
        Assert.EndsWith(" Suggested Action: We're experiencing issues connecting to our database. Please contact IT support to ensure the database server is operational.",
            exception.GetBestRelevantMessage(true));
        Assert.Equal("A task was canceled: connect timeout ", exception.GetBestRelevantMessage());
        Assert.Equal("Disk full ", new Exception("Disk full").GetBestRelevantMessage(true));
    }

    [Theory]
    [InlineData("(555) 123-4567", "555-123-4567")]
    [InlineData("123.4567", "123-4567")]
    [InlineData("ext 12", "ext 12")]
    public void ToUSAFormattedPhone_FormatsTenAndSevenDigitsOnly(string input, string expected)
    {
        // Only 10-digit and 7-digit inputs are rewritten: "(555) 123-4567" has 10 digits and
        // becomes 3-3-4 groups, "123.4567" has 7 and becomes 3-4, and "ext 12" has 2 so it is
        // returned as given.
        Assert.Equal(expected, input.ToUSAFormattedPhone());
    }

    [Fact]
    public void StringHelpers_TidyText()
    {
        // RemoveExtraneousCommas drops the leading and trailing commas with their spaces, and
        // AppendUrlPath joins the two parts with one slash although both carry one.
        Assert.Equal("a,b", " ,a,b, ".RemoveExtraneousCommas());
        Assert.Equal("abc", " a b\tc\n".RemoveAllWhitespace());
        Assert.Equal("https://example.com/api/orders", "https://example.com/".AppendUrlPath("/api/orders"));
        Assert.Equal("a,b", new[] { "a", "b" }.ToCsv());
    }

    [Fact]
    public void ToBestNumberValue_GivesDecimalIntOrText()
    {
        // "1.50" comes back as the decimal 1.50, "42" as an int and non-numeric text as the string
        // itself; a blank string gives 0, and an empty one with isNullable: true gives null.
        Assert.Equal(1.50m, "1.50".ToBestNumberValue());
        Assert.Equal(42, "42".ToBestNumberValue());
        Assert.Equal("4x2", "4x2".ToBestNumberValue());
        Assert.Equal(0, " ".ToBestNumberValue());
        Assert.Null("".ToBestNumberValue(isNullable: true));
    }

    [Theory]
    [InlineData("[\"a\",1,\"b\"]", "a|???|b")]
    [InlineData("a, b,,c", "a|b|c")]
    public void ToArrayOfStrings_ReadsAJsonArrayOrACommaList(string input, string expected)
    {
        Assert.Equal(expected, string.Join("|", input.ToArrayOfStrings()));
    }

    [Fact]
    public void RoundUpAndTrim_KeepTheKind()
    {
        var time = new DateTime(2026, 3, 4, 10, 7, 30, DateTimeKind.Utc);

        // 10:07:30 rounds up to the next 15-minute mark, 10:15:00, while Trim drops everything
        // below a whole minute, giving 10:07:00; both keep DateTimeKind.Utc.
        var roundedUp = time.RoundUp(TimeSpan.FromMinutes(15));
        var trimmed = time.Trim(TimeSpan.TicksPerMinute);

        // The expected values have Unspecified kind, which DateTime equality ignores because it
        // compares ticks only, so Kind is checked separately.
        Assert.Equal(new DateTime(2026, 3, 4, 10, 15, 0), roundedUp);
        Assert.Equal(DateTimeKind.Utc, roundedUp.Kind);
        Assert.Equal(new DateTime(2026, 3, 4, 10, 7, 0), trimmed);
        Assert.Equal(DateTimeKind.Utc, trimmed.Kind);
    }

    [Fact]
    public void UsersLocalTime_ConvertsThroughAnIanaZone()
    {
        // New York is UTC-4 in July and UTC-5 in January, so 16:00 UTC becomes 12:00 local and
        // 9:00 local becomes 14:00 UTC.
        var local = new DateTime(2026, 7, 1, 16, 0, 0, DateTimeKind.Utc).ToUsersLocalTime("America/New_York");
        var utc = new DateTime(2026, 1, 15, 9, 0, 0, DateTimeKind.Unspecified).ToUTCFromUsersLocalTime("America/New_York");

        Assert.Equal(new DateTime(2026, 7, 1, 12, 0, 0), local);
        Assert.Equal(new DateTime(2026, 1, 15, 14, 0, 0), utc);
    }

    [Fact]
    public void IgnoreCaseLookups_FindKeysInAnyCase()
    {
        IDictionary<string, int> counts = new Dictionary<string, int> { ["Orders"] = 3 };

        Assert.True(counts.ContainsKeyIgnoreCase("ORDERS"));
        Assert.False(counts.ContainsKeyIgnoreCase("Invoices"));
        // A missing key gives the value type's default, 0, instead of throwing.
        Assert.Equal(3, counts.GetValueIgnoreCase("orders"));
        Assert.Equal(0, counts.GetValueIgnoreCase("invoices"));
    }

    public class Address
    {
        public string City { get; set; } = "";
    }

    /// <summary>
    /// The whole key "meta.source" matches even though it contains a dot; a path that stops at a
    /// dictionary ("order") or runs past a value ("order.id.x") gives null, and the integer 7 comes
    /// back as the text "7".
    /// </summary>
    [Theory]
    [InlineData("order.id", "7")]
    [InlineData("customer.name", "Ann")]
    [InlineData("address.City", "Oslo")]
    [InlineData("meta.source", "web")]
    [InlineData("order", null)]
    [InlineData("order.id.x", null)]
    public void GetNestedPropertyValue_FollowsADottedPath(string path, string? expected)
    {
        // Each top-level entry is a different container: a nested dictionary, a JObject, a plain
        // object read through its property, and a key that itself contains a dot.
        var data = new Dictionary<string, object>
        {
            ["order"] = new Dictionary<string, object> { ["id"] = 7 },
            ["customer"] = JObject.Parse("{\"name\":\"Ann\"}"),
            ["address"] = new Address { City = "Oslo" },
            ["meta.source"] = "web"
        };

        Assert.Equal(expected, data.GetNestedPropertyValue(path));
    }

    /// <summary>
    /// Nullable types get "?", generic arguments go in angle brackets separated by commas without
    /// spaces, and a two-dimensional array shows one comma inside its brackets.
    /// </summary>
    [Theory]
    [InlineData(typeof(int?), "Int32?")]
    [InlineData(typeof(Dictionary<string, List<int>>), "Dictionary<String,List<Int32>>")]
    [InlineData(typeof(decimal[,]), "Decimal[,]")]
    public void GetDisplayName_NamesNullableGenericAndArrayTypes(Type type, string expected)
    {
        Assert.Equal(expected, type.GetDisplayName());
    }

    [Fact]
    public void TypeChecks_RecogniseTheirTypes()
    {
        // The checks accept the nullable form of their type too; GetDefault gives 0 for a value
        // type and null for a reference type.
        Assert.True(typeof(double?).IsNumber());
        Assert.False(typeof(string).IsNumber());
        Assert.True(typeof(DateTime?).IsDateTime());
        Assert.True(typeof(bool).IsBoolean());
        Assert.True(typeof(decimal?).IsDecimal());
        Assert.True(typeof(string).IsString());
        Assert.True(typeof(Guid?).IsGuid());
        Assert.True(new { Id = 1 }.IsAnonymousType());
        Assert.False(new Address().IsAnonymousType());
        Assert.Equal(0, typeof(int).GetDefault());
        Assert.Null(typeof(string).GetDefault());
    }

    /// <summary>
    /// Only absolute URIs with the http or https scheme pass; ftp and a relative path fail.
    /// </summary>
    [Theory]
    [InlineData("https://example.com/api", true)]
    [InlineData("http://example.com", true)]
    [InlineData("ftp://example.com", false)]
    [InlineData("api/orders", false)]
    public void IsValidUri_AcceptsOnlyAbsoluteHttpAndHttps(string input, bool expected)
    {
        Assert.Equal(expected, input.IsValidUri());
    }

    [Fact]
    public void UriHelpers_BuildAndCheckUris()
    {
        Assert.Equal("api/orders", "api/orders".ToRelativeUri().ToString());
        // ToRelativeUri refuses an absolute URI with UriFormatException; EnsureLastSlash adds a
        // slash only when missing, and Append joins the segments onto the base with single
        // slashes, dropping the leading one from "/orders".
        Assert.Throws<UriFormatException>(() => "https://example.com/api".ToRelativeUri());
        Assert.Equal("https://example.com/api/", "https://example.com/api".EnsureLastSlash());
        Assert.Equal("https://example.com/api/", "https://example.com/api/".EnsureLastSlash());
        Assert.Equal("https://example.com/api", "https://example.com/api/".EnsureNoLastSlash());
        Assert.Equal("https://example.com/api/orders/7", new Uri("https://example.com/api/").Append("/orders", "7").AbsoluteUri);
    }

    [Fact]
    public void Swap_ExchangesTwoItems()
    {
        var list = new List<string> { "a", "b", "c" };

        list.Swap(0, 2);

        Assert.Equal(new[] { "c", "b", "a" }, list);
    }

    [Fact]
    public void IsNullOrEmpty_HandlesNullCollectionsAndLazySequences()
    {
        // A null sequence counts as empty without throwing, and lazy Where queries with no count
        // are handled as well.
        Assert.True(((IEnumerable<int>)null!).IsNullOrEmpty());
        Assert.True(new List<int>().IsNullOrEmpty());
        Assert.True(Enumerable.Range(1, 3).Where(i => i > 5).IsNullOrEmpty());
        Assert.False(Enumerable.Range(1, 3).Where(i => i > 2).IsNullOrEmpty());
    }
}
