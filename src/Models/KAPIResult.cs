namespace RallaNex.BrateBex.Models
{
    /// <summary>
    /// Result of a call: result 0 is success (the value of a new one), msg the text, data any payload.
    /// </summary>
    public class KAPIResult
    {
        public int result { get; set; }
        public string msg { get; set; }
        public object data { get; set; }
    }
}
