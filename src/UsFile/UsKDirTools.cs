using System.IO;

namespace RallaNex.BrateBex.UsFile
{
    public class UsKDirTools
    {
        /// <summary>
        /// Whether the folder of the file exists; with isCreate a missing one is created first.
        /// </summary>
        public static bool UsKDirCheck_FilePath(string filePath, bool isCreate)
        {
            string dir = Path.GetDirectoryName(filePath);
            if (string.IsNullOrEmpty(dir) || Directory.Exists(dir))
                return true;
            if (isCreate)
                Directory.CreateDirectory(dir);
            return isCreate;
        }
    }
}
