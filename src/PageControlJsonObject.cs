namespace drateTra
{
    /// <summary>
    /// PageControl.JSON的内容
    /// </summary>
    public class PageControlJsonObject
    {
        /// <summary>
        /// 更新字段
        /// </summary>
        public string GXZD { get; set; }
        /// <summary>
        /// 取值字段
        /// </summary>
        public string QZZD { get; set; }
        /// <summary>
        /// 对应字段
        /// </summary>
        public string DYZD { get; set; }
        /// <summary>
        /// 取值字段条件
        /// </summary>
        public string QZZDTJ { get; set; }
        /// <summary>
        /// 取值字段显示条件
        /// </summary>
        public string QZZDXSTJ { get; set; }
    }
}
