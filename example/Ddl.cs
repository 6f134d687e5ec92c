// The designers' part in DDL, and no more: the original object is read from the server's catalog
// through the connection's providers, a new one from a file in the model's XML form, a changed one
// as the original with the file's changes; the providers give the DDL, which is printed; a script
// file runs on the connection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Serialization;
using IBM.Data.DB2;
using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Provider.DB2.Informix;
using Microsoft.VisualStudio.Data;

static class Ddl
{
    /// <summary>ddl "cs" create|alter|drop kind schema name [file.xml [endpoint]]; script "cs" file.sql [debug]</summary>
    public static int Run(VSProvider provider, string[] args)
    {
        return Program.OnConnection(provider, args[2], c =>
        {
            try
            {
                if (args[1] == "script")
                {
                    // The designer runs its script with its configuration: debug builds procedures in debug mode.
                    string config = args.Length > 4 && args[4] == "debug" ? "<ConfigMisc><Debug>true</Debug></ConfigMisc>" : null;
                    Console.WriteLine(c.ExecuteScript(File.ReadAllText(args[3]), config));
                    Console.WriteLine("script done");
                    return 0;
                }
                string action = args[3], kind = args[4], schema = args[5], name = args[6];
                object original = action == "create" ? null : Original(c, kind, schema, name);
                // A changed object is the original with the file's changes, as the designer hands it.
                object changed = args.Length > 7 ? Load(args[7], c, action == "drop" ? null : original) : null;
                // The web-service function wizard names the service's endpoint that the function calls.
                if (changed is WebServiceFunction && args.Length > 8)
                    c.IBMWebServiceConsumer.ProtocolDescription = args[8];
                Console.WriteLine(Statements(c, action, kind, original, changed));
                return 0;
            }
            catch (VSCreateDDLException e)
            {
                Console.WriteLine("rejected: " + e.Message.Trim());
                Console.WriteLine("partial DDL: " + e.DDL);
                return 1;
            }
        });
    }

    /// <summary>The providers' DDL for the action on an object of the kind.</summary>
    public static string Statements(VSConnection c, string action, string kind, object original, object changed)
    {
        switch (kind + " " + action)
        {
            case "table drop": return c.TablesFolderProvider.GetDropSource((ITable)original);
            case "table alter": return c.TablesFolderProvider.GetAlterDDL((ITable)original, (ITable)changed);
            case "view create": return c.ViewsFolderProvider.GetCreateDDL((IView)changed);
            case "view alter": return c.ViewsFolderProvider.GetAlterDDL((IView)original, (IView)changed);
            case "view drop": return c.ViewsFolderProvider.GetDropDDL((IView)original);
            case "procedure create": return c.ProceduresFolderProvider.GetCreateDDL((IProcedure)changed);
            case "procedure alter": return c.ProceduresFolderProvider.GetAlterDDL((IProcedure)original, (IProcedure)changed);
            case "procedure drop": return c.ProceduresFolderProvider.GetDropDDL((IProcedure)(changed ?? original));
            case "function create": return c.FuncFolderProvider.GetCreateDDL((IFunction)changed);
            case "function drop": return c.FuncFolderProvider.GetDropDDL((IFunction)original);
            case "index create": return c.IndexObjectProvider.GetCreateDDL((IIndex)changed);
            case "index alter": return c.IndexObjectProvider.GetAlterDDL((IIndex)changed);
            case "index drop": return c.IndexObjectProvider.GetDropDDL((IIndex)original);
            case "index comment": return c.IndexObjectProvider.GetComments((IIndex)(changed ?? original));
            case "trigger create": return c.TriggerObjectProvider.GetCreateDDL((ITrigger)changed);
            case "trigger drop": return c.TriggerObjectProvider.GetDropDDL((ITrigger)original);
            case "trigger comment": return c.TriggerObjectProvider.GetComments((ITrigger)(changed ?? original));
            case "key create": return c.PrimaryKeysObjectProvider.GetCreateDDL((IPrimaryKey)changed);
            case "key alter": return c.PrimaryKeysObjectProvider.GetAlterDDL(((Table)original).PrimaryKey, ((Table)changed).PrimaryKey);
            // The designer puts the providers' key clauses into the table's ALTER TABLE.
            case "key drop": return AlterTable(original) + " " + c.PrimaryKeysObjectProvider.GetDropDDL(((Table)original).PrimaryKey);
            // Informix's clause names its constraint at the end (ADD CONSTRAINT FOREIGN KEY … CONSTRAINT name); DB2's starts with it.
            case "foreignkey create": return AlterTable(changed) + (c is VSConnectionIfx ? " ADD CONSTRAINT" : " ADD") + c.ForeignKeysObjectProvider.GetCreateDDL(Key(changed, null));
            case "foreignkey alter": return AlterTable(changed) + " " + c.ForeignKeysObjectProvider.GetAlterDDL(Key(original, Key(changed, null).OriginalName), Key(changed, null));
            // Informix: the key dropped from the server's list gets the provider's drop source.
            case "foreignkey drop": return c is VSConnectionIfx ? c.ForeignKeysObjectProvider.GetDropSource(Key(changed ?? original, null))
                : AlterTable(original) + " " + c.ForeignKeysObjectProvider.GetDropDDL(Key(changed ?? original, null));
            case "check alter": return c.ConstraintsObjectProvider.GetAlterDDL(null, (IConstraint)((Table)changed).ListOfConstraints.GetByIndex(0));
            case "check drop": return AlterTable(original) + " " + c.ConstraintsObjectProvider.GetDropDDL((IConstraint)((Table)original).ListOfConstraints.GetByIndex(0));
            case "table grant": return c.PrivilegeTableObjectProvider.GetGrantRevokeStatement(((ServerCore)original).ListOfPrivileges, ((ServerCore)changed).ListOfPrivileges, (IServerCore)changed);
            case "view grant": return c.PrivilegeViewObjectProvider.GetGrantRevokeStatement(((ServerCore)original).ListOfPrivileges, ((ServerCore)changed).ListOfPrivileges, (IServerCore)changed);
            case "procedure grant": case "function grant": return c.PrivilegeRoutineObjectProvider.GetGrantRevokeStatement(((ServerCore)original).ListOfPrivileges, ((ServerCore)changed).ListOfPrivileges, (IServerCore)changed);
            case "table comment": return c.TablesFolderProvider.GetComments((ITable)changed);
            case "view comment": return c.ViewsFolderProvider.GetComments((IView)changed);
            case "procedure comment": return c.ProceduresFolderProvider.GetComments((IProcedure)original, (IProcedure)changed);
            case "function comment": return c.FuncFolderProvider.GetComments((IFunction)original, (IFunction)changed);
        }
        throw new ArgumentException("no DDL for " + action + " " + kind);
    }

    /// <summary>
    /// A model object from its XML form, or, given the original of its kind, a copy of the original
    /// with the file's changes applied; schema-level objects get the connection's model as parent.
    /// </summary>
    public static object Load(string file, VSConnection c, object original = null)
    {
        XmlDocument doc = new XmlDocument();
        doc.Load(file);
        string root = doc.DocumentElement.LocalName;
        Type type = typeof(Table).Assembly.GetType("IBM.Data.Tools.IBMObjects." + root);
        if (root == "Index") type = typeof(DB2Index);
        XmlSerializer serializer = new XmlSerializer(type, new XmlRootAttribute(root));
        if (original != null && original.GetType() == type)
        {
            XmlDocument copy = new XmlDocument();
            using (StringWriter writer = new StringWriter())
            {
                serializer.Serialize(writer, original);
                copy.LoadXml(writer.ToString());
            }
            Apply(copy.DocumentElement, doc.DocumentElement);
            doc = copy;
        }
        // An empty <PrimaryKey/> drops the key: the designer hands over a table without one.
        XmlNode dropped = doc.DocumentElement.SelectSingleNode("PrimaryKey[not(@*) and not(node())]");
        if (dropped != null)
            doc.DocumentElement.RemoveChild(dropped);
        object value;
        using (XmlNodeReader reader = new XmlNodeReader(doc))
            value = serializer.Deserialize(reader);
        if (value is View || value is Routine)
            ((Core)value).Parent = c.DataConn;
        if (value is Procedure && original is Procedure)
        {
            // The catalog row (definer, language, specific schema, …) goes with the copy, under the copy's own values and parameter count.
            XmlDocument row = new XmlDocument(), own = new XmlDocument();
            row.LoadXml(((Procedure)original).GetXML());
            own.LoadXml(((Procedure)value).GetXML());
            Apply(row.DocumentElement, own.DocumentElement);
            XmlNode count = row.SelectSingleNode("/NewDataSet/SP/PARM_COUNT");
            if (count != null)
                count.InnerText = ((Procedure)value).GetParameters().Count.ToString();
            ((Procedure)value).SetXML(row.OuterXml);
        }
        return value;
    }

    /// <summary>
    /// The changes on an XML form: their attributes, and their elements in place of those of the
    /// same name; a group of values (one element without attributes, holding elements) on both
    /// sides, and a grantee's privileges, take the changes of their own.
    /// </summary>
    static void Apply(XmlElement into, XmlElement changes)
    {
        foreach (XmlAttribute attribute in changes.Attributes)
            into.SetAttribute(attribute.Name, attribute.Value);
        ArrayList names = new ArrayList();
        foreach (XmlNode node in changes.ChildNodes)
            if (node is XmlElement && !names.Contains(node.Name))
                names.Add(node.Name);
        foreach (string name in names)
        {
            XmlNodeList held = into.SelectNodes(name), given = changes.SelectNodes(name);
            if (held.Count == 1 && given.Count == 1 && held[0].Attributes.Count == 0 && given[0].Attributes.Count == 0 && given[0].FirstChild is XmlElement)
            {
                Apply((XmlElement)held[0], (XmlElement)given[0]);
                continue;
            }
            // A grantee's privileges change in place, as the designer changes them: the original's entry takes the file's values.
            ArrayList nodes = new ArrayList();
            foreach (XmlElement node in given)
            {
                XmlElement same = name == "Privilege" ? (XmlElement)into.SelectSingleNode("Privilege[@Grantee='" + node.GetAttribute("Grantee") + "']") : null;
                if (same != null)
                    Apply(same, node);
                nodes.Add(same ?? into.OwnerDocument.ImportNode(node, true));
            }
            foreach (XmlNode node in held)
                into.RemoveChild(node);
            foreach (XmlNode node in nodes)
                into.AppendChild(node);
        }
    }

    /// <summary>The object as the server's catalog has it, read through the connection's providers.</summary>
    public static object Original(VSConnection c, string kind, string schema, string name)
    {
        switch (kind)
        {
            case "view":
                View view = new View { SchemaName = schema, Name = name, OriginalName = name, Parent = c.DataConn };
                view.SetDefinitionText(c.ViewsFolderProvider.GetSource(schema, name) ?? "");
                ReadPrivileges(c.PrivilegeViewObjectProvider, view, schema, name);
                ReadTriggers(c, view, schema, name);
                return view;
            case "procedure":
                Procedure procedure = new Procedure(c.DataConn);
                procedure.SetXML(c.ProceduresFolderProvider.GetXmlDbObjectDetailsDeep(schema, name));
                // Without a specific name, an Informix routine is named by its signature, name(types), as the explorer lists it.
                if (name.IndexOf('(') >= 0 && procedure.GetSpecificName().Length == 0)
                    procedure.Name = name;
                procedure.OriginalName = procedure.Name;
                procedure.RoutineBody = c.ProceduresFolderProvider.GetSource(schema, name);
                if (c.DataConn is IBM.Data.Tools.Provider.DB2.zSeries.DataConnZ)
                    Zos.ReadProcedure(c, procedure);
                // IBM i's rows for the IDE hold no length or scale (its provider sets them to 0); its details command's rows hold them.
                ReadParameters(c.DataConn is IBM.Data.Tools.Provider.DB2.iSeries.DataConnI ? new Microsoft.VisualStudio.Data.AdoDotNet.AdoDotNetDataTableReader(c.ProceduresFolderProvider.GetDbObjectDetails(schema, name).GetDataTable())
                    : c.ProceduresFolderProvider.GetDataReaderDbObjectDetails(schema, name), procedure);
                procedure.RoutineBody = Body(c, procedure.RoutineBody);
                // An Informix routine is named by its signature, name(types), and its privileges read under it.
                ReadPrivileges(c.PrivilegeRoutineObjectProvider, procedure, schema, name.IndexOf('(') >= 0 ? name : procedure.GetSpecificName());
                return procedure;
            case "function":
                UserDefinedFunction function = new UserDefinedFunction(c.DataConn) { SchemaName = schema, Name = name, OriginalName = name };
                foreach (DataRow row in Rows(c.FuncFolderProvider.GetDataReaderDbObject()))
                    if (Text(row, "FUNCSCHEMA") == schema && (Text(row, "FUNCNAME") == name || Text(row, "SPECIFICNAME") == name || Text(row, "SIGNATURE") == name))
                    {
                        function.Name = function.OriginalName = Text(row, "FUNCNAME");
                        function.SetSpecificName(Text(row, "SPECIFICNAME"));
                        if (name.IndexOf('(') >= 0 && function.GetSpecificName().Length == 0)
                            function.Name = function.OriginalName = name;
                    }
                // A DB2 LUW routine is read under its specific name, an Informix one under its signature.
                string unique = name.IndexOf('(') >= 0 || c.DataConn.DbPlatformName != "UW" ? name : function.GetSpecificName();
                function.RoutineBody = Body(c, c.FuncFolderProvider.GetSource(schema, unique));
                ReadParameters(c.FuncFolderProvider.GetDataReaderDbObjectDetails(schema, unique), function);
                c.PrivilegeRoutineObjectProvider.VSCacheElementStr = "UDF";
                ReadPrivileges(c.PrivilegeRoutineObjectProvider, function, schema, name.IndexOf('(') >= 0 ? name : function.GetSpecificName());
                return function;
            case "index":
                // An index or trigger is named after its table: TABLE.NAME.
                foreach (DB2Index index in Indexes(c.IndexObjectProvider.GetDataReaderDbObjectDetails(schema, name.Split('.')[0])))
                    if (index.Name == name.Split('.')[1])
                        return index;
                break;
            case "foreignkey":
                Table keys = Table(c, schema, name);
                ForeignKey key = null;
                foreach (DataRow row in Rows(c.ForeignKeysObjectProvider.GetDataReaderDbObjectDetails(schema, name)))
                {
                    if (key == null || key.Name != Text(row, "CONSTNAME"))
                    {
                        key = new ForeignKey { Name = Text(row, "CONSTNAME"), OriginalName = Text(row, "CONSTNAME"), SchemaName = schema };
                        key.SetRefSchema(Text(row, "REFTABSCHEMA"));
                        key.SetRefTableName(Text(row, "REFTABNAME"));
                        key.SetDeleteAction(c.ForeignKeysObjectProvider.ConvertOnDeleteRuleToString(Text(row, "DELETE_RULE")));
                        key.SetUpdateAction(c.ForeignKeysObjectProvider.ConvertOnUpdateRuleToString(Text(row, "UPDATE_RULE")));
                        keys.AddForeignKey(key);
                    }
                    if (!key.ListOfColumns.ContainsValue(Text(row, "FKCOLUMN_NAME")))
                        key.AddColumn(Text(row, "FKCOLUMN_NAME"));
                    if (!key.GetRefColumns().ContainsValue(Text(row, "PKCOLUMN_NAME")))
                        key.AddRefColumn(Text(row, "PKCOLUMN_NAME"));
                }
                return keys;
            case "trigger":
                foreach (DataRow row in Rows(c.TriggerObjectProvider.GetDataReaderDbObjectDetails(schema, name.Split('.')[0])))
                    if (Text(row, "TRIGNAME") == name.Split('.')[1])
                        return Trigger(row);
                throw new ArgumentException("no " + kind + " " + schema + "." + name);
        }
        return Table(c, schema, name);
    }

    static Table Table(VSConnection c, string schema, string name)
    {
        Table table = new Table { SchemaName = schema, Name = name, OriginalName = name, Parent = c.DataConn };
        foreach (DataRow row in Rows(c.TablesFolderProvider.GetDataReaderDbObjectDetails(schema, name)))
        {
            Column column = new Column { Name = Text(row, "COLNAME"), OriginalName = Text(row, "COLNAME"), TypeName = Text(row, "TYPENAME"),
                Length = Convert.ToInt32(row["LENGTH"]), Scale = row.IsNull("SCALE") ? 0 : Convert.ToInt32(row["SCALE"]), Nullable = Text(row, "NULLS") == "Y", Comment = Text(row, "REMARKS"), DataTypeSchema = Text(row, "TYPESCHEMA") };
            column.SetIdentityValue(Text(row, "IDENTITY") == "Y");
            table.AddColumn(column);
        }
        foreach (DataRow row in Rows(c.PrimaryKeysObjectProvider.GetDataReaderDbObjectDetails(schema, name)))
        {
            if (table.PrimaryKey == null)
                table.PrimaryKey = new PrimaryKey { Name = Text(row, "CONSTNAME"), SchemaName = schema };
            table.PrimaryKey.AddColumn(Text(row, "COLNAME"));
            foreach (Column column in table.ListOfColumns.Values)
                if (column.Name == Text(row, "COLNAME"))
                    column.SetPrimaryKey(true);
        }
        foreach (DataRow row in Rows(c.ConstraintsObjectProvider.GetDataReaderDbObjectDetails(schema, name)))
            table.AddConstraint(new CheckConstraint { Name = Text(row, "CONSTNAME"), SchemaName = schema, TextExpression = Text(row, "TEXT") });
        foreach (DB2Index index in Indexes(c.IndexObjectProvider.GetDataReaderDbObjectDetails(schema, name)))
            table.ListOfIndexes.Add(index);
        ReadPrivileges(c.PrivilegeTableObjectProvider, table, schema, name);
        ReadTriggers(c, table, schema, name);
        return table;
    }

    /// <summary>A routine's parameters of the catalog's rows, in their order (IN, OUT, INOUT, or P, O, B); a function's results left out.</summary>
    static void ReadParameters(DataReader reader, Routine routine)
    {
        foreach (DataRow row in Rows(reader))
        {
            string mode = Text(row, "PARM_MODE") ?? Text(row, "ROWTYPE");
            if (Array.IndexOf(new[] { "P", "O", "B", "IN", "OUT", "INOUT" }, mode) >= 0)
                routine.AddParameter(Param(row, mode));
        }
    }

    /// <summary>A parameter (or result column) of a catalog row; the mode, if given, as a word or as LUW's row type (P in, O out, B in and out).</summary>
    internal static ProcedureParam Param(DataRow row, string mode)
    {
        ProcedureParam param = new ProcedureParam { Name = Text(row, "PARMNAME") ?? Text(row, "COLNAME"), TypeName = Text(row, "TYPENAME"),
            Length = Number(row, "LENGTH", "PRECISION"), Scale = Number(row, "SCALE") };
        if (mode != null)
            param.Mode = (ProcedureParam.ParamMode)Enum.Parse(typeof(ProcedureParam.ParamMode), mode == "P" ? "IN" : mode == "O" ? "OUT" : mode == "B" ? "INOUT" : mode);
        return param;
    }

    /// <summary>The first of the columns that holds a number other than 0 (IBM i gives a number's precision, not its length).</summary>
    internal static int Number(DataRow row, params string[] columns)
    {
        foreach (string column in columns)
            if (!string.IsNullOrEmpty(Text(row, column)) && Convert.ToInt32(Text(row, column)) != 0)
                return Convert.ToInt32(Text(row, column));
        return 0;
    }

    static readonly Regex InformixHeader = new Regex(@"^\s*create\s+(?:dba\s+)?(procedure|function)\s+[^(]*\((?:[^()]|\([^()]*\))*\)"
        + @"(?:\s*return(?:s|ing)\s+\w+(?:\s*\([^()]*\))?(?:\s*,\s*\w+(?:\s*\([^()]*\))?)*\s*;?)?(?:\s*specific\s+\S+)?(?:\s*with\s*\([^()]*\))?"
        + @"(?<body>.*?)\s*end\s+\1\b", RegexOptions.IgnoreCase | RegexOptions.Singleline);

    /// <summary>
    /// The body as the designer edits it, from a routine's catalog text: an Informix routine's text
    /// between its header and END PROCEDURE (or FUNCTION), a DB2 CREATE text from its BEGIN (or
    /// RETURN); a catalog's body as it is.
    /// </summary>
    static string Body(VSConnection c, string text)
    {
        if (text == null || !(c is VSConnectionIfx))
            return IBM.Data.Tools.GUI.Designers.IBMVSDesignerUtilities.LocateSPBody(text);
        Match header = InformixHeader.Match(text);
        return header.Success ? header.Groups["body"].Value.Trim() : text;
    }

    static string AlterTable(object table)
    {
        return "ALTER TABLE " + ((Table)table).SchemaName + "." + ((Table)table).Name;
    }

    /// <summary>The table's foreign key of the name (null if none), or its first.</summary>
    static ForeignKey Key(object table, string name)
    {
        foreach (ForeignKey key in ((Table)table).ListOfForeignKeys.Values)
            if (name == null || key.Name == name)
                return key;
        if (name == null)
            throw new ArgumentException("no foreign key");
        return null;
    }

    /// <summary>The indexes of the catalog's rows, a row per key column: each with its columns in COLSEQ order and the options its rows give.</summary>
    static IEnumerable<DB2Index> Indexes(DataReader reader)
    {
        foreach (IGrouping<string, DataRow> rows in Rows(reader).Cast<DataRow>().GroupBy(row => Text(row, "INDSCHEMA") + "." + Text(row, "INDNAME")))
        {
            DataRow row = rows.First();
            DB2Index index = new DB2Index { SchemaName = Text(row, "INDSCHEMA"), Name = Text(row, "INDNAME"), Comment = Text(row, "REMARKS") };
            index.SetTableSchema(Text(row, "TABSCHEMA"));
            index.SetTableName(Text(row, "TABNAME"));
            index.SetColumns("(" + string.Join(", ", rows.OrderBy(key => Convert.ToInt32(key["COLSEQ"])).Select(key => Text(key, "COLNAME") + (Text(key, "COLORDER") == "D" ? " DESC" : " ASC"))) + ")");
            index.SetUnique(Text(row, "UNIQUERULE") != "D");
            index.SetSystemGenerated(Text(row, "USER_DEFINED") == "0");
            // PCTFREE (LUW's -1 is the default), MINPCTUSED (0 for none), reverse scans, and cluster (LUW CLUS, z/OS CLUSTERING Y).
            index.SetHasPercentFree(Number(row, "PCTFREE") > 0);
            index.SetPercentFree(index.HasPercentFree() ? Text(row, "PCTFREE") : "");
            index.SetMinPercentUsed(Number(row, "MINPCTUSED") > 0 ? Text(row, "MINPCTUSED") : "");
            index.SetDisallowReverseScans(Text(row, "REVERSE_SCANS") == "N");
            index.SetHasCluster(Text(row, "INDEXTYPE") == "CLUS" || Text(row, "CLUSTERING") == "Y");
            index.SetCluster(index.HasCluster());
            yield return index;
        }
    }

    static Trigger Trigger(DataRow row)
    {
        Trigger trigger = new Trigger { SchemaName = Text(row, "TRIGSCHEMA"), Name = Text(row, "TRIGNAME"), OriginalName = Text(row, "TRIGNAME"), Comment = Text(row, "REMARKS"), CreatorName = Text(row, "TRIGSCHEMA") };
        trigger.SetTableSchema(Text(row, "TABSCHEMA"));
        trigger.SetTableName(Text(row, "TABNAME"));
        trigger.SetTriggerQualifier(Text(row, "QUALIFIER"));
        trigger.SetTriggerText(Text(row, "TEXT"));
        trigger.SetTriggerDefiner(Text(row, "DEFINER"));
        trigger.SetOldRow(Text(row, "OLDROW")); trigger.SetNewRow(Text(row, "NEWROW"));
        trigger.SetOldTable(Text(row, "OLDTABLE")); trigger.SetNewTable(Text(row, "NEWTABLE"));
        if (Text(row, "CREATE_TIME") != null)
            trigger.CreationTimestamp = Convert.ToDateTime(row["CREATE_TIME"]);
        // The catalog's letters (IBM i: words) as the trigger designer shows them.
        trigger.SetTriggerTime(Spelt(Text(row, "TRIGTIME"), "BEFORE", "AFTER", "INSTEAD OF"));
        trigger.SetEvent(Spelt(Text(row, "TRIGEVENT"), "INSERT", "UPDATE", "DELETE"));
        trigger.SetTriggerFrequency(Text(row, "GRANULARITY") == null ? null : "FOR EACH " + Spelt(Text(row, "GRANULARITY"), "ROW", "STATEMENT"));
        return trigger;
    }

    static string Spelt(string code, params string[] words)
    {
        foreach (string word in words)
            if (code != null && word.StartsWith(code))
                return word;
        return code;
    }

    static void ReadTriggers(VSConnection c, AbstractTable table, string schema, string name)
    {
        foreach (DataRow row in Rows(c.TriggerObjectProvider.GetDataReaderDbObjectDetails(schema, name)))
            table.ListOfTriggers.Add(Trigger(row));
    }

    /// <summary>The grantees' rows: one Privilege each, a value per privilege column.</summary>
    static void ReadPrivileges(VSPrivilege provider, ServerCore owner, string schema, string name)
    {
        foreach (DataRow row in Rows(provider.GetDataReaderDbObjectDetails(schema, name)))
        {
            Privilege privilege = new Privilege { Grantee = Text(row, "GRANTEE"), GranteeType = Text(row, "GRANTEETYPE"), SchemaName = schema, Name = name };
            foreach (DataColumn column in row.Table.Columns)
                if (column.ColumnName != "GRANTEE" && column.ColumnName != "GRANTEETYPE")
                {
                    // Informix gives its authority letters, lower case held, upper case with grant option:
                    // systabauth.tabauth ("su*idxar-") under SELECT, sysprocauth.procauth ("e") under EXECUTE.
                    string value = Text(row, column.ColumnName) ?? "";
                    if (column.ColumnName == "SELECT" && value.Length == 9)
                    {
                        for (int i = 0; i < InformixTableAuthority.Length; i++)
                            if (InformixTableAuthority[i] != null)
                                privilege.Privileges[InformixTableAuthority[i]] = Word(value[i] == '-' ? "N" : char.IsUpper(value[i]) ? "G" : "Y");
                        continue;
                    }
                    if (value == "e" || value == "E")
                        value = value == "E" ? "G" : "Y";
                    privilege.Privileges[column.ColumnName.ToUpper()] = Word(value);
                }
            owner.ListOfPrivileges.Add(privilege);
        }
    }

    static readonly string[] InformixTableAuthority = { "SELECT", "UPDATE", null, "INSERT", "DELETE", "INDEX", "ALTER", "REFERENCES" };

    /// <summary>The designer's word of a catalog's G (with grant option), Y (held) or other (not held).</summary>
    static string Word(string value)
    {
        return IBM.Data.Tools.Utilities.Common.CNLS.loadString(value == "G" ? "PRIVILEGE_GRANT" : value == "Y" ? "PRIVILEGE_YES" : "PRIVILEGE_NO");
    }

    /// <summary>The reader's rows as a table.</summary>
    internal static DataRowCollection Rows(DataReader reader)
    {
        DataTable table = new DataTable();
        bool first = true;
        while (reader.Read())
        {
            if (first)
                for (int i = 0; i < reader.ItemCount; i++)
                    table.Columns.Add(reader.GetName(i), typeof(object));
            first = false;
            object[] values = new object[reader.ItemCount];
            for (int i = 0; i < reader.ItemCount; i++)
                values[i] = reader.IsNullItem(i) ? DBNull.Value : reader.GetItem(i);
            table.Rows.Add(values);
        }
        return table.Rows;
    }

    internal static string Text(DataRow row, string column)
    {
        return row.Table.Columns.Contains(column) && !row.IsNull(column) ? Convert.ToString(row[column]).Trim() : null;
    }
}
