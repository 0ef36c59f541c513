using System;

namespace Zennolio.Module.AutoUpdate.Lib
{
    /// <summary>
    /// 文件信息 -- one file of the update list
    /// </summary>
    [Serializable]
    public class FileInfo
    {
        /// <summary>获取或设置 文件名 (relative to the program's folder)</summary>
        public string FileName { get; set; }

        /// <summary>获取或设置 文件版本号</summary>
        public string FileVersion { get; set; }

        /// <summary>获取或设置 更新说明</summary>
        public string Desc { get; set; }
    }
}
