/*
 * Shows a tree of menu nodes, rooted at the database connection URL, and lets the user pick one.
 * On Load, InitTree builds a root node tagged with a Root MenuNode. It registers a folder filter
 * plus one filter for each supported entry in ObjectTypes, then has the shared MenuTreeViewLoader
 * fill the root's children. Selecting a node hands it to the same loader to fill its children. OK
 * copies the selected node's Tag into SelectedMenuNode and closes with DialogResult.OK, while
 * Cancel closes with DialogResult.Cancel. Callers set ObjectTypes and optionally SelectedMenuNode
 * before showing the form, because both are read during Load.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace drateTra
{
    public partial class FolderBrowserForm : Form
    {
        FolderBrowserDialog folderBrowser = new FolderBrowserDialog();
        /// <summary>
        /// Read once in InitTree to pick which node kinds appear besides folders; entries other
        /// than Table, Program and Flow add nothing.
        /// </summary>
        public IList<ObjectTypeEnum> ObjectTypes = new List<ObjectTypeEnum>();
        /// <summary>
        /// On entry, a node whose ID is revealed when the tree opens; after OK, the MenuNode from
        /// the tree node the user selected.
        /// </summary>
        public MenuNode SelectedMenuNode { get; set; }
        /// <summary>
        /// One loader per form, so the filters added in InitTree apply to every later LoadSubNode
        /// call.
        /// </summary>
        MenuTreeViewLoader tvLoader = new MenuTreeViewLoader();
        public FolderBrowserForm()
        {
            InitializeComponent();
        }

        private void OpenFolderForm_Load(object sender, EventArgs e)
        {
            Common.LocateButton(this, new Button[] { button2, button1 });
            // Replaces the uniform 2-pixel designer padding with 4 on the left, right and bottom
            // and 2 on top.
            this.Padding = new System.Windows.Forms.Padding(4, 2, 4, 4);
            InitTree();
            
        }

        void LoadSubNode(TreeNode node)
        {
            tvLoader.LoadSubNode(node);
        }
        void InitTree()
        {
            TreeNode root;
            MenuNode menuNode = null;
            this.treeView1.ShowNodeToolTips = true;
            this.treeView1.HideSelection = false;
            this.treeView1.Nodes.Clear();
            // The image keys set on nodes below refer to the names given in imageList1.
            this.treeView1.ImageList = this.imageList1;
            root = new TreeNode();
            root.Text = string.Format("{0}", Common.dbConnManager.Url);

            root.SelectedImageKey = "root";
            root.ImageKey = "root";
            root.Name = "root";
            // The root's Tag is a MenuNode like every other node's, since button2_Click casts
            // whatever Tag is selected to MenuNode.
            menuNode = new MenuNode(ObjectTypeEnum.Root);
            menuNode.ID = "0";
            root.Tag = menuNode;

            root.ToolTipText = Common.dbConnManager.Url;
            this.treeView1.Nodes.Add(root);
            // Folders are registered whatever ObjectTypes holds, and before the other kinds.
            tvLoader.Filters.Add(new MenuTreeViewLoader.NodeType(ObjectTypeEnum.Folder,"folder","OpenedFolder","folder-i"));
            foreach (ObjectTypeEnum type in ObjectTypes)
            {
                switch (type)
                {
                    case ObjectTypeEnum.Table:
                        tvLoader.Filters.Add(new MenuTreeViewLoader.NodeType(ObjectTypeEnum.Table, "TableHS"));
                        break;
                    case ObjectTypeEnum.Program:
                        tvLoader.Filters.Add(new MenuTreeViewLoader.NodeType(ObjectTypeEnum.Program, "page"));
                        break;
                    case ObjectTypeEnum.Flow:
                        tvLoader.Filters.Add(new MenuTreeViewLoader.NodeType(ObjectTypeEnum.Flow, "flow"));
                        break;
                    default:
                        break;
                }    
            }
            // Only the root's children are loaded up front; deeper levels are loaded when a node
            // is selected.
            LoadSubNode(this.treeView1.Nodes[0]);
            // Skipped when no preselection was given or its ID is null or empty.
            if (SelectedMenuNode != null && !string.IsNullOrEmpty(SelectedMenuNode.ID))
            {
                tvLoader.ExpandSelectedNode(treeView1, SelectedMenuNode.ID);
            }
            treeView1.ExpandAll();
        }

        private void button1_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            this.Close();
        }
        private void button2_Click(object sender, EventArgs e)
        {
            // Reads the MenuNode stored in the selected node's Tag.
            this.SelectedMenuNode = (MenuNode)this.treeView1.SelectedNode.Tag;
            DialogResult = DialogResult.OK;
            this.Close();
        }

        private void treeView1_AfterSelect(object sender, TreeViewEventArgs e)
        {
            LoadSubNode(e.Node);
        }
    }
}
