namespace RallaNex.BrateBex {
    /// <summary>
    /// 用户Setting
    /// </summary>
    public class KLanguageSet : KLanguageSet_Basic {
        private static KLanguageSet _Instance = null;
        private static readonly object locker = new object();
        /// <summary>
        /// 获取工具
        /// </summary>
        /// <returns></returns>
        public static KLanguageSet GetInstance() {
            if (_Instance != null)
                return _Instance;
            lock (locker) {
                // Checked again inside the lock, so callers that waited on it get the instance
                // the first one created.
                if (_Instance == null)
                    _Instance = new KLanguageSet();
                return _Instance;
            }
        }
        /// <summary>
        /// 获取语言制式
        /// </summary>
        /// <returns></returns>
        public KLanguage_Type GetLanguage() {
            return this.Language;
        }
        /// <summary>
        /// 设置语言制式
        /// </summary>
        /// <param name="type"></param>
        public void SetLanguage(KLanguage_Type type) {
            // Goes through the Language setter, so a change is broadcast on
            // key_system_languanesync and an equal value sends nothing.
            this.Language = type;
        }
    }
}
