using System;
using System.Collections.Generic;

namespace VELRINIX.OnlinePreview
{
    /// <summary>
    /// 解压 -- an archive's tree of entries, and one entry unpacked with its progress (percent)
    /// </summary>
    public interface IDecompress
    {
        List<FileModel> List(string archivePathName);

        void Extract(string archivePathName, string decompressionPathName, string decompressionFileName, Action<string, double> processCallBack);
    }
}
