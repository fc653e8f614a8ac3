/*
 * Keeps an in-memory list of tenants and answers lookups for tenants, subtenants, parents, and
 * their data store, event store and external integration settings. Every lookup reads through
 * AllTenants, which is rebuilt from the current list on each access. Every lookup also goes
 * through GetTenantObjectWithRetries: when the first read fails its success test, the catalog runs
 * the reload handler and reads again, then allows one more reload-and-read after a delay, each
 * attempt under a timeout. Tenants are installed with SetTenants, which copies and validates them,
 * and the reload handler is set separately with SetReloadTenantsHandler. A missing item either
 * throws ArgumentException or yields null, false or an empty array, depending on the method.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Polly;
using Polly.Timeout;
using TELTATRO.Common.OtherExtensions;

namespace TELTATRO.Common.Tenancy
{
    /// <summary>
    /// Implements IWritableTenantCatalog over a replaceable list; the retry delay and per-attempt
    /// timeout come from factories that the internal setters can replace.
    /// </summary>
    public class TenantCatalog : IWritableTenantCatalog
    {
        /// <summary>
        /// When true, a lookup whose first read fails goes straight to its not-found handler, with
        /// no reload, delay or timeout.
        /// </summary>
        public bool DisableTenantObjectsRetrievalRetries { get; set; } = false;

        private List<Tenant> _allTenants;

        /// <summary>
        /// Built anew from _allTenants on each access and keyed by the exact Code, so lambdas that
        /// read it after a reload see the current list, at the cost of a full copy each time;
        /// ToDictionary would throw on two identical codes, which ValidateTenants rules out.
        /// </summary>
        public IReadOnlyDictionary<string, Tenant> AllTenants => _allTenants.ToDictionary(q => q.Code);

	    /// <summary>
	    /// Optional; ReloadTenants does nothing without it, so a retry then only waits and re-reads
	    /// the same list.
	    /// </summary>
	    private Func<System.Threading.CancellationToken, Task> _reloadTenantsHandler;

        /// <summary>
        /// Takes the retry attempt number, which is only ever 1 because a single retry is
        /// configured.
        /// </summary>
        private Func<int, TimeSpan> _retryDelayFactory;
        /// <summary>
        /// Called once per retried lookup, so one timeout value covers both reload-and-read
        /// attempts.
        /// </summary>
        private Func<TimeSpan> _attemptTimeoutFactory;

        public TenantCatalog()
        {
            // Starts empty, so lookups made before SetTenants miss and fall through to the reload
            // handler.
            _allTenants = new List<Tenant>();
            // Default: one retry after a 2 second delay, each attempt limited to 4 seconds.
            _retryDelayFactory = _ => TimeSpan.FromSeconds(2);
            _attemptTimeoutFactory = () => TimeSpan.FromSeconds(4);
        }

        public void SetReloadTenantsHandler(Func<System.Threading.CancellationToken, Task> reloadTenantsHandler)
        {
            _reloadTenantsHandler = reloadTenantsHandler;
        }

        public Task ReloadTenants(System.Threading.CancellationToken cancellationToken = default)
        {
            if (_reloadTenantsHandler == null)
            {
                return Task.CompletedTask;
            }

            // The handler's task is returned directly, so its faults and cancellation reach the
            // caller of ReloadTenants.
            return _reloadTenantsHandler(cancellationToken);
        }

        internal void SetRetryDelayFactory(Func<int, TimeSpan> retryDelayFactory)
        {
            // A null factory is rejected here, so the retry path never invokes a null delegate.
            _retryDelayFactory = retryDelayFactory ?? throw new ArgumentNullException(nameof(retryDelayFactory));
        }

        internal void SetAttemptTimeoutFactory(Func<TimeSpan> attemptTimeoutFactory)
        {
            _attemptTimeoutFactory = attemptTimeoutFactory ?? throw new ArgumentNullException(nameof(attemptTimeoutFactory));
        }

        public virtual ITenantCatalog SetTenants(IEnumerable<Tenant> tenants)
        {
            // The sequence is copied into a new list, so later changes to the caller's collection
            // do not reach the catalog, though the Tenant objects themselves are shared.
            _allTenants = new List<Tenant>(tenants);
            ValidateTenants();
            return this;
        }

        private void ValidateTenants()
        {
            // Each tenant validates itself first, so a tenant that fails its own checks throws
            // before the duplicate check runs.
            foreach (var t in _allTenants)
            {
                t.Validate();
            }

            // Codes are grouped ignoring case, as the lookups ignore it.
            var dup = (from q in _allTenants
                    group q by q.Code.ToUpperInvariant()
                    into g
                    where g.Count() > 1
                    select g)
                .ToList();
            if (dup.Any())
            {
                // The message carries the clashing groups serialized as JSON, so every tenant
                // involved is listed.
                throw new Exception("Multiple tenants have the same code (" + JsonConvert.SerializeObject(dup) + ")");
            }
        }

        public async Task<DataStoreConfiguration> GetDataStoreConfiguration(string tenantCode, string tag,
            System.Threading.CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrEmpty(tenantCode))
            {
                return null;
            }

            // Surrounding whitespace is dropped before the lookup, so ' acme ' is looked up as
            // 'acme'.
            tenantCode = tenantCode.Trim();
            if (string.IsNullOrEmpty(tag))
            {
                return await GetTenantObjectWithRetries(
                    () =>
                    {
                        // The ambiguity check runs inside the read, so with two or more stores the
                        // InvalidOperationException leaves on the first read, before any reload; a
                        // missing tenant or zero stores gives null, which triggers the retries and
                        // then the ArgumentException.
                        var dsList = AllTenants.GetValueIgnoreCase(tenantCode)?.DataStoreConfigurations?.Values.ToList();
                        if (dsList != null && dsList.Count > 1)
                        {
                            var names = string.Join(", ", dsList.Select(s => $"'{s.Name}'"));
                            throw new InvalidOperationException(
                                $"Tenant '{tenantCode}' has multiple data stores ({names}) and no tag was specified to choose between them. " +
                                $"Pass a tag to disambiguate, or use GetDataStoreConfiguration(dataStoreName) to select by name.");
                        }

                        return Task.FromResult(dsList?.FirstOrDefault());
                    },
                    ds => ds != null,
                    ds => throw new ArgumentException("Could not find any data stores for tenant '" + tenantCode + "'"),
                    cancellationToken);
            }

            // Tags is a comma-separated list matched by whole tag, so tag "db" does not match Tags
            // "db-read,db-write". No match returns null after the retries rather than throwing.
            return await GetTenantObjectWithRetries(
                () => Task.FromResult
                (
                    AllTenants.GetValueIgnoreCase(tenantCode)?.DataStoreConfigurations?.Values
                        .FirstOrDefault(x => !string.IsNullOrEmpty(x.Tags) && HasTag(x.Tags, tag))
                ),
                ds => ds != null,
                ds => Task.CompletedTask,
                cancellationToken
            );
        }

        public async Task<Tenant> GetTenantByCode(string tenantCode,
            System.Threading.CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrWhiteSpace(tenantCode))
            {
                throw new ArgumentException("tenantCode is not specified");
            }

            tenantCode = tenantCode.Trim();
            // A missing tenant costs one immediate read plus up to two reloads and reads, with
            // about 2 s of delay by default, before the ArgumentException.
            return await GetTenantObjectWithRetries(
                () => Task.FromResult(AllTenants.GetValueIgnoreCase(tenantCode)),
                tenant => tenant != null,
                tenant => throw new ArgumentException(BuildCouldNotFindTenantErrorMessage(tenantCode)), cancellationToken);
        }

        /// <summary>
        /// Reads once without reloading, so only a failed read pays for reloads. The retry policy
        /// runs the timed attempt once and, if its result still fails the test, waits
        /// _retryDelayFactory(1) and runs it once more, so a miss costs three reads and two
        /// reloads. The not-found handler then either throws or lets default be returned.
        /// </summary>
        internal async Task<T> GetTenantObjectWithRetries<T>(Func<Task<T>> getTenantObjectFunc,
            Func<T, bool> testIfObjectRetrievalSuccessful,
            Func<T, Task> objectNotFoundHandler, System.Threading.CancellationToken cancellationToken)
        {
            var res = await getTenantObjectFunc();
            if (testIfObjectRetrievalSuccessful(res))
            {
                return res;
            }

            if (DisableTenantObjectsRetrievalRetries)
            {
                await objectNotFoundHandler(res);
                return default;
            }

            // Each attempt reloads before reading, so the read sees whatever list the reload
            // installed.
            Func<System.Threading.CancellationToken, Task<T>> wrapped = async innerCt =>
            {
                await ReloadTenants(innerCt);
                return await getTenantObjectFunc();
            };

            // Only results that fail the test are retried; an exception from the reload, the read
            // or the timeout is not handled by this policy and ends the lookup.
            var retryPolicy = Policy
                .HandleResult<T>(r => !testIfObjectRetrievalSuccessful(r))
                .WaitAndRetryAsync(1, retryAttempt => _retryDelayFactory(retryAttempt));

            // Per-attempt timeout: a slow/hung single attempt is cancelled rather than holding the
            // caller indefinitely. Pessimistic timeout so cancellation propagates even through a
            // tenant loader that does not cooperatively honour cancellation.
            var timeoutPolicy = Policy.TimeoutAsync<T>(_attemptTimeoutFactory(), TimeoutStrategy.Pessimistic);
            // The timeout covers a single reload-and-read, not the whole retry. With the defaults,
            // a miss can take about 4 s, then a 2 s wait, then another 4 s. An attempt that passes
            // its limit raises Polly's TimeoutRejectedException, which the retry policy does not
            // catch.
            Func<System.Threading.CancellationToken, Task<T>> executeWithTimeout = async ct =>
                await timeoutPolicy.ExecuteAsync(wrapped, ct);

            // The caller's token passes through the retry policy to the timeout policy, which
            // hands its own linked token to the reload handler as innerCt.
            res = await retryPolicy.ExecuteAsync(executeWithTimeout, cancellationToken);

            // Both this path and the disabled-retries path return default after a handler that
            // does not throw, so null or false reaches the caller.
            if (!testIfObjectRetrievalSuccessful(res))
            {
                await objectNotFoundHandler(res);
                return default;
            }

            return res;
        }

        public async Task<DataStoreConfiguration> GetDataStoreConfiguration(string dataStoreName,
            System.Threading.CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrEmpty(dataStoreName))
            {
                return null;
            }

            // Searches every tenant's data stores by store name; the first tenant holding a
            // matching key wins, so a name used by two tenants resolves to whichever AllTenants
            // yields first.
            return await GetTenantObjectWithRetries(
                () => Task.FromResult(AllTenants.Values
                    .FirstOrDefault(t => t.DataStoreConfigurations != null &&
                                         t.DataStoreConfigurations.ContainsKeyIgnoreCase(dataStoreName))
                    ?.DataStoreConfigurations?.GetValueIgnoreCase(dataStoreName)),
                ds => ds != null,
                ds => throw new ArgumentException("Could not find data store '" + dataStoreName + "'"),
                cancellationToken);
        }

        public async Task<bool> HasDataStoreConfiguration(string tenantCode, string tag,
            System.Threading.CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrEmpty(tenantCode))
            {
                return false;
            }

            tenantCode = tenantCode.Trim();
            if (string.IsNullOrEmpty(tag))
            {
                // A tenant with no data stores returns false only after the reloads and delay,
                // because false fails the success test and the handler does nothing.
                return await GetTenantObjectWithRetries(
                    () => Task.FromResult
                    (
                        AllTenants.GetValueIgnoreCase(tenantCode)?.DataStoreConfigurations?.Values.Any() == true
                    ),
                    hasDs => hasDs,
                    hasDs => Task.CompletedTask,
                    cancellationToken
                );
            }

            return await GetTenantObjectWithRetries(
                () => Task.FromResult
                (
                    AllTenants.GetValueIgnoreCase(tenantCode)?.DataStoreConfigurations?.Values.Any(x => !string.IsNullOrEmpty(x.Tags) && HasTag(x.Tags, tag)) == true
                ),
                hasDs => hasDs,
                hasDs => Task.CompletedTask,
                cancellationToken
            );
        }

        /// <summary>
        /// Each comma-separated entry is trimmed and compared exactly, case included, while tag
        /// itself is not trimmed: Tags 'db-read, db-write' with tag 'db-write' gives true, and with
        /// 'DB-WRITE' gives false.
        /// </summary>
        private static bool HasTag(string tags, string tag) => tags.Split(',').Select(t => t.Trim()).Contains(tag);

        private static string BuildCouldNotFindTenantErrorMessage(string tenantCode)
        {
            return $"Could not find tenant '{tenantCode}'. Try re-loading the tenant configuration.";
        }

        public async Task<Tenant[]> GetSubtenants(string parentTenantCode,
            System.Threading.CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrWhiteSpace(parentTenantCode))
            {
                throw new ArgumentException("parentTenantCode is not specified");
            }

            // Unlike GetTenantByCode, the code is not trimmed before the lookup, and an unknown
            // parent throws after the reloads.
            var parentTenant = await GetTenantObjectWithRetries
            (
                () => Task.FromResult(AllTenants.GetValueIgnoreCase(parentTenantCode)),
                tenant => tenant != null,
                tenant => throw new ArgumentException(BuildCouldNotFindTenantErrorMessage(parentTenantCode)), cancellationToken
            );

            // Membership depends on each tenant's Code being in SubtenantCodes; codes that name no
            // tenant are dropped, and a parent without subtenants gives an empty array.
            return parentTenant?.SubtenantCodes?.Any() == true
                    ? AllTenants.Where(q => parentTenant.SubtenantCodes.Contains(q.Value.Code)).Select(q => q.Value).ToArray()
                    : Array.Empty<Tenant>();
        }

        public async Task<Tenant[]> GetTenantsByTenantCodeRule(string tenantCodeRule,
            System.Threading.CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrWhiteSpace(tenantCodeRule))
            {
                throw new ArgumentException("tenantCodeRule is not specified");
            }

            // '*' returns every tenant at once with no reload, and an empty catalog gives an empty
            // array.
            if (tenantCodeRule == "*")
            {
                return AllTenants.Select(q => q.Value).ToArray();
            }

            if (tenantCodeRule.Contains(':'))
            {
                // 'parent:*' selects the parent and all its subtenants, while 'parent:child'
                // selects one subtenant; only the first two colon-separated parts are read.
                var parts = tenantCodeRule.Split(':');
                if (parts[1] == "*")
                {
                    // Everything before the last ':*' is the parent code, so 'acme:*' gives
                    // 'acme'.
                    var parentTenantCode = tenantCodeRule.Remove(tenantCodeRule.LastIndexOf(":*", StringComparison.Ordinal));
                    var parentTenant = await GetTenantObjectWithRetries
                    (
                            () => Task.FromResult(AllTenants.GetValueIgnoreCase(parentTenantCode)),
                            tenant => tenant != null,
                            tenant => throw new ArgumentException(BuildCouldNotFindTenantErrorMessage(parentTenantCode)),
                            cancellationToken
                    );
                    if (parentTenant != null)
                    {
                        // The parent comes first, then its subtenants; GetSubtenants repeats the
                        // parent lookup, which then succeeds on its first read unless the list
                        // changed in between.
                        return new[] { parentTenant }.Concat(await GetSubtenants(parentTenantCode, cancellationToken))
                            .ToArray();
                    }

                    return Array.Empty<Tenant>();
                }

                // 'acme:eu' finds the subtenant of 'acme' whose code is 'eu' ignoring case; a
                // missing parent throws from GetSubtenants before this match is tried.
                var s = (await GetSubtenants(parts[0], cancellationToken))
                    .FirstOrDefault(q => q.Code.Equals(parts[1], StringComparison.OrdinalIgnoreCase));
                if (s != null)
                {
                    return new[] { s };
                }
                else
                {
                    throw new ArgumentException(
                        $"Could not find subtenant '{parts[1]}' in tenant '{parts[0]}'. Try re-loading the tenant configuration.");
                }
            }

            // Any other rule with '*' matches whole codes, '*' standing for any run of characters.
            // Like "*", it makes no reload, and no match gives an empty array.
            if (tenantCodeRule.Contains('*'))
            {
                // Regex.Escape turns '*' into '\*', which becomes '.*', and the anchors force a
                // whole-code match: 'ac*e' gives '^ac.*e$', which matches 'ACME' but not 'ACMES'.
                // Rules containing ':' never reach this point.
                var pattern = "^" + Regex.Escape(tenantCodeRule).Replace("\\*", ".*") + "$";
                return AllTenants.Values.Where(t => Regex.IsMatch(t.Code, pattern, RegexOptions.IgnoreCase)).ToArray();
            }

            // A plain rule names exactly one tenant, looked up untrimmed; an unknown code throws
            // after the reloads.
            var tenant = await GetTenantObjectWithRetries
            (
                () => Task.FromResult(AllTenants.GetValueIgnoreCase(tenantCodeRule)),
                tenant => tenant != null,
                tenant => throw new ArgumentException(BuildCouldNotFindTenantErrorMessage(tenantCodeRule)), cancellationToken);

            return new[] { tenant };
        }

        public async Task<Tenant> GetParentTenant(string tenantCode,
            System.Threading.CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrWhiteSpace(tenantCode))
            {
                throw new ArgumentException("tenantCode is not specified");
            }

            tenantCode = tenantCode.Trim();
            // The tenant and the tenant listing it in its SubtenantCodes are read together, so
            // each retry refreshes both; the first listing tenant found is taken as the parent.
            var parentAndSubtenant = await GetTenantObjectWithRetries(
                () => Task.FromResult(new
                {
                    requestedTenant = AllTenants.GetValueIgnoreCase(tenantCode),
                    parentTenant =
                    AllTenants.FirstOrDefault(q => q.Value.SubtenantCodes?.Any(s =>
                        string.Equals(s, tenantCode, StringComparison.OrdinalIgnoreCase)) == true).Value
                }),
                pAndS => pAndS.parentTenant != null && pAndS.requestedTenant != null,
                pAndS =>
                {
                    // Only a missing tenant throws. An existing tenant with no parent comes back
                    // as null, but only after the reloads and delay, since a null parent fails the
                    // test.
                    if (pAndS.requestedTenant == null)
                    {
                        throw new ArgumentException(BuildCouldNotFindTenantErrorMessage(tenantCode));
                    }

                    return Task.CompletedTask;
                }, cancellationToken);

            return parentAndSubtenant?.parentTenant;
        }

        public async Task<EventStoreConfiguration> GetEventStoreConfiguration(string tenantCode, string tag,
            System.Threading.CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrEmpty(tenantCode))
            {
                return null;
            }

            tenantCode = tenantCode.Trim();
            if (string.IsNullOrEmpty(tag))
            {
                // Unlike data stores, several event stores without a tag are not an error: the
                // first value is returned.
                return await GetTenantObjectWithRetries(
                    () => Task.FromResult
                    (
                            AllTenants.GetValueIgnoreCase(tenantCode)?.EventStoreConfigurations?.Values
                                .FirstOrDefault()
                    ),
                    es => es != null,
                    es => throw new ArgumentException("Could not find any event stores for tenant '" + tenantCode + "'"),
                    cancellationToken);
            }

            // A tag that matches nothing returns null after the retries rather than throwing.
            return await GetTenantObjectWithRetries(
                () => Task.FromResult
                (
                    AllTenants.GetValueIgnoreCase(tenantCode)?.EventStoreConfigurations?.Values.FirstOrDefault(x =>
                        !string.IsNullOrEmpty(x.Tags) &&
                        HasTag(x.Tags, tag))
                ),
                es => es != null,
                es => Task.CompletedTask,
                cancellationToken);
        }

        public async Task<EventStoreConfiguration> GetEventStoreConfiguration(string eventStoreName,
            System.Threading.CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrEmpty(eventStoreName))
            {
                return null;
            }

            // Same search as the data-store-by-name lookup, over event stores: the first tenant
            // holding the name wins, and a miss throws after the reloads.
            return await GetTenantObjectWithRetries(
                () => Task.FromResult(AllTenants.Values
                    .FirstOrDefault(t => t.EventStoreConfigurations != null &&
                                         t.EventStoreConfigurations.ContainsKeyIgnoreCase(eventStoreName))
                    ?.EventStoreConfigurations?.GetValueIgnoreCase(eventStoreName)),
                es => es != null,
                es => throw new ArgumentException("Could not find event store '" + eventStoreName + "'"),
                cancellationToken);
        }

        public async Task<bool> HasEventStoreConfiguration(string tenantCode, string tag,
            System.Threading.CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrEmpty(tenantCode))
            {
                return false;
            }

            tenantCode = tenantCode.Trim();
            if (string.IsNullOrEmpty(tag))
            {
                // The lookup's null result becomes false, and the retries still run when no store
                // exists.
                return await GetTenantObjectWithRetries(
                    () => Task.FromResult
                    (
                        AllTenants.GetValueIgnoreCase(tenantCode)?.EventStoreConfigurations?.Values.FirstOrDefault()
                    ),
                    es => es != null,
                    es => Task.CompletedTask,
                    cancellationToken) != null;
            }

            return await GetTenantObjectWithRetries(
                    () => Task.FromResult
                    (
                        AllTenants.GetValueIgnoreCase(tenantCode)?.EventStoreConfigurations?.Values
                            .FirstOrDefault(x => !string.IsNullOrEmpty(x.Tags) && HasTag(x.Tags, tag))
                    ),
                    es => es != null,
                    es => Task.CompletedTask,
                    cancellationToken)
                != null;
        }

        public async Task<ExternalIntegrationConfiguration> GetExternalIntegration(string tenantCode, string name,
            System.Threading.CancellationToken cancellationToken = default)
        {
            // Both arguments must be non-empty and are trimmed; the match is on each integration's
            // Name ignoring case, not on the dictionary key, and a miss yields null after the
            // retries.
            if (string.IsNullOrEmpty(tenantCode) || string.IsNullOrEmpty(name))
            {
                return null;
            }

            tenantCode = tenantCode.Trim();
            name = name.Trim();

            return await GetTenantObjectWithRetries(
                () => Task.FromResult(
                    AllTenants.GetValueIgnoreCase(tenantCode)?.ExternalIntegrations?.Values?
                        .FirstOrDefault(x => string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase))
                ),
                config => config != null,
                config => Task.CompletedTask,
                cancellationToken);
        }

        public async Task<bool> HasExternalIntegration(string tenantCode, string name,
            System.Threading.CancellationToken cancellationToken = default)
        {
            // Goes through GetExternalIntegration, so a missing integration returns false only
            // after its reloads and delay.
            return (await GetExternalIntegration(tenantCode, name, cancellationToken)) != null;
        }
    }
}
