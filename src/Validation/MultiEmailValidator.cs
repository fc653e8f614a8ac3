/*
 * Validates a list of e-mail addresses separated by commas, semicolons or whitespace. It splits
 * the list into tokens and checks each one with the single-address validator.
 */
namespace TELTATRO.Common.Validation;

public static class MultiEmailValidator
{
    private const string NoEmailFoundMessage = "The list does not contain any valid email address!";

    public static (bool IsValid, string error) IsValid(string input)
    {
        var tokens = MultiEmailParser.SplitIntoTokens(input);
        if (tokens.Length == 0)
            return (false, NoEmailFoundMessage);

        foreach (var token in tokens)
        {
            // Stops at the first invalid token and returns that token's error.
            var (valid, error) = BasicEmailValidator.IsValid(token);
            if (!valid)
                return (false, error);
        }

        return (true, null);
    }
}
