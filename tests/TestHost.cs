using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using altaTec.Data;
using drateTra;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace drateTra.Tests
{
    /// <summary>
    /// Sets the library going as a host does, on the database that DRATETRA_DB names, with a few
    /// rows of its own.
    /// </summary>
    static class TestHost
    {
        class Project : IProjectProperty
        {
            public DBConnectTypes ConnectToService { get { return DBConnectTypes.WebService; } }
        }

        const string Seed = @"
truncate com_xtcdb, com_c01, com_aspsjgl_zb, com_aspsjgl_cb, com_aspsjgl_glcx, com_aspsjgl_bt, com_aspsjgl_cxgnb,
  com_aspsjgl_gngwb, com_yhqxb, com_xtcdb_jstj, com_ksb, com_yhb, com_yhgwdzb, com_b02;
delete from com_gwb where gangwei_id > 4;
insert into com_xtcdb (id, fucaidanid, caidanxiangming, caidancixu, xianshi, nodetype, cxid) values
  (100, 0, '系统管理', 1, 1, 1, null), (101, 100, '用户管理', 1, 1, 3, 501), (102, 100, '子目录', 2, 1, 1, null),
  (103, 102, '角色管理', 1, 1, 3, 502), (104, 100, '用户表', 3, 1, 4, null);
insert into com_aspsjgl_zb values (501, '用户'), (502, '角色');
insert into com_gwb values (5, '财务'), (6, '人事');
insert into com_ksb values (1, 0, '总部', 1), (2, 1, '财务部', 1), (3, 2, '会计组', 1);
insert into com_yhb values (1, '张三', 'zhangsan', 2), (2, '李四', 'lisi', 1);
insert into com_yhgwdzb (renyuan_id, gangwei_id) values (1, 3), (1, 5);";

        static TestHost()
        {
            string url = Environment.GetEnvironmentVariable("DRATETRA_DB") ?? "Host=localhost;Database=dratetra;Username=dratetra";
            string pwd = Environment.GetEnvironmentVariable("DRATETRA_DB_PASSWORD") ?? "dratetra";
            Common.dbOperator = new eDbManager(url, "0", "", pwd, string.Empty).CreateDbOperator();
            Common.dbOperator.ExecuteNonQuery(Seed);
            Common.dbConnManager.Url = url;
            Common.dbConnManager.WebServicePwd = pwd;
            Common.projectProperty = new Project();
            Common.theOperator.Login = "tester";
            Common.dbConnManager.Load();
            Common.dataManager.Load();
        }

        public static void Start()
        {
        }

        /// <summary>
        /// A private field of a form, such as one of its controls.
        /// </summary>
        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        /// <summary>
        /// Shows the form without blocking and lets it handle what is queued.
        /// </summary>
        public static void Show(Form form)
        {
            form.Show();
            Application.DoEvents();
        }

        /// <summary>
        /// Runs action; the modal form that it opens is handed to handle, which must close it.
        /// </summary>
        public static void WhenModal(Action<Form> handle, Action action)
        {
            Timer timer = new Timer();
            timer.Interval = 200;
            timer.Tick += delegate
            {
                foreach (Form open in Application.OpenForms)
                {
                    if (open.Modal)
                    {
                        timer.Stop();
                        handle(open);
                        return;
                    }
                }
            };
            timer.Start();
            action();
            timer.Stop();
        }

        /// <summary>
        /// Runs action, answering with result the message box that it opens.
        /// </summary>
        public static void Answer(DialogResult result, Action action)
        {
            WhenModal(box => box.DialogResult = result, action);
        }

        /// <summary>
        /// Calls a private method of a form, such as an event handler.
        /// </summary>
        public static void Call(object owner, string name, params object[] args)
        {
            owner.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(owner, args);
        }

        /// <summary>
        /// Enters value in the row of a property grid labelled label, as a user does.
        /// </summary>
        public static void SetGridValue(PropertyGrid grid, string label, object value)
        {
            GridItem root = grid.SelectedGridItem;
            while (root.Parent != null) root = root.Parent;
            GridItem item = root.GridItems.Cast<GridItem>().SelectMany(c => c.GridItems.Cast<GridItem>()).First(g => g.Label == label);
            item.GetType().GetMethod("SetValue", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(item, new object[] { value, null });
        }
    }
}
