/*
 * Describes one tenant data store and classifies it by its Type string. The extension predicates
 * compare Type against fixed names, ignoring case.
 */
namespace TELTATRO.Common.Tenancy;

public class DataStoreConfiguration
{
    public string Name { get; set; }
    public string Tags { get; set; }
    public string Type { get; set; }
    public string ConnectionString { get; set; }
    public string CaseSensitiveCollation { get; set; }
    public string CaseInsensitiveCollation { get; set; }
    /// <summary>
    /// Leaves out ConnectionString and the collations, so the result shows only name, tags and
    /// type.
    /// </summary>
    public override string ToString() => $"{Name}|{Tags}|{Type}";
}

public static class DataStoreConfigurationExtensions
{
    /// <summary>
    /// Two spellings count as SQL Server, so "SQL", "mssql" and "MsSql" all match. A null Type or
    /// configuration throws NullReferenceException in every predicate here.
    /// </summary>
    public static bool IsMsSQL(this DataStoreConfiguration configuration) =>
        configuration.Type.Equals("SQL", StringComparison.OrdinalIgnoreCase)
        || configuration.Type.Equals("MSSQL", StringComparison.OrdinalIgnoreCase);

    public static bool IsMySQL(this DataStoreConfiguration configuration) =>
        configuration.Type.Equals("MYSQL", StringComparison.OrdinalIgnoreCase);

    public static bool IsExcel(this DataStoreConfiguration configuration) =>
        configuration.Type.Equals("EXCEL", StringComparison.OrdinalIgnoreCase);

    public static bool IsInMemory(this DataStoreConfiguration configuration) =>
        configuration.Type.Equals("INMEMORY", StringComparison.OrdinalIgnoreCase);
}
