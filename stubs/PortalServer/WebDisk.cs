// Stand-in for the web disk's SOAP service (WebSerWebDiskSoap, namespace http://pan.zennolio.com/),
// which cannot be had here: the operations the client calls, over a folder tree per user kept
// under <root>/webdisk/<user>/. A file's or folder's ID is its path there, "<user>/<folder>/<name>";
// a folder ID of "" is the user's root; FileType is the extension with its dot. Favourites are kept
// in memory.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace PortalServer
{
    public partial class Server
    {
        private static readonly XNamespace Ns = "http://pan.zennolio.com/";
        private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        private readonly HashSet<string> favourites = new HashSet<string>();

        /// <summary>
        /// A file's FilePath is its ID behind the storage prefix that the client cuts off before it
        /// asks GetFDFSByte for the bytes (nothing connects to that address).
        /// </summary>
        private const string StoragePrefix = "http://10.5.58.2:8080/group1/";

        private void WebDisk(HttpListenerContext context)
        {
            XElement call = XDocument.Load(context.Request.InputStream).Descendants(Soap + "Body").Elements().First();
            Func<string, string> arg = name => (string)call.Element(Ns + name) ?? "";
            string op = call.Name.LocalName;
            XElement response = new XElement(Ns + (op + "Response"));
            XElement result = new XElement(Ns + (op + "Result"));
            lock (favourites)
            {
                switch (op)
                {
                    case "GetWebDiskUser":
                        string root = FullPath(arg("userName"));
                        Directory.CreateDirectory(root);
                        long used = new DirectoryInfo(root).EnumerateFiles("*", SearchOption.AllDirectories).Sum(f => f.Length);
                        result.Add(new XElement(Ns + "UserName", arg("userName")), new XElement(Ns + "UsedSize", used),
                            new XElement(Ns + "Grade", new XElement(Ns + "ID", "1"), new XElement(Ns + "Name", "普通用户"), new XElement(Ns + "Size", 2L << 30)));
                        break;
                    case "GetAllFile":
                    case "GetAllFolder":
                        XElement page = call.Element(Ns + "pageInfo");
                        int index = (int)page.Element(Ns + "PageIndex"), size = (int)page.Element(Ns + "PageSize");
                        List<FileSystemInfo> found = op == "GetAllFile"
                            ? FindFiles(arg("userName"), arg("path"), arg("FileType"), arg("FileName"))
                            : FindFolders(arg("userName"), arg("path"), arg("MoveID"));
                        result = Table(found.Skip((index - 1) * size).Take(size), op + "Result");
                        response.Add(result, new XElement(Ns + "reCount", found.Count));
                        break;
                    case "getFolderPath":
                        // "ID|Name|" of each folder from the root down to ParentID, then StrPath
                        string chain = arg("StrPath");
                        for (string id = arg("ParentID"); id.Contains("/"); id = id.Substring(0, id.LastIndexOf('/')))
                            chain = id + "|" + id.Substring(id.LastIndexOf('/') + 1) + "|" + chain;
                        result.Value = chain;
                        break;
                    case "CreateFolder":
                        result.Add(Elements(Record(Directory.CreateDirectory(Path.Combine(FullPath(FolderId(arg("userName"), arg("parentID"))), arg("FolderName"))))));
                        break;
                    case "Rename":
                        result.Value = MoveEntry(arg("ID"), arg("ID").Substring(0, arg("ID").LastIndexOf('/') + 1) + arg("Name")).ToString();
                        break;
                    case "Move":
                        result.Value = MoveEntry(arg("ID"), FolderId(arg("ID").Split('/')[0], arg("ParentID")) + "/" + arg("ID").Split('/').Last()).ToString();
                        break;
                    case "IsCollection":
                        bool exists = File.Exists(FullPath(arg("ID"))) || Directory.Exists(FullPath(arg("ID")));
                        if (exists && arg("isCollection") == "1")
                            favourites.Add(arg("ID"));
                        else
                            favourites.Remove(arg("ID"));
                        result.Value = exists ? "1" : "0";
                        break;
                    case "RemoveFile":
                    case "CS_RemoveFile":
                        string removed = FullPath(arg(op == "RemoveFile" ? "ID" : "id"));
                        result.Value = File.Exists(removed) || Directory.Exists(removed) ? "1" : "0";
                        if (File.Exists(removed))
                            File.Delete(removed);
                        else if (Directory.Exists(removed))
                            Directory.Delete(removed, true);
                        break;
                    case "GetFDFSByte":
                        result.Value = System.Convert.ToBase64String(File.ReadAllBytes(FullPath(arg("path"))));
                        break;
                    default:
                        context.Response.StatusCode = 404;
                        return;
                }
            }
            if (result.Parent == null && op != "RemoveFile")
                response.Add(result);
            Send(context.Response, new XElement(Soap + "Envelope", new XElement(Soap + "Body", response)).ToString(SaveOptions.DisableFormatting), "text/xml");
        }

        private string FullPath(string id)
        {
            if (id.Contains(".."))
                throw new ArgumentException("bad ID: " + id);
            return Path.Combine(Root, "webdisk", id);
        }

        private static string FolderId(string userName, string folderId)
        {
            return folderId == "" ? userName : folderId;
        }

        private string IdOf(FileSystemInfo entry)
        {
            return Path.GetRelativePath(Path.Combine(Root, "webdisk"), entry.FullName).Replace('\\', '/');
        }

        /// <summary>A type filter or name search looks through all the user's files, else one folder.</summary>
        private List<FileSystemInfo> FindFiles(string userName, string folderId, string fileType, string fileName)
        {
            DirectoryInfo root = Directory.CreateDirectory(FullPath(userName));
            IEnumerable<FileSystemInfo> found;
            if (fileType == "" && fileName == "")
                found = new DirectoryInfo(FullPath(FolderId(userName, folderId))).EnumerateFileSystemInfos();
            else
                found = root.EnumerateFileSystemInfos("*", SearchOption.AllDirectories)
                    .Where(e => fileType == "" || (e is FileInfo && fileType.Split('、').Contains(e.Extension.TrimStart('.').ToLowerInvariant())))
                    .Where(e => e.Name.IndexOf(fileName, StringComparison.OrdinalIgnoreCase) >= 0);
            return found.OrderBy(e => e is FileInfo).ThenBy(e => e.Name, StringComparer.Ordinal).ToList();
        }

        /// <summary>Folders the moved entry can go into: all the user's (folderId "") or one folder's.</summary>
        private List<FileSystemInfo> FindFolders(string userName, string folderId, string moveId)
        {
            DirectoryInfo folder = Directory.CreateDirectory(FullPath(FolderId(userName, folderId)));
            return folder.EnumerateDirectories("*", folderId == "" ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly)
                .Where(d => moveId == "" || (IdOf(d) != moveId && !IdOf(d).StartsWith(moveId + "/")))
                .OrderBy(d => IdOf(d), StringComparer.Ordinal).Cast<FileSystemInfo>().ToList();
        }

        private int MoveEntry(string fromId, string toId)
        {
            string from = FullPath(fromId), to = FullPath(toId);
            if (File.Exists(to) || Directory.Exists(to) || (to + "/").StartsWith(from + "/"))
                return 0;
            if (File.Exists(from))
                File.Move(from, to);
            else if (Directory.Exists(from))
                Directory.Move(from, to);
            else
                return 0;
            foreach (string id in favourites.Where(f => f == fromId || f.StartsWith(fromId + "/")).ToList())
            {
                favourites.Remove(id);
                favourites.Add(toId + id.Substring(fromId.Length));
            }
            return 1;
        }

        private static readonly Dictionary<string, Type> Columns = new Dictionary<string, Type>
        {
            { "ID", typeof(string) }, { "Name", typeof(string) }, { "IsFolder", typeof(bool) }, { "FileSize", typeof(int) },
            { "FileType", typeof(string) }, { "Creator", typeof(string) }, { "DateTime", typeof(DateTime) },
            { "ParentID", typeof(string) }, { "IsCollection", typeof(bool) }, { "FilePath", typeof(string) }
        };

        /// <summary>The service's file record: ID, Name, IsFolder, ... as in Columns.</summary>
        private Dictionary<string, object> Record(FileSystemInfo entry)
        {
            string id = IdOf(entry);
            string parent = id.Substring(0, id.LastIndexOf('/'));
            FileInfo file = entry as FileInfo;
            return new Dictionary<string, object>
            {
                { "ID", id }, { "Name", entry.Name }, { "IsFolder", file == null }, { "FileSize", file == null ? 0 : (int)file.Length },
                { "FileType", file == null ? "" : entry.Extension }, { "Creator", id.Split('/')[0] },
                { "DateTime", entry.LastWriteTime }, { "ParentID", parent.Contains("/") ? parent : "" },
                { "IsCollection", favourites.Contains(id) }, { "FilePath", file == null ? "" : StoragePrefix + id }
            };
        }

        private static IEnumerable<XElement> Elements(Dictionary<string, object> record)
        {
            return record.Select(field => new XElement(Ns + field.Key, field.Value));
        }

        /// <summary>The records as the DataTable the client's XmlSerializer reads (schema and diffgram).</summary>
        private XElement Table(IEnumerable<FileSystemInfo> entries, string elementName)
        {
            DataTable table = new DataTable("HQ_WebDiskFile");
            foreach (KeyValuePair<string, Type> column in Columns)
                table.Columns.Add(column.Key, column.Value);
            foreach (FileSystemInfo entry in entries)
            {
                DataRow row = table.NewRow();
                foreach (KeyValuePair<string, object> field in Record(entry))
                    row[field.Key] = field.Value;
                table.Rows.Add(row);
            }
            XDocument document = new XDocument();
            using (var writer = document.CreateWriter())
                new XmlSerializer(typeof(DataTable), new XmlRootAttribute(elementName) { Namespace = Ns.NamespaceName }).Serialize(writer, table);
            return document.Root;
        }
    }
}
