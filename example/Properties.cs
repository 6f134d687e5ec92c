// The designers' property grid, and no more: the object is read from the server's catalog through
// the connection's providers (as ddl reads its original), the provider creates its sheet, and the
// sheet goes into a PropertyGrid on a form; its rows are printed, typed values set as the grid sets
// them, and the rows printed again.
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.Property;
using IBM.Data.Tools.Provider.Common;

static class Properties
{
    /// <summary>properties "cs" kind schema name [Property=value]...; parts of a table or routine are named OWNER.PART</summary>
    public static int Run(VSProvider provider, string[] args)
    {
        return Program.OnConnection(provider, args[2], c =>
        {
            UIPropertyClass sheet = Sheet(c, args[3], args[4], args[5]);
            Console.WriteLine("sheet: " + sheet.GetType().Name);
            using (Form form = new Form())
            {
                PropertyGrid grid = new PropertyGrid { Dock = DockStyle.Fill, SelectedObject = sheet };
                form.Controls.Add(grid);
                form.Show();
                Print(Root(grid));
                for (int i = 6; i < args.Length; i++)
                {
                    string property = args[i].Substring(0, args[i].IndexOf('=')), text = args[i].Substring(property.Length + 1);
                    GridItem row = Find(Root(grid), property);
                    if (row == null || row.PropertyDescriptor.IsReadOnly)
                    {
                        Console.WriteLine(property + ": " + (row == null ? "no such row" : "read-only"));
                        continue;
                    }
                    // A row whose converter gives an exclusive list is picked from, not typed into.
                    ITypeDescriptorContext context = (ITypeDescriptorContext)row;
                    TypeConverter converter = row.PropertyDescriptor.Converter;
                    string[] list = converter.GetStandardValuesExclusive(context) ? converter.GetStandardValues(context).Cast<object>().Select(v => converter.ConvertToString(context, v)).ToArray() : null;
                    if (list != null && !list.Contains(text))
                    {
                        Console.WriteLine(property + ": not in the list (" + string.Join(", ", list) + ")");
                        continue;
                    }
                    // What the grid does when the user types into the row: the row's converter, then its descriptor.
                    try
                    {
                        row.PropertyDescriptor.SetValue(sheet, converter.ConvertFromString(context, text));
                        Console.WriteLine(property + " = " + text);
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(property + " refused: " + (e is System.Reflection.TargetInvocationException ? e.InnerException : e).Message);
                    }
                    if (sheet is TriggerProperties)
                        ((TriggerProperties)sheet).EnableDisableProperties();
                    grid.Refresh();
                }
                if (args.Length > 6)
                    Print(Root(grid));
            }
            return 0;
        });
    }

    /// <summary>The provider's sheet for the object, holding the object as the catalog has it.</summary>
    static UIPropertyClass Sheet(VSConnection c, string kind, string schema, string name)
    {
        string owner = name.Contains(".") ? name.Substring(0, name.LastIndexOf('.')) : name, part = name.Substring(name.LastIndexOf('.') + 1);
        switch (kind)
        {
            case "column":
                c.TablesFolderProvider.CreateUIParamPropertyInst();
                TableColumnProperties column = (TableColumnProperties)c.TablesFolderProvider.UIParamPropertiesInst;
                column.ContainedObject = (Column)Named(((Table)Ddl.Original(c, "table", schema, owner)).ListOfColumns.Values, part);
                return column;
            case "parameter":
                Procedure procedure = (Procedure)Ddl.Original(c, "procedure", schema, owner);
                c.ProceduresFolderProvider.CreateUIParamPropertyInst();
                SPParamProperties parameter = (SPParamProperties)c.ProceduresFolderProvider.UIParamPropertiesInst;
                parameter.ContainedObject = (ProcedureParam)Named(procedure.GetParameters().Values, part);
                return parameter;
            case "funcparameter":
            case "returntype":
                string function = ((UserDefinedFunction)Ddl.Original(c, "function", schema, owner)).GetSpecificName();
                function = owner.IndexOf('(') >= 0 || function.Length == 0 ? owner : function;
                // Informix has no function-details command: its details give the parameters and the return row.
                Microsoft.VisualStudio.Data.DataReader rows = c.FuncFolderProvider.GetFunctionDetails(schema, function) == null
                    ? c.FuncFolderProvider.GetDataReaderDbObjectDetails(schema, function) : c.FuncFolderProvider.GetDataReaderFunctionDetails(schema, function);
                if (kind == "funcparameter")
                {
                    c.FuncFolderProvider.CreateUIParamPropertyInst();
                    UDFParamProperties funcParameter = (UDFParamProperties)c.FuncFolderProvider.UIParamPropertiesInst;
                    funcParameter.ContainedObject = Param(rows, part);
                    return funcParameter;
                }
                // A scalar function's return row (ROWTYPE C, IBM i R); a table function's result column, FUNCTION.COLUMN.
                UDFReturnTypeProperties returnType = (UDFReturnTypeProperties)(name.Contains(".") ? c.FuncFolderProvider.CreateUITableRtnTypePropertyInst() : c.FuncFolderProvider.CreateUIScalarRtnTypePropertyInst());
                returnType.ContainedObject = name.Contains(".") ? Param(c.FuncFolderProvider.GetDataReaderTableFunctionColumns(schema, function), part) : Param(rows, null);
                return returnType;
            case "key":
                c.PrimaryKeysObjectProvider.CreateUIParamPropertyInst();
                PrimaryKeyProperties key = (PrimaryKeyProperties)c.PrimaryKeysObjectProvider.UIParamPropertiesInst;
                key.ContainedObject = ((Table)Ddl.Original(c, "table", schema, name)).PrimaryKey;
                return key;
            case "uniquekey":
                c.UniqueKeysObjectProvider.CreateUIParamPropertyInst();
                UniqueKeyProperties uniqueKey = (UniqueKeyProperties)c.UniqueKeysObjectProvider.UIParamPropertiesInst;
                UniqueKey unique = new UniqueKey { Name = part, SchemaName = schema };
                foreach (DataRow row in Ddl.Rows(c.UniqueKeysObjectProvider.GetDataReaderDbObjectDetails(schema, owner)))
                    if (Ddl.Text(row, "CONSTNAME") == part)
                        unique.AddColumn(Ddl.Text(row, "COLNAME"));
                unique.SetUnique(true);
                uniqueKey.ContainedObject = unique;
                return uniqueKey;
            case "foreignkey":
                c.ForeignKeysObjectProvider.CreateUIParamPropertyInst();
                ForeignKeyProperties foreignKey = (ForeignKeyProperties)c.ForeignKeysObjectProvider.UIParamPropertiesInst;
                foreignKey.ContainedObject = (ForeignKey)Named(((Table)Ddl.Original(c, "foreignkey", schema, owner)).ListOfForeignKeys.Values, part);
                return foreignKey;
            case "check":
                c.ConstraintsObjectProvider.CreateUIParamPropertyInst();
                CheckConstraintProperties check = (CheckConstraintProperties)c.ConstraintsObjectProvider.UIParamPropertiesInst;
                check.ContainedObject = (CheckConstraint)Named(((Table)Ddl.Original(c, "table", schema, owner)).ListOfConstraints.Values, part);
                return check;
            case "trigger":
            case "newtrigger":
                // The trigger designer: an existing trigger opens to be altered, a new one on the table with the provider's defaults.
                c.TriggerObjectProvider.CreateUIParamPropertyInst();
                TriggerProperties trigger = (TriggerProperties)c.TriggerObjectProvider.UIParamPropertiesInst;
                Trigger held = kind == "trigger" ? (Trigger)Ddl.Original(c, "trigger", schema, name) : (Trigger)trigger.ContainedObject;
                held.ActionFlag = (kind == "trigger" ? ServerCore.ACTION_FLAG.MODIFIED : ServerCore.ACTION_FLAG.NEW).ToString();
                trigger.ContainedObject = held;
                if (kind == "newtrigger")
                {
                    held.SetTableSchema(schema);
                    held.SetTableName(name);
                    trigger.SetDefaults("TABLE");
                }
                trigger.EnableDisableProperties_Initialize();
                trigger.EnableDisableProperties();
                if (kind == "newtrigger")
                    Console.WriteLine("body: " + held.GetTriggerText());
                return trigger;
        }
        throw new ArgumentException("no sheet for " + kind);
    }

    /// <summary>The model object of the name among those read.</summary>
    static Core Named(System.Collections.ICollection objects, string name)
    {
        foreach (Core o in objects)
            if (o.Name == name)
                return o;
        throw new ArgumentException("no " + name);
    }

    /// <summary>A routine's parameter (or, with no name, its return row) from the provider's rows.</summary>
    static ProcedureParam Param(Microsoft.VisualStudio.Data.DataReader reader, string name)
    {
        foreach (DataRow row in Ddl.Rows(reader))
        {
            string rowType = Ddl.Text(row, "ROWTYPE");
            if (name == null ? rowType != "C" && rowType != "R" : Ddl.Text(row, "PARMNAME") != name && Ddl.Text(row, "COLNAME") != name)
                continue;
            // LUW gives the parameter's row type, the others the mode.
            return Ddl.Param(row, Ddl.Text(row, "PARM_MODE"));
        }
        throw new ArgumentException("no " + (name ?? "return type"));
    }

    /// <summary>The grid's top item, over its categories.</summary>
    static GridItem Root(PropertyGrid grid)
    {
        GridItem item = grid.SelectedGridItem;
        while (item.Parent != null)
            item = item.Parent;
        return item;
    }

    /// <summary>The row of the label as the grid shows it, or of the descriptor's name.</summary>
    static GridItem Find(GridItem item, string property)
    {
        foreach (GridItem child in item.GridItems)
        {
            if (child.PropertyDescriptor != null && (child.PropertyDescriptor.Name == property || child.Label == property))
                return child;
            GridItem found = child.GridItemType == GridItemType.Category ? Find(child, property) : null;
            if (found != null)
                return found;
        }
        return null;
    }

    /// <summary>The rows as the grid shows them: category, name, value, read-only.</summary>
    static void Print(GridItem item)
    {
        foreach (GridItem child in item.GridItems)
        {
            if (child.GridItemType == GridItemType.Category)
                Print(child);
            else if (child.PropertyDescriptor != null)
                Console.WriteLine(child.PropertyDescriptor.Category + " | " + child.Label + " | " + child.Value + (child.PropertyDescriptor.IsReadOnly ? " | read-only" : ""));
        }
    }
}
