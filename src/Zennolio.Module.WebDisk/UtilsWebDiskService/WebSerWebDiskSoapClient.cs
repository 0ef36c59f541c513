/*
 * WCF client for the web disk SOAP service. Each method hands its arguments unchanged to the
 * WebSerWebDiskSoap channel and returns the reply. Only GetFDFSByte goes through wrapped message
 * contracts: GetFDFSByteRequest goes in and GetFDFSByteResponse comes out, and their wrapper names
 * and namespace fix the SOAP body elements. The remaining classes are the data sent and returned:
 * page settings, the user with their grade, and a type.
 */
using System.Data;
using System.ServiceModel;
using System.ServiceModel.Channels;
using Zennolio.Common.Model;

namespace Zennolio.Module.WebDisk.UtilsWebDiskService
{
    /// <summary>
    /// 网盘服务客户端 -- the SOAP client of WebSerWebDiskSoap, with the operations the module calls.
    /// </summary>
    public class WebSerWebDiskSoapClient : ClientBase<WebSerWebDiskSoap>
    {
        /// <summary>
        /// The caller supplies the binding and address; ClientBase opens the channel on the first
        /// call.
        /// </summary>
        public WebSerWebDiskSoapClient(Binding binding, EndpointAddress remoteAddress)
            : base(binding, remoteAddress)
        {
        }

        public HQ_WebDiskUser GetWebDiskUser(string userName)
        {
            return Channel.GetWebDiskUser(userName);
        }

        public HQ_WebDiskFile CreateFolder(string userName, string FolderName, string parentID)
        {
            return Channel.CreateFolder(userName, FolderName, parentID);
        }

        /// <summary>
        /// reCount receives the total number of matching files across all pages, which the view
        /// model turns into PageCount; the DataTable holds only the requested page.
        /// </summary>
        public DataTable GetAllFile(out int reCount, PageInfo pageInfo, string path, string userName, string FileType, string FileName)
        {
            return Channel.GetAllFile(out reCount, pageInfo, path, userName, FileType, FileName);
        }

        /// <summary>
        /// MoveID names the item being moved; the view model passes its ID so the service can leave
        /// it and its subfolders out of the targets.
        /// </summary>
        public DataTable GetAllFolder(out int reCount, PageInfo pageInfo, string path, string userName, string MoveID)
        {
            return Channel.GetAllFolder(out reCount, pageInfo, path, userName, MoveID);
        }

        /// <summary>
        /// Returns an int that the view model ignores before reloading.
        /// </summary>
        public int Move(string ID, string ParentID)
        {
            return Channel.Move(ID, ParentID);
        }

        public int Rename(string ID, string Name)
        {
            return Channel.Rename(ID, Name);
        }

        /// <summary>
        /// isCollection is a string flag: the view model sends "1" to mark and "0" to clear, and
        /// treats a result above 0 as success.
        /// </summary>
        public int IsCollection(string ID, string isCollection)
        {
            return Channel.IsCollection(ID, isCollection);
        }

        public int CS_RemoveFile(string id)
        {
            return Channel.CS_RemoveFile(id);
        }

        /// <summary>
        /// Returns "ID|Name|" pairs from the root down to ParentID; OpenFolder passes "" as StrPath
        /// and splits the result on '|'.
        /// </summary>
        public string getFolderPath(string ParentID, string StrPath)
        {
            return Channel.getFolderPath(ParentID, StrPath);
        }

        /// <summary>
        /// 文件内容 -- the bytes of the file stored at the path
        /// </summary>
        public byte[] GetFDFSByte(string path)
        {
            // Unwraps the response to its single byte array.
            return Channel.GetFDFSByte(new GetFDFSByteRequest(path)).GetFDFSByteResult;
        }
    }

    [MessageContract(WrapperName = "GetFDFSByte", WrapperNamespace = "http://pan.zennolio.com/", IsWrapped = true)]
    public class GetFDFSByteRequest
    {
        /// <summary>
        /// Order 0 on the only body member, so the request body carries just the path.
        /// </summary>
        [MessageBodyMember(Namespace = "http://pan.zennolio.com/", Order = 0)]
        public string path;

        public GetFDFSByteRequest()
        {
        }

        public GetFDFSByteRequest(string path)
        {
            this.path = path;
        }
    }

    /// <summary>
    /// The reply side of GetFDFSByte, whose one member holds the file's bytes.
    /// </summary>
    [MessageContract(WrapperName = "GetFDFSByteResponse", WrapperNamespace = "http://pan.zennolio.com/", IsWrapped = true)]
    public class GetFDFSByteResponse
    {
        [MessageBodyMember(Namespace = "http://pan.zennolio.com/", Order = 0)]
        public byte[] GetFDFSByteResult;
    }

    /// <summary>
    /// 分页 -- PageIndex counts from 1
    /// </summary>
    public class PageInfo
    {
        public int PageIndex { get; set; }
        /// <summary>
        /// LoadFiles sends 50, while LoadFolders sends int.MaxValue so that one page holds every
        /// folder.
        /// </summary>
        public int PageSize { get; set; }
    }

    /// <summary>
    /// 网盘用户 -- the space the user has used, and the grade that sets the space allowed (bytes)
    /// </summary>
    public class HQ_WebDiskUser
    {
        public string UserName { get; set; }
        public long UsedSize { get; set; }
        public HQ_WebDiskGrade Grade { get; set; }
    }

    public class HQ_WebDiskGrade
    {
        public string ID { get; set; }
        public string Name { get; set; }
        public long Size { get; set; }
    }

    public class HQ_WebDiskType
    {
        public string ID { get; set; }
        public string Name { get; set; }
    }
}
