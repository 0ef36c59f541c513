/*
 * Lists and extracts zip archive entries with SharpZipLib. List builds a tree of FileModel
 * objects. GetList walks every entry and keeps those directly under the given folder, then
 * recurses into each subfolder it finds, so the archive is reopened once per folder. Extract
 * streams through the archive and writes out only the entry whose name matches, reporting
 * whole-percent progress through a callback. Entry names use "/" separators, while output paths
 * use "\\".
 */
using System; 
using System.IO;  
using ICSharpCode.SharpZipLib.Zip;  
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Linq;
using VELRINIX.Util.General.Security;

namespace VELRINIX.OnlinePreview.Service.zip
{
    public class zipClass : IDecompress
    {
        #region IDecompress 成员

        /// <summary>
        /// 取压缩文件目录(最顶级子目录和文件)
        /// </summary>
        public List<FileModel> List(string archivePathName)
        {
            var list = GetList(archivePathName, "");
            return list;
        }

        /// <summary>
        /// dirname is an entry-name prefix ending in "/", such as "a/b/"; empty means the archive
        /// root. Only folders with their own directory entry are listed, so "x/y.txt" without an
        /// "x/" entry does not appear at the root.
        /// </summary>
        public List<FileModel> GetList(string archivePathName, string dirname)
        {
            //获得压缩包文件对象  
            ZipFile zfile = new ZipFile(archivePathName);

            List<FileModel> zipArr = new List<FileModel>();
            foreach (ZipEntry z in zfile)
            {
                if (string.IsNullOrEmpty(dirname))
                {
                    if (z.IsDirectory)//目录 
                    {
                        // At the root, a folder entry such as "docs/" has exactly one "/", and a
                        // file entry such as "readme.txt" has none.
                        if (Regex.Matches(z.Name, "/").Count == 1)
                        {
                            var f = new FileModel();
                            // Takes the text after the second-to-last "/" and drops slashes. For
                            // "docs/" there is no earlier "/", so -1+1=0 and the result is "docs".
                            // For "a/b/" the earlier "/" is at 1, so the text from 2 is "b/" and
                            // the result is "b".
                            f.Name = z.Name.Substring(z.Name.LastIndexOf("/", z.Name.LastIndexOf("/") - 1) + 1).Replace("/", "");
                            f.Type = "";
                            f.Path = "";
                            f.IsDirectory = z.IsDirectory;
                            f.Size = z.Size;
                            // Recurses with the folder's full entry name as the new prefix.
                            f.Children = GetList(archivePathName, z.Name);
                            // The ID comes from Path plus Name, so at the root, where Path is "",
                            // it depends on the name alone.
                            f.ID = Encrypt.MD5(f.Path + f.Name);
                            zipArr.Add(f);
                        }
                    }
                    else//文件
                    {
                        if (Regex.Matches(z.Name, "/").Count < 1)
                        {
                            var f = new FileModel();
                            f.Name = z.Name.Substring(z.Name.LastIndexOf("/") + 1);
                            f.Type = Common.GetFileType(z.Name);
                            f.Path = "";
                            f.IsDirectory = z.IsDirectory;
                            f.Size = z.Size;
                            f.ID = Encrypt.MD5(f.Path + f.Name);
                            zipArr.Add(f);
                        }
                    }
                }
                else
                {
                    // IndexOf == 0 means the entry name starts with dirname. The folder's own
                    // entry, which equals dirname, is skipped.
                    if (z.Name.IndexOf(dirname) == 0 && z.Name != dirname)
                    {
                        if (z.IsDirectory)//目录
                        {
                            // Looks at the text after the prefix. With dirname "a/", "a/b/" leaves
                            // "b/" (one slash, a direct child). "a/b/c/" leaves "b/c/" and is
                            // skipped here, because the recursion into "a/b/" picks it up.
                            if (Regex.Matches(z.Name.Substring(dirname.Length), "/").Count == 1)
                            {
                                var f = new FileModel();
                                f.Name = z.Name.Substring(z.Name.LastIndexOf("/", z.Name.LastIndexOf("/") - 1) + 1).Replace("/", "");
                                f.Type = "";
                                // Cuts the last segment off to get the parent path: "a/b/" becomes
                                // "a/", and "a/a/" too.
                                f.Path = z.Name.Substring(0, z.Name.LastIndexOf("/", z.Name.LastIndexOf("/") - 1) + 1);
                                f.IsDirectory = z.IsDirectory;
                                f.Size = z.Size;
                                f.Children = GetList(archivePathName, z.Name);
                                f.ID = Encrypt.MD5(f.Path + f.Name);
                                zipArr.Add(f);
                            }
                        }
                        else//文件
                        {
                            // A direct child file leaves no slash after the prefix: with dirname
                            // "a/", "a/x.txt" leaves "x.txt".
                            if (Regex.Matches(z.Name.Substring(dirname.Length), "/").Count < 1)
                            {
                                var f = new FileModel();
                                f.Name = z.Name.Substring(z.Name.LastIndexOf("/") + 1);
                                f.Type = Common.GetFileType(z.Name);
                                // Path keeps the folder part with its trailing slash, so
                                // "a/b/c.txt" gives "a/b/".
                                f.Path = z.Name.Substring(0, z.Name.LastIndexOf("/") + 1);
                                f.IsDirectory = z.IsDirectory;
                                f.Size = z.Size;
                                f.ID = Encrypt.MD5(f.Path + f.Name);
                                zipArr.Add(f);
                            }
                        }
                    }
                }
            }
            zfile.Close();
            return zipArr;
        }

        /// <summary>
        /// Writes the one entry named decompressionFileName (backslashes allowed) into the target
        /// folder. processCallBack receives that name and the percent written.
        /// </summary>
        public void Extract(string archivePathName, string decompressionPathName, string decompressionFileName, Action<string, double> processCallBack)
        {  
            //参数效验  
            if (archivePathName == string.Empty)  
            {
                throw new Exception("压缩文件不能为空！");
            }  
            if (!File.Exists(archivePathName))  
            {
                throw new FileNotFoundException("压缩文件不存在！");
            }
        
            //解压文件存放目录（若未指定，则解压到压缩文件所在目录）  
            if (decompressionPathName == string.Empty) 
                decompressionPathName = archivePathName.Replace(Path.GetFileName(archivePathName), Path.GetFileNameWithoutExtension(archivePathName));   
            
            // The trailing backslash is needed because entry names are appended to this path
            // directly.
            if (!decompressionPathName.EndsWith("\\")) 
                decompressionPathName += "\\";  
            if (!Directory.Exists(decompressionPathName)) 
                Directory.CreateDirectory(decompressionPathName);  
            
            using (ZipInputStream zInStream = new ZipInputStream(File.OpenRead(archivePathName))) 
            {  
                ZipEntry zipEntry;  
                while ((zipEntry = zInStream.GetNextEntry()) != null)
                { 
                    // An exact, case-sensitive match. Scanning goes on after a match, so a later
                    // entry with the same name is written again and File.Create overwrites the
                    // first copy.
                    if (zipEntry.Name == decompressionFileName.Replace("\\", "/"))
                    {
                        string basePath = Path.GetFullPath(decompressionPathName);
                        string targetPath = Path.GetFullPath(decompressionPathName + zipEntry.Name);
                        // An entry that resolves outside the target folder, such as a name
                        // containing "../", is skipped.
                        if (!targetPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
                        {
                            continue;
                        }
                        string directoryName = Path.GetDirectoryName(zipEntry.Name);
                        string fileName = Path.GetFileName(zipEntry.Name);
                        
                        // Creates the subfolders named in the entry, so "a/b.txt" creates "a".
                        if (directoryName.Length > 0)
                        {
                            Directory.CreateDirectory(decompressionPathName + directoryName);
                        }
                        if (!directoryName.EndsWith("\\")) directoryName += "\\";
                        // Entries that name a folder, such as "a/", have an empty file name, so no
                        // file is written for them.
                        if (fileName != String.Empty)
                        {
                            using (FileStream fstream = File.Create(targetPath))
                            {
                                double process = 0;
                                int size = 2048;
                                byte[] data = new byte[2048];

                                while (true)
                                {
                                    // Read returns only the current entry's data and gives 0 at
                                    // the end of that entry.
                                    size = zInStream.Read(data, 0, data.Length);
                                    if (size > 0)
                                    {
                                        fstream.Write(data, 0, size);

                                        // The percent comes from bytes written so far: 2048 of
                                        // 10240 gives 20. The callback runs only when the whole
                                        // percent changes, so 0% is never reported, because
                                        // process starts at 0.
                                        long p = (fstream.Length * 100) / zipEntry.Size;
                                        if ((int)p == p && p != process)
                                        {
                                            process = p;
                                            processCallBack.Invoke(decompressionFileName, p);
                                        }
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion
    }
}
