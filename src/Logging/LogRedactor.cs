/*
 * Masks secret values in log text before it is written.
 */
using System.Text.RegularExpressions;

namespace TELTATRO.Common.Logging;

public static class LogRedactor
{
    private const string _redactedValue = "******";

    /// <summary>
    /// Replaces whatever follows "Key=", "Password=" or "Pwd=", in any case, up to a semicolon,
    /// comma, whitespace or quote. Example: "User=a;Pwd=x1;ApiKey=k" becomes
    /// "User=a;Pwd=******;ApiKey=******". Null or empty input is returned unchanged.
    /// </summary>
    private static readonly Regex _sensitiveDataRegex = new Regex(
        @"(?<=(?:Key|Password|Pwd)=)[^;,\s""']+",
        RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);

    public static string Redact(string logMessage)
    {
        if (string.IsNullOrEmpty(logMessage))
        {
            return logMessage;
        }

        return _sensitiveDataRegex.Replace(logMessage, _redactedValue);
    }
}
