/*
 * Adapts SelectWebProgramForm for a property grid. The editor opens the dialog modally, seeded
 * with the current value as MenuID, and returns the chosen MenuID on OK. The converter displays an
 * integer id as a caption built from the matching row in Common.dataManager.Business.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing.Design;
using System.Globalization;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace drateTra
{
    public class SubWebProgramEditor : UITypeEditor
    {

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            IWindowsFormsEditorService svc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            // Without the editor service the value is returned unchanged.
            if (svc != null)
            {
                using (SelectWebProgramForm form = new SelectWebProgramForm())
                {
                    // MultiSelect stays false, so a confirmed dialog yields a single id.
                    form.MenuID = Convert.ToString(value);
                    if (form.ShowDialog() == DialogResult.OK)
                    {
                        value = form.MenuID;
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

    public class SubWebProgramConverter : StringConverter
    {
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            return base.ConvertFrom(context, culture, value);
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (value is string)
            {
                // Only an integer id is placed into the filter expression; any other text is
                // shown as it is.
                if (Common.IsInt(value))
                {
                    // For "12", Select("id=12") is run and the first row is shown as
                    // "caidanxiangming(bt)". With no rows, it falls through to the base
                    // conversion, which shows the id itself.
                    DataRow[] rows = Common.dataManager.Business.Select("id=" + Convert.ToString(value), "");
                    if (rows.Length > 0)
                    {
                        return string.Format("{0}({1})", rows[0]["caidanxiangming"], rows[0]["bt"]);
                    }
                }
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
