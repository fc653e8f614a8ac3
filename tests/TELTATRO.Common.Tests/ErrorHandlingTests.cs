/*
 * Checks how HTTP replies become typed results or service exceptions. The Reply helper builds a
 * JSON reply tied to a GET request on RequestUri, so each error can be checked for the request it
 * names. A success body is deserialized into the model; a 404 becomes NotFoundServiceException,
 * and the 400, 500 and 502 replies here become GeneralServiceException with FriendlyMessage taken
 * from whichever body shape is recognised and the status reason phrase as the fallback. The last
 * tests build exceptions directly and check how their message texts are joined and masked.
 */
using System.Net;
using System.Text;
using TELTATRO.Common.ErrorHandling;
using TELTATRO.Common.ErrorHandling.Exceptions;
using TELTATRO.Common.OtherExtensions;
using Xunit;

namespace TELTATRO.Common.Tests;

public class ErrorHandlingTests
{
    private const string RequestUri = "https://orders.example.com/api/orders/7";

    public class Order
    {
        public string Name { get; set; } = "";
        public decimal Total { get; set; }
    }

    private static HttpResponseMessage Reply(HttpStatusCode status, string body) => new HttpResponseMessage(status)
    {
        Content = new StringContent(body, Encoding.UTF8, "application/json"),
        RequestMessage = new HttpRequestMessage(HttpMethod.Get, RequestUri)
    };

    [Fact]
    public async Task ReturnTModelOrThrowServiceException_GivesTheModelOnSuccess()
    {
        var order = await Reply(HttpStatusCode.OK, "{\"Name\":\"Desk\",\"Total\":12.5}").ReturnTModelOrThrowServiceException<Order>();

        Assert.Equal("Desk", order.Name);
        Assert.Equal(12.5m, order.Total);
    }

    [Fact]
    public async Task NotFound_GivesNotFoundServiceExceptionWithTheRequestUri()
    {
        var error = await Assert.ThrowsAsync<NotFoundServiceException>(() =>
            Reply(HttpStatusCode.NotFound, "{}").EnsureSuccessStatusCodeOrThrowServiceException());

        Assert.Equal(RequestUri, error.ServiceErrorResponse.Request);
    }

    /// <summary>
    /// Four body shapes for a 500: a serialized GeneralServiceException, a serialized
    /// ServiceErrorResponse, an error object whose ExceptionMessage "Disk full" is preferred over
    /// its generic Message, and HTML that isn't JSON, for which the reason phrase "Internal Server
    /// Error" is used.
    /// </summary>
    public static TheoryData<string, string> ErrorBodies => new()
    {
        { new GeneralServiceException("Order is locked", "row 7", "Wait", "PUT /orders/7").ToJson(), "Order is locked" },
        { new ServiceErrorResponse { FriendlyMessage = "Stock is short", Timestamp = DateTime.UtcNow }.ToJson(), "Stock is short" },
        { "{\"Message\":\"An error has occurred.\",\"ExceptionMessage\":\"Disk full\",\"ExceptionType\":\"System.IO.IOException\",\"StackTrace\":\"at Save()\"}", "Disk full" },
        { "<html>Server on fire</html>", "Internal Server Error" }
    };

    [Theory]
    [MemberData(nameof(ErrorBodies))]
    public async Task ErrorBody_GivesAGeneralServiceExceptionWithItsText(string body, string friendlyMessage)
    {
        var error = await Assert.ThrowsAsync<GeneralServiceException>(() =>
            Reply(HttpStatusCode.InternalServerError, body).ReturnTModelOrThrowServiceException<Order>());

        Assert.Equal(friendlyMessage, error.ServiceErrorResponse.FriendlyMessage);
    }

    [Fact]
    public async Task ProblemDetailsBody_KeepsTitleAndErrors()
    {
        // A problem-details body: its title becomes FriendlyMessage and its errors object, field
        // name to messages, becomes ResponseErrors, while Request still holds the URI.
        const string body = "{\"type\":\"https://tools.ietf.org/html/rfc9110#section-15.5.1\",\"title\":\"One or more validation errors occurred.\"," +
                            "\"status\":400,\"traceId\":\"00-4bf92f-01\",\"errors\":{\"Name\":[\"The Name field is required.\"]}}";

        var error = await Assert.ThrowsAsync<GeneralServiceException>(() =>
            Reply(HttpStatusCode.BadRequest, body).EnsureSuccessStatusCodeOrThrowServiceException());

        Assert.Equal("One or more validation errors occurred.", error.ServiceErrorResponse.FriendlyMessage);
        Assert.Equal(new[] { "The Name field is required." }, error.ServiceErrorResponse.ResponseErrors["Name"]);
        Assert.Equal(RequestUri, error.ServiceErrorResponse.Request);
    }

    [Fact]
    public async Task UnknownBody_BecomesTheDebugMessage_CutWhenOver65535Characters()
    {
        var shortError = await Assert.ThrowsAsync<GeneralServiceException>(() =>
            Reply(HttpStatusCode.BadGateway, "upstream down").EnsureSuccessStatusCodeOrThrowServiceException());
        // 70000 characters exceed the limit, so the text is cut: 65520 "x" characters plus the
        // 14-character "...(truncated)" give the 65534 asserted below.
        var longError = await Assert.ThrowsAsync<GeneralServiceException>(() =>
            Reply(HttpStatusCode.BadGateway, new string('x', 70000)).EnsureSuccessStatusCodeOrThrowServiceException());

        // With plain text as the body, the reason phrase of 502 supplies FriendlyMessage and the
        // raw text goes unchanged to DebugMessage.
        Assert.Equal("Bad Gateway", shortError.ServiceErrorResponse.FriendlyMessage);
        Assert.Equal("upstream down", shortError.ServiceErrorResponse.DebugMessage);
        Assert.Equal(65534, longError.ServiceErrorResponse.DebugMessage.Length);
        Assert.EndsWith("x...(truncated)", longError.ServiceErrorResponse.DebugMessage);
    }

    [Fact]
    public void GeneralServiceException_MessageJoinsTheFieldsAndHidesSecrets()
    {
        // Every argument carries a secret (Password=, Pwd=, ApiKey= and one inside the parameter
        // dictionary) to show that masking reaches each part of the message.
        var error = new GeneralServiceException("Could not save Password=hunter2", "Server=db;Pwd=s3cret", "Try again",
            "https://orders.example.com/api?ApiKey=abc", new Dictionary<string, object> { ["Id"] = 5, ["Conn"] = "Password=x;Db=orders" });

        // Message puts the friendly text first, then the "Suggested Action:", "Request:" and
        // "Request Parameters:" lines, joined by newlines; parameters print as "Key: X, Value: Y"
        // separated by " | ", and the debug text is left out.
        var expected = string.Join(Environment.NewLine,
            "Could not save Password=******",
            "Suggested Action: Try again",
            "Request: https://orders.example.com/api?ApiKey=******",
            "Request Parameters: Key: Id, Value: 5 | Key: Conn, Value: Password=******;Db=orders");
        Assert.Equal(expected, error.Message);
        // MessageWithDebug adds a space, a newline and the masked debug text after Message.
        Assert.Equal(expected + " " + Environment.NewLine + "Server=db;Pwd=******", error.MessageWithDebug);
    }

    [Fact]
    public void GeneralServiceException_FromAReply_SaysWhatCouldNotBeDone()
    {
        var reply = new HttpResponseMessage(HttpStatusCode.Conflict)
        {
            Content = new ByteArrayContent(Encoding.UTF8.GetBytes("row is locked")),
            RequestMessage = new HttpRequestMessage(HttpMethod.Put, RequestUri)
        };

        var error = new GeneralServiceException(reply, "Save Order");

        // The action "Save Order" is lowercased into "Could not save order." and followed by two
        // spaces, "Response was:" and the body text.
        Assert.Equal("Could not save order.  Response was: row is locked", error.ServiceErrorResponse.FriendlyMessage);
        Assert.Equal("row is locked", error.ServiceErrorResponse.DebugMessage);
        Assert.StartsWith(RequestUri, error.ServiceErrorResponse.Request);
    }

    [Fact]
    public void SimpleFriendlyException_MessagePrefersTheFriendlyTextAndAddsASetSuggestedAction()
    {
        var withAction = new SimpleFriendlyException("Order is locked", "Wait a minute", "debug Pwd=x");
        var withoutAction = new SimpleFriendlyException("Order is locked", "", "debug");
        var debugOnly = new SimpleFriendlyException(null!, null!, "debug Pwd=x");

        // A set action follows the friendly text after two spaces and a newline; an empty action
        // adds nothing, and with no friendly text Message falls back to the debug text with its
        // secret masked.
        Assert.Equal("Order is locked  " + Environment.NewLine + "Suggested Action: Wait a minute", withAction.Message);
        Assert.Equal("Order is locked", withoutAction.Message);
        Assert.Equal("debug Pwd=******", debugOnly.Message);
    }
}
