/*
 * Abstract base for list and edit page controls. It holds the field binding, the control type,
 * limits and display settings, and shows them in a property grid through Category, DisplayName,
 * Browsable, Editor and TypeConverter attributes. Derived constructors set m_belongto, the owning
 * IWebProgram and the control ID. Several properties depend on the owner: table-name defaults,
 * ProID, DataSourceID and BrotherControls. Field bindings are kept as "table.field", and table or
 * field parts are split out on '.'. Extra settings travel through the derived ExtAttribute XML and
 * the JSON property.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Drawing.Design;
using drateTra;

namespace drateTra
{
 /// <summary>
 /// 数据录入控件的定制显示及定义
 /// </summary>
 [Serializable]
 public abstract class PageControl : IPageControl
 {
  #region 基本属性

  /// <summary>
  /// The Roman numeral prefixes (Ⅰ, Ⅱ, Ⅲ) make the grid's categories sort in that order. The
  /// numeric prefixes in DisplayName do the same for properties within a category.
  /// </summary>
  protected const string c_base_category_name = "Ⅰ基本属性";
  protected const string b_expand_category_name = "Ⅱ扩展属性";
  /// <summary>
  /// 控件ID
  /// </summary>
  protected int _ctrlID;
  /// <summary>
  /// 控件类型:1-文本框;2-复选框;3-下拉列表;4-单选按钮组;5-下拉树;6-日期时间;7-文本区域;8-数字框；9-图片 10-窗体图
  /// </summary>
  protected int _ctrlType = 1;
  /// <summary>
  /// 控件提示(前台标签名称)
  /// </summary>
  protected string _ctrlTitle = string.Empty;
  /// <summary>
  /// 对应数据库字段(控件取值字段;更新字段)
  /// 对数据库字段必须强制限制为绑定数据库表
  /// 如:_Sfs.SF_XH
  /// </summary>
  protected string _databaseField = string.Empty;
  /// <summary>
  /// 显示字段(查询字段;控件取值字段)
  /// 对缺省前缀的，应默认为取绑定表的同名字段
  /// 如:_Sfs.SF_XH
  /// </summary>
  protected string _displayField = string.Empty;
  /// <summary>
  /// 值字段-控件取值字段(更新字段)
  /// _DJH或_Sfs.DJH
  /// </summary>
  protected string _valueField = string.Empty;
  /// <summary>
  /// 控件取值范围；暂时形式如:'ʹ','ʹ';对于下拉控件，可以解析为SQL|书写为'ʹʹ'
  /// </summary>
  protected string _valueConfine = string.Empty;
  /// <summary>
  /// 字段类型:1-string;2-number;3-datetime
  /// </summary>
  protected int _dbFieldType = (int)DbFieldType.String;
  /// <summary>
  /// 统计方式
  /// </summary>
  protected string _stat = string.Empty;
  /// <summary>
  /// 允许空
  /// </summary>
  protected bool _allowNull = true;
  /// <summary>
  /// 最大长度
  /// </summary>
  protected int _maxLength = 0;
  /// <summary>
  /// 顺序
  /// </summary>
  protected int _order = -1;
  /// <summary>
  /// 样式
  /// </summary>
  protected string _style;
  /// <summary>
  /// 默认值
  /// </summary>
  protected string strDefaultValue;
  /// <summary>
  /// 取值字段过滤条件
  /// </summary>
  protected string _valueCondition_items = string.Empty;
  /// <summary>
  /// 取值字段过滤条件SQL
  /// </summary>
  protected string _valueCondition_value = string.Empty;
  /// <summary>
  /// 隐藏
  /// </summary>
  protected bool _isHidden;

  /// <summary>
  /// 参数项设置
  /// </summary>
  protected string _parameter;
  /// <summary>
  /// 是否已修改过
  /// </summary>
  protected bool _isModified = false;
  /// <summary>
  /// 顺序号
  /// </summary>
  protected int _ordinal = -1;

  /// <summary>
  /// Set by derived constructors. Reading Program-based members while it is null throws.
  /// </summary>
  protected IWebProgram _ownerProgram = null;
  #endregion
  /// <summary>
  /// 字段类型枚举
  /// </summary>
  public enum DbFieldType
  {
   /// <summary>
   /// 字符型
   /// </summary>
   String = 1,
   /// <summary>
   /// 数值型
   /// </summary>
   Number = 2,
   /// <summary>
   /// 日期型
   /// </summary>
   DateTime = 3
  }
  #region 外部可用属性相关
  /// <summary>
  /// Derived classes return and parse their own extra settings here as an XML fragment.
  /// </summary>
  [Browsable(false)]
  public abstract string ExtAttribute
  {
   get;
   set;
  }
  
  [Category(b_expand_category_name), DisplayName("13.扩展参数"), Browsable(true)]
  public string Parameter
  {
   get { return _parameter; }
   set
   {
    _parameter = value;
   }
  }
  
  [Category("Ⅲ其他"),ReadOnly(true)]
  public string ParameterDesc
  {
   get { return string.IsNullOrEmpty(_parameter)?"<Undefined>":_parameter;}
  }
  [Category("Ⅲ其他"),ReadOnly(true)]
  public bool IsModified
  {
   get { return _isModified;}
   set { _isModified = value; }
  }
  
  [Category(b_expand_category_name), DisplayName("08.隐藏")]
  public bool Hidden
  {
   get { return _isHidden; }
   set
   {
    _isHidden = value;
   }
  }
  
  [Category(c_base_category_name), DisplayName("次序"), Browsable(false)]
  public int Order
  {
   get { return _order; }
   set
   {
    _order = value;
    // Also resets Ordinal to 100 times the order, so Order 3 gives Ordinal 300.
    _ordinal = value*100;
   }
  }
  
  [Browsable(false)]
  public int Ordinal
  {
   // While _ordinal is still negative (its initial -1), Ordinal falls back to Order.
   get { return _ordinal<0?_order:_ordinal; }
   set { _ordinal = value; }
  }

  [Category(b_expand_category_name), DisplayName("09.默认值")]
  [TypeConverter(typeof(DefaultValueConverter))]
  public string DefaultValue
  {
   get { return strDefaultValue; }
   set
   {
    strDefaultValue = value;
   }
  }
  
  [Category(b_expand_category_name), DisplayName("10.样式")]
  [Editor(typeof(StyleEditor), typeof(UITypeEditor))]
  [TypeConverter(typeof(StyleConverter))]
  public string Style
  {
   get { return _style; }
   set
   {
    _style = value;
   }
  }
  
  [Category("Ⅲ其他"), Browsable(true)]
  public string Style2
  {
   get
   {
    return string.IsNullOrEmpty(_style)?"<Default>":_style;
   }
  }
  /// <summary>
  /// 所属:0-列表控件；1-编辑控件
  /// </summary>
  [Browsable(false)]
  public int Belongto
  {
   // Besides telling list controls from edit controls, this value chooses the UControlID prefix
   // and which sibling list BrotherControls returns.
   get { return m_belongto; }
  }
  /// <summary>
  /// 标识
  /// </summary>
  protected int m_belongto;
  
  [Category(c_base_category_name), DisplayName("统计方式"), Browsable(false)]
  [Editor(typeof(StatFieldEditor), typeof(UITypeEditor))]
  [TypeConverter(typeof(StatFieldConverter))]
  public string Stat
  {
   get { return _stat; }
   set
   {
    _stat = value;
   }
  }
  
  [Category("Ⅲ其他"),Browsable(true)]
  public string StatDesc
  {
   get { return string.IsNullOrEmpty(_stat)?"<Undefined>":_stat;}
  }
  
  [Category("只读属性"), DisplayName("字段类型"), Browsable(false)]
  public int ValueType
  {
   get { return _dbFieldType; }
   set
   {
    _dbFieldType = value;
   }
  }

  [Browsable(false),Description("程序中使用的临时属性")]
  public object ExtObj
  {
   get;
   set;
  }
  [Browsable(false), Description("程序中使用的临时属性")]
  public string ExtTag
  {
   get;
   set;
  }
  
  [Category(b_expand_category_name), DisplayName("14.字段类型"), Browsable(true)]
  public PageControl.DbFieldType FieldType
  {
   // Shares _dbFieldType with ValueType. An integer outside 1–3 set through ValueType comes back
   // here as an undefined enum value.
   get { return (DbFieldType)_dbFieldType; }
   set
   {
    try
    {
     _dbFieldType = (int)value;
    }
    catch
    {
     _dbFieldType = (int)DbFieldType.String;
    }
   }
  }
  
  public void SetFieldType(DbType type)
  {
   // Dates map to DateTime, and every numeric DbType, including bytes and unsigned integers, maps
   // to Number. Everything else, such as Boolean, Guid, Time or DateTimeOffset, becomes String.
   switch (type)
   {
    case DbType.Date:
    case DbType.DateTime:
    case DbType.DateTime2:
     FieldType = DbFieldType.DateTime;
     break;
    case DbType.Decimal:
    case DbType.Double:
    case DbType.Int16:
    case DbType.Int32:
    case DbType.Int64:
    case DbType.Single:
    case DbType.Currency:
    case DbType.VarNumeric:
    case DbType.Byte:
    case DbType.SByte:
    case DbType.UInt16:
    case DbType.UInt32:
    case DbType.UInt64:
     FieldType = DbFieldType.Number;
     break;
    default:
     FieldType = DbFieldType.String;
    break;
   }
  }

  [Category(c_base_category_name), DisplayName("05.值字段(更新字段)")]
  public string ValueField
  {
   get
   {
    // A value field equal to the stored display field is kept and reported as empty. For example,
    // with display "T.A", setting "T.A" stores "". The comparison uses _displayField itself, not
    // the DisplayField fallback.
    return _valueField == _displayField ? string.Empty : _valueField;
   }
   set
   {
    _valueField = value == _displayField ? string.Empty : value;
   }
  }
  
  [Category("Ⅲ其他"), Browsable(true),ReadOnly(true)]
  public string ValueFieldDesc
  {
   get { return string.IsNullOrEmpty(_valueField) ? "<Undefined>" : _valueField; }
  }
  
  [Category(c_base_category_name), DisplayName("04.显示字段(取值字段)")]
  public string DisplayField
  {
   // When no display field is set, the database field is used.
   get { return string.IsNullOrEmpty(_displayField) ? _databaseField : _displayField; }
   set
   {
    _displayField = value;
   }
  }

  [Browsable(false)]
  public string DisplayFieldTableName
  {
   get
   {
    try
    {
     // Takes the text before the first '.', so "T.A" gives "T". Without a dot, Substring throws,
     // and the catch returns an empty string.
     return DisplayField.Substring(0, DisplayField.IndexOf('.'));
    }
    catch
    {
     return string.Empty;
    }
   }
   set
   {
    // Rewrites only a name with exactly one dot, replacing the table part. For example, with
    // display empty and database "T.A", setting "U" stores "U.A" as the display field.
    string[] temp = DisplayField.Split('.');
    if (temp.Length == 2)
    {
     DisplayField = string.Format("{0}.{1}", value, temp[1]);
    }
   }
  }
  
  [Category(c_base_category_name), DisplayName("取值条件"),Description("取值字段过滤条件"), Browsable(false)]
  [Editor(typeof(QZZDTJEditor), typeof(UITypeEditor))]
  public string ReadValueCondition
  {
   get {
    string str = string.Empty;
    // Without items, only the value condition is returned. Otherwise both parts are joined as
    // "items:…;\n value:…", which is the form the setter parses back.
    if (string.IsNullOrEmpty(_valueCondition_items))
    {
     str = _valueCondition_value;
    }
    else
    {
     str = string.Format("items:{0};\n value:{1}",_valueCondition_items,_valueCondition_value);
    } 
    return str;
   }
   set
   {
    string str = string.IsNullOrEmpty(value) ? string.Empty : value;
    if (str.StartsWith("items:", StringComparison.CurrentCultureIgnoreCase))
    {
     // Splits on the "items:" and "value:" markers and trims trailing ';', ' ' and '\n'. For
     // example, "items:x;\n value:y" sets items "x" and value "y". Input without "items:" replaces
     // only the value and leaves the items as they were.
     string[] strTemp = str.Split(new string[] { "items:", "value:" }, StringSplitOptions.RemoveEmptyEntries);
     if (strTemp.Length >= 1) _valueCondition_items = strTemp[0].TrimEnd(';', ' ', '\n');
     if (strTemp.Length > 1) _valueCondition_value = strTemp[1].TrimEnd(';', ' ', '\n'); 
    }
    else
    {
     _valueCondition_value = str;
    }
   }
  }
  [Browsable(false)]
  public string ValueConditionItems
  {
   get { return _valueCondition_items; }
   set { _valueCondition_items = value; }
  }
  [Browsable(false)]
  public string ValueConditionValue
  {
   get { return _valueCondition_value; }
   set { _valueCondition_value = value; }
  }
  [Browsable(false),DisplayName("取值字段显示条件")]
  public string ValueDisplayCondition
  {
   get;
   set;
  }
  [Browsable(false)]
  public string ProID
  {
   get { return Program.ID; }
  }
  [Browsable(true), Category(c_base_category_name), DisplayName("00.控件ID")]
  public int ControlID
  {
   get { return _ctrlID; }
  }
  
  [Browsable(false)]
  public int MaxLength
  {
   get { return _maxLength; }
   // Negative lengths are stored as 0.
   set { _maxLength = value<0?0:value; }
  }
  
  [Category(c_base_category_name), DisplayName("02.控件类型")]
  [TypeConverter(typeof(ControlTypeTextConverter))]
  public string sControlType
  {
   get
   {
    // Looks up the type name in SystemData.WebControls, and an unknown number is shown with its
    // value.
    if (SystemData.WebControls.Keys.Contains(_ctrlType))
    {
     return SystemData.WebControls[_ctrlType];
    }
    else
    {
     return string.Format("未定义的控件类型:{0}", _ctrlType);
    }
   }
   set
   {

    // Reverse lookup by name, where the first matching key wins. An unmatched name resets the type
    // to 1, the text box.
    foreach (KeyValuePair<int, string> kvp in SystemData.WebControls)
    {
     if (kvp.Value == value)
     {
      _ctrlType = kvp.Key;
      return;
     }
    }
    _ctrlType = 1;
   }
  }

  [Browsable(false)]
  public int ControlType
  {
   get { return _ctrlType; }
   set
   {
    // Codes that are not keys of SystemData.WebControls reset to 1.
    if (SystemData.WebControls.ContainsKey(value))
    {
     _ctrlType = value;
    }
    else
    {
     _ctrlType = 1;
    }
   }
  }
  [Category(b_expand_category_name), DisplayName("06.允许空")]
  public bool AllowNull
  {
   get { return _allowNull; }
   set
   {
    _allowNull = value;
   }
  }
  [Browsable(false)]
  public string Desc
  {
  
   // Gives title and bound field, for example "Name[T.A]".
   get { return string.Format("{0}[{1}]", _ctrlTitle, _databaseField); }
  }
  
  [Category(c_base_category_name), DisplayName("01.控件描述")]
  public string ControlTitle
  {
   get { return _ctrlTitle; }
   set
   {
    _ctrlTitle = value;
   }
  }
  
  [Category(c_base_category_name), DisplayName("03.对应字段")]
  [Description("对应数据库字段名称")]
  public string DatabaseField
  {
   get { return _databaseField; }
   set
   {
    _databaseField = value;
    if (string.IsNullOrEmpty(_databaseField))
    {
     return;
    }
    // A name with a dot after the first character is kept as given.
    if (_databaseField.IndexOf('.') > 0)
    {
     return;
    }
    else if (!string.IsNullOrEmpty(value))
    {
     // A bare field name is qualified with the owner's list table only when the exact type is
     // ListPageControl. Any other type uses the edit table. For example, "A" on a list control
     // with table "T" becomes "T.A".
     string strTableName = GetType() == typeof(ListPageControl) ? Program.ListTableName : Program.EditTableName;
     _databaseField = string.Format("{0}.{1}", strTableName, value);
    }
   }
  }
  
  [Browsable(false)]
  public string DbField
  {
   get
   {
    // Returns the field part only when there are exactly two non-empty parts, so "T.A" gives "A"
    // and "A" gives "".
    string[] strTemp = _databaseField.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
    if (strTemp.Length == 2)
    {
     return strTemp[1];
    }
    else return string.Empty;
   }
  }
  
  [Browsable(false)]
  public string DbTable
  {
   get
   {
    // A value that does not split into two parts is returned whole as the table name. The setter
    // ignores such values.
    string[] strTemp = _databaseField.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
    if (strTemp.Length == 2)
    {
     return strTemp[0];
    }
    else return _databaseField;
   }
   set
   {
    string[] strTemp = _databaseField.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
    if (strTemp.Length == 2)
    {
     _databaseField = string.Format("{0}.{1}", value, strTemp[1]);
    }
   }
  }

  [Browsable(false)]
  public string UControlID
  {
   // Prefixes "a" for edit controls and "b" otherwise, so edit control 5 is "a5".
   get { return m_belongto == 1 ? ("a" + _ctrlID.ToString()) : ("b" + _ctrlID.ToString()); }
  }
  
  public void SetControlID(int id)
  {
   _ctrlID = id;
  }
  #endregion
  [Browsable(false)]
  public IWebProgram Program
  {
   get { return _ownerProgram; }
  }
  [Browsable(false)]
  public string DataSourceID
  {
   get { return _ownerProgram.DataSourceID; }
  }
     
  [Browsable(false)]
  public IList<IPageControl> BrotherControls
  {
   // Copies the owner's list or edit controls, chosen by m_belongto, into a new list on each call.
   // Changing the result does not alter the owner's collections.
   get
   {
    IList<IPageControl> brotherControls = new List<IPageControl>(); 
    if (m_belongto == 0)
    {
     foreach (PageControl c in Program.ListControls)
     {
      brotherControls.Add(c);
     } 
    }
    else
    {
     foreach (PageControl c in Program.EditControls)
     {
      brotherControls.Add(c);
     }
    }
    return brotherControls;
   }
  }
  #region CopyTo

  public void CopyTo(PageControl ctrl)
  {
   // DatabaseField goes through the target's setter, so a bare name is qualified with the target
   // owner's table. ValueField is set before DisplayField, so it is compared with the target's old
   // display field. Only these six settings are copied.
   ctrl.DatabaseField = DatabaseField;
   ctrl.ValueField = ValueField;
   ctrl.Style = Style;
   ctrl.ValueType = ValueType;
   ctrl.DisplayField = DisplayField;
   ctrl.ControlTitle = ControlTitle; 
  }
  #endregion
  #region IPageControl 成员

  public string JSON
  {
   get 
   {
    // Serializes the value, display and database fields, the combined read condition and the
    // display condition with JavaScriptSerializer.
    PageControlJsonObject json = new PageControlJsonObject()
    {
     GXZD = this.ValueField,
     QZZD = this.DisplayField,
     DYZD = this.DatabaseField,
     QZZDTJ = this.ReadValueCondition,
     QZZDXSTJ = this.ValueDisplayCondition
    };
    System.Web.Script.Serialization.JavaScriptSerializer serializer = new System.Web.Script.Serialization.JavaScriptSerializer();
    return serializer.Serialize(json);
   }
   set 
   {
    // Empty input is ignored. Of the deserialized members, only QZZDXSTJ is applied, and it goes
    // to ValueDisplayCondition.
    if (!string.IsNullOrEmpty(value))
    {
     System.Web.Script.Serialization.JavaScriptSerializer serializer = new System.Web.Script.Serialization.JavaScriptSerializer();
     PageControlJsonObject json = serializer.Deserialize<PageControlJsonObject>(value);
     this.ValueDisplayCondition = json.QZZDXSTJ;
    }
   }
  }

  #endregion
 }
}
