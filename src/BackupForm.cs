/*
 * Shows the saved backups of one object and lets the user pick one to restore or save a new one.
 * The caller sets ObjectId and ObjectFlag before showing the dialog. On load, Init fills the list
 * from COM_c01, newest first. Restore closes the dialog with DialogResult.OK and puts the chosen
 * row's key in SelectedValue. Backup asks the owning form to save, then reloads the list.
 */
using System;
using System.Data;
using System.Windows.Forms;

namespace drateTra
{
    public partial class BackupForm : Form
    {
        public BackupForm()
        {
            InitializeComponent();
            // Keeps the restore button enabled only while a row is selected.
            this.listView1.SelectedIndexChanged += new EventHandler(listView1_SelectedIndexChanged);
        }

        #region 属性

        public object Obj { get; set; }
        public string ObjectId { get; set; }
        public BackupFlag ObjectFlag { get; set; }
        public string SelectedValue { get { return _selectedValue; } }

        #endregion
        /// <summary>
        /// Stays empty unless the user confirms a restore.
        /// </summary>
        private string _selectedValue = "";

        private void BackupForm_Load(object sender, EventArgs e)
        {
            this.listView1.FullRowSelect = true;
            this.button1.Enabled = false;
            Init();
        }

        private void listView1_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.button1.Enabled = this.listView1.SelectedItems.Count > 0;
        }

        /// <summary>
        /// 初始化，加载备份文件
        /// </summary>
        private void Init()
        {
            // Rows must match the object id, with its quotes doubled, and the flag's integer
            // value. A null ObjectId matches the empty string.
            string sql = string.Format("select C00,C01,C02,C03,C04,C05 from COM_c01 where c01='{0}' and C02='{1}' order by c05 desc", (ObjectId ?? string.Empty).Replace("'", "''"), (int)ObjectFlag);
            DataTable dt = Common.dbOperator.ExecuteTable(sql);
            listView1.Items.Clear();
            foreach (DataRow item in dt.Rows)
            {
                ListViewItem li = new ListViewItem();
                li.Text = Convert.ToDateTime(item["c05"]).ToString("yyyy-MM-dd HH:mm:ss");
                li.SubItems.Add(Convert.ToString(item["c03"]));
                li.SubItems.Add(Convert.ToString(item["c04"]));
                // The item name holds the c00 key, the same key Common.Recovery looks up.
                // SelectedValue returns it later.
                li.Name = Convert.ToString(item["c00"]);
                listView1.Items.Add(li);
            }
        }

        private void button2_Click(object sender, EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;            
            this.Close();
        }

        private void button1_Click(object sender, EventArgs e)
        {           
            if (listView1.SelectedItems.Count == 0)
            {
                MessageBox.Show("请选择一条记录！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            if (MessageBox.Show("确定恢复吗？", "提示", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation) == DialogResult.OK)
            {
                this._selectedValue = this.listView1.SelectedItems[0].Name;
                this.DialogResult = System.Windows.Forms.DialogResult.OK;
                this.Close();
            }
        }

        /// <summary>
        /// Owner must implement IBackup, or the cast throws. Reloading afterwards puts the new
        /// backup at the top.
        /// </summary>
        private void button3_Click(object sender, EventArgs e)
        {
            ((IBackup)this.Owner).Backup(ObjectFlag);
            this.Init();
        }
    }
}
