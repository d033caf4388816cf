namespace drateTra
{
    /// <summary>
    /// 列表项
    /// </summary>
    public class ListItem
    {
        /// <summary>
        /// Text and Value are bound by name as DisplayMember and ValueMember in the control type
        /// editor. Renaming them breaks that list.
        /// </summary>
        private string text;
        private string value;
        private string id;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="t">显示文本</param>
        /// <param name="v">值</param>
        public ListItem(string t, string v)
        {
            text = t;
            value = v;
        }

        /// <summary>
        /// 显示文本
        /// </summary>
        public string Text
        {
            get { return text; }
            set { text = value; }
        }

        /// <summary>
        /// 值
        /// </summary>
        public string Value
        {
            get { return value; }
            set { this.value = value; }
        }

        /// <summary>
        /// 编号
        /// </summary>
        public string ID
        {
            // The constructor never sets ID, so it stays null until assigned.
            get { return id; }
            set { id = value; }
        }
    }
}
