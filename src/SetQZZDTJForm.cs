/*
 * Edits a filter condition for a page control in a modal dialog. Table names come from the data
 * source picked by connectionId, and field lists come from the chosen tables. The And/Or buttons
 * append clauses to the condition text. While the dialog is open, placeholders for sibling
 * controls appear as <#ControlTitle#>; on OK they are turned back into <#ControlID#>. QZZDTJEditor
 * opens the dialog from a property grid and sets Control and connectionId before ShowDialog,
 * because Load and Init dereference both.
 */
using altaTec.Data;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Design;
using System.Text;
using System.Windows.Forms;
using System.Windows.Forms.Design;


namespace drateTra
{
    public class SetQZZDTJForm : Form
    {
        /// <summary>
        /// The control whose property is being edited. Its BrotherControls supply the placeholder
        /// mapping and its DisplayField supplies the default field, so it must be set before the
        /// form loads.
        /// </summary>
        public IPageControl Control = null;
        private Button button1;
        private Button button2;
        private GroupBox groupBox1;
        private ComboBox cmbFH;
        private ComboBox cmbField2;
        private ComboBox cmbTable1;
        private ComboBox cmbField1;
        private ComboBox cmbTable2;
        private TextBox textBox1;
        private Button btnAnd;
        private Button btnOr;
        private Button btnClear;
        /// <summary>
        /// Holds the condition in ID form on the way in and the way out; only textBox1 holds the
        /// title form.
        /// </summary>
        public String SelectedValue { get; set; }
        /// <summary>
        /// Falls back to Control.DisplayField when unset. Init takes the text before the first dot
        /// as a table name, for example "orders.amount" gives "orders". A leading dot or no dot
        /// selects no table.
        /// </summary>
        public String ValueMemberField {

            get
            {
                return string.IsNullOrEmpty(_valueMemberField) ? Control.DisplayField : _valueMemberField;
            }
            set
            {
                _valueMemberField = value;
            }
        }
        /// <summary>
        /// Key into Common.dbConnManager.dbOperatorList, used by both Init and LoadFields.
        /// </summary>
        public String connectionId = "0";
        private String _valueMemberField = string.Empty;
        private System.ComponentModel.IContainer components = null;

        public SetQZZDTJForm()
        {
            InitializeComponent();

            // These handlers matter during Init: setting cmbTable1.SelectedIndex runs LoadFields
            // at once, so cmbField1 is filled before Init looks for DisplayField in it.
            this.cmbTable1.SelectedIndexChanged += new EventHandler(cmbTable1_SelectedIndexChanged);
            this.cmbTable2.SelectedIndexChanged += new EventHandler(cmbTable2_SelectedIndexChanged);
        }

        private void SetQZZDTJForm_Load(object sender, EventArgs e)
        {
            Common.LocateButton(this, new Button[] { this.button1, this.button2 });
            StringBuilder sb = new StringBuilder(this.SelectedValue);
            // Mapping runs only when "#>" appears after position 0. Each sibling's "<#ID#>"
            // becomes "<#Title#>", for example "<#c12#>" becomes "<#Name#>".
            if (sb.Length > 0 && this.SelectedValue.IndexOf(@"#>") > 0)
            {
                foreach (PageControl pc in this.Control.BrotherControls)
                {
                    sb.Replace(string.Format(@"<#{0}#>", pc.ControlID), string.Format(@"<#{0}#>", pc.ControlTitle));
                }
            }
            this.textBox1.Text = sb.ToString();
            // Runs after the text is set, so any error dialog from Init leaves the condition text
            // in place.
            Init();
        }
        private void LoadFields(string tabName, ComboBox cmb)
        {
            try
            {
                // "where 1>2" returns no rows but does return the column schema. tabName goes into
                // the SQL as it stands.
                DataTable list = Common.dbConnManager.dbOperatorList[connectionId].ExecuteTable(string.Format( "select * from {0} where 1>2",tabName));
                cmb.Items.Clear();
                foreach (DataColumn c in list.Columns)
                {
                    // The text reads "table.column" and the value is the .NET type name, such as
                    // "String". Add uses this value to decide whether to quote.
                    ListItem li = new ListItem(tabName + "." + c.ColumnName, c.DataType.Name);
                    cmb.Items.Add(li);
                }
                cmb.DisplayMember = "Text";
                cmb.ValueMember = "Value";
                if (cmb.Items.Count > 0)
                {
                    cmb.SelectedIndex = 0;
                }
            }
            catch (Exception ex)
            {
                // If the query throws, Clear has not run yet, so the combo keeps its previous
                // items.
                Common.ShowErrorDialog(ex.Message);
            }
        }

        void cmbTable1_SelectedIndexChanged(object sender, EventArgs e)
        {
            LoadFields(cmbTable1.Text, cmbField1);
        }

        void cmbTable2_SelectedIndexChanged(object sender, EventArgs e)
        {
            // LoadFields clears cmbField2 and fills it with columns, then LoadColumns appends the
            // placeholders after them.
            LoadFields(cmbTable2.Text, cmbField2);
            LoadColumns();
        }

        private void LoadColumns()
        {
            // Appends without clearing, so each caller must clear first: Init clears directly, and
            // the cmbTable2 path clears through LoadFields.
            this.cmbField2.Items.AddRange(new object[] {
            @"<#session.userid#>",
            @"<#session.usercnname#>",
            @"<#session.subco_list#>",
            @"<#session.subco#>",
            @"<#session.subco_n#>",
            @"<#session.subdept#>"});
       

            foreach (PageControl pc in Control.BrotherControls)
            {
                // Leaves the edited control out, so a condition cannot refer to its own value.
                if (this.Control.ControlID != pc.ControlID)
                {
                    this.cmbField2.Items.Add(string.Format(@"<#{0}#>", pc.ControlTitle));
                
                }
            }
        }

        private void button2_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void button1_Click(object sender, EventArgs e)
        {
            // Reverses the Load mapping by replacing each sibling's "<#Title#>" with "<#ID#>"
            // before the text is stored in SelectedValue.
            StringBuilder sb = new StringBuilder(textBox1.Text);
            if (sb.ToString().IndexOf(@"<#") >= 0)
            {
                foreach (PageControl pc in this.Control.BrotherControls)
                {
                    sb.Replace(string.Format(@"<#{0}#>", pc.ControlTitle), string.Format(@"<#{0}#>", pc.ControlID));
                }
            }
            this.SelectedValue = sb.ToString();
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void btnClear_Click(object sender, EventArgs e)
        {
            // Only a Yes answer clears the text; No leaves it unchanged.
            if (System.Windows.Forms.MessageBox.Show("确定清除条件吗？", "提示", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
            {
                this.textBox1.Text = string.Empty;
            }
        }

        private void Init()
        {
            // Clearing first keeps items from doubling if Init runs again.
            this.cmbTable1.Items.Clear();
            this.cmbTable2.Items.Clear();
            this.cmbField1.Items.Clear();
            this.cmbField2.Items.Clear();

            try
            {
                eDbOperator dbOperator = Common.dbConnManager.dbOperatorList[connectionId];
                DataTable dt = dbOperator.GetDbObjects();
                // The first column of each row is used as the table name, and both table combos
                // get the same list.
                foreach (DataRow dr in dt.Rows)
                {
                    this.cmbTable1.Items.Add(Convert.ToString(dr[0]));
                    this.cmbTable2.Items.Add(Convert.ToString(dr[0]));
                }
                // Setting SelectedIndex below triggers the field load for cmbField1 through the
                // event hooked in the constructor.
                if (ValueMemberField.IndexOf('.') > 0)
                {
                    string mayTable = ValueMemberField.Substring(0, ValueMemberField.IndexOf('.'));
                    for (int i = 0; i < cmbTable1.Items.Count; i++)
                    {
                        if (cmbTable1.Items[i].ToString() == mayTable)
                        {
                            cmbTable1.SelectedIndex = i;
                            break;
                        }
                    }
                }
                // Fills cmbField2 with placeholders even when no second table is chosen.
                LoadColumns();
                for (int i = 0; i < cmbField1.Items.Count; i++)
                {
                    // Compares the full "table.column" text with DisplayField. If no table was
                    // matched, cmbField1 is empty and nothing is selected.
                    if ((cmbField1.Items[i] as ListItem).Text == Control.DisplayField)
                    {
                        cmbField1.SelectedIndex = i;
                        break;
                    }
                }
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void btnAnd_Click(object sender, EventArgs e)
        {
            Add("and");
        }

        private void btnOr_Click(object sender, EventArgs e)
        {
            Add("or");
        }

        /// <summary>
        /// Appends one clause to the condition text, joined by the conjunction only when text is
        /// already present. With "a.name", like and "abc" the clause reads a.name like '%abc%'.
        /// </summary>
        private void Add(string conjunction)
        {
            string field = this.cmbField1.Text;
            string value = this.cmbField2.Text;
            string op = this.cmbFH.Text.Trim();
            // With no left-hand field, the click does nothing.
            if (string.IsNullOrEmpty(field))
            {
                return;
            }
            StringBuilder sb = new StringBuilder();
            sb.Append(textBox1.Text.Trim());
            if (sb.Length > 0)
            {
                // The conjunction goes in only when text already exists, so the first clause has
                // no leading "and".
                sb.Append(" ").Append(conjunction).Append(" ");
            }
            if (op.Equals("like", StringComparison.CurrentCultureIgnoreCase))
            {
                sb.AppendFormat("{0} {1} '%{2}%'", field, op, value);
            }
            else if ((cmbField1.SelectedItem as ListItem)?.Value == "String")
            {
                // Quotes only when the selected item's type is "String". Text typed by hand has no
                // SelectedItem and is left unquoted: "a.id", "=", "5" gives a.id = 5.
                sb.AppendFormat("{0} {1} '{2}'", field, op, value);
            }
            else
            {
                sb.AppendFormat("{0} {1} {2}", field, op, value);
            }
            textBox1.Text = sb.ToString();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout and wires the button Click handlers and the Load handler. The table
        /// combos are wired in the constructor instead.
        /// </summary>
        private void InitializeComponent()
        {
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.btnAnd = new System.Windows.Forms.Button();
            this.btnOr = new System.Windows.Forms.Button();
            this.btnClear = new System.Windows.Forms.Button();
            this.cmbFH = new System.Windows.Forms.ComboBox();
            this.cmbField2 = new System.Windows.Forms.ComboBox();
            this.cmbTable1 = new System.Windows.Forms.ComboBox();
            this.cmbField1 = new System.Windows.Forms.ComboBox();
            this.cmbTable2 = new System.Windows.Forms.ComboBox();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(243, 236);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 23);
            this.button1.TabIndex = 0;
            this.button1.Text = "确定";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // button2
            // 
            this.button2.Location = new System.Drawing.Point(334, 236);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(75, 23);
            this.button2.TabIndex = 1;
            this.button2.Text = "取消";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.textBox1);
            this.groupBox1.Controls.Add(this.btnAnd);
            this.groupBox1.Controls.Add(this.btnOr);
            this.groupBox1.Controls.Add(this.btnClear);
            this.groupBox1.Controls.Add(this.cmbFH);
            this.groupBox1.Controls.Add(this.cmbField2);
            this.groupBox1.Controls.Add(this.cmbTable1);
            this.groupBox1.Controls.Add(this.cmbField1);
            this.groupBox1.Controls.Add(this.cmbTable2);
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBox1.Location = new System.Drawing.Point(3, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new System.Windows.Forms.Padding(6);
            this.groupBox1.Size = new System.Drawing.Size(441, 230);
            this.groupBox1.TabIndex = 2;
            this.groupBox1.TabStop = false;
            // 
            // textBox1
            // 
            this.textBox1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.textBox1.Location = new System.Drawing.Point(6, 90);
            this.textBox1.Multiline = true;
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(429, 134);
            this.textBox1.TabIndex = 8;
            // 
            // btnAnd
            // 
            this.btnAnd.Location = new System.Drawing.Point(6, 64);
            this.btnAnd.Name = "btnAnd";
            this.btnAnd.Size = new System.Drawing.Size(97, 23);
            this.btnAnd.TabIndex = 7;
            this.btnAnd.Text = "条件中加入And";
            this.btnAnd.UseVisualStyleBackColor = true;
            this.btnAnd.Click += new System.EventHandler(this.btnAnd_Click);
            // 
            // btnOr
            // 
            this.btnOr.Location = new System.Drawing.Point(114, 64);
            this.btnOr.Name = "btnOr";
            this.btnOr.Size = new System.Drawing.Size(97, 23);
            this.btnOr.TabIndex = 6;
            this.btnOr.Text = "条件中加入Or";
            this.btnOr.UseVisualStyleBackColor = true;
            this.btnOr.Click += new System.EventHandler(this.btnOr_Click);
            // 
            // btnClear
            // 
            this.btnClear.Location = new System.Drawing.Point(221, 64);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new System.Drawing.Size(97, 23);
            this.btnClear.TabIndex = 5;
            this.btnClear.Text = "清除条件";
            this.btnClear.UseVisualStyleBackColor = true;
            this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
            // 
            // cmbFH
            // 
            this.cmbFH.FormattingEnabled = true;
            this.cmbFH.Items.AddRange(new object[] {
            "=",
            ">",
            ">=",
            "<",
            "<=",
            "<>",
            "like"});
            this.cmbFH.Location = new System.Drawing.Point(377, 64);
            this.cmbFH.Name = "cmbFH";
            this.cmbFH.Size = new System.Drawing.Size(59, 20);
            this.cmbFH.TabIndex = 4;
            this.cmbFH.Text = "=";
            // 
            // cmbField2
            // 
            this.cmbField2.FormattingEnabled = true;
            this.cmbField2.Location = new System.Drawing.Point(226, 38);
            this.cmbField2.Name = "cmbField2";
            this.cmbField2.Size = new System.Drawing.Size(210, 20);
            this.cmbField2.TabIndex = 3;
            // 
            // cmbTable1
            // 
            this.cmbTable1.FormattingEnabled = true;
            this.cmbTable1.Location = new System.Drawing.Point(6, 12);
            this.cmbTable1.Name = "cmbTable1";
            this.cmbTable1.Size = new System.Drawing.Size(210, 20);
            this.cmbTable1.TabIndex = 2;
            // 
            // cmbField1
            // 
            this.cmbField1.FormattingEnabled = true;
            this.cmbField1.Location = new System.Drawing.Point(6, 38);
            this.cmbField1.Name = "cmbField1";
            this.cmbField1.Size = new System.Drawing.Size(210, 20);
            this.cmbField1.TabIndex = 1;
            // 
            // cmbTable2
            // 
            this.cmbTable2.FormattingEnabled = true;
            this.cmbTable2.Location = new System.Drawing.Point(226, 12);
            this.cmbTable2.Name = "cmbTable2";
            this.cmbTable2.Size = new System.Drawing.Size(210, 20);
            this.cmbTable2.TabIndex = 0;
            // 
            // SetQZZDTJForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(447, 275);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SetQZZDTJForm";
            this.Padding = new System.Windows.Forms.Padding(3, 0, 3, 3);
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "取值条件";
            this.Load += new System.EventHandler(this.SetQZZDTJForm_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
        }
    }

    /// <summary>
    /// Property-grid editor that shows SetQZZDTJForm modally and returns the edited condition text.
    /// </summary>
    class QZZDTJEditor : UITypeEditor
    {
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // Without the editor service, the dialog is not shown and the value comes back
            // unchanged.
            IWindowsFormsEditorService edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            if (edSvc != null)
            {
                using (SetQZZDTJForm dlg = new SetQZZDTJForm())
                {
                    dlg.SelectedValue = Convert.ToString(value);
                    dlg.StartPosition = FormStartPosition.CenterParent;
                    dlg.Text = "取值字段条件";

                    // The data source comes from the program that owns the edited control.
                    dlg.connectionId = ((PageControl)context.Instance).Program.DataSourceID;
                    dlg.Control = context.Instance as PageControl;
                    // On Cancel or close, the code falls through and returns the original value.
                    if (dlg.ShowDialog() == DialogResult.OK)
                    {
                        return dlg.SelectedValue;
                    }
                }
            }
            return value;
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // Modal style makes the grid show an ellipsis button that calls EditValue.
            return UITypeEditorEditStyle.Modal;
        }
    }
}
