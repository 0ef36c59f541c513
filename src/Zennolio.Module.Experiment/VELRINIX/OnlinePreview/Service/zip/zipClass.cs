/*
 * Unpacks zip archives with SharpZipLib for the IDecompress contract. Extract checks the archive
 * path, works out and creates the target folder, then streams each entry to disk in 2048-byte
 * chunks. IsInsideFolder screens every entry first. Success is reported once, as an empty string,
 * 100 and the caller's tool value.
 */
using ICSharpCode.SharpZipLib.Zip;
using Zennolio.Module.Experiment.Enum;
using System;
using System.IO;

namespace VELRINIX.OnlinePreview.Service.zip
{
    /// <summary>
    /// Extracts every entry of a zip archive below one folder, then reports completion through the
    /// callback; an archive that fails, or an entry that cannot be written, reports nothing.
    /// </summary>
    public class zipClass : IDecompress
    {
        public void Extract(string archivePathName, string decompressionPathName, string decompressionFileName, ToolsEnum tool, Action<string, double, ToolsEnum> processCallBack)
        {
            try
            {
                if (archivePathName == String.Empty)
                {
                    throw new Exception("压缩文件不能为空！");
                }
                if (!File.Exists(archivePathName))
                {
                    throw new FileNotFoundException("压缩文件不存在！");
                }
                // With no target given, the archive's file name is swapped for its name without
                // extension, e.g. "C:\data\pack.zip" becomes "C:\data\pack".
                if (decompressionPathName == String.Empty) decompressionPathName = archivePathName.Replace(Path.GetFileName(archivePathName), Path.GetFileNameWithoutExtension(archivePathName));
                // Entry names are appended straight onto this folder, so it must end in a
                // backslash.
                if (!decompressionPathName.EndsWith("\\")) decompressionPathName += "\\";
                if (!Directory.Exists(decompressionPathName)) Directory.CreateDirectory(decompressionPathName);
                bool written = true;

                using (ZipInputStream s = new ZipInputStream(File.OpenRead(archivePathName)))
                {
                    ZipEntry theEntry;
                    while ((theEntry = s.GetNextEntry()) != null)
                    {
                        // The check runs on the combined path, so an entry whose name climbs out
                        // with "..\" or resolves anywhere outside the folder is skipped.
                        if (!IsInsideFolder(decompressionPathName, decompressionPathName + theEntry.Name)) continue;

                        string directoryName = Path.GetDirectoryName(theEntry.Name);
                        string fileName = Path.GetFileName(theEntry.Name);

                        if (directoryName.Length > 0)
                        {
                            Directory.CreateDirectory(decompressionPathName + directoryName);
                        }

                        if (!directoryName.EndsWith("\\")) directoryName += "\\";

                        // Entries naming only a folder end in a separator and have no file name,
                        // so they produce directories but no file.
                        if (fileName != String.Empty)
                        {
                            try
                            {
                                using (FileStream streamWriter = File.Create(decompressionPathName + theEntry.Name))
                                {
                                    double points = 0;
                                    int size = 2048;
                                    byte[] data = new byte[2048];
                                    while (true)
                                    {
                                        size = s.Read(data, 0, data.Length);
                                        if (size > 0)
                                        {
                                            streamWriter.Write(data, 0, size);
                                            long longPoints = (streamWriter.Length * 100 / theEntry.Size);
                                            if ((int)longPoints == longPoints && longPoints != points)
                                            {
                                                points = longPoints;
                                            }
                                        }
                                        else break;
                                    }
                                }
                            }
                            catch (Exception)
                            {
                                // One failed entry does not stop the loop; later entries are still
                                // extracted, but the final report is withheld.
                                written = false;
                            }
                        }
                    }
                }
                // The callback is not null-checked; a null callback throws here, and the outer
                // catch swallows that exception.
                if (written) processCallBack.Invoke("", 100, tool);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Normalises both paths with GetFullPath and appends a separator to the root so that
        /// "C:\out" does not match "C:\outside\x". The prefix check ignores case, and any exception
        /// from resolving a path counts as outside.
        /// </summary>
        private static bool IsInsideFolder(string baseFolder, string path)
        {
            try
            {
                string root = Path.GetFullPath(baseFolder);
                if (!root.EndsWith("\\")) root += "\\";
                return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }

    }
}
