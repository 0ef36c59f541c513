using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SQLite;
using System.IO;

namespace Zennolio.Common.SQLite
{
    /// <summary>
    /// SQLite 数据访问 -- the program's database file (setting "DataBasePath", default Zennolio.db
    /// beside the program) and the older history file it may take records from (setting
    /// "HistoryDataBasePath", default Zennolio.History.db; it may be absent).
    /// </summary>
    public static class SqLiteDbHelper
    {
        public static string DataBasePath = SettingOrDefault("DataBasePath", "Zennolio.db");
        public static string HistoryDataBasePath = SettingOrDefault("HistoryDataBasePath", "Zennolio.History.db");

        private static string SettingOrDefault(string key, string fileName)
        {
            string value = null;
            try
            {
                value = ConfigurationManager.AppSettings[key];
            }
            catch (Exception)
            {
            }
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, string.IsNullOrEmpty(value) ? fileName : value);
        }

        private static SQLiteConnection Open(string path)
        {
            SQLiteConnection connection = new SQLiteConnection("Data Source=" + path);
            connection.Open();
            // Write-ahead logging, so a reader left open by a caller never blocks a later write.
            using (SQLiteCommand pragma = new SQLiteCommand("PRAGMA journal_mode=WAL", connection))
                pragma.ExecuteNonQuery();
            return connection;
        }

        private static SQLiteCommand Command(SQLiteConnection connection, string sql, SQLiteParameter[] parameters)
        {
            SQLiteCommand command = new SQLiteCommand(sql, connection);
            if (parameters != null)
                command.Parameters.AddRange(parameters);
            return command;
        }

        public static SQLiteParameter MakeSQLiteParameter(string name, DbType type, object value)
        {
            return new SQLiteParameter(name, type) { Value = value ?? DBNull.Value };
        }

        public static int ExecuteSql(string sql)
        {
            return ExecuteSql(sql, null);
        }

        public static int ExecuteSql(string sql, SQLiteParameter[] parameters)
        {
            using (SQLiteConnection connection = Open(DataBasePath))
            using (SQLiteCommand command = Command(connection, sql, parameters))
            {
                return command.ExecuteNonQuery();
            }
        }

        public static object GetSingle(string sql)
        {
            return GetSingle(sql, null);
        }

        /// <summary>The first column of the first row, or null when there is none or it is NULL.</summary>
        public static object GetSingle(string sql, SQLiteParameter[] parameters)
        {
            using (SQLiteConnection connection = Open(DataBasePath))
            using (SQLiteCommand command = Command(connection, sql, parameters))
            {
                object obj = command.ExecuteScalar();
                return obj == DBNull.Value ? null : obj;
            }
        }

        /// <summary>An open reader; its connection closes when the reader is closed.</summary>
        public static SQLiteDataReader ExecuteReader(string sql)
        {
            return Command(Open(DataBasePath), sql, null).ExecuteReader(CommandBehavior.CloseConnection);
        }

        public static SQLiteDataReader ExecuteHistoryDBReader(string sql)
        {
            return Command(Open(HistoryDataBasePath), sql, null).ExecuteReader(CommandBehavior.CloseConnection);
        }

        /// <summary>True when the count query gives a value other than 0 in the program's database.</summary>
        public static bool Exists(string sql)
        {
            return Convert.ToInt32(GetSingle(sql)) != 0;
        }

        /// <summary>True when the history file is there and the count query gives a value other than 0 in it.</summary>
        public static bool ExistsDB(string sql)
        {
            if (!File.Exists(HistoryDataBasePath))
                return false;
            using (SQLiteConnection connection = Open(HistoryDataBasePath))
            using (SQLiteCommand command = Command(connection, sql, null))
            {
                return Convert.ToInt32(command.ExecuteScalar()) != 0;
            }
        }

        /// <summary>
        /// Brings a table to the schema of its CREATE text: when the stored schema differs, the
        /// table is rebuilt and the columns both schemas share are copied across.
        /// </summary>
        public static void TableUpdate(string createSql, string tableName)
        {
            using (SQLiteConnection connection = Open(DataBasePath))
            {
                SQLiteCommand schema = Command(connection, "SELECT sql FROM sqlite_master WHERE type='table' AND name=@name",
                    new[] { MakeSQLiteParameter("@name", DbType.String, tableName) });
                if (createSql == Convert.ToString(schema.ExecuteScalar()))
                    return;
                string oldName = tableName + "_old";
                using (SQLiteTransaction transaction = connection.BeginTransaction())
                {
                    Command(connection, "ALTER TABLE [" + tableName + "] RENAME TO [" + oldName + "]", null).ExecuteNonQuery();
                    Command(connection, createSql, null).ExecuteNonQuery();
                    List<string> shared = Columns(connection, oldName);
                    shared.RemoveAll(c => !Columns(connection, tableName).Contains(c));
                    string columns = "[" + string.Join("],[", shared) + "]";
                    Command(connection, "INSERT INTO [" + tableName + "](" + columns + ") SELECT " + columns + " FROM [" + oldName + "]", null).ExecuteNonQuery();
                    Command(connection, "DROP TABLE [" + oldName + "]", null).ExecuteNonQuery();
                    transaction.Commit();
                }
            }
        }

        private static List<string> Columns(SQLiteConnection connection, string tableName)
        {
            List<string> columns = new List<string>();
            using (SQLiteDataReader reader = Command(connection, "PRAGMA table_info([" + tableName + "])", null).ExecuteReader())
            {
                while (reader.Read())
                    columns.Add(reader["name"].ToString());
            }
            return columns;
        }
    }
}
