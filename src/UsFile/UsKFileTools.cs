using System;
using System.IO;
using System.Text;

namespace RallaNex.BrateBex.UsFile
{
    public class UsKFileTools
    {
        /// <summary>
        /// Reads a UTF-8 text file: result 0 with the text in msg, or -1 with the reason.
        /// </summary>
        public static KAPIResult UsKFileRead(string path)
        {
            try
            {
                return new KAPIResult { result = 0, msg = File.ReadAllText(path, Encoding.UTF8) };
            }
            catch (Exception e)
            {
                return new KAPIResult { result = -1, msg = e.Message };
            }
        }
    }
}
