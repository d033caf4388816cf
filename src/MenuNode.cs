/*
 * Maps one row of the com_xtcdb table onto a MenuNode and moves it between memory, a DataRow and
 * the database. Load(DataRow) copies columns into the backing fields, and Load() and Load(string)
 * fetch one row by numeric id. Save fills a single row in a clone of Common.dataManager.XTCDB and
 * writes it keyed on id. Delete removes related rows in other tables, chosen by node type, and
 * then the node's own row. Save calls MoveLast when Order is negative, so ParentID should be set
 * before a new node is saved.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;

namespace drateTra
{
    /// <summary>
    /// The Category, DisplayName, ReadOnly and Browsable attributes control how each property is
    /// grouped, labelled, locked or hidden in a property grid.
    /// </summary>
    [Serializable]
    public class MenuNode
    {
        /// <summary>
        /// A parameterless node is Undefined, which the Visible getter always reports as hidden.
        /// </summary>
        public MenuNode() : this(ObjectTypeEnum.Undefined) { }

        protected string _id = "";
        protected string _text = "";
        protected bool _visible = false;
        protected string _parentID = "";
        protected string _parentText = string.Empty;
        /// <summary>
        /// -1 means no order yet; Save then asks MoveLast for one.
        /// </summary>
        protected int _order = -1;
        /// <summary>
        /// Holds an ObjectTypeEnum value as an int; Load can replace it with the nodeType column.
        /// </summary>
        protected int _nodeType = 0;
        protected bool _visited = false;
        protected string _lastEditedTime = "";
        protected string _lastEditedIP = "";
        protected string _guid = string.Empty;
        protected string _extGUID = string.Empty;
        protected string _url = string.Empty;
        protected string _creator = string.Empty;
        protected string _sharers = string.Empty;
        protected string _tag = string.Empty;
        protected string _extendedProperty = string.Empty;
        protected string _proId = string.Empty;
        protected string _defaultCondition = string.Empty;
        protected string _storedProperty = string.Empty;
        protected string _storedProperty2 = string.Empty;
        /// <summary>
        /// Starts null, while Load sets it to an empty string when jlid is DBNull; Save writes
        /// DBNull in both cases.
        /// </summary>
        protected string _storedIntProperty = null;
        /// <summary>
        /// Only Program and Folder nodes start visible; every other type starts hidden.
        /// </summary>
        public MenuNode(ObjectTypeEnum objectType)
        {
            _nodeType = (int)objectType;
            if (objectType == ObjectTypeEnum.Program || objectType == ObjectTypeEnum.Folder)
            {
                _visible = true;
            }
            // GID stays empty until Load reads a non-empty gid or Save generates one.
            _guid = string.Empty;
        }

        #region 公开属性
        /// <summary>
        /// ID
        /// </summary>
        [Category("II)其它"), ReadOnly(true)]
        public string ID
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
            }
        }


        /// <summary>
        /// 次序
        /// </summary>
        [Category("I)属性"),
        ReadOnly(false),
        DisplayName("02.次序")]
        public int Order
        {
            get
            {
                return _order;
            }
            set
            {
                _order = value;
            }
        }


        /// <summary>
        /// 最后修改时间，自动保存
        /// </summary>
        [Category("III)版本"),
        DisplayName("最后修改时间"),
        ReadOnly(true),
        Browsable(true)]
        public string LastEditedTime
        {
            get
            {
                return _lastEditedTime;
            }
            set
            {
                _lastEditedTime = value;
            }
        }

        /// <summary>
        /// 最后修改IP
        /// </summary>
        [Category("版本"),
        DisplayName("最后修改IP"),
        ReadOnly(true),
        Browsable(false)]
        public string LastEditedIP
        {
            get
            {
                return _lastEditedIP;
            }
            set
            {
                _lastEditedIP = value;
            }
        }


        [Category("II)其它"), ReadOnly(true)]
        public string GID
        {
            get
            {
                return _guid;
            }
        }

        [Browsable(false)]
        public string ExtGID
        {
            get { return _extGUID; }
            set { _extGUID = value; }
        }

        /// <summary>
        /// 是否显示
        /// </summary>
        [Category("I)属性"),
        ReadOnly(false),
        DisplayName("03.显示")]
        public bool Visible
        {
            get
            {
                // The stored flag counts only for Folder, Program, Menu, AutoMenu and Chart; every
                // other type reads false, and Save writes this result, so setting true on a Table
                // node still saves 0.
                switch (this.ObjectType)
                {
                    case ObjectTypeEnum.Folder:
                    case ObjectTypeEnum.Program:
                    case ObjectTypeEnum.Menu:
                    case ObjectTypeEnum.AutoMenu:
                    case ObjectTypeEnum.Chart:
                        return _visible;
                    default:
                        return false;
                }
            }
            set
            {
                _visible = value;
            }
        }


        [Category("I)属性"),
        ReadOnly(false),
        DisplayName("04.图标")
        ]
        public string ImageUrl
        { get; set; }
        /// <summary>
        /// 创建人
        /// </summary>
        [Category("只读"),
        ReadOnly(true),
        DisplayName("创建人"),
        Browsable(false)]
        public string Creator
        {
            get
            {
                return _creator;
            }
            set
            {
                _creator = value;
            }
        }

        /// <summary>
        /// 使用权限
        /// </summary>
        [Category("II)其它"),
        ReadOnly(true),
        DisplayName("授权给"),
        Browsable(true)]
        public string Sharers
        {
            get
            {
                return _sharers;
            }
            set
            {
                _sharers = value;
            }
        }
        /// <summary>
        /// 节点类型名称
        /// </summary>

        [Browsable(false)]
        public string Tag
        {
            get
            {
                return _tag;
            }
            set
            {
                _tag = value;
            }
        }


        /// <summary>
        /// 用户地址参数
        /// </summary>
        [Browsable(false)]
        public string Url
        {
            get
            {
                return _url;
            }
            set
            {
                // Null becomes empty and surrounding whitespace is trimmed, for example "  a=1 "
                // is stored as "a=1".
                _url = value == null ? string.Empty : value.Trim();
            }
        }

        [Browsable(false)]
        public string StoredText
        {
            get
            {
                // Backed by _defaultCondition, which Load and Save map to the cxtj column.
                return _defaultCondition;
            }
            set
            {
                _defaultCondition = value;
            }
        }

        /// <summary>
        /// 文本属性（菜单说明）字符长度100
        /// </summary>
        [Browsable(false)]
        public string StoredProperty
        {
            get
            {
                return _storedProperty;
            }
            set
            {
                // A limit of 100 characters: 100 is accepted, 101 throws.
                if (value.Length > 100)
                    throw new Exception("字符超过100");
                _storedProperty = value;
            }

        }



        [Browsable(false)]
        public string StoredProperty2
        {
            get
            {
                return _storedProperty2;
            }
            set
            {
                // A limit of 10 characters: 10 is accepted, 11 throws.
                if (value.Length > 10)
                    throw new Exception("字符超过10");
                _storedProperty2 = value;
            }
        }

        /// <summary>
        /// 在程序页时保存当前的程序页ID
        /// </summary>
        [Browsable(false)]
        public string ExtendedProperty
        {
            get
            {
                // Load sets this equal to the cxid value, but Save writes cxid from _proId and
                // never writes this field.
                return _extendedProperty;
            }
            set
            {
                _extendedProperty = value;
            }
        }
        [Browsable(false)]
        public string StoredIntProperty
        {
            get
            {
                return _storedIntProperty;
            }
            set
            {
                int n;
                // Accepts only text int.TryParse accepts: "12" passes, while "1.5" and "" throw.
                // The text is stored as given, so " 12" keeps its spaces.
                if (!int.TryParse(value, out n))
                    throw new Exception("此属性只能保存Int32");
                _storedIntProperty = Convert.ToString(value);
            }
        }

        [Browsable(false)]
        public string Permissions
        {
            get
            {
                // Joins creator and sharers with a semicolon, for example creator "a" and sharers
                // "b,c" give "a;b,c".
                return string.Format("{0};{1}", _creator, _sharers);
            }
        }

        /// <summary>
        /// Grants access when loginName exactly equals Creator or any entry of Sharers split on
        /// commas and semicolons, with empty entries dropped; the comparison is case-sensitive.
        /// </summary>
        public bool Licensed(string loginName)
        {
            if (Creator == loginName) return true;
            string[] aryshare = Sharers.Split(new char[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string s in aryshare)
            {
                if (s == loginName) return true;

            }
            return false;
        }
        #endregion

        /// <summary>
        /// 由类型动态生成的保存用内部名
        /// </summary>
        [Browsable(false)]
        public string Name
        {
            get
            {

                // Only node types 21 and 23 have a name. Type 21 joins "js", the ID and the text,
                // so ID "5" with text "x" gives "js5x". Type 23 returns Tag, and every other type
                // returns an empty string.
                switch (_nodeType)
                {
                    case 21:
                        return string.Format("js{0}{1}", this._id, _text);
                    case 23:
                        return _tag;
                    default:
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// 节点类型
        /// </summary>
        [Browsable(false)]
        public int NodeType
        {
            get
            {
                return _nodeType;
            }
        }

        /// <summary>
        /// 菜单对象类型
        /// </summary>
        [Browsable(false)]
        public ObjectTypeEnum ObjectType
        {
            get
            {
                try
                {
                    // Values outside the Int16 range make Convert.ToInt16 throw and are reported
                    // as Root; in-range values are cast whether or not ObjectTypeEnum defines
                    // them.
                    return (ObjectTypeEnum)Convert.ToInt16(this._nodeType);
                }
                catch
                {
                    return ObjectTypeEnum.Root;
                }
            }
        }

        /// <summary>
        /// 所属菜单ID
        /// </summary>
        [Browsable(false)]
        public string ParentID
        {
            get
            {
                return _parentID;
            }
            set
            {
                _parentID = value;
            }
        }

        /// <summary>
        /// 所属菜单名称
        /// </summary>
        [Browsable(false)]
        public string ParentText
        {
            get
            {
                return _parentText;
            }
            set
            {
                _parentText = value;
            }
        }

        [Browsable(false)]
        public string MappingID
        {
            get
            {
                // Uses the program id read from cxid when present, otherwise the node's own ID.
                return string.IsNullOrEmpty(this._proId) ? this._id : this._proId;
            }
        }



        /// <summary>
        /// Raised by the Text setter only when the new text differs from the current text.
        /// </summary>
        public event EventHandler MenuTextChanged;

        /// <summary>
        /// 菜单名称
        /// </summary>
        [Category("I)属性"),
        ReadOnly(false),
        DisplayName("01.名称")]
        public string Text
        {
            get
            {
                return _text;
            }
            set
            {
                // Null skips the length check and can be stored; 80 characters are accepted, and
                // 81 throw before anything changes.
                if (value != null)
                {
                    if (value.Length > 80)
                    {
                        throw new Exception("输入字符过多，最大字符数80");
                    }
                }
                if (_text != value)
                {
                    _text = value;
                    // Load(DataRow) writes _text directly, so loading from a row does not raise
                    // this event.
                    if (MenuTextChanged != null) this.MenuTextChanged(this, new EventArgs());
                }
            }
        }
        [Browsable(false)]
        public bool Visited
        {
            get
            {
                return _visited;
            }
            set
            {
                _visited = value;
            }
        }

        /// <summary>
        /// 数字型的SQL值，非数字时为NULL
        /// </summary>
        static string SqlNumber(string value)
        {
            long n;
            // Any text long.TryParse accepts is echoed in parsed form, for example " 007" becomes
            // "7"; anything else, including null or empty, becomes the SQL literal NULL.
            return long.TryParse(value, out n) ? n.ToString() : "NULL";
        }

        /// <summary>
        /// 引号内的SQL文本，单引号转义
        /// </summary>
        static string SqlText(string value)
        {
            // Doubles each single quote so the value can sit between quotes, for example O'Neil
            // becomes O''Neil; null gives an empty string.
            return value == null ? string.Empty : value.Replace("'", "''");
        }

        /// <summary>
        /// Every column named below must exist in the row. Most columns map DBNull to an empty
        /// string, false or a default, but caidancixu is converted with no DBNull check and must
        /// fit an Int16.
        /// </summary>
        public void Load(DataRow row)
        {
            #region 字段解析
            this._text = Convert.ToString(row["caidanxiangming"]);
            this._id = Convert.ToString(row["id"]);
            this._parentID = Convert.ToString(row["fucaidanid"]);
            this._order = Convert.ToInt16(row["caidancixu"]);
            // Visible only when xianshi equals 1; DBNull or any other value means hidden.
            this._visible = (Convert.IsDBNull(row["xianshi"]) ? false : Convert.ToInt16(row["xianshi"]) == 1);
            this._nodeType = Convert.IsDBNull(row["nodeType"]) ? -1 : Convert.ToInt32(row["nodeType"]);
            this._url = Convert.IsDBNull(row["ZDYCX"]) ? string.Empty : Convert.ToString(row["ZDYCX"]);
            this._proId = Convert.IsDBNull(row["cxid"]) ? string.Empty : Convert.ToString(row["cxid"]);
            this._extendedProperty = this._proId;
            if (!Convert.IsDBNull(row["gid"]) && Convert.ToString(row["gid"]).Length > 0)
            {
                this._guid = Convert.ToString(row["gid"]);
            }
            else
            {
                this._guid = string.Empty;
            }
            this._storedIntProperty = Convert.IsDBNull(row["jlid"]) ? string.Empty : Convert.ToString(row["jlid"]);

            if (!Convert.IsDBNull(row["LastUpdated"]))
            {
                // Kept as text on a 24-hour clock to the minute, so seconds are dropped.
                this._lastEditedTime = Convert.ToDateTime(row["LastUpdated"]).ToString("yyyy-MM-dd HH:mm");
            }
            else
            {
                this._lastEditedTime = string.Empty;
            }
            // A DBNull nodeType (read as -1) or any negative value is inferred: no cxid gives
            // Folder and a cxid gives Program. MenuFactory.Create applies the same rule.
            if (_nodeType < 0)
            {
                if (Convert.IsDBNull(row["cxid"]))
                    _nodeType = (int)ObjectTypeEnum.Folder;
                else _nodeType = (int)ObjectTypeEnum.Program;
            }
            if (Convert.IsDBNull(row["sharers"])) _sharers = string.Empty;
            else _sharers = Convert.ToString(row["sharers"]);
            _defaultCondition = Convert.IsDBNull(row["cxtj"]) ? string.Empty : Convert.ToString(row["cxtj"]);

            _storedProperty = Convert.IsDBNull(row["CaiDanShuoMing"]) ? string.Empty : Convert.ToString(row["CaiDanShuoMing"]);
            _storedProperty2 = Convert.IsDBNull(row["RenYuanGuoLv"]) ? string.Empty : Convert.ToString(row["RenYuanGuoLv"]);
            this.ImageUrl = Convert.IsDBNull(row["imageUrl"]) ? string.Empty : Convert.ToString(row["imageUrl"]);
            #endregion
        }

        public void Load(string key)
        {
            // The bool from Load() is discarded, so an id with no row leaves every other field
            // unchanged.
            _id = key;
            Load();
        }
        /// <summary>
        /// 加载节点基本信息
        /// </summary>
        /// <returns></returns>
        public bool Load()
        {
            // The id passes through SqlNumber, so a non-numeric id yields "id=NULL", which matches
            // no row, and the method returns false.
            string sql = "select fucaidanid,caidanxiangming,caidancixu,xianshi,nodetype,cxid,id,gid,LastUpdated,Sharers,cxtj,ZDYCX,CaiDanShuoMing,RenYuanGuoLv,jlid,imageUrl from com_xtcdb where id=" + SqlNumber(this._id);
            try
            {
                DataTable tab = Common.dbOperator.ExecuteTable(sql);
                // If several rows match, only the first is used.
                if (tab.Rows.Count > 0)
                {
                    Load(tab.Rows[0]);
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }
        /// <summary>
        /// 运行此方法会自动更新LastEdited属性
        /// </summary>
        /// <returns></returns>
        public bool Save()
        {
            try
            {
                // A node with no order gets one after its siblings; MoveLast reads ParentID for
                // this.
                if (_order < 0)
                    this.MoveLast();
                // The GID is generated once, on the first save, and reused afterwards.
                if (string.IsNullOrEmpty(_guid))
                {
                    _guid = Common.GetGUID();
                }

                // Clone copies the cached table's columns without its rows, so the single new row
                // has the expected schema.
                DataTable tab = Common.dataManager.XTCDB.Clone();
                DataRow row = tab.NewRow();


                row["id"] = this._id;
                row["fucaidanid"] = this._parentID;
                row["caidanXiangMing"] = this._text;
                row["CaiDanCiXu"] = this._order;
                row["zdycx"] = (string.IsNullOrEmpty(this._url) ? DBNull.Value : (object)this._url);
                // Goes through the Visible getter, so types outside its list always save 0.
                row["xianShi"] = (this.Visible ? 1 : 0);
                row["nodeType"] = this._nodeType;
                row["gid"] = _guid;
                row["sharers"] = this.Sharers;
                // Stamped with local time on each save; LastEditedTime in memory is not refreshed
                // here.
                row["LastUpdated"] = DateTime.Now;
                row["cxtj"] = (string.IsNullOrEmpty(this._defaultCondition) ? DBNull.Value : (object)_defaultCondition);
                row["cxid"] = (string.IsNullOrEmpty(this._proId) ? DBNull.Value : (object)this._proId);

                row["CaiDanShuoMing"] = string.IsNullOrEmpty(this._storedProperty) ? DBNull.Value : (object)this._storedProperty;
                row["RenYuanGuoLv"] = string.IsNullOrEmpty(this._storedProperty2) ? DBNull.Value : (object)this._storedProperty2;
                row["jlid"] = string.IsNullOrEmpty(this._storedIntProperty) ? DBNull.Value : (object)this._storedIntProperty;


                row["imageUrl"] = string.IsNullOrEmpty(this.ImageUrl) ? DBNull.Value : (object)this.ImageUrl;

                tab.Rows.Add(row);
                // AcceptChanges marks the new row Unchanged before the table goes to Write, which
                // is keyed on id.
                tab.AcceptChanges();
                Common.dbOperator.Write(tab, "com_xtcdb", "id");
                return true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void Delete()
        {
            IList<string> sqlStrs = new List<string>();
            // Related rows are queued first and the node's own row last; the statements then run
            // in list order, one ExecuteNonQuery call each.
            switch ((ObjectTypeEnum)_nodeType)
            {
                case ObjectTypeEnum.Program:

                    // Program nodes read their cxid from the database rather than from _proId. If
                    // it is null, SqlNumber yields NULL and the four program deletes match
                    // nothing.
                    object objProId = Common.dbOperator.ExecuteScalar("select cxid from COM_XTCDB WHERE ID=" + SqlNumber(_id));
                    string proId = Convert.ToString(objProId);

                    sqlStrs.Add("delete from COM_ASPSJGL_ZB WHERE ID=" + SqlNumber(proId));
                    sqlStrs.Add("delete from COM_ASPSJGL_CB WHERE CXID=" + SqlNumber(proId));
                    sqlStrs.Add("delete from COM_ASPSJGL_GLCX WHERE CXID=" + SqlNumber(proId));
                    sqlStrs.Add("delete from COM_ASPSJGL_BT WHERE CXID=" + SqlNumber(proId));
                    break;
                case ObjectTypeEnum.Flow:
                    // Flow tables are keyed on the node's own id, compared as a number.
                    sqlStrs.Add("DELETE FROM COM_LCDYB WHERE LCID=" + SqlNumber(_id));
                    sqlStrs.Add("DELETE FROM COM_LCJDB WHERE LCID=" + SqlNumber(_id));
                    sqlStrs.Add("delete from COM_LCFZTJB where LCID=" + SqlNumber(_id));
                    sqlStrs.Add("delete from COM_LC_LJX_ZB where LCID=" + SqlNumber(_id));
                    sqlStrs.Add("DELETE FROM COM_LC_LJX_CB WHERE LCID=" + SqlNumber(_id));

                    break;
                case ObjectTypeEnum.Table:
                    // Table nodes match their id as quoted text, not as a number.
                    sqlStrs.Add("DELETE FROM COM_B02 WHERE C00='" + SqlText(_id) + "'");
                    sqlStrs.Add("delete from COM_Field_Role where entityid='" + SqlText(_id) + "'");
                    sqlStrs.Add("delete from COM_B01 WHERE C01='" + SqlText(_id) + "' or C03='" + SqlText(_id) + "'");
                    sqlStrs.Add("delete from COM_B03 where C01='" + SqlText(_id) + "'");
                    break;
                case ObjectTypeEnum.Folder: break;
                case ObjectTypeEnum.Report:
                    // Report rows are keyed on the GID, not the ID.
                    sqlStrs.Add("delete from COM_RPT_stats where id='" + SqlText(_guid) + "'");
                    sqlStrs.Add("delete from COM_RPT_datasets where id='" + SqlText(_guid) + "'");
                    sqlStrs.Add("delete from COM_RPT_controls where id='" + SqlText(_guid) + "'");
                    break;
                default:
                    break;
            }
            // Every type ends with its com_xtcdb row being deleted; Folder queues nothing else, so
            // rows whose parent it is stay in place.
            sqlStrs.Add("delete from COM_XTCDB where ID=" + SqlNumber(_id));
            foreach (string sql in sqlStrs)
            {
                Common.dbOperator.ExecuteNonQuery(sql);
            }
        }

        /// <summary>
        /// 将指定节点移动到父节点的末尾
        /// </summary>
        /// <returns></returns>
        public int MoveLast()
        {
            try
            {
                if (string.IsNullOrEmpty(_parentID))
                {
                    throw new Exception("父菜单ID未赋值！");
                }
                // Only siblings with node types 1, 3, 18 or 19 count toward the maximum.
                string sql = "select max(CaiDanCiXu) from COM_XTCDB WHERE nodeType in(1,3,18,19) and FUCaiDanID=" + SqlNumber(_parentID);
                object obj = Common.dbOperator.ExecuteScalar(sql);
                // A sibling maximum of 4 gives 5. A scalar that cannot convert lands in the catch
                // and gives 1, as does a missing ParentID, because its exception is thrown inside
                // the try.
                _order = Convert.ToInt16(obj) + 1;
                return _order;
            }
            catch
            {
                _order = 1;
                return _order;
            }
        }
    }


    /// <summary>
    /// Builds a node through the public setters, so the Text length limit applies. Unlike
    /// MenuNode.Load, it leaves GID, Url, timestamps, the stored properties and _proId unset, so
    /// MappingID falls back to ID.
    /// </summary>
    public static class MenuFactory
    {
        public static MenuNode Create(ObjectTypeEnum type)
        {
            return new MenuNode(type);
        }

        public static MenuNode Create(DataRow row)
        {
            // Same type inference as MenuNode.Load: a negative or DBNull type becomes Folder
            // without cxid and Program with one.
            int type = Convert.IsDBNull(row["nodeType"]) ? -1 : Convert.ToInt32(row["nodeType"]);
            if (type < 0)
            {
                if (Convert.IsDBNull(row["cxid"]))
                    type = (int)ObjectTypeEnum.Folder;
                else type = (int)ObjectTypeEnum.Program;
            }
            MenuNode node = new MenuNode((ObjectTypeEnum)type);
            node.Text = Convert.ToString(row["caidanxiangming"]);
            node.ID = Convert.ToString(row["id"]);
            node.ParentID = Convert.ToString(row["fucaidanid"]);
            node.Order = Convert.ToInt16(row["caidancixu"]);
            // Unlike Load, xianshi is converted with no DBNull check.
            node.Visible = (Convert.ToInt16(row["xianshi"]) == 1);
            node.ExtendedProperty = Convert.ToString(row["cxid"]);
            node.Sharers = Convert.IsDBNull(row["sharers"]) ? string.Empty : Convert.ToString(row["sharers"]);
            return node;
        }
    }
}
