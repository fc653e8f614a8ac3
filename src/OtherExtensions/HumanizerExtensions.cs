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

			foreach (var t in tokens)
			{
				var h = t.Humanize(letterCasing);
				output.Append(h);
				if (output.Length < input.Length)
				{
					output.Append(input[output.Length]);
				}
			}
			return output.ToString();
		}
	}
}
