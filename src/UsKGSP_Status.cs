namespace RallaNex.BrateBex
{
    /// <summary>
    /// Global stop switch: false until a caller sets it; while true, MD5Encrypt answers "".
    /// </summary>
    public class UsKGSP_Status
    {
        public static bool stop;
    }
}
