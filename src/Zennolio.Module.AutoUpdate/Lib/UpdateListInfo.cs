/*
 * Holds an update manifest as a serializable data object: the main application version, the full
 * folder path where update files are stored, a list of per-file entries and a description text.
 * Each property reads and writes its backing field directly with no checks, so any value,
 * including null, is stored exactly as given.
 */
using System;
using System.Collections.Generic;

namespace Zennolio.Module.AutoUpdate.Lib
{
    /// <summary>
    /// 清单信息
    /// </summary>
    [Serializable]
    public class UpdateListInfo
    {
        private string mainAppVersion;//主程序版本号
        private string updateFilesPath;//更新文件存放路径
        /// <summary>
        /// Starts as null and nothing here creates it, so a caller must assign a list before adding
        /// to or enumerating ListFileInfo.
        /// </summary>
        private List<FileInfo> listFileInfo;//文件信息列表
        private string updatedDescription;//描述信息

        /// <summary>
        /// 获取或设置 当前更新文件版本号
        /// </summary>
        public string MainAppVersion
        {
            get { return mainAppVersion; }
            set { mainAppVersion = value; }
        }


        /// <summary>
        /// 获取或设置 更新程序的存放路径的文件夹全路径
        /// </summary>
        public string UpdateFilesPath
        {
            get { return updateFilesPath; }
            set { updateFilesPath = value; }
        }

        /// <summary>
        /// 获取或设置 文件信息列表
        /// </summary>
        public List<FileInfo> ListFileInfo
        {
            get { return listFileInfo; }
            set { listFileInfo = value; }
        }

        /// <summary>
        /// 获取或设置 描述信息
        /// </summary>
        public string UpdatedDescription
        {
            get { return updatedDescription; }
            set { updatedDescription = value; }
        }
    }
}
