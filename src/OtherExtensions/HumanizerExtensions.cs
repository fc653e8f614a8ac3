/*
 * Humanizes each token between brackets, parentheses, braces and spaces, and copies those
 * separator characters back into place. For "abc(def)" the tokens are "abc", "def" and an empty
 * one, with "(" and ")" put back between them.
 */
using System.Text;
using Humanizer;

namespace TELTATRO.Common.OtherExtensions
{
	public static class HumanizerExtensions
	{
		public static string HumanizeAndPreserveSpecialCharacters(this string input, LetterCasing letterCasing)
		{
			var output = new StringBuilder();
			var tokens = input.Split("[](){} ".ToCharArray());
			var position = 0;

			foreach (var t in tokens)
			{
				var h = t.Humanize(letterCasing);
				output.Append(h);
				position += t.Length;
				if (position < input.Length)
				{
					output.Append(input[position++]);
				}
			}
			return output.ToString();
		}
	}
}
