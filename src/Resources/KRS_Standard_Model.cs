/*
 * Module-name prefixes exposed as static properties. Each property calls
 * K_I18N_StandardTools.I18N() on every read and never stores a value, so a read uses whatever that
 * call returns at that moment.
 */
namespace RallaNex.BrateBex.Resources
{
    /// <summary>
    /// Module names put before log messages, in the current language.
    /// </summary>
    public class KRS_Standard_Model
    {
        public static string subscriptionAndPush => K_I18N_StandardTools.I18N().subscriptionAndPush;
        public static string advancedSubscriptionAndPush => K_I18N_StandardTools.I18N().advancedSubscriptionAndPush;
        public static string networkRequestModule => K_I18N_StandardTools.I18N().networkRequestModule;
        public static string encryptionLibrary => K_I18N_StandardTools.I18N().encryptionLibrary;
        public static string systemSettingsModule => K_I18N_StandardTools.I18N().systemSettingsModule;
        public static string objectAssignmentModule => K_I18N_StandardTools.I18N().objectAssignmentModule;
    }
}
