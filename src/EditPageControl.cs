/*
 * Defines an edit-form control that belongs to the edit group (Belongto 1). It adds read-only
 * settings and packs its read-only condition into the ExtAttribute XML fragment.
 */
using System;
using System.Xml;
using System.Text;
using System.ComponentModel;
using System.Drawing.Design;

namespace drateTra
{
 /// <summary>
 /// 编辑控件定义
 /// </summary>
 [Serializable]
 public class EditPageControl : PageControl
 {
  #region 基本属性
  
  protected bool _readOnly;
  
  [Category(b_expand_category_name), DisplayName("07.只读")]
  public bool ReadOnly
  {
   get { return _readOnly; }
   set
   {
    _readOnly = value;
   }
  }
  protected string m_tag;
  [Category(b_expand_category_name), DisplayName("12.标签名称")]
  public string Tag
  {
   get { return m_tag; }
   set { m_tag = value; }
  }
  #endregion
  public EditPageControl(IWebProgram owner)
  {
   // Marks this control as an edit control, and takes a new control ID from the owner, so owner
   // must not be null.
   m_belongto = 1;
   _ownerProgram = owner;
   _ctrlID = owner.GetNewControlID();
  }
  [Category(b_expand_category_name), DisplayName("11.取值范围")]
  [Editor(typeof(ValueConfineEditor), typeof(UITypeEditor))]
  [TypeConverter(typeof(ValueConfineConverter))]
  public string ValueConfineDesc
  {
   // Shares _valueConfine with ValueConfine and shows "<Undefined>" only in the property grid when
   // the value is empty.
   get { return string.IsNullOrEmpty(_valueConfine) ? "<Undefined>" : _valueConfine; }
   set { _valueConfine = value; }
 }
  [Browsable(false)]
  public string ValueConfine
  {
   get{  return _valueConfine; }
   set { _valueConfine = value; }
  }
  [DisplayName("只读条件")]
  public string ReadonlyCondition
  {
   get;
   set;
  }

  [Browsable(false)]
  public override string ExtAttribute
  {
   get
   {
    StringBuilder sb = new StringBuilder();
    // Wraps the condition in CDATA so that SQL-like text with '<' or '&' survives as element text.
    sb.AppendFormat("<ro_cond><![CDATA[{0}]]></ro_cond>", ReadonlyCondition);
    return sb.ToString();
   }
   set
   {
    // An empty value leaves ReadonlyCondition unchanged.
    if (string.IsNullOrEmpty(value))
     return;
    System.Xml.XmlReader returnReader = System.Xml.XmlReader.Create(new System.IO.StringReader(value));
    while (returnReader.Read())
    {
     if (returnReader.IsStartElement())
     {
      // Element names are matched case-insensitively, so "RO_COND" is read as well.
      switch (returnReader.Name.ToLower())
      {
       case "ro_cond":
        ReadonlyCondition = returnReader.ReadString();
        break;
      }
     }
    }
   }
  }
 }
}
