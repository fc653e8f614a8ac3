/*
 * Rounds DateTime values to tick multiples and converts them between UTC and a named system time
 * zone, keeping or resetting the Kind as asked.
 */
namespace TELTATRO.Common.OtherExtensions
{
	public static class DateTimeExtensions
	{
		/// <summary>
		/// Ceiling division on ticks that keeps Kind: 25 ticks with a 10-tick span gives
		/// (25+9)/10*10 = 30, an exact 20 stays 20, and a zero span divides by zero.
		/// </summary>
		public static DateTime RoundUp(this DateTime rawDateTime, TimeSpan upToTheNearestTimeSpan) =>
			new DateTime(((rawDateTime.Ticks + upToTheNearestTimeSpan.Ticks - 1) / upToTheNearestTimeSpan.Ticks) * upToTheNearestTimeSpan.Ticks, rawDateTime.Kind);

		/// <summary>
		/// Floors to the previous multiple, so 25 ticks with roundTicks 10 gives 20.
		/// </summary>
		public static DateTime Trim(this DateTime date, long roundTicks) =>
			new DateTime(date.Ticks - (date.Ticks % roundTicks), date.Kind);

		public static DateTime ToUsersLocalTime(this DateTime sourceDateTime, string timeZoneName, DateTimeKind kindWhenUnspecified = DateTimeKind.Utc, bool shouldOutputAsUnspecifiedTime = true)
		{
			var tzi = TimeZoneInfo.FindSystemTimeZoneById(timeZoneName);
			// An Unspecified input is first labelled with kindWhenUnspecified, so by default it is
			// read as UTC before conversion.
			var output = TimeZoneInfo.ConvertTimeFromUtc(sourceDateTime.Kind == DateTimeKind.Unspecified ? DateTime.SpecifyKind(sourceDateTime, kindWhenUnspecified).ToUniversalTime() : sourceDateTime.ToUniversalTime(), tzi);
			if (!shouldOutputAsUnspecifiedTime)
			{
				output = DateTime.SpecifyKind(output, DateTimeKind.Local);
			}
			return output;
		}

		public static DateTime ToUTCFromUsersLocalTime(this DateTime sourceDateTime, string timeZoneName, bool shouldOutputAsUnspecifiedTime = true)
		{
			var tziConverter = TimeZoneInfo.FindSystemTimeZoneById(timeZoneName);
			// The library throws when the input Kind is Utc or Local and does not match the given
			// zone.
			var output = TimeZoneInfo.ConvertTimeToUtc(sourceDateTime, tziConverter);
			if (shouldOutputAsUnspecifiedTime)
			{
				output = DateTime.SpecifyKind(output, DateTimeKind.Unspecified);
			}
			return output;
		}
	}
}
