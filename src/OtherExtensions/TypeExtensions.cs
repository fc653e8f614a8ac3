/*
 * Classifies Type objects by reflection. The Is* checks compare the short name from
 * GetDisplayName, so they ignore namespaces and, except IsString, also accept the nullable form
 * through its "?" suffix. GetDisplayName builds readable names for nullable, generic and array
 * types recursively.
 */
namespace TELTATRO.Common.OtherExtensions
{
	using System;
	using System.Linq;
	using System.Reflection;
	using System.Runtime.CompilerServices;

	public static class TypeExtensions
	{
		public static bool IsAnonymous(this Type type)
		{
			if (!type.IsGenericType)
				return false;

			var definition = type.GetGenericTypeDefinition();
			// Anonymous types are detected by a heuristic: a generic, sealed class marked as
			// compiler-generated.
			var isSealedClass = definition.IsClass && definition.IsSealed && definition.Attributes.HasFlag(TypeAttributes.AnsiClass);

			return isSealedClass && definition.GetCustomAttributes(typeof(CompilerGeneratedAttribute), false).Length > 0;
		}

		public static bool IsAnonymousType<T>(this T instance)
		{
			// Uses the runtime type, so a null instance throws.
			var type = instance.GetType();
			return IsAnonymous(type);
		}

		public static bool IsDateTime(this Type type)
		{
			var typeName = type.GetDisplayName();
			return typeName.Equals("DateTime") || typeName.Equals("DateTime?");
		}

		public static bool IsLocalDate(this Type type)
		{
			var typeName = type.GetDisplayName();
			return typeName.Equals("LocalDate") || typeName.Equals("LocalDate?");
		}

		public static bool IsBoolean(this Type type)
		{
			var typeName = type.GetDisplayName();
			return typeName.Equals("Boolean") || typeName.Equals("Boolean?");
		}

		public static bool IsDecimal(this Type type)
		{
			var typeName = type.GetDisplayName();
			return typeName.Equals("Decimal") || typeName.Equals("Decimal?");
		}

		public static bool IsNumber(this Type type)
		{
			var typeName = type.GetDisplayName();
			// Byte and the unsigned types are not included, and DecimalJsonConverter.CanConvert
			// relies on this list.
			return typeName.Equals("Int16") || typeName.Equals("Int16?")
			|| typeName.Equals("Int32") || typeName.Equals("Int32?")
			|| typeName.Equals("Int64") || typeName.Equals("Int64?")
			|| typeName.Equals("Single") || typeName.Equals("Single?")
			|| typeName.Equals("Double") || typeName.Equals("Double?")
			|| typeName.Equals("Decimal") || typeName.Equals("Decimal?");
		}

		public static bool IsString(this Type type)
		{
			var typeName = type.GetDisplayName();
			return typeName.Equals("String");
		}

		public static bool IsGuid(this Type type)
		{
			var typeName = type.GetDisplayName();
			return typeName.Equals("Guid") || typeName.Equals("Guid?");
		}

		/// <summary>
		/// Value types get a zeroed boxed instance, and for a Nullable type Activator returns null.
		/// </summary>
		public static object GetDefault(this Type type) => type.IsValueType ? Activator.CreateInstance(type) : null;

		/// <summary>
		/// For example, int? gives "Int32?", List&lt;string&gt; gives "List&lt;String&gt;", and
		/// int[,] gives "Int32[,]", since rank minus one commas are written.
		/// </summary>
		public static string GetDisplayName(this Type t)
		{
#pragma warning disable IDE0046
			// If the type is nullable
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Nullable<>))
			{
				return string.Format("{0}?", t.GetGenericArguments()[0].GetDisplayName());
			}
			// if the type is generic
			if (t.IsGenericType)
			{
				// The backtick arity suffix of the generic name is cut off, so "List`1" becomes
				// "List".
				return string.Format("{0}<{1}>", t.Name.Split('`')[0], string.Join(",", t.GetGenericArguments().Select(at => GetDisplayName(at))));
			}
			// If the type is an array
			if (t.IsArray)
			{
				return string.Format("{0}[{1}]", t.GetElementType().GetDisplayName(), new string(',', t.GetArrayRank() - 1));
			}
#pragma warning restore IDE0046
			// return the type name for base cases
			return t.Name;
		}
	}
}
