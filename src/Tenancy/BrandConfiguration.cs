/*
 * Holds a tenant's branding: a logo URL, four color strings and free-form style override text.
 */
namespace TELTATRO.Common.Tenancy;

public sealed class BrandConfiguration
{
    public string LogoURL { get; set; }
    public string Color1 { get; set; }
    public string Color2 { get; set; }
    public string Color3 { get; set; }
    public string Color4 { get; set; }
    public string StyleOverrides { get; set; }
}
