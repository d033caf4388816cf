/*
 * Runs the library's database jobs against a test database prepared by TestHost.Start. The tests
 * cover menu nodes, backups, id allocation, the cached data manager, the data-source manager, tree
 * lookups and rights. Results are checked both through the library's objects and with direct SQL
 * via Scalar. Many asserts depend on the seeded rows.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using altaTec.Data;
using Xunit;

namespace drateTra.Tests
{
    /// <summary>
    /// The jobs that read and write the database, through the data service stand-in.
    /// </summary>
    public class DataTests
    {
        /// <summary>
        /// xUnit creates a new instance for every test, so Start runs before each one.
        /// </summary>
        public DataTests()
        {
            TestHost.Start();
        }

        /// <summary>
        /// Reads through Common.dbOperator, the same operator the library itself uses.
        /// </summary>
        static object Scalar(string sql)
        {
            return Common.dbOperator.ExecuteScalar(sql);
        }

        [Fact]
        public void MenuNodeSavesLoadsAndDeletes()
        {
            MenuNode node = MenuFactory.Create(ObjectTypeEnum.Folder);
            // GetMaxID gives one past the largest id, so the new folder takes an unused id.
            node.ID = Convert.ToString(Common.GetMaxID("com_xtcdb", "id"));
            node.ParentID = "100";
            node.Text = "新目录";
            node.Save();

            MenuNode loaded = new MenuNode();
            loaded.ID = node.ID;
            Assert.True(loaded.Load());
            Assert.Equal("新目录", loaded.Text);
            // siblings 101 and 102 hold orders 1 and 2; the table node 104 is not counted
            Assert.Equal(3, loaded.Order);
            Assert.Equal(ObjectTypeEnum.Folder, loaded.ObjectType);
            Assert.Equal(32, loaded.GID.Length);

            loaded.Text = "改名";
            loaded.Save();
            Assert.Equal("改名", Scalar("select caidanxiangming from com_xtcdb where id=" + node.ID));
            // A count of exactly one after the second Save shows that saving a loaded node updates
            // its row rather than inserting another.
            Assert.Equal(1L, Convert.ToInt64(Scalar("select count(*) from com_xtcdb where id=" + node.ID)));

            loaded.Delete();
            Assert.False(loaded.Load());
        }

        [Fact]
        public void DeletingAProgramDeletesItsDefinitionsByProgramId()
        {
            // Menu 110 points at program 601 through cxid. The definition row with id 110 belongs
            // to another program and must survive, which shows that deletion goes by cxid, not by
            // the menu id.
            Common.dbOperator.ExecuteNonQuery("insert into com_xtcdb (id, fucaidanid, caidanxiangming, caidancixu, xianshi, nodetype, cxid) values (110, 100, '待删', 9, 1, 3, 601);"
                + "insert into com_aspsjgl_zb values (601, '待删'); insert into com_aspsjgl_bt values (601); insert into com_aspsjgl_zb values (110, '他人')");
            MenuNode node = new MenuNode();
            node.ID = "110";
            node.Load();
            node.Delete();
            Assert.Equal(0L, Convert.ToInt64(Scalar("select count(*) from com_aspsjgl_zb where id=601")));
            Assert.Equal(0L, Convert.ToInt64(Scalar("select count(*) from com_aspsjgl_bt where cxid=601")));
            Assert.Equal(1L, Convert.ToInt64(Scalar("select count(*) from com_aspsjgl_zb where id=110")));
            Assert.Null(Scalar("select id from com_xtcdb where id=110"));
        }

        [Fact]
        public void BackupIsRecoveredByItsKey()
        {
            // The quote in the content checks that it is stored and returned intact.
            Common.Backup("obj-1", BackupFlag.Report, "备注", "内容'1");
            // The backup's key is read from c00 of the row whose c01 is the object id.
            string key = Convert.ToString(Scalar("select c00 from com_c01 where c01='obj-1'"));
            Assert.Equal("内容'1", Common.Recovery(key));
            Assert.Equal(string.Empty, Common.Recovery("no such key"));
        }

        [Fact]
        public void GetMaxIdCountsOnFromTheLargestKey()
        {
            // 4 is one past the largest seeded keshi_id, 3.
            Assert.Equal(4, Common.GetMaxID("com_ksb", "keshi_id"));
            Assert.Equal(1, Common.GetMaxID("com_dxb", "id"));
        }

        [Fact]
        public void DataManagerLoadsKeyedTablesAndLazyOnes()
        {
            Common.dataManager.Load();
            DataTable menus = Common.dataManager.XTCDB;
            // XTCDB comes back empty yet keyed on id, while Department is filled with the three
            // seeded departments.
            Assert.Empty(menus.Rows);
            Assert.Equal("id", menus.PrimaryKey[0].ColumnName);
            Assert.Equal("keshi_id", Common.dataManager.Data.Tables["com_ksb"].PrimaryKey[0].ColumnName);
            Assert.Equal(3, Common.dataManager.Department.Rows.Count);

            Assert.Equal("用户", Common.dataManager.Business.Select("id=101")[0]["bt"]);
            // A known program id is shown as menu name with the program title in brackets, and an
            // unknown id passes through unchanged.
            Assert.Equal("用户管理(用户)", new SubWebProgramConverter().ConvertTo("101", typeof(string)));
            Assert.Equal("x1", new SubWebProgramConverter().ConvertTo("x1", typeof(string)));
        }

        [Fact]
        public void DataManagerWritesItsCachedTables()
        {
            Common.dataManager.Load();
            DataTable dict = Common.dataManager.B02;
            // Write inserts these added rows and then leaves them Unchanged, as the next assert
            // checks.
            dict.Rows.Add("dict-1");
            dict.Rows.Add("dict-2");
            Common.dataManager.Write();
            Assert.Equal(2L, Convert.ToInt64(Scalar("select count(*) from com_b02 where c00 like 'dict-%'")));
            Assert.Equal(DataRowState.Unchanged, dict.Rows[0].RowState);

            // The row is only marked here; the following Write removes it from the database and
            // leaves dict-2 alone.
            Common.dataManager.DeleteDataRows("COM_B02", "c00='dict-1'");
            Common.dataManager.Write();
            Assert.Equal("dict-2", Scalar("select c00 from com_b02 where c00 like 'dict-%'"));
        }

        [Fact]
        public void DbConnManagerBuildsAnOperatorPerDataSource()
        {
            Common.dbConnManager.Load();
            Assert.Equal(1, Common.dbConnManager.DbConnCount);
            Assert.True(Common.dbConnManager.ContainsKey("0"));
            Assert.Equal(Convert.ToString((int)eDatabaseTypes.PostgreSQL), Common.dbConnManager.GetDbType("0"));
            // The six counted rows are the seeded roles.
            Assert.Equal(6L, Convert.ToInt64(Common.dbConnManager.dbOperatorList["0"].ExecuteScalar("select count(*) from com_gwb")));
            // Decoding the agent config string gives back the manager's Url as Server.
            WebConfigItem agent = WebConfigManager.Decode(Common.dbConnManager["0"].AgentConfigString);
            Assert.Equal(Common.dbConnManager.Url, agent.Server);
            // An unknown data source id throws a plain Exception.
            Assert.Throws<Exception>(() => Common.dbConnManager["9"]);
        }

        /// <summary>
        /// Builds a root tree node whose Name is the given name and whose Tag is a Root MenuNode
        /// with the given id, then adds it to the view.
        /// </summary>
        static TreeNode Root(TreeView view, string name, string id)
        {
            MenuNode menu = new MenuNode(ObjectTypeEnum.Root);
            menu.ID = id;
            TreeNode root = new TreeNode(name);
            root.Name = name;
            root.Tag = menu;
            view.Nodes.Add(root);
            return root;
        }

        [Fact]
        public void MenuTreeFindsAndOpensNodesThroughTheirParents()
        {
            MenuTreeViewLoader loader = new MenuTreeViewLoader();
            loader.Filters.Add(new MenuTreeViewLoader.NodeType(ObjectTypeEnum.Folder, "folder"));
            loader.Filters.Add(new MenuTreeViewLoader.NodeType(ObjectTypeEnum.Program, "page"));
            TreeNode root = Root(new TreeView(), "root", "0");
            // Only the root exists beforehand, yet node 103 is found with parent 102, so FindNode
            // fills in the levels between.
            TreeNode found = loader.FindNode(root, "103");
            Assert.Equal("角色管理", found.Text);
            Assert.Equal("102", found.Parent.Name);
            // FindExistingNode, unlike FindNode, gives null for 104 here.
            Assert.Null(MenuTreeViewLoader.FindExistingNode(root, "104"));

            TreeView view = new TreeView();
            Root(view, "root", "0");
            // The lookup by 502 ends with menu node 103 selected, while an unknown 999 returns
            // false.
            Assert.True(loader.ExpandSelectedNode(view.Nodes[0], string.Empty, "502"));
            Assert.Equal("103", view.SelectedNode.Name);
            Assert.False(loader.ExpandSelectedNode(view, "999"));
        }

        [Fact]
        public void DepartmentTreeFindsANodeThroughItsParents()
        {
            TreeNode root = Root(new TreeView(), "d_0", "0");
            // Department nodes are named with a "d_" prefix before their id.
            TreeNode found = DepartmentTreeLoader.FindNode(root, "d_3");
            Assert.Equal("会计组", found.Text);
            Assert.Equal("d_2", found.Parent.Name);
        }

        [Fact]
        public void RightsAreSavedAndLoadedWithTheirDataFilter()
        {
            WebProgram program = new WebProgram();
            program.ID = "103";
            program.GnRead.AddRole("5", "财务");
            program.GnRead.AddRole("3", "管理员");
            program.GnWrite.AddRole("3", "管理员");
            program.Rights.AddDataFilter("5").Filter = "c=1";
            program.Rights.AllowDataFilter = true;
            // SaveRights writes one row per role for the menu and, as the asserts show, for each
            // folder above it up to 100.
            program.SaveRights();

            // the folders above the menu get its roles too
            Assert.Equal(2L, Convert.ToInt64(Scalar("select count(*) from com_yhqxb where caidan_id=103")));
            Assert.Equal(2L, Convert.ToInt64(Scalar("select count(*) from com_yhqxb where caidan_id=102")));
            Assert.Equal(2L, Convert.ToInt64(Scalar("select count(*) from com_yhqxb where caidan_id=100")));

            WebProgram loaded = new WebProgram();
            loaded.ID = "103";
            loaded.LoadRights();
            // Roles come back in no fixed order, so they are sorted before comparing.
            Assert.Equal(new[] { "3", "5" }, loaded.GnRead.RoleList.Select(r => r.Value).OrderBy(v => v));
            Assert.Equal("3", loaded.GnWrite.Roles);
            Assert.Equal("管理员", loaded.GnWrite.RoleList[0].Text);
            ViewingNode.DataFilterItem filter = Assert.Single(loaded.Rights.Filters);
            Assert.Equal("5", filter.RoleID);
            Assert.Equal("c=1", filter.Filter);
            Assert.Equal("财务", filter.Role);
            Assert.True(loaded.Rights.AllowDataFilter);
            // A fresh load leaves RightsHasModified false even though the filter was read in.
            Assert.False(loaded.Rights.RightsHasModified);
        }
    }
}
