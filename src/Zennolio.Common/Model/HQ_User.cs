/*
 * Holds one user's account, profile, login and location data as a plain mutable object, with each
 * property reading and writing its own private field and running no checks or logic. Most string
 * fields start as empty strings and most dates start at the moment of construction, while the
 * credential, location, school, photo and friend fields start null or zero. Related values are
 * stored side by side and never kept in step: an ID and its name, School and SchoolID, Photo and
 * Face, IsExpires and ExpiresDate. A user can also carry a list of other users as friends.
 */
namespace Zennolio.Common.Model
{
    using System;

    /// <summary>
    /// 用户相关实体
    /// </summary>
    public class HQ_User
    {
        /// <summary>
        /// No initializer, so a new instance has ID 0 until it is assigned.
        /// </summary>
        private int _id;
        /// <summary>
        /// The string fields from here to _remark start as empty strings, so their getters return
        /// "" rather than null until a caller stores null.
        /// </summary>
        private string _username = "";
        private string _password = "";
        private string _realname = "";
        /// <summary>
        /// Any int is accepted, and this class gives no meaning to the values.
        /// </summary>
        private int _sex = 0;
        private string _email = "";
        /// <summary>
        /// Starts at 1, not 0, so an unset user type reads as 1.
        /// </summary>
        private int _usertype = 1;
        private int _point = 0;
        private bool _isaudit = false;
        private bool _islock = false;
        /// <summary>
        /// Starts true, so a new object reads as expiring even before any expiry date is loaded.
        /// </summary>
        private bool _isexpires = true;
        /// <summary>
        /// DateTime.Now is read in local time for each new instance, so every object gets its own
        /// construction time; _regdate, _auditdate and _lastlogindate start the same way.
        /// </summary>
        private DateTime _expiresdate = System.DateTime.Now;
        private bool _isdel = false;
        private string _mobile = "";
        private string _tel = "";
        private string _qq = "";
        private string _address = "";
        private string _nation = "";
        private int _postcode = 0;
        /// <summary>
        /// The literal is parsed again for each instance with the current culture, giving a fixed
        /// default birthday instead of DateTime.MinValue.
        /// </summary>
        private DateTime _birthday = System.Convert.ToDateTime("1980-01-01 00:00:00");
        private DateTime _regdate = System.DateTime.Now;
        private DateTime _auditdate = System.DateTime.Now;
        private int _auditmanage = 0;
        private string _face = "";
        private string _remark = "";
        private bool _isonline = false;
        
        private int _loginnum = 0;
        private System.DateTime _lastlogindate = System.DateTime.Now;
        /// <summary>
        /// Starts as the local loopback address, not as an empty string.
        /// </summary>
        private string _lastloginip = "127.0.0.1";
        private int _theme = 1;

        /// <summary>
        /// These three fields have no initializer, so they stay null until set, unlike the fields
        /// above.
        /// </summary>
        private string _desPasswordSplit;  //加密后的解密参数
        private string _desPassword;       //加密后的密码
        private string _loginFrom;          //登录来源
        //用户本地登录数据
        private string m_SubjectName;        //用户学科
        private string m_GradeName;      //用户阶段
        private string m_VersionName;        //版本
        //个人信息界面
        private string m_SchoolName;     //学校名称
        private string m_Province;     //省份
        private string m_City;        //城市
        private string m_County;        //区县
        /// <summary>
        /// These IDs start at 0 and are stored apart from the Province, City, County and SchoolName
        /// strings; setting one never updates the other.
        /// </summary>
        private int _provinceID;
        private int _cityID;
        private int _countyID;
        private int _schoolID;
        private int _noReadMessage = 0;//未读消息条数
        private string _groupName;
        /// <summary>
        /// An array reference, so Photo hands out and accepts the same array without copying.
        /// </summary>
        private byte[] _photo;   //用户头像
        /// <summary>
        /// Stored as strings, not bools, and this class defines no allowed values.
        /// </summary>
        private string _isRemember;  //是否记住密码
        private string _isAutoLogin;  //是否自动登陆
        /// <summary>
        /// Held apart from _schoolID and m_SchoolName; assigning a School does not copy its
        /// SchoolID or Name into those fields.
        /// </summary>
        private School m_School;//学校是模型类  包含学校的其他信息
        /// <summary>
        /// Never created here, so ListFriend is null until a caller assigns a list.
        /// </summary>
        private System.Collections.Generic.List<HQ_User> m_ListFriend;


        /// <summary>
        /// Stores whatever the caller supplies; no encryption or decryption takes place in this
        /// class.
        /// </summary>
        public string DesPasswordSplit
        {
            set
            {
                _desPasswordSplit = value;
            }
            get
            {
                return _desPasswordSplit;
            }
        }
        /// <summary>
        /// Its backing field _desUserName is declared after the property, which C# allows.
        /// </summary>
        public string DesUserName
        {
            set
            {
                _desUserName = value;
            }
            get
            {
                return _desUserName;
            }
        }
        private string _desUserName;
        /// <summary>
        /// Kept apart from PassWord; writing one never changes the other.
        /// </summary>
        public string DesPassword
        {
            set
            {
                _desPassword = value;
            }
            get
            {
                return _desPassword;
            }
        }

        /// <summary>
        /// Not kept in step with School.SchoolID; callers that set both must keep them equal.
        /// </summary>
        public int SchoolID
        {
            get { return _schoolID; }
            set { _schoolID = value; }
        }

        public int CountyID
        {
            get { return _countyID; }
            set { _countyID = value; }
        }

        public int CityID
        {
            get { return _cityID; }
            set { _cityID = value; }
        }

        /// <summary>
        /// Numeric counterpart of the Province string; both are stored separately.
        /// </summary>
        public int ProvinceID
        {
            get { return _provinceID; }
            set { _provinceID = value; }
        }


        /// <summary>
        /// 用户ID
        /// </summary>
        public int ID
        {
            set { _id = value; }
            get { return _id; }
        }
        /// <summary>
        /// 用户名
        /// </summary>
        public string UserName
        {
            set { _username = value; }
            get { return _username; }
        }
        /// <summary>
        /// 密码
        /// </summary>
        public string PassWord
        {
            // Stores the value as given, with nothing here transforming it.
            set { _password = value; }
            get { return _password; }
        }
        /// <summary>
        /// 真实姓名
        /// </summary>
        public string RealName
        {
            set { _realname = value; }
            get { return _realname; }
        }
        /// <summary>
        /// 性别
        /// </summary>
        public int Sex
        {
            set { _sex = value; }
            get { return _sex; }
        }
        /// <summary>
        /// 邮箱
        /// </summary>
        public string Email
        {
            set { _email = value; }
            get { return _email; }
        }
        /// <summary>
        /// 用户类型
        /// </summary>
        public int UserType
        {
            set { _usertype = value; }
            get { return _usertype; }
        }
        /// <summary>
        /// 用户积分
        /// </summary>
        public int Point
        {
            // No range check, so negative points are accepted.
            set { _point = value; }
            get { return _point; }
        }
        /// <summary>
        /// 是否已审核
        /// </summary>
        public bool IsAudit
        {
            set { _isaudit = value; }
            get { return _isaudit; }
        }
        /// <summary>
        /// 是否被锁定
        /// </summary>
        public bool IsLock
        {
            set { _islock = value; }
            get { return _islock; }
        }
        /// <summary>
        /// 用户是否过期
        /// </summary>
        public bool IsExpires
        {
            // Not worked out from ExpiresDate, so the flag and the date can disagree unless the
            // caller sets both.
            set { _isexpires = value; }
            get { return _isexpires; }
        }
        /// <summary>
        /// 用户过期日期
        /// </summary>
        public DateTime ExpiresDate
        {
            set { _expiresdate = value; }
            get { return _expiresdate; }
        }
        /// <summary>
        /// 是否以删除
        /// </summary>
        public bool IsDel
        {
            // A flag only; setting it removes nothing.
            set { _isdel = value; }
            get { return _isdel; }
        }
        /// <summary>
        /// 手机号码
        /// </summary>
        public string Mobile
        {
            set { _mobile = value; }
            get { return _mobile; }
        }
        /// <summary>
        /// 电话
        /// </summary>
        public string Tel
        {
            set { _tel = value; }
            get { return _tel; }
        }
        /// <summary>
        /// QQ
        /// </summary>
        public string QQ
        {
            set { _qq = value; }
            get { return _qq; }
        }
        /// <summary>
        /// 联系地址
        /// </summary>
        public string Address
        {
            set { _address = value; }
            get { return _address; }
        }
        /// <summary>
        /// 民族
        /// </summary>
        public string Nation
        {
            set { _nation = value; }
            get { return _nation; }
        }
        /// <summary>
        /// 邮政编码
        /// </summary>
        public int PostCode
        {
            // Any int is accepted, including 0, which is also the default.
            set { _postcode = value; }
            get { return _postcode; }
        }
        /// <summary>
        /// 出生日期
        /// </summary>
        public DateTime Birthday
        {
            set { _birthday = value; }
            get { return _birthday; }
        }
        /// <summary>
        /// 注册时间
        /// </summary>
        public DateTime RegDate
        {
            set { _regdate = value; }
            get { return _regdate; }
        }
        /// <summary>
        /// 审核时间
        /// </summary>
        public DateTime auditDate
        {
            // Defaults to construction time even while IsAudit is false, so a date alone does not
            // show an audit happened.
            set { _auditdate = value; }
            get { return _auditdate; }
        }
        /// <summary>
        /// 审核客服
        /// </summary>
        public int auditManage
        {
            set { _auditmanage = value; }
            get { return _auditmanage; }
        }
        /// <summary>
        /// 用户头像
        /// </summary>
        public string Face
        {
            // A string kept separately from the Photo bytes; neither is derived from the other.
            set { _face = value; }
            get { return _face; }
        }
       /// <summary>
       /// 用户头像字节流
       /// </summary>
        public byte[] Photo
        {
            // Stores the caller's array itself, so changes the caller later makes to that array
            // show up here.
            set
            {
                _photo = value;
            }
            get
            {
                return _photo;
            }
        }
        /// <summary>
        /// 备注
        /// </summary>
        public string remark
        {
            set { _remark = value; }
            get { return _remark; }
        }
        /// <summary>
        /// 是否在线
        /// </summary>
        public bool IsOnline
        {
            // Set by callers only; nothing here tracks sessions.
            set { _isonline = value; }
            get { return _isonline; }
        }
        public string LoginFrom
        {
            set { _loginFrom = value; }
            get { return _loginFrom; }
        }
        /// <summary>
        /// 登录次数
        /// </summary>
        public int LoginNum
        {
            // Not incremented here; callers must update it on each login.
            set { _loginnum = value; }
            get { return _loginnum; }
        }
        /// <summary>
        /// 最后登录时间
        /// </summary>
        public System.DateTime LastLoginDate
        {
            set { _lastlogindate = value; }
            get { return _lastlogindate; }
        }
        /// <summary>
        /// 最后登录IP
        /// </summary>
        public string LastLoginIP
        {
            set { _lastloginip = value; }
            get { return _lastloginip; }
        }
        /// <summary>
        /// 风格
        /// </summary>
        public int Theme
        {
            // Starts at 1, matching the _usertype default style of a non-zero starting code.
            set { _theme = value; }
            get { return _theme; }
        }
        /// <summary>
        /// 是否记住密码
        /// </summary>
        public string IsRemmber
        {
            // The public name IsRemmber differs from its backing field _isRemember; callers must
            // use the property's spelling.
            set
            {
                _isRemember = value;
            }
            get
            {
                return _isRemember;
            }
        }

        /// <summary>
        /// 是否自动登录
        /// </summary>
        public string IsAutoLogin
        {
            set
            {
                _isAutoLogin = value;
            }
            get
            {
                return _isAutoLogin;
            }
        }

        public string SubjectName
        {
            get { return m_SubjectName; }
            set { m_SubjectName = value; }
        }

        public string GradeName
        {
            get { return m_GradeName; }
            set { m_GradeName = value; }
        }

        public string VersionName
        {
            get { return m_VersionName; }
            set { m_VersionName = value; }
        }

        public string SchoolName
        {
            get { return m_SchoolName; }
            set { m_SchoolName = value; }
        }

        public string Province
        {
            get { return m_Province; }
            set { m_Province = value; }
        }

        public string City
        {
            get { return m_City; }
            set { m_City = value; }
        }

        public string County
        {
            get { return m_County; }
            set { m_County = value; }
        }

        /// <summary>
        /// No lower bound, so a caller that decrements past zero gets a negative count.
        /// </summary>
        public int NoReadMessage
        {
            get
            {
                return _noReadMessage;
            }

            set
            {
                _noReadMessage = value;
            }
        }

        public string GroupName
        {
            get
            {
                return _groupName;
            }

            set
            {
                _groupName = value;
            }
        }

        public School School
        {
            get
            {
                return m_School;
            }

            set
            {
                // Stores the reference only; later edits to that School object show through this
                // user.
                m_School = value;
            }
        }

        public System.Collections.Generic.List<HQ_User> ListFriend
        {
            get
            {
                return m_ListFriend;
            }

            // Stores the caller's list itself; nothing stops a user from appearing in its own or a
            // friend's list, so code that walks friends recursively must guard against cycles.
            set
            {
                m_ListFriend = value;
            }
        }
    }
}
