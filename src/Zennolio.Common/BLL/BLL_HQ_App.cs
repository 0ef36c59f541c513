/*
 * Keeps a per-user list of App records in the SQLite table HQCS_App and sends every statement
 * through SqLiteDbHelper. Initialization runs first. It reads any HQCS_App rows from the history
 * database into the static HistoryDBResult list. It then either creates the table in the current
 * database and copies those rows in through InsertApp, or passes an existing table to
 * SqLiteDbHelper.TableUpdate. After that, GetListApp reads one user's rows and InsertApp adds a
 * row and writes the new ID back into the App; UpdateApp and DeleteApp find rows by that ID. User
 * names go into SQL text after SqlText doubles their quotes, and only InsertApp binds parameters.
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
    public class BLL_HQ_App
    {
        public const string TableName = "HQCS_App";
        public string ExistsSql = string.Format("select count(*) from {0}", TableName);
        /// <summary>
        /// 获取历史数据库的App记录
        /// </summary>
        public void GetHistoryDB()
        {
            // Reads every HQCS_App row of the history database into HistoryDBResult, which
            // Initialization then copies into the new table. The ID read here does not survive the
            // copy, because InsertApp lets the table assign a new ID and overwrites app.ID with
            // it.
            StringBuilder sql = new StringBuilder();
            sql.Append(string.Format("select * from {0} ", TableName));
            // Every column read here but Image, Remark and AppPath must be non-NULL: the direct
            // casts throw on DBNull. A NULL Image reads as null, a NULL Remark or AppPath as string.Empty.
            using SQLiteDataReader rd = SqLiteDbHelper.ExecuteHistoryDBReader(sql.ToString());
            while (rd.Read())
            {
                App app = new App();
                // ID, InstallCount and GroupID are read through their text form, so any integer
                // type the provider returns is accepted as long as the value fits in an int.
                app.ID = int.Parse(rd["ID"].ToString());
                app.AppID = (string)rd["AppID"];
                app.IsExe = (bool)rd["IsExe"];
                app.Name = (string)rd["Name"];
                app.Picurl = (string)rd["Picurl"];
                app.Remark = string.IsNullOrEmpty(rd["Remark"] as string) ? string.Empty : (string)rd["Remark"];
                app.Score = (decimal)rd["Score"];
                app.UserName = (string)rd["UserName"];
                app.Image = rd["Image"] as byte[];
                app.InstallCount = int.Parse(rd["InstallCount"].ToString());
                app.GroupID = int.Parse(rd["GroupID"].ToString());
                app.AppPath = string.IsNullOrEmpty(rd["AppPath"] as string) ? string.Empty : (string)rd["AppPath"];
                app.Recommend = (bool)rd["Recommend"];
                // HistoryDBResult is static, so the rows collected here are shared by every
                // BLL_HQ_App instance.
                HistoryDBResult.Add(app);
            }
        }

        /// <summary>
        /// 初始化表
        /// </summary>
        /// <returns></returns>
        public void Initialization()
        {
            // The same sqlite_master query runs twice: against the history database through
            // ExistsDB and against the current database through Exists.
            StringBuilder createSql = new StringBuilder();
            StringBuilder existsSql = new StringBuilder();
            existsSql.Append(string.Format("SELECT count(*) FROM sqlite_master WHERE type='table' AND name='{0}'", TableName));
            //初始化App表
            createSql.Append(string.Format("CREATE TABLE {0}(", TableName));
            // With AUTOINCREMENT, SQLite never reuses an ID, even after the highest row is
            // deleted, so a row rewritten by UpdateApp always comes back with a larger ID.
            createSql.Append("[ID] integer PRIMARY KEY AUTOINCREMENT NOT NULL,");//自增加
            createSql.Append("[IsExe] BOOLEAN NOT NULL,");
            createSql.Append("[AppPath] nvarchar(128),");
            createSql.Append("[Name] nvarchar(128) NOT NULL,");
            createSql.Append("[Picurl] nvarchar(128) NOT NULL,");
            createSql.Append("[Image] BLOB NULL,");
            createSql.Append("[Remark] nvarchar(128),");
            createSql.Append("[Score] decimal(1,1),");
            createSql.Append("[GroupID] integer DEFAULT 0,");
            createSql.Append("[InstallCount] integer DEFAULT 0,");
            createSql.Append("[UserName] nvarchar(128) NOT NULL,");
            createSql.Append("[AppID] nvarchar(128) NOT NULL,");
            createSql.Append("[Recommend] BOOLEAN NOT NULL)");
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
                    foreach (App item in HistoryDBResult)
                    {
                        // Each copied App gets a fresh AUTOINCREMENT ID, which InsertApp writes
                        // over the ID read from history.
                        InsertApp(item);
                    }
                }
            }
            else
            {
                //更新表 如有则不更新
                SqLiteDbHelper.TableUpdate(createSql.ToString(), TableName);
            }
        }

        /// <summary>
        /// 获得应用列表,byUserName
        /// </summary>
        /// <returns></returns>
        public List<App> GetListApp(string userName)
        {
            // There is no ORDER BY, so rows come back in whatever order SQLite returns them; an
            // unknown user gives an empty list.
            List<App> list=new List<App>();
            StringBuilder sql = new StringBuilder();
            // SqlText doubles quotes, so a'b is written as 'a''b'. string.Format writes a null
            // userName as nothing, so the query then selects rows whose UserName is ''.
            sql.Append(string.Format("select * from {0} where UserName='{1}'", TableName, SqlText(userName)));
            using SQLiteDataReader rd = SqLiteDbHelper.ExecuteReader(sql.ToString());
            while (rd.Read())
            {
                App app = new App();
                // Uses the same column mapping and NULL handling as GetHistoryDB.
                app.ID = int.Parse(rd["ID"].ToString());
                app.AppID = (string)rd["AppID"];
                app.IsExe = (bool)rd["IsExe"];
                app.Name = (string)rd["Name"];
                app.Picurl = (string)rd["Picurl"];
                app.Remark = string.IsNullOrEmpty(rd["Remark"] as string) ? string.Empty : (string)rd["Remark"];
                app.Score = (decimal)rd["Score"];
                app.UserName = (string)rd["UserName"];
                app.Image = rd["Image"] as byte[];
                app.InstallCount = int.Parse(rd["InstallCount"].ToString());
                app.GroupID = int.Parse(rd["GroupID"].ToString());
                app.AppPath = string.IsNullOrEmpty(rd["AppPath"] as string) ? string.Empty : (string)rd["AppPath"];
                app.Recommend = (bool)rd["Recommend"];
                list.Add(app);
            }
            return list;
        }


        /// <summary>
        /// 添加App
        /// </summary>
        /// <param name="app"></param>
        public void InsertApp(App app)
        {
            // ID is left out of the column list so that the table's AUTOINCREMENT assigns it.
            StringBuilder insertSql = new StringBuilder();
            insertSql.Append(string.Format("insert into {0}", TableName));
            insertSql.Append("(IsExe,Name,Picurl,Remark,Score,UserName,Image,InstallCount,GroupID,AppPath,Recommend,AppID) values(");
            insertSql.Append("@IsExe,@Name,@Picurl,@Remark,@Score,@UserName,@Image,@InstallCount,@GroupID,@AppPath,@Recommend,@AppID");
            insertSql.Append(")");
            SQLiteParameter[] parameters = { SqLiteDbHelper.MakeSQLiteParameter("@IsExe", DbType.Boolean, app.IsExe),
                                SqLiteDbHelper.MakeSQLiteParameter("@Name", DbType.String,app.Name),
                                SqLiteDbHelper.MakeSQLiteParameter("@Picurl", DbType.String,app.Picurl),
                                SqLiteDbHelper.MakeSQLiteParameter("@Remark", DbType.String,app.Remark), 
                                SqLiteDbHelper.MakeSQLiteParameter("@Score", DbType.Decimal,app.Score),
                                SqLiteDbHelper.MakeSQLiteParameter("@UserName", DbType.String,app.UserName),
                                SqLiteDbHelper.MakeSQLiteParameter("@Image", DbType.Binary,app.Image),
                                SqLiteDbHelper.MakeSQLiteParameter("@InstallCount", DbType.Int32,app.InstallCount),
                                SqLiteDbHelper.MakeSQLiteParameter("@GroupID", DbType.Int32,app.GroupID),
                                SqLiteDbHelper.MakeSQLiteParameter("@AppPath", DbType.String,app.AppPath),
                                SqLiteDbHelper.MakeSQLiteParameter("@Recommend", DbType.Boolean,app.Recommend),
                                SqLiteDbHelper.MakeSQLiteParameter("@AppID", DbType.String,app.AppID)
                                                 };
            // The ID is looked up only when ExecuteSql reports a written row. Because
            // AUTOINCREMENT IDs only grow, the highest ID for this UserName and AppID is the row
            // just inserted. When nothing is written, app.ID keeps its old value.
            if (SqLiteDbHelper.ExecuteSql(insertSql.ToString(), parameters) > 0)
            {
                // The app carries its new row's ID, so a later DeleteApp or UpdateApp finds the row.
                app.ID = Convert.ToInt32(SqLiteDbHelper.GetSingle(string.Format("select max(ID) from {0} where UserName=@UserName and AppID=@AppID", TableName),
                    new[] { SqLiteDbHelper.MakeSQLiteParameter("@UserName", DbType.String, app.UserName), SqLiteDbHelper.MakeSQLiteParameter("@AppID", DbType.String, app.AppID) }));
                return;
            }
            else
            {
                return;
            }
        }


        /// <summary>
        /// 更新App
        /// </summary>
        /// <param name="app"></param>
        public void UpdateApp(App app)
        {
            // Update is delete then insert. Nothing is written when no row has app.ID; the new row
            // gets a new ID, which InsertApp puts in app.ID.
            if (DeleteApp(app) > 0)
            {
                InsertApp(app);
            }
        }

        /// <summary>
        /// 删除App
        /// </summary>
        /// <param name="app"></param>
        public int DeleteApp(App app)
        {
            StringBuilder sql = new StringBuilder();
            // app.ID is an int formatted straight into the SQL. The method returns ExecuteSql's
            // count, which UpdateApp reads as 0 when no row has this ID.
            sql.Append(string.Format("delete from {0} where ID={1}", TableName,app.ID));
            return SqLiteDbHelper.ExecuteSql(sql.ToString());
        }

        /// <summary>
        /// 删除该用户所有App
        /// </summary>
        /// <param name="userName"></param>
        public int DeleteAllApp(string userName)
        {
            StringBuilder sql = new StringBuilder();
            // Removes every row whose UserName matches userName exactly and returns the number
            // removed. The quote doubling and null handling are the same as in GetListApp.
            sql.Append(string.Format("delete from {0} where UserName='{1}'", TableName, SqlText(userName)));
            return SqLiteDbHelper.ExecuteSql(sql.ToString());
        }

        /// <summary>
        /// SQL字符串转义
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string SqlText(string value)
        {
            // Doubling each ' keeps the value inside a '...' SQL literal; null is returned
            // unchanged.
            return value == null ? null : value.Replace("'", "''");
        }
        #region 历史数据库操作
        /// <summary>
        /// 历史数据库查询临时表
        /// </summary>
        private static List<App> HistoryDBResult = new List<App>();
        #endregion
    }
}
