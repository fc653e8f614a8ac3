/*
 * Enumerates token provider kinds with explicit values from zero to four.
 */
namespace TELTATRO.Common.Auth;

public enum AccessTokenProviderTypes
{
    ClientCredentials = 0,
    Implicit = 1,
    Password = 2,
    AuthorizationCode = 3,
    Hybrid = 4
}
