/*
 * Builds the list of data sources reached through a web service, with one database operator per
 * source. Load fills _table with one row per id:config entry from
 * Common.dbOperator.GetDataSources, decoding each config, then Init turns every row into a DbConn
 * and an eDbOperator keyed by source id. Url and WebServicePwd must be set before Load, since Init
 * hands them to each operator. Lookups by id scan the rows or list in order and return the first
 * match.
 */
using System;
using System.Collections.Generic;
using System.Data;

using altaTec.Data;

namespace drateTra
{
    /// <summary>
    /// 数据连接管理
    /// </summary>
    public class DbConnManager
    {
        public IDictionary<string, eDbOperator> dbOperatorList
        {
            get { return _dbOperatorList; }
        }

        /// <summary>
        /// Replaced by each Load, so a reference taken from Table earlier keeps the old rows.
        /// </summary>
        private DataTable _table = new System.Data.DataTable("dbconn");
        private IDictionary<string, eDbOperator> _dbOperatorList = new Dictionary<string, eDbOperator>();
        private IList<DbConn> _dbconnList = new List<DbConn>();

        /// <summary>
        /// 构造函数
        /// </summary>
        public DbConnManager()
        {
            Url = string.Empty;
            WebServicePwd = "<web-service-password>";
        }

        public int DbConnCount
        {
            get
            {
                return _dbconnList.Count;
            }
        }

        /// <summary>
        /// 标识
        /// </summary>
        public DataTable Table
        {
            get
            {
                return _table;
            }
        }  

        public string GetConnectionString(string id)
        {
            // Convert.ToInt16 throws FormatException for non-numeric text and OverflowException
            // outside -32768 to 32767.
            return GetConnectionString(Convert.ToInt16(id));
        }

        public string GetConnectionString(int id)
        {
            foreach (DataRow dr in _table.Rows)
            {
                if (Convert.ToInt16(dr["id"]) == id)
                {
                    return dr["connstr"].ToString();
                }
            }
            return "";
        }

        public string GetDesc(string id)
        {
            int ti;
            // Non-numeric text gives the empty string, but a number such as 40000 passes
            // int.TryParse and still throws OverflowException in Convert.ToInt16.
            if (int.TryParse(id, out ti))
            {
                return GetDesc(Convert.ToInt16(id));
            }
            else
                return string.Empty;
        }

        public string GetDesc(int id)
        {
            foreach (DataRow dr in _table.Rows)
            {
                if (Convert.ToInt16(dr["id"]) == id)
                {
                    return dr["desc"].ToString();
                }
            }
            return "";
        }

        public string GetDbType(string id)
        {
            return GetDbType(Convert.ToInt16(id));
        }

        public string GetDbType(int id)
        {
            foreach (DataRow dr in _table.Rows)
            {
                if (Convert.ToInt16(dr["id"]) == id)
                {
                    return dr["dbtype"].ToString();
                }
            }
            return "";
        }

        public string GetProviderType(string id)
        {
            return GetProviderType(Convert.ToInt16(id));
        }

        public string GetProviderType(int id)
        {
            foreach (DataRow dr in _table.Rows)
            {
                if (Convert.ToInt16(dr["id"]) == id)
                {
                    return dr["providertype"].ToString();
                }
            }
            return "";
        }

        /// <summary>
        /// 加载
        /// </summary>
        public void Load()
        {
            _table = new System.Data.DataTable("dbconn");

            _table.Columns.Add(new DataColumn("connstr", System.Type.GetType("System.String")));
            _table.Columns.Add(new DataColumn("id", System.Type.GetType("System.Int16")));
            _table.Columns.Add(new DataColumn("desc", System.Type.GetType("System.String")));
            _table.Columns.Add(new DataColumn("dbtype", System.Type.GetType("System.String")));
            _table.Columns.Add(new DataColumn("providertype", System.Type.GetType("System.String")));
            _table.Columns.Add(new DataColumn("configstring", System.Type.GetType("System.String")));

            string[] sourceIds = Common.dbOperator.GetDataSources();
            for (int i = 0; i < sourceIds.Length; i++)
            {
                // The id is the text before the first colon and the config the text between the
                // first and second colon, so "3:abc" gives id 3 and config abc; an entry with no
                // colon makes carr[1] throw IndexOutOfRangeException.
                string[] carr = sourceIds[i].Split(':');
                WebConfigItem ci = WebConfigManager.Decode(carr[1]);

                DataRow dr = _table.NewRow();

                dr["id"] = Convert.ToInt16(carr[0]);
                dr["desc"] = ci.SysDesc;
                // The enum's integer value goes into a string column, so GetDbType returns digits,
                // not the enum name.
                dr["dbtype"] = (int)ci.DBType;
                dr["configstring"] = carr[1];
                dr["providertype"] = ci.ProviderText;

                _table.Rows.Add(dr);
            }
            _table.AcceptChanges();

            Init();                        
        }        

        public string Url { get; set; }

        public string WebServicePwd { get; set; }

        public class DbConn
        {
            public string ID { get; set; }
            public string ProviderType { get; set; }
            public string DbType { get; set; }
            public string ConfigString { get; set; }
            public string Desc { get; set; }
            public eDbOperator DbOperator { get; set; }
            public string AgentConfigString { get; set; }
        }

        private void Init()
        {
            // Both collections are cleared so a repeated Load rebuilds them; a duplicate id makes
            // Dictionary.Add throw ArgumentException.
            _dbconnList.Clear();
            _dbOperatorList.Clear();
            for (int i = 0; i < _table.Rows.Count; i++)
            {
                DbConn dbc = new DbConn();
                dbc.ID = Convert.ToString(_table.Rows[i]["id"]);
                dbc.DbType = Convert.ToString(_table.Rows[i]["dbtype"]);
                dbc.Desc = Convert.ToString(_table.Rows[i]["desc"]);
                dbc.ConfigString = Convert.ToString(_table.Rows[i]["configstring"]);

                string providerText = string.Empty;
                // The provider is read through the shared Common.dbConnManager, not this object,
                // so it matches this row only when that shared instance holds the same table.
                string providerNameOfDb = Common.dbConnManager.GetProviderType(dbc.ID);
                // The three Oracle provider names collapse to one service provider; every other
                // name selects the SQL service, whose variant depends on whether the project
                // connects through WebService2.
                switch (providerNameOfDb)
                {
                    case "emisdbservice-oracle":
                    case "oledb-oracle":
                    case "oracle":
                        providerText = "emisdbservice-oracle";
                        break;
                    default:
                        if (Common.projectProperty.ConnectToService == DBConnectTypes.WebService2)
                            providerText = "emisdbservice2-sql";
                        else
                            providerText = "emisdbservice-sql";
                        break;
                }

                // Each operator talks to the web service at Url and uses the source id as its
                // database name.
                eDbManager dbManager = new eDbManager(Url, dbc.ID, "", WebServicePwd,providerText);
                dbc.DbOperator = dbManager.CreateDbOperator();
                WebConfigItem ci1 = new WebConfigItem();
                ci1.Tag = "42ad8595-bb0e-4d30-99a8-fd4d7cca53eb";
                ci1.Server = Url;
                ci1.Pwd = WebServicePwd;
                ci1.ProviderText = providerText;
                ci1.Database = dbc.ID;
                dbc.AgentConfigString = WebConfigManager.Encode(ci1);

                _dbconnList.Add(dbc);
                _dbOperatorList.Add(dbc.ID, dbc.DbOperator);
            }
        }

        public bool ContainsKey(string id)
        {
            foreach (var item in _dbconnList)
            {
                if (item.ID == id)
                {
                    return true;
                }
            }
            return false;
        }

        public DbConn this[int index]
        {
            get
            {
                // Index follows the row order of _table as built by Init.
                return _dbconnList[index];
            }
        }

        public DbConn this[string id]
        {
            get
            {
                // A null, empty or unknown id throws rather than returning null.
                if(string.IsNullOrEmpty(id))
                    throw new Exception("数据源未定义！");

                foreach (var item in _dbconnList)
                {
                    if (item.ID == id)
                    {
                        return item;
                    }
                }
                throw new Exception("数据连接ID不存在！ID:" + id);
            }
        }
    }
}
