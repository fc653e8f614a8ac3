/*
 * Models a tenant record: identity, subtenant codes, license text, named store and integration
 * configurations, and branding. Validate checks these fields in a fixed order and throws on the
 * first problem, so a caller sees one error at a time. Null configuration dictionaries are skipped
 * rather than rejected.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
namespace TELTATRO.Common.Tenancy;

public class Tenant
{
	public string Area { get; set; }
	public string Domain { get; set; }
	public string Name { get; set; }
	public string Code { get; set; }
    public bool IsActive { get; set; }

	private string[] _subtenantCodes;
    public string[] SubtenantCodes
    {
        // Each read returns a new de-duplicated array, or an empty one when unset, so callers
        // never get null; for example, ["A","B","A"] reads back as ["A","B"]. Distinct uses
        // ordinal string equality, so "a" and "A" both stay.
        get => (_subtenantCodes?.Distinct().ToArray()) ?? [];
        set => _subtenantCodes = value;
    }
    public bool HasSubtenants => SubtenantCodes.Length != 0;

    public string License { get; set; }

	public IDictionary<string, EventStoreConfiguration> EventStoreConfigurations { get; set; }
	public IDictionary<string, DataStoreConfiguration> DataStoreConfigurations { get; set; }
	public IDictionary<string, ExternalIntegrationConfiguration> ExternalIntegrations { get; set; }

	public BrandConfiguration BrandConfiguration { get; set; }

	public virtual void Validate()
	{
		if (string.IsNullOrWhiteSpace(Code))
		{
			// Code is checked first because the later messages name the tenant by Code; until then
			// the whole record is serialized to JSON to identify it.
			throw new ArgumentException($"Tenant Code is empty.  \r\nRecord: {JsonConvert.SerializeObject(this)}");
		}

		if (Code.Contains(":"))
		{
			throw new ArgumentException($"Tenant Code should not contain ':' symbol.  \r\nRecord: {JsonConvert.SerializeObject(this)}");
		}

		if (Code.Contains("*"))
		{
			throw new ArgumentException($"Tenant Code should not contain '*' symbol.  \r\nRecord: {JsonConvert.SerializeObject(this)}");
		}

		if (string.IsNullOrWhiteSpace(Area))
		{
			throw new ArgumentException($"Area is empty for tenant '{Code}'");
		}

		if (string.IsNullOrWhiteSpace(Domain))
		{
			throw new ArgumentException($"Domain is empty for tenant '{Code}'");
		}

		if (string.IsNullOrWhiteSpace(Name))
		{
			throw new ArgumentException($"Name is empty for tenant '{Code}'");
		}

		if (DataStoreConfigurations != null)
		{
			foreach (var dataStoreConfiguration in DataStoreConfigurations)
			{
				// Only the key and the value's Name are checked. A null value throws
				// NullReferenceException here rather than ArgumentNullException.
				if (string.IsNullOrEmpty(dataStoreConfiguration.Key) || string.IsNullOrEmpty(dataStoreConfiguration.Value.Name))
				{
					throw new ArgumentNullException(nameof(DataStoreConfigurations), $"DataStoreConfiguration '{dataStoreConfiguration.Key}' has empty Name or Key");
				}
			}
		}

		if (EventStoreConfigurations != null)
		{
			foreach (var eventStoreConfiguration in EventStoreConfigurations)
			{
				if (string.IsNullOrEmpty(eventStoreConfiguration.Key) || string.IsNullOrEmpty(eventStoreConfiguration.Value.Name))
				{
					throw new ArgumentNullException(nameof(EventStoreConfigurations), $"EventStoreConfiguration '{eventStoreConfiguration.Key}' has empty Name or Key");
				}
			}
		}

		if (ExternalIntegrations != null)
		{
			foreach (var externalIntegration in ExternalIntegrations)
			{
				if (string.IsNullOrEmpty(externalIntegration.Key) || string.IsNullOrEmpty(externalIntegration.Value.Name))
				{
					throw new ArgumentNullException(nameof(ExternalIntegrations), $"ExternalIntegration '{externalIntegration.Key}' has empty Name or Key");
				}
			}
		}
	}

	public override string ToString() => $"{Name}|{Code}|{Area}|{Domain}";
}
