namespace agsXMPPMethods
{
    /// <summary>
    /// 消息类型
    /// </summary>
    public enum MsgType
    { 
        /// <summary>
        /// 文本
        /// </summary>
        Text,
        /// <summary>
        /// 图片
        /// </summary>
        Image
    }
}
