/*
 * Dialog for editing one value in one of two forms: a "table.field" reference picked from the
 * tables and columns of the connection keyed by connectionId, or a comma-separated list of
 * enumerated values. Before showing it, callers set SelectedValue, connectionId, Control and Text.
 * Load uses the title and the value to choose the tab, then Init fills the table list. On OK, the
 * active tab decides what is written back to SelectedValue, and on the field tab the condition
 * text is also written to Control. The condition link opens SetQZZDTJForm and copies its result
 * into txtCondition only.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Data;

namespace drateTra
{
    public class SetQZZDForm : Form
    {
        /// <summary>
        /// Optional. When set, Load reads ValueConditionValue into txtCondition, OK writes
        /// txtCondition back to ReadValueCondition, and the instance is handed on to the condition
        /// dialog.
        /// </summary>
        public IPageControl Control;

        private TabControl tabControl1;
        private TabPage tabPage1;
        private TabPage tabPage2;
        private Button button1;
        private Button button2;
        private TextBox txtValue2;
        private TextBox txtValue1;
        private Label label3;
        private GroupBox groupBox1;
        private Label label2;
        private Label label1;
        private ListBox lstField;
        private ComboBox cmbTables;
        private Label label4;
        private LinkLabel linkLabel2;
        private LinkLabel linkLabel1;
        private LinkLabel linkLabel3;
        private TextBox txtCondition;
        private LinkLabel lnkQZTJ;

        private IContainer components = null;

        public SetQZZDForm()
        {
            InitializeComponent();

            this.cmbTables.Click +=new EventHandler(cmbTables_Click);
            this.cmbTables.SelectedIndexChanged += new EventHandler(cmbTables_SelectedIndexChanged);
            this.lstField.SelectedValueChanged += new EventHandler(lstField_SelectedValueChanged);
        }

        /// <summary>
        /// Holds both input and result: "table.field" on the first tab, or a comma-separated list
        /// on the second.
        /// </summary>
        public string SelectedValue
        {
            get;
            set;
        }

        /// <summary>
        /// Key into Common.dbConnManager.dbOperatorList, used by Init, LoadFields and the condition
        /// dialog.
        /// </summary>
        public string connectionId = "0";

        private void button2_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void button1_Click(object sender, EventArgs e)
        {
            if (tabControl1.SelectedIndex == 0)
            {
                SelectedValue = txtValue1.Text.Trim();
                if (this.Control != null)
                {
                    // The condition is stored only from the first tab and only when Control is
                    // set. Confirming on the list tab leaves the condition as it was.
                    Control.ReadValueCondition = txtCondition.Text.Trim();
                }
            }
            else if (tabControl1.SelectedIndex == 1)
            {
                // Full-width commas become ASCII commas, so "1，2" is saved as "1,2".
                SelectedValue = txtValue2.Text.Trim().Replace('，', ',');
            }

            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void SetQZZDForm_Load(object sender, EventArgs e)
        {
            Common.LocateButton(this, button1, button2);

            // Normalises null to empty so the IndexOf and Split calls below always have a string.
            if (string.IsNullOrEmpty(SelectedValue))
            {
                SelectedValue = string.Empty;
            }

            // When the title contains this marker, both tabs stay. A comma after the first
            // character picks the list tab ("1,2" goes to tab 1, "T.F" to tab 0); a comma at index
            // 0 does not.
            if (this.Text.IndexOf("取值") >= 0)
            {
                if (SelectedValue.IndexOf(',') > 0)
                {
                    tabControl1.SelectedIndex = 1;

                    txtValue2.Text = SelectedValue;
                }
                else
                {
                    tabControl1.SelectedIndex = 0;

                    txtValue1.Text = SelectedValue;
                }
            }
            else
            {
                tabControl1.SelectedIndex = 0;
                // Detaching the page removes it from tabControl1, so button1_Click can only see
                // index 0 here. The condition editor is also locked.
                tabControl1.TabPages[1].Parent = null;
                txtValue1.Text = SelectedValue;

                this.lnkQZTJ.Enabled = false;
                this.txtCondition.ReadOnly = true;
            }

            label3.Text = string.Format("{0}：", this.Text);
            if (this.Control != null)
            {
                txtCondition.Text = Control.ValueConditionValue;
            }

            // Runs after SelectedValue is settled because Init splits it to preselect a table.
            Init();
            button2.Focus();
        }

        private void Init()
        {
            try
            {
                cmbTables.Items.Clear();
                lstField.Items.Clear();

                // Any failure here is swallowed, leaving the table list empty without a message.
                altaTec.Data.eDbOperator dbOperator = Common.dbConnManager.dbOperatorList[connectionId];

                string[] tabNames = dbOperator.GetTables();

                foreach (string s in tabNames)
                {
                    cmbTables.Items.Add(s);
                }

                // 对已有字段分解
                string[] parts = SelectedValue.Split(new char[] { '.' });
                // Only a value with exactly one dot preselects a table: "T.F" sets the text "T",
                // while "a.b.c" or "T" selects nothing.
                if (parts.Length == 2)
                {
                    cmbTables.Text = parts[0];
                }
            }
            catch
            {
            }
        }

        private void LoadFields(string tabName)
        {
            try
            {
                // Names not in the table list are ignored. The query reads the whole table only to
                // take its column names from the DataTable schema.
                if (!cmbTables.Items.Contains(tabName))
                {
                    return;
                }

                DataTable data = Common.dbConnManager.dbOperatorList[connectionId].ExecuteTable("select * from " + tabName);

                lstField.Items.Clear();

                foreach (DataColumn c in data.Columns)
                {
                    lstField.Items.Add(c.ColumnName);
                }
            }
            catch (Exception ex)
            {
                Common.ShowErrorDialog(ex.Message);
            }
        }

        void cmbTables_SelectedIndexChanged(object sender, EventArgs e)
        {
            LoadFields(cmbTables.Text);
        }

        void cmbTables_Click(object sender, EventArgs e)
        {
        }

        private void lstField_SelectedValueChanged(object sender, EventArgs e)
        {
            // Rebuilds the first-tab value from the current table text and the chosen field,
            // overwriting any text typed there.
            txtValue1.Text = string.Format("{0}.{1}", cmbTables.Text, lstField.Text);
        }

        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            StringBuilder sb = new StringBuilder();
            // For current year Y this gives Y-5 through Y+10, sixteen values, and the trailing
            // comma is trimmed below.
            for (int i = DateTime.Today.Year - 5; i <= DateTime.Today.Year + 10; i++)
            {
                sb.Append(i).Append(",");
            }

            if (txtValue2.Text.Trim().Length > 0)
            {
                // Existing list text is replaced only when the question dialog returns OK; the
                // month and fixed-pair links follow the same rule.
                if (Common.ShowQuestionDialog("覆盖现有值吗？") == DialogResult.OK)
                {
                    txtValue2.Text = sb.ToString().TrimEnd(new char[] { ',' });
                }
            }
            else
            {
                txtValue2.Text = sb.ToString().TrimEnd(new char[] { ',' });
            }
        }

        private void linkLabel2_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            StringBuilder sb = new StringBuilder();
            // Produces "1,2,...,12".
            for (int i = 1; i <= 12; i++)
            {
                sb.Append(i).Append(",");
            }

            if (txtValue2.Text.Trim().Length > 0)
            {
                if (Common.ShowQuestionDialog("覆盖现有值吗？") == DialogResult.OK)
                {
                    txtValue2.Text = sb.ToString().TrimEnd(new char[] { ',' });
                }
            }
            else
            {
                txtValue2.Text = sb.ToString().TrimEnd(new char[] { ',' });
            }
        }

        private void linkLabel3_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (txtValue2.Text.Trim().Length > 0)
            {
                if (Common.ShowQuestionDialog("覆盖现有值吗？") == DialogResult.OK)
                {
                    txtValue2.Text = "1$是,0$否";
                }
            }
            else
            {
                txtValue2.Text = "1$是,0$否";
            }
        }

        private void lnkQZTJ_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The subform gets the current condition, connection and Control. Its result reaches
            // txtCondition only on OK, and Control is updated later, when this form is confirmed
            // on the first tab.
            using (SetQZZDTJForm frm = new SetQZZDTJForm())
            {
                frm.SelectedValue = txtCondition.Text;
                frm.StartPosition = FormStartPosition.CenterParent;
                frm.Text = "取值字段条件";
                frm.connectionId = connectionId;
                frm.Control = this.Control;

                if (frm.ShowDialog() == DialogResult.OK)
                {
                    txtCondition.Text = frm.SelectedValue;
                }
            }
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
        /// Tab order matters: page 0 is the field picker and page 1 the list editor, the indexes
        /// Load and button1_Click test. cmbTables uses the Simple style, so its list is always
        /// visible.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SetQZZDForm));
            this.tabControl1 = new TabControl();
            this.tabPage1 = new TabPage();
            this.lnkQZTJ = new LinkLabel();
            this.txtCondition = new TextBox();
            this.label3 = new Label();
            this.groupBox1 = new GroupBox();
            this.label2 = new Label();
            this.label1 = new Label();
            this.lstField = new ListBox();
            this.cmbTables = new ComboBox();
            this.txtValue1 = new TextBox();
            this.tabPage2 = new TabPage();
            this.linkLabel3 = new LinkLabel();
            this.linkLabel2 = new LinkLabel();
            this.linkLabel1 = new LinkLabel();
            this.label4 = new Label();
            this.txtValue2 = new TextBox();
            this.button1 = new Button();
            this.button2 = new Button();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Dock = DockStyle.Top;
            this.tabControl1.Location = new Point(0, 0);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new Size(456, 314);
            this.tabControl1.TabIndex = 1;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.lnkQZTJ);
            this.tabPage1.Controls.Add(this.txtCondition);
            this.tabPage1.Controls.Add(this.label3);
            this.tabPage1.Controls.Add(this.groupBox1);
            this.tabPage1.Controls.Add(this.txtValue1);
            this.tabPage1.Location = new Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new Padding(3);
            this.tabPage1.Size = new Size(448, 288);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "数据库字段";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // lnkQZTJ
            // 
            this.lnkQZTJ.AutoSize = true;
            this.lnkQZTJ.Location = new Point(10, 36);
            this.lnkQZTJ.Name = "lnkQZTJ";
            this.lnkQZTJ.Size = new Size(65, 12);
            this.lnkQZTJ.TabIndex = 5;
            this.lnkQZTJ.TabStop = true;
            this.lnkQZTJ.Text = "取值条件：";
            this.lnkQZTJ.LinkClicked += new LinkLabelLinkClickedEventHandler(this.lnkQZTJ_LinkClicked);
            // 
            // txtCondition
            // 
            this.txtCondition.Location = new Point(81, 33);
            this.txtCondition.Name = "txtCondition";
            this.txtCondition.Size = new Size(359, 21);
            this.txtCondition.TabIndex = 6;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new Point(10, 9);
            this.label3.Name = "label3";
            this.label3.Size = new Size(65, 12);
            this.label3.TabIndex = 3;
            this.label3.Text = "取值字段：";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.lstField);
            this.groupBox1.Controls.Add(this.cmbTables);
            this.groupBox1.Dock = DockStyle.Bottom;
            this.groupBox1.Location = new Point(3, 60);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(442, 225);
            this.groupBox1.TabIndex = 2;
            this.groupBox1.TabStop = false;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(11, 17);
            this.label2.Name = "label2";
            this.label2.Size = new Size(59, 12);
            this.label2.TabIndex = 4;
            this.label2.Text = "表/视图：";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(229, 17);
            this.label1.Name = "label1";
            this.label1.Size = new Size(41, 12);
            this.label1.TabIndex = 3;
            this.label1.Text = "字段：";
            // 
            // lstField
            // 
            this.lstField.FormattingEnabled = true;
            this.lstField.ItemHeight = 12;
            this.lstField.Location = new Point(225, 36);
            this.lstField.Name = "lstField";
            this.lstField.Size = new Size(211, 184);
            this.lstField.TabIndex = 2;
            // 
            // cmbTables
            // 
            this.cmbTables.DropDownStyle = ComboBoxStyle.Simple;
            this.cmbTables.FormattingEnabled = true;
            this.cmbTables.Location = new Point(6, 36);
            this.cmbTables.Name = "cmbTables";
            this.cmbTables.Size = new Size(213, 182);
            this.cmbTables.TabIndex = 1;
            // 
            // txtValue1
            // 
            this.txtValue1.Location = new Point(81, 6);
            this.txtValue1.Name = "txtValue1";
            this.txtValue1.Size = new Size(359, 21);
            this.txtValue1.TabIndex = 0;
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.linkLabel3);
            this.tabPage2.Controls.Add(this.linkLabel2);
            this.tabPage2.Controls.Add(this.linkLabel1);
            this.tabPage2.Controls.Add(this.label4);
            this.tabPage2.Controls.Add(this.txtValue2);
            this.tabPage2.Location = new Point(4, 22);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new Padding(3);
            this.tabPage2.Size = new Size(448, 288);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "枚举值";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // linkLabel3
            // 
            this.linkLabel3.AutoSize = true;
            this.linkLabel3.Location = new Point(337, 262);
            this.linkLabel3.Name = "linkLabel3";
            this.linkLabel3.Size = new Size(35, 12);
            this.linkLabel3.TabIndex = 4;
            this.linkLabel3.TabStop = true;
            this.linkLabel3.Text = "是/否";
            this.linkLabel3.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkLabel3_LinkClicked);
            // 
            // linkLabel2
            // 
            this.linkLabel2.AutoSize = true;
            this.linkLabel2.Location = new Point(290, 262);
            this.linkLabel2.Name = "linkLabel2";
            this.linkLabel2.Size = new Size(29, 12);
            this.linkLabel2.TabIndex = 3;
            this.linkLabel2.TabStop = true;
            this.linkLabel2.Text = "月份";
            this.linkLabel2.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkLabel2_LinkClicked);
            // 
            // linkLabel1
            // 
            this.linkLabel1.AutoSize = true;
            this.linkLabel1.Location = new Point(241, 262);
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.Size = new Size(29, 12);
            this.linkLabel1.TabIndex = 2;
            this.linkLabel1.TabStop = true;
            this.linkLabel1.Text = "年度";
            this.linkLabel1.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new Point(8, 259);
            this.label4.Name = "label4";
            this.label4.Size = new Size(125, 12);
            this.label4.TabIndex = 1;
            this.label4.Text = "备注：值1,值2,值3...";
            // 
            // txtValue2
            // 
            this.txtValue2.Dock = DockStyle.Top;
            this.txtValue2.Location = new Point(3, 3);
            this.txtValue2.Multiline = true;
            this.txtValue2.Name = "txtValue2";
            this.txtValue2.Size = new Size(442, 241);
            this.txtValue2.TabIndex = 0;
            // 
            // button1
            // 
            this.button1.Location = new Point(208, 320);
            this.button1.Name = "button1";
            this.button1.Size = new Size(68, 24);
            this.button1.TabIndex = 2;
            this.button1.Text = "确定";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new EventHandler(this.button1_Click);
            // 
            // button2
            // 
            this.button2.Location = new Point(308, 320);
            this.button2.Name = "button2";
            this.button2.Size = new Size(68, 24);
            this.button2.TabIndex = 3;
            this.button2.Text = "取消";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new EventHandler(this.button2_Click);
            // 
            // SetQZZDForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(456, 356);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.tabControl1);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SetQZZDForm";
            this.ShowInTaskbar = false;
            this.Text = "取值字段";
            this.Load += new EventHandler(this.SetQZZDForm_Load);
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage1.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.tabPage2.ResumeLayout(false);
            this.tabPage2.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
