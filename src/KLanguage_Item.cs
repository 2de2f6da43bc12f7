using System.Collections.Generic;

namespace RallaNex.BrateBex {
    /// <summary>
    /// The texts of one language pack by name.
    /// </summary>
    public class KLanguage_Item {
        public Dictionary<string, object> language { get; set; }
    }
}
