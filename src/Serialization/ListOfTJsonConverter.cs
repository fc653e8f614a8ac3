using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TELTATRO.Common.Serialization
{
    public class ListOfTJsonConverter<T> : JsonConverter<List<T>>
    {
        /// <summary>
        /// Always fail from CanWrite.  This means that a List of T will always be written to Json as a JArray.
        /// </summary>
        public override bool CanWrite => false;

		/// <summary>
		/// Never called while CanWrite is false; lists go through default serialization.
		/// </summary>
		public override void WriteJson(JsonWriter writer, List<T>? value, JsonSerializer serializer)
		{
			throw new NotImplementedException("Unnecessary because CanWrite is false. Lists will be converted down to JArray by default anyway.");
        }

        public override List<T>? ReadJson(JsonReader reader, Type objectType, List<T>? existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Load the underlying array ...
            var items = new List<T>();
            // A JSON null gives a null list, not an empty one.
            if (reader.TokenType == JsonToken.Null)
                return null;
            // A token that is not an array makes JArray.Load throw.
            var array = JArray.Load(reader);
            foreach (var item in array)
            {
                // And pass the logic back upstream ...
                items.Add(item.ToObject<T>(serializer));
            }
            return items;
        }
    }
}
