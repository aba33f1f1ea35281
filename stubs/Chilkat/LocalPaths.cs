// Part of the stand-in for the Chilkat .NET library (not served by NuGet): path handling shared by Email and Zip.
using System.IO;

namespace Chilkat
{
    /// <summary>
    /// The callers build paths with '\'. On this machine the folder separator is '/', so such a path is turned into
    /// a local one before it reaches the file system; a file name is the part after the last '\' or '/'.
    /// </summary>
    internal static class LocalPaths
    {
        internal static string Local(string path)
        {
            return Path.DirectorySeparatorChar == '\\' ? path : path.Replace('\\', Path.DirectorySeparatorChar);
        }

        internal static string FileName(string path)
        {
            return path.Substring(path.LastIndexOfAny(new char[] { '\\', '/' }) + 1);
        }
    }
}
