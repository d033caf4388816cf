/*
 * Holds the style settings shown in a property grid and converts them to and from a
 * semicolon-separated string of key:value pairs for an ASP.NET style attribute. The Value getter
 * writes width, height, both colors, an optional border and any unrecognised pairs kept from the
 * last parse. The Value setter parses such a string back into the properties. Colors pass through
 * ToHtml and FromHtml, and border text through TransBorder and ToInt. Enabled controls the output:
 * while it is false, Value returns an empty string.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace drateTra
{

    /// <summary>
    /// 控件样式类
    /// </summary>
    internal class ControlStyle
    {
        /// <summary>
        /// Category names that group the properties in the property grid.
        /// </summary>
        private const string c_categroy_1 = "样式";
        private const string c_categroy_2 = "边框设置";

        /// <summary>
        /// Turned on by assigning Value a string of two or more characters, and turned off by a
        /// shorter one; the Enabled property can also set it directly.
        /// </summary>
        private bool _enabled = false;

        /// <summary>
        /// Pairs whose key the setter does not recognise, stored whole (key and value) so the
        /// getter can write them back after the known keys; cleared at the start of each non-empty
        /// parse.
        /// </summary>
        private IList<string> _otherStyleList = new List<string>();

        /// <summary>
        /// Defaults used until Value is parsed; Fixed3D means no border is written to the output.
        /// </summary>
        public ControlStyle()
        {
            this.Width = "120px";
            this.Height = "20px";
            this.ForeColor = Color.Black;
            this.BgColor = Color.White;
            this.BorderType = BorderStyle.Fixed3D;
            this.BorderWidth = 1;
            this.BorderColor = Color.Black;
            _enabled = false;
        }

        /// <summary>
        /// 启用/禁用样式
        /// </summary>
        [Browsable(true)]
        [ReadOnly(false)]
        [Description("启用/禁用样式")]
        public bool Enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        /// <summary>
        /// 控件的宽度
        /// </summary>
        [Category(c_categroy_1)]
        [DisplayName("1.宽度")]
        [Description("像素或百分比")]
        public string Width { get; set; }

        /// <summary>
        /// 控件的高度
        /// </summary>
        [Category(c_categroy_1)]
        [DisplayName("2.高度")]
        [Description("像素")]
        public string Height { get; set; }

        [Category(c_categroy_1)]
        [DisplayName("3.前景色")]
        [Description("")]
        public Color ForeColor { get; set; }

        [Category(c_categroy_1)]
        [DisplayName("4.背景色")]
        [Description("")]
        public Color BgColor { get; set; }

        /// <summary>
        /// 边框类型
        /// </summary>
        [Category(c_categroy_2)]
        [DisplayName("1.类型")]
        [Description("")]
        public System.Windows.Forms.BorderStyle BorderType { get; set; }

        /// <summary>
        /// 边框宽度
        /// </summary>
        [Category(c_categroy_2)]
        [DisplayName("2.线宽")]
        public int BorderWidth { get; set; }

        /// <summary>
        /// 边框颜色
        /// </summary>
        [Category(c_categroy_2)]
        [DisplayName("3.颜色")]
        public Color BorderColor { get; set; }


        /// <summary>
        /// 将样式导出到字符串，目前只包括宽度，高度，前景色，背景色，边框
        /// 用在ASP.net控件的style属性中
        /// </summary>
        [DisplayName("Style")]
        [Description("直接显示和设置控件样式")]
        public string Value
        {
            get
            {
                // With the defaults and Enabled on, the result is
                // "Width:120px;Height:20px;ForeColor:#000000;Background-Color:#FFFFFF;", with no
                // border because BorderType is Fixed3D.
                if (this.Enabled)
                {
                    StringBuilder sb = new StringBuilder();
                    try
                    {
                        sb.AppendFormat("Width:{0};Height:{1};", Width, Height);
                        sb.AppendFormat("ForeColor:{0};Background-Color:{1};", ToHtml(ForeColor), ToHtml(BgColor));
                        // Only FixedSingle writes a border; Fixed3D and None write nothing, so the
                        // border appears only after a border key has been parsed or FixedSingle
                        // has been picked in the grid.
                        if (BorderType == BorderStyle.FixedSingle)
                        {
                            // For example, a red border of width 2 gives "border:#FF0000 2px
                            // solid;".
                            sb.AppendFormat("border:{0} {1}px solid;", ToHtml(BorderColor), BorderWidth);
                        }
                        foreach (string other in _otherStyleList)
                        {
                            sb.Append(other).Append(";");
                        }
                        return sb.ToString();
                    }
                    catch
                    {
                        // If building fails part way, the text built so far is returned instead of
                        // throwing.
                        return sb.ToString();
                    }
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                // A short or empty value only turns styling off; the earlier properties and kept
                // pairs stay as they were.
                if (string.IsNullOrEmpty(value) || value.Length < 2)
                {
                    _enabled = false;
                }
                else
                {
                    _enabled = true;
                    _otherStyleList.Clear();
                    // An empty piece, such as the one after a trailing semicolon, has no colon and
                    // is skipped below.
                    string[] all = value.Split(';');
                    try
                    {
                        // Reset first, so that a string without a border key ends with no border;
                        // only the border case sets FixedSingle.
                        this.BorderType = BorderStyle.Fixed3D;//先设为立体
                        foreach (string item in all)
                        {
                            // Split at the first colon only, so a value holding colons, such as a
                            // url, stays whole.
                            string[] keyValue = item.Split(new char[] { ':' }, 2);
                            if (keyValue.Length != 2) { continue; }
                            // Keys are compared without regard to case but are not trimmed, so "
                            // width" with a leading space goes to the default branch and is kept
                            // as is.
                            switch (keyValue[0].ToLower())
                            {
                                case "width":
                                    // Width and height are stored as the raw text, with no check
                                    // of units.
                                    this.Width = keyValue[1];
                                    break;
                                case "height":
                                    this.Height = keyValue[1];
                                    break;
                                case "forecolor":
                                    // An unreadable color becomes black through FromHtml.
                                    this.ForeColor = FromHtml(keyValue[1]);
                                    break;
                                case "background-color":
                                    this.BgColor = FromHtml(keyValue[1]);
                                    break;
                                case "border":
                                    Color borderColor = Color.Black;
                                    int borderWidth = 1;
                                    // TransBorder falls back to black and width 1 for any part it
                                    // cannot read.
                                    TransBorder(keyValue[1], out borderColor, out borderWidth);
                                    this.BorderWidth = borderWidth;
                                    this.BorderColor = borderColor;
                                    this.BorderType = BorderStyle.FixedSingle;
                                    break;
                                default:
                                    _otherStyleList.Add(item);
                                    break;
                            }
                        }
                    }
                    catch
                    {
                        //不处理
                    }
                }
            }
        }

        /// <summary>
        /// 转换边框类型
        /// </summary>
        private void TransBorder(string s, out Color borderColor, out int borderWidth)
        {
            // The border value is split on spaces. Tokens starting with '#' give the color and
            // tokens ending in "px" give the width. Other tokens, such as "solid", are ignored,
            // and a later token overrides an earlier one. For example, "#FF0000 2px solid" gives
            // red and 2.
            string[] all = s.Split(' ');
            borderWidth = 1;
            borderColor = Color.Black;

            foreach (string item in all)
            {
                if (item.StartsWith("#"))
                {
                    borderColor = FromHtml(item);
                }
                else if (item.EndsWith("px"))
                {
                    borderWidth = ToInt(item, 1);
                }
            }
        }

        private int ToInt(string s, int defaultValue)
        {
            // Trailing 'p', 'x' and 't' characters are removed, so "2px" becomes "2" and "12pt"
            // becomes "12"; text that still fails to parse returns defaultValue.
            string digits = s.TrimEnd(new char[] { 'p', 'x', 't' });
            int number;
            if (int.TryParse(digits, out number))
            {
                return number;
            }
            else
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// C# Color to Html format
        /// </summary>
        /// <param name="c"></param>
        /// <returns></returns>
        private string ToHtml(Color c)
        {
            // Each RGB channel becomes two uppercase hex digits and alpha is dropped, so
            // Color.White gives "#FFFFFF".
            return string.Format("#{0:X2}{1:X2}{2:X2}", c.R, c.G, c.B);
        }

        /// <summary>
        /// convert html format to C# Color
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        private Color FromHtml(string s)
        {
            try
            {
                // ColorTranslator.FromHtml accepts #RRGGBB and named colors; any exception from it
                // gives black.
                return ColorTranslator.FromHtml(s);
            }
            catch
            {
                return System.Drawing.Color.Black;
            }
        }
    }
}
