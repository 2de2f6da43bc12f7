/*
 * Wraps UsKCacheTools with one cache key per instance, taken from UsKGUIDTools.UsGetGUID(32) in
 * the constructor, so set, read and remove act only on that instance's entry.
 */
using System.Runtime.Caching;

namespace RallaNex.BrateBex
{
    /// <summary>
    /// 标识缓存类。设置一个标识符，用于区分不同的用途的缓存。T类型生成对象
    /// </summary>
    public class UsKICacheTools<T>
    {
        private string iCacheKey = "";
        public UsKICacheTools()
        {
            iCacheKey = UsKGUIDTools.UsGetGUID(32);
        }
        /// <summary>
        /// 设置缓存
        /// </summary>
        /// <param name="o"></param>
        public void SetCache(T o)
        {
            UsKCacheTools.UsSetCache(iCacheKey, o, 525600);
        }
        /// <summary>
        /// 移除 缓存
        /// </summary>
        public void RemoveCache()
        {
            UsKCacheTools.UsCacheRemove(iCacheKey);
        }
        /// <summary>
        /// 读取缓存
        /// </summary>
        /// <typeparam name="T1"></typeparam>
        /// <returns></returns>
        public T1? GetCache<T1>() where T1 : class
        {
            // The raw object is checked first, so a missing entry yields null. T1 need not match
            // the T passed to SetCache.
            object? c = UsKCacheTools.UsGetCacheObj(iCacheKey);
            if (c != null)
            {
                return UsKCacheTools.UsGetCache<T1>(iCacheKey);
            }
            return null;
        }
    }
}
