/*
 * Covers the logging helpers: LogRedactor masking secret values, log entries built from
 * LogMetaData, the text layout of ExceptionLogRequest, the empty check of BatchLogRequest and a
 * CommandResponse built from an exception.
 */
using TELTATRO.Common.Logging;
using TELTATRO.Common.Logging.LogEntryTypes;
using TELTATRO.Common.Logging.LogEntryTypes.Mobile;
using Xunit;

namespace TELTATRO.Common.Tests;

public class LoggingTests
{
    /// <summary>
    /// The label keeps its own case and only the value becomes six asterisks; the value ends at
    /// ";", a space, "," or a quote, so the text after it stays untouched, and null passes through
    /// as null.
    /// </summary>
    [Theory]
    [InlineData("Server=db;Password=hunter2;Db=orders", "Server=db;Password=******;Db=orders")]
    [InlineData("login pwd=abc ok", "login pwd=****** ok")]
    [InlineData("AccountKey=xyz,next \"Pwd=abc\"", "AccountKey=******,next \"Pwd=******\"")]
    [InlineData(null, null)]
    public void Redact_MasksSecretValuesAndKeepsTheirLabels(string? message, string? expected)
    {
        Assert.Equal(expected, LogRedactor.Redact(message!));
    }

    [Fact]
    public void TraceEventLog_TakesTheMetaDataAndAUtcTime()
    {
        var correlationId = Guid.NewGuid();
        var before = DateTime.UtcNow;

        // The tenant code " t1 " is trimmed to "t1", and the Guid is stored in its string form.
        var entry = new TraceEventLog("Order saved", LogMetaData.Create(" t1 ", correlationId, new[] { "orders" }));

        Assert.Equal("Order saved", entry.LogMessage);
        Assert.Equal("t1", entry.TenantCode);
        Assert.Equal(correlationId.ToString(), entry.CorrelationID);
        Assert.Equal(new[] { "orders" }, entry.Tags);
        Assert.Equal(DateTimeKind.Utc, entry.OccurredOn.Kind);
        // OccurredOn is taken in UTC at construction, so it falls between the time read before and
        // the time read after.
        Assert.InRange(entry.OccurredOn, before, DateTime.UtcNow);
    }

    [Fact]
    public void ExceptionLogRequest_ToStringLeavesOutEmptyLinesAndPrintsUnknown()
    {
        // With no tenant, device, correlation ID, tags or associated object, the header prints
        // UNKNOWN twice and those lines are dropped, while the blank separator lines stay.
        var bare = new ExceptionLogRequest { Message = "Crash", StackTrace = "at Main()" };
        var full = new ExceptionLogRequest
        {
            Message = "Crash", StackTrace = "at Main()", DeviceCode = "d-7", CorrelationID = "c-1",
            Tags = new[] { "ui", "sync" }, AssociatedObjectJson = "{\"Id\":7}"
        };

        Assert.Equal(string.Join(Environment.NewLine,
            "**** EXCEPTION Log for Tenant 'UNKNOWN' on Device 'UNKNOWN' ****", "", "Message: Crash", "", "", "Stack: at Main()", ""), bare.ToString());
        // ToString("t1") supplies the tenant for the header, and tags are joined with commas and
        // no spaces.
        Assert.Equal(string.Join(Environment.NewLine,
            "**** EXCEPTION Log for Tenant 't1' on Device 'd-7' ****", "", "Message: Crash", "Correlation ID: c-1", "Tags: ui,sync", "",
            "Associated Object: {\"Id\":7}", "", "Stack: at Main()", ""), full.ToString("t1"));
    }

    [Fact]
    public void BatchLogRequest_HasAnyLogsOnlyWithANonEmptyArray()
    {
        // A missing array and an empty one both count as no logs; a single trace is enough for
        // true.
        Assert.False(new BatchLogRequest().HasAnyLogs);
        Assert.False(new BatchLogRequest { Exceptions = Array.Empty<ExceptionLogRequest>() }.HasAnyLogs);
        Assert.True(new BatchLogRequest { Traces = new[] { new InfoLogRequest { Message = "started" } } }.HasAnyLogs);
    }

    [Fact]
    public void CommandResponse_FromErrorKeepsTheException()
    {
        var error = new InvalidOperationException("Queue is full");

        // The response keeps the very exception instance passed in and takes its message as
        // Message.
        var response = CommandResponse.FromError(error);

        Assert.False(response.WasSuccessful);
        Assert.Equal("Queue is full", response.Message);
        Assert.Same(error, response.Exception);
    }
}
