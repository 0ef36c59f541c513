using System;

namespace Zennolio.Common.Enum
{
    /// <summary>
    /// The values are explicit and run from 0 to 7, so a new page must take a new number instead of
    /// reusing one.
    /// </summary>
    public enum UriEnum
    {
        /// <summary>
        /// 自主注册
        /// </summary>
        Registration = 0,
        /// <summary>
        /// 忘记密码
        /// </summary>
        ForgotPassword = 1,
        /// <summary>
        /// 登录后首页
        /// </summary>
        Home = 2,
        /// <summary>
        /// 播放随笔
        /// </summary>
        Essay = 3,
        /// <summary>
        /// 会话--播放相册
        /// </summary>
        Album = 4,
        /// <summary>
        /// 群组
        /// </summary>
        Group = 5,
        /// <summary>
        /// 网盘例子
        /// </summary>
        NetworkDisk = 6,
        /// <summary>
        /// 全局
        /// </summary>
        Other = 7
    }
}
