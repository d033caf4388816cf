using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.Collections;
using altaTec.Data;
using System.Security;
using System.ComponentModel;
using System.Reflection;
using System.Drawing;
using altaTec.Collections;
using System.Web.Script.Serialization;
using NPinyin;
using System.Web;
using System.Net;

namespace drateTra
{
    /// <summary>
    /// 常用的函数
    /// </summary>
    public static class Common
    {
        /// <summary>
        /// 字段类型
        /// </summary>
        public static IList<string> c_DbTypeList = new List<string>() { "String(50)", "Int", "Number(18,0)", "Double", "DateTime", "Text", "Currency", "Binary" };

        /// <summary>
        /// ChinaExcel控件序列号
        /// </summary>
        public const string c_ChinaExcelSerialNo = "YOUR_CHINAEXCEL_SERIAL_NO";
        /// <summary>
        /// 创建系统时是否为模式1
        /// </summary>
        public const int Model = 1;        

        /// <summary>
        /// 操作员,记录当前登录系统后的信息
        /// </summary>
        public static Operator theOperator = new Operator();
        /// <summary>
        /// 当前的数据管理器
        /// </summary>
        public static DataManager dataManager = new DataManager();
        /// <summary>
        /// 数据操作器
        /// </summary>
        public static eDbOperator dbOperator = null;
        /// <summary>
        /// 数据库连接管理器
        /// </summary>
        public static DbConnManager dbConnManager = new DbConnManager();
        /// <summary>
        /// 当前项目属性
        /// </summary>
        public static IProjectProperty projectProperty = null;
        /// <summary>
        /// 默认数据连接
        /// </summary>
        public static DbConnManager.DbConn DefaultDbConnManager { get { return Common.dbConnManager[0]; } }
        /// <summary>
        /// 当前对象所属分类
        /// </summary>
        public static ObjectTypeEnum currentObjectType;
        /// <summary>
        /// 系统按钮分组
        /// </summary>
        public static IDictionary<string, string> buttonGroup = new Dictionary<string, string>();
        /// <summary>
        /// 加载按钮分组
        /// </summary>
        public static void LoadButtonGroup()
        {
            try
            {
                // Groups load only once per process, so later calls do nothing even if the table
                // has changed. A zid listed with two ms values keeps the last one. The wrapper
                // keeps only the message.
                if (buttonGroup.Count == 0)
                {
                    DataTable dt = dbOperator.ExecuteTable("select distinct zid,ms from com_anzb order by ms");
                    foreach (DataRow row in dt.Rows)
                    {
                        buttonGroup[Convert.ToString(row[0])] = Convert.ToString(row[1]);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("加载系统按钮错误：" + ex.Message);
            }
        }
        /// <summary>
        /// 生成唯一整数ID
        /// </summary>
        /// <remarks>从2000-1-1 0:0:0:00到现在距离秒数，最大大约为20亿</remarks>
        /// <returns></returns>
        public static int GetID()
        {  
            // Seconds since 2000-01-01 local time, rounded by Convert.ToInt32. For example,
            // 2000-01-02 00:00:00.6 gives 86401. A call in the same second as an earlier one gets
            // the last ID plus one, so every ID is larger than the one before. Past about 2068 the
            // count exceeds Int32.MaxValue and the conversion throws.
            lock (_idLock)
            {
                _lastID = Math.Max(_lastID + 1, Convert.ToInt32((DateTime.Now - new DateTime(2000, 1, 1, 0, 0, 0)).TotalSeconds));
                return _lastID;
            }
        }
        private static int _lastID = 0;
        private static readonly object _idLock = new object();
        /// <summary>
        /// 生成ID
        /// </summary>
        /// <param name="isNumber">是否为数字</param>
        /// <returns></returns>
        public static string GetID(bool isNumber)
        {
            if (isNumber)
            {
                return Convert.ToString(GetID());
            }
            else
            {
                return GetGUID();
            }
        }
        /// <summary>
        /// 创建一个GUID
        /// </summary>
        /// <returns></returns>
        public static string GetGUID()
        {
            // Format "N" gives 32 hex digits with no hyphens.
            return Guid.NewGuid().ToString("N");
        }        
        /// <summary>
        /// 创建新ID
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="keyField">键值字段</param>
        /// <returns></returns>
        public static int GetMaxID(string tableName, string keyField)
        {
            string sql = "";
            // The dialect comes from the type of connection 0. On an empty table, SQL Server and
            // Oracle yield 0+1 = 1, while the default form yields NULL. That NULL is mapped to 1
            // below.
            switch ((eDatabaseTypes)Convert.ToInt16(dbConnManager.GetDbType(0)))
            {
                case eDatabaseTypes.SQLSERVER:
                    {
                        sql = string.Format("select isnull(max({0}),0)+1 from {1}", keyField, tableName);
                        break;
                    }
                case eDatabaseTypes.ORACLE:
                    {
                        sql = string.Format("select nvl(max({0}),0)+1 from {1}", keyField, tableName);
                        break;
                    }
                default:
                    {
                        sql = string.Format("select max({0})+1 from {1}", keyField, tableName);
                        break;
                    }
            }
            object obj = dbOperator.ExecuteScalar(sql);
            if (obj == null || Convert.IsDBNull(obj))
            {
                return 1;
            }
            else
            {
                return Convert.ToInt32(obj);
            }
        }

        /// <summary>
        /// 验证通过返回true，否则返回false
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public static bool IsInt(object val)
        {
            // Null and DBNull give false. Otherwise the string form must parse as an Int32 in the
            // current culture. "12.0" and values above 2147483647 fail.
            if (val == null)
            {
                return false;
            }
            if (Convert.IsDBNull(val))
            {
                return false;
            }
            int number;
            string str = Convert.ToString(val);
            bool result = Int32.TryParse(str, out number);
            if (result)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public static bool IsNumber(object val)
        {
            if (val == null)
            {
                return false;
            }
            try
            {
                // At least one digit is required, so an empty string or a lone sign does not match.
                Regex r = new Regex(@"^(?=.*[0-9])([+-]?)[0-9,]*(\.)?[0-9]*$");
                return r.IsMatch(Convert.ToString(val));
            }
            catch
            {
                return false;
            }
        }

        public static bool IsPositiveInt(object val)
        {
            if (val == null)
            {
                return false;
            }
            try
            {
                // Digits only, at least one, with no sign. Length is not limited, so a match may
                // still not fit in an int.
                Regex r = new Regex("^[0-9]+$");
                return r.IsMatch(Convert.ToString(val));
            }
            catch 
            {
                return false;
            }
        }

        /// <summary>
        /// Depth-first search that returns the first node whose Name equals key. It sees only nodes
        /// already in the tree.
        /// </summary>
        public static TreeNode FindNode(TreeNode node, string key)
        {
            if (node == null) return null;
            if (node.Name == key) return node;

            TreeNode result = null;
            foreach (TreeNode item in node.Nodes)
            {
                result = FindNode(item, key);
                if (result != null) break;
            }
            return result;
        }
        /// <summary>
        /// 取本机IP
        /// </summary>
        /// <returns></returns>
        public static string GetIP()
        {
            // Returns the first IPv4 address resolved for the host name, or the first address
            // when there is none.
            string hostName = Dns.GetHostName();
            IPAddress[] addresses = Dns.GetHostAddresses(hostName);
            return (Array.Find(addresses, a => a.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork) ?? addresses[0]).ToString();
        }
        /// <summary>
        /// 转换为整型，如果转换不成功，返回DBNull
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static object ToIntOrDbNull(string str)
        {
            // Null, empty, non-numeric and out-of-range strings all give DBNull.
            int result;
            bool ok = int.TryParse(str, out result);
            if (ok)
            {
                return result;
            }
            else
            {
                return DBNull.Value;
            }
        }

        /// <summary>
        /// 空转换为DbNull
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static object EmptyToDbNull(string str)
        {
            // A string of only spaces is not null or empty, so it returns an empty string, not
            // DBNull.
            if (string.IsNullOrEmpty(str))
            {
                return DBNull.Value;
            }
            else
            {
                return str.Trim();
            }
        }        
        /// <summary>
        /// 备份
        /// </summary>
        /// <param name="objectId">被备份对象的ID</param>
        /// <param name="flag">备份对象类型</param>
        /// <param name="remark">备份的备注信息</param>
        /// <param name="content">保存的内容</param>
        public static void Backup(string objectId, BackupFlag flag, string remark, string content)
        {
            // The where 1=2 query returns no rows. It supplies only the column schema for the new
            // row.
            DataTable dt = Common.dbOperator.ExecuteTable("select c00, c01, c02, c03, c04, c05, c09 from com_c01 where 1=2");
            dt.TableName = "COM_C01";
            DataRow row = dt.NewRow();
            // This key is what BackupForm returns and what Recovery looks up.
            row["c00"] = Guid.NewGuid().ToString("N");
            row["c01"] = objectId;
            row["c02"] = (int)flag;
            row["c03"] = Common.theOperator.Login;
            row["c04"] = remark;
            // Local time. BackupForm sorts by this column.
            row["c05"] = DateTime.Now;
            row["c09"] = content;
            dt.Rows.Add(row);
            dt.AcceptChanges();
            Common.dbOperator.Append(dt, "COM_C01");
        }

        /// <summary>
        /// 恢复备份
        /// </summary>
        /// <param name="id">备份记录的ID</param>
        /// <returns></returns>
        public static string Recovery(string id)
        {
            try
            {
                // A missing row and null content give an empty string; a database error is
                // raised, so a caller never restores empty content in its place.
                object obj = Common.dbOperator.ExecuteScalar("select c09 from com_c01 where c00='" + (id ?? string.Empty).Replace("'", "''") + "'");
                return Convert.ToString(obj);
            }
            catch (Exception ex)
            {
                throw new Exception("恢复备份错误：" + ex.Message, ex);
            }
        }

        /// <summary>
        /// 将System.Drawing.Color转为Html
        /// </summary>
        /// <param name="c"></param>
        /// <returns></returns>
        public static string ToHtml(Color c)
        {
            // Alpha is dropped. Color.FromArgb(128, 255, 0, 16) gives "#FF0010".
            return string.Format("#{0:X2}{1:X2}{2:X2}", c.R, c.G, c.B);
        }

        /// <summary>
        /// 将Html字符转为颜色
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static Color FromHtml(string s)
        {
            try
            {
                // Any string that cannot be parsed gives Black instead of an error.
                return ColorTranslator.FromHtml(s);
            }
            catch
            {
                return Color.Black;
            }
        }

        /// <summary>
        /// 信息对话框
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static DialogResult ShowInfoDialog(string text)
        {
            return MessageBox.Show(text, "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// 错误信息对话框,返回Ok
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static DialogResult ShowErrorDialog(string text)
        {
            return MessageBox.Show(text, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// 信息对话框,返回Ok，Cancel
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static DialogResult ShowQuestionDialog(string text)
        {
            return MessageBox.Show(text, "提示", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
        }

        /// <summary>
        /// 警告信息对话框，返回Ok，Cancel
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static DialogResult ShowWarningDialog(string text)
        {
            return MessageBox.Show(text, "提示", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
        }

        /// <summary>
        /// 选择对话框，返回Yes，No，Cancel
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static DialogResult ShowYesNoCancelDialog(string text)
        {
            return MessageBox.Show(text, "选择", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
        }

        /// <summary>
        /// 选择对话框，返回Yes，No
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static DialogResult ShowYesNoDialog(string text)
        {
            return MessageBox.Show(text, "选择", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
        }

        /// <summary>
        /// 定位按钮
        /// </summary>
        /// <param name="buttons"></param>
        public static void LocateButton(Form frm, params Button[] buttons)
        {
            // Buttons are placed right to left, because each one is positioned from the Left of
            // the button after it. For a form 500 wide, the last button gets Left 418 (500-72-10)
            // and the one before it 326 (418-72-20).
            for (int i = buttons.Length - 1; i >= 0; i--)
            {
                Button btn = buttons[i];
                btn.Size = new Size(72, 25);
                btn.Top = frm.Height - btn.Height - 35;
                if (i == buttons.Length - 1)
                {
                    btn.Left = frm.Width - btn.Width - 10;
                }
                else
                {
                    btn.Left = buttons[i + 1].Left - btn.Width - 20;
                }
            }
        }

        /// <summary>
        /// 取汉字首字符拼音
        /// </summary>
        /// <param name="hanzi"></param>
        /// <returns></returns>
        public static string GetInitial(string hanzi)
        {
            // Only the first character is used, lower-cased. An empty string gives an empty
            // string, and null throws.
            var s = hanzi.ToCharArray();
            if (s.Length > 0)
                return Pinyin.GetPinyin(s[0]).Substring(0, 1).ToLower();
            else
                return string.Empty;
        }

        /// <summary>
        /// 取汉字拼音首字母
        /// </summary>
        /// <param name="hanzi"></param>
        /// <returns></returns>
        public static string GetInitials(string hanzi)
        {
            // One letter per character, with the case left as Pinyin returns it, unlike
            // GetInitial.
            char[] s = hanzi.ToCharArray();
            StringBuilder sb = new StringBuilder();
            foreach (char c in s)
                sb.Append(Pinyin.GetPinyin(c).Substring(0, 1));
            return sb.ToString();
        }

        /// <summary>
        /// 设置对象属性在属性窗口是否可见
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="propertyName"></param>
        /// <param name="visible"></param>
        public static void SetPropertyVisibility(object obj, string propertyName, bool visible)
        {
            Type type = typeof(BrowsableAttribute);
            // Sets the private field "browsable" of the BrowsableAttribute found on that property,
            // so it depends on that field name.
            FieldInfo fieldVisible = type.GetField("browsable", BindingFlags.NonPublic | BindingFlags.Instance);
            PropertyDescriptorCollection props = TypeDescriptor.GetProperties(obj);
            AttributeCollection attributes = props[propertyName].Attributes;
            // A property without a BrowsableAttribute of its own reports the shared
            // BrowsableAttribute.Default; changing that would change every such property, so it is
            // left alone.
            if (attributes != null && !ReferenceEquals(attributes[type], BrowsableAttribute.Default))
            {
                fieldVisible.SetValue(attributes[type], visible);
            }
        }

        /// <summary>
        /// 记录时间
        /// </summary>
        /// <param name="tip"></param>
        public static void WriteTimeSpan(string tip = null)
        {
            // Prints only the seconds and milliseconds of the time of day, so the value wraps
            // every minute. For example, 10:15:07.250 prints "7s250ms_tip".
            TimeSpan timeSpan = DateTime.Now.TimeOfDay;
            Console.WriteLine(string.Format("{0}s{1}ms{2}", timeSpan.Seconds, timeSpan.Milliseconds, string.IsNullOrEmpty(tip) ? string.Empty : "_" + tip));
        }
        /// <summary>
        /// C/S服务代理
        /// </summary>
        public static altaTec.WS.ICamelAgent camelAgent = null;
    }
}
