using System.Web;
using System.Web.Caching;

namespace MiniUEditorControl
{
    /// <summary>
    /// 缓存辅助类
    /// </summary>
    public class CacheHelper
    {
        /// <summary>
        /// 添加缓存(文件依赖，文件改变时失效)
        /// </summary>
        /// <param name="key">键</param>
        /// <param name="obj">值</param>
        /// <param name="fileName">文件的依赖项</param>
        public static void Insert(string key, object obj, string fileName)
        {
            // The entry is dropped as soon as the file at fileName changes, so the next Get
            // returns null and the caller has to reload it.
            CacheDependency dependency = new CacheDependency(fileName);
            HttpContext.Current.Cache.Insert(key, obj, dependency);
        }
        /// <summary>
        /// 添加缓存（按分钟的滑动过期）
        /// </summary>
        /// <param name="key">键</param>
        /// <param name="obj">值</param>
        /// <param name="expires">滑动过期时间（分钟）</param>
        public static void Insert(string key, object obj, int expires)
        {
            // Sliding expiry in minutes with no absolute limit: expires 90 keeps the entry for 1
            // hour 30 minutes after its last access.
            HttpContext.Current.Cache.Insert(key, obj, null, System.Web.Caching.Cache.NoAbsoluteExpiration, new System.TimeSpan(0, expires, 0));
        }
        /// <summary>
        /// 获取给定键的缓存值
        /// </summary>
        /// <param name="key">键</param>
        /// <returns>值</returns>
        public static object Get(string key)
        {
            // A null or empty key returns null without reaching the cache.
            if (string.IsNullOrEmpty(key))
            {
                return null;
            }
            return HttpContext.Current.Cache.Get(key);
        }
        /// <summary>
        /// 根据键获取值
        /// </summary>
        /// <typeparam name="T">返回值类型</typeparam>
        /// <param name="key">键</param>
        /// <returns></returns>
        public static T Get<T>(string key)
        {
            // A missing entry gives default(T), so Get<int> returns 0; a stored value of another
            // type makes the cast throw.
            object obj = Get(key);
            if (obj != null)
                return (T)obj;
            else
                return default(T);
        }
    }
}
