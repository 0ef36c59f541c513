/*
 * Records that a logged-in user recently chatted with another user, together with the time of the
 * last message. The data is held in plain fields with no validation or defaults beyond the
 * language's.
 */
using System;

namespace Zennolio.Common.Model
{
	/// <summary>
	/// 最近对话用户
	/// </summary>
	public class Recently_Hq_User
	{
		public Recently_Hq_User()
		{}
		#region Model
		private int id;
		private string userName;
		private string friend_UserName;
		private DateTime sendTime;
		public int ID
		{
			set{ id=value;}
			get{return id;}
		}
		/// <summary>
		/// 登录人
		/// </summary>
		public string UserName
		{
			set{ userName=value;}
			get{return userName;}
		}
		/// <summary>
		/// 添加人
		/// </summary>
		public string Friend_UserName
		{
			set{ friend_UserName=value;}
			get{return friend_UserName;}
		}
		/// <summary>
		/// Has no initializer, so it stays DateTime.MinValue until assigned.
		/// </summary>
		public DateTime SendTime
		{
			set{ sendTime=value;}
			get{return sendTime;}
		}
		#endregion Model

	}
}
