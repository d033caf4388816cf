/*
 * Builds a WinForms tree of departments from the COM_KSB table, loading each level only when it is
 * needed. LoadSubNodes adds the direct sub-departments of a node as children named "d_<id>", each
 * carrying a MenuNode descriptor. FindNode finds a node by that name. When the node is not loaded
 * yet, FindNode reads the node's parent chain from the database and loads each level from the root
 * down, then searches again. FindExistingNode is the depth-first search behind each step, and it
 * sees only nodes already loaded.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

namespace drateTra
{
 public class DepartmentTreeLoader
 {
  /// <summary>
  /// 子节点前缀编码
  /// </summary>
  public const string C_NODE_NAME_PREFIX_CODE = "d";

  public static void LoadSubNodes(TreeNode selectedNode)
  {
   // Children are loaded only once. A department with no sub-departments stays empty and is
   // queried again on every call.
   if (selectedNode.Nodes.Count >0) 
   {
    return;
   }
   string deptId = selectedNode.Name;
   // Loaded child nodes have names like "d_12", which are not integers, so their department ID is
   // taken from the MenuNode in Tag.
   if(!Common.IsInt(deptId))
   {
    deptId = ((MenuNode)selectedNode.Tag).ID;
   }
   // Single quotes in the ID are doubled before it goes into the SQL literal. Children come back
   // ordered by xuhao, then by name.
   string strSQL = "select keshi_id,keshiMing,fukeshi_id from COM_KSB where fukeshi_id='" + (deptId ?? string.Empty).Replace("'", "''") + "' order by xuhao,KeShiMing";
   DataTable dt = Common.dbOperator.ExecuteTable(strSQL);
   foreach(DataRow dr in dt.Rows)
   {
    MenuNode descriptor = new MenuNode(ObjectTypeEnum.Department);
    descriptor.ID = Convert.ToString(dr["keshi_id"]);
    descriptor.ParentID= Convert.ToString(dr["fukeshi_id"]);
    descriptor.Text = Convert.ToString(dr["keshiming"]);

    TreeNode tn = new TreeNode();
    tn.Name = string.Format("{0}_{1}", C_NODE_NAME_PREFIX_CODE, descriptor.ID);
    tn.Text = descriptor.Text;
    tn.Tag = descriptor;
    tn.ImageKey = "dw";
    tn.SelectedImageKey = "dw";
    
    selectedNode.Nodes.Add(tn);
   }
  }
  
  public static string GetNodeName(string deptId)
  {
   return string.Format("{0}_{1}", C_NODE_NAME_PREFIX_CODE, deptId);
  }
  /// <summary>
  /// 通过指定的节点名称，在rootNode中找到对应的树Node
  /// </summary>
  public static TreeNode FindNode(TreeNode rootNode, string nodeName)
  {
   TreeNode tnRet = FindExistingNode(rootNode, nodeName);
   if( tnRet == null )
   {
    //获取从人事科室节点到父科室节点的路径ID列表
    IList<string> parentDeptIDs = GetParentNodes(nodeName.Substring(nodeName.IndexOf('_')+1));
    tnRet = rootNode;
    LoadSubNodes(tnRet);//加载第一级科室节点
    // The list runs from the nearest parent to the farthest ancestor, so it is walked backwards.
    // For example, parents [7, 1] load d_1 and then d_7 beneath it. The walk stops when an
    // ancestor is not found or when the target itself is reached.
    for(int i = parentDeptIDs.Count-1;i>=0;i--)
    {
     tnRet = FindExistingNode(tnRet, GetNodeName(parentDeptIDs[i]));
     if( tnRet != null && tnRet.Name != nodeName)
     {
      LoadSubNodes(tnRet);
     }
     else break;
    }
    tnRet = FindExistingNode(rootNode, nodeName);
   }
   return tnRet;
  }

  private static IList<string> GetParentNodes(string deptId)
  {
   IList<string> list = new List<string>();
   string strSQL = "";
   // Collects at most 12 ancestors. It stops early when a department has no row or has a null
   // parent.
   for(int i=0;i<12;i++)
   {
    strSQL = "select FuKeShi_ID from COM_KSB WHERE Keshi_ID='" + deptId.Replace("'", "''") + "'";
    object obj = Common.dbOperator.ExecuteScalar(strSQL);
    if(obj == null || Convert.IsDBNull(obj))
    {
     break;
    }
    deptId = Convert.ToString(obj);
    list.Add(deptId);
   }
   return list;
  }

  /// <summary>
  /// 获取现有树节点
  /// </summary>
  public static TreeNode FindExistingNode(TreeNode pNode, string key)
  {
   if( pNode == null ) 
   {
    return null;
   }
   if( pNode.Name == key )
   {
    return pNode;
   }
   TreeNode tn = null;
   // Preorder search that returns the first match. It returns null when nothing matches or pNode
   // is null.
   foreach(TreeNode nd in pNode.Nodes)
   {
    tn = FindExistingNode(nd, key);
    if( tn != null)
     break;
   }
   return tn;
  }
 }
}
