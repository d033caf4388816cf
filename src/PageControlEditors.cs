/*
 * Supplies property-grid editors and converters for page control properties. Both working editors
 * open a modal dialog through the grid's editor service and return the new value only when it
 * closes with OK. On cancel, or when no service is available, the incoming value comes back
 * unchanged; ValueConfineEditor also requires an EditPageControl. The converters and
 * StatFieldEditor add nothing to their base classes.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace drateTra
{
    /// <summary>
    /// 样式编辑器：弹出StyleForm
    /// </summary>
    public class StyleEditor : UITypeEditor
    {
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            IWindowsFormsEditorService edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            if (edSvc != null)
            {
                using (StyleForm form = new StyleForm())
                {
                    // Convert.ToString turns a null value into an empty string, so the form never
                    // starts with null.
                    form.selectedValue = Convert.ToString(value);
                    if (edSvc.ShowDialog(form) == DialogResult.OK)
                    {
                        return form.selectedValue;
                    }
                }
            }
            return value;
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }
    }

    public class StyleConverter : StringConverter
    {
    }

    /// <summary>
    /// 取值范围编辑器：在属性表中编辑ValueConfine，返回其FormatString
    /// </summary>
    public class ValueConfineEditor : UITypeEditor
    {
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            IWindowsFormsEditorService edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            // context.Instance is the object the grid is editing; when it is not an
            // EditPageControl, the cast gives null and no dialog opens.
            EditPageControl control = context.Instance as EditPageControl;
            if (edSvc != null && control != null)
            {
                ValueConfine confine = new ValueConfine();
                // The confine is built from the control's field type and current format string and
                // edited in a nested grid. Only its FormatString goes back into the property.
                confine.DataType = control.FieldType;
                confine.FormatString = control.ValueConfine;
                using (Form form = new Form())
                {
                    PropertyGrid grid = new PropertyGrid();
                    grid.Dock = DockStyle.Fill;
                    grid.SelectedObject = confine;
                    Button ok = new Button();
                    ok.Text = "确定";
                    ok.Dock = DockStyle.Bottom;
                    // This DialogResult makes the button close the form with OK; closing the form
                    // any other way keeps the old value.
                    ok.DialogResult = DialogResult.OK;
                    form.Text = "取值范围";
                    form.Controls.Add(grid);
                    form.Controls.Add(ok);
                    form.AcceptButton = ok;
                    if (edSvc.ShowDialog(form) == DialogResult.OK)
                    {
                        return confine.FormatString;
                    }
                }
            }
            return value;
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }
    }

    public class ValueConfineConverter : StringConverter
    {
    }

    public class DefaultValueConverter : StringConverter
    {
    }

    public class StatFieldEditor : UITypeEditor
    {
    }

    public class StatFieldConverter : StringConverter
    {
    }
}
