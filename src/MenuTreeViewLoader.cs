/*
 * Builds a menu TreeView lazily from COM_xtcdb. LoadSubNode adds the children of one node the
 * first time it is expanded. If Filters has entries, it keeps only rows of the listed node types
 * and gives them that type's image keys. ExpandSelectedNode and FindNode reach a menu that is not
 * loaded yet. They ask the stored procedure p_getParentMenu for its ancestors, load each level on
 * the way down, and then select or return the target. Every query runs on the connection named by
 * the data-source alias, or on Common.dbOperator when no alias is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Data;

namespace drateTra
{
    /// <summary>
    /// 树形结构加载器
    /// </summary>
    public class MenuTreeViewLoader
    {
        /// <summary>
        /// 节点的类型
        /// </summary>
        public class NodeType
        {
            /// <summary>
            /// 对象类型
            /// </summary>
            public ObjectTypeEnum ObjectType { get; set; }
            /// <summary>
            /// 默认图片键值
            /// </summary>
            public string ImageKey { get; set; }
            /// <summary>
            /// 展开键值
            /// </summary>
            public string SelectedImageKey { get; set; }
            /// <summary>
            /// 隐藏节点
            /// </summary>
            public string HiddenImageKey { get; set; }
            /// <summary>
            /// 是否定义隐藏
            /// </summary>
            public bool DefinedDisplay { get { return !string.IsNullOrEmpty(this.HiddenImageKey); } }
            /// <summary>
            /// 构造函数
            /// </summary>
            /// <param name="type">对象类型</param>
            /// <param name="imageKey">图片键</param>
            /// <param name="selectedImageKey">被选中的键</param>
            /// <param name="hiddenImageKey">隐藏的键</param>
            public NodeType(ObjectTypeEnum type, string imageKey, string selectedImageKey, string hiddenImageKey)
            {
                // The shorter constructors chain into this one. The two-argument form uses
                // imageKey for both the normal and selected image and leaves the hidden key empty,
                // so DefinedDisplay is false.
                ObjectType = type;
                ImageKey = imageKey;
                SelectedImageKey = selectedImageKey;
                HiddenImageKey = hiddenImageKey;
            }
            /// <summary>
            /// 构造函数
            /// </summary>
            /// <param name="type">对象类型</param>
            /// <param name="imageKey">图片键</param>
            /// <param name="selectedImageKey">被选中的键</param>
            public NodeType(ObjectTypeEnum type, string imageKey, string selectedImageKey)
                : this(type, imageKey, selectedImageKey, string.Empty)
            {

            }

            /// <summary>
            /// 构造函数
            /// </summary>
            /// <param name="type">对象类型</param>
            /// <param name="imageKey">图片键</param>
            public NodeType(ObjectTypeEnum type, string imageKey)
                : this(type, imageKey, imageKey)
            {

            }
        }
        #region 成员变量
        /// <summary>
        /// 整编节点类型
        /// </summary>
        private IList<NodeType> _filter = new List<NodeType>();
        /// <summary>
        /// Null or empty means the default Common.dbOperator. DbOperator checks this on every
        /// access.
        /// </summary>
        private string _dataSource = null;
        #endregion
        #region ctors
        /// <summary>
        /// 无参构造函数
        /// </summary>
        public MenuTreeViewLoader()
        {
            _dataSource = null;
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="dataSource">数据库别名，不能为空</param>
        public MenuTreeViewLoader(string dataSource)
        {
            // The alias is looked up in Common.dbConnManager each time a query runs, not when the
            // loader is built.
            _dataSource = dataSource;
        }
        #endregion
        #region 属性

        /// <summary>
        /// 取数据连接
        /// </summary>
        private altaTec.Data.eDbOperator DbOperator { get { if (string.IsNullOrEmpty(_dataSource)) return Common.dbOperator; else return Common.dbConnManager[_dataSource].DbOperator; } }
        /// <summary>
        /// 树视图节点类型过滤器
        /// </summary>
        public IList<NodeType> Filters { get { return _filter; } }
        #endregion

        #region 辅助函数
        /// <summary>
        /// 加载子节点
        /// </summary>
        /// <param name="node">节点</param>
        public void LoadSubNode(TreeNode node)
        {
            // A node that already has children counts as loaded, so each node queries the database
            // at most once. A node whose Tag is not a MenuNode is left alone.
            if (node.Nodes.Count > 0) { }//已经有子节点
            else if (node.Tag is MenuNode)
            {
                MenuNode menu = (MenuNode)node.Tag;
                try
                {
                    // {0} takes the parent menu id, unquoted. {1} takes the optional type clause,
                    // or nothing.
                    string sql = "select * from COM_xtcdb where fucaidanid={0} {1} order by caidancixu";
                    string typeFilter = string.Empty;
                    // Two filters whose object types have integer values 3 and 5 give " and
                    // nodeType in(3,5)". An empty Filters list loads every child type.
                    if (_filter.Count > 0)
                    {
                        typeFilter = " and nodeType in(";
                        foreach (NodeType item in _filter)
                        {
                            typeFilter += string.Format("{0},", (int)item.ObjectType);
                        }
                        typeFilter = typeFilter.TrimEnd(',');
                        typeFilter += ")";
                    }
                    DataTable table = DbOperator.ExecuteTable(string.Format(sql, menu.ID, typeFilter));
                    foreach (DataRow row in table.Rows)
                    {
                        MenuNode tmpMenu = MenuFactory.Create(row);
                        TreeNode tmp = new TreeNode();
                        tmp.Name = tmpMenu.ID;
                        tmp.Text = tmpMenu.Text;
                        tmp.Tag = tmpMenu;
                        // The first filter with the same object type sets the images. If no filter
                        // matches, the node keeps the tree's default image.
                        for (int k = 0; k < _filter.Count; k++)
                        {
                            if (_filter[k].ObjectType == tmpMenu.ObjectType)
                            {
                                // The hidden image is used only when the menu is not visible and
                                // that filter defines a hidden key. Otherwise the normal keys
                                // apply.
                                if (!tmpMenu.Visible && _filter[k].DefinedDisplay)
                                {
                                    tmp.ImageKey = _filter[k].HiddenImageKey;
                                    tmp.SelectedImageKey = _filter[k].HiddenImageKey;
                                }
                                else
                                {
                                    tmp.ImageKey = _filter[k].ImageKey;
                                    tmp.SelectedImageKey = _filter[k].SelectedImageKey;
                                }
                                break;
                            }
                        }
                        node.Nodes.Add(tmp);
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }
        /// <summary>
        /// 节点的展开
        /// </summary>
        /// <param name="treeView1">树形控件</param>
        /// <param name="menuId">菜单ID</param>
        /// <returns></returns>
        public bool ExpandSelectedNode(TreeView treeView1, string menuId)
        {
            // Starts from the first root node, so the tree must already hold at least one node.
            return ExpandSelectedNode(treeView1.Nodes[0], menuId, string.Empty);
        }
        /// <summary>
        /// 节点的展开
        /// </summary>
        /// <param name="treeView1">树形控件</param>
        /// <param name="menuId">菜单ID</param>
        /// <param name="proId">项目ID</param>
        /// <returns></returns>
        public bool ExpandSelectedNode(TreeView treeView1, string menuId, string proId)
        {
            return ExpandSelectedNode(treeView1.Nodes[0], menuId, proId);
        }
        /// <summary>
        /// 节点的展开
        /// </summary>
        /// <param name="tn">树形节点</param>
        /// <param name="menuId">菜单ID</param>
        /// <param name="proId">项目ID</param>
        /// <returns></returns>
        public bool ExpandSelectedNode(TreeNode tn, string menuId, string proId)
        {
            // With no menu id but a project id, the menu is looked up by cxid. A non-numeric
            // project id or a DBNull result falls back to "0".
            if (string.IsNullOrEmpty(menuId) && !string.IsNullOrEmpty(proId))
            {
                long cxid;
                object obj = long.TryParse(proId, out cxid) ? DbOperator.ExecuteScalar("select id from com_xtcdb where cxid=" + cxid) : DBNull.Value;
                if (!Convert.IsDBNull(obj))
                {
                    menuId = Convert.ToString(obj);
                }
                else
                {
                    menuId = "0";
                }
            }
            // Ancestor rows are sorted by lev descending. The walk moves down only when the
            // current node has a child with that row's id, so rows must come root first in this
            // order. A row that matches no child is skipped and the walk stays where it is.
            DataTable table = DbOperator.ExecuteProcedureTable("p_getParentMenu", new object[] { menuId });
            DataRow[] rows = table.Select("", "lev desc");
            LoadSubNode(tn);
            foreach (DataRow item in rows)
            {
                if (tn.Nodes.ContainsKey(Convert.ToString(item["id"])))
                {
                    tn = tn.Nodes[Convert.ToString(item["id"])];
                    LoadSubNode(tn);
                }
            }
            // The target must be a direct child of the last node reached. If it is not, nothing is
            // selected and the method returns false.
            if (tn.Nodes.ContainsKey(menuId))
            {
                tn.TreeView.SelectedNode = tn.Nodes[menuId];
                return true;
            }
            return false;
        }

        /// <summary>
        /// 取出选择的节点
        /// </summary>
        /// <param name="rootNode"></param>
        /// <param name="menuId"></param>
        /// <returns></returns>
        public TreeNode FindNode(TreeNode rootNode, string menuId)
        {
            // Searches the nodes already loaded first, so the database is queried only for a menu
            // that is not in the tree yet.
            TreeNode found = FindExistingNode(rootNode, menuId);
            if (found == null)
            {
                // Same ancestor walk as ExpandSelectedNode, except that the node is returned
                // rather than selected. Null means the walk did not reach the menu's parent.
                DataTable table = DbOperator.ExecuteProcedureTable("p_getParentMenu", new object[] { menuId });
                DataRow[] rows = table.Select("", "lev desc");
                TreeNode tree = rootNode;
                LoadSubNode(tree);
                foreach (DataRow item in rows)
                {
                    if (tree.Nodes.ContainsKey(Convert.ToString(item["id"])))
                    {
                        tree = tree.Nodes[Convert.ToString(item["id"])];
                        LoadSubNode(tree);
                    }
                }
                if (tree.Nodes.ContainsKey(menuId))
                {
                    found = tree.Nodes[menuId];
                }
            }
            return found;
        }

        /// <summary>
        /// 寻找节点
        /// </summary>
        /// <param name="rootNode"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static TreeNode FindExistingNode(TreeNode rootNode, string key)
        {
            // Depth-first, in preorder, over loaded nodes only, matching on Name. The first match
            // wins and nothing is loaded from the database.
            if (rootNode == null)
            {
                return null;
            }
            if (rootNode.Name == key)
            {
                return rootNode;
            }
            TreeNode result = null;
            foreach (TreeNode item in rootNode.Nodes)
            {
                result = FindExistingNode(item, key);
                if (result != null)
                {
                    break;
                }
            }
            return result;
        }
        #endregion
    }
}
