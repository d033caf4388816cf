/*
 * A dialog for choosing a set of role ids, which are passed in and read back through selectedValue
 * as a comma-separated string. On load it reads every row of COM_GWB, marks the rows whose ids are
 * already in selectedValue, and lists them as check boxes in rolesView. The first tab has
 * incremental text search over that list. The third tab looks up users by name and lists the roles
 * linked to the chosen user. OK rebuilds selectedValue from the checked items, while Cancel leaves
 * it as it was.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlClient;

namespace drateTra
{
    public partial class SetRolesForm : Form
    {
        /// <summary>
        /// Holds every COM_GWB row plus a flag column. It is reloaded on each Load, and
        /// FillRolesView turns the flag into each item's check state.
        /// </summary>
        private DataTable _roleTable = new DataTable();
        /// <summary>
        /// Input and output of the dialog. Set it before showing to pre-check roles; after OK it
        /// holds the checked ids, such as "3,7", or "" when none are checked.
        /// </summary>
        public string selectedValue = "";

        public SetRolesForm()
        {
            InitializeComponent();
            txtRoleSearch.TextChanged += new EventHandler(TxtRoleSearch_TextChanged);

            lstUserNameSearch.SelectedIndexChanged += new EventHandler(LstUserNameSearch_SelectedIndexChanged);
        }

        private void LstUserNameSearch_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (lstUserNameSearch.SelectedItems.Count== 0) return;

            try
            {
                if (lstUserNameSearch.SelectedItem == null)
                {
                    return;
                }

                // The Value is the user id string stored by btnUserNameSearch_Click.
                string userId = (lstUserNameSearch.SelectedItem as ListItem).Value;

                long userIdNumber;
                // Only a parsed number is concatenated into the SQL text; a non-numeric id returns
                // and leaves the role list as it was.
                if (!long.TryParse(userId, out userIdNumber))
                {
                    return;
                }

                string findSQL = "select top 100 COM_GWB.GangWeiMing,COM_GWB.GangWei_ID from COM_YHGWDZB inner join COM_GWB on COM_YHGWDZB.GangWei_ID=COM_GWB.GangWei_ID  where RenYuan_ID = " + userIdNumber + " order by COM_GWB.GangWeiMing";

                DataTable dt = Common.dbOperator.ExecuteTable(findSQL);

                // The previous user's roles are replaced, and the new items start unchecked.
                ckblistRoles.Items.Clear();
                ckblistRoles.DisplayMember = "Text";
                ckblistRoles.ValueMember = "Value";

                foreach (DataRow r in dt.Rows)
                {
                    // Column 0 is the displayed name and column 1 the id, which btnOk_Click
                    // appends to selectedValue.
                    ckblistRoles.Items.Add(new ListItem(Convert.ToString(r[0]), Convert.ToString(r[1])));
                }
            
            }
            catch (Exception ex)
            {
                Common.ShowErrorDialog(ex.Message);
            }
        }

        private void TxtRoleSearch_TextChanged(object sender, EventArgs e)
        {
            SearchRole(0);
        }

        /// <summary>
        /// Selects and scrolls to the first item at or after idx whose text contains the search
        /// text, ignoring case in the current culture. Blank text does nothing. With no match the
        /// selection stays cleared, so the next "next" click restarts at 0. Example: with items
        /// "Admin","Guest" and text "ad", index 0 is selected; Next then searches from 1, finds
        /// nothing and clears the selection.
        /// </summary>
        private void SearchRole(int idx)
        {
            string str=txtRoleSearch.Text.Trim();
            if (str.Length == 0) return;

            rolesView.SelectedItems.Clear();
            for (int i = idx; i < rolesView.Items.Count; i++)
            {
               
                if(rolesView.Items[i].Text.IndexOf(str, StringComparison.CurrentCultureIgnoreCase) >-1)
                {
                    rolesView.Items[i].Selected = true;
                   
                    rolesView.EnsureVisible(i);
                    return;
                }
            }
        }

        private void btnRoleSearch_Click(object sender, EventArgs e)
        {
            SearchRole(0);
        }

        private void btnRoleSearchNext_Click(object sender, EventArgs e)
        {
            int idx;
            // MultiSelect is false, so at most one item is selected.
            if (rolesView.SelectedItems.Count > 0)
            {
                idx = rolesView.SelectedItems[0].Index + 1;
            }
            else idx = 0;

            SearchRole(idx);
        }

        private void SetRolesForm_Load(object sender, EventArgs e)
        {
            Common.LocateButton(this, new Button[] { btnOk, btnCancel });

            rolesView.Columns.Add("角色", 150, HorizontalAlignment.Left);
            rolesView.Columns.Add("备注", 150, HorizontalAlignment.Left);
            rolesView.CheckBoxes = true;
            rolesView.View=View.Details;
            rolesView.FullRowSelect = true;
            // Keeps the search highlight visible while focus stays in the search box.
            rolesView.HideSelection = false;
            rolesView.MultiSelect = false;

            // Every row starts with flag 0, that is, unchecked.
            _roleTable = Common.dbOperator.ExecuteTable("select *,0 as flag from COM_GWB");
            FillRolesView();
        }

        private void FillRolesView()
        {
            rolesView.Items.Clear();

            if (selectedValue.Length > 0)
            {
                string[] selectedRoles = selectedValue.Split(',');
                foreach (string roleId in selectedRoles)
                {
                    // Each id is put into a DataTable filter as written, so ids need to be
                    // numeric; an unknown id matches no row.
                    DataRow[] rs = _roleTable.Select("gangwei_id=" + roleId);
                    foreach (DataRow r in rs)
                    {
                        r["flag"] = 1;
                    }
                }
            }
            DataRow[] items = _roleTable.Select("", "gangweiming");
            foreach (DataRow r in items)
            {
                ListViewItem lvItem=new ListViewItem();
                lvItem.Text = r["gangweiming"].ToString();
                // Tag keeps the id that btnOk_Click joins into selectedValue.
                lvItem.Tag = r["gangwei_id"].ToString();
                lvItem.Checked = Convert.ToInt16(r["flag"]) == 1;
                rolesView.Items.Add(lvItem);
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // Rebuilt from scratch, with a trailing comma that is trimmed below: checked ids 3 and
            // 7 give "3,7," and then "3,7".
            selectedValue = "";
            foreach (ListViewItem item in rolesView.Items)
            {
                if (item.Checked)
                {
                    selectedValue=selectedValue+Convert.ToString(item.Tag)+",";
                }
            }

            if (this.tabControl1.SelectedIndex == 1)
            {
            }
            else if (this.tabControl1.SelectedIndex==2)
            {
                // On the user tab, the checked roles of the chosen user are appended after the
                // list view ids.
                foreach (object o in ckblistRoles.CheckedItems)
                {
                    selectedValue = selectedValue + ((ListItem)o).Value+",";
                }
            }

            selectedValue = selectedValue.TrimEnd(',');

            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void chkSelectAll_CheckedChanged(object sender, EventArgs e)
        {
            // Affects only the list on the current tab; on the group tab nothing changes.
            if (this.tabControl1.SelectedIndex == 0)
            {
                foreach (ListViewItem item in rolesView.Items)
                {
                    item.Checked = chkSelectAll.Checked;
                }
            }
            else if (this.tabControl1.SelectedIndex==2)
            {
                for (int i = 0; i < ckblistRoles.Items.Count; i++)
                {
                    ckblistRoles.SetItemChecked(i, chkSelectAll.Checked);
                }
            }
        }

        private void btnUserNameSearch_Click(object sender, EventArgs e)
        {
            // A blank name returns without clearing the earlier results.
            if (txtUserNameSearch.Text.Trim().Length == 0) return;

            try
            {
                string sql = "select id,xingming,login from COM_YHB where xingming like '%{0}%'";

                // Substring match with LIKE. Single quotes are doubled so that a name containing
                // an apostrophe stays inside the string literal.
                DataTable dt = Common.dbOperator.ExecuteTable(string.Format(sql, txtUserNameSearch.Text.Trim().Replace("'", "''")));

                lstUserNameSearch.Items.Clear();
                lstUserNameSearch.DisplayMember = "Text";
                lstUserNameSearch.ValueMember = "Value";

                foreach (DataRow r in dt.Rows)
                {
                    // Shown as "name[login]", with the user id as the value.
                    lstUserNameSearch.Items.Add(new ListItem(string.Format("{0}[{1}]",r[1],r[2]), Convert.ToString(r[0])));
                }
            }
            catch (Exception ex)
            {
                Common.ShowErrorDialog(ex.Message);
            }
        }
    }
}
