/*
 * Caches database tables by name in one DataSet that callers read and edit in memory. Many table
 * properties load their table through LoadTable or LoadView on first access and return the cached
 * copy afterwards; others only return what another call already added. Load replaces the whole
 * DataSet with empty, schema-only copies of the tables in _tableDict and keys them, and Write
 * sends changes in those same tables back through Common.dbOperator.
 */
using System;
using System.Collections.Generic;

using System.Data;
using System.Globalization;
using altaTec.Data;

namespace drateTra
{
    /// <summary>
    /// 数据管理
    /// </summary>
    public class DataManager
    {
        public const string C_ROLE = "COM_GWB";
        public const string C_DEPARTMENT = "COM_KSB";
        public const string c_organization = "com_ksb_lb";
        public const string C_USER = "COM_YHB";
        public const string C_USER_ROLES = "COM_YHGWDZB";
        public const string C_USER_Parttime = "COM_YHJZB";
        public const string C_MENUS = "COM_XTCDB";
        public const string c_files = "COM_C02";
        public const string c_cx_zb = "com_aspsjgl_zb";
        public const string c_cx_zb_key = "id";
        public const string c_cx_cb = "com_aspsjgl_cb";
        public const string c_cx_glcx = "com_aspsjgl_glcx";
        public const string c_cx_bt = "COM_ASPSJGL_BT";
        public const string c_yhqxb = "COM_YHQXB";
        public const string c_jstj = "COM_XTCDB_JSTJ";
        public const string c_mbb = "com_zdymbb";
        public const string c_dxb = "COM_DXB";

        public const string c_view_cx = "V_Business";

        /// <summary>
        /// The shared cache. Load swaps in a new DataSet, so tables loaded lazily before that call
        /// are dropped and fetched again on next access.
        /// </summary>
        DataSet _sysDataSet = new DataSet("altatec");
        /// <summary>
        /// Maps table name to key column; Load, AddPrimaryKey and Write all iterate this map, so an
        /// entry here makes a table loaded, keyed and saved.
        /// </summary>
        Dictionary<string, string> _tableDict = new Dictionary<string, string>();

        public DataManager()
        {
            _tableDict.Add("com_ksb", "KeShi_ID");
            _tableDict.Add("com_yhb", "id");
            _tableDict.Add(C_USER_ROLES, "id");
            _tableDict.Add(C_MENUS, "id");
            _tableDict.Add("COM_B02", "C00");
            _tableDict.Add("COM_B03", "C00");
        }
        /// <summary>
        /// 数据
        /// </summary>
        public DataSet Data
        {
            get { return _sysDataSet; }
        }

        public DataTable Roles
        {
            get
            {
                // Filled by LoadRoles with only GangWei_ID and GangWeiMing, with all rows.
                if (!_sysDataSet.Tables.Contains(C_ROLE))
                {
                    this.LoadRoles();
                }
                return _sysDataSet.Tables[C_ROLE];
            }
        }

        public DataTable Department
        {
            get
            {
                // Load caches the schema-only "com_ksb", which a look-up by name also finds, so
                // only a table named exactly C_DEPARTMENT counts as loaded.
                if (!_sysDataSet.Tables.Contains(C_DEPARTMENT) || _sysDataSet.Tables[C_DEPARTMENT].TableName != C_DEPARTMENT)
                {
                    LoadDepartment();
                }
                return _sysDataSet.Tables[C_DEPARTMENT];
            }
        }

        public DataTable Organization
        {
            get
            {
                if (!_sysDataSet.Tables.Contains(c_organization))
                {
                    LoadTable(c_organization, true);
                }
                return _sysDataSet.Tables[c_organization];
            }
        }

        /// <summary>
        /// 业务自定义词典
        /// </summary>
        public DataTable DictTable
        {
            // DictTable, SubDictTable, RelationTable, DataEntityTable, Users, B02, B03, B04 and
            // XTCDB load nothing; the DataSet indexer returns null for a name not in the set, so
            // each returns null until some load call has added its table.
            get { return _sysDataSet.Tables["COM_B02"]; }
        }

        /// <summary>
        /// 业务词典明细
        /// </summary>
        public DataTable SubDictTable
        {
            get { return _sysDataSet.Tables["COM_B03"]; }
        }

        /// <summary>
        /// 业务词典与表关系
        /// </summary>
        public DataTable RelationTable
        {
            get { return _sysDataSet.Tables["COM_B01"]; }
        }

        /// <summary>
        /// _A02
        /// </summary>
        public DataTable DataEntityTable
        {
            get { return _sysDataSet.Tables["_A02"]; }
        }

        public DataTable Users
        {
            get { return _sysDataSet.Tables[C_USER]; }
        }

        public DataTable UserRoles
        {
            get { 
                if (!_sysDataSet.Tables.Contains(C_USER_ROLES))
                {
                    // Passing false fetches with where 1>2, which no row meets, so the cached
                    // table has the columns and no rows.
                    LoadTable(C_USER_ROLES, false);
                }
                return _sysDataSet.Tables[C_USER_ROLES]; 
            }
        }

        public DataTable UserPartTime
        {
            get
            {
                if (!_sysDataSet.Tables.Contains(C_USER_Parttime))
                {
                    LoadTable(C_USER_Parttime, false);
                }
                return _sysDataSet.Tables[C_USER_Parttime];
            }
        }

        public DataTable Menus
        {
            get
            {
                if (!_sysDataSet.Tables.Contains(C_MENUS))
                {
                    LoadTable(C_MENUS, false);
                }
                return _sysDataSet.Tables[C_MENUS];
            }
        }

        /// <summary>
        /// 菜单授权
        /// </summary>
        public DataTable MenuRole
        {
            get
            {
                // The ID column is dropped only in the branch that loads the table, so a later
                // direct LoadTable of this name brings it back.
                if (!_sysDataSet.Tables.Contains(c_yhqxb))
                {
                    LoadTable(c_yhqxb, false);
                    if (_sysDataSet.Tables[c_yhqxb].Columns.Contains("ID"))
                    {
                        _sysDataSet.Tables[c_yhqxb].Columns.Remove("ID");
                    }
                }
                return _sysDataSet.Tables[c_yhqxb];
            }
        }

        /// <summary>
        /// 自定义词典
        /// </summary>
        public DataTable B04
        {
            get { return _sysDataSet.Tables["COM_b04"]; }
        }

        /// <summary>
        /// 业务自定义词典明细
        /// </summary>
        public DataTable B03
        {
            get { return _sysDataSet.Tables["COM_b03"]; }
        }

        /// <summary>
        /// 业务自定义词典
        /// </summary>
        public DataTable B02
        {
            get { return _sysDataSet.Tables["COM_B02"]; }
        }

        /// <summary>
        /// 文件表
        /// </summary>
        public DataTable C02
        {
            get
            {
                if (!_sysDataSet.Tables.Contains(c_files))
                {
                    LoadTable(c_files, false);
                }
                return _sysDataSet.Tables[c_files];
            }
        }

        /// <summary>
        /// 公共表
        /// </summary>
        public DataTable XTBL
        {
            get
            {
                // No member of this class loads com_xtbl, so this returns null until other code
                // has added it.
                if (_sysDataSet.Tables.Contains("com_xtbl"))
                {
                    return _sysDataSet.Tables["com_xtbl"];
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// 系统菜单
        /// </summary>
        public DataTable XTCDB
        {
            get { return _sysDataSet.Tables[C_MENUS]; }
        }

        /// <summary>
        /// 定义主表
        /// </summary>
        public DataTable CXZB
        {
            get
            {
                if (!_sysDataSet.Tables.Contains(c_cx_zb))
                {
                    LoadTable(c_cx_zb, false);
                }
                return _sysDataSet.Tables[c_cx_zb];
            }
        }

        /// <summary>
        /// 定义的子表
        /// </summary>
        public DataTable CXCB
        {
            get
            {
                if (!_sysDataSet.Tables.Contains(c_cx_cb))
                {
                    LoadTable(c_cx_cb, false);
                }
                return _sysDataSet.Tables[c_cx_cb];
            }
        }

        /// <summary>
        /// 定义关联查询
        /// </summary>
        public DataTable GLCX
        {
            get
            {
                if (!_sysDataSet.Tables.Contains(c_cx_glcx))
                {
                    LoadTable(c_cx_glcx, false);
                }
                return _sysDataSet.Tables[c_cx_glcx];
            }
        }

        /// <summary>
        /// 定义表的表头
        /// </summary>
        public DataTable TableHeader
        {
            get
            {
                if (!_sysDataSet.Tables.Contains(c_cx_bt))
                {
                    LoadTable(c_cx_bt, false);
                }
                return _sysDataSet.Tables[c_cx_bt];
            }
        }

        /// <summary>
        /// 查询功能表
        /// </summary>
        public DataTable CXGNB
        {
            get
            {
                if (!_sysDataSet.Tables.Contains("com_aspsjgl_cxgnb"))
                {
                    LoadTable("com_aspsjgl_cxgnb", false);                
                }
                return _sysDataSet.Tables["com_aspsjgl_cxgnb"];
            }
        }


        /// <summary>
        /// 定义查询的权限表
        /// </summary>
        public DataTable GNGWB
        {
            get
            {
                if (!_sysDataSet.Tables.Contains("com_aspsjgl_gngwb"))
                {
                    LoadTable("com_aspsjgl_gngwb", false);
                }
                return _sysDataSet.Tables["com_aspsjgl_gngwb"];
            }
        }

        public DataTable XTCDB_JSTJ
        {
            get
            {
                if (!_sysDataSet.Tables.Contains(c_jstj))
                {
                    LoadTable(c_jstj, false);
                }
                return _sysDataSet.Tables[c_jstj];
            }
        }

        /// <summary>
        /// 短信
        /// </summary>
        public DataTable DXB
        {
            get
            {
                if (!_sysDataSet.Tables.Contains(c_dxb))
                {
                    LoadTable(c_dxb, false);
                }
                return _sysDataSet.Tables[c_dxb];
            }
        }

        /// <summary>
        /// 自定义模板表
        /// </summary>
        public DataTable Templates
        {
            get {
                if (!_sysDataSet.Tables.Contains(c_mbb))
                {
                    // Templates, Organization and Business load full data rather than columns
                    // only.
                    LoadTable(c_mbb, true);
                }
                
                return _sysDataSet.Tables[c_mbb]; 
            }
        }

        public DataTable Business
        {
            get
            {
                if (!_sysDataSet.Tables.Contains(c_view_cx))
                {
                    LoadTable(c_view_cx, true);
                }

                return _sysDataSet.Tables[c_view_cx];
            }
        }

        public void LoadBusiness()
        {
            // Always reloads with data, even when cached, replacing the earlier copy.
            LoadTable(c_view_cx, true);         
        }

        /// <summary>
        /// 加载系统数据
        /// </summary>
        public void Load()
        {
            _sysDataSet = new DataSet("altatec");
            
            foreach (string key in _tableDict.Keys)
            {
                // Each table arrives with the database's columns and no rows, and is renamed to
                // the dictionary key so later look-ups and Write find it.
                DataTable dt = Common.dbOperator.ExecuteTable(string.Format("select  * from {0} where 1>2", key));
                dt.TableName = key;
                _sysDataSet.Tables.Add(dt);
            }

            // Marks the set unchanged before keys are added, so only edits made after Load count
            // as changes for Write.
            _sysDataSet.AcceptChanges();
            AddPrimaryKey();            
        }

        private void AddPrimaryKey()
        {
            // The try wraps the whole loop, so the first exception stops it silently and leaves
            // every later table without a key.
            try
            {
                foreach (KeyValuePair<string, string> kv in _tableDict)
                {
                    _sysDataSet.Tables[kv.Key].PrimaryKey = new DataColumn[] { _sysDataSet.Tables[kv.Key].Columns[kv.Value] };
                }
            }
            catch (Exception)
            {
                
            }
        }
        /// <summary>
        /// 加载系统角色
        /// </summary>
        public void LoadRoles()
        {
            this.LoadView(C_ROLE, "SELECT GangWei_ID,GangWeiMing from COM_GWB");
        }

        /// <summary>
        /// 加载用户角色
        /// </summary>
        public void LoadUserRoles()
        {
            this.LoadTable(C_USER_ROLES,true);
        }

        public void LoadDepartment()
        {
            this.LoadView(C_DEPARTMENT, "select KeShi_ID,FuKeShi_ID,KeShiMing from COM_KSB");
        }

        public void LoadUsers()
        {
            LoadView(C_USER, "SELECT ID,XingMing from COM_YHB");
        }

        public void RemoveCacheUsers(string userId)
        {
            // userId is spliced into a DataTable.Select filter, so it must be valid filter syntax
            // such as 42, and Users must already be loaded. Rows.Remove drops rows from the cache
            // only, with no delete recorded.
            DataRow[] rows = this.Users.Select("id="+userId);
            foreach (DataRow r in rows)
            {
                this.Users.Rows.Remove(r);
            }
        }

        /// <summary>
        /// 加载用户兼职
        /// </summary>
        public void LoadUserParttime(string deptId)
        {
            long deptKey;
            // Only the parsed number's own text enters the SQL: "12" builds SuoShuKeShi_ID=12, and
            // non-numeric input throws ArgumentException before any query runs.
            if (!long.TryParse(deptId, NumberStyles.Integer, CultureInfo.InvariantCulture, out deptKey))
            {
                throw new ArgumentException("deptId");
            }
            // Keeps part-time rows only for people whose home department is that id.
            LoadView(C_USER_Parttime, "SELECT RenYuan_ID,KeShi_ID from COM_YHJZB WHERE exists(SELECT ID FROM COM_YHB WHERE SuoShuKeShi_ID=" + deptKey.ToString(CultureInfo.InvariantCulture) + " AND COM_YHJZB.RenYuan_ID=COM_YHB.ID)");
        }

        public void LoadTable(string tableName)
        {
            LoadTable(tableName, true);
        }

        public void LoadTable(string tableName,bool loadData)
        {
            DataTable dt;
            if (loadData)
                dt = Common.dbOperator.ExecuteTable("select * from " + tableName);
            else
                dt = Common.dbOperator.ExecuteTable("select * from " + tableName + " where 1>2");

            dt.TableName = tableName;

            // An existing table of that name goes first because Tables.Add throws
            // DuplicateNameException on a second one; every call is therefore a full reload.
            if (_sysDataSet.Tables.Contains(tableName))
            {
               _sysDataSet.Tables.Remove(tableName);
            }
            _sysDataSet.Tables.Add(dt);
        }

        public void LoadView(string viewName, string sql)
        {
            // Same replace-by-name rule as LoadTable, but the cached table holds only the columns
            // the given query selects.
            DataTable dt = Common.dbOperator.ExecuteTable(sql);

            dt.TableName = viewName;

            if (_sysDataSet.Tables.Contains(viewName))
            {
                _sysDataSet.Tables.Remove(viewName);
            }
            _sysDataSet.Tables.Add(dt);
        }

        /// <summary>
        /// 保存数据集
        /// </summary>
        public void Write()
        {
            // Only tables listed in _tableDict and present in the set are saved, each with its key
            // column from the map. AcceptChanges runs after all writes so the next Write does not
            // resend rows; if a write throws, it is skipped and changes stay pending.
            foreach (KeyValuePair<string, string> kv in _tableDict)
            {
                if (_sysDataSet.Tables.Contains(kv.Key))
                {
                    Common.dbOperator.Write(_sysDataSet.Tables[kv.Key], kv.Key, kv.Value);
                }
            }
            _sysDataSet.AcceptChanges();
        }

        public void RemoveDataRows(string tableName, string whereString)
        {
            // Removed rows leave no trace, so Write sends nothing for them; DeleteDataRows is the
            // variant that lets Write delete database rows.
            DataRow[] rows = _sysDataSet.Tables[tableName].Select(whereString);

            foreach (DataRow r in rows)
            {
                _sysDataSet.Tables[tableName].Rows.Remove(r);               
            }
        }

        public void DeleteDataRows(string tableName, string whereString)
        {
            DataRow[] rows = _sysDataSet.Tables[tableName].Select(whereString);

            foreach (DataRow r in rows)
            {
                // Delete marks existing rows Deleted so Write can send the delete; rows still in
                // the Added state are detached at once.
                r.Delete();
            }
        }
        
        public void CopyDataRows(string tableName, DataSet targetDataSet, string whereString)
        {
            // The target must already hold a table with this name, or its indexer returns null and
            // ImportRow fails; ImportRow keeps each row's values and state.
            DataRow[] rows = _sysDataSet.Tables[tableName].Select(whereString);

            for (int i = 0; i < rows.Length; i++)
            {
                targetDataSet.Tables[tableName].ImportRow(rows[i]);                
            }
        }
    }
}
