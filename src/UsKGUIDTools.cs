using System;

namespace RallaNex.BrateBex
{
    public class UsKGUIDTools
    {
        /// <summary>A new GUID's hex digits, cut to length (32 at most).</summary>
        public static string UsGetGUID(int length)
        {
            string guid = Guid.NewGuid().ToString("N");
            return length < guid.Length ? guid.Substring(0, length) : guid;
        }
    }
}
