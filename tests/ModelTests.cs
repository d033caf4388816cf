/*
 * Checks the designer's model objects without showing forms. The tests cover a WebProgram's rights
 * groups and data filters, page control fields, conditions, JSON and extended attributes, value
 * ranges, data formats, control styles, template change events, operator roles and Common's text
 * helpers. Each test builds fresh objects, sets properties in a stated order and asserts the
 * derived values. The expectations therefore spell out how these types parse, join and round-trip
 * their string forms.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;
using Xunit;

namespace drateTra.Tests
{
    /// <summary>
    /// The model: rights, page controls, value ranges, formats, styles, templates and the operator.
    /// </summary>
    public class ModelTests
    {
        /// <summary>
        /// Runs before each test, because xUnit creates a new instance per test.
        /// </summary>
        public ModelTests()
        {
            TestHost.Start();
        }

        [Fact]
        public void RightsGroupsKeepEachRoleOnceAndSortFilters()
        {
            WebProgram program = new WebProgram();
            int added = 0;
            // Counts RoleCountChanged events. Adding role 5 twice fires only once, so three
            // AddRole calls give a count of 2.
            program.GnRead.RoleCountChanged += delegate { added++; };
            program.GnRead.AddRole("5", "财务");
            program.GnRead.AddRole("5", "财务");
            program.GnRead.AddRole("6", "人事");
            Assert.Equal(2, added);
            Assert.Equal("5,6", program.GnRead.Roles);
            Assert.True(program.Rights.RightsHasModified);

            // Filters carry an ordinal: role 6 gets 7 and role 5 gets 3. A second filter for role
            // 5 returns null, and an empty role ID throws.
            ViewingNode.DataFilterItem late = program.Rights.AddDataFilter("6", 7);
            program.Rights.AddDataFilter("5", 3);
            Assert.Null(program.Rights.AddDataFilter("5"));
            Assert.Throws<Exception>(() => program.Rights.AddDataFilter(""));
            // Sorting orders filters by ordinal, putting 5 (3) before 6 (7), and renumbers them
            // from 1. The filter that had 7 ends with ordinal 2.
            program.Rights.SortDataFilter();
            Assert.Equal(new[] { "5", "6" }, program.Rights.Filters.Select(f => f.RoleID));
            Assert.Equal(2, late.Ordinal);
        }

        [Fact]
        public void FilterOfARoleThatLeftIsDroppedUnlessItHasConditions()
        {
            WebProgram program = new WebProgram();
            program.GnRead.AddRole("5", "财务");
            program.GnRead.AddRole("6", "人事");
            program.GnWrite.AddRole("6", "人事");
            program.Rights.AddDataFilter("5");
            // Role 6's filter has an edit condition and role 5's has none; role 6 is also in the
            // write group.
            program.Rights.AddDataFilter("6").EditFilter = "d=1";
            program.GnRead.RoleList.Remove(program.GnRead.RoleList[1]);
            program.GnRead.RoleList.Remove(program.GnRead.RoleList[0]);
            // role 6 stays in the write group; role 5 left every group
            Assert.Equal("6", Assert.Single(program.Rights.Filters).RoleID);
            // Once role 6 leaves the write group too, its filter stays, because it holds the
            // condition "d=1".
            program.GnWrite.RoleList.Clear();
            Assert.Single(program.Rights.Filters);
        }

        [Fact]
        public void MenuFilterToTableWritesTheFiltersOfCurrentRoles()
        {
            WebProgram program = new WebProgram();
            program.ID = "101";
            // With events off, a filter for role 3, which is in no group, can be added. The table
            // still holds only rows for roles 5 and 6, in that order.
            program.Rights.EventEnabled = false;
            program.GnRead.AddRole("5", "财务");
            program.GnRead.AddRole("6", "人事");
            program.Rights.AddDataFilter("3").Filter = "a=1";
            program.Rights.AddDataFilter("5").Filter = "b=1";
            program.Rights.AddDataFilter("6").InsertFilter = "c=1";
            program.Rights.AllowDataFilter = true;
            DataTable table = program.MenuFilterToTable();
            Assert.Equal(2, table.Rows.Count);
            Assert.Equal("5", Convert.ToString(table.Rows[0]["gangwei_id"]));
            Assert.Equal(0, Convert.ToInt32(table.Rows[0]["cx"]));
            Assert.Equal(1, Convert.ToInt32(table.Rows[1]["cx"]));
            Assert.Equal("c=1", table.Rows[1]["zjtj"]);
            Assert.Equal(1, Convert.ToInt32(table.Rows[1]["isenabled"]));
            // Row IDs are consecutive within one save, and a second call takes IDs above those of
            // the first.
            Assert.Equal(Convert.ToInt32(table.Rows[0]["id"]) + 1, Convert.ToInt32(table.Rows[1]["id"]));
            // a second save in the same second takes IDs of its own
            Assert.True(Convert.ToInt32(program.MenuFilterToTable().Rows[0]["id"]) > Convert.ToInt32(table.Rows[1]["id"]));
        }

        /// <summary>
        /// Table names L and E are what bare field names get qualified with in list and edit
        /// controls.
        /// </summary>
        static WebProgram NewProgram()
        {
            WebProgram program = new WebProgram();
            program.ListTableName = "L";
            program.EditTableName = "E";
            return program;
        }

        [Fact]
        public void PageControlFieldsFollowTheirProgram()
        {
            WebProgram program = NewProgram();
            ListPageControl list = new ListPageControl(program);
            EditPageControl edit = new EditPageControl(program);
            program.ListControls.Add(list);
            program.EditControls.Add(edit);
            Assert.NotEqual(list.ControlID, edit.ControlID);
            // A list control's UControlID is "b" followed by its ControlID.
            Assert.Equal("b" + list.ControlID, list.UControlID);

            // A bare field is prefixed with the program's list or edit table name. "T.dm" is kept
            // as given and split into DbTable "T" and DbField "dm".
            list.DatabaseField = "xm";
            edit.DatabaseField = "xm";
            Assert.Equal("L.xm", list.DatabaseField);
            Assert.Equal("E.xm", edit.DatabaseField);
            edit.DatabaseField = "T.dm";
            Assert.Equal("T", edit.DbTable);
            Assert.Equal("dm", edit.DbField);

            // DisplayField falls back to DatabaseField. A ValueField equal to DisplayField is
            // stored as empty, and a different one is kept.
            Assert.Equal("T.dm", edit.DisplayField);
            edit.DisplayField = "D.mc";
            edit.ValueField = "D.mc";
            Assert.Equal(string.Empty, edit.ValueField);
            edit.ValueField = "D.dm";
            Assert.Equal("D.dm", edit.ValueField);
            Assert.Equal("D", edit.DisplayFieldTableName);

            // Each control's BrotherControls holds only itself here.
            Assert.Same(list, Assert.Single(list.BrotherControls));
            Assert.Same(edit, Assert.Single(edit.BrotherControls));
        }

        [Fact]
        public void ValueConditionAndJsonRoundTrip()
        {
            EditPageControl control = new EditPageControl(NewProgram());
            // The condition splits into ValueConditionItems and ValueConditionValue. Setting a
            // bare value such as "dm=2" replaces only the value part and keeps the items.
            control.ReadValueCondition = "items:1$是,0$否;\n value:dm=1";
            Assert.Equal("1$是,0$否", control.ValueConditionItems);
            Assert.Equal("dm=1", control.ValueConditionValue);
            Assert.Equal("items:1$是,0$否;\n value:dm=1", control.ReadValueCondition);
            control.ReadValueCondition = "dm=2";
            Assert.Equal("1$是,0$否", control.ValueConditionItems);
            Assert.Equal("dm=2", control.ValueConditionValue);

            control.DatabaseField = "T.dm";
            control.ValueDisplayCondition = "x";
            // JSON uses short keys: DYZD for the database field and QZZDXSTJ for the display
            // condition. Loading it into another control sets the display condition, while
            // DatabaseField reads back as empty.
            string json = control.JSON;
            Assert.Contains("\"DYZD\":\"T.dm\"", json);
            Assert.Contains("\"QZZDXSTJ\":\"x\"", json);
            EditPageControl other = new EditPageControl(NewProgram());
            other.JSON = json.Replace("\"x\"", "\"y\"");
            Assert.Equal("y", other.ValueDisplayCondition);
            Assert.Equal(string.Empty, other.DatabaseField);
        }

        [Fact]
        public void ExtendedAttributesRoundTrip()
        {
            WebProgram program = NewProgram();
            EditPageControl edit = new EditPageControl(program);
            edit.ReadonlyCondition = "a<b";
            EditPageControl edit2 = new EditPageControl(program);
            // ExtAttribute carries settings such as ReadonlyCondition and Titles, so copying it
            // transfers them between controls.
            edit2.ExtAttribute = edit.ExtAttribute;
            Assert.Equal("a<b", edit2.ReadonlyCondition);

            ListPageControl list = new ListPageControl(program);
            list.Titles = "<t>一</t>";
            ListPageControl list2 = new ListPageControl(program);
            list2.ExtAttribute = list.ExtAttribute;
            Assert.Equal("<t>一</t>", list2.Titles);
            // Setting Titles on a list control turns on CustomTableHeader for the program.
            Assert.True(program.CustomTableHeader);

            ListTableColumnHeader header = list2.ColumnHader;
            // EditedTitleXml takes effect only through Apply. A blank title then replaces Titles
            // and turns CustomTableHeader off.
            header.EditedTitleXml = " ";
            Assert.Equal("<t>一</t>", list2.Titles);
            header.Apply();
            Assert.Equal(" ", list2.Titles);
            Assert.False(program.CustomTableHeader);
        }

        [Fact]
        public void ControlTypeIsSetByNameAndFromTheDropDown()
        {
            EditPageControl control = new EditPageControl(NewProgram());
            // Names map to type numbers: "下拉列表" is 3. An unknown name gives 1, and an unknown
            // number 99 reads back as "文本框".
            control.sControlType = "下拉列表";
            Assert.Equal(3, control.ControlType);
            control.sControlType = "无此类型";
            Assert.Equal(1, control.ControlType);
            control.ControlType = 99;
            Assert.Equal("文本框", control.sControlType);

            // what a property grid does with the name chosen in the drop-down
            PropertyDescriptor property = TypeDescriptor.GetProperties(control)["sControlType"];
            // The property's converter supplies the drop-down names and converts them both ways,
            // "日期时间" to 6 and back.
            Assert.Contains("日期时间", property.Converter.GetStandardValues().Cast<string>());
            property.SetValue(control, property.Converter.ConvertFromString("日期时间"));
            Assert.Equal(6, control.ControlType);
            Assert.Equal("日期时间", property.Converter.ConvertToString(6));
        }

        [Fact]
        public void ValueConfineFormatsStringsAndNumbers()
        {
            ValueConfine text = new ValueConfine();
            // For text, "0,50" is read as a length range and gives Length 50. For numbers, "1,9.5"
            // gives the minimum and maximum.
            text.FormatString = "0,50";
            Assert.Equal(50, text.Length);
            Assert.Equal("0,50", text.FormatString);

            ValueConfine number = new ValueConfine();
            number.DataType = PageControl.DbFieldType.Number;
            number.FormatString = "1,9.5";
            Assert.Equal(1, number.MinValue);
            Assert.Equal(9.5, number.MaxValue);
            Assert.Equal("1,9.5", number.FormatString);

            // An empty string disables the range. A single value without a comma throws.
            number.FormatString = string.Empty;
            Assert.False(number.Enabled);
            Assert.Equal(string.Empty, number.FormatString);
            Assert.Throws<Exception>(() => number.FormatString = "1");

            // a decimal comma does not reach the stored form
            CultureInfo culture = CultureInfo.CurrentCulture;
            // Under a culture whose decimal separator is a comma, "0.5" still parses as 0.5 and is
            // written back with a dot. The finally block restores the culture so later tests are
            // unaffected.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                number.FormatString = "0.5,9.5";
                Assert.Equal(0.5, number.MinValue);
                Assert.Equal("0.5,9.5", number.FormatString);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void DataFormatRoundTrips()
        {
            DataFormatSetting setting = new DataFormatSetting();
            // "N3" gives Number type, scale 3 and a thousand separator. TypeS shows the type's
            // display name "数字".
            setting.Format = "format:(number,N3)";
            Assert.Equal(DataFormatTypes.Number, setting.Type);
            Assert.Equal(3, setting.Scale);
            Assert.True(setting.ThousandSeparator);
            Assert.Equal("format:(number,N3)", setting.Format);
            Assert.Equal("数字", setting.TypeS);

            setting.Format = "format:(datetime,yyyy年MM月)";
            Assert.Equal("format:(datetime,yyyy年MM月)", setting.Format);
            // Setting TypeS picks a type: "YYYY-MM-DD" gives Date, and "常规" clears the format to
            // empty.
            setting.TypeS = "YYYY-MM-DD";
            Assert.Equal(DataFormatTypes.Date, setting.Type);
            setting.TypeS = "常规";
            Assert.Equal(string.Empty, setting.Format);
            // A format without the "format:(...)" wrapper throws.
            Assert.Throws<Exception>(() => setting.Format = "number,N2");

            // A lowercase specifier such as "n2" is accepted, with scale 2 and thousand separator
            // as for "N2". The percent demo text ends in "%".
            setting.Format = "format:(number,n2)";
            Assert.Equal(2, setting.Scale);
            Assert.True(setting.ThousandSeparator);
            setting.Format = "format:(percent,P2)";
            Assert.Equal("format:(percent,P2)", setting.Format);
            Assert.EndsWith("%", setting.Demo);
        }

        [Fact]
        public void ControlStyleValueRoundTrips()
        {
            ControlStyle style = new ControlStyle();
            Assert.Equal(string.Empty, style.Value);
            string value = "Width:100%;Height:20px;ForeColor:#FF0000;Background-Color:#FFFFFF;border:#0000FF 2px solid;cursor:hand;";
            // Width and border are parsed out: "border:#0000FF 2px solid" gives BorderWidth 2, and
            // the full value round-trips unchanged.
            style.Value = value;
            Assert.Equal("100%", style.Width);
            Assert.Equal(2, style.BorderWidth);
            Assert.Equal(value, style.Value);
            // A partial value keeps Height and both colors from before but drops the border and
            // cursor parts.
            style.Value = "Width:1px;";
            Assert.Equal("Width:1px;Height:20px;ForeColor:#FF0000;Background-Color:#FFFFFF;", style.Value);
        }

        [Fact]
        public void TemplateRaisesValueChanged()
        {
            EditPageTemplete template = new EditPageTemplete();
            RootObjectValueChangedEventArgs seen = null;
            // Each FileName change raises PropertyValueChanged with the old value, new value and
            // property name.
            template.PropertyValueChanged += (sender, e) => seen = e;
            template.FileName = "a.htm";
            template.FileName = "b.htm";
            Assert.Equal("a.htm", seen.OldValue);
            Assert.Equal("b.htm", seen.NewValue);
            Assert.Equal("FileName", seen.PropertyName);
            // IsModified stays false after the change. An empty FileName throws and leaves "b.htm"
            // in place.
            Assert.False(template.IsModified);
            Assert.Throws<Exception>(() => template.FileName = "");
            Assert.Equal("b.htm", template.FileName);
        }

        [Fact]
        public void OperatorRolesGiveItsRights()
        {
            Operator op = new Operator();
            // IDs added as objects are mapped to SysRoles: "3" becomes Admin, while "99" and "x"
            // are dropped.
            op.Roles.Add((object)"3");
            op.Roles.Add((object)"99");
            op.Roles.Add((object)"x");
            Assert.Equal(SysRoles.Admin, Assert.Single(op.Roles.ToList()));
            Assert.True(op.IsAdmin);
            Assert.False(op.IsSA);
            Assert.False(op.IsUserAdmin);

            // Adding System puts it after Admin and makes IsUserAdmin true. IsSA depends on the
            // login "sa" and not on roles.
            op.Roles.Add(SysRoles.System);
            Assert.Equal(SysRoles.System, new System.Collections.Generic.List<SysRoles>(op.Roles)[1]);
            Assert.True(op.IsUserAdmin);
            Operator sa = new Operator();
            sa.Login = "sa";
            Assert.True(sa.IsSA);
        }

        [Fact]
        public void NumbersAndInitialsAreRecognised()
        {
            // IsNumber accepts a sign, group separators and decimals but rejects letters and empty
            // text. IsInt rejects "12.0".
            Assert.True(Common.IsNumber("-1,000.25"));
            Assert.False(Common.IsNumber("1a5"));
            Assert.False(Common.IsNumber(""));
            Assert.False(Common.IsPositiveInt(""));
            Assert.True(Common.IsInt("12"));
            Assert.False(Common.IsInt("12.0"));
            // GetInitials turns Chinese characters into uppercase initials and keeps other
            // characters, so "A张1" gives "AZ1". GetInitial returns one lowercase letter.
            Assert.Equal("ZS", Common.GetInitials("张三"));
            Assert.Equal("AZ1", Common.GetInitials("A张1"));
            Assert.Equal("l", Common.GetInitial("李四"));
        }
    }
}
