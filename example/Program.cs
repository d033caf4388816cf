// Example host: sets drateTra going as a host program does, opens the dialog named by its first
// argument, and prints what the dialog hands back when it closes with OK.
using System;
using System.ComponentModel;
using System.Configuration;
using System.Windows.Forms;
using altaTec.Data;
using drateTra;

namespace example
{
    /// <summary>
    /// Answers the project-property query with WebService, the only connection type this host
    /// reports; Main installs it as Common.projectProperty before any dialog opens.
    /// </summary>
    class Host : IProjectProperty
    {
        public DBConnectTypes ConnectToService { get { return DBConnectTypes.WebService; } }
    }

    /// <summary>
    /// Serves as the owner window of BackupForm in the backup case, and its IBackup implementation
    /// stores a new backup of ObjectId through Common.Backup.
    /// </summary>
    class MainForm : Form, IBackup
    {
        /// <summary>
        /// Filled from the command-line argument before the dialog opens; Backup uses it both as
        /// the object key and inside the stored content.
        /// </summary>
        public string ObjectId;

        public void Backup(BackupFlag flag)
        {
            // The stored content is only a label with the local time. For example, ObjectId "42"
            // gives "content of 42 at " followed by the time in yyyy-MM-dd HH:mm:ss form.
            Common.Backup(ObjectId, flag, "example", "content of " + ObjectId + " at " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
        }
    }

    public static class Program
    {
        /// <summary>
        /// Printed when the first argument matches no case, and Main then returns 1.
        /// </summary>
        const string Usage = "dialogs: backup OBJECTID | folders [MENUID] | programs [multi] [MENUID] | field [VALUE] | condition [VALUE] | roles [IDS] | style [VALUE] | properties [list]";

        /// <summary>
        /// The environment variable wins over the appSettings key of the config file; when neither
        /// is set the result is null.
        /// </summary>
        static string Setting(string variable, string key)
        {
            return Environment.GetEnvironmentVariable(variable) ?? ConfigurationManager.AppSettings[key];
        }

        /// <summary>
        /// A control of a program on data source "0", with two brother controls that have titles.
        /// </summary>
        public static PageControl NewControl(bool list)
        {
            // Each call builds a new program, so controls from different calls never share a
            // parent, and the returned control has the other two as siblings in the same
            // collection.
            WebProgram program = new WebProgram();
            program.ID = "1";
            program.ListTableName = "com_yhb";
            program.EditTableName = "com_yhb";
            program.DataSourceID = "0";
            // Each row is a title and its database field, used in row order, so the returned
            // control is the first row.
            string[,] fields = { { "科室", "suoshukeshi_id" }, { "姓名", "xingming" }, { "登录名", "login" } };
            for (int i = 0; i < 3; i++)
            {
                // The cast gives both branches of the conditional a common type, since
                // ListPageControl and EditPageControl are different classes.
                PageControl c = list ? (PageControl)new ListPageControl(program) : new EditPageControl(program);
                c.ControlTitle = fields[i, 0];
                c.DatabaseField = fields[i, 1];
                (list ? program.ListControls : program.EditControls).Add(c);
            }
            return (list ? program.ListControls : program.EditControls)[0];
        }

        /// <summary>
        /// WinForms dialogs and the PropertyGrid need a single-threaded apartment on the main
        /// thread.
        /// </summary>
        [STAThread]
        static int Main(string[] args)
        {
            string url = Setting("DRATETRA_DB", "db");
            string pwd = Setting("DRATETRA_DB_PASSWORD", "dbPassword");
            // Every dialog below reads the shared state in Common, so all of it is set here first.
            // The connection manager gets its Url and password before its Load call.
            Common.dbOperator = new eDbManager(url, "0", "", pwd, string.Empty).CreateDbOperator();
            Common.dbConnManager.Url = url;
            Common.dbConnManager.WebServicePwd = pwd;
            Common.projectProperty = new Host();
            Common.theOperator.Login = Environment.UserName;
            Common.dbConnManager.Load();
            Common.dataManager.Load();

            // Missing arguments become empty strings, so running with no arguments falls to the
            // default case and prints the usage.
            string name = args.Length > 0 ? args[0] : string.Empty;
            string arg = args.Length > 1 ? args[1] : string.Empty;
            switch (name)
            {
                case "backup":
                    using (MainForm main = new MainForm())
                    using (BackupForm form = new BackupForm())
                    {
                        main.ObjectId = arg;
                        form.ObjectId = arg;
                        form.ObjectFlag = BackupFlag.Program;
                        // Passing main makes it the dialog's owner. On OK the chosen key is turned
                        // back into stored content by Common.Recovery, which the tests show gives
                        // an empty string for an unknown key.
                        if (form.ShowDialog(main) == DialogResult.OK)
                            Console.WriteLine(Common.Recovery(form.SelectedValue));
                    }
                    break;
                case "folders":
                    using (FolderBrowserForm form = new FolderBrowserForm())
                    {
                        form.ObjectTypes.Add(ObjectTypeEnum.Program);
                        form.ObjectTypes.Add(ObjectTypeEnum.Table);
                        // The node carries only an ID, telling the dialog which menu to start at.
                        // Only Program and Table objects are asked for.
                        form.SelectedMenuNode = new MenuNode();
                        form.SelectedMenuNode.ID = arg;
                        if (form.ShowDialog() == DialogResult.OK)
                            Console.WriteLine("{0} {1}", form.SelectedMenuNode.ID, form.SelectedMenuNode.Text);
                    }
                    break;
                case "programs":
                    using (SelectWebProgramForm form = new SelectWebProgramForm())
                    {
                        // With "multi" the menu id moves to the third argument. For example,
                        // "programs multi 12" sets MultiSelect to true and MenuID to "12", while
                        // "programs 12" sets MultiSelect to false and MenuID to "12".
                        form.MultiSelect = arg == "multi";
                        form.MenuID = form.MultiSelect ? (args.Length > 2 ? args[2] : string.Empty) : arg;
                        if (form.ShowDialog() == DialogResult.OK)
                            Console.WriteLine("MenuID={0} ProID={1}", form.MenuID, form.ProID);
                    }
                    break;
                case "field":
                    using (SetQZZDForm form = new SetQZZDForm())
                    {
                        // An edit-side control is used, so it has the two other edit controls as
                        // siblings.
                        form.Control = NewControl(false);
                        form.SelectedValue = arg;
                        if (form.ShowDialog() == DialogResult.OK)
                            Console.WriteLine("{0}\n{1}", form.SelectedValue, form.Control.ReadValueCondition);
                    }
                    break;
                case "condition":
                    using (SetQZZDTJForm form = new SetQZZDTJForm())
                    {
                        form.Control = NewControl(false);
                        form.SelectedValue = arg;
                        if (form.ShowDialog() == DialogResult.OK)
                            Console.WriteLine(form.SelectedValue);
                    }
                    break;
                case "roles":
                    using (SetRolesForm form = new SetRolesForm())
                    {
                        form.selectedValue = arg;
                        if (form.ShowDialog() == DialogResult.OK)
                            Console.WriteLine(form.selectedValue);
                    }
                    break;
                case "style":
                    using (StyleForm form = new StyleForm())
                    {
                        form.selectedValue = arg;
                        if (form.ShowDialog() == DialogResult.OK)
                            Console.WriteLine(form.selectedValue);
                    }
                    break;
                case "properties":
                    // Two identical controls are built. One is edited in the grid, and the other
                    // stays untouched as the baseline for comparison.
                    PageControl control = NewControl(arg == "list");
                    PageControl fresh = NewControl(arg == "list");
                    using (Form form = new Form())
                    {
                        PropertyGrid grid = new PropertyGrid();
                        grid.Dock = DockStyle.Fill;
                        grid.SelectedObject = control;
                        form.Text = control.GetType().Name;
                        form.Controls.Add(grid);
                        form.ShowDialog();
                    }
                    // Only string and value-type properties that differ from the baseline are
                    // printed, so the output lists just what was changed. For example, retitling
                    // the control to X prints ControlTitle=X.
                    foreach (PropertyDescriptor p in TypeDescriptor.GetProperties(control))
                    {
                        if ((p.PropertyType == typeof(string) || p.PropertyType.IsValueType) && !Equals(p.GetValue(control), p.GetValue(fresh)))
                            Console.WriteLine("{0}={1}", p.Name, p.GetValue(control));
                    }
                    break;
                default:
                    Console.WriteLine(Usage);
                    return 1;
            }
            // Zero is returned after any dialog, whether it closed with OK or not.
            return 0;
        }
    }
}
