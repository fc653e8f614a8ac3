using System.Collections.Generic;

namespace TELTATRO.Common.OtherExtensions
{
	public static class ListExtensions
	{
		/// <summary>
		///     Swaps the items at the specified indices.
		/// </summary>
		public static void Swap<T>(this IList<T> list, int indexA, int indexB)
		{
			// An invalid index throws before any element is overwritten.
			T temp = list[indexA];
			list[indexA] = list[indexB];
			list[indexB] = temp;
		}
	}
}
