/*
 * Holds one incoming request as a plain mutable record: the sender, the request kind, the reply
 * state, and any file, room or drawing details. Each property reads and writes its own backing
 * field with no checks. Callers decide which fields matter for a given Type, and the class does
 * not tie them together.
 */
using System;
namespace agsXMPPMethods
{
    public class ApplicationObj
    {
        /// <summary>
        /// Starts false, so a new object counts as unhandled until a caller sets it; nothing in the
        /// class sets it automatically.
        /// </summary>
        private Boolean m_Deal;                     //处理状态
        private String m_FromUserNickName;          //申请人姓名
        private String m_FromJidName;               //申请人Jid
        private String m_FileName;                  //文件名称
        /// <summary>
        /// Kept as text rather than a number, so formatting or parsing the size is left to the code
        /// that fills or reads it.
        /// </summary>
        private String m_FileSize;                  //文件大小
        /// <summary>
        /// Defaults to Roster, the first ApplicationType member, if never assigned.
        /// </summary>
        private ApplicationType m_ApplicationType;  //申请类型
        /// <summary>
        /// Defaults to None, the first WhiteboardType member, so a request nobody has answered
        /// reads as having no reply.
        /// </summary>
        private WhiteboardType m_Reply;             //回复类型
        private String m_WhiteBoardMsg;             //绘图数据
        private String m_FilePath;                  //文件本地路径
        private String m_RoomTitle;                 //会议室名称
        private String m_RoomJidName;               //会议室Jid
        private String m_Reason;                    //拒绝原因
        private String m_WhiteBoardID;              //电子白板Dis

        public Boolean Deal
        {
            get { return m_Deal; }
            set { m_Deal = value; }
        }
        public String FromUserNickName
        {
            get { return m_FromUserNickName; }
            set { m_FromUserNickName = value; }
        }
        public String FromJidName
        {
            get { return m_FromJidName; }
            set { m_FromJidName = value; }
        }
        public String FileName
        {
            get { return m_FileName; }
            set { m_FileName = value; }
        }
        public String FileSize
        {
            get { return m_FileSize; }
            set { m_FileSize = value; }
        }
        public ApplicationType Type
        {
            get { return m_ApplicationType; }
            set { m_ApplicationType = value; }
        }
        public WhiteboardType Reply
        {
            get { return m_Reply; }
            set { m_Reply = value; }
        }
        public String WhiteBoardMsg
        {
            get { return m_WhiteBoardMsg; }
            set { m_WhiteBoardMsg = value; }
        }
        public String FilePath
        {
            get { return m_FilePath; }
            set { m_FilePath = value; }
        }
        public String RoomTitle
        {
            get { return m_RoomTitle; }
            set { m_RoomTitle = value; }
        }
        public String RoomJidName
        {
            get { return m_RoomJidName; }
            set { m_RoomJidName = value; }
        }
        public String Reason
        {
            get { return m_Reason; }
            set { m_Reason = value; }
        }
        public String WhiteBoardID
        {
            get { return m_WhiteBoardID; }
            set { m_WhiteBoardID = value; }
        }
    }
}
