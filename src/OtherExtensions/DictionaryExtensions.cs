/*
 * Adds case-insensitive key lookups and a two-level path lookup to string-keyed dictionaries.
 * String keys are matched by scanning every key with InvariantCultureIgnoreCase, so each lookup is
 * a pass over the keys rather than a hash probe. Other key types fall back to the dictionary's own
 * ContainsKey.
 */
namespace TELTATRO.Common.OtherExtensions
{
	using System.Linq;
	using System.Collections.Generic;

	public static class DictionaryExtensions
	{
		public static bool ContainsKeyIgnoreCase<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key) => dictionary.ContainsKeyIgnoreCaseForAll(key);

		/// <summary>
		/// Needed because a Dictionary matches both the IDictionary and IReadOnlyDictionary
		/// overloads, which would make the call ambiguous.
		/// </summary>
		public static bool ContainsKeyIgnoreCase<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key) => dictionary.ContainsKeyIgnoreCaseForAll(key);

		private static bool ContainsKeyIgnoreCaseForAll<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key) =>
			(key is not string keyString)
				? dictionary.ContainsKey(key)
				: dictionary.Keys.OfType<string>().Any(k => string.Equals(k, keyString, System.StringComparison.InvariantCultureIgnoreCase));
		public static bool ContainsKeyIgnoreCase<TKey, TValue>(this IReadOnlyDictionary<TKey, TValue> dictionary, TKey key) =>
			(key is not string keyString)
				? dictionary.ContainsKey(key)
				: dictionary.Keys.OfType<string>().Any(k => string.Equals(k, keyString, System.StringComparison.InvariantCultureIgnoreCase));

		public static TValue GetValueIgnoreCase<TValue>(this IDictionary<string, TValue> dictionary, string key)
		{
			// When keys differ only by case, the first one in the dictionary's enumeration order
			// wins, and no match gives the default for TValue.
			string matchKey = dictionary.Keys.FirstOrDefault(k => string.Equals(k, key, System.StringComparison.InvariantCultureIgnoreCase));
			return (matchKey == null) ? default : dictionary[matchKey];
		}

		public static TValue GetValueIgnoreCase<TValue>(this IReadOnlyDictionary<string, TValue> dictionary, string key)
		{
			string matchKey = dictionary.Keys.FirstOrDefault(k => string.Equals(k, key, System.StringComparison.InvariantCultureIgnoreCase));
			return (matchKey == null) ? default : dictionary[matchKey];
		}

		/// <summary>
		/// Accepts only paths of exactly two dot-separated segments, such as "order.id". It tries a
		/// nested dictionary, then a JObject, then a public property, before trying a flat
		/// "order.id" key, and any exception becomes null.
		/// </summary>
		public static string GetNestedPropertyValue(this IDictionary<string, object> data, string propertyPath)
		{
			try
			{
				var parts = propertyPath.Split('.');
				if (parts.Length != 2) return null;

				string parentKey = parts[0];
				string childKey = parts[1];

				// Approach 1: Try to get as nested object first
				if (data.TryGetValue(parentKey, out var parentValue) && parentValue != null)
				{
					// Try as dictionary
					if (parentValue is IDictionary<string, object> nestedDict && nestedDict.ContainsKey(childKey))
					{
						return nestedDict[childKey]?.ToString();
					}

					// Try as JObject
					if (parentValue is Newtonsoft.Json.Linq.JObject jObj && jObj.TryGetValue(childKey, out var jToken))
					{
						// For a string value JToken.ToString returns the bare text, while objects
						// and arrays come back as formatted JSON.
						return jToken.ToString();
					}

					// Try using reflection as fallback
					var propertyInfo = parentValue.GetType().GetProperty(childKey);
					if (propertyInfo != null)
					{
						return propertyInfo.GetValue(parentValue)?.ToString();
					}
				}

				// Approach 2: Fallback to flattened string if the nested lookup finds nothing
				string compositeKey = $"{parentKey}.{childKey}";
				if (data.ContainsKey(compositeKey))
				{
					return data[compositeKey]?.ToString();
				}
			}
			catch
			{
				// Swallow exceptions if structure doesn't match expectations
			}

			return null;
		}
	}
}
