using System.Net.Mail;

namespace TELTATRO.Common.Validation;

public static class BasicEmailValidator
{
    /// <summary>
    /// Returns (true, null) on success, and the same input-quoting message for every failure.
    /// MailAddress is only built after the single-token and display-name checks pass.
    /// </summary>
    public static (bool IsValid, string error) IsValid(string input)
    {
        // Empty or whitespace is invalid
        if (string.IsNullOrWhiteSpace(input))
            return (false, GetErrorMessage(input));

        // "foo@bar.baz, qux@quux" must fail — reject multi-address input.
        // "John <a@b.c> Jane <d@e.f>" must fail — reject multi-display-name input.
        if (MultiEmailParser.SplitIntoTokens(input).Length != 1)
            return (false, GetErrorMessage(input));

        // An angle-bracketed address must be preceded by a display name.
        if (!HasDisplayNameBeforeAddress(input))
            return (false, GetErrorMessage(input));

        string domain;
        try
        {
            // For empty text MailAddress throws ArgumentException, for malformed text
            // FormatException; both become an ordinary invalid result.
            var addr = new MailAddress(input);
            domain = addr.Host;
        }
        catch (FormatException) 
        {
            return (false, GetErrorMessage(input));
        }
        catch (ArgumentException)
        {
            return (false, GetErrorMessage(input));
        }

        if (!IsDottedDomainName(domain))
            return (false, GetErrorMessage(input));

        return (true, null);
    }

    private static string GetErrorMessage(string input) 
    {
        return $"'{input}' is not a valid e-mail address";
    }

    // .NET's MailAddress accepts an empty displayName for "<a@b.c>". We require a
    // non-empty quoted or bare display name before the '<'.
    private static bool HasDisplayNameBeforeAddress(string input)
    {
        var lt = input.IndexOf('<');
        if (lt < 0) return true; // bare address without angle brackets is allowed
        var prefix = input.Substring(0, lt).Trim();
        if (prefix.Length >= 2 && prefix[0] == '"' && prefix[^1] == '"')
            prefix = prefix.Substring(1, prefix.Length - 2).Trim();
        return prefix.Length > 0;
    }

    // .NET's MailAddress accepts forms that also match IP literals like [127.0.0.1].
    // A proper dotted domain name has at least two non-empty labels separated by dots
    // and doesn't start/end with a dot.
    private static bool IsDottedDomainName(string host)
    {
        if (string.IsNullOrEmpty(host)) return false;
        if (host[0] == '[') return false;          // IP literal
        if (host[0] == '.' || host[^1] == '.') return false;
        // e.g. "mail.example.com" passes; "localhost" and "a..b" fail.
        return host.Contains('.') && !host.Contains("..");
    }
}
