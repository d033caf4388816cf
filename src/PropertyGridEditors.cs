using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel;
using System;

namespace drateTra
{
    /// <summary>
    /// 控件类型编辑器
    /// </summary>
    internal class ControlTypeEditor : UITypeEditor
    {
        /// <summary>
        /// 控件类型选择
        /// </summary>
        class DropDownListControl : ListBox
        {
            public DropDownListControl(IWindowsFormsEditorService iws)
            {
                _iws = iws;
                // Each entry shows the control name and keeps its key as a string. EditValue
                // parses that key back to a number.
                foreach (var item in SystemData.WebControls)
                {                    
                    Items.Add(new ListItem(item.Value, Convert.ToString(item.Key)));
                }
                this.DisplayMember = "Text";
                this.ValueMember = "Value";
                // A click closes the drop-down. The clicked entry is then the selection EditValue
                // reads.
                this.Click += new EventHandler(DropDownListControl_Click);
            }

            void DropDownListControl_Click(object sender, EventArgs e)
            {
                _iws.CloseDropDown();
            }
            private IWindowsFormsEditorService _iws;
        }

        /// <summary>
        /// 获取编辑器
        /// </summary>
        /// <param name="context"></param>
        /// <param name="provider"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        //编辑值
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // Without the editor service no drop-down can be shown, and the value is returned
            // unchanged.
            IWindowsFormsEditorService iws = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            if (iws != null)
            {
                DropDownListControl ddl = new DropDownListControl(iws);
                // Blocks until the drop-down closes.
                iws.DropDownControl(ddl);
                if (ddl.SelectedItem != null)
                {
                    // Closing without a selection falls through and keeps the old value.
                    return Convert.ToInt16(((ListItem)ddl.SelectedItem).Value);  // 在PropertyGrid.PropertyValueChanged事件的e.NewChangedValue
                }
            }
            return value;
        }

        /// <summary>
        /// 获取编辑器类型
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        // 编辑器类型
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;//设定为下拉式
        }
    }

    /// <summary>
    /// 控件类型转换
    /// </summary>
    internal class ControlTypeConverter : StringConverter
    {
        /// <summary>
        /// 是否转换标准值
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        // 指定类型转换器是否支持标准值集合，为true就支持 
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// 指定类型转换器是否支持指定上下文中从源类型到目的类型的转换
        /// </summary>
        /// <param name="context"></param>
        /// <param name="sourceType"></param>
        /// <returns></returns>
        // 指定类型转换器是否支持指定上下文中从源类型到目的类型的转换  
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // Returning false for every source type means text typed into the cell is not
            // converted. Values come only from the editor.
            return false;
        }

        /// <summary>
        /// 指定类型转换器是否支持指定上下文中从源类型到目的类型的转换
        /// </summary>
        /// <param name="context"></param>
        /// <param name="destinationType"></param>
        /// <returns></returns>
        // 指定类型转换器是否支持指定上下文中从源类型到目的类型的转换
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(string))//目标类型是不是字符串型
            {
                return true;
            }
            return base.CanConvertTo(context, destinationType);
        }

        /// <summary>
        /// 将给定值对象转换为此转换器的类型
        /// </summary>
        /// <param name="context"></param>
        /// <param name="culture"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            return base.ConvertFrom(context, culture, value);
        }

        /// <summary>
        /// 将给定值对象转换为指定目标类型
        /// </summary>
        /// <param name="context"></param>
        /// <param name="culture"></param>
        /// <param name="value"></param>
        /// <param name="destinationType"></param>
        /// <returns></returns>
        // 将给定值对象转换为指定目标类型
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            // Only a boxed int is mapped to its name. Any other type, including short, goes to the
            // base conversion.
            if (value != null && value is int)
            {
                int v;
                if (int.TryParse(Convert.ToString(value), out v))
                {
                    if (SystemData.WebControls.ContainsKey(v))
                    {
                        return SystemData.WebControls[v];
                    }
                    else
                    {
                        // An unknown key shows the name of key 1. If key 1 is absent, the lookup
                        // throws.
                        return SystemData.WebControls[1];
                    }
                }
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    /// <summary>
    /// 控件类型转换
    /// </summary>
    public class ControlTypeTextConverter : StringConverter
    {
        /// <summary>
        /// 是否支持转换
        /// </summary>
        /// <param name="context"></param>
        /// <param name="sourceType"></param>
        /// <returns></returns>
        // 指定类型转换器是否支持指定上下文中从源类型到目的类型的转换  
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return base.CanConvertFrom(context, sourceType);
        }

        /// <summary>
        /// 指定类型转换器是否支持指定上下文中从源类型到目的类型的转换
        /// </summary>
        /// <param name="context"></param>
        /// <param name="destinationType"></param>
        /// <returns></returns>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(string))//目标类型是不是字符串型
            {
                return true;
            }
            return base.CanConvertTo(context, destinationType);
        }

        /// <summary>
        /// 获取标准值选项
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        //转换器是否支持 标准值集合
        //返回值为true，则用户只能用下拉列表框来选择值
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// 获取标准值的列表
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        // 指定标准值的集合 
        public override System.ComponentModel.TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // The drop-down lists the names in WebControlArray. ConvertFrom passes a known name on
            // to sControlType, which takes names.
            return new System.ComponentModel.TypeConverter.StandardValuesCollection(SystemData.WebControlArray);
        }

        /// <summary>
        /// 设置值
        /// </summary>
        /// <param name="context"></param>
        /// <param name="culture"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            if (value is string)
            {
                var v = Convert.ToString(value);
                // A name with no match is passed to the base StringConverter, which returns the
                // string itself.
                if(SystemData.InvertedWebControls.ContainsKey(v))
                {
                    return v;
                }                    
            }
            return base.ConvertFrom(context, culture, value);
        }

        /// <summary>
        /// 转字符串值
        /// </summary>
        /// <param name="context"></param>
        /// <param name="culture"></param>
        /// <param name="value"></param>
        /// <param name="destinationType"></param>
        /// <returns></returns>
        // 将给定值对象转换为指定目标类型
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            int i = 0;
            // Any value whose string form is a known key is shown by name, so both boxed numbers
            // and digit strings map.
            if(value != null && int.TryParse(Convert.ToString(value), out i))
            {
                if (SystemData.WebControls.ContainsKey(i))
                {
                    return SystemData.WebControls[i];
                }
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        /// 获取选中项与对象是否匹配
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        // 指定类型转换器是否支持标准值集合，为true就支持  
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            // Only the listed names may be chosen, so the cell offers a fixed list rather than
            // free text.
            return true;
        }
    }
}
