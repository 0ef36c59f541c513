/*
 * Keeps, for each account, a short list in SQLite table Recently_HQ_User of friends it recently
 * chatted with. Initialization runs at startup. When SqLiteDbHelper.ExistsDB reports a local cache
 * database, it first loads every stored row into the static HistoryDBResult list. It then either
 * creates the table and re-adds those rows through Insert, or passes the create statement to
 * TableUpdate. Insert refreshes or adds one account-friend pair and then starts a background task
 * that trims that account's rows, while Search and DeleteUser read or clear one account's rows.
 */
using Zennolio.Common.Model;
using Zennolio.Common.SQLite;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Text;
using System.Threading.Tasks;

namespace Zennolio.Common.BLL
{
    public static class BLL_Recently_HQ_User
    {
        /// <summary>
        /// 每个账户保留的最近聊天好友数量
        /// </summary>
        private static int RecentlyUserCount = 3;

        /// <summary>
        /// 临时缓存历史数据
        /// </summary>
        private static List<Zennolio.Common.Model.Recently_Hq_User> HistoryDBResult = new List<Zennolio.Common.Model.Recently_Hq_User>();
     
        /// <summary>
        /// 软件启动时，数据库初始化
        /// </summary>
        public static void Initialization()
        {
            try
            {
                StringBuilder strTableSql = new StringBuilder();
                StringBuilder strCountSql = new StringBuilder();
                // The count is 1 when the table exists and 0 when it does not; the same query
                // feeds both checks below.
                strCountSql.Append("SELECT count(*) FROM sqlite_master WHERE type='table' AND name='Recently_HQ_User'");

                // Built even when the table exists, because TableUpdate receives this statement as
                // the wanted schema.
                strTableSql.Append("CREATE TABLE Recently_HQ_User(");
                strTableSql.Append("[ID] integer PRIMARY KEY NOT NULL,");
                strTableSql.Append("[UserName] nvarchar(128) NOT NULL,");
                strTableSql.Append("[FriendName] nvarchar(128) NOT NULL,");
                strTableSql.Append("[SendTime] DATETIME NOT NULL)");

                // Old rows are read before any create, so they are still in memory if the table
                // has to be made again.
                if (SqLiteDbHelper.ExistsDB(strCountSql.ToString()))
                {
                    //存在本地缓存库，需要获取 再次重新初始化
                    //以防止添加或者变更字段处理
                    GetHistoryDB();
                }
                
                if (!SqLiteDbHelper.Exists(strCountSql.ToString()))
                {
                    //如果没有初始化,则进行初始化
                    SqLiteDbHelper.ExecuteSql(strTableSql.ToString());

                    //之前存在历史数据 则保存进去
                    if (HistoryDBResult.Count > 0)
                    {
                        foreach (var item in HistoryDBResult)
                        {
                            // Insert ignores the stored ID and SendTime, so each restored row gets
                            // a new ID and the current local time, and each call also starts its
                            // own trim task.
                            Insert(item);
                        }
                    }
                }
                else
                {
                    //如果存在了之前的，则进行更新操作
                    SqLiteDbHelper.TableUpdate(strTableSql.ToString(),"Recently_HQ_User");
                }
            }
            catch (Exception ex)
            {
                // Only the message is passed on, so the inner exception's type and stack trace are
                // dropped.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 获取旧数据
        /// </summary>
        public static void GetHistoryDB()
        {
            try
            {
                StringBuilder strSql = new StringBuilder();
                strSql.Append(string.Format("select * from Recently_HQ_User"));
                // The reader is disposed when the method returns, including when a parse below
                // throws.
                using var dr = SqLiteDbHelper.ExecuteHistoryDBReader(strSql.ToString());
                while (dr.Read())
                {
                    Zennolio.Common.Model.Recently_Hq_User entity = new Zennolio.Common.Model.Recently_Hq_User();
                    // Values are read as text and parsed back; an unparseable ID or SendTime
                    // throws and is wrapped in the catch below.
                    entity.ID = int.Parse(dr["ID"].ToString());
                    entity.UserName = dr["UserName"].ToString();
                    entity.Friend_UserName = dr["FriendName"].ToString();
                    entity.SendTime = DateTime.Parse(dr["SendTime"].ToString());

                    HistoryDBResult.Add(entity);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("BLL_ChatRecord:GetChatRecord() ERROR;" + ex.Message);
            }
        }
        /// <summary>
        /// 最近缓存聊天好友
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public static int Insert(Recently_Hq_User info)
        {
            // Stays 0 when info is null or GetSingle returns null.
            int returnValue = 0;
            if (info != null)
            {
                StringBuilder countSql = new StringBuilder();
                countSql.Append(string.Format("select count(*) from Recently_HQ_User WHERE UserName = '{0}' and FriendName='{1}'", EscapeSql(info.UserName), EscapeSql(info.Friend_UserName)));
                int userCount = Convert.ToInt32(SqLiteDbHelper.GetSingle(countSql.ToString()));
                // Only a count of exactly 1 refreshes the time; a count of 0, or a duplicated pair
                // with a count of 2, takes the insert branch and adds another row.
                if (userCount == 1)
                {
                    StringBuilder strSql = new StringBuilder();
                    // SendTime comes from SQLite's own clock converted to local time, not from
                    // info.SendTime.
                    strSql.Append("update Recently_HQ_User set SendTime=datetime(CURRENT_TIMESTAMP,'localtime') where UserName='" + EscapeSql(info.UserName) + "' and FriendName='" + EscapeSql(info.Friend_UserName) + "'");
                    object obj = SqLiteDbHelper.GetSingle(strSql.ToString());
                    if (obj != null)
                    {
                        returnValue = Convert.ToInt32(obj);
                    }
                }
                else
                {
                    StringBuilder strSql = new StringBuilder();
                    strSql.Append("insert into Recently_HQ_User(");
                    strSql.Append("UserName,FriendName,SendTime)");
                    strSql.Append(" values (");
                    // Names are bound as parameters here, so EscapeSql is not needed on this path.
                    strSql.Append("@UserName,@FriendName,datetime(CURRENT_TIMESTAMP,'localtime'))");
                    SQLiteParameter[] parameters = {
					                               SqLiteDbHelper.MakeSQLiteParameter("@UserName", System.Data.DbType.String ,info.UserName),
                                                   SqLiteDbHelper.MakeSQLiteParameter("@FriendName", System.Data.DbType.String ,info.Friend_UserName)    };
                    object obj = SqLiteDbHelper.GetSingle(strSql.ToString(), parameters);
                    if (obj != null)
                    {
                        returnValue = Convert.ToInt32(obj);
                    }
                }

                //检查显示的最近聊天好友,是否符合规定的
                Task task = new Task(() => {
                    // Runs on a task that is started and never awaited, so Insert returns before
                    // trimming finishes, and errors thrown in here do not reach the caller.
                    StringBuilder countSql2 = new StringBuilder();
                    countSql2.Append(string.Format("select count(*) from Recently_HQ_User WHERE UserName = '{0}' ", EscapeSql(info.UserName)));
                    int userCount2 = Convert.ToInt32(SqLiteDbHelper.GetSingle(countSql2.ToString()));
                    // With RecentlyUserCount at 3, trimming starts once an account holds 4 rows.
                    if (userCount2 > RecentlyUserCount)
                    {
                        //如果好友数量大于原先设定的数量,则进行最先原先聊天好友的删除
                        StringBuilder strSql = new StringBuilder();
                        // LIMIT 3,1 skips the three newest rows and deletes only the next one. For
                        // example, 5 rows become 4 after one call, so each Insert removes at most
                        // one row.
                        strSql.Append("delete from Recently_HQ_User where id in(select id from Recently_HQ_User where UserName = '" + EscapeSql(info.UserName) + "' order by sendtime desc limit " + RecentlyUserCount + ",1)");
                        SqLiteDbHelper.GetSingle(strSql.ToString());
                    }
                });
                task.Start();
            }
            return returnValue;
        }

        /// <summary>
        /// 搜索出最近聊天的好友
        /// </summary>
        /// <returns></returns>
        public static List<Zennolio.Common.Model.Recently_Hq_User> Search(string userName)
        {
            // Stays empty when the account has no rows.
            List<Zennolio.Common.Model.Recently_Hq_User> list = new List<Zennolio.Common.Model.Recently_Hq_User>();
            try
            {
                StringBuilder strSql = new StringBuilder();
                // There is no ORDER BY, so callers get rows in whatever order SQLite returns them,
                // not sorted by SendTime.
                strSql.Append(string.Format("select * from Recently_HQ_User WHERE UserName = '{0}'", EscapeSql(userName)));
                using var dr = SqLiteDbHelper.ExecuteReader(strSql.ToString());
                while (dr.Read())
                {
                    Zennolio.Common.Model.Recently_Hq_User entity = new Zennolio.Common.Model.Recently_Hq_User();
                    entity.ID = int.Parse(dr["ID"].ToString());
                    entity.UserName = dr["UserName"].ToString();
                    entity.Friend_UserName = dr["FriendName"].ToString();
                    entity.SendTime = DateTime.Parse(dr["SendTime"].ToString());
                    list.Add(entity);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("BLL_ChatRecord:GetChatRecord() ERROR;" + ex.Message);
            }
            return list;
        }

        /// <summary>
        /// 根据账户信息 删除所有的最近话过的好友
        /// </summary>
        /// <param name="userName"></param>
        /// <returns></returns>
        public static int DeleteUser(string userName)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append(string.Format("delete from Recently_HQ_User where UserName='{0}'", EscapeSql(userName)));
            // Returns whatever ExecuteSql reports for the delete.
            return SqLiteDbHelper.ExecuteSql(strSql.ToString());
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string EscapeSql(string value)
        {
            // Doubles each single quote, so O'Neil becomes O''Neil inside a quoted literal. Null
            // passes through, and string.Format or concatenation then writes it as empty text, so
            // a null name matches rows whose UserName is ''.
            return value == null ? null : value.Replace("'", "''");
        }

    }
}
