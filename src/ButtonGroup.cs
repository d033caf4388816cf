using altaTec.Data;

namespace drateTra
{
    /// <summary>
    /// 按钮分组
    /// </summary>
    public class ButtonGroup
    {
        /// <summary>
        /// 编号
        /// </summary>
        public int ID { get; set; }
        /// <summary>
        /// 名称
        /// </summary>
        public int Text { get; set; }        
    }
}
