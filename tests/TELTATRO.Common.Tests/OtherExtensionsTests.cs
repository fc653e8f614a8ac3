using Humanizer;
using TELTATRO.Common.OtherExtensions;
using Xunit;

namespace TELTATRO.Common.Tests;

public class OtherExtensionsTests
{
    [Fact]
    public void HumanizeAndPreserveSpecialCharacters_KeepsBracketsAndSpaces()
    {
        Assert.Equal("Some Title (My Value)", "SomeTitle (myValue)".HumanizeAndPreserveSpecialCharacters(LetterCasing.Title));
    }

    [Fact]
    public void GetBestRelevantMessage_AddsTheDatabaseActionWhenAskedAndTheReturnedMessageNamesADatabaseFault()
    {
        var exception = new Exception("A task was canceled: connect timeout");

        Assert.EndsWith(" Suggested Action: We're experiencing issues connecting to our database. Please contact IT support to ensure the database server is operational.",
            exception.GetBestRelevantMessage(true));
        Assert.Equal("A task was canceled: connect timeout ", exception.GetBestRelevantMessage());
    }
}
