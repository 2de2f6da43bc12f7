/*
 * Plain carrier of an integer result, message text and object payload.
 */
namespace RallaNex.BrateBex
{
    public class UsKEvent_System
    {
        public int result { get; set; }
        public string msg { get; set; }
        public object data { get; set; }
    }
}
