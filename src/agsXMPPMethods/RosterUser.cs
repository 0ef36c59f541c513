/*
 * Gathers what is known about one contact: account and display names, presence, group, room role,
 * personal details, and nested teacher and school records. Every property is a plain get/set over
 * its backing field with no validation or defaults. A fresh object therefore has null strings, a
 * false flag and the first member of each enum. Teach and School are held by reference, so an
 * instance shared between users and changed through one is seen through all of them.
 */
using System;
using agsXMPP;
namespace agsXMPPMethods
{
    public class RosterUser
    {
        private String m_UserName;                      //用户账号
        private String m_FullName;                      //用户姓名
        private String m_NickName;                      //用户昵称
        private String m_AvatatUrl;                     //用户头像
        private String m_UserPsd;                       //用户密码
        /// <summary>
        /// Starts false; it is only a flag, and setting it removes nothing from any collection by
        /// itself.
        /// </summary>
        private Boolean m_IsRemove;                     //用户是否被删除
        /// <summary>
        /// Defaults to Offline, the first UserStatusType member, until presence is set.
        /// </summary>
        private UserStatusType m_UserType;              //用户在线类型 在线/离线
        private String m_LoginFrom;                     //用户使用XMPPClient登录的类型
        /// <summary>
        /// The class assigns no group itself, so the string stays null until a caller sets one.
        /// </summary>
        private String m_GroupName;                     //用户组名 默认为 默认分组
        /// <summary>
        /// Defaults to None, the first ConferenceUserRole member.
        /// </summary>
        private ConferenceUserRole m_ConferenceRoles;   //电子教室用户类型
        private String m_Email;                         //用户邮箱
        /// <summary>
        /// DateTime is a struct, so an unset birthday reads as DateTime.MinValue rather than null;
        /// compare against that value to spot a missing date.
        /// </summary>
        private DateTime m_Birthday;                    //用户生日
        private String m_Remark;                        //备注
        private String m_Sex;                           //性别
        private String m_Cultrue;                       //文化程度
        private String m_Nation;                        //民族
        /// <summary>
        /// Starts null, so code reading Teach or School must check for null before touching their
        /// properties.
        /// </summary>
        private Teach m_Teach;                          //教师类
        private School m_School;                        //学校类
        public String UserName
        {
            get { return m_UserName; }
            set { m_UserName = value; }
        }
        public String FullName
        {
            get { return m_FullName; }
            set { m_FullName = value; }
        }
        public String NickName
        {
            get { return m_NickName; }
            set { m_NickName = value; }
        }
        public String AvatatUrl
        {
            get { return m_AvatatUrl; }
            set { m_AvatatUrl = value; }
        }
        public String UserPsd
        {
            get { return m_UserPsd; }
            set { m_UserPsd = value; }
        }
        public Boolean IsRemove
        {
            get { return m_IsRemove; }
            set { m_IsRemove = value; }
        }
        public UserStatusType UserType
        {
            get { return m_UserType; }
            set { m_UserType = value; }
        }
        public String LoginFrom
        {
            get { return m_LoginFrom; }
            set { m_LoginFrom = value; }
        }
        public String GroupName
        {
            get { return m_GroupName; }
            set { m_GroupName = value; }
        }
        public ConferenceUserRole ConferenceRole
        {
            get { return m_ConferenceRoles; }
            set { m_ConferenceRoles = value; }
        }
        public String Email
        {
            get { return m_Email; }
            set { m_Email = value; }
        }
        public DateTime Birthday
        {
            get { return m_Birthday; }
            set { m_Birthday = value; }
        }
        public String Remark
        {
            get { return m_Remark; }
            set { m_Remark = value; }
        }
        public String Sex
        {
            get { return m_Sex; }
            set { m_Sex = value; }
        }
        public String Cultrue
        {
            get { return m_Cultrue; }
            set { m_Cultrue = value; }
        }
        public String Nation
        {
            get { return m_Nation; }
            set { m_Nation = value; }
        }
        public Teach Teach
        {
            get { return m_Teach; }
            set { m_Teach = value; }
        }
        public School School
        {
            get { return m_School; }
            set { m_School = value; }
        }
    }
}
