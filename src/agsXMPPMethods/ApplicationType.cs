namespace agsXMPPMethods
{
    /// <summary>
    /// 消息提醒类型
    /// </summary>
    public enum ApplicationType
    { 
        /// <summary>
        /// 好友申请
        /// </summary>
        Roster,
        /// <summary>
        /// 文件传输
        /// </summary>
        FileTransfer,
        /// <summary>
        /// 电子白板
        /// </summary>
        ElectronicWhiteboard,
        /// <summary>
        /// 会议室
        /// </summary>
        Conference
    }
}
