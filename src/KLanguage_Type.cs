namespace RallaNex.BrateBex {
    /// <summary>
    /// 语言制式: a pack is read from the folder of the name with "_" as "-".
    /// </summary>
    public enum KLanguage_Type {
        /// <summary>The default; its texts come from the attributes.</summary>
        Chinese_PRC,
        English
    }
}
