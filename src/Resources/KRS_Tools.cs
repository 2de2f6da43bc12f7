namespace RallaNex.BrateBex.Resources
{
    /// <summary>
    /// Messages of the tools, in the current language.
    /// </summary>
    public class KRS_Tools
    {
        public static string FileDownloadSuccessfully => K_I18N_StandardTools.I18N().FileDownloadSuccessfully;
        public static string CannotResolveHostname => K_I18N_StandardTools.I18N().CannotResolveHostname;
        /// <summary>{0} is the IP mode, {1} the address.</summary>
        public static string AccessWithAddress => K_I18N_StandardTools.I18N().AccessWithAddress;
    }
}
