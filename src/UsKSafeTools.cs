/*
 * Counts attempts per key in a dictionary held in a shared cache and reports whether a key is
 * still within its limit; there is one counter set for login and one for SMS. Each counter key is
 * the current time formatted with a fixed pattern, followed by the caller's key, so counts fall
 * into buckets that start from zero when the formatted text changes. Each instance reads and
 * writes the dictionary under its own lock, and every write stores the whole dictionary back under
 * _cacheKey for _cacheMinutes. UsKSafeTools creates the two instances on first request, and
 * KUsSafeToolInit changes their limits.
 */
using System.Collections.Generic;
using dGxFXdogr5INHyFdCFH;

namespace RallaNex.BrateBex
{
    /// <summary>
    /// 安全验证
    /// </summary>
    public class UsSafeTools_run : IKUsSafeTools
    {
        /// <summary>
        /// Lock owned by one instance; it guards the read, change and write of the cached
        /// dictionary.
        /// </summary>
        object _locksaferuns = new object();
        /// <summary>
        /// The constructor always replaces this default.
        /// </summary>
        string _cacheKey = bbSDRZoAVpiplI33Z0q.sfloHt5j48(1068384012 ^ 1068382816);//缓存的key
        int _maxCount = 10; //最大可错次数

        public UsSafeTools_run(string sGKey, int iCount)
        {
            _cacheKey = sGKey;
            _maxCount = iCount;
        }

        //获取出缓存
        Dictionary<string, int> GetCacheDict()
        {
            // The dictionary is shared through the cache; callers read and change it under
            // _locksaferuns.
            Dictionary<string, int> cd =
                UsKCacheTools.UsGetCache<Dictionary<string, int>>(_cacheKey);
            // A missing cache entry gives a new empty dictionary, which is stored only on the next
            // write.
            if (cd == null)
            {
                cd = new Dictionary<string, int>();
            }

            return cd;
        }

        //可用状态
        public bool UsSafe_GetCount(string sKeyT)
        {
            // Counter key is the formatted time followed by the caller's key, for example prefix P
            // and key "user1" give "Puser1".
            string drdt = UsKDateTools.Now().ToString(bbSDRZoAVpiplI33Z0q.sfloHt5j48(218336126 ^ 218336806));
            string sgKeyT = drdt + sKeyT;
            // jc starts at 1, so a key never counted reads as 1 and passes whenever _maxCount is
            // at least 1; with _maxCount 0 even an unseen key is refused.
            int jc = 1;
            lock (_locksaferuns)
            {
                Dictionary<string, int> cdDict = GetCacheDict();
                if (cdDict.ContainsKey(sgKeyT))
                {
                    jc = cdDict[sgKeyT];
                }
            }

            // A key is refused only when its count is above _maxCount; with 10, the count is 10
            // after ten adds and still allowed, and the eleventh add makes 11 and returns false.
            if (jc > _maxCount)
            {
                return false;
            }

            return true;
        }


        /// <summary>
        /// 添加次数
        /// </summary>
        /// <param name="sKeyT"></param>
        public void UsSafe_SetCountAdd(string sKeyT)
        {
            // Empty keys are ignored here, although UsSafe_GetCount has no such check.
            if (string.IsNullOrEmpty(sKeyT))
            {
                return;
            }

            // The key is built as in UsSafe_GetCount, and a count is found only when both prefixes
            // format to the same text.
            string drdt = UsKDateTools.Now().ToString(bbSDRZoAVpiplI33Z0q.sfloHt5j48(-250736706 ^ -250737946));
            string sgKeyT = drdt + sKeyT;
            // The lock covers the read, the increment and the cache write.
            lock (_locksaferuns)
            {
                Dictionary<string, int> cdDict = GetCacheDict();
                if (cdDict.ContainsKey(sgKeyT))
                {
                    cdDict[sgKeyT] = cdDict[sgKeyT] + 1;
                }
                else
                {
                    cdDict.Add(sgKeyT, 1);
                }

                // The whole dictionary is written back with a 1440-minute lifetime; old time
                // buckets stay in it until the cache entry leaves or UsSafe_ClearAll runs.
                UsKCacheTools.UsSetCache(_cacheKey, cdDict, _cacheMinutes);
            }
        }

        /// <summary>
        /// 设置参数
        /// </summary>
        /// <param name="sGKey"></param>
        /// <param name="iCount"></param>
        public void UsSave_SetMaxCount(string sGKey, int iCount)
        {
            // Points this instance at another cache key and limit; counts stored under the old key
            // are no longer read by it.
            _cacheKey = sGKey;
            _maxCount = iCount;
        }

        /// <summary>
        /// 清空单个
        /// </summary>
        /// <param name="sKeyT"></param>
        public void UsSafe_Clear(string sKeyT)
        {
            if (string.IsNullOrEmpty(sKeyT))
            {
                return;
            }

            string drdt = UsKDateTools.Now().ToString(bbSDRZoAVpiplI33Z0q.sfloHt5j48(-1716832260 ^ -1716833628));
            string sgKeyT = drdt + sKeyT;
            lock (_locksaferuns)
            {
                Dictionary<string, int> cdDict = GetCacheDict();
                if (cdDict.ContainsKey(sgKeyT))
                {
                    // The count is reset to 0 instead of removed, and a key never counted is not
                    // added.
                    cdDict[sgKeyT] = 0;
                    UsKCacheTools.UsSetCache(_cacheKey, cdDict, _cacheMinutes);
                }
            }
        }

        /// <summary>
        /// 清空全部
        /// </summary>
        public void UsSafe_ClearAll()
        {
            lock (_locksaferuns)
            {
                // Removes every bucket and key kept for this _cacheKey at once.
                UsKCacheTools.UsCacheRemove(_cacheKey);
            }
        }

        /// <summary>
        /// Static, so every instance uses the same lifetime: 1440 minutes, which is 24 hours.
        /// </summary>
        static int _cacheMinutes = 1440; //缓存分钟数
    }
    /// <summary>
    /// 安全验证
    /// </summary>
    public class UsKSafeTools
    {
        /// <summary>
        /// Two separate boxed objects, so creating the SMS instance and the login instance do not
        /// block each other.
        /// </summary>
        public static object _locksms = true;
        public static object _lockuser = true;
        /// <summary>
        /// These defaults apply if the instances are created before KUsSafeToolInit is called.
        /// </summary>
        public static int _logincount = 50; //_logincount 默认登录错误次数
        public static int _imsgcount = 10; //_imsgcount 默认短信发送次数

        /// <summary>
        /// These strings are the cache keys for the login and SMS instances, so each keeps its own
        /// dictionary.
        /// </summary>
        public static string us_login_check_count = bbSDRZoAVpiplI33Z0q.sfloHt5j48(-1721319429 ^ -1721320843); //登录验证错误次数
        public static string us_sms_check_count =
            bbSDRZoAVpiplI33Z0q.sfloHt5j48(329204064 >> 1 ^ 164603146); //短信验证次数      

        static IKUsSafeTools _smsInstance;
        static IKUsSafeTools _loginInstance;

        /// <summary>
        /// 短信验证
        /// </summary>
        /// <returns></returns>
        public static IKUsSafeTools GetInstance_SMS()
        {
            // The lock lets only one thread create the SMS instance when several ask for it at the
            // same time.
            lock (_locksms)
            {
                if (_smsInstance == null)
                {
                    _smsInstance = new UsSafeTools_run(us_sms_check_count, _imsgcount);
                }
            }

            return _smsInstance;
        }

        /// <summary>
        /// 登录验证
        /// </summary>
        /// <returns></returns>
        public static IKUsSafeTools GetInstance_Login()
        {
            // Same pattern as GetInstance_SMS, with its own lock and slot.
            lock (_lockuser)
            {
                if (_loginInstance == null)
                {
                    _loginInstance = new UsSafeTools_run(us_login_check_count, _logincount);
                }
            }

            return _loginInstance;
        }


        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="logincount"></param>
        /// <param name="imsgcount"></param>
        public static void KUsSafeToolInit(int logincount, int imsgcount)
        {
            // The new limits are stored first so instances created here or later use them.
            _logincount = logincount;
            _imsgcount = imsgcount;
            if (_loginInstance == null)
            {
                _loginInstance = new UsSafeTools_run(us_login_check_count, _logincount);
            }
            else
            {
                // An existing instance keeps its cache key, so its counts remain and only the
                // limit changes.
                _loginInstance.UsSave_SetMaxCount(us_login_check_count, _logincount);
            }

            if (_smsInstance == null)
            {
                _smsInstance = new UsSafeTools_run(us_sms_check_count, _imsgcount);
            }
            else
            {
                _smsInstance.UsSave_SetMaxCount(us_sms_check_count, _imsgcount);
            }
        }
    }
}
