/*
 * Holds the selected language and publishes it under key_system_languanesync whenever Language
 * changes to a different value, so listeners can reload their text; SetDefalutLanguage writes the
 * field directly and sends nothing.
 */
namespace RallaNex.BrateBex {
    /// <summary>
    /// 基类
    /// </summary>
    public abstract class KLanguageSet_Basic {
        /// <summary>
        /// 设置语言制式
        /// </summary>
        /// <param name="type"></param>
        public void SetDefalutLanguage(KLanguage_Type type) {
            this._Language = type;
        }
        /// <summary>
        /// 语言项设定
        /// </summary>
        public KLanguage_Type Language {
            get {
                return this._Language;
            }
            set {
                // An equal value is ignored, so setting the current language again raises no
                // notification.
                if (this._Language != value) {
                    this._Language = value;
                    UsKEventTools.NotifyAsync(key_system_languanesync, value);
                }
            }
        }

        /// <summary>
        /// Until a setter runs, the language is Chinese_PRC.
        /// </summary>
        private KLanguage_Type _Language = KLanguage_Type.Chinese_PRC;

        public static string key_system_languanesync = "keysync_system_languanesync";
    }
}
