namespace agsXMPPMethods
{
    /// <summary>
    /// 申请白板请求回复类型
    /// </summary>
    public enum WhiteboardType
    { 
        /// <summary>
        /// 无
        /// </summary>
        None,
        /// <summary>
        /// 接受
        /// </summary>
        Accept,
        /// <summary>
        /// 拒绝
        /// </summary>
        Refuse,
        /// <summary>
        /// 离开
        /// </summary>
        Close,

        /// <summary>
        /// Draw has value 4; inserting members above it shifts it and every later value.
        /// </summary>
        Draw,
        /// <summary>
        /// 不能绘画
        /// </summary>
        Cannot,
        /// <summary>
        /// 不可让用户绘画
        /// </summary>
        Dismiss
    }
}
