using System;

namespace RallaNex.BrateBex {
    /// <summary>
    /// The Chinese_PRC text of a property, used when no pack gives one.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class K_Attr_I18NAttribute : Attribute {
        public string zh_CN { get; set; }
    }
}
