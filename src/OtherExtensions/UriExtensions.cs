/*
 * Validates and normalizes URI strings. It checks for absolute http or https addresses, parses
 * strings and throws UriFormatException on failure, adjusts a trailing slash and appends path
 * segments.
 */
namespace TELTATRO.Common.OtherExtensions
{
	using System;
	using System.Linq;

	public static class UriExtensions
	{
		public static bool IsValidUri(this string input)
		{
			if (string.IsNullOrWhiteSpace(input)) return false;    // null, empty or whitespace
			var isUri = Uri.TryCreate(input, UriKind.Absolute, out var uri);
			return isUri && (uri.Scheme == Uri.UriSchemeHttps || uri.Scheme == Uri.UriSchemeHttp);
		}

		public static Uri ToRelativeUri(this string uriString)
		{
			if (!Uri.TryCreate(uriString, UriKind.Relative, out var relative)) throw new UriFormatException("uriString is not valid");
			return relative;
		}

		public static Uri ToAbsoluteUri(this string uriString)
		{
			if (!Uri.TryCreate(uriString, UriKind.Absolute, out var absolute)) throw new UriFormatException("uriString is not valid");
			return absolute;
		}

		public static string EnsureLastSlash(this string uriString)
		{
			var lastSlash = uriString.LastIndexOf('/');
			// An empty string has no slash and becomes "/".
			return (lastSlash > -1 && lastSlash == (uriString.Length - 1)) ? uriString : uriString + "/";
		}

		public static string EnsureNoLastSlash(this string uriString)
		{
			var lastSlash = uriString.LastIndexOf('/');
			// Removes only one trailing slash, so "a//" becomes "a/".
			return (lastSlash > -1 && lastSlash == (uriString.Length - 1)) ? uriString[..lastSlash] : uriString;
		}

		public static Uri Append(this Uri uri, params string[] paths) => new Uri(paths.Aggregate(uri.AbsoluteUri,
			(current, path) => $"{current.TrimEnd('/')}/{path.TrimStart('/')}"));
	}
}
