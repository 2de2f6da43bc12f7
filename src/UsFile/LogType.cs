namespace RallaNex.BrateBex.UsFile
{
    /// <summary>
    /// Kind of a log entry, written into the entry as its name.
    /// </summary>
    public enum LogType
    {
        All_Log,
        DEBUG,
        LookOver,
        WARN,
        ERROR,
        SQL,
        ErrorA,
        ErrorMessage,
        S_Err,
        UsException,
        Visit
    }
}
