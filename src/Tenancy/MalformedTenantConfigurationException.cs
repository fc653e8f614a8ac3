/*
 * An exception that carries only a message, for malformed tenant configuration.
 */
namespace TELTATRO.Common.Tenancy;

public sealed class MalformedTenantConfigurationException : Exception
{
    public MalformedTenantConfigurationException(string message) : base(message)
    {
    }
}
