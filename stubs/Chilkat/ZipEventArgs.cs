// Stand-in for the event-args types of Chilkat.Zip's events in the Chilkat .NET library (not served by NuGet).
using System;

namespace Chilkat
{
    /// <summary>
    /// Progress of writing or extracting an archive, 0 to 100.
    /// </summary>
    public class PercentDoneEventArgs : EventArgs
    {
        public PercentDoneEventArgs(int percentDone)
        {
            PercentDone = percentDone;
        }

        public int PercentDone { get; }
    }

    /// <summary>
    /// A file added to an archive.
    /// </summary>
    public class FileAddedEventArgs : EventArgs
    {
        public FileAddedEventArgs(string fileName)
        {
            FileName = fileName;
        }

        public string FileName { get; }
    }

    /// <summary>
    /// A file written out of an archive.
    /// </summary>
    public class FileUnzippedEventArgs : EventArgs
    {
        public FileUnzippedEventArgs(string fileName)
        {
            FileName = fileName;
        }

        public string FileName { get; }
    }
}
