/*
 * Serves one cached K_I18N_Standard_Body, the typed language pack for the current language. The
 * singleton subscribes to the language-change key when it is created. When KLanguageSet's Language
 * changes, the handler ignores the payload and rebuilds the pack, again using KLanguageSet's
 * language, not this instance's own Language property.
 */
namespace RallaNex.BrateBex {
    /// <summary>
    /// I18N工具
    /// </summary>
    public class K_I18N_StandardTools : KLanguageSet_Basic {
        private static K_I18N_StandardTools _Instance = null;
        private static readonly object locker = new object();
        /// <summary>
        /// 获取工具
        /// </summary>
        /// <returns></returns>
        public static K_I18N_StandardTools GetInstance() {
            if (_Instance != null)
                return _Instance;
            lock (locker) {
                // Checked again inside the lock, so callers that waited on it get the instance
                // the first one created.
                if (_Instance == null) {
                    _Instance = new K_I18N_StandardTools();
                    // The subscription happens once, inside the lock, so only one handler is
                    // attached.
                    _Instance.OnLanguageChanged();
                }
                return _Instance;
            }
        }
        private K_I18N_Standard_Body LanguageC = null;
        /// <summary>
        /// 获取语言包
        /// </summary>
        /// <returns></returns>
        public K_I18N_Standard_Body GetLanguage() {
            // Loaded lazily on first access. After that, only the change handler replaces it.
            if (LanguageC == null)
                LanguageC = KLanguageTools.KRead_Language<K_I18N_Standard_Body>();
            return LanguageC;
        }

        /// <summary>
        /// The key must equal the one the Language setter notifies with, or reloads never fire.
        /// </summary>
        UsKEvent_Listener _listener_1 = new UsKEvent_Listener(KLanguageSet_Basic.key_system_languanesync);
        /// <summary>
        /// 简化版（全小写）
        /// </summary>
        /// <returns></returns>
        public static K_I18N_Standard_Body I18N() {
            return K_I18N_StandardTools.GetInstance().GetLanguage();
        }
        protected void OnLanguageChanged() {
            this._listener_1.OnReceive += _listener_1_OnReceive;
        }
        private void _listener_1_OnReceive(object body) {
            // The rebuild draws on KLanguageTools' cached packs, so it changes the language
            // without rereading any files.
            LanguageC = KLanguageTools.KRead_Language<K_I18N_Standard_Body>();
        }
    }
}
