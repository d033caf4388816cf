// Stand-in for altaTec.Data, the client of the maker's data web service (which fronts SQL Server).
// Neither can be had here, so this replacement talks straight to PostgreSQL through Npgsql.
// Only the members that drateTra calls are present.
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Text.RegularExpressions;
using Npgsql;

namespace altaTec.Data
{
    public enum eDatabaseTypes
    {
        SQLSERVER,
        ORACLE,
        PostgreSQL
    }

    public enum DBConnectTypes
    {
        WebService,
        WebService2
    }

    /// <summary>
    /// 数据源配置
    /// </summary>
    public class WebConfigItem
    {
        public string SysDesc { get; set; }
        public eDatabaseTypes DBType { get; set; }
        public string ProviderText { get; set; }
        public string Tag { get; set; }
        public string Server { get; set; }
        public string Pwd { get; set; }
        public string Database { get; set; }
    }

    /// <summary>
    /// Plain "name=value&amp;..." text with every value escaped, so it holds no ':' and round-trips.
    /// </summary>
    public static class WebConfigManager
    {
        public static string Encode(WebConfigItem item)
        {
            return string.Format("SysDesc={0}&DBType={1}&ProviderText={2}&Tag={3}&Server={4}&Pwd={5}&Database={6}",
                Escape(item.SysDesc), (int)item.DBType, Escape(item.ProviderText), Escape(item.Tag),
                Escape(item.Server), Escape(item.Pwd), Escape(item.Database));
        }

        public static WebConfigItem Decode(string text)
        {
            Dictionary<string, string> values = new Dictionary<string, string>();
            foreach (string pair in (text ?? string.Empty).Split('&'))
            {
                int i = pair.IndexOf('=');
                if (i > 0)
                {
                    values[pair.Substring(0, i)] = Uri.UnescapeDataString(pair.Substring(i + 1));
                }
            }
            WebConfigItem item = new WebConfigItem();
            string v;
            item.SysDesc = values.TryGetValue("SysDesc", out v) ? v : string.Empty;
            item.DBType = values.TryGetValue("DBType", out v) ? (eDatabaseTypes)Convert.ToInt32(v) : eDatabaseTypes.PostgreSQL;
            item.ProviderText = values.TryGetValue("ProviderText", out v) ? v : string.Empty;
            item.Tag = values.TryGetValue("Tag", out v) ? v : string.Empty;
            item.Server = values.TryGetValue("Server", out v) ? v : string.Empty;
            item.Pwd = values.TryGetValue("Pwd", out v) ? v : string.Empty;
            item.Database = values.TryGetValue("Database", out v) ? v : string.Empty;
            return item;
        }

        static string Escape(string s)
        {
            return Uri.EscapeDataString(s ?? string.Empty);
        }
    }

    /// <summary>
    /// url is the Npgsql connection string of the server, without its password; data source "0" is
    /// the database it names.
    /// </summary>
    public class eDbManager
    {
        private readonly string _connectionString;

        public eDbManager(string url, string dataSourceId, string user, string pwd, string providerText)
        {
            NpgsqlConnectionStringBuilder builder = new NpgsqlConnectionStringBuilder(url);
            if (!string.IsNullOrEmpty(user)) builder.Username = user;
            if (!string.IsNullOrEmpty(pwd)) builder.Password = pwd;
            _connectionString = builder.ConnectionString;
        }

        public eDbOperator CreateDbOperator()
        {
            return new eDbOperator(_connectionString);
        }
    }

    /// <summary>
    /// 数据操作器
    /// </summary>
    public class eDbOperator
    {
        private static readonly Regex TopN = new Regex(@"^\s*select\s+top\s+(\d+)\s+(.*)$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        private readonly string _connectionString;

        internal eDbOperator(string connectionString)
        {
            _connectionString = connectionString;
        }

        /// <summary>
        /// T-SQL's "select top N ..." becomes "select ... limit N"; all other SQL runs as given.
        /// </summary>
        static string Translate(string sql)
        {
            Match m = TopN.Match(sql);
            return m.Success ? string.Format("select {0} limit {1}", m.Groups[2].Value, m.Groups[1].Value) : sql;
        }

        T Run<T>(string sql, object[] args, Func<NpgsqlCommand, T> action)
        {
            using (NpgsqlConnection conn = new NpgsqlConnection(_connectionString))
            {
                conn.Open();
                using (NpgsqlCommand cmd = new NpgsqlCommand(Translate(sql), conn))
                {
                    for (int i = 0; args != null && i < args.Length; i++)
                    {
                        cmd.Parameters.AddWithValue("p" + i, args[i] ?? DBNull.Value);
                    }
                    return action(cmd);
                }
            }
        }

        static DataTable Fill(NpgsqlCommand cmd)
        {
            DataTable dt = new DataTable();
            using (NpgsqlDataAdapter adapter = new NpgsqlDataAdapter(cmd))
            {
                adapter.Fill(dt);
            }
            return dt;
        }

        public DataTable ExecuteTable(string sql)
        {
            return Run(sql, null, Fill);
        }

        public object ExecuteScalar(string sql)
        {
            return Run(sql, null, cmd => cmd.ExecuteScalar());
        }

        public int ExecuteNonQuery(string sql)
        {
            return Run(sql, null, cmd => cmd.ExecuteNonQuery());
        }

        public void Append(DataTable table)
        {
            Append(table, table.TableName);
        }

        /// <summary>
        /// Inserts every row whatever its state, naming only the columns the table has.
        /// </summary>
        public void Append(DataTable table, string tableName)
        {
            foreach (DataRow row in table.Rows)
            {
                if (row.RowState != DataRowState.Deleted)
                {
                    Insert(row, tableName);
                }
            }
        }

        /// <summary>
        /// Updates each row by its original key, inserts it where the key is absent, and deletes rows
        /// marked deleted.
        /// </summary>
        public void Write(DataTable table, string tableName, string keyField)
        {
            foreach (DataRow row in table.Rows)
            {
                if (row.RowState == DataRowState.Deleted)
                {
                    Run(string.Format("delete from {0} where {1}=@p0", tableName, keyField),
                        new object[] { row[keyField, DataRowVersion.Original] }, cmd => cmd.ExecuteNonQuery());
                    continue;
                }
                StringBuilder sets = new StringBuilder();
                object[] args = new object[table.Columns.Count + 1];
                for (int i = 0; i < table.Columns.Count; i++)
                {
                    sets.AppendFormat("{0}{1}=@p{2}", i > 0 ? "," : "", table.Columns[i].ColumnName, i);
                    args[i] = row[i];
                }
                args[table.Columns.Count] = row.HasVersion(DataRowVersion.Original) ? row[keyField, DataRowVersion.Original] : row[keyField];
                string sql = string.Format("update {0} set {1} where {2}=@p{3}", tableName, sets, keyField, table.Columns.Count);
                if (Run(sql, args, cmd => cmd.ExecuteNonQuery()) == 0)
                {
                    Insert(row, tableName);
                }
            }
        }

        void Insert(DataRow row, string tableName)
        {
            DataColumnCollection columns = row.Table.Columns;
            StringBuilder names = new StringBuilder();
            StringBuilder values = new StringBuilder();
            object[] args = new object[columns.Count];
            for (int i = 0; i < columns.Count; i++)
            {
                names.AppendFormat("{0}{1}", i > 0 ? "," : "", columns[i].ColumnName);
                values.AppendFormat("{0}@p{1}", i > 0 ? "," : "", i);
                args[i] = row[i];
            }
            Run(string.Format("insert into {0} ({1}) values ({2})", tableName, names, values), args, cmd => cmd.ExecuteNonQuery());
        }

        static string Call(string name, object[] args)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; args != null && i < args.Length; i++)
            {
                sb.AppendFormat("{0}@p{1}::text", i > 0 ? "," : "", i);
            }
            return string.Format("{0}({1})", name, sb);
        }

        static object[] AsText(object[] args)
        {
            return Array.ConvertAll(args ?? new object[0], a => (object)Convert.ToString(a));
        }

        public DataTable ExecuteProcedureTable(string name, object[] args)
        {
            return Run("select * from " + Call(name, args), AsText(args), Fill);
        }

        public void ExecuteProcedure(string name, params object[] args)
        {
            Run("select " + Call(name, args), AsText(args), cmd => cmd.ExecuteNonQuery());
        }

        public string[] GetDataSources()
        {
            string database = new NpgsqlConnectionStringBuilder(_connectionString).Database;
            WebConfigItem item = new WebConfigItem();
            item.SysDesc = database;
            item.DBType = eDatabaseTypes.PostgreSQL;
            item.ProviderText = "npgsql";
            item.Database = database;
            return new string[] { "0:" + WebConfigManager.Encode(item) };
        }

        public DataTable GetDbObjects()
        {
            return ExecuteTable("select table_name, table_type from information_schema.tables where table_schema = current_schema() order by table_name");
        }

        public string[] GetTables()
        {
            DataTable dt = GetDbObjects();
            string[] names = new string[dt.Rows.Count];
            for (int i = 0; i < names.Length; i++)
            {
                names[i] = Convert.ToString(dt.Rows[i][0]);
            }
            return names;
        }
    }
}
