/*
 * Keeps chat messages between a user and a friend in the SQLite table ChatRecord, going through
 * SqLiteDbHelper. Initialization runs first. It loads the history database's ChatRecord rows into
 * the static HistoryDBResult through GetHistoryDB. It then either creates the table and re-inserts
 * those rows with InsertFileRelation, or passes the existing table to TableUpdate. The three
 * Search methods page a conversation in both directions by ascending ID and report the matching
 * row count through their ref argument. GetChatRecord, GetNoReadRecord, GetTotal and
 * UpdateChatRecordStatus look at one direction only. IsRead is stored as 0 for read and 1 for
 * unread, and InsertFileRelation and GetHistoryDB convert between that and the bool.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Zennolio.Common.SQLite;
using System.Data;
using System.Data.SQLite;
using Zennolio.Common.Model;

namespace Zennolio.Common.BLL
{
    /// <summary>
    /// 端到端聊天记录数据库
    /// </summary>
    public static class BLL_HQ_ChatRecord
    {
        #region 初始化历史数据库
        /// <summary>
        /// 聊天记录表初始化
        /// </summary>
        public static void Initialization()
        {
            // Any failure here or in the helpers is rethrown as a plain Exception that carries
            // only the original message.
            try
            {

                StringBuilder createSql = new StringBuilder();
                StringBuilder existsSql = new StringBuilder();
                existsSql.Append("SELECT count(*) FROM sqlite_master WHERE type='table' AND name='ChatRecord'");
                //初始化表
                createSql.Append("CREATE TABLE ChatRecord(");
                // Without AUTOINCREMENT, ID is the rowid. SQLite normally gives a new row one more
                // than the current maximum, so IDs of deleted top rows can be handed out again.
                createSql.Append("[ID] integer PRIMARY KEY NOT NULL,");//自增加
                createSql.Append("[UserName] nvarchar(128) NOT NULL,");
                createSql.Append("[FriendName] nvarchar(128) NOT NULL,");
                createSql.Append("[MessageType] integer,");
                createSql.Append("[SendTime] DATETIME NOT NULL,");
                createSql.Append("[IsRead] integer NOT NULL,");
                createSql.Append("[Message] BLOB NULL)");
                //如果存在历史数据库则使用历史数据库
                if (SqLiteDbHelper.ExistsDB(existsSql.ToString()))
                {
                    GetHistoryDB();
                }
                //如果不存在则创建
                if (!SqLiteDbHelper.Exists(existsSql.ToString()))
                {
                    SqLiteDbHelper.ExecuteSql(createSql.ToString());
                    //插入历史数据
                    if (HistoryDBResult.Count > 0)
                    {
                        // Each row goes through InsertFileRelation, so it gets a new ID and keeps
                        // its SendTime.
                        foreach (ChatRecord item in HistoryDBResult)
                        {
                            InsertFileRelation(item);
                        }
                    }
                }
                else
                {
                    //更新表 如有则不更新
                    SqLiteDbHelper.TableUpdate(createSql.ToString(), "ChatRecord");
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
        #endregion

        #region 增
        /// <summary>
        /// 添加一条聊天记录
        /// </summary>
        /// <returns></returns>
        public static int InsertFileRelation(ChatRecord info)
        {
            // The new row's ID; stays 0 when info is null.
            int ID = 0;
            // A null info inserts nothing and returns 0.
            if (info != null)
            {
                StringBuilder insertSql = new StringBuilder();
                insertSql.Append("insert into ChatRecord(");
                insertSql.Append("UserName,FriendName,MessageType,Message,IsRead,SendTime)");
                insertSql.Append(" values (");
                // SendTime is info's when set, else SQLite stamps the local time; either is text
                // 'YYYY-MM-DD HH:MM:SS', and the date search matches on that text.
                insertSql.Append("@UserName,@FriendName,@MessageType,@Message,@IsRead,coalesce(@SendTime,datetime(CURRENT_TIMESTAMP,'localtime')))");
                // The appended select makes the batch yield the rowid of the row just inserted,
                // which GetSingle returns and ID takes.
                insertSql.Append(";select last_insert_rowid()");
                // IsRead is inverted on the way in: true is stored as 0 and false as 1. A SendTime
                // left at DateTime.MinValue is bound as null, so the coalesce above stamps the
                // current time instead.
                SQLiteParameter[] parameters = {SqLiteDbHelper.MakeSQLiteParameter("@UserName", DbType.String, info.UserName),
                                SqLiteDbHelper.MakeSQLiteParameter("@FriendName", DbType.String, info.FriendName),
                                SqLiteDbHelper.MakeSQLiteParameter("@MessageType", DbType.Int32, info.MessageType),
                                SqLiteDbHelper.MakeSQLiteParameter("@Message", DbType.String, info.Message),
                                SqLiteDbHelper.MakeSQLiteParameter("@IsRead",DbType.Int32,info.IsRead?0:1),
                                SqLiteDbHelper.MakeSQLiteParameter("@SendTime", DbType.String, info.SendTime == DateTime.MinValue ? null : info.SendTime.ToString("yyyy-MM-dd HH:mm:ss"))

                                                         };

                Object obj = SqLiteDbHelper.GetSingle(insertSql.ToString(), parameters);
                // When GetSingle gives null, ID stays 0.
                if (obj != null)
                {
                    ID = Convert.ToInt32(obj);
                }

            }
            return ID;
        }
        #endregion

        #region 查询
        /// <summary>
        /// 查询聊天记录
        /// </summary>
        /// <param name="userName">当前登录账户</param>
        /// <param name="friendName">通讯好友</param>
        /// <param name="pageCount">页记录数</param>
        /// <param name="pageIndex">页号</param>
        /// <returns></returns>
        public static List<ChatRecord> SearchChatRecord(string userName, string friendName, int pageCount, int pageIndex, ref int pageTotal)
        {
            // Returns one page of the conversation in both directions, lowest ID first. pageTotal
            // receives the number of matching rows, not a number of pages.
            List<ChatRecord> listChatRecords = new List<ChatRecord>();
            try
            {
                // Pages count from 1. With pageCount 20 and pageIndex 3 the offset is 20*(3-1)=40,
                // so rows 41 to 60 in ID order come back. SQLite turns the quoted limit and offset
                // into integers.
                StringBuilder getSql = new StringBuilder();
                // In SQLite, || joins text rather than testing either side. The two 0/1 results
                // become '00', '01', '10' or '11', and only '00' converts to false, so a row sent
                // in either direction is kept.
                getSql.Append(string.Format("select * from (select * from ChatRecord WHERE ((UserName = '{0}' and FriendName = '{1}') || (UserName = '{2}' and FriendName = '{3}'))"
                    + ") order by id limit '{4}' offset '{5}'", SqlText(userName), SqlText(friendName), SqlText(friendName), SqlText(userName), pageCount, pageCount * (pageIndex - 1)));

                using SQLiteDataReader rd = SqLiteDbHelper.ExecuteReader(getSql.ToString());
                while (rd.Read())
                {
                    // IsRead is not mapped here and stays as the new ChatRecord has it.
                    ChatRecord ChatRecord = new ChatRecord();
                    ChatRecord.ID = int.Parse(rd["ID"].ToString());
                    ChatRecord.UserName = rd["UserName"].ToString();
                    ChatRecord.FriendName = rd["FriendName"].ToString();
                    ChatRecord.MessageType = Convert.ToInt32(rd["MessageType"]);
                    //UTF8解码
                    byte[] temp = (byte[])rd["Message"];
                    ChatRecord.Message = Encoding.UTF8.GetString(temp);
                    // DateTime.Parse reads the stored SendTime text under the current culture.
                    ChatRecord.SendTime = DateTime.Parse(rd["SendTime"].ToString());
                    listChatRecords.Add(ChatRecord);
                }

                StringBuilder sqlCount = new StringBuilder();
                // The count uses the same two-direction filter, with the {0} and {1} placeholders
                // swapped instead of passing extra arguments. It ignores paging, so pageTotal
                // covers the whole conversation.
                sqlCount.Append(string.Format("select count(*) from ChatRecord WHERE ((UserName = '{0}' and FriendName = '{1}') || (UserName = '{1}' and FriendName = '{0}'))",
                            SqlText(userName), SqlText(friendName)));
                Object obj = SqLiteDbHelper.GetSingle(sqlCount.ToString());
                pageTotal = Convert.ToInt32(obj);

            }
            catch (Exception e)
            {
                throw new Exception("BLL_ChatRecord:GetChatRecord() ERROR;" + e.Message);
            }
            return listChatRecords;
        }
        /// <summary>
        /// 查询聊天记录
        /// </summary>
        /// <param name="userName">当前登录账户</param>
        /// <param name="friendName">通讯好友</param>
        /// <param name="pageCount">页记录数</param>
        /// <param name="pageIndex">页号</param>
        /// <returns></returns>
        public static List<ChatRecord> SearchChatRecordByContent(string userName, string friendName, int pageCount, int pageIndex, string searchContent, ref int pageTotal)
        {
            List<ChatRecord> listChatRecords = new List<ChatRecord>();
            try
            {
                StringBuilder getSql = new StringBuilder();
                // A searchContent equal to this literal is treated as empty, so the pattern below
                // then matches every message holding <Text> followed later by </Text>.
                searchContent = searchContent == "搜索内容" ? "" : searchContent;
                // The LIKE keeps messages that contain <Text>, then the search words, then
                // </Text>, in that order. SQLite's LIKE ignores ASCII case, and a % or _ in
                // searchContent acts as a wildcard.
                getSql.Append(string.Format("select * from (select * from ChatRecord WHERE ((UserName = '{0}' and FriendName = '{1}') || (UserName = '{2}' and FriendName = '{3}'))"
                      + " and Message like('%<Text>%{4}%</Text>%')) order by id limit '{5}' offset '{6}'", SqlText(userName), SqlText(friendName), SqlText(friendName), SqlText(userName), SqlText(searchContent), pageCount, pageCount * (pageIndex - 1)));
                using SQLiteDataReader rd = SqLiteDbHelper.ExecuteReader(getSql.ToString());
                while (rd.Read())
                {
                    ChatRecord ChatRecord = new ChatRecord();
                    ChatRecord.ID = int.Parse(rd["ID"].ToString());
                    ChatRecord.UserName = rd["UserName"].ToString();
                    ChatRecord.FriendName = rd["FriendName"].ToString();
                    ChatRecord.MessageType = Convert.ToInt32(rd["MessageType"]);
                    //UTF8解码
                    byte[] temp = (byte[])rd["Message"];
                    ChatRecord.Message = Encoding.UTF8.GetString(temp);
                    ChatRecord.SendTime = DateTime.Parse(rd["SendTime"].ToString());
                    listChatRecords.Add(ChatRecord);
                }

                StringBuilder sqlCount = new StringBuilder();
                // The count applies the same conversation filter and pattern without paging, so
                // pageTotal is the number of all matching rows.
                sqlCount.Append(string.Format("select count(*) from ChatRecord WHERE ((UserName = '{0}' and FriendName = '{1}') || (UserName = '{1}' and FriendName = '{0}')) and Message like('%<Text>%{2}%</Text>%')",
                    SqlText(userName), SqlText(friendName), SqlText(searchContent)));
                Object obj = SqLiteDbHelper.GetSingle(sqlCount.ToString());
                pageTotal = Convert.ToInt32(obj);

            }
            catch (Exception e)
            {
                throw new Exception("BLL_ChatRecord:GetChatRecord() ERROR;" + e.Message);
            }
            return listChatRecords;
        }
        /// <summary>
        /// 查询聊天记录
        /// </summary>
        /// <param name="userName">当前登录账户</param>
        /// <param name="friendName">通讯好友</param>
        /// <param name="pageCount">页记录数</param>
        /// <param name="pageIndex">页号</param>
        /// <returns></returns>
        public static List<ChatRecord> SearchChatRecordByTime(string userName, string friendName, int pageCount, int pageIndex,DateTime time, ref int pageTotal)
        {
            List<ChatRecord> listChatRecords = new List<ChatRecord>();
            try
            {
                StringBuilder getSql = new StringBuilder();
                // Only the date part of time is used; its hours and minutes play no part in the
                // match.
                string day = time.ToString("yyyy-MM-dd");
                getSql.Append(string.Format("select * from (select * from ChatRecord WHERE ((UserName = '{0}' and FriendName = '{1}') || (UserName = '{2}' and FriendName = '{3}'))"
                     + " and SendTime like('%{4}%')) order by id limit '{5}' offset '{6}'", SqlText(userName), SqlText(friendName), SqlText(friendName), SqlText(userName), day, pageCount, pageCount * (pageIndex - 1)));
                using SQLiteDataReader rd = SqLiteDbHelper.ExecuteReader(getSql.ToString());
                while (rd.Read())
                {
                    ChatRecord ChatRecord = new ChatRecord();
                    ChatRecord.ID = int.Parse(rd["ID"].ToString());
                    ChatRecord.UserName = rd["UserName"].ToString();
                    ChatRecord.FriendName = rd["FriendName"].ToString();
                    ChatRecord.MessageType = Convert.ToInt32(rd["MessageType"]);
                    //UTF8解码
                    byte[] temp = (byte[])rd["Message"];
                    ChatRecord.Message = Encoding.UTF8.GetString(temp);
                    ChatRecord.SendTime = DateTime.Parse(rd["SendTime"].ToString());
                    listChatRecords.Add(ChatRecord);
                }

                StringBuilder sqlCount = new StringBuilder();
                // The count applies the same day match without paging.
                sqlCount.Append(string.Format("select count(*) from ChatRecord WHERE ((UserName = '{0}' and FriendName = '{1}') || (UserName = '{1}' and FriendName = '{0}')) and SendTime like('%{2}%')",
                    SqlText(userName), SqlText(friendName), day));
                Object obj = SqLiteDbHelper.GetSingle(sqlCount.ToString());
                pageTotal = Convert.ToInt32(obj);

            }
            catch (Exception e)
            {
                throw new Exception("BLL_ChatRecord:GetChatRecord() ERROR;" + e.Message);
            }
            return listChatRecords;
        }
        /// <summary>
        /// 获取聊天记录
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="friendName"></param>
        /// <param name="pageCount"></param>
        /// <param name="pageIndex"></param>
        /// <returns></returns>
        public static List<ChatRecord> GetChatRecord(string userName, string friendName, int pageCount, int pageIndex)
        {
            List<ChatRecord> listChatRecords = new List<ChatRecord>();
            try
            {
                // Unlike the Search methods, this returns only rows stored with UserName as
                // userName and FriendName as friendName, not the reverse direction, and it reports
                // no total. Paging works as in SearchChatRecord.
                StringBuilder getSql = new StringBuilder();
                getSql.Append(string.Format("select * from (select * from ChatRecord WHERE UserName = '{0}' and FriendName = '{1}') order by id limit '{2}' offset '{3}'"
                    , SqlText(userName), SqlText(friendName), pageCount, pageCount * (pageIndex - 1)));
                using SQLiteDataReader rd = SqLiteDbHelper.ExecuteReader(getSql.ToString());
                while (rd.Read())
                {
                    ChatRecord ChatRecord = new ChatRecord();
                    ChatRecord.ID = int.Parse(rd["ID"].ToString());
                    ChatRecord.UserName = rd["UserName"].ToString();
                    ChatRecord.FriendName = rd["FriendName"].ToString();
                    ChatRecord.MessageType = Convert.ToInt32(rd["MessageType"]);
                    //UTF8解码
                    byte[] temp = (byte[])rd["Message"];
                    ChatRecord.Message = Encoding.UTF8.GetString(temp);
                    ChatRecord.SendTime = DateTime.Parse(rd["SendTime"].ToString());
                    listChatRecords.Add(ChatRecord);
                }

            }
            catch (Exception e)
            {
                throw new Exception("BLL_ChatRecord:GetChatRecord() ERROR;" + e.Message);
            }
            return listChatRecords;
        }
        /// <summary>
        /// 获取未读聊天记录
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="friendName"></param>
        /// <returns></returns>
        public static List<ChatRecord> GetNoReadRecord(string userName, string friendName)
        {
            List<ChatRecord> listChatRecords = new List<ChatRecord>();
            try
            {
                // Returns every unread message in this one direction, unpaged and without an ORDER
                // BY. It does not mark them read; UpdateChatRecordStatus does that.
                StringBuilder getSql = new StringBuilder();
                getSql.Append(string.Format("select * from ChatRecord WHERE UserName = '{0}' and FriendName = '{1}' and IsRead=1 "//IsRead=0表示已读，1为未读
                    , SqlText(userName), SqlText(friendName)));
                using SQLiteDataReader rd = SqLiteDbHelper.ExecuteReader(getSql.ToString());
                while (rd.Read())
                {
                    ChatRecord ChatRecord = new ChatRecord();
                    ChatRecord.ID = int.Parse(rd["ID"].ToString());
                    ChatRecord.UserName = rd["UserName"].ToString();
                    ChatRecord.FriendName = rd["FriendName"].ToString();
                    ChatRecord.MessageType = Convert.ToInt32(rd["MessageType"]);
                    //UTF8解码
                    byte[] temp = (byte[])rd["Message"];
                    ChatRecord.Message = Encoding.UTF8.GetString(temp);
                    ChatRecord.SendTime = DateTime.Parse(rd["SendTime"].ToString());
                    listChatRecords.Add(ChatRecord);
                }

            }
            catch (Exception e)
            {
                throw new Exception("BLL_ChatRecord:GetChatRecord() ERROR;" + e.Message);
            }
            return listChatRecords;
        }
        /// <summary>
        /// 获取所有未读消息
        /// </summary>
        /// <param name="userName"></param>
        /// <returns></returns>
        public static int GetNoReadCount(string userName)
        {
            // Counts unread messages stored under userName across every friend.
            StringBuilder getSql = new StringBuilder();
            getSql.Append(string.Format("select count(*) from ChatRecord WHERE UserName='{0}' and IsRead=1", SqlText(userName)));
            Object obj = SqLiteDbHelper.GetSingle(getSql.ToString());
            return Convert.ToInt32(obj);
        }
        #endregion

        #region 获取历史数据库
        /// <summary>
        /// Filled by GetHistoryDB and read by Initialization when it creates the table.
        /// </summary>
        private static List<ChatRecord> HistoryDBResult = new List<ChatRecord>();
        /// <summary>
        /// 获取历史数据库的聊天记录
        /// </summary>
        public static void GetHistoryDB()
        {
            // Reads every ChatRecord row of the history database through ExecuteHistoryDBReader
            // into HistoryDBResult.
            try
            {
                StringBuilder sql = new StringBuilder();
                sql.Append(string.Format("select * from {0}", "ChatRecord"));
                using SQLiteDataReader rd = SqLiteDbHelper.ExecuteHistoryDBReader(sql.ToString());
                while (rd.Read())
                {
                    ChatRecord file = new ChatRecord();
                    file.ID = int.Parse(rd["ID"].ToString());
                    file.UserName = rd["UserName"].ToString();
                    file.FriendName = rd["FriendName"].ToString();
                    file.MessageType = Convert.ToInt32(rd["MessageType"]);
                    //UTF8解码
                    byte[] temp = (byte[])rd["Message"];
                    file.Message = Encoding.UTF8.GetString(temp);
                    file.SendTime = DateTime.Parse(rd["SendTime"].ToString());
                    // A stored 0 means read, so IsRead is true only for "0". InsertFileRelation
                    // turns true back into 0 when the row is copied.
                    file.IsRead = rd["IsRead"].ToString() == "0";
                    HistoryDBResult.Add(file);
                }
            }
            catch (Exception e)
            {
                throw new Exception("BLL_ChatRecord:GetChatRecord() ERROR;" + e.Message);
            }
        }
        #endregion
        #region 获取总记录数
        /// <summary>
        /// 获取总记录数
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="friendName"></param>
        /// <returns></returns>
        public static int GetTotal(string userName, string friendName)
        {
            try
            {
                // Counts only the unread messages in this one direction, the same rows
                // GetNoReadRecord returns.
                StringBuilder getSql = new StringBuilder();
                getSql.Append(string.Format("select count(*) from ChatRecord WHERE UserName = '{0}' and FriendName = '{1}' and IsRead=1"
                    , SqlText(userName), SqlText(friendName)));
                Object obj = SqLiteDbHelper.GetSingle(getSql.ToString());
                return Convert.ToInt32(obj);

            }
            catch (Exception e)
            {
                throw new Exception("BLL_ChatRecord:GetTotalPage() ERROR;" + e.Message);
            }

        }
        #endregion

        #region 获取总页数
        /// <summary>
        /// 获取聊天记录总页数
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="friendName"></param>
        /// <returns></returns>
        public static int GetTotalPage(string userName, string friendName)
        {

            try
            {
                // Counts the conversation's rows in both directions, this time with a real or. The
                // caller gets a row count, not a number of pages.
                StringBuilder getSql = new StringBuilder();
                getSql.Append(string.Format(@"select count(*) from (select * from ChatRecord WHERE (UserName = '{0}' and FriendName = '{1}')
                                            or (UserName='{2}' and FriendName='{3}'))", SqlText(userName), SqlText(friendName), SqlText(friendName), SqlText(userName)));
                Object obj = SqLiteDbHelper.GetSingle(getSql.ToString());
                return Convert.ToInt32(obj);

            }
            catch (Exception e)
            {
                throw new Exception("BLL_ChatRecord:GetTotalPage() ERROR;" + e.Message);
            }

        }
        #endregion

        #region 更改消息状态
        /// <summary>
        /// 更改消息状态
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="friendName"></param>
        public static void UpdateChatRecordStatus(string userName,string friendName)
        {
            // Marks every message in this one direction as read by setting IsRead to 0. SQLite
            // ignores case in column names, so isRead matches IsRead. The affected count is not
            // used.
            StringBuilder updtSql = new StringBuilder();
            updtSql.Append(string.Format("update ChatRecord set isRead=0 where UserName = '{0}' and FriendName = '{1}'", SqlText(userName), SqlText(friendName)));
            if (SqLiteDbHelper.ExecuteSql(updtSql.ToString()) > 0)
            { }
        }
        #endregion

        /// <summary>
        /// SQL字符串转义
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string SqlText(string value)
        {
            // Same quote doubling as in BLL_HQ_App: each ' becomes '' and null stays null.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
