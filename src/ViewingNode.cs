/*
 * Holds a menu node's access rights and moves them between memory and the database. MenuRights
 * keeps two fixed RightsGroup objects, each holding role items, plus a list of per-role
 * DataFilterItem conditions. LoadRights fills the groups and filters from the tables. SaveRights
 * deletes and re-appends the menu's group, role, finer-role and filter rows, then runs the folder
 * procedure. Changes to a group's roles reach MenuRights through the RolesChanged event, which
 * marks the rights modified, prunes filters and raises RightsChanged, unless EventEnabled is false
 * as it is during loading.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel;
using System.Data;
using altaTec.Collections;

namespace drateTra
{
    [Serializable]
    public abstract class ViewingNode : MenuNode
    {
        protected MenuRights _menuRights = new MenuRights();
        protected string _buttonGroupId = String.Empty;

        public ViewingNode()
            : base(ObjectTypeEnum.Program)
        {
            _visible = true;
        }

        public ViewingNode(ObjectTypeEnum objectType)
            : base(objectType)
        {
            // Only the five listed object types keep their own node type; any other value is
            // stored as Program, so e.g. passing a type outside this list yields a Program node.
            switch (objectType)
            {
                case ObjectTypeEnum.Program:
                case ObjectTypeEnum.Menu:
                case ObjectTypeEnum.AutoMenu:
                case ObjectTypeEnum.Report:
                case ObjectTypeEnum.Chart:
                    this._nodeType = (int)objectType;
                    break;
                default:
                    this._nodeType = (int)ObjectTypeEnum.Program;
                    break;
            }
            _visible = true;
        }

        /// <summary>
        /// 获取菜单权限管理类
        /// </summary>
        [Browsable(false)]
        public MenuRights Rights
        {
            get
            {
                return _menuRights;
            }
        }

        /// <summary>
        /// 获取： 功能角色组
        /// </summary>
        [Browsable(false)]
        public IList<RightsGroup> CXGN
        {
            get
            {
                return _menuRights.RightsGroups;
            }
        }

        /// <summary>
        /// 有权限查看、调用的角色组
        /// </summary>
        [Browsable(false)]
        public RightsGroup GnRead
        {
            get
            {
                // Index 1 is the second group created in the MenuRights constructor, the one with
                // text 查询; ReadRightGroup returns the same object.
                return _menuRights.RightsGroups[1];
            }
        }

        /// <summary>
        /// 只有权限编辑、创建的角色组
        /// </summary>
        [Browsable(false)]
        public RightsGroup GnWrite
        {
            get
            {
                // Index 0 is the first group created in the MenuRights constructor, the one with
                // text 维护.
                return _menuRights.RightsGroups[0];
            }
        }

        #region  memberfunctions
        /// <summary>
        /// Saves in three stages: group rows with their role links, then the deduplicated finer
        /// role rows, then folder rights and menu filters. Each stage deletes this menu's existing
        /// rows before appending, so a save replaces rather than merges.
        /// </summary>
        public void SaveRights()
        {
            long cxgnId;
            //保存菜单对应角色
            DataTable XTCDB_JS = Common.dataManager.CXGNB.Clone();
            DataTable GNGWB = Common.dataManager.GNGWB.Clone();
            // The id column is dropped from the link table copy, so the rows appended to
            // COM_ASPSJGL_GNGWB carry no id values.
            if (GNGWB.Columns.Contains("id"))
            {
                GNGWB.Columns.Remove("id");
            }
            for (int i = 0; i < _menuRights.RightsGroups.Count; i++)
            {
                DataRow dRow = XTCDB_JS.NewRow();
                // Group row ids are derived from the menu id: for ID 57 the two groups get 5700
                // and 5701, and each link row below points at its group through this same value.
                cxgnId = Convert.ToInt64(ID) * 100 + i;
                dRow["id"] = cxgnId;
                dRow["cdid"] = _id;
                dRow["gnid"] = _menuRights.RightsGroups[i].GNID;
                dRow["tj"] = _menuRights.RightsGroups[i].TJ;

                XTCDB_JS.Rows.Add(dRow);
                foreach (ListItem item in _menuRights.RightsGroups[i].RoleList)
                {
                    // Role items with an empty Value are left out of the link table.
                    if (!String.IsNullOrEmpty(item.Value))
                    {
                        DataRow dr1 = GNGWB.NewRow();
                        dr1["cxgnid"] = cxgnId;
                        dr1["gwid"] = item.Value;
                        GNGWB.Rows.Add(dr1);
                    }
                }
            }
            // Links are deleted before the group rows because this statement finds them through
            // the COM_ASPSJGL_CXGNB rows of this menu; deleting those first would leave the old
            // links unmatched and in place.
            Common.dbOperator.ExecuteNonQuery("delete from COM_ASPSJGL_GNGWB where exists(select * from COM_ASPSJGL_CXGNB where ID=COM_ASPSJGL_GNGWB.CXGNID and CDID=" + _id + ")"); 

            Common.dbOperator.ExecuteNonQuery("delete from COM_ASPSJGL_CXGNB where cdid=" + _id);
            Common.dbOperator.Append(XTCDB_JS, "COM_ASPSJGL_CXGNB");
            Common.dbOperator.Append(GNGWB, "COM_ASPSJGL_GNGWB");

            //保存更细的角色
            XTCDB_JS = Common.dataManager.MenuRole.Clone();
            String[] ary;
            // A role listed in both groups gets one row only: groups with Roles "3,5" and "5,7"
            // produce rows for 3, 5 and 7, checked through the Select on rows already added.
            // Groups with no roles are skipped.
            for (int i = 0; i < _menuRights.RightsGroups.Count; i++)
            {
                if (String.IsNullOrEmpty(_menuRights.RightsGroups[i].Roles))
                {
                    continue;
                }
                ary = _menuRights.RightsGroups[i].Roles.Split(',');
                foreach (String S in ary)
                {
                    if (!String.IsNullOrEmpty(S))
                    {
                        if (XTCDB_JS.Select("GangWei_ID=" + S).Length == 0)
                        {
                            DataRow dRow = XTCDB_JS.NewRow();
                            dRow["GangWei_ID"] = S;
                            dRow["CaiDan_ID"] = _id;
                            XTCDB_JS.Rows.Add(dRow);
                        }
                    }
                }
            }
            Common.dbOperator.ExecuteNonQuery("delete from COM_YHQXB where caiDan_id=" + _id);
            Common.dbOperator.Append(XTCDB_JS, "COM_YHQXB");

            //修改文件夹权限
            SaveFolderRights(_id);
            SaveMenuFilter();
        }

        private void SaveFolderRights(String menuId)
        {
            // A menu id of "0" gets no folder procedure call; any other id is passed to
            // p_folderroles.
            if (menuId == "0")
                return;
            Common.dbOperator.ExecuteProcedure("p_folderroles", menuId);
        }

        /// <summary>
        /// Builds one COM_XTCDB_JSTJ row per filter whose role still belongs to one of the groups,
        /// as returned by Rights.Roles, which builds a fresh list on each access.
        /// </summary>
        public DataTable MenuFilterToTable()
        {
            DataTable dt = Common.dataManager.XTCDB_JSTJ.Clone();
            // SaveMenuFilter passes only this table to Append, unlike the other saves, which name
            // their target table.
            dt.TableName = "COM_XTCDB_JSTJ";
            // Each row takes its own ID from Common.GetID, so no two saves share an ID.
            int id = Common.GetID();
            int i = 0;
            foreach (DataFilterItem item in _menuRights.Filters)
            {
                if (!Rights.Roles.Contains(item.RoleID))
                {
                    continue;
                }
                DataRow dRow = dt.NewRow();

                dRow["id"] = id;
                dRow["caidan_id"] = _id;
                dRow["gangwei_id"] = item.RoleID;
                // cx counts only the rows kept, not Ordinal: filters for roles A, B, C with B no
                // longer in any group give A cx 0 and C cx 1.
                dRow["cx"] = i;
                dRow["tj"] = item.Filter;
                dRow["bjtj"] = item.EditFilter;
                // isEnabled comes from the single AllowDataFilter flag, so every row of one save
                // holds the same value.
                dRow["isEnabled"] = Rights.AllowDataFilter ? 1 : 0;
                dRow["zjtj"] = item.InsertFilter;
                dRow["sctj"] = item.DeleteFilter;
                dt.Rows.Add(dRow);
                id = Common.GetID();
                i++;
            }
            return dt;
        }

        /// <summary>
        /// Replaces all stored filter rows of this menu with the current in-memory list.
        /// </summary>
        public void SaveMenuFilter()
        {
            DataTable dt = MenuFilterToTable();
            Common.dbOperator.ExecuteNonQuery("delete from com_xtcdb_jstj where caidan_id=" + _id);
            Common.dbOperator.Append(dt);
        }

        /// <summary>
        /// 从数据库表中载入记录
        /// </summary>
        public void LoadRights()
        {
            // With events disabled, RolesChanged raised while roles are added is ignored, so
            // loading neither marks the rights modified nor prunes filters nor raises
            // RightsChanged from that handler.
            _menuRights.EventEnabled = false;

            //读出这个菜单可用的角色
            String sql = "select a.CDID,a.GNID,b.GWID,gwb.GangWeiMing  from COM_ASPSJGL_CXGNB a inner join COM_ASPSJGL_GNGWB b on a.ID=b.CXGNID inner join COM_GWB gwb on b.GWID=gwb.GangWei_ID where a.cdid=" + _id;
            // Inner joins keep only links whose role exists in COM_GWB; rows are then matched to
            // groups by GNID, and rows with a GNID of neither group are ignored.
            DataTable dt = Common.dbOperator.ExecuteTable(sql);
            foreach (RightsGroup gn in _menuRights.RightsGroups)
            {
                DataRow[] drs = dt.Select("GNID='" + gn.GNID + "'");
                if (drs.Length == 0)
                {
                    continue;
                }
                foreach (DataRow dr in drs)
                {
                    gn.RoleList.Add(new ListItem(Convert.ToString(dr["GangWeiMing"]), Convert.ToString(dr["gwid"])));
                }
            }

            //读出菜单过滤设置
            dt = Common.dbOperator.ExecuteTable("select * from com_xtcdb_jstj where caidan_id=" + _id + " order by cx");
            // Rows arrive ordered by cx, which becomes each filter's Ordinal before SortDataFilter
            // renumbers them as 0, 2, 4 and so on.
            LoadMenuFilter(dt);
            _menuRights.SortDataFilter();
            // The flag is cleared after loading so that only later edits count as modifications.
            _menuRights.RightsHasModified = false;
            _menuRights.EventEnabled = true;
        }

        public void LoadMenuFilter(DataTable dTable)
        {
            // Clears existing filters first; AddDataFilter returns null for a role already added,
            // so only the first row per role, in table order, is kept.
            _menuRights.Filters.Clear();
            try
            {
                foreach (DataRow dr in dTable.Rows)
                {
                    // An empty or null gangwei_id becomes an empty string, which makes
                    // AddDataFilter throw; cx must fit in an Int16. AddDataFilter raises
                    // RightsChanged for each item whatever EventEnabled is.
                    DataFilterItem item = _menuRights.AddDataFilter(Convert.ToString(dr["gangwei_id"]), Convert.ToInt16(dr["cx"]));
                    if (item != null)
                    {
                        item.Filter = Convert.IsDBNull(dr["tj"]) ? String.Empty : Convert.ToString(dr["tj"]);
                        item.EditFilter = Convert.IsDBNull(dr["bjtj"]) ? String.Empty : Convert.ToString(dr["bjtj"]);
                        item.InsertFilter = Convert.IsDBNull(dr["zjtj"]) ? String.Empty : Convert.ToString(dr["zjtj"]);
                        item.DeleteFilter = Convert.IsDBNull(dr["sctj"]) ? String.Empty : Convert.ToString(dr["sctj"]);

                        // AllowDataFilter is overwritten for every kept row, so the last one
                        // decides; a null isEnabled counts as off.
                        _menuRights.AllowDataFilter = !Convert.IsDBNull(dr["isEnabled"]) && Convert.ToInt16(dr["isEnabled"]) == 1;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        /// <summary>
        /// 菜单的权限管理类
        /// </summary>
        public class MenuRights
        {
            IList<RightsGroup> _gnList = new List<RightsGroup>();
            bool _rightsHasModified = false;
            List<DataFilterItem> _dataFilters = new List<DataFilterItem>();

            /// <summary>
            /// Creates exactly two groups, at index 0 and 1, and subscribes to both, so role
            /// changes in either group reach gn_RolesChanged.
            /// </summary>
            internal MenuRights()
            {
                RightsGroup gn = new RightsGroup();
                gn.GNID = "011110";
                gn.GNText = "维护";
                gn.RolesChanged += new EventHandler(gn_RolesChanged);
                _gnList.Add(gn);

                gn = new RightsGroup();
                gn.GNText = "查询";
                gn.GNID = "100001";
                gn.RolesChanged += new EventHandler(gn_RolesChanged);
                _gnList.Add(gn);
                EventEnabled = true;
            }

            #region  params
            [Browsable(false)]
            public IList<DataFilterItem> Filters
            {
                get
                {
                    return _dataFilters;
                }
            }
            /// <summary>
            /// 功能角色相关
            /// </summary>
            public IList<RightsGroup> RightsGroups
            {
                get
                {
                    return _gnList;
                }
            }

            /// <summary>
            /// 拥有查看、调用权限的功能角色组
            /// </summary>
            public RightsGroup ReadRightGroup
            {
                get
                {
                    return _gnList[1];
                }
            }

            public bool RightsHasModified
            {
                get
                {
                    return _rightsHasModified;
                }
                set
                {
                    _rightsHasModified = value;
                }
            }

            public event EventHandler RightsChanged;
            public bool AllowDataFilter { get; set; }
            public bool EventEnabled { get; set; }
            #endregion

            #region memberfunctions
            /// <summary>
            /// Runs for role changes in either group while EventEnabled is true: marks the rights
            /// modified, prunes filters, then raises RightsChanged.
            /// </summary>
            void gn_RolesChanged(object sender, EventArgs e)
            {
                if (!EventEnabled)
                {
                    return;
                }
                _rightsHasModified = true;
                SyncRole();
                if (RightsChanged != null)
                {
                    RightsChanged(this, new EventArgs());
                }
            }

            /// <summary>
            /// Removes filters whose role has left every group, but only when both the query and
            /// edit conditions are empty; a filter with only insert or delete conditions is still
            /// removed. Filters with a query or edit condition are kept even without a matching
            /// role.
            /// </summary>
            void SyncRole()
            {
                IDictionary<String, String> roles = new Dictionary<String, String>();
                foreach (RightsGroup gn in _gnList)
                {
                    foreach (ListItem item in gn.RoleList)
                    {
                        if (!roles.ContainsKey(item.Value))
                        {
                            roles.Add(item.Value, item.Text);
                        }
                    }
                }
                // The loop runs backwards so that RemoveAt does not shift unvisited items past the
                // index.
                for(int i=_dataFilters.Count-1;i>=0;i--)
                {
                    DataFilterItem fitem = _dataFilters[i];
                    if((String.IsNullOrEmpty(fitem.Filter))&&(String.IsNullOrEmpty(fitem.EditFilter)))
                    {
                        if (!roles.ContainsKey(fitem.RoleID))
                        {
                            _dataFilters.RemoveAt(i);
                        }
                    }
                }
            }


            /// <summary>
            /// Sorts by Ordinal ascending and renumbers with a step of two: ordinals 5, 1, 9 become
            /// 0, 2, 4.
            /// </summary>
            public void SortDataFilter()
            {
                this._dataFilters.Sort(new Comparison<DataFilterItem>(
                    delegate(DataFilterItem a, DataFilterItem b)
                    {
                        return a.Ordinal - b.Ordinal;
                    }));
                for (int i = 0; i < this._dataFilters.Count; i++)
                {
                    this._dataFilters[i].Ordinal = i * 2;
                }
            }
            /// <summary>
            /// 返回角色ID
            /// </summary>
            /// <returns></returns>
            public DataFilterItem AddDataFilter(String roleId)
            {
                // Count times two puts the new filter after renumbered ones: with ordinals 0, 2, 4
                // the new item gets 6.
                return AddDataFilter(roleId, this._dataFilters.Count * 2);
            }
            public DataFilterItem AddDataFilter(String roleId, int ordinal)
            {
                // An empty role id throws; a role that already has a filter returns null and adds
                // nothing. Neither path checks EventEnabled before raising RightsChanged.
                if (String.IsNullOrEmpty(roleId))
                {
                    throw new Exception("can't null");
                }
                foreach (DataFilterItem fi in this._dataFilters)
                {
                    if (fi.RoleID == roleId)
                    {
                        return null;
                    }
                }
                DataFilterItem newItem = new DataFilterItem(roleId);
                newItem.Ordinal = ordinal;
                _dataFilters.Add(newItem);
                if (RightsChanged != null)
                {
                    RightsChanged(this, new EventArgs());
                }
                return newItem;
            }

            /// <summary>
            /// 获取所有角色，不重复
            /// </summary>
            public IList<String> Roles
            {
                // Role ids are listed once each, in first-seen order, index 0 group first: groups
                // with 3, 5 and 5, 7 give 3, 5, 7.
                get
                {
                    IList<String> list = new List<String>();
                    foreach (RightsGroup rg in _gnList)
                    {
                        for (int i = 0; i < rg.RoleList.Count; i++)
                        {
                            if (!list.Contains(rg.RoleList[i].Value))
                            {
                                list.Add(rg.RoleList[i].Value);
                            }
                        }
                    }
                    return list;
                }
            }
            #endregion
        }

        /// <summary>
        /// 功能角色组
        /// </summary>
        public class RightsGroup
        {
            eList<ListItem> _roleList = new eList<ListItem>();
            /// <summary>
            /// TJ starts empty rather than null, and the list's ItemChanged is relayed as
            /// RolesChanged, which is how MenuRights learns of role edits.
            /// </summary>
            internal RightsGroup()
            {
                TJ = String.Empty;
                _roleList.ItemChanged += new eListItemChangedHander(_roleList_ItemChanged);
            }

            [Browsable(false)]
            public String GNID { get; set; }

            [DisplayName("1.功能描述")]
            [ReadOnly(true)]
            public String GNText { get; set; }

            [DisplayName("2.角色")]
            public String Roles
            {
                // Joins role Values with commas and trims the final comma, e.g. 3 and 5 give
                // "3,5"; an empty list gives an empty string.
                get
                {
                    StringBuilder sb = new StringBuilder();
                    foreach (ListItem item in _roleList)
                    {
                        sb.AppendFormat("{0},", item.Value);
                    }
                    return sb.ToString().TrimEnd(',');
                }
            }

            public event EventHandler RolesChanged;
            void _roleList_ItemChanged(object sender, EventArgs e)
            {
                if (RolesChanged != null)
                {
                    RolesChanged(this, new EventArgs());
                }
            }

            public event EventHandler RoleCountChanged;
            public eList<ListItem> RoleList
            {
                get
                {
                    return _roleList;
                }
            }

            [DisplayName("3.功能范围")]
            public String TJ { get; set; }

            /// <summary>
            /// A role id already present is ignored. This raises RoleCountChanged, a separate event
            /// from RolesChanged.
            /// </summary>
            public void AddRole(String roleId, String name)
            {
                for (int i = 0; i < _roleList.Count; i++)
                {
                    if (_roleList[i].Value == roleId)
                    {
                        return;
                    }
                }
                _roleList.Add(new ListItem(name, roleId));
                if (RoleCountChanged != null)
                {
                    RoleCountChanged(this, new EventArgs());
                }
            }

            public void AddRole(String roleId)
            {
                AddRole(roleId, String.Empty);
            }
        }

        public class DataFilterItem
        {
            /// <summary>
            /// Leaves RoleID null; the Role property then looks up id "0".
            /// </summary>
            public DataFilterItem()
            {

            }

            internal DataFilterItem(String roleID)
            {
                this.RoleID = roleID;
            }

            #region Params

            [ReadOnly(true)]
            [Browsable(false)]
            public String RoleID { get; set; }

            [DisplayName("查询条件")]
            public String Filter { get; set; }


            [DisplayName("编辑条件")]
            public String EditFilter { get; set; }

            [DisplayName("新增条件")]
            public String InsertFilter { get; set; }

            [DisplayName("删除条件")]
            public String DeleteFilter { get; set; }

            [DisplayName("2.次序")]
            public int Ordinal { get; set; }

            [DisplayName("角色")]
            [ReadOnly(true)]
            public String Role
            {
                // Looks up the role name in Common.dataManager.Roles; an empty RoleID is looked up
                // as "0", no match gives an empty string, and any exception is shown as its
                // message text instead of being thrown.
                get
                {
                    try
                    {
                        DataRow[] drows = Common.dataManager.Roles.Select("GangWei_id=" + (String.IsNullOrEmpty(RoleID) ? "0" : RoleID));
                        if (drows.Length > 0)
                        {
                            return Convert.ToString(drows[0]["GangWeiMing"]);
                        }
                        return String.Empty;
                    }
                    catch (Exception ex)
                    {
                        return ex.Message;
                    }
                }
                // The setter discards its value, so the name can only change through RoleID.
                set
                {
                }
            }

            [Browsable(true)]
            public String ReadFilterDesc
            {
                // Shows "<undefined>" for an empty condition while the setter writes straight to
                // Filter; the three Desc properties below follow the same pattern for their own
                // condition.
                get
                {
                    return String.IsNullOrEmpty(Filter) ? "<undefined>" : Filter;
                }
                set
                {
                    Filter = value;
                }
            }

            [Browsable(true)]
            public String EditFilterDesc
            {
                get
                {
                    return String.IsNullOrEmpty(EditFilter) ? "<undefined>" : EditFilter;
                }
                set
                {
                    EditFilter = value;
                }
            }

            [Browsable(true)]
            public String InsertFilterDesc
            {
                get
                {
                    return String.IsNullOrEmpty(InsertFilter) ? "<undefined>" : InsertFilter;
                }
                set
                {
                    InsertFilter = value;
                }
            }

            [Browsable(true)]
            public String DeleteFilterDesc
            {
                get
                {
                    return String.IsNullOrEmpty(DeleteFilter) ? "<undefined>" : DeleteFilter;
                }
                set
                {
                    DeleteFilter = value;
                }
            }

            #endregion
        }
    }
}
