using System;
using System.Diagnostics.CodeAnalysis;

using TELTATRO.Common.Serialization;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace TELTATRO.Common.OtherExtensions
{
	public static class JsonExtensions
	{
		/// <summary>
		/// Mutates and returns the given settings, so calling it twice adds the converters twice.
		/// </summary>
		public static JsonSerializerSettings Populate(this JsonSerializerSettings settings)
		{
			// Ensure enums are serialized as strings (never as int — "AccountingItem": 2 is not valid where an enum name string is expected)
			settings.Converters.Add(new StringEnumConverter());
			// Only affects writing, because DecimalJsonConverter cannot read.
			settings.Converters.Add(new DecimalJsonConverter());
			settings.Converters.Add(new ListOfTJsonConverter<string>());
		
			// Preserve the DateTimeKind of datetimes when round-tripping
			settings.DateTimeZoneHandling = DateTimeZoneHandling.RoundtripKind;

			// Type names are neither written nor read, so JSON text cannot choose the .NET types to create
			settings.TypeNameHandling = TypeNameHandling.None;
			
			// Ensure precision when round-tripping call from db to client
			settings.FloatParseHandling = FloatParseHandling.Decimal;

			return settings;
		}

		/// <summary>
		/// Shared mutable settings used by every call without explicit settings. Replacing them
		/// changes behavior for all such callers.
		/// </summary>
		public static JsonSerializerSettings DefaultSettings { get; set; } = new JsonSerializerSettings().Populate();

		public static string ToJson(this object source, JsonSerializerSettings settings = null)
		{
			if (source == null) return null;
			return JsonConvert.SerializeObject(source, settings ?? DefaultSettings);
		}

		/// <summary>
		/// Calls with no settings argument bind here, because C# prefers an overload that needs no
		/// default arguments.
		/// </summary>
		public static string ToJson(this object source)
		{
			if (source == null) return null;
			return JsonConvert.SerializeObject(source, DefaultSettings);
		}

		public static object FromJson(this string source, JsonSerializerSettings settings = null)
		{
			if (source == null) return null;
			return JsonConvert.DeserializeObject(source, settings ?? DefaultSettings);
		}

		public static object FromJson(this string source, Type type, JsonSerializerSettings settings = null)
		{
			if (source == null) return null;
			return JsonConvert.DeserializeObject(source, type, settings ?? DefaultSettings);
		}

		public static T FromJson<T>(this string source, JsonSerializerSettings settings = null)
		{
			if (source == null) return default;
			return JsonConvert.DeserializeObject<T>(source, settings ?? DefaultSettings);
		}

		/// <summary>
		/// Only the given converter is applied; DefaultSettings are not used.
		/// </summary>
		public static T FromJson<T>(this string source, JsonConverter jsonConverter)
		{
			if (source == null) return default;
			return JsonConvert.DeserializeObject<T>(source, jsonConverter);
		}

		/// <summary>
		/// Compares serialized text, so property order and converter output decide equality. Two
		/// nulls compare equal.
		/// </summary>
		public static bool JsonEquals<T>(this T original, T other) =>
			   string.Equals(original.ToJson(), other.ToJson());
	}
}
