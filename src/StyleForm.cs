/*
 * Modal dialog that edits a style string which may be followed by a data-format part. The caller
 * sets selectedValue before showing the dialog. On load, the value is split at "format:(": the
 * style part is parsed into a ControlStyle and shown in the text box, and the format part goes to
 * a DataFormatSetting. Grid edits rebuild the text box from the style, and double-clicking a
 * template replaces the text. OK writes the text, or the generated style, plus any format back to
 * selectedValue; Clear empties it; Cancel leaves it unchanged.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using drateTra.Properties;

namespace drateTra
{
    /// <summary>
    /// 样式表单
    /// </summary>
    public class StyleForm : Form
    {
        private TabControl tabControl1;
        private TabPage tabPage1;
        private TabPage tabPage2;
        private Button button1;
        private Button button2;
        private PropertyGrid propertyGrid1;
        private TextBox textBox1;
        private Button button3;
        private TabPage tabPage3;
        private PropertyGrid dataFormatGrid;
        private GroupBox groupBox1;
        private ListBox styleModelBox;

        /// <summary>
        /// 选择到的值
        /// </summary>
        public string selectedValue = string.Empty;

        /// <summary>
        /// _style backs propertyGrid1 and the generated text; _dataFormat backs dataFormatGrid.
        /// </summary>
        private ControlStyle _style = new ControlStyle();
        private DataFormatSetting _dataFormat = new DataFormatSetting();

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 样式表单类
        /// </summary>
        public StyleForm()
        {
            InitializeComponent();
            // Handlers are attached after InitializeComponent because the controls must exist
            // first.
            dataFormatGrid.PropertyValueChanged += dataFormatGrid_PropertyValueChanged;
            propertyGrid1.PropertyValueChanged += propertyGrid1_PropertyValueChanged;
            styleModelBox.DoubleClick += styleModelBox_DoubleClick;
        }

        void styleModelBox_DoubleClick(object sender, EventArgs e)
        {
            if (styleModelBox.SelectedItem != null)
            {
                // Items are ListItem objects whose Value holds the template code; only the text
                // box changes, not _style or its grid.
                string style = ((ListItem)styleModelBox.SelectedItem).Value;
                textBox1.Text = style;
            }
        }

        void dataFormatGrid_PropertyValueChanged(object sender, PropertyValueChangedEventArgs e)
        {
            //刷新grid
            if (e.ChangedItem.PropertyDescriptor.Name == "TypeS")
            {
                // Setting SelectedObject to null and back makes the grid read the object again, so
                // the properties it shows match the newly chosen TypeS.
                dataFormatGrid.SelectedObject = null;
                dataFormatGrid.SelectedObject = _dataFormat;
            }
        }

        void propertyGrid1_PropertyValueChanged(object sender, PropertyValueChangedEventArgs e)
        {
            // Editing any property except Enabled turns styling on so that Value is not empty; the
            // text box is then overwritten with the regenerated string, and anything typed there
            // is lost.
            if (e.ChangedItem.Label=="Enabled"){}
            else{_style.Enabled = true;}

            textBox1.Text = _style.Value;
        }

        private void button2_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void button1_Click(object sender, EventArgs e)
        {
            StringBuilder setting = new StringBuilder();
            // Text under seven characters is treated as empty and the grid's style is used; for
            // example, "" or "a:b" falls back to _style.Value.
            if (textBox1.Text.Length<7)
            {
                setting.Append(_style.Value);
            }
            else
            {
                setting.Append(textBox1.Text);
            }
            if (_dataFormat.Type != DataFormatTypes.Undefined)
            {
                // Adds a separator so the format part never runs into an unterminated style pair.
                if (!setting.ToString().EndsWith(";"))
                {
                    setting.Append(";");
                }
                setting.Append(_dataFormat.Format);
            }
            // When the style part is empty, the leading semicolon is trimmed, so ";format:(…)"
            // becomes "format:(…)".
            this.selectedValue = setting.ToString().TrimStart(';');
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void StyleForm_Load(object sender, EventArgs e)
        {
            Common.LocateButton(this, new Button[] { button3, button1, button2 });
            tabControl1.SelectedIndex = 0;

            //初始化样式窗体
            string style = string.Empty;
            string format = string.Empty;
            // A null value from the caller is treated as empty.
            if (selectedValue == null) { selectedValue = string.Empty; }
            // The split is made at the first "format:(": "Width:100px;format:(x)" gives the style
            // "Width:100px;" and the format "format:(x)".
            if (selectedValue.IndexOf("format:(") >= 0)
            {
                style = selectedValue.Substring(0, selectedValue.IndexOf("format:("));
                format = selectedValue.Substring(selectedValue.IndexOf("format:("));
            }
            else
            {
                style = selectedValue;
            }
            // Assigning Value parses the style and turns Enabled on unless the text is shorter
            // than two characters.
            _style.Value = style;
            textBox1.Text = style;
            _dataFormat.Format = format;
            // The grids are bound after parsing so that they show the parsed values.
            propertyGrid1.SelectedObject = _style;
            dataFormatGrid.SelectedObject = _dataFormat;
            InitStyleModel();
        }

        private void button3_Click(object sender, EventArgs e)
        {
            // Clear ends with OK and an empty value, so the caller receives an empty style rather
            // than a cancellation.
            selectedValue = string.Empty;
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// 初始化样式模版内容
        /// </summary>
        private void InitStyleModel()
        {
            styleModelBox.Items.Clear();

            DataTable dt = new DataTable();
            // Reads the embedded XML into a table; rows without a "desc" value are skipped, "desc"
            // is shown in the list, and "code" becomes the item's value.
            dt.ReadXml(new StringReader(drateTra.Properties.ResourcesC.controlStyleModel));

            foreach (DataRow row in dt.Rows)
            {
                if (!Convert.IsDBNull(row["desc"]))
                {
                    styleModelBox.Items.Add(new ListItem(Convert.ToString(row["desc"]), Convert.ToString(row["code"])));
                }
            }
            styleModelBox.DisplayMember = "Text";
            styleModelBox.ValueMember = "Value";
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.tabControl1 = new TabControl();
            this.tabPage1 = new TabPage();
            this.propertyGrid1 = new PropertyGrid();
            this.tabPage2 = new TabPage();
            this.textBox1 = new TextBox();
            this.tabPage3 = new TabPage();
            this.dataFormatGrid = new PropertyGrid();
            this.button1 = new Button();
            this.button2 = new Button();
            this.button3 = new Button();
            this.groupBox1 = new GroupBox();
            this.styleModelBox = new ListBox();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.tabPage3.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Controls.Add(this.tabPage3);
            this.tabControl1.Dock = DockStyle.Top;
            this.tabControl1.Location = new Point(0, 0);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new Size(337, 344);
            this.tabControl1.TabIndex = 3;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.propertyGrid1);
            this.tabPage1.Location = new Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new Padding(3);
            this.tabPage1.Size = new Size(329, 318);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "选择控件样式";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // propertyGrid1
            // 
            this.propertyGrid1.Dock = DockStyle.Fill;
            this.propertyGrid1.Location = new Point(3, 3);
            this.propertyGrid1.Name = "propertyGrid1";
            this.propertyGrid1.Size = new Size(323, 312);
            this.propertyGrid1.TabIndex = 0;
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.groupBox1);
            this.tabPage2.Controls.Add(this.textBox1);
            this.tabPage2.Location = new Point(4, 22);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new Padding(3, 6, 3, 3);
            this.tabPage2.Size = new Size(329, 318);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "输入控件样式";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // textBox1
            // 
            this.textBox1.BorderStyle = BorderStyle.FixedSingle;
            this.textBox1.Dock = DockStyle.Top;
            this.textBox1.Location = new Point(3, 6);
            this.textBox1.Multiline = true;
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new Size(323, 167);
            this.textBox1.TabIndex = 0;
            // 
            // tabPage3
            // 
            this.tabPage3.Controls.Add(this.dataFormatGrid);
            this.tabPage3.Location = new Point(4, 22);
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.Padding = new Padding(2);
            this.tabPage3.Size = new Size(329, 318);
            this.tabPage3.TabIndex = 2;
            this.tabPage3.Text = "数据格式";
            this.tabPage3.UseVisualStyleBackColor = true;
            // 
            // dataFormatGrid
            // 
            this.dataFormatGrid.Dock = DockStyle.Fill;
            this.dataFormatGrid.Location = new Point(2, 2);
            this.dataFormatGrid.Name = "dataFormatGrid";
            this.dataFormatGrid.PropertySort = PropertySort.Alphabetical;
            this.dataFormatGrid.Size = new Size(325, 314);
            this.dataFormatGrid.TabIndex = 0;
            // 
            // button1
            // 
            this.button1.Location = new Point(116, 352);
            this.button1.Name = "button1";
            this.button1.Size = new Size(72, 25);
            this.button1.TabIndex = 4;
            this.button1.Text = "确定";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new EventHandler(this.button1_Click);
            // 
            // button2
            // 
            this.button2.Location = new Point(209, 353);
            this.button2.Name = "button2";
            this.button2.Size = new Size(72, 25);
            this.button2.TabIndex = 5;
            this.button2.Text = "取消";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new EventHandler(this.button2_Click);
            // 
            // button3
            // 
            this.button3.Location = new Point(12, 352);
            this.button3.Name = "button3";
            this.button3.Size = new Size(72, 25);
            this.button3.TabIndex = 6;
            this.button3.Text = "清空";
            this.button3.UseVisualStyleBackColor = true;
            this.button3.Click += new EventHandler(this.button3_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.styleModelBox);
            this.groupBox1.Dock = DockStyle.Bottom;
            this.groupBox1.Location = new Point(3, 179);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(323, 136);
            this.groupBox1.TabIndex = 2;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "典型样式";
            // 
            // styleModelBox
            // 
            this.styleModelBox.BorderStyle = BorderStyle.FixedSingle;
            this.styleModelBox.Dock = DockStyle.Fill;
            this.styleModelBox.FormattingEnabled = true;
            this.styleModelBox.ItemHeight = 12;
            this.styleModelBox.Location = new Point(3, 17);
            this.styleModelBox.Name = "styleModelBox";
            this.styleModelBox.Size = new Size(317, 110);
            this.styleModelBox.TabIndex = 1;
            // 
            // StyleForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(337, 386);
            this.Controls.Add(this.button3);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.tabControl1);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "StyleForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "控件样式";
            this.Load += new EventHandler(this.StyleForm_Load);
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            this.tabPage2.PerformLayout();
            this.tabPage3.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
