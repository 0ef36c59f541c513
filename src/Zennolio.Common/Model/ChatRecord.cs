using System;

namespace Zennolio.Common.Model
{
	/// <summary>
	/// 聊天记录表
	/// </summary>
	public class ChatRecord
	{
		public ChatRecord()
		{}
        /// <summary>
        /// Defaults are explicit: ID 0, names and Message null, MessageType 0, IsRead false.
        /// SendTime reads DateTime.MinValue until set.
        /// </summary>
        private int id = 0;

        public int ID
        {
            set { id = value; }
            get { return id; }
        }

		/// <summary>
		/// 用户ID
		/// </summary>
        private string userName = null;

        /// <summary>
        /// 用户ID
        /// </summary>
        public string UserName
        {
            // Holds the user identifier as a string, so comparisons are by text.
            set { userName = value; }
            get { return userName; }
        }
		/// <summary>
		/// 好友名
		/// </summary>
        private string friendName = null;

        /// <summary>
        /// 好友名
        /// </summary>
        public string FriendName
        {
            set { friendName = value; }
            get { return friendName; }
        }
		/// <summary>
		/// 消息类型
		/// </summary>
        private int messageType = 0;

        /// <summary>
        /// 消息类型
        /// </summary>
        public int MessageType
        {
            // Any int is accepted. The meaning of each code is not defined in this class.
            set { messageType = value; }
            get { return messageType; }
        }
		/// <summary>
		/// 发送时间
		/// </summary>
        private DateTime sendTime;

        /// <summary>
        /// 发送时间
        /// </summary>
        public DateTime SendTime
        {
            set { sendTime = value; }
            get { return sendTime; }
        }
		/// <summary>
		/// 是否已读
		/// </summary>
        private bool isRead = false;

        /// <summary>
        /// 是否已读
        /// </summary>
        public bool IsRead
        {
            // Starts false, so a new record counts as unread until marked.
            set { isRead = value; }
            get { return isRead; }
        }
		/// <summary>
		/// 发送消息内容
		/// </summary>
        private string message = null;

        /// <summary>
        /// 发送消息内容
        /// </summary>
        public string Message
        {
            // Null until set. The setter puts no limit on length.
            set { message = value; }
            get { return message; }
        }


	}
}
