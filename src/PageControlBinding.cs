/*
 * Adapts PageControl for binding collections. It uses Browsable(false) to hide DefaultValue,
 * Hidden, Style and sControlType from property grids, and makes DefaultValue read-only here.
 * Hidden and Style expose the base fields _isHidden and _style as properties. ExtAttribute is
 * overridden to read as null and ignore writes.
 */
namespace drateTra
{
    /// <summary>
    /// 绑定集合中的控件，主要取消了不提供绑定的属性,另外属性是无名称的，编辑器显示自定义的
    /// </summary>
    public class PageControlBinding : PageControl
    {
        /// <summary>
        /// Declared with new, so code holding a PageControl reference still reaches the base member
        /// rather than this one.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public new string DefaultValue
        {
            get
            {
                return base.DefaultValue;
            }
        }

        /// <summary>
        /// 是否隐藏
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public bool Hidden
        {
            get
            {
                return _isHidden;
            }
            set
            {
                _isHidden = value;
            }
        }

        /// <summary>
        /// CSS的类名
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public string Style
        {
            get
            {
                return _style;
            }
            set
            {
                _style = value;
            }
        }

        [System.ComponentModel.Browsable(false)]
        public new string sControlType
        {
            get
            {
                return base.sControlType;
            }
            set
            {
                base.sControlType = value;
            }
        }

        /// <summary>
        /// An override, so even callers typed as PageControl read null, and their writes are
        /// discarded.
        /// </summary>
        public override string ExtAttribute
        {
            get
            {
                return null;
            }
            set
            {
            }
        }
    }
}
