/*
 * Pins the contract of the e-mail validators: IsValid returns a (valid, error) tuple with a null
 * error on success, and the IsValidEmail extension must agree with BasicEmailValidator.
 * MultiEmailValidator checks each list entry and reports the first failing entry's message.
 */
using TELTATRO.Common.OtherExtensions;
using TELTATRO.Common.Validation;
using Xunit;

namespace TELTATRO.Common.Tests;

public class ValidationTests
{
    [Fact]
    public void MultiEmailValidator_AcceptsAMixedList()
    {
        // Entries here are separated by semicolon, comma or plain space, and a quoted display name
        // may itself contain a comma.
        var (isValid, error) = MultiEmailValidator.IsValid("\"Lee, Ann\" <ann@example.com>; bob@example.com, Carl Berg <carl@example.com> dan@example.com");

        Assert.True(isValid);
        Assert.Null(error);
    }

    [Theory]
    [InlineData("ann@example.com")]
    [InlineData("Ann Lee <ann@example.com>")]
    [InlineData("\"Lee, Ann\" <ann@example.com>")]
    public void BasicEmailValidator_AcceptsBareAndDisplayNameForms(string input)
    {
        Assert.Equal((true, null), BasicEmailValidator.IsValid(input));
        Assert.True(input.IsValidEmail());
    }

    [Theory]
    [InlineData("<ann@example.com>")]
    [InlineData("ann@localhost")]
    [InlineData("ann@[127.0.0.1]")]
    [InlineData("ann@example.com bob@example.com")]
    [InlineData("ann@example.com Bob Lee <bob@example.com>")]
    [InlineData("ann.example.com")]
    public void BasicEmailValidator_RejectsWithTheInputQuoted(string input)
    {
        // Two addresses in one string fail here, so only MultiEmailValidator accepts lists.
        Assert.Equal((false, $"'{input}' is not a valid e-mail address"), BasicEmailValidator.IsValid(input));
        Assert.False(input.IsValidEmail());
    }

    [Theory]
    [InlineData("ann@example.com; bob@localhost", "'bob@localhost' is not a valid e-mail address")]
    [InlineData(" ,; ", "The list does not contain any valid email address!")]
    public void MultiEmailValidator_ReportsTheFirstBadAddressOrAnEmptyList(string input, string expectedError)
    {
        Assert.Equal((false, expectedError), MultiEmailValidator.IsValid(input));
    }
}
