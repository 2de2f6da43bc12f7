namespace RallaNex.BrateBex
{
    /// <summary>
    /// The settings of usconfig/uskconfig.json.
    /// </summary>
    public class UsKSettingUnit
    {
        public KLanguage_Type language { get; set; } = KLanguage_Type.Chinese_PRC;
        /// <summary>Failed logins allowed a key.</summary>
        public int logincount { get; set; } = 50;
        /// <summary>SMS sends allowed a key.</summary>
        public int imsgcount { get; set; } = 10;
    }

    public class UsKSetting
    {
        /// <summary>Applies the language and the attempt limits.</summary>
        public static void UsKRunSetting(UsKSettingUnit setting)
        {
            KLanguageSet.GetInstance().SetLanguage(setting.language);
            UsKSafeTools.KUsSafeToolInit(setting.logincount, setting.imsgcount);
        }
    }
}
