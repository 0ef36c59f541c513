using System.Collections.Generic;

namespace VELRINIX.OnlinePreview
{
    /// <summary>
    /// 压缩包条目 -- a file or folder in an archive; Path is its folder ("a/b/"), Type its extension
    /// </summary>
    public class FileModel
    {
        public string ID { get; set; }
        public string Name { get; set; }
        public string Path { get; set; }
        public string Type { get; set; }
        public bool IsDirectory { get; set; }
        public long Size { get; set; }
        /// <summary>Empty for a file, so callers can walk Children of any entry.</summary>
        public List<FileModel> Children { get; set; } = new List<FileModel>();
    }

    /// <summary>
    /// 预览地址参数 -- what Common.ConvertURL reads from a preview address
    /// </summary>
    public class UrlParams
    {
        public string Url { get; set; }
        public string Key { get; set; }
        public long Timestamp { get; set; }
        public string FileName { get; set; }
        public string FileType { get; set; }
    }
}
