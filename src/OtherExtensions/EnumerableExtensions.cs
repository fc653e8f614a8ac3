/*
 * Treats null, an empty collection or a sequence with no elements as empty; collections use Count
 * instead of enumerating.
 */
namespace TELTATRO.Common.OtherExtensions
{
	using System.Collections.Generic;
	using System.Linq;

	public static class EnumerableExtensions
	{
		public static bool IsNullOrEmpty<T>(this IEnumerable<T> enumerable)
		{
			if (enumerable == null)
				return true;

			return (enumerable is ICollection<T> collection)
				? (collection.Count < 1)
				: !enumerable.Any();
		}
	}
}
