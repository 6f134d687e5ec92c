/*
 * Runs xUnit checks of the IBM i provider connection against a TestServer populated from one SQL
 * script, covering per-release connection classes and features, catalog readers, generated DDL,
 * grants, property sheets and script templates. Each case calls Filled to build and populate a
 * server for one release, then Connect to obtain a VSConnection with optional schema and
 * table-type filters. It then queries the connection's folder and object providers. Read drains
 * one column of a provider's DataReader into trimmed strings. Some cases change catalog rows
 * through server.Run between reads. Each server is disposed by the case's using block.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using ListBox = System.Windows.Forms.ListBox;
using IBM.Data.DB2;
using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Provider.DB2;
using IBM.Data.Tools.Provider.DB2.iSeries;
using IBM.Data.Tools.Utilities.Common;
using Microsoft.VisualStudio.Data;
using Xunit;

/// <summary>IBM i connections as the IDE makes them, their catalog, DDL and templates.</summary>
public class IseriesTests
{
    /// <summary>
    /// Creates a server of type "AS" at the given release and runs the shared script, so every case
    /// starts from the same schemas, tables, routines and grants. The caller owns the returned
    /// server and disposes it.
    /// </summary>
    static TestServer Filled(string version)
    {
        // The type and version given here are what the connection reports back as ServerType and
        // ServerVersion when its descriptive row is read.
        TestServer server = new TestServer("AS", version);
        server.RunFile("iseries-server.sql");
        return server;
    }

    /// <summary>The provider's connection on the server, as the IDE makes it.</summary>
    static VSConnection Connect(TestServer server, string schemas = null, string tableTypes = null)
    {
        // The connection only becomes usable for catalog queries after AddConnection below; a null
        // filter argument sets that filter to null.
        VSConnection c = server.Connect();
        // With both filters null the table list holds CUSTOMER and ORDERS. Passing "T,P(iSeries)"
        // as the table-type filter also brings in STAFF.
        c.AddConnection(new FilterInfo { SchemaFilter = schemas, TableTypesFilter = tableTypes });
        return c;
    }

    /// <summary>
    /// Consumes the reader to its end, so a reader cannot be read twice. Cases that need two
    /// columns of the same details therefore ask the provider again for each column.
    /// </summary>
    static string[] Read(DataReader reader, string item)
    {
        List<string> values = new List<string>();
        while (reader.Read())
            {
            object value = reader.GetItem(item);
            // Null and DBNull both become null. Any other value is converted and trimmed, so
            // padded catalog text compares equal to plain literals. For example, the NAME column's
            // missing KEYSEQ reads as null.
            values.Add(value == null || value is DBNull ? null : Convert.ToString(value).Trim());
        }
        return values.ToArray();
    }

    /// <summary>
    /// Each row gives a release, the connection class expected for it, and the platform version
    /// written into the model. Releases 05.xx map to I5_276, and 06.01 and 07.01 map to I_5_1.
    /// </summary>
    [Theory]
    [InlineData("05.01.0000", "VSConnectionIv51", "I5_276")]
    [InlineData("05.02.0000", "VSConnectionIv52", "I5_276")]
    [InlineData("05.03.0000", "VSConnectionIv53", "I5_276")]
    [InlineData("05.04.0000", "VSConnectionIv54", "I5_276")]
    [InlineData("06.01.0000", "VSConnectionIv61", "I_5_1")]
    [InlineData("07.01.0000", "VSConnectionIv71", "I_5_1")]
    public void ConnectionOfEachRelease(string version, string className, string modelVersion)
    {
        using (TestServer server = Filled(version))
        {
            VSConnection c = Connect(server);
            Assert.Equal("IBM.Data.Tools.Provider.DB2.iSeries." + className, c.GetType().FullName);
            Assert.IsType<VSDataTypeI>(c.VsDataTypeInst);
            Assert.Contains("ROWID", c.GetSupportedDataTypes());
            Assert.DoesNotContain("XML", c.GetSupportedDataTypes());
            // String comparison with "06" separates the releases: "05.04.0000" sorts before it and
            // "06.01.0000" after it. So DECFLOAT is expected only for 06.01 and 07.01.
            Assert.Equal(version.CompareTo("06") >= 0, c.GetSupportedDataTypes().Contains("DECFLOAT"));
            Assert.False(c.IsFeatureSupported(ProviderFeature.RenameIndex));
            Assert.True(c.IsFeatureSupported(ProviderFeature.EditProcedureP));
            // "05.04.0000" sorts after "05.04" because it is longer with the same prefix. So
            // table-privilege grants are expected from 05.04 on and not for 05.01 to 05.03.
            Assert.Equal(version.CompareTo("05.04") >= 0, c.IsFeatureSupported(ProviderFeature.GrantTablePrivilege));
            // Table compression is expected to be reported only for the oldest release, 05.01.
            Assert.Equal(version == "05.01.0000", c.IsFeatureSupported(ProviderFeature.TABLE_COMPRESS));
            // The connection's own reader yields a single row describing the server. One Read must
            // succeed before its items can be fetched.
            DataReader row = c.GetDataReaderDbObject();
            Assert.True(row.Read());
            Assert.Equal("AS", Convert.ToString(row.GetItem("ServerType")));
            Assert.Equal(version, Convert.ToString(row.GetItem("ServerVersion")));
            Assert.IsType<DataConnI>(c.DataConn);
            Assert.Contains("DBPLATFORMNAME=\"AS400\"", c.GetXml());
            Assert.Contains("DBPLATFORMVERSION=\"" + modelVersion + "\"", c.GetXml());
            // the designers' model connection record carries the same platform and version
            IBM.Data.Tools.db2vcxml.DataConnection record = new IBM.Data.Tools.db2vcxml.DataConnection();
            // The record is passed by reference and filled in place. Its platform name and version
            // are joined with a space and compared to the XML attribute values above.
            c.DataConn.InitializeModelConnection(ref record);
            Assert.Equal("AS400 " + modelVersion, record.DbPlatformName + " " + record.DbPlatformVersion);
        }
    }

    [Fact]
    public void SchemasTablesViewsIndexesKeysTriggers()
    {
        using (TestServer server = Filled("06.01.0000"))
        {
            VSConnection c = Connect(server);
            // Schemas come back in this order, HR before SHOP.
            Assert.Equal(new[] { "HR", "SHOP" }, Read(c.SchemaObjectProvider.GetDataReaderDbObject(), "SCHEMANAME"));
            Assert.Equal(new[] { "CUSTOMER", "ORDERS" }, Read(c.TablesFolderProvider.GetDataReaderDbObject(), "TABNAME"));
            Assert.Equal(new[] { "CUSTOMER", "ORDERS", "STAFF" }, Read(Connect(server, null, "T,P(iSeries)").TablesFolderProvider.GetDataReaderDbObject(), "TABNAME"));
            // Filtering the result to ORDERS only proves the SHOP schema filter keeps ORDERS
            // exactly once. It says nothing about the other names listed.
            Assert.Equal(new[] { "ORDERS" }, Read(Connect(server, "SHOP", null).TablesFolderProvider.GetDataReaderDbObject(), "TABNAME").Where(t => t == "ORDERS"));
            Assert.Equal(new[] { "ID", "NAME" }, Read(c.TablesFolderProvider.GetDataReaderDbObjectDetails("SHOP", "CUSTOMER"), "COLNAME"));
            // ID is the first key column, so its KEYSEQ is "1". NAME is not in the key and reads
            // as null.
            Assert.Equal(new[] { "1", null }, Read(c.TablesFolderProvider.GetDataReaderDbObjectDetails("SHOP", "CUSTOMER"), "KEYSEQ"));
            Assert.Equal(new[] { "BIGORDERS" }, Read(c.ViewsFolderProvider.GetDataReaderDbObject(), "TABNAME"));
            Assert.Equal(new[] { "ORDERNO" }, Read(c.ViewsFolderProvider.GetDataReaderDbObjectDetails("SHOP", "BIGORDERS"), "COLNAME"));
            Assert.StartsWith("SELECT ORDERNO FROM SHOP.ORDERS", c.ViewsFolderProvider.GetSource("SHOP", "BIGORDERS"));

            // the primary key is listed with the indexes, as a unique ('P') index of its own
            Assert.Equal(new[] { "IX_NAME", "PK_CUSTOMER" }, Read(c.IndexObjectProvider.GetDataReaderDbObjectDetails("SHOP", "CUSTOMER"), "INDNAME"));
            // Rows follow the INDNAME order above: IX_NAME has unique rule D and PK_CUSTOMER has
            // P.
            Assert.Equal(new[] { "D", "P" }, Read(c.IndexObjectProvider.GetDataReaderDbObjectDetails("SHOP", "CUSTOMER"), "UNIQUERULE"));
            Assert.Equal(new[] { "PK_CUSTOMER" }, Read(c.PrimaryKeysObjectProvider.GetDataReaderDbObjectDetails("SHOP", "CUSTOMER"), "CONSTNAME"));
            Assert.Equal(new[] { "UK_NAME" }, Read(c.UniqueKeysObjectProvider.GetDataReaderDbObjectDetails("SHOP", "CUSTOMER"), "CONSTNAME"));
            Assert.Equal(new[] { "CUSTOMER" }, Read(c.ForeignKeysObjectProvider.GetDataReaderDbObjectDetails("SHOP", "ORDERS"), "REFTABNAME"));
            // The check constraint's expression comes from a column named in lower case, "text".
            Assert.Equal(new[] { "AMOUNT >= 0" }, Read(c.ConstraintsObjectProvider.GetDataReaderDbObjectDetails("SHOP", "ORDERS"), "text"));
            Assert.Equal(new[] { "TR_ORDERS" }, Read(c.TriggerObjectProvider.GetDataReaderDbObjectDetails("SHOP", "ORDERS"), "TRIGNAME"));
        }
    }

    /// <summary>
    /// One release before 06 and one after, so routine and privilege reading is checked on both
    /// catalog generations.
    /// </summary>
    [Theory]
    [InlineData("05.03.0000")]
    [InlineData("07.01.0000")]
    public void RoutinesAndPrivileges(string version)
    {
        using (TestServer server = Filled(version))
        {
            VSConnection c = Connect(server);
            Assert.Equal(new[] { "GETORDERS" }, Read(c.ProceduresFolderProvider.GetDataReaderDbObject(), "PROCNAME"));
            Assert.Equal(new[] { "IN", "OUT" }, Read(c.ProceduresFolderProvider.GetDataReaderDbObjectDetails("SHOP", "GETORDERS"), "PARM_MODE"));
            Assert.StartsWith("BEGIN SELECT COUNT(*)", c.ProceduresFolderProvider.GetSource("SHOP", "GETORDERS"));
            Assert.Equal(new[] { "TAX" }, Read(c.FuncFolderProvider.GetDataReaderDbObject(), "FUNCNAME"));
            Assert.Contains("AMT", Read(c.FuncFolderProvider.GetDataReaderDbObjectDetails("SHOP", "TAX"), "PARMNAME"));
            Assert.Equal("RETURN AMT * 0.2", c.FuncFolderProvider.GetSource("SHOP", "TAX"));

            // the run command of a scalar function takes its argument and returns the value
            VSCommand run = c.FuncFolderProvider.GetRunRoutineCmdScalarUDF("SHOP", "TAX", "TAX");
            // The scalar function call is wrapped in a select from SYSIBM.SYSDUMMY1, with one ?
            // marker for its single argument.
            Assert.Equal("Select SHOP.TAX(?) from SYSIBM.SYSDUMMY1", run.DbCommandInst.CommandText);
            Assert.Equal("AMT", run.DbCommandInst.Parameters[0].ParameterName);
            run.DbCommandInst.Parameters[0].Value = 150m;
            // 150 passed as the AMT argument runs through RETURN AMT * 0.2, giving 30.
            Assert.Equal(30m, Convert.ToDecimal(run.DbCommandInst.ExecuteScalar()));
            // Leaving out the third argument yields the same command text as passing the function
            // name again.
            Assert.Equal("Select SHOP.TAX(?) from SYSIBM.SYSDUMMY1", c.FuncFolderProvider.GetRunRoutineCmdScalarUDF("SHOP", "TAX").DbCommandInst.CommandText);
            // Before the inserts below there is one grantee row. SELECT reads G (granted with
            // grant option) and UPDATE reads Y (granted without it).
            Assert.Equal(new[] { "G" }, Read(c.PrivilegeTableObjectProvider.GetDataReaderDbObjectDetails("SHOP", "CUSTOMER"), "SELECT"));
            Assert.Equal(new[] { "Y" }, Read(c.PrivilegeTableObjectProvider.GetDataReaderDbObjectDetails("SHOP", "CUSTOMER"), "UPDATE"));

            // alter and index are read each from its own grant
            server.Run("INSERT INTO SYSIBM.SQLTABLEPRIVILEGES (TABLE_SCHEM, TABLE_NAME, GRANTOR, GRANTEE, PRIVILEGE, IS_GRANTABLE) VALUES ('SHOP', 'CUSTOMER', 'DB2ADMIN', 'ALICE', 'INDEX', 'NO')",
                "INSERT INTO SYSIBM.SQLTABLEPRIVILEGES (TABLE_SCHEM, TABLE_NAME, GRANTOR, GRANTEE, PRIVILEGE, IS_GRANTABLE) VALUES ('SHOP', 'CUSTOMER', 'DB2ADMIN', 'BOB', 'ALTER', 'YES')");
            // After the two inserts there are two grantee rows. In the row holding the INDEX
            // grant, IS_GRANTABLE 'NO' reads Y and the absent ALTER reads N. In the row holding
            // the ALTER grant, 'YES' reads G and the absent INDEX reads N.
            Assert.Equal(new[] { "N", "G" }, Read(c.PrivilegeTableObjectProvider.GetDataReaderDbObjectDetails("SHOP", "CUSTOMER"), "ALTER"));
            Assert.Equal(new[] { "Y", "N" }, Read(c.PrivilegeTableObjectProvider.GetDataReaderDbObjectDetails("SHOP", "CUSTOMER"), "INDEX"));
        }
    }

    /// <summary>
    /// Builds a nullable column for designer tables. OriginalName is set only when the flag differs
    /// from the NEW action's name, so a new column carries none while existing and modified ones
    /// keep their catalog name.
    /// </summary>
    static Column Col(string name, string type, int length, string flag = "")
    {
        Column column = new Column { Name = name, TypeName = type, Length = length, Nullable = true, ActionFlag = flag };
        if (flag != ServerCore.ACTION_FLAG.NEW.ToString())
            column.OriginalName = name;
        return column;
    }

    /// <summary>
    /// Builds a designer copy of SHOP.ORDERS with two existing columns, parented to the
    /// connection's DataConn. Each call returns an independent object, so one copy can be edited
    /// while the other stays as the catalog state.
    /// </summary>
    static Table Orders(VSConnection c)
    {
        Table table = new Table { Name = "ORDERS", SchemaName = "SHOP", OriginalName = "ORDERS", Parent = c.DataConn };
        table.AddColumn(Col("ORDERNO", "INTEGER", 4));
        table.AddColumn(Col("NOTE", "VARCHAR", 20));
        return table;
    }

    [Fact]
    public void TableAlterKeysChecksIndexesAndDrop()
    {
        using (TestServer server = Filled("06.01.0000"))
        {
            VSConnection c = Connect(server);
            Table before = Orders(c), after = Orders(c);
            // Replaces the second column, NOTE, with a MODIFIED copy widened from 20 to 60.
            after.ListOfColumns.SetByIndex(1, Col("NOTE", "VARCHAR", 60, "MODIFIED"));
            after.AddColumn(Col("SHIPPED", "DATE", 4, "NEW"));
            after.PrimaryKey = new PrimaryKey { Name = "PK_ORDERS", ActionFlag = "NEW" };
            after.PrimaryKey.AddColumn("ORDERNO");
            UniqueKey unique = new UniqueKey { Name = "UK_NOTE", ActionFlag = "NEW" };
            unique.AddColumn("NOTE");
            after.AddUniqueKey(unique);
            ForeignKey foreign = new ForeignKey { Name = "FK_CUST", ActionFlag = "NEW", RefSchema = "SHOP", RefTableName = "CUSTOMER", DeleteAction = "CASCADE", UpdateAction = "NO ACTION" };
            foreign.AddColumn("ORDERNO");
            foreign.AddRefColumn("ID");
            after.AddForeignKey(foreign);
            after.AddConstraint(new CheckConstraint { Name = "CK_NO", TextExpression = "ORDERNO > 0", ActionFlag = "NEW" });

            // The alter script comes from comparing the two copies. Only the changed column, the
            // added column and the NEW keys and constraint should appear in it.
            string ddl = c.TablesFolderProvider.GetAlterDDL(before, after);
            Assert.StartsWith("ALTER TABLE SHOP.ORDERS ALTER COLUMN NOTE SET DATA TYPE VARCHAR(60)", ddl);
            Assert.Contains("ADD COLUMN SHIPPED DATE", ddl);
            Assert.Contains("CONSTRAINT SHOP.PK_ORDERS PRIMARY KEY (ORDERNO)", ddl);
            Assert.Contains("CONSTRAINT SHOP.UK_NOTE UNIQUE (NOTE)", ddl);
            Assert.Contains("REFERENCES SHOP.CUSTOMER (ID)", ddl);
            Assert.Contains("ON DELETE CASCADE", ddl);
            Assert.Contains("CONSTRAINT SHOP.CK_NO CHECK (ORDERNO > 0)", ddl);
            // Normalizes line ends before comparing. Each "\n" becomes "\r\n", then any "\r\r"
            // collapses to "\r", so both "\n" and "\r\n" end up as "\r\n" whichever form the
            // provider emits.
            Assert.Equal("\r\n\tCONSTRAINT SHOP.CK_NO CHECK (ORDERNO > 0)", c.ConstraintsObjectProvider.GetCreateDDL((IConstraint)after.ListOfConstraints.GetByIndex(0)).Replace("\n", "\r\n").Replace("\r\r", "\r"));

            // a new column without a name is rejected, with the DDL made so far
            Table nameless = Orders(c);
            nameless.AddColumn(Col("", "DATE", 4, "NEW"));
            // The exception keeps the script built before the failure in its DDL property, which
            // still begins with the ALTER TABLE statement.
            VSCreateDDLException rejected = Assert.Throws<VSCreateDDLException>(() => c.TablesFolderProvider.GetAlterDDL(before, nameless));
            Assert.StartsWith("ALTER TABLE SHOP.ORDERS", rejected.DDL);

            // an index changes by drop and create
            DB2Index index = new DB2Index { Name = "IX1", SchemaName = "SHOP" }, changed = new DB2Index { Name = "IX1", SchemaName = "SHOP" };
            index.SetTableSchema("SHOP"); index.SetTableName("ORDERS"); index.SetColumns("NOTE");
            changed.SetTableSchema("SHOP"); changed.SetTableName("ORDERS"); changed.SetColumns("NOTE, ORDERNO"); changed.SetUnique(true);
            // The index gains a column and becomes unique, so the script drops IX1 and recreates
            // it. The expected text has two spaces around UNIQUE.
            string indexDdl = c.IndexObjectProvider.GetAlterDDL(index, changed);
            Assert.StartsWith("DROP INDEX SHOP.IX1", indexDdl);
            Assert.Contains("CREATE  UNIQUE  INDEX SHOP.IX1 ON SHOP.ORDERS(NOTE, ORDERNO)", indexDdl);
            // Comparing an index with itself yields an empty string, not a statement.
            Assert.Equal("", c.IndexObjectProvider.GetAlterDDL(index, index));

            // the drop source leaves DROP TABLE and COMMIT commented out
            string drop = c.TablesFolderProvider.GetDropSource(before);
            // DROP TABLE and COMMIT are emitted as comment lines, separated by an "@" line.
            Assert.Contains("-- DROP TABLE SHOP.ORDERS\r\n@\r\n-- COMMIT", drop);
        }
    }

    [Fact]
    public void ViewAndTriggerDdl()
    {
        using (TestServer server = Filled("07.01.0000"))
        {
            VSConnection c = Connect(server);
            View view = new View { Name = "BIGORDERS", SchemaName = "SHOP", OriginalName = "BIGORDERS", Parent = c.DataConn, DefinitionText = "SELECT ORDERNO FROM SHOP.ORDERS" };
            Assert.Contains("DROP VIEW SHOP.BIGORDERS", c.ViewsFolderProvider.GetDropDDL(view));
            // A view compared with itself produces an empty alter script.
            Assert.Equal("", c.ViewsFolderProvider.GetAlterDDL(view, view));

            Trigger trigger = new Trigger { Name = "TR1", SchemaName = "SHOP", ActionFlag = "NEW" };
            trigger.SetTableSchema("SHOP"); trigger.SetTableName("ORDERS"); trigger.SetTriggerTime("AFTER"); trigger.SetEvent("INSERT");
            // The new-row correlation name N is what appears as REFERENCING NEW AS N in the
            // generated statement.
            trigger.SetTriggerFrequency("FOR EACH ROW"); trigger.SetTriggerMode("DB2SQL"); trigger.SetNewRow("N");
            trigger.SetTriggerText("UPDATE SHOP.CUSTOMER SET NAME = NAME");
            // Triggers are passed as a list, so one call can script several. Here the list holds
            // one.
            string ddl = c.TriggerObjectProvider.GenerateCreateStatement(new List<ITrigger> { trigger });
            Assert.Contains("CREATE TRIGGER SHOP.TR1\r\nAFTER INSERT ON SHOP.ORDERS", ddl);
            Assert.Contains("REFERENCING NEW AS N", ddl);
            Assert.Contains("FOR EACH ROW  MODE DB2SQL\r\nUPDATE SHOP.CUSTOMER SET NAME = NAME", ddl);

            // a trigger without a body is rejected with the user error
            trigger.SetTriggerText("");
            // The same trigger with an empty body fails generation, and the exception message
            // starts with the incomplete-definition text.
            VSCreateDDLException rejected = Assert.Throws<VSCreateDDLException>(() => c.TriggerObjectProvider.GenerateCreateStatement(new List<ITrigger> { trigger }));
            Assert.StartsWith("A trigger definition is not complete:", rejected.Message);
        }
    }

    /// <summary>
    /// ALLOW DEBUG MODE is expected in the create script from 05.04 on and not at 05.03, even
    /// though the option is requested in both cases.
    /// </summary>
    [Theory]
    [InlineData("05.03.0000", false)]
    [InlineData("05.04.0000", true)]
    [InlineData("06.01.0000", true)]
    public void ProcedureCreateAlterDropAndFunctionDrop(string version, bool debugMode)
    {
        using (TestServer server = Filled(version))
        {
            VSConnection c = Connect(server);
            Procedure proc = new Procedure(c.DataConn) { Name = "GETORDERS", SchemaName = "SHOP", RoutineBody = "BEGIN END", DebugModeOption = Routine.DebugModeOptions.AllowDebugMode };
            proc.AddParameter(new ProcedureParam { Name = "CUST", TypeName = "INTEGER", Mode = ProcedureParam.ParamMode.IN });
            // The single IN parameter appears as "IN CUST INTEGER", and the body ends the script
            // after trailing whitespace is trimmed.
            string ddl = c.ProceduresFolderProvider.GetCreateDDL(proc);
            Assert.StartsWith("CREATE PROCEDURE SHOP.GETORDERS", ddl);
            Assert.Contains("IN CUST INTEGER", ddl);
            Assert.Equal(debugMode, ddl.Contains("ALLOW DEBUG MODE"));
            Assert.EndsWith("BEGIN END", ddl.TrimEnd());
            Assert.Contains("DROP PROCEDURE SHOP.GETORDERS", c.ProceduresFolderProvider.GetDropDDL(proc));

            // a changed body drops and creates the procedure again
            Procedure changed = new Procedure(c.DataConn) { Name = "GETORDERS", SchemaName = "SHOP", RoutineBody = "BEGIN DECLARE X INTEGER; END" };
            changed.AddParameter(new ProcedureParam { Name = "CUST", TypeName = "INTEGER", Mode = ProcedureParam.ParamMode.IN });
            // Only the body differs from proc, and that leads to a drop and a full create rather
            // than an in-place alter.
            string alter = c.ProceduresFolderProvider.GetAlterDDL(proc, changed);
            Assert.Contains("DROP PROCEDURE SHOP.GETORDERS", alter);
            Assert.Contains("BEGIN DECLARE X INTEGER; END", alter);

            Procedure nameless = new Procedure(c.DataConn) { Name = "", SchemaName = "SHOP", RoutineBody = "BEGIN END" };
            // A procedure with an empty name cannot be scripted and throws.
            Assert.Throws<VSCreateDDLException>(() => c.ProceduresFolderProvider.GetCreateDDL(nameless));

            UserDefinedFunction function = new UserDefinedFunction(c.DataConn) { Name = "TAX", SchemaName = "SHOP" };
            // The drop statement names the function by its specific name, so that name must be set
            // first.
            function.SetSpecificName("TAX");
            Assert.Contains("DROP SPECIFIC FUNCTION SHOP.TAX", c.FuncFolderProvider.GetDropDDL(function));
        }
    }

    [Fact]
    public void AParameterAddedToTheCatalogsProcedureIsAlteredInPlace()
    {
        using (TestServer server = Filled("06.01.0000"))
        {
            VSConnection c = Connect(server);
            // the original and its copy in the designer, both from the catalog's row, body and parameters
            string row = c.ProceduresFolderProvider.GetXmlDbObjectDetailsDeep("SHOP", "GETORDERS");
            Procedure before = new Procedure(c.DataConn), after = new Procedure(c.DataConn);
            before.SetXML(row);
            after.SetXML(row.Replace("<PARM_COUNT>2</PARM_COUNT>", "<PARM_COUNT>3</PARM_COUNT>"));
            foreach (Procedure p in new[] { before, after })
            {
                // Both copies get the same body and the same two existing parameters, so the only
                // difference left is the added SINCE parameter.
                p.RoutineBody = c.ProceduresFolderProvider.GetSource("SHOP", "GETORDERS");
                p.AddParameter(new ProcedureParam { Name = "CUST", TypeName = "INTEGER" });
                p.AddParameter(new ProcedureParam { Name = "N", TypeName = "INTEGER", Mode = ProcedureParam.ParamMode.OUT });
            }
            after.AddParameter(new ProcedureParam { Name = "SINCE", TypeName = "DATE" });
            string alter = c.ProceduresFolderProvider.GetAlterDDL(before, after);
            // The in-place alter names the existing procedure by its two INTEGER parameter types
            // and then declares the new parameter. No DROP is generated.
            Assert.Contains("ALTER PROCEDURE SHOP.GETORDERS( \r\n    INTEGER , \r\n    INTEGER \r\n )", alter);
            Assert.Contains("IN SINCE DATE", alter);
            Assert.DoesNotContain("DROP", alter);
            // Running the script must return no error text; null and empty both count as success.
            Assert.Equal("", c.ExecuteScript(alter, null) ?? "");
            // The catalog now lists the three parameters in declaration order.
            Assert.Equal("CUST N SINCE", string.Join(" ", Read(c.ProceduresFolderProvider.GetDataReaderDbObjectDetails("SHOP", "GETORDERS"), "PARMNAME")));
        }
    }

    [Fact]
    public void FunctionAlterOfABodyWithoutReturnAndASpace()
    {
        using (TestServer server = Filled("06.01.0000"))
        {
            // Changes the stored body to RETURN with no space before its parenthesis, a form that
            // GetSource passes through unchanged.
            server.Run("UPDATE QSYS2.SYSROUTINES SET ROUTINE_DEFINITION = 'RETURN(AMT * 0.2)' WHERE SPECIFIC_NAME = 'TAX'");
            VSConnection c = Connect(server);
            // Builds a scalar TAX function with a DECIMAL(9,2) result and specific name TAX around
            // any given body, so copies differ only in body and grants.
            Func<string, UserDefinedFunction> tax = body =>
            {
                UserDefinedFunction function = new UserDefinedFunction(c.DataConn) { Name = "TAX", SchemaName = "SHOP", FunctionType = "Scalar", RoutineBody = body };
                function.SetSpecificName("TAX");
                function.ReturnColumns.Add("RESULT", new Column { Name = "RESULT", TypeName = "DECIMAL", Length = 9, Scale = 2 });
                return function;
            };
            UserDefinedFunction original = tax(c.FuncFolderProvider.GetSource("SHOP", "TAX"));
            Assert.Equal("RETURN(AMT * 0.2)", original.RoutineBody);

            // only a grant is added: the body stays and the grant is scripted
            UserDefinedFunction granted = tax("RETURN(AMT * 0.2)");
            Privilege bob = new Privilege { Grantee = "BOB", GranteeType = "U", ActionFlag = "NEW" };
            bob.Privileges.Add("EXECUTE", CNLS.loadString("PRIVILEGE_YES"));
            granted.ListOfPrivileges.Add(bob);
            // The only change is a NEW grant for BOB, so the script holds just the GRANT on the
            // specific function and no drop.
            string ddl = c.FuncFolderProvider.GetAlterDDL(original, granted);
            Assert.Contains("GRANT EXECUTE ON SPECIFIC FUNCTION SHOP.TAX TO BOB", ddl);
            Assert.DoesNotContain("DROP", ddl);

            // a changed body drops and creates the function again
            ddl = c.FuncFolderProvider.GetAlterDDL(tax(c.FuncFolderProvider.GetSource("SHOP", "TAX")), tax("RETURN(AMT * 0.3)"));
            Assert.Contains("DROP SPECIFIC FUNCTION SHOP.TAX", ddl);
            Assert.Contains("RETURN(AMT * 0.3)", ddl);

            // an external function has no body in the catalog: its grant is scripted too
            server.Run("UPDATE QSYS2.SYSROUTINES SET ROUTINE_DEFINITION = NULL WHERE SPECIFIC_NAME = 'TAX'");
            granted.RoutineBody = null;
            ddl = c.FuncFolderProvider.GetAlterDDL(tax(c.FuncFolderProvider.GetSource("SHOP", "TAX")), granted);
            Assert.Contains("GRANT EXECUTE ON SPECIFIC FUNCTION SHOP.TAX TO BOB", ddl);
            Assert.DoesNotContain("DROP", ddl);
        }
    }

    [Fact]
    public void TableGrantsInTheAlterScript()
    {
        using (TestServer server = Filled("06.01.0000"))
        {
            VSConnection c = Connect(server);
            Table before = Orders(c), after = Orders(c);
            Privilege alice = new Privilege { Grantee = "ALICE", GranteeType = "U", ActionFlag = "NEW" };
            alice.Privileges.Add("SELECT", CNLS.loadString("PRIVILEGE_YES"));
            alice.Privileges.Add("UPDATE", CNLS.loadString("PRIVILEGE_GRANT"));
            alice.Privileges.Add("DELETE", CNLS.loadString("PRIVILEGE_NO"));
            after.ListOfPrivileges.Add(alice);
            // Privilege values map to statements: YES gives a plain GRANT, GRANT adds WITH GRANT
            // OPTION (three spaces before it in the expected text), and NO gives nothing.
            string ddl = c.TablesFolderProvider.GetAlterDDL(before, after);
            Assert.Contains("GRANT SELECT ON TABLE SHOP.ORDERS TO ALICE", ddl);
            Assert.Contains("GRANT UPDATE ON TABLE SHOP.ORDERS TO ALICE   WITH GRANT OPTION", ddl);
            Assert.DoesNotContain("DELETE", ddl);

            // every privilege of a removed grantee is revoked
            Privilege held = new Privilege { Grantee = "BOB", GranteeType = "U" }, removed = new Privilege { Grantee = "BOB", GranteeType = "U", ActionFlag = "TOBE_DELETED" };
            held.Privileges.Add("SELECT", CNLS.loadString("PRIVILEGE_GRANT"));
            removed.Privileges.Add("SELECT", CNLS.loadString("PRIVILEGE_GRANT"));
            before.ListOfPrivileges.Add(held);
            after.ListOfPrivileges.Add(removed);
            // BOB held SELECT with grant option in the original and is flagged TOBE_DELETED in the
            // copy, so his SELECT is revoked.
            Assert.Contains("REVOKE SELECT ON TABLE SHOP.ORDERS FROM BOB", c.TablesFolderProvider.GetAlterDDL(before, after));

            // a grant without a grantee is rejected with the privilege error
            after.ListOfPrivileges.Add(new Privilege { Grantee = "", ActionFlag = "NEW" });
            // A NEW grant with an empty grantee makes the whole alter fail with the privilege
            // error message.
            VSCreateDDLException rejected = Assert.Throws<VSCreateDDLException>(() => c.TablesFolderProvider.GetAlterDDL(before, after));
            Assert.StartsWith("The privileges are not complete:", rejected.Message);
        }
    }

    [Fact]
    public void ColumnCheckAndTriggerSheets()
    {
        using (TestServer server = Filled("06.01.0000"))
        {
            VSConnection c = Connect(server);

            // the column sheet hides the formula and offers the server's types, sorted, to a new column
            c.TablesFolderProvider.CreateUIParamPropertyInst();
            TableColumnPropertiesI column = Assert.IsType<TableColumnPropertiesI>(c.TablesFolderProvider.UIParamPropertiesInst);
            ((Column)column.ContainedObject).ActionFlag = ServerCore.ACTION_FLAG.NEW.ToString();
            Assert.False(TypeDescriptor.GetProperties(column)["Formula"].IsBrowsable);
            Assert.Equal("VARCHAR", column.DataType);
            // The data-type list box holds the connection's supported types sorted by name. The
            // units query returns a plain string array, and an unknown label returns null.
            string[] types = ((ListBox)column.QueryListBox(CNLS.loadString("TABCOLS_WGT_DATA_TYPE"))).Items.Cast<string>().ToArray();
            Assert.Equal(c.GetSupportedDataTypes().OrderBy(t => t), types);
            Assert.Contains("DATALINK", types);
            Assert.Equal(new[] { "BYTES", "MEGABYTES", "GIGABYTES" }, (string[])column.QueryListBox(CNLS.loadString("TABCOLS_WGT_UNITS")));
            Assert.Null(column.QueryListBox("anything else"));

            // the check-constraint sheet keeps the comment out of the grid
            c.ConstraintsObjectProvider.CreateUIParamPropertyInst();
            CheckConstraintPropertiesI check = Assert.IsType<CheckConstraintPropertiesI>(c.ConstraintsObjectProvider.UIParamPropertiesInst);
            Assert.False(TypeDescriptor.GetProperties(check)["Comment"].IsBrowsable);
            Assert.True(TypeDescriptor.GetProperties(check)["Name"].IsBrowsable);

            // a new trigger gets the IBM i modes and the default body; an altered one is read-only
            c.TriggerObjectProvider.CreateUIParamPropertyInst();
            TriggerPropertiesI trigger = Assert.IsType<TriggerPropertiesI>(c.TriggerObjectProvider.UIParamPropertiesInst);
            // Defaults for a table trigger set the mode list to STMT and ROW and the body to the
            // WHEN ... BEGIN ATOMIC template with "\n" line ends.
            trigger.SetDefaults("TABLE");
            Assert.Equal(new[] { "STMT", "ROW" }, (string[])trigger.QueryListBox(CNLS.loadString("TRIG_VIEW_TRIGGER_MODE")));
            Assert.Equal("WHEN( <condition> )\nBEGIN ATOMIC\n-- trigger statement;\nEND", ((Trigger)trigger.ContainedObject).GetTriggerText());
            // Switching the sheet to alter mode makes the SQL editor and the name read-only and
            // hides the columns section.
            trigger.EnableDisableProperties_Alter();
            Assert.True(trigger.SQLEditorReadOnly);
            Assert.True(trigger.NameInGridReadOnly);
            Assert.False(trigger.ColumnsSectionVisible);
        }
    }

    [Fact]
    public void NewProcedureAndFunctionTemplates()
    {
        using (TestServer server = Filled("06.01.0000"))
        {
            VSConnection c = Connect(server);
            // Script templates are looked up by key: NEWPROCEDURE yields a CREATE PROCEDURE script
            // and NEWUDF a CREATE FUNCTION script.
            Assert.Contains("CREATE PROCEDURE", c.GenerateScript("NEWPROCEDURE"));
            Assert.Contains("CREATE FUNCTION", c.GenerateScript("NEWUDF"));
        }
    }
}
