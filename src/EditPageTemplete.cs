/*
 * Describes one edit-page template as a RootObject. It holds an ID, a template file name, a
 * display name, and the HTML and style text, the last two hidden from the property grid. FileName
 * and Text report their changes through the inherited RunPropertyValueChangedEvent.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace drateTra
{
    /// <summary>
    /// 编辑页面模版
    /// </summary>
    public class EditPageTemplete : RootObject
    {
        /// <summary>
        /// 编辑页面模版对象
        /// </summary>
        public EditPageTemplete()
        {
            // Inherited flag, set to false when each template is created.
            this._modifyStatusEnabled = false;
        }

        private string _fileName = string.Empty;
        private string _text = string.Empty;

        /// <summary>
        /// 编号ID
        /// </summary>
        [ReadOnly(true)]
        public string ID { get; set; }

        /// <summary>
        /// 模版文件
        /// </summary>
        [DisplayName("模版文件")]
        public string FileName
        {
            get
            {
                return _fileName;
            }
            set
            {
                // A null or empty name throws before the field changes or any event fires.
                if (string.IsNullOrEmpty(value))
                {
                    throw new Exception("文件名不能为空！");
                }
                // The old value is captured before the assignment, so handlers receive both the
                // old and the new file name.
                RootObjectValueChangedEventArgs e = new RootObjectValueChangedEventArgs();
                e.OldValue = _fileName;
                _fileName = value;
                e.NewValue = value;
                e.PropertyName = "FileName";
                RunPropertyValueChangedEvent(e);
            }
        }

        /// <summary>
        /// 模版名称
        /// </summary>
        [DisplayName("模版名称")]
        public string Text
        {
            get
            {
                return _text;
            }
            set
            {
                _text = value;
                // Passes null rather than event arguments, so handlers get no property name or
                // values for this change.
                RunPropertyValueChangedEvent(null);
            }
        }

        /// <summary>
        /// 模版HTML代码
        /// </summary>
        [Browsable(false)]
        public string Html { get; set; }

        /// <summary>
        /// 模版样式
        /// </summary>
        [Browsable(false)]
        public string TempleteString { get; set; }
    }
}
