using System;

namespace drateTra
{
    /// <summary>
    /// 属性值改变事件参数
    /// </summary>
    public class RootObjectValueChangedEventArgs : EventArgs
    {
        public object OldValue { get; set; }
        public object NewValue { get; set; }
        public string PropertyName { get; set; }
    }

    /// <summary>
    /// 可跟踪修改的对象基类
    /// </summary>
    public abstract class RootObject
    {
        /// <summary>
        /// 是否跟踪修改
        /// </summary>
        protected bool _modifyStatusEnabled = true;

        public event EventHandler<RootObjectValueChangedEventArgs> PropertyValueChanged;

        public bool IsModified { get; set; }

        /// <summary>
        /// Raises PropertyValueChanged; only while change tracking is on is the object marked modified.
        /// </summary>
        protected void RunPropertyValueChangedEvent(RootObjectValueChangedEventArgs e)
        {
            if (_modifyStatusEnabled)
            {
                IsModified = true;
            }
            if (PropertyValueChanged != null)
            {
                PropertyValueChanged(this, e);
            }
        }
    }
}
