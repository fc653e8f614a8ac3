using System.Text;

namespace TELTATRO.Common.Validation;

/// <summary>
/// Splits a multi-email input string into individual tokens using an RFC 5322 display-name
/// aware grammar. Commas and semicolons separate addresses; whitespace inside a quoted
/// display name is preserved verbatim (e.g. "John Doe" &lt;jdoe@example.com&gt;); whitespace
/// inside an address (e.g. a@b.com c@d.com) terminates a token.
/// </summary>
internal static class MultiEmailParser
{
    /// <summary>
    /// Null or empty input gives an empty array. Tokens are trimmed and empty ones dropped, so
    /// ",;," also gives none. Quotes and angle brackets stay in the token text.
    /// </summary>
    internal static string[] SplitIntoTokens(string input)
    {
        if (string.IsNullOrEmpty(input)) return Array.Empty<string>();

        var tokens = new List<string>();
        var currentToken = new StringBuilder();
        bool inQuotedString = false;
        bool inAngleBracket = false;
        bool completedBracket = false;
        bool hasBareAddress = false;

        void Flush()
        {
            var trimmed = currentToken.ToString().Trim();
            if (trimmed.Length > 0) tokens.Add(trimmed);
            currentToken.Clear();
            // Cleared so that the next token can again keep spaces before a display name.
            completedBracket = false;
            hasBareAddress = false;
        }

        for (int i = 0; i < input.Length; i++)
        {
            char c = input[i];

            if (inQuotedString)
            {
                currentToken.Append(c);
                // Inside quotes, separators, brackets and whitespace are all kept. There is no
                // escape handling, so the next '"' always ends the string.
                if (c == '"') inQuotedString = false;
                continue;
            }

            if (c == '"')
            {
                inQuotedString = true;
                currentToken.Append(c);
                continue;
            }

            if (c == '<')
            {
                inAngleBracket = true;
                currentToken.Append(c);
                continue;
            }

            if (c == '>')
            {
                inAngleBracket = false;
                completedBracket = true;
                currentToken.Append(c);
                continue;
            }

            // Separators inside <...> do not split. An unclosed '<' keeps the rest of the input in
            // one token.
            if (!inAngleBracket && (c == ',' || c == ';'))
            {
                Flush();
                continue;
            }

            if (!inAngleBracket && char.IsWhiteSpace(c))
            {
                // Whitespace before a display name or an angle-bracketed address is kept
                // as a space within the token (e.g. John Doe <jdoe@example.com>). We peek
                // ahead: if a '"' or '<' follows in the run up to the next ','/';',
                // preserve it, unless the token already holds a bare address. Otherwise it
                // separates two addresses (e.g. "a@b.com c@d.com", "a@b.com John <j@d.com>").
                if (currentToken.Length > 0)
                {
                    if (!completedBracket && !hasBareAddress && RestOfRunContainsDisplayNameStart(input, i + 1))
                    {
                        currentToken.Append(' ');
                    }
                    else
                    {
                        Flush();
                    }
                }
                continue;
            }

            if (c == '@' && !inAngleBracket) hasBareAddress = true;
            currentToken.Append(c);
        }

        Flush();
        return tokens.ToArray();
    }

    private static bool RestOfRunContainsDisplayNameStart(string input, int startIndex)
    {
        for (int j = startIndex; j < input.Length; j++)
        {
            char d = input[j];
            if (d == '"' || d == '<') return true;
            if (d == ',' || d == ';') return false;
        }
        return false;
    }
}
