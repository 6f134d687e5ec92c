using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using IBM.Data.DB2;
using IBM.Data.Tools.Extension.Common;
using IBM.Data.Tools.GUI.Widgets;
using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.Property;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Provider.DB2;
using IBM.Data.Tools.Provider.DB2.LUW;
using Xunit;

/// <summary>
/// The property sheets as the IDE's PropertyGrid uses them: the browsable properties of the
/// sheet's type descriptor, their converters and editors, values read and written through the
/// property descriptors.
/// </summary>
public class PropertySheetTests
{
    /// <summary>What the grid passes to converters and editors of a row.</summary>
    class GridRow : ITypeDescriptorContext, IServiceProvider, IWindowsFormsEditorService
    {
        public object Instance { get; set; }
        public PropertyDescriptor PropertyDescriptor { get; set; }
        public IContainer Container { get { return null; } }
        public Func<Control, int> Pick;   // which item the user clicks in a dropped-down list
        public Control Dropped;
        public Func<Form, DialogResult> Answer;   // what the user does in a dialog

        public void OnComponentChanged() { }
        public bool OnComponentChanging() { return true; }
        public object GetService(Type serviceType) { return serviceType == typeof(IWindowsFormsEditorService) ? this : null; }
        public void CloseDropDown() { }
        public DialogResult ShowDialog(Form dialog) { return Answer == null ? DialogResult.Cancel : Answer(dialog); }

        public void DropDownControl(Control control)
        {
            Dropped = control;
            ListBox list = control as ListBox;
            if (list != null && Pick != null)
                list.SelectedIndex = Pick(control);
        }
    }

    static PropertyDescriptorCollection Shown(object sheet)
    {
        return TypeDescriptor.GetProperties(sheet, new Attribute[] { BrowsableAttribute.Yes });
    }

    static GridRow Row(object sheet, string property)
    {
        return new GridRow { Instance = sheet, PropertyDescriptor = TypeDescriptor.GetProperties(sheet)[property] };
    }

    /// <summary>The grid sets a typed value: through the converter, then the descriptor.</summary>
    static void Type(object sheet, string property, string text)
    {
        PropertyDescriptor pd = TypeDescriptor.GetProperties(sheet)[property];
        pd.SetValue(sheet, pd.Converter.ConvertFromString(Row(sheet, property), text));
    }

    static string[] Names(PropertyDescriptorCollection props, bool readOnly)
    {
        return props.Cast<PropertyDescriptor>().Where(p => p.IsReadOnly == readOnly).Select(p => p.Name).OrderBy(n => n).ToArray();
    }

    class OtherKey : Core, IForeignKey, IConstraint, IPrimaryKey { }

    [Fact]
    public void ColumnAndParameterSheetsShowAndTakeValuesThroughTheGrid()
    {
        using (TestServer server = new TestServer("DB2/LINUXX8664", "09.07.0000"))
        {
            VSConnection conn = server.Connect();
            Assert.Equal("VSConnectionLUWv97", conn.GetType().Name);

            // a new column starts as a nullable VARCHAR of the default length, with no name
            TableColumnPropertiesDB2 sheet = new TableColumnPropertiesDB2(conn);
            Column column = (Column)sheet.ContainedObject;
            column.ActionFlag = ServerCore.ACTION_FLAG.NEW.ToString();
            PropertyDescriptorCollection shown = Shown(sheet);
            Assert.Equal("Data type", shown["DataType"].DisplayName);
            Assert.Equal("VARCHAR", shown["DataType"].GetValue(sheet));
            Assert.Equal(true, shown["AllowNulls"].GetValue(sheet));
            Assert.Equal("", shown["Name"].GetValue(sheet));

            // the data type is picked from the drop-down of the server's types, sorted
            GridRow type = Row(sheet, "DataType");
            type.Pick = list => ((ListBox)list).Items.IndexOf("INTEGER");
            type.PropertyDescriptor.SetValue(sheet, ((PropertyCombo)type.PropertyDescriptor.GetEditor(typeof(UITypeEditor))).EditValue(type, type, sheet.DataType));
            string[] offered = ((ListBox)type.Dropped).Items.Cast<string>().ToArray();
            Assert.Equal(offered.OrderBy(t => t, StringComparer.Ordinal), offered);
            Assert.Equal("INTEGER", column.TypeName);

            // typed values go through the converters: names, numbers, flags, the units list
            Type(sheet, "Name", "order id");
            Assert.Equal("\"order id\"", shown["Name"].GetValue(sheet));
            Type(sheet, "AllowNulls", "False");
            Type(sheet, "Length", "20");
            Assert.False(column.Nullable);
            Assert.Equal(20, column.Length);
            Assert.Throws<ArgumentException>(() => Type(sheet, "Length", "twenty"));   // the grid shows this as an invalid value
            GridRow units = Row(sheet, "Units");
            Assert.Equal(new[] { "BYTES", "MEGABYTES", "GIGABYTES" }, units.PropertyDescriptor.Converter.GetStandardValues(units).Cast<string>());

            // the formula is written in a text box dropped under the row
            GridRow formula = Row(sheet, "Formula");
            object written = new PropertyCombo().EditValue(formula, formula, "A + 1");
            Assert.IsType<TextEditorWidget>(formula.Dropped);
            Assert.Equal("A + 1", written);

            // an existing column keeps its type unless the server lists equivalents
            column.ActionFlag = ServerCore.ACTION_FLAG.MODIFIED.ToString();
            Assert.Contains("INTEGER", ((ListBox)sheet.QueryListBox("Data type")).Items.Cast<string>());

            // a procedure parameter takes its mode from the IN / OUT / INOUT list
            SPParamPropertiesDB2 param = new SPParamPropertiesDB2(conn);
            GridRow mode = Row(param, "Mode");
            Assert.Equal(new[] { "IN", "OUT", "INOUT" }, mode.PropertyDescriptor.Converter.GetStandardValues(mode).Cast<string>());
            Assert.Equal("IN", mode.PropertyDescriptor.GetValue(param));
            Type(param, "Mode", " inout ");
            Assert.Equal(ProcedureParam.ParamMode.INOUT, ((ProcedureParam)param.ContainedObject).Mode);
            Type(param, "Mode", "sideways");   // anything else is an output parameter
            Assert.Equal("OUT", param.Mode);

            // a trigger's schema is picked from the server's schemas
            server.Run("INSERT INTO SYSCAT.SCHEMATA (SCHEMANAME) VALUES ('SALES')", "INSERT INTO SYSCAT.SCHEMATA (SCHEMANAME) VALUES ('HR')");
            TriggerPropertiesLUW trigger = new TriggerPropertiesLUW(conn.DataConn);
            trigger.SetDefaults("TABLE");
            GridRow schema = Row(trigger, "SchemaName");
            schema.Pick = list => 1;
            schema.PropertyDescriptor.SetValue(trigger, new PropertyCombo().EditValue(schema, schema, trigger.SchemaName));
            Assert.Equal(new[] { "HR", "SALES" }, ((ListBox)schema.Dropped).Items.Cast<string>());
            Assert.Equal("SALES", ((Trigger)trigger.ContainedObject).CreatorName);
        }
    }

    [Fact]
    public void TheProvidersSheetsGoIntoTheGridWithTheirDefaultsAndTakeTypedRows()
    {
        using (TestServer server = new TestServer("DB2/LINUXX8664", "09.07.0000"))
        {
            VSConnection conn = server.Connect();
            // the provider's sheet of a new trigger on a table carries the default body
            conn.TriggerObjectProvider.CreateUIParamPropertyInst();
            TriggerProperties trigger = (TriggerProperties)conn.TriggerObjectProvider.UIParamPropertiesInst;
            trigger.SetDefaults("TABLE");
            Assert.StartsWith("WHEN( <condition> )\nBEGIN ATOMIC", ((Trigger)trigger.ContainedObject).GetTriggerText());

            // the provider's column sheet, holding a column, shows it in a grid; a row takes what is typed into it
            conn.TablesFolderProvider.CreateUIParamPropertyInst();
            TableColumnProperties sheet = (TableColumnProperties)conn.TablesFolderProvider.UIParamPropertiesInst;
            Column column = new Column { Name = "NAME", TypeName = "VARCHAR", Length = 40 };
            sheet.ContainedObject = column;
            using (Form form = new Form())
            {
                PropertyGrid grid = new PropertyGrid { SelectedObject = sheet };
                form.Controls.Add(grid);
                form.Show();
                GridItem root = grid.SelectedGridItem;
                while (root.Parent != null)
                    root = root.Parent;
                GridItem length = root.GridItems["General"].GridItems["Length"];
                Assert.Equal(40, length.Value);
                length.PropertyDescriptor.SetValue(sheet, length.PropertyDescriptor.Converter.ConvertFromString((ITypeDescriptorContext)length, "60"));
                Assert.Equal(60, column.Length);
            }
        }
    }

    [Fact]
    public void CheckConstraintSheetShowsAndTakesValues()
    {
        CheckConstraint constraint = new CheckConstraint { Name = "CK1", Comment = "old" };
        constraint.TextExpression = "PRICE > 0";
        CheckConstraintPropertiesDB2 sheet = new CheckConstraintPropertiesDB2(constraint);

        PropertyDescriptorCollection shown = Shown(sheet);
        Assert.Equal(new[] { "Comment", "Name" }, shown.Cast<PropertyDescriptor>().Select(p => p.Name).OrderBy(n => n));
        Assert.Equal("Name", shown["Name"].DisplayName);
        Assert.Equal("General", shown["Name"].Category);
        Assert.Equal("The name of the check constraint.", shown["Name"].Description);
        Assert.Equal("CK1", shown["Name"].GetValue(sheet));

        // names are kept as the catalog holds them; the comment as typed; blanks clear both
        Type(sheet, "Name", " ck_price ");
        Assert.Equal("CK_PRICE", constraint.Name);
        Type(sheet, "Name", "\"Price \"\"ok\"\"\"");
        Assert.Equal("Price \"ok\"", constraint.Name);
        Type(sheet, "Comment", " a comment ");
        Assert.Equal(" a comment ", constraint.Comment);
        Type(sheet, "Name", "  ");
        Type(sheet, "Comment", "");
        Assert.Null(constraint.Name);
        Assert.Null(constraint.Comment);

        // the hidden expression is read-only and kept apart from identifiers
        PropertyDescriptor expression = TypeDescriptor.GetProperties(sheet)["Expression"];
        Assert.True(expression.IsReadOnly);
        Assert.False(expression.IsBrowsable);
        sheet.Expression = "price > 0 AND qty < 10";
        Assert.Equal("price > 0 AND qty < 10", constraint.TextExpression);
    }

    [Fact]
    public void ForeignKeySheetShowsTheReferenceReadOnlyAndKeepsNamesInCatalogForm()
    {
        ForeignKey key = new ForeignKey { Name = "FK_SALES" };
        key.SetRefSchema("SALES");
        key.SetRefTableName("ORDERS");
        key.SetDeleteAction("CASCADE");
        ForeignKeyPropertiesDB2 sheet = new ForeignKeyPropertiesDB2(key);
        Assert.Equal("FK_SALES", key.Name);   // wrapping an existing key keeps its name

        PropertyDescriptorCollection shown = Shown(sheet);
        Assert.Equal(new[] { "ActionOnDelete", "ActionOnUpdate", "ForeignKeyTableName", "ForeignKeyTableSchema", "Name" },
            shown.Cast<PropertyDescriptor>().Select(p => p.Name).OrderBy(n => n));
        Assert.Equal(new[] { "Name" }, shown.Cast<PropertyDescriptor>().Where(p => !p.IsReadOnly).Select(p => p.Name));
        Assert.Equal("Referenced table", shown["ForeignKeyTableName"].DisplayName);
        Assert.Equal("ORDERS", shown["ForeignKeyTableName"].GetValue(sheet));
        Assert.Equal("CASCADE", shown["ActionOnDelete"].GetValue(sheet));

        Type(sheet, "Name", "fk_orders");
        Assert.Equal("FK_ORDERS", key.Name);
        sheet.ActionOnUpdate = " restrict ";
        sheet.ActionOnDelete = "SET NULL";
        Assert.Equal("RESTRICT", key.GetUpdateAction());
        Assert.Equal("SET NULL", key.GetDeleteAction());
        sheet.ForeignKeyTableName = "  ";
        Assert.Null(key.GetRefTableName());
        // the schema written lands on the key's own schema; the one shown stays the referenced one
        sheet.ForeignKeyTableSchema = "hr";
        Assert.Equal("HR", key.SchemaName);
        Assert.Equal("SALES", sheet.ForeignKeyTableSchema);

        // the rules have no drop-down list: the editor leaves the value as it is
        GridRow row = Row(sheet, "ActionOnUpdate");
        Assert.IsType<PropertyCombo>(row.PropertyDescriptor.GetEditor(typeof(UITypeEditor)));
        Assert.Equal("RESTRICT", new PropertyCombo().EditValue(row, row, "RESTRICT"));
        Assert.Null(row.Dropped);
        Assert.Equal(new[] { "Primary key", "Unique key", "Foreign key" }, (string[])sheet.QueryListBox("Type"));
        Assert.Null(sheet.QueryDialog("On update"));
    }

    [Fact]
    public void KeySheetsNameNewKeysKeepOldNamesAndTakeOnlyTheirOwnModel()
    {
        string fk1 = new ForeignKeyPropertiesDB2().Name, fk2 = new ForeignKeyPropertiesDB2().Name;
        string ck1 = new CheckConstraintPropertiesDB2().Name, ck2 = new CheckConstraintPropertiesDB2().Name;
        Assert.Matches("^FKEY[0-9]+$", fk1);
        Assert.Matches("^CHECK[0-9]+$", ck1);
        Assert.NotEqual(fk1, fk2);
        Assert.NotEqual(ck1, ck2);

        Assert.Matches("^PKEY[0-9]+$", new PrimaryKeyPropertiesDB2().Name);
        Assert.Matches("^FKEY[0-9]+$", new UniqueKeyPropertiesDB2().Name);   // unique keys share the foreign keys' prefix

        // an existing key keeps its name; only the name shows, and it keeps its catalog form
        UniqueKey unique = new UniqueKey { Name = "UK1" };
        UniqueKeyPropertiesDB2 uk = new UniqueKeyPropertiesDB2(unique);
        Assert.Equal("UK1", unique.Name);
        Assert.Equal(new[] { "Name" }, Names(Shown(uk), false));
        Type(uk, "Name", "\"uk One\"");
        Assert.Equal("uk One", unique.Name);
        Assert.True(uk.IsUnique);
        PrimaryKey existing = new PrimaryKey { Name = "PK_CUSTOMER" };
        existing.AddColumn("ID");
        PrimaryKeyPropertiesDB2 pk = new PrimaryKeyPropertiesDB2(existing);
        Assert.Equal("PK_CUSTOMER", pk.Name);
        // and DDL built from it names the key
        using (TestServer server = new TestServer("DB2/LINUXX8664", "09.07.0000"))
            Assert.Equal("\r\n\tCONSTRAINT PK_CUSTOMER PRIMARY KEY (ID)", server.Connect().PrimaryKeysObjectProvider.GetCreateDDL(existing));
        Assert.Equal(new[] { "Name" }, Names(Shown(pk), false));
        Type(pk, "Name", " ");
        Assert.Null(pk.Name);

        Assert.Throws<InvalidCastException>(() => new ForeignKeyPropertiesDB2().ContainedObject = new OtherKey());
        Assert.Throws<InvalidCastException>(() => new CheckConstraintPropertiesDB2().ContainedObject = new OtherKey());
        Assert.Throws<InvalidCastException>(() => pk.ContainedObject = new OtherKey());
    }

    [Fact]
    public void NewTriggerSheetOpensTheReferencesItsTimeEventAndFrequencyAllow()
    {
        TriggerPropertiesLUW sheet = new TriggerPropertiesLUW(new DataConn());
        Trigger trigger = (Trigger)sheet.ContainedObject;
        trigger.ActionFlag = ServerCore.ACTION_FLAG.NEW.ToString();
        sheet.SetDefaults("TABLE");
        sheet.EnableDisableProperties_Initialize();
        sheet.EnableDisableProperties();

        Assert.Matches("^TRIGGER[0-9]+$", sheet.Name);
        Assert.Equal("WHEN( <condition> )\nBEGIN ATOMIC\n-- trigger statement;\nEND", trigger.GetTriggerText());
        PropertyDescriptorCollection shown = Shown(sheet);
        Assert.Equal(new[] { "Comment", "Name", "NewRowRef", "SchemaName", "TriggerEvent", "TriggerTime" }, Names(shown, false));
        Assert.Equal(new[] { "NewTableRef", "OldRowRef", "OldTableRef", "TriggerFrequency", "TriggerMode" }, Names(shown, true));
        Assert.Equal("FOR EACH ROW", shown["TriggerFrequency"].GetValue(sheet));

        // the time is picked from the sheet's list, as the grid's drop-down offers it
        GridRow time = Row(sheet, "TriggerTime");
        Assert.Equal("Trigger time", time.PropertyDescriptor.DisplayName);
        Assert.True(time.PropertyDescriptor.Converter.GetStandardValuesExclusive(time));
        Assert.Equal(new[] { "BEFORE", "AFTER" }, time.PropertyDescriptor.Converter.GetStandardValues(time).Cast<string>());
        Type(sheet, "TriggerTime", "AFTER");
        Type(sheet, "TriggerEvent", "UPDATE");
        sheet.NewRowRef = "N";
        sheet.EnableDisableProperties();
        Assert.Equal(new[] { "NewRowRef", "NewTableRef", "OldRowRef", "OldTableRef", "TriggerFrequency" },
            Names(Shown(sheet), false).Where(n => n.EndsWith("Ref") || n == "TriggerFrequency"));

        // once per statement only the transition tables apply; the row names are cleared
        Type(sheet, "TriggerFrequency", "FOR EACH STATEMENT");
        sheet.EnableDisableProperties();
        Assert.Equal(new[] { "NewTableRef", "OldTableRef" }, Names(Shown(sheet), false).Where(n => n.EndsWith("Ref")));
        Assert.Equal("", trigger.GetNewRow());
        Assert.Equal(new object[] { sheet.Name, "AFTER/UPDATE" }, sheet.GetDataForGridRow());

        // a view's trigger can only run instead of the statement, for each row
        TriggerPropertiesLUW viewSheet = new TriggerPropertiesLUW(new DataConn());
        viewSheet.SetDefaults("VIEW");
        Assert.Equal("INSTEAD OF", viewSheet.TriggerTime);
        Assert.Equal(new[] { "FOR EACH ROW" }, (string[])viewSheet.QueryListBox("Frequency"));
        Assert.Equal("BEGIN ATOMIC\n-- trigger statement;\nEND", ((Trigger)viewSheet.ContainedObject).GetTriggerText());
    }

    [Fact]
    public void AlteredTriggerIsReadOnlyAndBadSetupIsOnlyTraced()
    {
        TriggerPropertiesLUW sheet = new TriggerPropertiesLUW();
        Trigger trigger = (Trigger)sheet.ContainedObject;
        trigger.Name = "TR1";
        trigger.ActionFlag = ServerCore.ACTION_FLAG.MODIFIED.ToString();
        sheet.EnableDisableProperties_Initialize();
        sheet.EnableDisableProperties();

        Assert.True(sheet.SQLEditorReadOnly);
        Assert.True(sheet.NameInGridReadOnly);
        PropertyDescriptorCollection shown = Shown(sheet);
        Assert.Equal(new[] { "Comment" }, Names(shown, false));   // only the comment can be altered
        Assert.DoesNotContain("OldRowRef", Names(shown, true));
        Assert.Contains("Definer", Names(shown, true));

        // no designer: the set-up stops at the first use, the sheet stays usable
        TriggerPropertiesLUW broken = new TriggerPropertiesLUW();
        broken.SetDefaults(null);
        Assert.Equal("", broken.TriggerTime);
        Assert.Null(broken.QueryListBox("Trigger time"));
        broken.EnableDisableProperties();   // no commands registered: traced, not thrown
    }

    [Fact]
    public void ParameterSheetsOfferOnlyTheTypesTheServerTakes()
    {
        using (TestServer server = new TestServer("DB2/LINUXX8664", "09.07.0000"))
        {
            VSConnection conn = server.Connect();
            foreach (string t in new[] { "LONGVARCHAR", "LONG VARCHAR", "DATALINK", "ROWID", "SERIAL", "CLOB", "INTEGER" })
                conn.ListOfDataTypeFeatures[t] = SupportEnum.Supported;
            foreach (ProviderFeature f in new[] { ProviderFeature.DataTypeLongVarChar, ProviderFeature.DataTypeDatalink, ProviderFeature.DataTypeRowId,
                ProviderFeature.UDFParamRestrictedDataTypes, ProviderFeature.ProvFeatureLongVarCharDataTypeInSP, ProviderFeature.ProvFeatureExcludeIDSDataTypesInSP })
                conn.ListOfFeatures.SetFeature(f, SupportEnum.NotSupported);
            Func<UIPropertyClass, string, string[]> offered = (sheet, row) => ((ListBox)sheet.QueryListBox(row)).Items.Cast<string>().ToArray();

            // of the two spellings of LONG VARCHAR only the first found goes
            string[] udf = offered(new UDFParamPropertiesDB2(conn), "Data type");
            Assert.DoesNotContain("LONGVARCHAR", udf);
            Assert.DoesNotContain("DATALINK", udf);
            Assert.DoesNotContain("ROWID", udf);
            Assert.Contains("LONG VARCHAR", udf);
            Assert.Contains("SERIAL", udf);

            // servers that restrict function parameters also lose the Informix and LOB types
            conn.ListOfFeatures.SetFeature(ProviderFeature.UDFParamRestrictedDataTypes, SupportEnum.Supported);
            udf = offered(new UDFParamPropertiesDB2(conn), "Data type");
            Assert.DoesNotContain("SERIAL", udf);
            Assert.DoesNotContain("CLOB", udf);
            Assert.Contains("INTEGER", udf);

            // a procedure's parameters drop every one of those types found
            conn.ListOfFeatures.SetFeature(ProviderFeature.ProvFeatureExcludeIDSDataTypesInSP, SupportEnum.Supported);
            string[] sp = offered(new SPParamPropertiesDB2(conn), "Data type");
            Assert.DoesNotContain("SERIAL", sp);
            Assert.DoesNotContain("CLOB", sp);

            // units need no server; rows the sheet does not know offer nothing
            UDFParamPropertiesDB2 wrapped = new UDFParamPropertiesDB2(new ProcedureParam());
            Assert.Equal(new[] { "BYTES", "MEGABYTES", "GIGABYTES" }, (string[])wrapped.QueryListBox("Units"));
            Assert.Null(wrapped.QueryListBox("Comment"));
        }
    }

    [Fact]
    public void ArrayTypeOfA97ParameterIsPickedInItsDialog()
    {
        using (TestServer server = new TestServer("DB2/LINUXX8664", "09.07.0000"))
        {
            server.Run("INSERT INTO SYSIBM.SYSDATATYPES (NAME, SCHEMA, DEFINERTYPE, SOURCETYPE, LENGTH, SCALE, ARRAY_LENGTH) VALUES ('PHONES', 'HR', 'U', 'VARCHAR', 20, 0, 10)");
            VSProc procedures = server.Connect().ProceduresFolderProvider;
            procedures.CreateUIParamPropertyInst();
            SPParamPropLUW97 sheet = (SPParamPropLUW97)procedures.UIParamPropertiesInst;
            ProcedureParam param = (ProcedureParam)sheet.ContainedObject;

            PropertyDescriptorCollection shown = Shown(sheet);
            Assert.Contains("DefaultValue", Names(shown, false));
            Assert.Contains("ArrayType", Names(shown, true));
            Assert.Contains("ArrayElements", Names(shown, true));
            Type(sheet, "DefaultValue", "'555'");
            Assert.Equal("'555'", param.DefaultValue);

            // the array type is not typed in: its button opens the list of the server's array types
            GridRow row = Row(sheet, "ArrayType");
            Assert.False(row.PropertyDescriptor.Converter.CanConvertFrom(row, typeof(string)));
            UITypeEditor button = (UITypeEditor)row.PropertyDescriptor.GetEditor(typeof(UITypeEditor));
            Assert.Equal(UITypeEditorEditStyle.Modal, button.GetEditStyle(row));
            Assert.Equal("", button.EditValue(row, row, ""));   // cancelled: nothing changes
            row.Answer = dialog =>
            {
                dialog.Show();
                dialog.Controls.OfType<ListView>().Single().Items[0].Selected = true;
                ((Button)dialog.AcceptButton).PerformClick();
                return dialog.DialogResult;
            };
            Assert.Equal("PHONES", button.EditValue(row, row, ""));
            Assert.Equal("HR", param.DataTypeSchema);
            Assert.Equal(10, sheet.ArrayElements);

            // a sheet made for a procedure's parameter lists the array types of the procedure's server
            Procedure procedure = new Procedure(procedures.VsConnectionInst.DataConn);
            ProcedureParam own = new ProcedureParam { Name = "P" };
            procedure.AddParameter(own);
            using (Form dialog = new SPParamPropLUW97(own).QueryDialog(IBM.Data.Tools.Utilities.Common.CNLS.loadString("SPPARAM_WGT_ARRAY_TYPE")))
                Assert.Equal("PHONES", dialog.Controls.OfType<ListView>().Single().Items[0].Text);
        }
    }
}
