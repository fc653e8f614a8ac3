using System;
using System.Globalization;
using TELTATRO.Common.OtherExtensions;
using Newtonsoft.Json;

namespace TELTATRO.Common.Serialization
{
	/// <summary>
	/// Converts double and decimal objects to their shortest form, instead of their default 16-digit and 28-digit serialization respectively.
	/// Trailing zeros are removed by the conversion.
	/// In addition, integers are serialized without a decimal point.
	/// </summary>
	/// <remarks>
	/// Implement this class as a Converter on the JsonSerializer and it will automatically downsize long doubles and decimals.
	/// 
	/// Inspired by posts and comments in a StackOverflow question:
	/// http://stackoverflow.com/questions/8806269/shortening-too-long-numbers-during-serialization-with-json-net
	/// </remarks>
	public class DecimalJsonConverter : JsonConverter
	{
		/// <summary>
		/// Reading is left to the serializer's default handling.
		/// </summary>
		public override bool CanRead => false;

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			throw new NotImplementedException("Unnecessary because CanRead is false. The type will skip the converter.");
		}

		/// <summary>
		/// Applies to the types IsNumber lists, including their nullable forms.
		/// </summary>
		public override bool CanConvert(Type objectType) => objectType.IsNumber();

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			if (value is decimal)
			{
				decimal decimalValue = (decimal)value;
				// Dividing by this form of one normalizes the scale and drops trailing zeros, so
				// 1.500m is written as 1.5.
				writer.WriteRawValue((decimalValue / 1.000000000000000000000000000000000m).ToString(CultureInfo.InvariantCulture));
			}
			else if (value is float)
			{
				float floatValue = (float)value;
				// Invariant culture keeps the dot as the decimal separator whatever the current
				// culture is.
				writer.WriteRawValue((floatValue / 1.0f).ToString(CultureInfo.InvariantCulture));
			}
			else if (value is double)
			{
				double doubleValue = (double)value;
				writer.WriteRawValue((doubleValue / 1.0d).ToString(CultureInfo.InvariantCulture));
			}
			else
			{
				// Integers and any other values use Json.NET's own literal formatting.
				writer.WriteRawValue(JsonConvert.ToString(value));
			}
		}
	}
}
