/*
 * Holds the fixed list of web control kinds keyed by numeric code, with two derived views: the
 * names as an array for pick lists, and a map from name back to code.
 */
using System.Collections.Generic;
using System.Linq;

namespace drateTra
{
    /// <summary>
    /// 系统数据
    /// </summary>
    public static class SystemData
    {
        /// <summary>
        /// 控件类型
        /// </summary>
        public static readonly IDictionary<int, string> WebControls = new Dictionary<int, string>()
        {
            { 1, "文本框" }, { 2, "复选框" }, { 3, "下拉列表" }, { 4, "单选按钮组" }, { 5, "下拉树" },
            { 6, "日期时间" }, { 7, "文本区域" }, { 8, "数字框" }, { 9, "图片" }, { 10, "窗体图" }
        };

        public static readonly string[] WebControlArray = WebControls.Values.ToArray();

        /// <summary>
        /// ToDictionary throws on a duplicate key, so every name in WebControls must stay distinct
        /// or the type will fail to initialize.
        /// </summary>
        public static readonly IDictionary<string, int> InvertedWebControls = WebControls.ToDictionary(kv => kv.Value, kv => kv.Key);
    }
}
