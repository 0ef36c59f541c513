/*
 * Keeps saved login accounts in the SQLite table HQCS_UserNew and turns its rows into HQ_User
 * objects. Initialization is meant to run first. It reads any earlier rows through GetHistoryDB
 * into the static HistoryDBResult list. If the table is missing, it creates it and re-inserts
 * those rows through InsertUserInfo; otherwise it passes the schema to SqLiteDbHelper.TableUpdate.
 * Insert, update and theme changes all stamp CreateDate with the current local time, so the read
 * methods that sort by CreateDate DESC return the most recently saved account first.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SQLite;
using System.Data;
using Zennolio.Common.Model;
using Zennolio.Common.SQLite;

namespace Zennolio.Common.BLL
{
    /// <summary>
    /// The only state the class holds outside the database is the HistoryDBResult list; every other
    /// call reads or writes the table directly through SqLiteDbHelper.
    /// </summary>
    public static class BLL_HQ_User
    {
        #region 初始化
        /// <summary>
        /// 建表并检查是否有历史数据
        /// </summary>
        public static void Initialization()
        {
            try
            {
                StringBuilder strCreateSQL = new StringBuilder();
                StringBuilder strExistsSQL = new StringBuilder();
                // The same count query is given to two different helpers below, ExistsDB and
                // Exists, so the two checks can answer differently for the same SQL.
                strExistsSQL.Append("SELECT count(*) FROM sqlite_master WHERE type='table' AND name='HQCS_UserNew'");
                strCreateSQL.Append("CREATE TABLE HQCS_UserNew(");
                strCreateSQL.Append("[ID] integer PRIMARY KEY NOT NULL,");
                strCreateSQL.Append("[UserName] nvarchar(128) NOT NULL,");
                strCreateSQL.Append("[RealName] nvarchar(128) NOT NULL,");
                strCreateSQL.Append("[PassWord] nvarchar(128),");
                strCreateSQL.Append("[FacePath] nvarchar(128),");
                strCreateSQL.Append("[Photo] BLOB NULL,");
                strCreateSQL.Append("[IsRemmber] nvarchar(4),");
                strCreateSQL.Append("[IsAutoLogin] nvarchar(4),");
                strCreateSQL.Append("[Theme] integer,");
                // The readers index columns by name and the INSERT lists them explicitly, so a
                // column renamed here must be renamed in those statements too.
                strCreateSQL.Append("[CreateDate] DATETIME NOT NULL)");

                // History is read before the table check so that the rows are already in memory
                // when a freshly created table needs them re-inserted.
                if (SqLiteDbHelper.ExistsDB(strExistsSQL.ToString()))
                {
                    //获取历史数据
                    GetHistoryDB();
                }

                //1.判断表是否存在
                if (!SqLiteDbHelper.Exists(strExistsSQL.ToString()))
                {
                    //2.若不存在，先创建表
                    SqLiteDbHelper.ExecuteSql(strCreateSQL.ToString());

                    //3.判断历史数据是否为空，不为空则导入
                    if (HistoryDBResult.Count > 0)
                    {
                        // Each re-inserted row keeps its ID and Photo, but InsertUserInfo writes
                        // Theme as 0 and CreateDate as the current time, so history rows lose
                        // their theme and original date.
                        foreach (HQ_User user in HistoryDBResult)
                        {
                            InsertUserInfo(user);
                        }
                    }
                }
                else
                {
                    //4.若存在，判断表结构是否发生变更。变更更新表，不变更则不执行(历史数据不执行)
                    SqLiteDbHelper.TableUpdate(strCreateSQL.ToString(), "HQCS_UserNew");
                }
            }
            catch (Exception Exc)
            {
                // The rethrow is a plain Exception carrying only the message, so the original
                // exception type and stack trace do not reach the caller.
                throw new Exception(Exc.Message);
            }
        }
        #endregion

        #region 私有变量
        /// <summary>
        /// Filled by GetHistoryDB and read only by Initialization; it lives for the whole process,
        /// nothing in this class removes entries, and every GetHistoryDB call appends its rows
        /// again.
        /// </summary>
        private static List<HQ_User> HistoryDBResult = new List<HQ_User>();
        #endregion

        #region 历史数据
        /// <summary>
        /// 读取历史数据
        /// </summary>
        public static void GetHistoryDB()
        {
            try
            {
                StringBuilder strSQL = new StringBuilder();
                strSQL.Append("select * from HQCS_UserNew");
                using SQLiteDataReader SqLitedr = SqLiteDbHelper.ExecuteHistoryDBReader(strSQL.ToString());
                while (SqLitedr.Read())
                {
                    HQ_User user = new HQ_User();
                    user.ID = int.Parse(SqLitedr["ID"].ToString());
                    user.UserName = SqLitedr["UserName"].ToString();
                    user.RealName = SqLitedr["RealName"].ToString();
                    user.PassWord = SqLitedr["PassWord"].ToString();
                    // A NULL BLOB comes back as DBNull, whose ToString is empty, so Photo stays
                    // unset; a real BLOB turns into its type name, which is non-empty, and is then
                    // cast to byte[].
                    if (!string.IsNullOrEmpty(SqLitedr["Photo"].ToString()))
                    {
                        user.Photo = (byte[])SqLitedr["Photo"];
                    }
                    user.IsRemmber = SqLitedr["IsRemmber"].ToString();
                    user.IsAutoLogin = SqLitedr["IsAutoLogin"].ToString();
                    // A NULL Theme becomes an empty string here and int.Parse throws, which fails
                    // the whole read through the catch below.
                    user.Theme = int.Parse(SqLitedr["Theme"].ToString());
                    // CreateDate, the time the row was last written, is exposed as LastLoginDate
                    // after a round trip through its string form.
                    user.LastLoginDate = DateTime.Parse(SqLitedr["CreateDate"].ToString());
                    HistoryDBResult.Add(user);
                }
            }
            catch (Exception exc)
            {
                throw new Exception("BLL_HQ_User:GetLoginRecord() ERROR;" + exc.Message);
            }
        }

        #endregion

        #region Method

        /// <summary>
        /// 获取所有账户记录
        /// </summary>
        /// <returns></returns>
        public static List<HQ_User> GetLoginRecord()
        {
            List<HQ_User> UserList = new List<HQ_User>();
            try
            {
                StringBuilder strSQL = new StringBuilder();
                // Newest CreateDate comes first; an empty table gives an empty list, not null.
                strSQL.Append("select * from HQCS_UserNew ORDER BY CreateDate DESC");
                using SQLiteDataReader SqLitedr = SqLiteDbHelper.ExecuteReader(strSQL.ToString());
                while (SqLitedr.Read())
                {
                    HQ_User user = new HQ_User();
                    user.ID = int.Parse(SqLitedr["ID"].ToString());
                    user.UserName = SqLitedr["UserName"].ToString();
                    user.RealName = SqLitedr["RealName"].ToString();
                    user.PassWord = SqLitedr["PassWord"].ToString();
                    if (!string.IsNullOrEmpty(SqLitedr["Photo"].ToString()))
                    {
                        user.Photo = (byte[])SqLitedr["Photo"];
                    }
                    user.IsRemmber = SqLitedr["IsRemmber"].ToString();
                    user.IsAutoLogin = SqLitedr["IsAutoLogin"].ToString();
                    user.Theme = int.Parse(SqLitedr["Theme"].ToString());
                    user.LastLoginDate = DateTime.Parse(SqLitedr["CreateDate"].ToString());

                    UserList.Add(user);
                }
            }
            catch (Exception exc)
            {
                throw new Exception("BLL_HQ_User:GetLoginRecord() ERROR;" + exc.Message);
            }
            return UserList;
        }

        /// <summary>
        /// 获取最新登录账户
        /// </summary>
        /// <returns></returns>
        public static HQ_User GetLastLoginInfo()
        {
            HQ_User user = new HQ_User();
            StringBuilder strSQL = new StringBuilder();
            // LIMIT 1 keeps only the row with the latest CreateDate, that is, the account most
            // recently inserted or updated by any method here.
            strSQL.Append("select * from HQCS_UserNew ORDER BY CreateDate DESC LIMIT 1");
            using SQLiteDataReader SqLitedr = SqLiteDbHelper.ExecuteReader(strSQL.ToString());
            // When the table is empty the fresh HQ_User with default fields is returned, not null,
            // so callers must inspect its fields to tell.
            if (SqLitedr.Read())
            {
                try
                {
                    user.ID = int.Parse(SqLitedr["ID"].ToString());
                    user.UserName = SqLitedr["UserName"].ToString();
                    user.RealName = SqLitedr["RealName"].ToString();
                    user.PassWord = SqLitedr["PassWord"].ToString();
                    if (!string.IsNullOrEmpty(SqLitedr["Photo"].ToString()))
                    {
                        user.Photo = (byte[])SqLitedr["Photo"];
                    }
                    user.IsRemmber = SqLitedr["IsRemmber"].ToString();
                    user.IsAutoLogin = SqLitedr["IsAutoLogin"].ToString();
                    // LastLoginDate and FacePath are not filled here, unlike GetLoginRecord, which
                    // fills LastLoginDate.
                    user.Theme = int.Parse(SqLitedr["Theme"].ToString());
                }
                catch (Exception exc)
                {
                    throw new Exception(exc.Message);
                }
            }
            return user;
        }

        /// <summary>
        /// 插入用户信息
        /// </summary>
        public static void InsertUserInfo(HQ_User user)
        {
            try
            {
                StringBuilder strSQL = new StringBuilder();
                StringBuilder strExistsSQL = new StringBuilder();

                // Existence is tested by ID; for example, ID 5 builds "select * from HQCS_UserNew
                // where ID='5'".
                strExistsSQL.Append("select * from HQCS_UserNew where ID='" + user.ID + "'");
                if (SqLiteDbHelper.Exists(strExistsSQL.ToString()))
                {
                    // UpdateUserInfo matches on UserName, not ID, so an existing ID is refreshed
                    // only where its stored UserName equals user.UserName, and the ID itself is
                    // never changed.
                    UpdateUserInfo(user);
                }
                else
                {
                    strSQL.Append("insert into HQCS_UserNew(ID,UserName,RealName,PassWord,FacePath,Photo,IsRemmber,IsAutoLogin,Theme,CreateDate) ");
                    strSQL.Append("values(");
                    // SQLite computes CreateDate as the current local time; no date is taken from
                    // the HQ_User.
                    strSQL.Append("@ID,@UserName,@RealName,@PassWord,@FacePath,@Photo,@IsRemmber,@IsAutoLogin,@Theme,datetime(CURRENT_TIMESTAMP,'localtime'))");
                    // Theme is always written as 0, whatever user.Theme holds, and FacePath takes
                    // user.Face; UpdateUserTheme is the only method here that writes another
                    // theme.
                    SQLiteParameter[] parameters = {
                                               SqLiteDbHelper.MakeSQLiteParameter("@ID", DbType.Int32, user.ID),
                                               SqLiteDbHelper.MakeSQLiteParameter("@UserName", DbType.String, user.UserName),
                                               SqLiteDbHelper.MakeSQLiteParameter("@RealName", DbType.String, user.RealName), 
					                           SqLiteDbHelper.MakeSQLiteParameter("@PassWord", DbType.String, user.PassWord),
                                               SqLiteDbHelper.MakeSQLiteParameter("@FacePath", DbType.String, user.Face),
                                               SqLiteDbHelper.MakeSQLiteParameter("@Photo", DbType.Binary, user.Photo),
                                               SqLiteDbHelper.MakeSQLiteParameter("@IsRemmber", DbType.String, user.IsRemmber),
                                               SqLiteDbHelper.MakeSQLiteParameter("@IsAutoLogin", DbType.String, user.IsAutoLogin),
                                               SqLiteDbHelper.MakeSQLiteParameter("@Theme", DbType.Int32, 0)};
                    int rows = SqLiteDbHelper.ExecuteSql(strSQL.ToString(), parameters);

                    if (rows < 1)
                    {
                    }
                }
            }
            catch (Exception Exc)
            {
                throw new Exception(Exc.Message);
            }
        }

        /// <summary>
        /// 更新用户信息
        /// </summary>
        public static void UpdateUserInfo(HQ_User user)
        {
            StringBuilder strSQL = new StringBuilder();

            // Refreshing CreateDate moves the account to the top of GetLoginRecord and makes it
            // GetLastLoginInfo's result. Theme, FacePath and ID are left unchanged, and every row
            // with this UserName is updated.
            strSQL.Append("update HQCS_UserNew set CreateDate=datetime(CURRENT_TIMESTAMP,'localtime'),IsRemmber=@IsRemmber,RealName=@RealName,IsAutoLogin=@IsAutoLogin,PassWord=@PassWord,Photo=@Photo where UserName=@UserName");

            SQLiteParameter[] parameters = {
                                               SqLiteDbHelper.MakeSQLiteParameter("@UserName", DbType.String, user.UserName), 
					                           SqLiteDbHelper.MakeSQLiteParameter("@IsRemmber", DbType.String, user.IsRemmber),
                                               SqLiteDbHelper.MakeSQLiteParameter("@RealName", DbType.String, user.RealName),
                                               SqLiteDbHelper.MakeSQLiteParameter("@IsAutoLogin", DbType.String, user.IsAutoLogin),
                                               SqLiteDbHelper.MakeSQLiteParameter("@PassWord", DbType.String, user.PassWord),
                                               SqLiteDbHelper.MakeSQLiteParameter("@Photo", DbType.Binary, user.Photo)
                                           };
            int rows = SqLiteDbHelper.ExecuteSql(strSQL.ToString(), parameters);

            if (rows < 1)
            {
            }
        }

        /// <summary>
        /// Writes only Theme and CreateDate, matching rows by UserName, so the ID in user is
        /// ignored.
        /// </summary>
        public static void UpdateUserTheme(HQ_User user)
        {
            StringBuilder strSQL = new StringBuilder();

            // Because CreateDate is touched here too, a theme change alone also makes this account
            // the latest one.
            strSQL.Append("update HQCS_UserNew set CreateDate=datetime(CURRENT_TIMESTAMP,'localtime'),Theme=@Theme where UserName=@UserName");

            SQLiteParameter[] parameters = {
                                               SqLiteDbHelper.MakeSQLiteParameter("@UserName", DbType.String, user.UserName), 
					                           SqLiteDbHelper.MakeSQLiteParameter("@Theme", DbType.Int32, user.Theme)
                                           };
            int rows = SqLiteDbHelper.ExecuteSql(strSQL.ToString(), parameters);

            if (rows < 1)
            {
            }
        }

        /// <summary>
        /// 删除用户记录
        /// </summary>
        /// <returns></returns>
        public static int DeleteUser(HQ_User user)
        {
            StringBuilder strSQL = new StringBuilder();
            // The integer ID is formatted straight into the SQL; for example, ID 7 gives "delete
            // from HQCS_UserNew where ID=7".
            strSQL.Append(string.Format("delete from HQCS_UserNew where ID={0}", user.ID));
            // Returns what ExecuteSql reports, which the other methods treat as an affected-row
            // count, so 0 means no row had that ID.
            return SqLiteDbHelper.ExecuteSql(strSQL.ToString());
        }

        /// <summary>
        /// 根据ID查询用户记录
        /// </summary>
        /// <returns>用户信息</returns>
        public static HQ_User GetHQUserByID(int id)
        {
            HQ_User user = new HQ_User();
            StringBuilder strSQL = new StringBuilder();
            strSQL.Append("select * from HQCS_UserNew where ID=" + id + "");
            using SQLiteDataReader SqLitedr = SqLiteDbHelper.ExecuteReader(strSQL.ToString());
            // With no matching ID, the default HQ_User is returned, as in GetLastLoginInfo.
            if (SqLitedr.Read())
            {
                try
                {
                    user.ID = int.Parse(SqLitedr["ID"].ToString());
                    user.UserName = SqLitedr["UserName"].ToString();
                    user.RealName = SqLitedr["RealName"].ToString();
                    user.PassWord = SqLitedr["PassWord"].ToString();
                    if (!string.IsNullOrEmpty(SqLitedr["Photo"].ToString()))
                    {
                        user.Photo = (byte[])SqLitedr["Photo"];
                    }
                    user.IsRemmber = SqLitedr["IsRemmber"].ToString();
                    user.IsAutoLogin = SqLitedr["IsAutoLogin"].ToString();
                    // Uses the same field mapping as GetLastLoginInfo, so LastLoginDate stays
                    // unset and a NULL Theme throws.
                    user.Theme = int.Parse(SqLitedr["Theme"].ToString());
                }
                catch (Exception exc)
                {
                    throw new Exception(exc.Message);
                }
            }
            return user;
        }
        #endregion  Method
    }
}
