/*
 * Shows a modal dialog with a tree of menu folders and programs, letting the user pick one
 * program, or check several when MultiSelect is on. On confirm, the chosen menu ids go to MenuID
 * and the matching cxid values from com_xtcdb go to ProID. In multi mode both are comma-separated
 * lists. Callers must set MultiSelect, MenuID and ProID before showing the form, because Load
 * passes them to Init, which builds the root and preselects a node. Child nodes are filled by
 * MenuTreeViewLoader each time a node is selected, so the tree grows on demand.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace drateTra
{
    public class SelectWebProgramForm : Form
    {
        private Button button1;
        private Button button2;
        private TreeView treeView1;

        private ImageList imageList1 = new ImageList();
        private MenuTreeViewLoader tvLoader = new MenuTreeViewLoader();

        private IContainer components = null;

        public string ProID { get; set; }
        public string MenuID { get; set; }
        /// <summary>
        /// Init copies this into TreeView.CheckBoxes during Load, so changing it afterwards has no
        /// effect on the tree.
        /// </summary>
        public bool MultiSelect { get; set; }

        public SelectWebProgramForm()
        {
            InitializeComponent();

            // AfterSelect is wired here, but AfterCheck is wired only at the end of Init, so nodes
            // added while the tree is first built do not reach the check handler.
            treeView1.AfterSelect += new TreeViewEventHandler(treeView1_AfterSelect);
            this.MultiSelect = false;

            this.ProID = string.Empty;
            this.MenuID = string.Empty;

        }

        private void SelectWebProgramForm_Load(object sender, EventArgs e)
        {
            Common.LocateButton(this, button1, button2);

            // These keys must match the keys given to the loader's Filters and to the root
            // ImageKey in Init, or the nodes show no icon.
            imageList1.Images.Add("folder", Properties.ResourcesC.folder);
            imageList1.Images.Add("page", Properties.ResourcesC.page);
            imageList1.Images.Add("root", Properties.ResourcesC.node1);

            this.Init();
        }

        private void Init()
        {
            treeView1.Nodes.Clear();
            treeView1.HideSelection = false;

            // 设置图标
            treeView1.ImageList = imageList1;

            treeView1.Nodes.Add("n0", Common.DefaultDbConnManager.Desc);
            // This string Tag is replaced a few lines below by a MenuNode. The root therefore
            // passes the "is MenuNode" test in button1_Click, and confirming with the root
            // selected returns MenuID "0".
            treeView1.Nodes[0].Tag = "0";
            treeView1.ImageKey = "root";
            treeView1.SelectedImageKey = "root";

            treeView1.CheckBoxes = MultiSelect;

            // 设置文件夹全路径
            MenuNode menu = new MenuNode(ObjectTypeEnum.Folder);
            menu.ID = "0";
            treeView1.Nodes[0].Tag = menu;

            // 设置图标显示路径
            tvLoader.Filters.Add(new MenuTreeViewLoader.NodeType(ObjectTypeEnum.Folder, "folder", "folder"));
            tvLoader.Filters.Add(new MenuTreeViewLoader.NodeType(ObjectTypeEnum.Program, "page", "page"));

            // When only ProID is known, MenuID is looked up from v_business so the tree can open
            // at that entry. A DBNull result leaves MenuID empty.
            if (string.IsNullOrEmpty(MenuID) && !string.IsNullOrEmpty(ProID))
            {
                object obj = Common.dbOperator.ExecuteScalar("select id from v_business where cxid=" + ProID);

                if (!Convert.IsDBNull(obj))
                {
                    MenuID = Convert.ToString(obj);
                }
            }

            tvLoader.ExpandSelectedNode(treeView1, MenuID);

            // ExpandAll opens only the nodes that exist at this point. Deeper levels appear when
            // LoadSubNode runs on selection.
            treeView1.ExpandAll();

            treeView1.AfterCheck += new TreeViewEventHandler(treeView1_AfterCheck);
        }

        void treeView1_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Children are loaded only on selection. SearchTree walks existing nodes only, so
            // checks can exist only on branches that have been loaded.
            tvLoader.LoadSubNode(e.Node);
        }

        private void button2_Click(object sender, EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Close();
        }

        private void button1_Click(object sender, EventArgs e)
        {
            if (!this.MultiSelect)
            {
                if (treeView1.SelectedNode == null || !(treeView1.SelectedNode.Tag is MenuNode))
                {
                    Common.ShowInfoDialog("请选择一个业务功能！");
                    return;
                }

                // In single mode any MenuNode is accepted, folders included. ProID falls back to
                // empty when com_xtcdb gives DBNull or null.
                this.MenuID = (treeView1.SelectedNode.Tag as MenuNode).ID;

                object obj = Common.dbOperator.ExecuteScalar("select cxid from com_xtcdb where id=" + MenuID);

                if (!Convert.IsDBNull(obj) && obj != null)
                {
                    this.ProID = Convert.ToString(obj);
                }
                else
                {
                    this.ProID = string.Empty;
                }
            }
            else
            {
                // SearchTree returns ids with a leading comma, e.g. ",5,7". Splitting with
                // RemoveEmptyEntries and rejoining gives "5,7,", and the trim leaves "5,7". When
                // the split yields nothing, the warning is shown and the dialog stays open.
                string menuIDs = SearchTree(treeView1.Nodes[0]);

                StringBuilder ids = new StringBuilder();

                Console.WriteLine(menuIDs);

                string[] mIndex = menuIDs.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                string tmpMIndex = string.Empty;

                foreach (string s in mIndex)
                {
                    tmpMIndex += s + ",";
                }

                if (string.IsNullOrEmpty(tmpMIndex))
                {
                    Common.ShowInfoDialog("请至少选择一个业务功能！");
                    return;
                }

                this.MenuID = tmpMIndex.TrimEnd(new char[] { ',' });

                // ProID is built from the query rows, so its order and count follow the result
                // set, not the checked nodes.
                System.Data.DataTable t = Common.dbOperator.ExecuteTable("select cxid from com_xtcdb where id in(" + tmpMIndex.TrimEnd(new char[] { ',' }) + ")");

                foreach (System.Data.DataRow r in t.Rows)
                {
                    ids.AppendFormat("{0},", r[0]);
                }

                this.ProID = ids.ToString().TrimEnd(new char[] { ',' });
            }

            this.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// Recurses through the subtree. A Program node adds its ID when checked, and any other
        /// node adds whatever its own descendants return, so folder IDs are never included. Every
        /// visited child must carry a MenuNode Tag.
        /// </summary>
        private string SearchTree(TreeNode treeNode)
        {
            string ret = string.Empty;

            foreach (TreeNode childNode in treeNode.Nodes)
            {
                if ((childNode.Tag as MenuNode).ObjectType == ObjectTypeEnum.Program)
                {
                    if (childNode.Checked)
                    {
                        ret += "," + (childNode.Tag as MenuNode).ID;
                    }
                }
                else
                {
                    string tmp = SearchTree(childNode);

                    if (!string.IsNullOrEmpty(tmp))
                    {
                        ret += "," + tmp;
                    }
                }
            }

            return ret;
        }

        void treeView1_AfterCheck(object sender, TreeViewEventArgs e)
        {
            // Unchecks any non-Program node as soon as it is checked. Setting Checked to false
            // raises AfterCheck again, but that second call finds it unchecked and stops.
            MenuNode n = e.Node.Tag as MenuNode;

            if (n.ObjectType == ObjectTypeEnum.Program)
            {

            }
            else
            {
                if (e.Node.Checked)
                {
                    e.Node.Checked = false;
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

        private void InitializeComponent()
        {
            this.button1 = new Button();
            this.button2 = new Button();
            this.treeView1 = new TreeView();
            this.SuspendLayout();
            // 
            // button1
            // 
            this.button1.Location = new Point(116, 349);
            this.button1.Name = "button1";
            this.button1.Size = new Size(75, 23);
            this.button1.TabIndex = 0;
            this.button1.Text = "确定";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new EventHandler(this.button1_Click);
            // 
            // button2
            // 
            this.button2.Location = new Point(224, 349);
            this.button2.Name = "button2";
            this.button2.Size = new Size(75, 23);
            this.button2.TabIndex = 1;
            this.button2.Text = "取消";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new EventHandler(this.button2_Click);
            // 
            // treeView1
            // 
            this.treeView1.Dock = DockStyle.Top;
            this.treeView1.Location = new Point(3, 3);
            this.treeView1.Name = "treeView1";
            this.treeView1.Size = new Size(310, 340);
            this.treeView1.TabIndex = 0;
            // 
            // SelectWebProgramForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(316, 384);
            this.Controls.Add(this.treeView1);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SelectWebProgramForm";
            this.Padding = new Padding(3);
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "业务功能";
            this.Load += new EventHandler(this.SelectWebProgramForm_Load);
            this.ResumeLayout(false);
        }
    }
}
