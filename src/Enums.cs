/*
 * Defines the numeric codes the library stores and compares: menu node kinds, system role ids,
 * backup object kinds and data format kinds. The explicit values are the stored ones, so
 * renumbering them would mismatch existing rows. DataFormatTypes instead relies on its member
 * order.
 */
namespace drateTra
{
    /// <summary>
    /// 菜单对象类型，值即COM_XTCDB.nodeType
    /// </summary>
    public enum ObjectTypeEnum
    {
        Undefined = 0,
        Folder = 1,
        Root = 2,
        Program = 3,
        Table = 4,
        Report = 5,
        Chart = 6,
        Flow = 7,
        Department = 8,
        /// <summary>
        /// The values jump to 18 and 19 here; the gap is part of the stored codes.
        /// </summary>
        Menu = 18,
        AutoMenu = 19
    }

    /// <summary>
    /// 系统角色，值即COM_GWB中的角色ID
    /// </summary>
    public enum SysRoles : int
    {
        SA = 1,
        System = 2,
        Admin = 3,
        UserAdmin = 4
    }

    /// <summary>
    /// 备份对象类型
    /// </summary>
    public enum BackupFlag
    {
        Program = 1,
        Report = 2,
        Chart = 3,
        Flow = 4,
        Table = 5
    }

    /// <summary>
    /// 数据格式类型，次序与DataFormatSetting.DataFormatNames一致
    /// </summary>
    public enum DataFormatTypes
    {
        Undefined,
        Number,
        DateTime,
        Percent,
        Currency,
        Money,
        Date
    }
}
