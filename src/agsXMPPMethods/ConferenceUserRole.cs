namespace agsXMPPMethods
{
    /// <summary>
    /// 会议室用户类型
    /// </summary>
    public enum ConferenceUserRole
    { 
        /// <summary>
        /// 无权限
        /// </summary>
        None,
        /// <summary>
        /// 游客
        /// </summary>
        Visitor,
        /// <summary>
        /// 参与者
        /// </summary>
        Participant,
        /// <summary>
        /// 管理员
        /// </summary>
        Moderator,
        /// <summary>
        /// 剔除
        /// </summary>
        Kick
    }
}
