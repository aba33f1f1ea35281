// Stand-in for Chilkat.Zip of the Chilkat .NET library (not served by NuGet).
// Written from the callers' use; archives are read and written by the served DotNetZip (Ionic.Zip).
using System;
using System.IO;
using System.Text;
using Ionic.Zip;

namespace Chilkat
{
    /// <summary>
    /// A zip archive: NewZip or OpenZip, then append files and strings and WriteZipAndClose, or Extract and CloseZip.
    /// Encryption 4 writes AES entries with the key length EncryptKeyLength (128 or 256) and the password from
    /// SetPassword; the same password extracts them.
    /// </summary>
    public class Zip : IDisposable
    {
        /// <summary>
        /// The value of Encryption that asks for AES.
        /// </summary>
        private const int AesEncryption = 4;

        private ZipFile zipFile;
        private string zipPath;
        private string password = string.Empty;
        private int percentDone;

        public event EventHandler<PercentDoneEventArgs> OnPercentDone;

        public event EventHandler<FileAddedEventArgs> OnFileAdded;

        public event EventHandler<FileUnzippedEventArgs> OnFileUnzipped;

        /// <summary>
        /// 0 for no encryption, 4 for AES.
        /// </summary>
        public int Encryption { get; set; }

        /// <summary>
        /// The AES key length in bits: 128 or 256.
        /// </summary>
        public int EncryptKeyLength { get; set; } = 128;

        /// <summary>
        /// The library's licence call. No licence is held for it here, so it always answers false.
        /// </summary>
        public bool UnlockComponent(string unlockCode)
        {
            return false;
        }

        /// <summary>
        /// Starts a new, empty archive that WriteZipAndClose writes to the path. False when the path's folder is missing.
        /// </summary>
        public bool NewZip(string path)
        {
            CloseZip();
            string localPath = LocalPaths.Local(path);
            string folder = Path.GetDirectoryName(Path.GetFullPath(localPath));
            if (!Directory.Exists(folder))
            {
                return false;
            }

            zipFile = new ZipFile();
            zipFile.UseZip64WhenSaving = Zip64Option.AsNecessary;
            zipPath = localPath;
            return true;
        }

        /// <summary>
        /// Opens an existing archive for extraction. False when it is missing or no zip archive.
        /// </summary>
        public bool OpenZip(string path)
        {
            CloseZip();
            try
            {
                zipPath = LocalPaths.Local(path);
                zipFile = ZipFile.Read(zipPath);
                return true;
            }
            catch (Exception)
            {
                zipFile = null;
                return false;
            }
        }

        public void SetPassword(string newPassword)
        {
            password = newPassword ?? string.Empty;
        }

        /// <summary>
        /// Adds the files matching the pattern (a folder and a file mask, or one file's path). Entries are named by their
        /// path below that folder; with recurse, files in subfolders are added too, and the subfolders themselves.
        /// False when no archive is open or the folder is missing.
        /// </summary>
        public bool AppendFiles(string filePattern, bool recurse)
        {
            if (zipFile == null)
            {
                return false;
            }

            string pattern = LocalPaths.Local(filePattern);
            string folder = Path.GetDirectoryName(pattern);
            if (string.IsNullOrEmpty(folder))
            {
                folder = Directory.GetCurrentDirectory();
            }

            if (!Directory.Exists(folder))
            {
                return false;
            }

            SearchOption searchOption = recurse ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;

            if (recurse)
            {
                foreach (string subfolder in Directory.GetDirectories(folder, "*", SearchOption.AllDirectories))
                {
                    string entryName = EntryName(folder, subfolder) + "/";
                    if (!zipFile.ContainsEntry(entryName))
                    {
                        zipFile.AddDirectoryByName(entryName);
                    }
                }
            }

            foreach (string file in Directory.GetFiles(folder, Path.GetFileName(pattern), searchOption))
            {
                string entryName = EntryName(folder, file);
                RemoveEntry(entryName);
                ZipEntry entry = zipFile.AddEntry(entryName, name => new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete), (name, stream) => stream.Dispose());
                entry.LastModified = File.GetLastWriteTime(file);
                OnFileAdded?.Invoke(this, new FileAddedEventArgs(file));
            }

            return true;
        }

        /// <summary>
        /// Adds an entry holding the text, UTF-8 encoded.
        /// </summary>
        public bool AppendString(string entryName, string text)
        {
            if (zipFile == null)
            {
                return false;
            }

            RemoveEntry(entryName);
            zipFile.AddEntry(entryName, Encoding.UTF8.GetBytes(text ?? string.Empty));
            return true;
        }

        /// <summary>
        /// Writes the archive to the path given to NewZip, encrypting its entries as set, and closes it. Progress is
        /// reported through OnPercentDone.
        /// </summary>
        public bool WriteZipAndClose()
        {
            if (zipFile == null)
            {
                return false;
            }

            try
            {
                if (Encryption == AesEncryption && password.Length > 0)
                {
                    EncryptionAlgorithm algorithm = EncryptKeyLength <= 128 ? EncryptionAlgorithm.WinZipAes128 : EncryptionAlgorithm.WinZipAes256;
                    foreach (ZipEntry entry in zipFile.Entries)
                    {
                        if (!entry.IsDirectory)
                        {
                            entry.Password = password;
                            entry.Encryption = algorithm;
                        }
                    }
                }

                percentDone = -1;
                zipFile.SaveProgress += ZipFile_SaveProgress;
                zipFile.Save(zipPath);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                CloseZip();
            }
        }

        /// <summary>
        /// Extracts every entry below the folder, overwriting files already there, with the password when one is set.
        /// Each file written is reported through OnFileUnzipped, progress through OnPercentDone.
        /// </summary>
        public bool Extract(string folder)
        {
            if (zipFile == null)
            {
                return false;
            }

            try
            {
                string localFolder = LocalPaths.Local(folder);
                int entriesTotal = zipFile.Count;
                int entriesExtracted = 0;
                percentDone = -1;

                foreach (ZipEntry entry in zipFile)
                {
                    if (password.Length > 0)
                    {
                        entry.ExtractWithPassword(localFolder, ExtractExistingFileAction.OverwriteSilently, password);
                    }
                    else
                    {
                        entry.Extract(localFolder, ExtractExistingFileAction.OverwriteSilently);
                    }

                    if (!entry.IsDirectory)
                    {
                        OnFileUnzipped?.Invoke(this, new FileUnzippedEventArgs(Path.Combine(localFolder, entry.FileName)));
                    }

                    entriesExtracted++;
                    ReportPercentDone(entriesExtracted * 100 / entriesTotal);
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void CloseZip()
        {
            zipFile?.Dispose();
            zipFile = null;
        }

        public void Dispose()
        {
            CloseZip();
        }

        private void ZipFile_SaveProgress(object sender, SaveProgressEventArgs e)
        {
            if (e.EventType == ZipProgressEventType.Saving_AfterWriteEntry && e.EntriesTotal > 0)
            {
                ReportPercentDone(e.EntriesSaved * 100 / e.EntriesTotal);
            }
        }

        /// <summary>
        /// Raises OnPercentDone once for each new percentage.
        /// </summary>
        private void ReportPercentDone(int newPercentDone)
        {
            if (newPercentDone != percentDone)
            {
                percentDone = newPercentDone;
                OnPercentDone?.Invoke(this, new PercentDoneEventArgs(newPercentDone));
            }
        }

        private void RemoveEntry(string entryName)
        {
            if (zipFile.ContainsEntry(entryName))
            {
                zipFile.RemoveEntry(entryName);
            }
        }

        private static string EntryName(string folder, string path)
        {
            return path.Substring(folder.Length).TrimStart(Path.DirectorySeparatorChar).Replace(Path.DirectorySeparatorChar, '/');
        }
    }
}
