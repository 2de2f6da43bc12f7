using System;
using System.IO;

namespace RallaNex.BrateBex.UsFile
{
    public class UsKMapPath
    {
        /// <summary>
        /// The path under the program's base folder; a leading / or \ stands for that folder.
        /// </summary>
        public static string UsPath(string path)
        {
            return Path.Combine(AppContext.BaseDirectory, path.TrimStart('/', '\\'));
        }
    }
}
