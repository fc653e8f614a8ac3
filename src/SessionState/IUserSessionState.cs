/*
 * Async accessors for per-user session state: the active tenant, primary and optional secondary
 * data stores, user info, and a string key-value property bag.
 */
using TELTATRO.Common.Identity;
using TELTATRO.Common.Tenancy;
using UserInfo = TELTATRO.Common.Identity.UserInfo;

namespace TELTATRO.Common.SessionState;

public interface IUserSessionState
{
    #region Get methods
    Task<string> GetActiveTenantCode();
    Task<string> GetActiveDataStoreName();
    Task<string> GetActiveSecondaryDataStoreName();
    Task<string?> GetUserPropertyValue(string keyName);
    Task<UserInfo> GetActiveUserInfo();
    #endregion
    
    #region Set methods
    /// <summary>
    /// Each setter comes in two forms, taking either the full object or only its code or name.
    /// </summary>
    Task SetActiveTenant(Tenant tenant);
    Task SetActiveTenant(string tenantCode);
    Task SetActiveDataStore(DataStoreConfiguration dataStoreConfiguration);
    Task SetActiveDataStore(string dataStoreName);
    /// <summary>
    /// The nullable argument and DeactivateSecondaryDataStore together let the secondary store be
    /// absent.
    /// </summary>
    Task SetActiveSecondaryDataStore(DataStoreConfiguration? secondaryDataStore);
    Task SetActiveSecondaryDataStore(string? secondaryDataStoreName);
    Task DeactivateSecondaryDataStore();
    Task SetUserPropertyValue(string keyName, string value);
    Task DeleteUserProperty(string keyName);
    Task SetActiveUserInfo(UserInfo userInfo);
    #endregion
}
