namespace drateTra
{
    partial class SetRolesForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SetRolesForm));
            this.rolesView = new System.Windows.Forms.ListView();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.chkSelectAll = new System.Windows.Forms.CheckBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.groupTreeView = new System.Windows.Forms.TreeView();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.txtUserNameSearch = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.btnUserNameSearch = new System.Windows.Forms.Button();
            this.lstUserNameSearch = new System.Windows.Forms.ListBox();
            this.ckblistRoles = new System.Windows.Forms.CheckedListBox();
            this.txtRoleSearch = new System.Windows.Forms.TextBox();
            this.btnRoleSearch = new System.Windows.Forms.Button();
            this.btnRoleSearchNext = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.tabPage3.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // rolesView
            // 
            this.rolesView.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.rolesView.Location = new System.Drawing.Point(6, 46);
            this.rolesView.Name = "rolesView";
            this.rolesView.Size = new System.Drawing.Size(347, 205);
            this.rolesView.TabIndex = 0;
            this.rolesView.UseCompatibleStateImageBehavior = false;
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(210, 298);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(67, 24);
            this.btnOk.TabIndex = 1;
            this.btnOk.Text = "确定";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(293, 298);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(67, 24);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // chkSelectAll
            // 
            this.chkSelectAll.AutoSize = true;
            this.chkSelectAll.Location = new System.Drawing.Point(12, 303);
            this.chkSelectAll.Name = "chkSelectAll";
            this.chkSelectAll.Size = new System.Drawing.Size(48, 16);
            this.chkSelectAll.TabIndex = 3;
            this.chkSelectAll.Text = "全选";
            this.chkSelectAll.UseVisualStyleBackColor = true;
            this.chkSelectAll.CheckedChanged += new System.EventHandler(this.chkSelectAll_CheckedChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.btnRoleSearchNext);
            this.groupBox1.Controls.Add(this.btnRoleSearch);
            this.groupBox1.Controls.Add(this.txtRoleSearch);
            this.groupBox1.Controls.Add(this.rolesView);
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox1.Location = new System.Drawing.Point(3, 3);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new System.Windows.Forms.Padding(6, 0, 6, 6);
            this.groupBox1.Size = new System.Drawing.Size(359, 257);
            this.groupBox1.TabIndex = 4;
            this.groupBox1.TabStop = false;
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Controls.Add(this.tabPage3);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Top;
            this.tabControl1.Location = new System.Drawing.Point(0, 0);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(373, 289);
            this.tabControl1.TabIndex = 5;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.groupBox1);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(365, 263);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "所有";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.groupTreeView);
            this.tabPage2.Location = new System.Drawing.Point(4, 22);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(365, 263);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "按分组选择";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // tabPage3
            // 
            this.tabPage3.Controls.Add(this.groupBox2);
            this.tabPage3.Location = new System.Drawing.Point(4, 22);
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.Size = new System.Drawing.Size(365, 263);
            this.tabPage3.TabIndex = 2;
            this.tabPage3.Text = "按人员选择";
            this.tabPage3.UseVisualStyleBackColor = true;
            // 
            // groupTreeView
            // 
            this.groupTreeView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupTreeView.Location = new System.Drawing.Point(3, 3);
            this.groupTreeView.Name = "groupTreeView";
            this.groupTreeView.Size = new System.Drawing.Size(359, 257);
            this.groupTreeView.TabIndex = 0;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.ckblistRoles);
            this.groupBox2.Controls.Add(this.lstUserNameSearch);
            this.groupBox2.Controls.Add(this.btnUserNameSearch);
            this.groupBox2.Controls.Add(this.label1);
            this.groupBox2.Controls.Add(this.txtUserNameSearch);
            this.groupBox2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox2.Location = new System.Drawing.Point(0, 0);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(365, 263);
            this.groupBox2.TabIndex = 0;
            this.groupBox2.TabStop = false;
            // 
            // txtUserNameSearch
            // 
            this.txtUserNameSearch.Location = new System.Drawing.Point(61, 13);
            this.txtUserNameSearch.Name = "txtUserNameSearch";
            this.txtUserNameSearch.Size = new System.Drawing.Size(167, 21);
            this.txtUserNameSearch.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(17, 17);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(41, 12);
            this.label1.TabIndex = 1;
            this.label1.Text = "姓名：";
            // 
            // btnUserNameSearch
            // 
            this.btnUserNameSearch.Location = new System.Drawing.Point(243, 12);
            this.btnUserNameSearch.Name = "btnUserNameSearch";
            this.btnUserNameSearch.Size = new System.Drawing.Size(63, 23);
            this.btnUserNameSearch.TabIndex = 2;
            this.btnUserNameSearch.Text = "搜索";
            this.btnUserNameSearch.UseVisualStyleBackColor = true;
            this.btnUserNameSearch.Click += new System.EventHandler(this.btnUserNameSearch_Click);
            // 
            // lstUserNameSearch
            // 
            this.lstUserNameSearch.FormattingEnabled = true;
            this.lstUserNameSearch.ItemHeight = 12;
            this.lstUserNameSearch.Location = new System.Drawing.Point(6, 45);
            this.lstUserNameSearch.Name = "lstUserNameSearch";
            this.lstUserNameSearch.Size = new System.Drawing.Size(152, 208);
            this.lstUserNameSearch.TabIndex = 3;
            // 
            // ckblistRoles
            // 
            this.ckblistRoles.FormattingEnabled = true;
            this.ckblistRoles.Location = new System.Drawing.Point(162, 44);
            this.ckblistRoles.Name = "ckblistRoles";
            this.ckblistRoles.Size = new System.Drawing.Size(198, 212);
            this.ckblistRoles.TabIndex = 4;
            // 
            // txtRoleSearch
            // 
            this.txtRoleSearch.Location = new System.Drawing.Point(6, 17);
            this.txtRoleSearch.Name = "txtRoleSearch";
            this.txtRoleSearch.Size = new System.Drawing.Size(209, 21);
            this.txtRoleSearch.TabIndex = 1;
            // 
            // btnRoleSearch
            // 
            this.btnRoleSearch.Location = new System.Drawing.Point(233, 17);
            this.btnRoleSearch.Name = "btnRoleSearch";
            this.btnRoleSearch.Size = new System.Drawing.Size(53, 23);
            this.btnRoleSearch.TabIndex = 2;
            this.btnRoleSearch.Text = "搜索";
            this.btnRoleSearch.UseVisualStyleBackColor = true;
            this.btnRoleSearch.Click += new System.EventHandler(this.btnRoleSearch_Click);
            // 
            // btnRoleSearchNext
            // 
            this.btnRoleSearchNext.Location = new System.Drawing.Point(297, 17);
            this.btnRoleSearchNext.Name = "btnRoleSearchNext";
            this.btnRoleSearchNext.Size = new System.Drawing.Size(53, 23);
            this.btnRoleSearchNext.TabIndex = 3;
            this.btnRoleSearchNext.Text = "下一个";
            this.btnRoleSearchNext.UseVisualStyleBackColor = true;
            this.btnRoleSearchNext.Click += new System.EventHandler(this.btnRoleSearchNext_Click);
            // 
            // SetRolesForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(373, 331);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.chkSelectAll);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SetRolesForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "角色";
            this.Load += new System.EventHandler(this.SetRolesForm_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            this.tabPage3.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.ListView rolesView;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.CheckBox chkSelectAll;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.TabPage tabPage3;
        private System.Windows.Forms.TreeView groupTreeView;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.CheckedListBox ckblistRoles;
        private System.Windows.Forms.ListBox lstUserNameSearch;
        private System.Windows.Forms.Button btnUserNameSearch;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtUserNameSearch;
        private System.Windows.Forms.Button btnRoleSearch;
        private System.Windows.Forms.TextBox txtRoleSearch;
        private System.Windows.Forms.Button btnRoleSearchNext;
    }
}
