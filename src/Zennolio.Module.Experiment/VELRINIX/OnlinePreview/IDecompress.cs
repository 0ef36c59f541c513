/*
 * Declares the extraction contract: unpack an archive into a folder, then report through a
 * callback tagged with the tool.
 */
using Zennolio.Module.Experiment.Enum;
using System;

namespace VELRINIX.OnlinePreview
{
    interface IDecompress
    {
        void Extract(string archivePathName, string decompressionPathName, string decompressionFileName, ToolsEnum tool, Action<string, double, ToolsEnum> processCallBack);
    }
}
