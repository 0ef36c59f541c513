// Working replacement of Schematrix's Unrar (the wrapper of the native unrar library), which cannot
// be had: the members RarDecompress calls, reading RAR archives through the SharpCompress package.
// Entry names are given with backslashes, as unrar gives them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SharpCompress.Archives.Rar;

namespace Schematrix
{
    public class Unrar : IDisposable
    {
        public enum OpenMode
        {
            List,
            Extract
        }

        private RarArchive archive;
        private IEnumerator<RarArchiveEntry> entries;

        public event ExtractionProgressHandler ExtractionProgress;

        /// <summary>The folder Extract writes into.</summary>
        public string DestinationPath { get; set; }

        /// <summary>The entry the last ReadHeader reached.</summary>
        public RARFileInfo CurrentFile { get; private set; }

        public void Open(string archivePathName, OpenMode openMode)
        {
            archive = RarArchive.Open(archivePathName, null);
            entries = archive.Entries.ToList().GetEnumerator();
        }

        /// <summary>Moves to the next entry; false after the last.</summary>
        public bool ReadHeader()
        {
            if (!entries.MoveNext())
                return false;
            RarArchiveEntry entry = entries.Current;
            CurrentFile = new RARFileInfo { FileName = entry.Key.Replace('/', '\\'), IsDirectory = entry.IsDirectory, UnpackedSize = entry.Size };
            return true;
        }

        /// <summary>Leaves the current entry unread; the next ReadHeader moves past it.</summary>
        public void Skip()
        {
        }

        /// <summary>Writes the current entry under DestinationPath, raising ExtractionProgress as it goes.</summary>
        public void Extract()
        {
            string target = Path.Combine(DestinationPath ?? "", CurrentFile.FileName.Replace('\\', Path.DirectorySeparatorChar));
            if (CurrentFile.IsDirectory)
            {
                Directory.CreateDirectory(target);
                return;
            }
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(target)));
            using (Stream input = entries.Current.OpenEntryStream())
            using (FileStream output = File.Create(target))
            {
                byte[] buffer = new byte[4096];
                int read;
                while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                {
                    output.Write(buffer, 0, read);
                    if (ExtractionProgress != null)
                        ExtractionProgress(this, new ExtractionProgressEventArgs
                        {
                            FileName = CurrentFile.FileName,
                            PercentComplete = CurrentFile.UnpackedSize == 0 ? 100 : output.Length * 100.0 / CurrentFile.UnpackedSize
                        });
                }
            }
        }

        public void Close()
        {
            if (archive != null)
                archive.Dispose();
            archive = null;
        }

        public void Dispose()
        {
            Close();
        }
    }

    public class RARFileInfo
    {
        public string FileName { get; set; }
        public bool IsDirectory { get; set; }
        public long UnpackedSize { get; set; }
    }

    public class ExtractionProgressEventArgs : EventArgs
    {
        public string FileName { get; set; }
        public double PercentComplete { get; set; }
    }

    // Named by the handlers in Schematrix/UnrarEventHandlers.cs (web disk module); this replacement raises none of them.
    public class DataAvailableEventArgs : EventArgs { }
    public class MissingVolumeEventArgs : EventArgs { }
    public class NewFileEventArgs : EventArgs { }
    public class NewVolumeEventArgs : EventArgs { }
    public class PasswordRequiredEventArgs : EventArgs { }
}
