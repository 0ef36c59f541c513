/*
 * Lists and extracts the entries of a RAR archive through the Unrar wrapper. List reads each
 * header in list mode and builds a tree of FileModel nodes, with FindChild finding or creating the
 * folder nodes named by each entry's backslash-separated path; each node's ID is the MD5 of its
 * path plus name. Extract reads headers in extract mode and unpacks only the entry whose name
 * matches. AttachHandlers stores the caller's progress callback in a field that the event handler
 * reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Schematrix;
using System.IO;
using VELRINIX.Util.General.Security;

namespace VELRINIX.OnlinePreview.Service.rar
{
    public class RarDecompress : IDecompress
    {
        /// <summary>
        /// AttachHandlers sets this on each Extract call and the progress handler reads it, so the
        /// instance keeps the callback of the latest extraction.
        /// </summary>
        private System.Action<string, double> ProcessCallBack = null;

        public List<FileModel> List(string archivePathName)
        {
            List<FileModel> list = new List<FileModel>();
            Unrar unrar = new Unrar();
            string fileName = Common.GetFileName(archivePathName);
            try
            {
                unrar.Open(archivePathName, Unrar.OpenMode.List);
                while (unrar.ReadHeader())
                {
                    if (!unrar.CurrentFile.IsDirectory)
                    {
                        // Only a backslash after the first character places the entry inside a
                        // folder; names with no backslash, or with one only at the start, go into
                        // the root list.
                        if (unrar.CurrentFile.FileName.LastIndexOf("\\") > 0)
                        {

                            string fileNames = unrar.CurrentFile.FileName.Replace("\\", "/");
                            string dirPath = unrar.CurrentFile.FileName.Substring(0, unrar.CurrentFile.FileName.LastIndexOf("\\"));
                            // For "docs\a\b.txt" the folder part is "docs\a", which gives the
                            // segments ["docs", "a"], so the file is added under docs, then a,
                            // with Name "b.txt" and Path "docs/a/".
                            string[] arr = dirPath.Replace("\\\\", "\\").Split('\\');
                            //找到IsDirectory属性为true且名称为arr[0]的对象，然后再找IsDirectory属性为true且名称为arr[1]的对象，依次迭代
                            FileModel fm = FindChild(new FileModel() { Children = list }, arr, 0);
                            FileModel model = new FileModel();
                            model.IsDirectory = unrar.CurrentFile.IsDirectory;
                            model.Name = fileNames.Substring(fileNames.LastIndexOf("/") + 1);
                            model.Path = fileNames.Substring(0, fileNames.LastIndexOf("/")) + "/";
                            model.Size = unrar.CurrentFile.UnpackedSize;
                            model.Type = Common.GetFileType(unrar.CurrentFile.FileName);
                            model.ID = Encrypt.MD5(model.Path + model.Name);
                            if (fm.Children == null)
                            {
                                fm.Children = new List<FileModel>();
                            }
                            fm.Children.Add(model);
                        }
                        else
                        {
                            FileModel model = new FileModel();
                            model.IsDirectory = unrar.CurrentFile.IsDirectory;
                            model.Name = unrar.CurrentFile.FileName;
                            model.Path = "";
                            model.Size = unrar.CurrentFile.UnpackedSize;
                            model.Type = Common.GetFileType(unrar.CurrentFile.FileName);
                            model.ID = Encrypt.MD5(model.Path + model.Name);
                            list.Add(model);
                        }

                    }
                    else
                    {
                        string fileNames = unrar.CurrentFile.FileName.Replace("\\", "/");
                        // A directory entry gets no node of its own here; walking its full path
                        // through FindChild makes sure every folder on that path exists, so empty
                        // folders still appear.
                        string[] arr = unrar.CurrentFile.FileName.Replace("\\\\", "\\").Split('\\');
                        //找到IsDirectory属性为true且名称为arr[0]的对象，然后再找IsDirectory属性为true且名称为arr[1]的对象，依次迭代
                        FileModel fm = FindChild(new FileModel() { Children = list }, arr, 0);
                    }
                    // Skip moves past the current entry's data so that the next ReadHeader reads
                    // the following header.
                    unrar.Skip();
                }
                unrar.Close();
                // Clearing the reference keeps the finally block from closing the archive a second
                // time.
                unrar = null;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (unrar != null)
                    unrar.Close();
            }
            return list;
        }

        public void Extract(
            string archivePathName,
            string decompressionPathName,
            string decompressionFileName,
            System.Action<string, double> processCallBack)
        {
            Unrar unrar = new Unrar();
            try
            {
                // Only the directory part of the given path is used as the destination, so
                // "C:\out\x.txt" extracts into "C:\out".
                string dirPath = System.IO.Path.GetDirectoryName(decompressionPathName);
                unrar = new Unrar();
                AttachHandlers(unrar, processCallBack);
                unrar.DestinationPath = dirPath;
                unrar.Open(archivePathName, Unrar.OpenMode.Extract);
                while (unrar.ReadHeader())
                {
                    // The comparison is exact and case-sensitive against the entry name as the
                    // wrapper reports it, and every entry that does not match is skipped.
                    if (decompressionFileName == unrar.CurrentFile.FileName)
                        unrar.Extract();
                    else
                    {
                        unrar.Skip();
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (unrar != null)
                    unrar.Close();
            }
        }

        private void AttachHandlers(Unrar unrar,System.Action<string,double> processCallBack)
        {
            ProcessCallBack = processCallBack;
            unrar.ExtractionProgress += new ExtractionProgressHandler(unrar_ExtractionProgress);
        }

        private void unrar_ExtractionProgress(object sender, ExtractionProgressEventArgs e)
        {
            // The percentage is truncated to a whole number before it is passed on, so 45.7 is
            // reported as 45.
            ProcessCallBack(e.FileName,(int)e.PercentComplete);
        }

        /// <summary>
        /// 递归找到元素对象
        /// </summary>
        /// <param name="arr">表示每个元素被分割的数组</param>
        /// <param name="iCount">表示当前循环到数组的位置</param>
        /// <param name="parent">表示上一级元素对象</param>
        /// <returns>FileModel元素对象</returns>
        private FileModel FindChild(FileModel parent, string[] arr, int iCount)
        {
            // Each call uses up one path segment, and once all are used the current node is the
            // folder that should hold the entry.
            if (iCount < arr.Length)
            {
                if (parent.Children == null)
                {
                    parent.Children = new List<FileModel>();
                }
                // Children are matched by Name alone.
                FileModel fm = parent.Children.Where(o => o.Name == arr[iCount]).FirstOrDefault();
                if (fm == null)
                {
                    fm = new FileModel();
                    fm.IsDirectory = true;
                    fm.Name = arr[iCount];
                    fm.Path = "";
                    // A new folder's Path is the segments above it, each followed by a slash, so
                    // segment "a" in ["docs", "a"] gets the Path "docs/".
                    for (int i = 0; i < iCount; i++)
                    {
                        fm.Path = fm.Path + arr[i] + "/";
                    }
                    fm.Size = 0;
                    fm.Type = "";
                    fm.ID = Encrypt.MD5(fm.Path + fm.Name);
                    parent.Children.Add(fm);
                }

                iCount++;
                return FindChild(fm ?? new FileModel(), arr, iCount);
            }
            else
            {
                return parent;
            }
        }
    }
}
