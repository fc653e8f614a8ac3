/*
 * Holds standalone string helpers for formatting phone numbers, trimming commas and whitespace,
 * guessing numeric types, parsing dates and string arrays, and joining URL paths. The methods
 * share no state. Most return the input or a neutral value for null or empty text instead of
 * throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using TELTATRO.Common.Validation;
using Humanizer;

namespace TELTATRO.Common.OtherExtensions
{
	public static class StringFunctions
	{
		private static string GetNumbers(string input)
		{
			return new string(input.Where(char.IsDigit).ToArray());
		}

		public static string ToUSAFormattedPhone(this string input)
		{
			if (string.IsNullOrEmpty(input)) return input;
			string n = GetNumbers(input);
			// Ten digits become 3-3-4 and seven digits become 3-4, so "(555) 123 4567" becomes
			// "555-123-4567". Any other count, such as 11 with a leading 1, returns the input
			// unchanged.
			return n.Length == 10 ? $"{n.Substring(0, 3)}-{n.Substring(3, 3)}-{n.Substring(6)}" :
				   n.Length == 7 ? $"{n.Substring(0, 3)}-{n.Substring(3)}" : input;
		}

		public static string RemoveExtraneousCommas(this string inputString)
		{
			if (string.IsNullOrEmpty(inputString))
				return "";
			var trimmed = inputString.Trim();
			// Whitespace is trimmed first and only one comma is removed from each end, so " ,a,b,
			// " gives "a,b" while ",,a" gives ",a".
			if (trimmed.StartsWith(","))
				trimmed = trimmed.Substring(1);
			if (trimmed.EndsWith(","))
				trimmed = trimmed.Substring(0, trimmed.Length - 1);
			return trimmed;
		}

		public static string RemoveAllWhitespace(this string input)
		{
			if (string.IsNullOrEmpty(input))
				return input;
			return new string(input.Where(c => !char.IsWhiteSpace(c)).ToArray());
		}

		public static object ToBestNumberValue(this string inputString, bool isNullable = false)
		{
			if (string.IsNullOrWhiteSpace(inputString))
			{
				if (isNullable)
					return null;
				return 0;
			}
			int intValue; decimal decValue;
			// Decimal parsing is tried only when a dot is present. So "12" becomes an int, "12.50"
			// a decimal, and "3000000000" stays a string because int parsing overflows.
			if (inputString.Contains(".") && decimal.TryParse(inputString, out decValue))
				return decValue;
			if (int.TryParse(inputString, out intValue))
				return intValue;
			return inputString;
		}

		public static DateTimeOffset? ToNullableDateTimeOffset(this string str)
		{
			if (DateTimeOffset.TryParse(str, out DateTimeOffset result))
				return result;
			return null;
		}

		public static string ToCsv(this IEnumerable<string> items)
		{
			return string.Join(",", items);
		}

		public static string[] ToArrayOfStrings(this string input)
		{
			try
			{
				JToken token = JToken.Parse(input);
				if (token.Type == JTokenType.Array)
				{
					var children = token.Children();
					string[] array = new string[children.Count()];
					int index = 0;
					foreach (var child in children)
					{
						// Non-string elements become "???" so the array keeps one slot per
						// element. A JSON value that is not an array returns the raw input as the
						// single element.
						array[index] = child.Type == JTokenType.String ? child.ToString() : "???";
						index++;
					}
					return array;
				}

				return new string[1] { input };
			}
			catch
			{
				// Input that is not valid JSON, including null, falls back to comma splitting with
				// trimmed entries, so "a, b" gives "a" and "b".
				return input?.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries)?.Select(x => x.Trim())?.ToArray() ?? Array.Empty<string>();
			}
		}

		public static string AppendUrlPath(this string uri1, string uri2)
		{
			uri1 = uri1?.TrimEnd('/');
			uri2 = uri2?.TrimStart('/');
			return uri1 + "/" + uri2;
		}
		public static bool IsNullOrEmpty(this string str)
		{
			return string.IsNullOrEmpty(str);
		}

		public static bool IsNullOrWhiteSpace(this string str)
		{
			return string.IsNullOrWhiteSpace(str);
		}

		public static bool IsValidEmail(this string input)
		{
			if (string.IsNullOrWhiteSpace(input)) return false;    // null, empty or whitespace
			return BasicEmailValidator.IsValid(input).Item1;
		}
	}
}
