/*
 * Declares the contracts between the library and its host. The host supplies the connection type
 * and a backup hook, while program objects expose their list and edit control collections and hand
 * out control ids.
 */
using System.Collections.Generic;
using altaTec.Data;

namespace drateTra
{
    /// <summary>
    /// 页面控件
    /// </summary>
    public interface IPageControl
    {
        string JSON { get; set; }
        string ReadValueCondition { get; set; }
        string ValueConditionValue { get; }
        string DisplayField { get; set; }
        IList<IPageControl> BrotherControls { get; }
        int ControlID { get; }
    }

    /// <summary>
    /// 备份，由BackupForm的Owner实现
    /// </summary>
    public interface IBackup
    {
        void Backup(BackupFlag flag);
    }

    /// <summary>
    /// 项目属性，由宿主程序提供
    /// </summary>
    public interface IProjectProperty
    {
        DBConnectTypes ConnectToService { get; }
    }

    /// <summary>
    /// 拥有页面控件的程序
    /// </summary>
    public interface IWebProgram
    {
        string ID { get; }
        string ListTableName { get; }
        string EditTableName { get; }
        string DataSourceID { get; }
        IList<PageControl> ListControls { get; }
        IList<PageControl> EditControls { get; }
        bool CustomTableHeader { get; set; }
        /// <summary>
        /// WebProgram implements this by pre-incrementing a counter, so the first call on a new
        /// program returns 1.
        /// </summary>
        int GetNewControlID();
    }
}
