using System;
using System.Runtime.Caching;

namespace RallaNex.BrateBex
{
    /// <summary>
    /// Keyed values in MemoryCache.Default.
    /// </summary>
    public class UsKCacheTools
    {
        /// <summary>Keeps the value under key for the given minutes.</summary>
        public static void UsSetCache(string key, object value, int minutes)
        {
            MemoryCache.Default.Set(key, value, DateTimeOffset.Now.AddMinutes(minutes));
        }

        /// <summary>The value under key, or default when absent or of another type.</summary>
        public static T UsGetCache<T>(string key)
        {
            return MemoryCache.Default.Get(key) is T value ? value : default;
        }

        public static object UsGetCacheObj(string key)
        {
            return MemoryCache.Default.Get(key);
        }

        public static void UsCacheRemove(string key)
        {
            MemoryCache.Default.Remove(key);
        }
    }
}
