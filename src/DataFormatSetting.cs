/*
 * Describes how a value is shown and edited in a property grid: a format type, a decimal scale, a
 * thousand-separator flag and a .NET format string, plus converters that feed the grid's drop-down
 * lists. The properties share four private fields, so the type chosen through Type, TypeS or
 * FormatName decides what FormatString, Scale, Format and Demo report. Format packs the type name
 * and pattern into text like format:(number,N2) and parses it back, setting the type before the
 * pattern so the pattern is read against it.
 */
using System;
using System.ComponentModel;

namespace drateTra
{
    /// <summary>
    /// Only _dataFormatType, _scale, _formatString and _thousandSeparator hold state; TypeS,
    /// FormatString, Format, FormatName and Demo are computed from them on every read.
    /// </summary>
    public class DataFormatSetting
    {
        /// <summary>
        /// 数据类型
        /// </summary>
        [Browsable(false)]
        public DataFormatTypes Type
        {
            get { return _dataFormatType; }
            set { _dataFormatType = value; }
        }

        /// <summary>
        /// 数据类型文本
        /// </summary>
        [DisplayName("1.数据类型"), TypeConverter(typeof(DataFormatTypeConverter))]
        public string TypeS
        {
            get
            {
                // The enum's integer value is used as an index into DataFormatNames, so that array
                // must stay in the same order as DataFormatTypes; a value past its end throws
                // IndexOutOfRangeException.
                return DataFormatSetting.DataFormatNames[(int)_dataFormatType];
            }
            set
            {
                // The display name is found by exact, case-sensitive match and its position
                // becomes the enum value; text that matches no entry, null included, resets the
                // type to Undefined.
                for (int i = 0; i < DataFormatSetting.DataFormatNames.Length; i++)
                {
                    if (DataFormatSetting.DataFormatNames[i] == Convert.ToString(value))
                    {
                        _dataFormatType = (DataFormatTypes)i;
                        return;
                    }
                }
                _dataFormatType = DataFormatTypes.Undefined;
            }
        }

        /// <summary>
        /// While Undefined, FormatString, Format and Demo all return the empty string.
        /// </summary>
        private DataFormatTypes _dataFormatType = DataFormatTypes.Undefined;
        /// <summary>
        /// 小数位数
        /// </summary>
        [DisplayName("3.小数位数"), TypeConverter(typeof(DataFormatTypeNumberConverter))]
        public int Scale
        {
            // Money always reports two decimals whatever was stored; other types return the stored
            // scale.
            get { return _dataFormatType == DataFormatTypes.Money ? 2 : _scale; }
            // Values outside 0 to 9 fall back to 0 rather than to the nearest bound: 12 becomes 0,
            // 3 stays 3.
            set { _scale = value < 0 || value >= 10 ? 0 : value; }
        }

        private int _scale = 0;
        /// <summary>
        /// 格式化公式
        /// </summary>
        [DisplayName("2.格式化公式"),TypeConverter(typeof(DataFormatTypeDateTimeConverter))]
        public string FormatString
        {
            get
            {
                // For Number the pattern is rebuilt on each read from ThousandSeparator and
                // _scale, ignoring any stored text: separator on with scale 3 gives N3, off gives
                // f3. Only DateTime returns the stored text, falling back to the first
                // DateTimeFormats entry when it is empty; the other types return fixed patterns.
                switch (_dataFormatType)
                {
                    case DataFormatTypes.Number:
                        return ThousandSeparator ? String.Format("N{0}", _scale) : String.Format("f{0}", _scale);
                    case DataFormatTypes.Currency:
                        return "C";
                    case DataFormatTypes.DateTime:
                        return String.IsNullOrEmpty(_formatString) ? DataFormatSetting.DateTimeFormats[0] : _formatString;
                    case DataFormatTypes.Percent:
                        return "P2";
                    case DataFormatTypes.Date:
                        return "yyyy-MM-dd";
                    case DataFormatTypes.Money:
                        return "N2";
                    default:
                        return String.Empty;
                }
            }
            set
            {
                // The raw text is kept for every type, but only Number parses it: a leading N or n
                // turns the separator on, anything else turns it off, so N2 sets true and 2, f4
                // sets false and 4.
                _formatString = value;
                switch (_dataFormatType)
                {
                    case DataFormatTypes.Number:
                        _thousandSeparator = _formatString.StartsWith("N",StringComparison.CurrentCultureIgnoreCase);
                        // The letters f, F, n and N are stripped, so a non-numeric remainder
                        // makes Convert.ToInt16 throw. This writes _scale directly, skipping the
                        // 0 to 9 clamp in Scale.
                        _scale = Convert.ToInt16(_formatString.TrimStart(new char[] { 'f', 'F', 'n', 'N' }));                        
                        break;
                }
            }
        }

        private string _formatString = String.Empty;


        /// <summary>
        /// 格式化
        /// </summary>
        [ReadOnly(true)]
        public string Format
        {
            get
            {
                // For a Number with separator on and scale 2 this yields format:(number,N2).
                if (_dataFormatType == DataFormatTypes.Undefined)
                    return String.Empty;
                else
                    return String.Format("format:({0},{1})", FormatName, FormatString);
            }
            set
            {
                // Null or empty input leaves the setting unchanged; text without the format:
                // prefix throws.
                if (!String.IsNullOrEmpty(value))
                {
                    if (!value.StartsWith("format:"))
                    {
                        throw new Exception("格式错误");
                    }
                    // Trace for format:(number,N2): Substring(7) leaves (number,N2), trimming
                    // parentheses leaves number,N2, the part before the comma becomes the type
                    // name, and the part from the comma on, ,N2, is trimmed to N2. Input with no
                    // comma makes IndexOf return -1 and Substring throw
                    // ArgumentOutOfRangeException.
                    string fm = value.Substring(7).Trim(new char[] { '(', ')' });
                    string name = fm.Substring(0, fm.IndexOf(','));
                    // FormatName must be set before FormatString, because FormatString's setter
                    // parses scale and separator only when the type is already Number.
                    FormatName = name;
                    name = fm.Substring(fm.IndexOf(','));
                    FormatString = name.Trim(new char[] { ',', ')' });
                }
            }
        }

        /// <summary>
        /// 格式化类型
        /// </summary>
        [ReadOnly(true)]
        [Browsable(false)]
        public string FormatName
        {
            get
            {
                // Money and Date reuse the names number and datetime, so a Money or Date setting
                // written out through Format reads back as Number or DateTime; the rebuilt pattern
                // stays the same, N2 for Money and yyyy-MM-dd for Date.
                switch (_dataFormatType)
                {
                    case DataFormatTypes.Undefined:
                        return String.Empty;
                    case DataFormatTypes.DateTime:
                        return "datetime";
                    case DataFormatTypes.Number:
                        return "number";
                    case DataFormatTypes.Currency:
                        return "currency";
                    case DataFormatTypes.Percent:
                        return "percent";
                    case DataFormatTypes.Date:
                        return "datetime";
                    case DataFormatTypes.Money:
                        return "number";
                    default:
                        return String.Empty;
                }
            }
            set
            {
                // Case is ignored through ToLower, and money and date map to their own types here;
                // any other name, including empty, sets Undefined.
                switch (value.ToLower())
                {
                    case "datetime":
                        _dataFormatType = DataFormatTypes.DateTime;
                        break;
                    case "number":
                        _dataFormatType = DataFormatTypes.Number;
                        break;
                    case "currency":
                        _dataFormatType = DataFormatTypes.Currency;
                        break;
                    case "percent":
                        _dataFormatType = DataFormatTypes.Percent;
                        break;
                    case "money":
                        _dataFormatType = DataFormatTypes.Money;
                        break;
                    case "date":
                        _dataFormatType = DataFormatTypes.Date;
                        break;
                    default:
                        _dataFormatType = DataFormatTypes.Undefined;
                        break;
                }
            }
        }

        /// <summary>
        /// 是否有千位分隔符
        /// </summary>
        [DisplayName("4.千位分隔符")]
        public bool ThousandSeparator
        {
            get { return _thousandSeparator; }
            set { _thousandSeparator = value; }
        }

        private bool _thousandSeparator = false;

        /// <summary>
        /// 示例
        /// </summary>
        [DisplayName("5.示例")]
        public string Demo
        {
            get
            {
                // Date types format the current time and numeric types format the sample
                // 1234.123456789, both with the live FormatString, so the preview follows every
                // other property; with N2 it shows 1234.12 plus the culture's group separator, and
                // P2 multiplies by 100 first.
                switch (_dataFormatType)
                {
                    case DataFormatTypes.DateTime:
                    case DataFormatTypes.Date:
                        return DateTime.Now.ToString(FormatString);
                    case DataFormatTypes.Number:
                    case DataFormatTypes.Percent:
                    case DataFormatTypes.Currency:
                    case DataFormatTypes.Money:
                        double dou = 1234.123456789;
                        return dou.ToString(FormatString);
                    default:
                        return String.Empty;
                }
            }
        }

        /// <summary>
        /// Display names for TypeS and its drop-down, in the numeric order of DataFormatTypes.
        /// </summary>
        public static readonly string[] DataFormatNames = new string[]                  
               {   "常规"                   
                  , "数字" 
                  , "日期时间" 
                  , "百分比" 
                  , "货币" 
                  , "金额"
                  ,"YYYY-MM-DD"
                };

        /// <summary>
        /// The DateTime drop-down list; its first entry is the default pattern when DateTime has no
        /// stored text.
        /// </summary>
        public static readonly string[] DateTimeFormats = new string[]                                                                    
               {   "yyyy-MM-dd HH:mm:ss" 
                  ,"yyyy-MM-dd HH:mm"
                  ,"yyyy-MM-dd"                                                              
                  , "yyyy年MM月dd日"
                  , "yyyy-MM-dd HH时"
                  , "yyyyMMdd"
                  , "yyyy年MM月"                 
                  , "MM-dd"                  
                  , "MM月dd日"
                  , "dd日"
                  , "dd日HH时mm分" 
                  , "HH时mm分" 
                  , "dd HH:mm"
                  , "HH:mm"
                  , "HH:mm:ss"
               };
    }

    /// <summary>
    /// Limits editing of TypeS to a drop-down of the DataFormatNames entries.
    /// </summary>
    class DataFormatTypeConverter : System.ComponentModel.StringConverter
    {
        public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return new TypeConverter.StandardValuesCollection(DataFormatSetting.DataFormatNames);
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }

    }

    /// <summary>
    /// Offers true and false as a list that also accepts typed text only while the edited setting
    /// is of type Number; returning false from GetPropertiesSupported keeps the value from
    /// expanding into sub-properties.
    /// </summary>
    class DataFormatTypeTSConverter : System.ComponentModel.StringConverter
    {
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            if (context.Instance is DataFormatSetting)
            {
                DataFormatSetting setting = (DataFormatSetting)context.Instance;
                if (setting.Type == DataFormatTypes.Number)
                {
                    return false;
                }
            }
            return true;
        }

        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return false;
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return new TypeConverter.StandardValuesCollection(new bool[] { true, false });
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            // bool.TryParse accepts true or false in any case; other text and any non-string value
            // become false.
            if (value is string)
            {
                bool thousandSeparator;
                bool.TryParse(Convert.ToString(value), out thousandSeparator);
                return thousandSeparator;
            }
            else
            {
                return false;
            }
        }
    }

    /// <summary>
    /// Attached to Scale. Only whole numbers 0 to 8 pass ConvertFrom: "5" gives 5, while "9", "-1"
    /// or "abc" give 0; non-string values go to the StringConverter base.
    /// </summary>
    class DataFormatTypeNumberConverter : System.ComponentModel.StringConverter
    {
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            if (context.Instance is DataFormatSetting)
            {
                DataFormatSetting setting = (DataFormatSetting)context.Instance;
                if (setting.Type == DataFormatTypes.Number)
                {
                    return false;
                }
            }
            return true;
        }

        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return false;
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            if (value is string)
            {
                int ti;
                if (int.TryParse(Convert.ToString(value), out ti))
                {
                    if (ti >= 0 && ti <= 8)
                    {
                        return ti;
                    }
                }
                return 0;
            }
            else
            {
                return base.ConvertFrom(context, culture, value);
            }
        }
    }

    /// <summary>
    /// Attached to FormatString. The DateTimeFormats list appears only while the edited setting is
    /// of type DateTime, and while shown it is exclusive, so a pattern is picked rather than typed;
    /// other types get no list.
    /// </summary>
    class DataFormatTypeDateTimeConverter : System.ComponentModel.StringConverter
    {
        public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return new TypeConverter.StandardValuesCollection(DataFormatSetting.DateTimeFormats);
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            if (context.Instance is DataFormatSetting)
            {
                if ((context.Instance as DataFormatSetting).Type == DataFormatTypes.DateTime)
                {
                    return true;
                }
            }
            return false;
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }

        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return false;
        }

    }
}
