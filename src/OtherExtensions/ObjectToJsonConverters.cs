/*
 * Serializes objects to JSON with fresh settings instead of the shared DefaultSettings, either
 * with camel-cased property names or with "$type" names on objects except for anonymous types.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace TELTATRO.Common.OtherExtensions
{
	public static class ObjectToJsonConverters
	{
		public static string ToCamelCaseJson(this object obj)
		{
			return JsonConvert.SerializeObject(obj, new JsonSerializerSettings()
			{
				ContractResolver = new CamelCasePropertyNamesContractResolver()
			});
		}

		public static string ObjectToJson(this object obj)
		{
			return JsonConvert.SerializeObject(obj, obj.IsAnonymousType() ? new JsonSerializerSettings() : new JsonSerializerSettings() { TypeNameHandling = TypeNameHandling.Objects });
		}
	}
}
