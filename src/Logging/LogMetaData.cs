/*
 * Builds the tenant, correlation and tag values attached to log entries. The Guid and two-argument
 * Create overloads all lead to the three-argument one, which trims the tenant code. A Guid
 * correlation is turned into its standard hyphenated string. None and every Create call build a
 * new instance, so callers never share one object.
 */
namespace TELTATRO.Common.Logging
{
	using System;
	using System.Collections.Generic;

	public class LogMetaData
	{
		public string? TenantCode { get; set; }
		public string? CorrelationID { get; set; }
		public IEnumerable<string>? Tags { get; set; }

		public static LogMetaData None => new LogMetaData();
		public static LogMetaData Create(string? tenantCode) => new LogMetaData()
		{
			TenantCode = tenantCode?.Trim()
		};

		public static LogMetaData Create(string? tenantCode, Guid correlationID) => Create(tenantCode?.Trim(), Convert.ToString(correlationID));
		public static LogMetaData Create(string? tenantCode, string? correlationID) => Create(tenantCode, correlationID, tags: null);

		public static LogMetaData Create(string? tenantCode, Guid correlationID, IEnumerable<string>? tags) => Create(tenantCode, Convert.ToString(correlationID), tags);
		public static LogMetaData Create(string? tenantCode, string? correlationID, IEnumerable<string>? tags) => new LogMetaData()
		{
			TenantCode = tenantCode?.Trim(),
			CorrelationID = correlationID,
			Tags = tags
		};
	}
}
