/*
 * Defines a list-page control (Belongto 0) with search, merge and sort flags. Its only
 * ExtAttribute entry is a custom table-header string, and setting it also tells the owning program
 * whether a custom header is in use.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Xml;

namespace drateTra
{
 /// <summary>
 /// 列表控件定义
 /// </summary>
 [Serializable]
 public class ListPageControl : PageControl
 {
  #region 基本属性
  protected bool _isSearch;
  protected bool _isListSearch;
  protected bool _sortable;
  /// <summary>
  /// 是否合并单元格
  /// </summary>
  protected bool _isMerge = false;
  #endregion
  /// <summary>
  /// 构造函数
  /// </summary>
  public ListPageControl(IWebProgram owner)
  {
   // Marks this control as a list control, and takes a new control ID from the owner.
   m_belongto = 0;
   _ownerProgram = owner;
   _ctrlID = owner.GetNewControlID();
  }
  #region // 扩展属性
  [Category(b_expand_category_name), DisplayName("是否查询")]
  public bool IsSearch
  {
   get { return _isSearch; }
   set { _isSearch = value; }
  }
  
  [Category(b_expand_category_name), DisplayName("是否合并")]
  public bool IsMerge
  {
   get { return _isMerge; }
   set
   {
    _isMerge = value;
   }
  }
  
  [Category(b_expand_category_name), DisplayName("列表快捷查询")]
  public bool IsListSearch
  {
   get { return _isListSearch; }
   set { _isListSearch = value; }
  }
  
  [Category(b_expand_category_name), DisplayName("参与排序")]
  public bool Sortable
  {
   get { return _sortable; }
   set { _sortable = value; }
  }

  [Browsable(false)]
  public override string ExtAttribute
  {
   get
   {
    StringBuilder sb = new StringBuilder();
    // Stores Titles in CDATA inside a "titles" element.
    sb.AppendFormat("<titles><![CDATA[{0}]]></titles>", Titles);
    return sb.ToString();
   }
   set
   {
    if (!string.IsNullOrEmpty(value))
    {
     XmlDocument xmldoc = new XmlDocument();
     // Wraps the fragment in a temporary root so that sibling elements parse as one document.
     // Unlike EditPageControl, this match on "titles" is case-sensitive.
     xmldoc.LoadXml(string.Format("<_r>{0}</_r>", value));
     foreach (XmlNode xn in xmldoc.FirstChild.ChildNodes)
     {
      switch (xn.Name)
      {
       case "titles":
        Titles = xn.InnerText;
        break;
      }
     }

    }
   }
  }
  
  protected string _titles = string.Empty;
  /// <summary>
  /// 自定义列表头
  /// </summary>
  [Browsable(false)]
  [Description("自定义列表头,xml字符串")]
  public string Titles
  {
   get { return _titles; }
   set
   {
    _titles = value;
    // The owner's CustomTableHeader becomes true only when Titles has something other than tabs
    // and spaces. For example, " \t" gives false.
    _ownerProgram.CustomTableHeader = _titles.Trim('\t', ' ').Length > 0;
   }
  }

  public ListTableColumnHeader ColumnHader
  {
   get
   {
    // Each read builds a new ListTableColumnHeader around this control.
    return new ListTableColumnHeader(this);
   }
  }
  #endregion
 }
}
