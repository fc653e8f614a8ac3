namespace TELTATRO.Common.Caching;

/// <summary>
/// Reference types only, so a null result can stand for no item.
/// </summary>
public interface ICache
{
    /// <summary>
    ///     returns a cache object from either cache or data source
    /// </summary>
    T? GetOrSet<T>(string cacheKey, Func<T?> getItemCallback) where T : class;
}
