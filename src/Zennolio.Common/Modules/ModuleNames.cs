namespace Zennolio.Common.Modules
{
    /// <summary>
    /// Module names are matched as exact strings, so changing a value breaks every lookup that uses
    /// the old text.
    /// </summary>
    public static class ModuleNames
    {
        /// <summary>
        /// 登陆模块
        /// </summary>
        public const string Oauth = "Zennolio.Module.Oauth";

        /// <summary>
        /// 应用模块
        /// </summary>
        public const string App = "Zennolio.Module.App";

        /// <summary>
        /// 更新模块
        /// </summary>
        public const string AutoUpdate = "Zennolio.Module.AutoUpdate";

        /// <summary>
        /// Login模块
        /// </summary>
        public const string Login = "Zennolio.Module.Login";

        /// <summary>
        /// Logo模块
        /// </summary>
        public const string Logo = "Zennolio.Module.Logo";

        /// <summary>
        /// 个人中心模块
        /// </summary>
        public const string PersonalCenter = "Zennolio.Module.PersonalCenter";

        /// <summary>
        /// 设置模块
        /// </summary>
        public const string Setting = "Zennolio.Module.Setting";

        /// <summary>
        /// Theme模块
        /// </summary>
        public const string Theme = "Zennolio.Module.Theme";

        /// <summary>
        /// ToolBox模块
        /// </summary>
        public const string ToolBox = "Zennolio.Module.ToolBox";
        /// <summary>
        /// Unlike the rest, this has no Zennolio.Module prefix.
        /// </summary>
        public const string ToolBoxButton = "ToolBoxButton";

        /// <summary>
        /// WebDisk模块
        /// </summary>
        public const string WebDisk = "Zennolio.Module.WebDisk";

        /// <summary>
        /// BlackBoard模块
        /// </summary>
        public const string BlackBoard = "Zennolio.Module.Whiteboard";

        /// <summary>
        /// 托盘模块
        /// </summary>
        public const string NotifyIcon = "Zennolio.Module.NotifyIcon";

        /// <summary>
        /// Tv模块
        /// </summary>
        public const string TV = "Zennolio.Module.Tv";

        /// <summary>
        /// 新手引导
        /// </summary>
        public const string NewbieGuide = "Zennolio.Module.NewbieGuide";

        /// <summary>
        /// 导航条
        /// </summary>
        public const string Navigation = "Zennolio.Module.Navigation";

        /// <summary>
        /// 实验
        /// </summary>
        public const string Experiment = "Zennolio.Module.Experiment";
        /// <summary>
        /// Uses the module prefix even though it names a button, unlike ToolBoxButton.
        /// </summary>
        public const string ExperimentButton = "Zennolio.Module.ExperimentButton";


        /// <summary>
        /// 版本履历
        /// </summary>
        public const string VersionHistory = "Zennolio.Module.VersionHistory";
        
        /// <summary>
        /// Network listening module; like the others, it is looked up by this exact string.
        /// </summary>
        public const string NetworkListening = "Zennolio.Module.NetworkListening";
        /// <summary>
        /// 即时通讯
        /// </summary>
        public const string IM = "Zennolio.Module.IM";
        /// <summary>
        /// 即时通讯按钮
        /// </summary>
        public const string IMButton = "Zennolio.Module.IMButton";

        /// <summary>
        /// 截屏模块
        /// </summary>
        public const string CaptureScreen = "Zennolio.Module.CaptureScreen";

        /// <summary>
        /// 数据采集器
        /// </summary>
        public const string DataCollection = "Zennolio.Module.DataCollection";

        /// <summary>
        /// 备授课模块
        /// </summary>
        public const string PrepareLessions = "Zennolio.Module.PrepareLessions";
    }
}
