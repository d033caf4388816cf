/*
 * Drives the designer's modal dialogs without user input. Each test sets a dialog's input
 * properties, shows it through TestHost, reaches its private controls by field name, and clicks
 * buttons or calls event handlers by name. It then checks what the dialog hands back in
 * DialogResult and its output properties. TestHost.Answer runs an action together with a given
 * DialogResult, and TestHost.WhenModal runs a callback on a dialog opened during an action. The
 * expectations depend on shared data that TestHost.Start makes available, such as menu nodes 101
 * to 104, programs 501 and 502, the com_yhb table and six roles.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Xunit;

namespace drateTra.Tests
{
    public class DialogTests
    {
        /// <summary>
        /// xUnit builds a new instance of the class for each test, so TestHost.Start runs before
        /// every test rather than once.
        /// </summary>
        public DialogTests()
        {
            TestHost.Start();
        }

        /// <summary>
        /// Serves as the Owner of BackupForm; the form's backup button reaches this Backup method,
        /// so a new entry with remark "remark" appears in the list.
        /// </summary>
        class OwnerForm : Form, IBackup
        {
            public void Backup(BackupFlag flag)
            {
                // Appending the current tick count makes each backup's content differ from the
                // seeded one, so the two entries can be told apart by the content that Recovery
                // returns.
                Common.Backup("900", flag, "remark", "content " + DateTime.Now.Ticks);
            }
        }

        [Fact]
        public void BackupFormBacksUpAndRestoresTheChosenBackup()
        {
            // Seeds one backup of object 900 with known content, so the list starts with exactly
            // one entry.
            Common.Backup("900", BackupFlag.Program, "first", "old content");
            using (OwnerForm owner = new OwnerForm())
            using (BackupForm form = new BackupForm())
            {
                form.ObjectId = "900";
                form.ObjectFlag = BackupFlag.Program;
                form.Owner = owner;
                TestHost.Show(form);
                ListView list = TestHost.Field<ListView>(form, "listView1");
                Assert.Single(list.Items);
                // button3 adds a backup through the owner. The new entry is listed first: item 0
                // carries remark "remark" and operator "tester", and the seeded entry moves to
                // item 1.
                TestHost.Field<Button>(form, "button3").PerformClick();
                Assert.Equal(2, list.Items.Count);
                Assert.Equal("remark", list.Items[0].SubItems[2].Text);
                Assert.Equal("tester", list.Items[0].SubItems[1].Text);
                // Item 1 is the seeded "first" backup, so recovering the selection must yield "old
                // content" and not the tick-stamped content.
                list.Items[1].Selected = true;
                // button1 is clicked under TestHost.Answer with OK, and the form must then close
                // with OK and expose the chosen backup in SelectedValue.
                TestHost.Answer(DialogResult.OK, () => TestHost.Field<Button>(form, "button1").PerformClick());
                Assert.Equal(DialogResult.OK, form.DialogResult);
                Assert.Equal("old content", Common.Recovery(form.SelectedValue));
            }
        }

        [Fact]
        public void FolderBrowserOpensAtTheGivenNodeAndReturnsTheSelection()
        {
            using (FolderBrowserForm form = new FolderBrowserForm())
            {
                // Limits the tree to programs and tables; node 104 is a table, as the last
                // assertion shows.
                form.ObjectTypes.Add(ObjectTypeEnum.Program);
                form.ObjectTypes.Add(ObjectTypeEnum.Table);
                // A preset node ID makes the form open with that node already selected in the
                // tree.
                form.SelectedMenuNode = new MenuNode();
                form.SelectedMenuNode.ID = "103";
                TestHost.Show(form);
                TreeView tree = TestHost.Field<TreeView>(form, "treeView1");
                // The root node is labelled with the connection URL, and the tree's image list
                // holds six images.
                Assert.Equal(Common.dbConnManager.Url, tree.Nodes[0].Text);
                Assert.Equal(6, tree.ImageList.Images.Count);
                Assert.Equal("103", tree.SelectedNode.Name);
                // Node 103 is not a direct child of the first folder, although it is selected, so
                // the preset selection reaches nodes deeper in the tree as well.
                Assert.Equal(new[] { "101", "102", "104" }, tree.Nodes[0].Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Name));

                // Index 2 of the first folder's children is 104, per the order asserted just
                // above.
                tree.SelectedNode = tree.Nodes[0].Nodes[0].Nodes[2];
                // button2 confirms the choice. SelectedMenuNode is then replaced with the chosen
                // node's ID, its text and its object type.
                TestHost.Field<Button>(form, "button2").PerformClick();
                Assert.Equal(DialogResult.OK, form.DialogResult);
                Assert.Equal("104", form.SelectedMenuNode.ID);
                Assert.Equal("用户表", form.SelectedMenuNode.Text);
                Assert.Equal(ObjectTypeEnum.Table, form.SelectedMenuNode.ObjectType);
            }
        }

        [Fact]
        public void ProgramPickerReturnsTheSelectedMenuAndItsProgram()
        {
            using (SelectWebProgramForm form = new SelectWebProgramForm())
            {
                // Presetting MenuID selects node 103 when the form opens; this picker's image list
                // holds three images.
                form.MenuID = "103";
                TestHost.Show(form);
                TreeView tree = TestHost.Field<TreeView>(form, "treeView1");
                Assert.Equal(3, tree.ImageList.Images.Count);
                Assert.Equal("103", tree.SelectedNode.Name);
                // Picks node 101. Confirming returns its menu ID, and ProID is filled with the
                // program linked to it, 501.
                tree.SelectedNode = tree.Nodes[0].Nodes[0].Nodes[0];
                TestHost.Field<Button>(form, "button1").PerformClick();
                Assert.Equal(DialogResult.OK, form.DialogResult);
                Assert.Equal("101", form.MenuID);
                Assert.Equal("501", form.ProID);
            }
        }

        [Fact]
        public void ProgramPickerInMultiModeReturnsTheCheckedPrograms()
        {
            using (SelectWebProgramForm form = new SelectWebProgramForm())
            {
                // In multi mode the result comes from checked nodes, and both MenuID and ProID
                // become comma-joined lists.
                form.MultiSelect = true;
                form.ProID = "502";
                TestHost.Show(form);
                TreeView tree = TestHost.Field<TreeView>(form, "treeView1");
                Button ok = TestHost.Field<Button>(form, "button1");
                // Confirming in this state, even with the prompt answered OK, leaves the form
                // visible, so the dialog does not close yet.
                TestHost.Answer(DialogResult.OK, () => ok.PerformClick());
                Assert.True(form.Visible);

                TreeNode folder = tree.Nodes[0].Nodes[0];
                // A folder node cannot be checked; setting Checked reverts to false, as the next
                // assertion shows.
                folder.Checked = true;
                Assert.False(folder.Checked);
                // Checks leaf 101 and the first child of the folder's second child, which is menu
                // 103. They yield menus "101,103" and programs 501 and 502.
                folder.Nodes[0].Checked = true;
                folder.Nodes[1].Nodes[0].Checked = true;
                ok.PerformClick();
                Assert.Equal(DialogResult.OK, form.DialogResult);
                Assert.Equal("101,103", form.MenuID);
                // The order of the program IDs is not fixed, so they are sorted before comparing.
                Assert.Equal(new[] { "501", "502" }, form.ProID.Split(',').OrderBy(p => p));
            }
        }

        [Fact]
        public void ValueFieldDialogWritesTheFieldAndBringsTheConditionBack()
        {
            using (SetQZZDForm form = new SetQZZDForm())
            {
                // A control built by example.Program gives the dialog a program whose tables
                // include com_yhb.
                form.Control = example.Program.NewControl(false);
                // The condition has an "items:" part and a " value:" part. Only the value part,
                // "com_yhb.id > 1", is shown in txtCondition.
                form.Control.ReadValueCondition = "items:a;\n value:com_yhb.id > 1";
                // A table-qualified field selects com_yhb in cmbTables and fills lstField with
                // that table's fields.
                form.SelectedValue = "com_yhb.xingming";
                TestHost.Show(form);
                ComboBox tables = TestHost.Field<ComboBox>(form, "cmbTables");
                ListBox fields = TestHost.Field<ListBox>(form, "lstField");
                Assert.Equal("com_yhb.id > 1", TestHost.Field<TextBox>(form, "txtCondition").Text);
                Assert.Contains("v_business", tables.Items.Cast<string>());
                Assert.Equal("com_yhb", tables.Text);
                Assert.Contains("login", fields.Items.Cast<string>());

                fields.SelectedItem = "login";
                // Picking a bare field name writes it qualified with the selected table into
                // txtValue1.
                Assert.Equal("com_yhb.login", TestHost.Field<TextBox>(form, "txtValue1").Text);
                // The link handler is invoked by name with null sender and arguments. It opens a
                // condition dialog, which WhenModal extends by one clause and confirms, and the
                // extended text comes back into txtCondition.
                TestHost.WhenModal(dialog =>
                {
                    TestHost.Field<TextBox>(dialog, "textBox1").Text += " and com_yhb.id < 9";
                    TestHost.Field<Button>(dialog, "button1").PerformClick();
                }, () => TestHost.Call(form, "lnkQZTJ_LinkClicked", null, null));
                Assert.Equal("com_yhb.id > 1 and com_yhb.id < 9", TestHost.Field<TextBox>(form, "txtCondition").Text);

                TestHost.Field<Button>(form, "button1").PerformClick();
                Assert.Equal(DialogResult.OK, form.DialogResult);
                // On OK, SelectedValue takes the qualified field. The control's condition keeps
                // its "items:a;" part and takes the new value part.
                Assert.Equal("com_yhb.login", form.SelectedValue);
                Assert.Equal("items:a;\n value:com_yhb.id > 1 and com_yhb.id < 9", form.Control.ReadValueCondition);

                // Reopening with the same control and no SelectedValue, then confirming, must
                // leave the stored condition unchanged.
                using (SetQZZDForm again = new SetQZZDForm())
                {
                    again.Control = form.Control;
                    TestHost.Show(again);
                    TestHost.Field<Button>(again, "button1").PerformClick();
                    Assert.Equal("items:a;\n value:com_yhb.id > 1 and com_yhb.id < 9", again.Control.ReadValueCondition);
                }
            }
        }

        [Fact]
        public void ValueFieldDialogFillsEnumeratedValues()
        {
            using (SetQZZDForm form = new SetQZZDForm())
            {
                // "a,b" is not a table.field reference, so the dialog opens on tab 1 with the list
                // shown as text.
                form.SelectedValue = "a,b";
                TestHost.Show(form);
                TabControl tabs = TestHost.Field<TabControl>(form, "tabControl1");
                TextBox values = TestHost.Field<TextBox>(form, "txtValue2");
                Assert.Equal(1, tabs.SelectedIndex);
                Assert.Equal("a,b", values.Text);

                // With the prompt answered OK, linkLabel2 replaces "a,b" with the months 1 to 12.
                // With Cancel, linkLabel3 leaves that text alone.
                TestHost.Answer(DialogResult.OK, () => TestHost.Call(form, "linkLabel2_LinkClicked", null, null));
                Assert.Equal("1,2,3,4,5,6,7,8,9,10,11,12", values.Text);
                TestHost.Answer(DialogResult.Cancel, () => TestHost.Call(form, "linkLabel3_LinkClicked", null, null));
                Assert.Equal("1,2,3,4,5,6,7,8,9,10,11,12", values.Text);
                values.Text = string.Empty;
                // On empty text, linkLabel1 fills 16 comma-separated years, the first being five
                // years before the current one.
                TestHost.Call(form, "linkLabel1_LinkClicked", null, null);
                Assert.Equal(16, values.Text.Split(',').Length);
                Assert.StartsWith(Convert.ToString(DateTime.Today.Year - 5), values.Text);

                // The text uses a full-width comma between items. On OK it is turned into an ASCII
                // comma, so SelectedValue is "1$是,0$否".
                values.Text = "1$是，0$否";
                TestHost.Field<Button>(form, "button1").PerformClick();
                Assert.Equal("1$是,0$否", form.SelectedValue);
            }
        }

        [Fact]
        public void ConditionDialogBuildsClausesWithTitlesForControls()
        {
            using (SetQZZDTJForm form = new SetQZZDTJForm())
            {
                form.Control = example.Program.NewControl(false);
                // Controls are referenced by ID in stored conditions and by title on screen.
                // "<#2#>" is shown as "<#姓名#>", and OK turns titles back into IDs.
                form.SelectedValue = "<#2#> = 1";
                TestHost.Show(form);
                TextBox text = TestHost.Field<TextBox>(form, "textBox1");
                ComboBox field1 = TestHost.Field<ComboBox>(form, "cmbField1");
                ComboBox field2 = TestHost.Field<ComboBox>(form, "cmbField2");
                Assert.Equal("<#姓名#> = 1", text.Text);
                Assert.Equal("com_yhb", TestHost.Field<ComboBox>(form, "cmbTable1").Text);
                Assert.Equal("com_yhb.suoshukeshi_id", field1.Text);
                // The value list offers session variables and control titles, but not every
                // control's title: "<#科室#>" is left out.
                Assert.Contains("<#session.userid#>", field2.Items.Cast<string>());
                Assert.Contains("<#登录名#>", field2.Items.Cast<string>());
                Assert.DoesNotContain("<#科室#>", field2.Items.Cast<string>());

                // cmbField1 holds ListItem objects, so the item is found by its Text.
                field1.SelectedItem = field1.Items.Cast<ListItem>().First(i => i.Text == "com_yhb.xingming");
                field2.Text = "张";
                TestHost.Field<ComboBox>(form, "cmbFH").Text = "like";
                // The operator decides how a literal value is quoted: "like" wraps it as '%张%' and
                // "=" as '张'. btnAnd and btnOr join the clause to the existing text with "and" or
                // "or".
                TestHost.Field<Button>(form, "btnAnd").PerformClick();
                TestHost.Field<ComboBox>(form, "cmbFH").Text = "=";
                TestHost.Field<Button>(form, "btnOr").PerformClick();
                // Clearing the selection lets a field be typed that is not in the list. A title
                // value such as "<#登录名#>" is written unquoted.
                field1.SelectedIndex = -1;
                field1.Text = "com_ksb.keshi_id";
                field2.Text = "<#登录名#>";
                TestHost.Field<Button>(form, "btnAnd").PerformClick();
                Assert.Equal("<#姓名#> = 1 and com_yhb.xingming like '%张%' or com_yhb.xingming = '张' and com_ksb.keshi_id = <#登录名#>", text.Text);

                TestHost.Field<Button>(form, "button1").PerformClick();
                // OK maps each title back to its control ID, here 姓名 to 2 and 登录名 to 3, and leaves
                // the rest of the text as built.
                Assert.Equal("<#2#> = 1 and com_yhb.xingming like '%张%' or com_yhb.xingming = '张' and com_ksb.keshi_id = <#3#>", form.SelectedValue);
            }
        }

        [Fact]
        public void RolePickerChecksSearchesAndReturnsRoles()
        {
            using (SetRolesForm form = new SetRolesForm())
            {
                // selectedValue is a comma list of role IDs held in the items' Tag. "3,5" checks
                // the roles with those tags.
                form.selectedValue = "3,5";
                TestHost.Show(form);
                ListView roles = TestHost.Field<ListView>(form, "rolesView");
                Assert.Equal(new[] { "人事", "用户管理员", "管理员", "系统", "财务", "超级管理员" }, roles.Items.Cast<ListViewItem>().Select(r => r.Text));
                Assert.Equal(new[] { "3", "5" }, roles.CheckedItems.Cast<ListViewItem>().Select(r => (string)r.Tag));

                // Typing selects the first role whose text contains the search: of the six roles,
                // items 1, 2 and 5 contain "管理员".
                TestHost.Field<TextBox>(form, "txtRoleSearch").Text = "管理员";
                Assert.Equal("用户管理员", roles.SelectedItems[0].Text);
                // Each click of Next moves to the next match: item 2, then item 5, and after the
                // last match the selection is empty.
                TestHost.Field<Button>(form, "btnRoleSearchNext").PerformClick();
                Assert.Equal("管理员", roles.SelectedItems[0].Text);
                TestHost.Field<Button>(form, "btnRoleSearchNext").PerformClick();
                TestHost.Field<Button>(form, "btnRoleSearchNext").PerformClick();
                Assert.Empty(roles.SelectedItems);

                // Select-all checks all six roles. Unchecking it clears every check, including the
                // preset 3 and 5, so checking item 0 alone returns "6".
                TestHost.Field<CheckBox>(form, "chkSelectAll").Checked = true;
                Assert.Equal(6, roles.CheckedItems.Count);
                TestHost.Field<CheckBox>(form, "chkSelectAll").Checked = false;
                roles.Items[0].Checked = true;
                TestHost.Field<Button>(form, "btnOk").PerformClick();
                Assert.Equal(DialogResult.OK, form.DialogResult);
                Assert.Equal("6", form.selectedValue);
            }
        }

        [Fact]
        public void RolePickerOffersTheRolesOfAPerson()
        {
            using (SetRolesForm form = new SetRolesForm())
            {
                TestHost.Show(form);
                // Tab 2 searches people by name. Selecting a person lists only that person's roles
                // in ckblistRoles.
                TestHost.Field<TabControl>(form, "tabControl1").SelectedIndex = 2;
                TestHost.Field<TextBox>(form, "txtUserNameSearch").Text = "张";
                TestHost.Field<Button>(form, "btnUserNameSearch").PerformClick();
                ListBox users = TestHost.Field<ListBox>(form, "lstUserNameSearch");
                Assert.Equal("张三[zhangsan]", ((ListItem)Assert.Single(users.Items)).Text);
                users.SelectedIndex = 0;
                CheckedListBox personRoles = TestHost.Field<CheckedListBox>(form, "ckblistRoles");
                Assert.Equal(new[] { "管理员", "财务" }, personRoles.Items.Cast<ListItem>().Select(r => r.Text));

                // Checking index 1 (财务) with nothing else checked makes the result "5".
                personRoles.SetItemChecked(1, true);
                TestHost.Field<Button>(form, "btnOk").PerformClick();
                Assert.Equal("5", form.selectedValue);
            }
        }

        [Fact]
        public void StyleFormSplitsAndJoinsStyleAndFormat()
        {
            using (StyleForm form = new StyleForm())
            {
                // The value holds style pairs followed by a "format:(...)" part. The form splits
                // them between textBox1 and the _dataFormat setting, and OK joins them again.
                form.selectedValue = "Width:100px;format:(number,N2)";
                TestHost.Show(form);
                TextBox text = TestHost.Field<TextBox>(form, "textBox1");
                ListBox models = TestHost.Field<ListBox>(form, "styleModelBox");
                Assert.Equal("Width:100px;", text.Text);
                Assert.Equal("format:(number,N2)", TestHost.Field<DataFormatSetting>(form, "_dataFormat").Format);
                // Editing a property in the grid rebuilds the whole style text. Height is added,
                // and ForeColor and Background-Color are written with their defaults.
                TestHost.SetGridValue(TestHost.Field<PropertyGrid>(form, "propertyGrid1"), "2.高度", "30px");
                Assert.Equal("Width:100px;Height:30px;ForeColor:#000000;Background-Color:#FFFFFF;", text.Text);

                // Double-clicking a style model replaces the text with that model's value. The
                // format part is kept and rejoined on OK.
                models.SelectedIndex = models.Items.Cast<ListItem>().ToList().FindIndex(m => m.Value == "Width:100%;");
                TestHost.Call(form, "styleModelBox_DoubleClick", null, EventArgs.Empty);
                Assert.Equal("Width:100%;", text.Text);
                TestHost.Field<Button>(form, "button1").PerformClick();
                Assert.Equal(DialogResult.OK, form.DialogResult);
                Assert.Equal("Width:100%;format:(number,N2)", form.selectedValue);
            }
            // A value the user does not touch comes back exactly as given, without default colors
            // added.
            using (StyleForm form = new StyleForm())
            {
                form.selectedValue = "Width:100px;Height:20px;";
                TestHost.Show(form);
                TestHost.Field<Button>(form, "button1").PerformClick();
                Assert.Equal("Width:100px;Height:20px;", form.selectedValue);
            }
            using (StyleForm form = new StyleForm())
            {
                form.selectedValue = "Width:100px;";
                TestHost.Show(form);
                // button3 closes with OK and an empty value, discarding both style and format.
                TestHost.Field<Button>(form, "button3").PerformClick();
                Assert.Equal(DialogResult.OK, form.DialogResult);
                Assert.Equal(string.Empty, form.selectedValue);
            }
        }

        /// <summary>
        /// What a property grid hands to an editor: the context of the property and its editor service.
        /// </summary>
        class GridContext : ITypeDescriptorContext, IWindowsFormsEditorService
        {
            /// <summary>
            /// Must be set before Edit whenever the editor opens its dialog through ShowDialog,
            /// because ShowDialog invokes it with no null check.
            /// </summary>
            public Func<Form, DialogResult> OnDialog;

            public GridContext(object instance, string property)
            {
                Instance = instance;
                PropertyDescriptor = TypeDescriptor.GetProperties(instance)[property];
            }

            public object Instance { get; private set; }
            public PropertyDescriptor PropertyDescriptor { get; private set; }
            public IContainer Container { get { return null; } }
            /// <summary>
            /// Returning this context as the editor service lets the editor's ShowDialog calls
            /// reach OnDialog.
            /// </summary>
            public object GetService(Type type) { return type == typeof(IWindowsFormsEditorService) ? this : null; }
            public bool OnComponentChanging() { return true; }
            public void OnComponentChanged() { }
            public void CloseDropDown() { }
            public void DropDownControl(Control control) { }
            public DialogResult ShowDialog(Form form) { return OnDialog(form); }

            /// <summary>
            /// Runs the property's UITypeEditor the way a grid would, with this object as both
            /// context and service provider. It requires a modal editor, passes in the current
            /// value and writes back whatever EditValue returns.
            /// </summary>
            public void Edit()
            {
                UITypeEditor editor = (UITypeEditor)PropertyDescriptor.GetEditor(typeof(UITypeEditor));
                Assert.Equal(UITypeEditorEditStyle.Modal, editor.GetEditStyle(this));
                PropertyDescriptor.SetValue(Instance, editor.EditValue(this, this, PropertyDescriptor.GetValue(Instance)));
            }
        }

        [Fact]
        public void PageControlEditorsOpenTheirDialogs()
        {
            EditPageControl control = (EditPageControl)example.Program.NewControl(false);
            control.Style = "Width:1px;";
            GridContext style = new GridContext(control, "Style");
            // The StyleForm opened by the Style editor shows the current style, receives new text
            // and is confirmed.
            style.OnDialog = form =>
            {
                TestHost.Show(form);
                Assert.Equal("Width:1px;", TestHost.Field<TextBox>(form, "textBox1").Text);
                TestHost.Field<TextBox>(form, "textBox1").Text = "Width:100%;Height:30px;";
                TestHost.Field<Button>(form, "button1").PerformClick();
                return form.DialogResult;
            };
            style.Edit();
            Assert.Equal("Width:100%;Height:30px;", control.Style);

            // The field type is set first because the range dialog takes its data type from the
            // control: "1,5" read as a number gives MinValue 1.
            control.FieldType = PageControl.DbFieldType.Number;
            control.ValueConfine = "1,5";
            GridContext range = new GridContext(control, "ValueConfineDesc");
            range.OnDialog = form =>
            {
                // The dialog edits a ValueConfine through its property grid. Raising MaxValue to
                // 10 turns the stored range into "1,10".
                ValueConfine confine = (ValueConfine)form.Controls.OfType<PropertyGrid>().Single().SelectedObject;
                Assert.Equal(PageControl.DbFieldType.Number, confine.DataType);
                Assert.Equal(1, confine.MinValue);
                confine.MaxValue = 10;
                return DialogResult.OK;
            };
            range.Edit();
            Assert.Equal("1,10", control.ValueConfine);

            // This context has no OnDialog; the condition dialog is handled by TestHost.WhenModal
            // instead. The entered title 姓名 is stored as "<#2#>".
            GridContext condition = new GridContext(control, "ReadValueCondition");
            TestHost.WhenModal(dialog =>
            {
                TestHost.Field<TextBox>(dialog, "textBox1").Text = "com_yhb.id = <#姓名#>";
                TestHost.Field<Button>(dialog, "button1").PerformClick();
            }, condition.Edit);
            Assert.Equal("com_yhb.id = <#2#>", control.ReadValueCondition);
        }
    }
}
