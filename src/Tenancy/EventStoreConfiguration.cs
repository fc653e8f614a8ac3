/*
 * Describes one tenant event store; ToString prints name, tags and type but not the connection
 * string.
 */
namespace TELTATRO.Common.Tenancy;

public class EventStoreConfiguration
{
    public string Name { get; set; }
    public string Tags { get; set; }
    public string Type { get; set; }
    public string ConnectionString { get; set; }
    public override string ToString() => $"{Name}|{Tags}|{Type}";
}
