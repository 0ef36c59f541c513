namespace agsXMPPMethods
{
    /// <summary>
    /// Member order fixes the values: Offline is 0 and the default, so reordering changes every
    /// value read as an int.
    /// </summary>
    public enum UserStatusType
    {
        /// <summary>
        /// 离线
        /// </summary>
        Offline,
        /// <summary>
        /// 在线
        /// </summary>
        Online,
        /// <summary>
        /// 离开
        /// </summary>
        Away,
        /// <summary>
        /// 离开时间过长
        /// </summary>
        XA,
        /// <summary>
        /// 繁忙
        /// </summary>
        Chat,
        /// <summary>
        /// 隐身
        /// </summary>
        DND
    }
}
