/*
 * Holds a validation rule for one field as edited in a property grid: the value type, whether the
 * rule is on, a maximum length for strings, and a minimum and maximum for numbers. FormatString
 * packs the rule into a two-part comma string, "0,length" for strings and "min,max" for numbers,
 * and parses such a string back; an empty string means the rule is off. Parsing depends on
 * DataType, so DataType has to be set before FormatString is assigned.
 * ValueConfineNumberConverter, attached to Length, MinValue and MaxValue, lets the grid edit only
 * the fields that apply to the current type and shows them blank otherwise.
 */
using System;


using static drateTra.PageControl;

using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using System.Drawing.Design;

namespace drateTra
{
    public class ValueConfine
    {
        private DbFieldType _dataType = DbFieldType.String;
        /// <summary>
        /// The default length, and also the fallback the Length setter uses.
        /// </summary>
        private int _length = 100;

        private double _maxValue = 100;

        private double _minValue = 0;
        private string _originalValue = string.Empty;

        private bool _enabled = false;

        public ValueConfine()
        {
            _originalValue = string.Empty;
            _enabled = false;
        }

        /// <summary>
        /// Under alphabetical sorting, the number prefixes keep the grid entries in this order.
        /// </summary>
        [DisplayName("1.值类型")]
        public DbFieldType DataType
        {
            get { return _dataType; }
            set { _dataType = value; }
        }

        [DisplayName("2.启用验证")]
        public bool Enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        [DisplayName("3.长度")]
        [TypeConverter(typeof(ValueConfineNumberConverter))]
        public int Length
        {
            get
            {
                return _length;
            }
            set
            {
                // Accepts 1 to 32766. Any other value, such as 0, -3 or 40000, becomes 100 instead
                // of throwing.
                if (value > 0 && value < 32767)
                {
                    _length = value;
                }
                else
                {
                    _length = 100;
                }
            }
        }

       

        [DisplayName("4.最小值")]
        [TypeConverter(typeof(ValueConfineNumberConverter))]
        public double MinValue
        {
            get
            {
                return _minValue;
            }
            set
            {
                _minValue = value;
            }
        }

        [DisplayName("5.最大值")]
        [TypeConverter(typeof(ValueConfineNumberConverter))]
        public double MaxValue
        {
            get
            {
                return _maxValue;
            }
            set
            {
                _maxValue = value;
            }
        }


        [ReadOnly(true)]
        public string FormatString
        {
            get
            {
                // A disabled rule, or a type other than String or Number, gives "", which the
                // setter reads back as disabled. Example: String with length 20 gives "0,20";
                // Number with min 1.5 and max 10 gives "1.5,10".
                if (_enabled)
                {
                    if (_dataType == DbFieldType.String)
                    {
                        return string.Format("0,{0}", _length);
                    }
                    else if (_dataType == DbFieldType.Number)
                    {
                        // Written in the invariant culture, so a decimal comma never adds a part.
                        return string.Format(CultureInfo.InvariantCulture, "{0},{1}", _minValue, _maxValue);
                    }
                }

                return string.Empty;

            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    // Exactly two parts are required, so "5" or "1,2,3" throw before any field
                    // changes. Any other non-empty value turns the rule on even if its parts fail
                    // to parse.
                    string[] strs = value.Split(',');
                    if (strs.Length != 2)
                    {
                        throw new Exception("错误的格式！");
                    }
                    _originalValue = value;
                    _enabled = true;
                    double valueDouble;
                    switch (_dataType)
                    {
                        case DbFieldType.String:
                            short len;
                            // For strings the first part is ignored. An unparsable second part
                            // sets the length to 50, not to the default 100.
                            if (short.TryParse(strs[1], out len))
                            {
                                _length = len;
                            }
                            else
                            {
                                _length = 50;
                            }
                            break;
                        case DbFieldType.Number:
                            // Each bound is parsed in the invariant culture, matching the getter.
                            // Example: "abc,-1.5e2" gives min 0 (fallback) and max -150.
                            if (double.TryParse(strs[0], NumberStyles.Float, CultureInfo.InvariantCulture, out valueDouble))
                            {
                                _minValue = valueDouble;
                            }
                            else
                            {
                                _minValue = 0;
                            }
                            if (double.TryParse(strs[1], NumberStyles.Float, CultureInfo.InvariantCulture, out valueDouble))
                            {
                                _maxValue = valueDouble;
                            }
                            else
                            {
                                _maxValue = 100;
                            }
                            break;
                    }
                }
                else
                {
                    // Clearing turns the rule off but keeps length, min and max, so setting
                    // Enabled again restores them.
                    _originalValue = string.Empty;
                    _enabled = false;
                }
            }
        }


    }

    /// <summary>
    /// Decides, from the instance's DataType and Enabled, which of the three numeric properties the
    /// grid can edit and what text it shows.
    /// </summary>
    class ValueConfineNumberConverter : StringConverter
    {
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return false;
        }

        /// <summary>
        /// Returning false leaves the grid unable to take typed text for that property. Number
        /// enables MinValue and MaxValue; String and any other type fall through and enable only
        /// Length; all stay closed while the rule is off. sourceType is not checked.
        /// </summary>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            bool enabled=(context.Instance as ValueConfine).Enabled ;

            bool isLen=context.PropertyDescriptor.Name=="Length";
            switch (((ValueConfine)context.Instance).DataType)
            {
                case DbFieldType.Number:
                    return !isLen && enabled;
                case DbFieldType.String:
                    break;
            }
            return isLen && enabled;
        }
        /// <summary>
        /// Length text is parsed as short, other properties as double using the current thread
        /// culture rather than the culture argument. Text that does not parse is returned
        /// unchanged.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            if (value is string)
            {
                string str = Convert.ToString(value);

                if (context.PropertyDescriptor.Name == "Length")
                {
                    short len = 100;
                    if (short.TryParse(str, out len)) return len;
                    else return value;
                }
                else
                {
                    double valueDouble = 0;
                    if (double.TryParse(str, out valueDouble)) return valueDouble;
                    else return value;
                }
            }
            else return base.ConvertFrom(context, culture, value);
        }


        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return false;
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            // Blank for all three properties while the rule is off. When it is on, Number blanks
            // Length, and String or any other type blanks MinValue and MaxValue. Example: String
            // with length 20 shows Length "20" and MinValue "".
            if ((context.Instance as ValueConfine).Enabled == false)
            {
                return string.Empty;
            }
            else
            {
                bool isLen = context.PropertyDescriptor.Name == "Length";
                switch (((ValueConfine)context.Instance).DataType)
                {
                    case DbFieldType.Number:
                        if (isLen) { return string.Empty; }
                        break;
                    case DbFieldType.String:
                    default:
                        if (!isLen) { return string.Empty; }
                        break;
                }
                return base.ConvertTo(context, culture, value, destinationType);
            }
        }
    }


}
