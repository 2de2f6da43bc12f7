/*
 * Holds the library's own texts as settable string properties. Each attribute carries the
 * Chinese_PRC text. The tests show an English pack replacing them property by property, so a
 * property's name is the key a pack must use.
 */
namespace RallaNex.BrateBex {
    /// <summary>
    /// The library's own texts; the attributes hold the Chinese_PRC text, a pack may replace each.
    /// </summary>
    public class K_I18N_Standard_Body {
        [K_Attr_I18N(zh_CN = "订阅推送模块：")]
        public string subscriptionAndPush { get; set; }
        [K_Attr_I18N(zh_CN = "高级订阅推送模块：")]
        public string advancedSubscriptionAndPush { get; set; }
        [K_Attr_I18N(zh_CN = "网络请求模块：")]
        public string networkRequestModule { get; set; }
        [K_Attr_I18N(zh_CN = "加密库：")]
        public string encryptionLibrary { get; set; }
        [K_Attr_I18N(zh_CN = "系统设置模块：")]
        public string systemSettingsModule { get; set; }
        [K_Attr_I18N(zh_CN = "对象赋值模块：")]
        public string objectAssignmentModule { get; set; }
        [K_Attr_I18N(zh_CN = "文件下载成功")]
        public string FileDownloadSuccessfully { get; set; }
        [K_Attr_I18N(zh_CN = "无法解析主机名")]
        public string CannotResolveHostname { get; set; }
        /// <summary>
        /// A pack's replacement must keep both placeholders, as the English text in the tests does:
        /// "Accessed by {0} at address {1}".
        /// </summary>
        [K_Attr_I18N(zh_CN = "使用{0}方式访问地址：{1}")]
        public string AccessWithAddress { get; set; }
    }
}
