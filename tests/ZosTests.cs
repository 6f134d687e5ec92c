/*
 * Exercises the z/OS side of the provider against temporary DB2 servers at versions 06 to 10.
 * Filled seeds the catalog from example/zos-server.sql, Connect opens it as user dev with a saved
 * build owner and bind options, and Scalar reads single values back over a separate connection.
 * Most tests follow the same order: connect, generate DDL or a script, run it through
 * ExecuteScript, then check the catalog, so generator and script runner are tested against the
 * same server. Scripts separate statements with @ lines. One ExecuteScript form takes an XML
 * config and returns the error text; the other takes a transaction option and reports through an
 * out error.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ComponentModel;
using System.Xml.Serialization;
using IBM.Data.DB2;
using IBM.Data.Tools.DataType.Common;
using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Provider.DB2;
using IBM.Data.Tools.Provider.DB2.zSeries;
using Microsoft.VisualStudio.Data;
using Xunit;
using static TestServer;

/// <summary>z/OS connections, catalog browsing, DDL, the procedure build through DSNTPSMP, scripts and templates.</summary>
public class ZosTests
{
    /// <summary>A z/OS server of the version with the example's catalog rows (example/zos-server.sql).</summary>
    static TestServer Filled(string version = "09.01.0005", string settings = "WLM=WLMENV1\n")
    {
        // Server type DB2 with no platform suffix, the form every z/OS server here is declared
        // with. The default settings name WLMENV1, the WLM environment the example DDL and the
        // builds refer to.
        TestServer server = new TestServer("DB2", version, settings);
        server.RunFile("zos-server.sql");
        return server;
    }

    /// <summary>The provider's connection, added with the IDE's filter, with the build options the user saved.</summary>
    static VSConnection Connect(TestServer server, string buildOwner = "DEV")
    {
        // Connects as dev with password x; Scalar uses the same credentials, so both see the same
        // objects.
        VSConnection c = server.Connect(null, "dev", "x");
        c.AddConnection(new FilterInfo());
        // The build options exist only on a DataConnZ, so for any other model they are left unset.
        DataConnZ dataConn = c.DataConn as DataConnZ;
        if (dataConn != null)
        {
            // A null buildOwner is stored as null, the case
            // ABuildWithNoBuildOwnerSavedRunsAsTheUser checks.
            dataConn.Options.BuildOwner = buildOwner;
            dataConn.Options.BindOptions = "ISOLATION(CS)";
        }
        return c;
    }

    static string Scalar(TestServer server, string sql)
    {
        // Runs on its own DB2Connection, so the checks read what the provider's statements left on
        // the server.
        using (DB2Connection connection = new DB2Connection(server.ConnectionString("dev", "x")))
        {
            connection.Open();
            DB2Command command = connection.CreateCommand();
            command.CommandText = sql;
            // Convert.ToString turns a null or DBNull result into an empty string, and a count
            // into its digits, for example "0".
            return Convert.ToString(command.ExecuteScalar());
        }
    }

    // ---- connections ----

    [Theory]
    [InlineData("06.01.0000", "VSConnectionZv6")]
    [InlineData("07.01.0000", "VSConnectionZv7")]
    [InlineData("08.01.0005", "VSConnectionZv8")]
    [InlineData("09.01.0005", "VSConnectionZv9")]
    [InlineData("10.01.0005", "VSConnectionZv10")]
    public void EachVersionGetsItsConnectionTypesRowAndModel(string version, string className)
    {
        using (TestServer server = new TestServer("DB2", version))
        {
            VSConnection c = Connect(server);
            Assert.Equal(className, c.GetType().Name);
            Assert.IsType<VSDataTypeZ>(c.VsDataTypeInst);
            // Versions are compared as strings. Zero-padding keeps the order right: "09.01.0005"
            // compares at or above "09" and "08.01.0005" below it, so only versions 09 and 10
            // offer DECFLOAT and only 10 offers TIMESTAMP WITH TIME ZONE.
            Assert.Equal(string.Compare(version, "09") >= 0, c.GetSupportedDataTypes().Contains("DECFLOAT"));
            Assert.Equal(string.Compare(version, "10") >= 0, c.GetSupportedDataTypes().Contains("TIMESTAMP WITH TIME ZONE"));
            Assert.Equal(string.Compare(version, "09") >= 0, c.IsFeatureSupported(ProviderFeature.IDENTITY_BUILTIN));
            // The Where condition is the same for every element: from version 09 on it filters out
            // the whole list and nothing is checked, while before 09 XML must be missing from the
            // supported types.
            Assert.DoesNotContain("XML", c.GetSupportedDataTypes().Where(t => string.Compare(version, "09") < 0));
            // The connection's own reader yields one row describing the server.
            DataReader row = c.GetDataReaderDbObject();
            Assert.True(row.Read());
            Assert.Equal("DB2", Convert.ToString(row.GetItem("ServerType")));
            // GetXml carries the build owner and bind options that Connect saved.
            Assert.Contains("<BUILD_OWNER>DEV</BUILD_OWNER>", c.GetXml());
            Assert.Contains("<BIND_OPTIONS>ISOLATION(CS)</BIND_OPTIONS>", c.GetXml());
        }
    }

    [Fact]
    public void DebuggerLevelRaisesFeaturesUnlessTheServerHasNoDebugger()
    {
        using (TestServer with = new TestServer("DB2", "09.01.0005"))
        using (TestServer without = new TestServer("DB2", "09.01.0005", "Debugger=no\n"))
        {
            // Each feature is checked on its own server, one with the default settings and one
            // with Debugger=no in server.ini.
            Assert.True(Connect(with).IsFeatureSupported(ProviderFeature.InstanceObjectsDB2));
            Assert.False(Connect(without).IsFeatureSupported(ProviderFeature.QueryBuilder));
        }
    }

    // ---- catalog ----

    [Fact]
    public void SchemasTablesAndColumns()
    {
        using (TestServer server = Filled())
        {
            VSConnection c = Connect(server);
            // Read trims every value, so names from fixed-width catalog columns compare equal to
            // the literals.
            Assert.Equal(new[] { "SHOP" }, Read(c.SchemaObjectProvider.GetDataReaderDbObject(), "SCHEMANAME"));
            Assert.Equal(new[] { "CUSTOMER", "ORDERS" }, Read(c.TablesFolderProvider.GetDataReaderDbObject(), "TABNAME"));
            Assert.Equal(new[] { "ID", "NAME" }, Read(c.TablesFolderProvider.GetDataReaderDbObjectDetails("SHOP", "CUSTOMER"), "COLNAME"));
            // Details without a schema and table cover every table, so ORDERS' CUSTID column is
            // listed too.
            Assert.Contains("CUSTID", Read(c.TablesFolderProvider.GetDataReaderDbObjectDetails(), "COLNAME"));
        }
    }

    [Fact]
    public void ViewsTheirColumnsAndText()
    {
        using (TestServer server = Filled())
        {
            VSConnection c = Connect(server);
            Assert.Equal(new[] { "BIGORDERS" }, Read(c.ViewsFolderProvider.GetDataReaderDbObject(), "TABNAME"));
            Assert.Equal(new[] { "ORDERNO", "AMOUNT" }, Read(c.ViewsFolderProvider.GetDataReaderDbObjectDetails("SHOP", "BIGORDERS"), "COLNAME"));
            Assert.Contains("WHERE AMOUNT > 100", c.ViewsFolderProvider.GetSource("SHOP", "BIGORDERS"));
        }
    }

    [Fact]
    public void IndexesKeysAndChecks()
    {
        using (TestServer server = Filled())
        {
            VSConnection c = Connect(server);
            // Indexes come back in catalog order, primary-key index first.
            Assert.Equal(new[] { "PK_CUSTOMER", "IX_NAME" }, Read(c.IndexObjectProvider.GetDataReaderDbObjectDetails("SHOP", "CUSTOMER"), "INDNAME"));
            Assert.Equal(new[] { "ID" }, Read(c.PrimaryKeysObjectProvider.GetDataReaderDbObjectDetails("SHOP", "CUSTOMER"), "COLNAME"));
            Assert.Equal(new[] { "UK_NAME" }, Read(c.UniqueKeysObjectProvider.GetDataReaderDbObjectDetails("SHOP", "CUSTOMER"), "CONSTNAME"));
            Assert.Contains("CUSTID", Read(c.ForeignKeysObjectProvider.GetDataReaderDbObjectDetails("SHOP", "ORDERS"), "FKCOLUMN_NAME"));
            Assert.Equal(new[] { "ID" }, Read(c.ForeignKeysObjectProvider.GetDataReaderDbObjectDetails("SHOP", "ORDERS"), "PKCOLUMN_NAME"));
            // The unique rules follow the same order as the index names above: P for PK_CUSTOMER
            // and D for IX_NAME.
            Assert.Equal(new[] { "P", "D" }, Read(c.IndexObjectProvider.GetDataReaderDbObjectDetails("SHOP", "CUSTOMER"), "UNIQUERULE"));
            Assert.Equal(new[] { "AMOUNT >= 0" }, Read(c.ConstraintsObjectProvider.GetDataReaderDbObjectDetails("SHOP", "ORDERS"), "text"));
        }
    }

    [Fact]
    public void TriggersOfATable()
    {
        using (TestServer server = Filled())
        {
            VSConnection c = Connect(server);
            Assert.Equal(new[] { "TR_ORDERS" }, Read(c.TriggerObjectProvider.GetDataReaderDbObjectDetails("SHOP", "ORDERS"), "TRIGNAME"));
        }
    }

    [Fact]
    public void ProceduresTheirParametersVersionAndSource()
    {
        using (TestServer server = Filled())
        {
            VSConnection c = Connect(server);
            Assert.Equal(new[] { "V1" }, Read(c.ProceduresFolderProvider.GetDataReaderDbObject(), "VERSION"));
            Assert.Equal(new[] { "IN", "OUT" }, Read(c.ProceduresFolderProvider.GetDataReaderDbObjectDetails("SHOP", "NEWORDER"), "PARM_MODE"));
            // The procedure's body is read from the catalog directly, because no source reader is
            // called for procedures here.
            Assert.Contains("SET ORDERNO = CUST", Scalar(server, "SELECT TEXT FROM SYSIBM.SYSROUTINES WHERE NAME = 'NEWORDER'"));
        }
        // On version 06 the procedure list leaves out TAX, which is a function in the example
        // catalog.
        using (TestServer v6 = Filled("06.01.0000"))
            Assert.DoesNotContain("TAX", Read(Connect(v6).ProceduresFolderProvider.GetDataReaderDbObject(), "PROCNAME"));
    }

    [Fact]
    public void FunctionsTheirParametersSourceAndRunCommand()
    {
        using (TestServer server = Filled())
        {
            VSConnection c = Connect(server);
            Assert.Equal(new[] { "TAX" }, Read(c.FuncFolderProvider.GetDataReaderDbObject(), "FUNCNAME"));
            Assert.Contains("AMOUNT", Read(c.FuncFolderProvider.GetDataReaderFunctionDetails("SHOP", "TAX"), "PARMNAME"));
            Assert.Contains("RETURN AMOUNT * 0.2", c.FuncFolderProvider.GetSource("SHOP", "TAX"));
            // A scalar UDF runs as a select from SYSIBM.SYSDUMMY1, with one ? marker for its
            // single parameter.
            VSCommand run = c.FuncFolderProvider.GetRunRoutineCmdScalarUDF("SHOP", "TAX", "TAX");
            Assert.Equal("Select SHOP.TAX(?) from SYSIBM.SYSDUMMY1", run.DbCommandInst.CommandText);
            Assert.Single(run.DbCommandInst.Parameters);
        }
    }

    [Fact]
    public void UsersAndPrivileges()
    {
        using (TestServer server = Filled())
        {
            VSConnection c = Connect(server);
            Assert.Equal(new[] { "CLERK", "DEV" }, Read(c.PrivilegeUserObjectProvider.GetDataReaderDbObject(), "user"));
            // Run returns null when the script succeeds.
            Assert.Null(Run(c, "GRANT SELECT ON TABLE SHOP.ORDERS TO AUDITOR"));
            // AUDITOR appears only after the grant, and the list stays in name order.
            Assert.Equal(new[] { "AUDITOR", "CLERK", "DEV" }, Read(c.PrivilegeUserObjectProvider.GetDataReaderDbObject(), "user"));
            Assert.Equal(new[] { "Y" }, Read(c.PrivilegeTableObjectProvider.GetDataReaderDbObjectDetails("SHOP", "CUSTOMER"), "INSERT"));
            Assert.Equal(new[] { "Y" }, Read(c.PrivilegeViewObjectProvider.GetDataReaderDbObjectDetails("SHOP", "BIGORDERS"), "SELECT"));
            Assert.Equal(new[] { "CLERK" }, Read(c.PrivilegeRoutineObjectProvider.GetDataReaderDbObjectDetails("SHOP", "NEWORDER"), "GRANTEE"));
        }
    }

    // ---- DDL ----

    [Fact]
    public void TableAlterAndDropsOfViewProcedureFunction()
    {
        using (TestServer server = Filled())
        {
            VSConnection c = Connect(server);
            // The original table is rebuilt from the catalog's column names; ID is typed
            // INTEGER(4) and every other column VARCHAR(40).
            Table original = new Table { SchemaName = "SHOP", Name = "CUSTOMER", OriginalName = "CUSTOMER" };
            foreach (string name in Read(c.TablesFolderProvider.GetDataReaderDbObjectDetails("SHOP", "CUSTOMER"), "COLNAME"))
                original.AddColumn(new Column { Name = name, OriginalName = name, TypeName = name == "ID" ? "INTEGER" : "VARCHAR", Length = name == "ID" ? 4 : 40 });
            Table changed;
            // The changed table comes from the example XML, with Table as the root element.
            using (StreamReader file = new StreamReader(ExampleFile("ddl", "customer-alter.xml")))
                changed = (Table)new XmlSerializer(typeof(Table), new XmlRootAttribute("Table")).Deserialize(file);
            string alter = c.TablesFolderProvider.GetAlterDDL(original, changed);
            // The alter DDL renames the table and widens NAME to VARCHAR(80).
            Assert.Contains("RENAME TABLE SHOP.CUSTOMER TO CLIENT", alter);
            Assert.Contains("ALTER COLUMN NAME SET DATA TYPE VARCHAR(80)", alter);

            // Parent links the view to the connection's model before its drop DDL is generated.
            Assert.StartsWith("DROP VIEW SHOP.BIGORDERS", c.ViewsFolderProvider.GetDropDDL(new View { SchemaName = "SHOP", Name = "BIGORDERS", Parent = c.DataConn }));
            Procedure procedure = new Procedure(c.DataConn);
            // The procedure is filled from the deep XML of the catalog, so its drop DDL is built
            // from the procedure as it is recorded on the server.
            procedure.SetXML(c.ProceduresFolderProvider.GetXmlDbObjectDetailsDeep("SHOP", "NEWORDER"));
            Assert.StartsWith("DROP PROCEDURE SHOP.NEWORDER", c.ProceduresFolderProvider.GetDropDDL(procedure));
            UserDefinedFunction function = new UserDefinedFunction(c.DataConn) { SchemaName = "SHOP", Name = "TAX" };
            // The function is dropped by its specific name, so it is set before GetDropDDL is
            // called.
            function.SetSpecificName("TAX");
            Assert.StartsWith("DROP SPECIFIC FUNCTION SHOP.TAX", c.FuncFolderProvider.GetDropDDL(function));

            // a table's drop source drops its triggers first and leaves DROP TABLE commented out
            Table orders = new Table { SchemaName = "SHOP", Name = "ORDERS", Parent = c.DataConn };
            orders.ListOfTriggers.Add(new Trigger { SchemaName = "SHOP", Name = "TR_ORDERS" });
            string drop = c.TablesFolderProvider.GetDropSource(orders);
            Assert.StartsWith("-- DROP TRIGGER SHOP.TR_ORDERS\r\n@", drop);
            Assert.Contains("-- DROP TABLE SHOP.ORDERS\r\n@\r\n-- COMMIT", drop);
        }
    }

    /// <summary>A procedure in the model's XML form, with the connection's model as parent.</summary>
    static Procedure Proc(VSConnection c, string xml)
    {
        // Deserializes from an XML root element named Procedure, then attaches the connection's
        // model as Parent, as every procedure built here has.
        Procedure procedure = (Procedure)new XmlSerializer(typeof(Procedure), new XmlRootAttribute("Procedure")).Deserialize(new StringReader(xml));
        procedure.Parent = c.DataConn;
        return procedure;
    }

    /// <summary>
    /// Placeholders: {0} is inserted after SpecificName (Version, InvocationMenu), {1} is the value
    /// assigned to ORDERNO, and {2} is ASUTIME. For example, the arguments
    /// "&lt;Version&gt;V1&lt;/Version&gt;", "CUST" and 500 give version V1, body SET ORDERNO =
    /// CUST; and ASUTIME 500.
    /// </summary>
    const string NewOrder = "<Procedure SchemaName='SHOP' Name='NEWORDER' OriginalName='NEWORDER'><SpecificName>NEWORDER</SpecificName>{0}" +
        "<Parameter Name='CUST'><TypeName>INTEGER</TypeName></Parameter><Parameter Name='ORDERNO'><Mode>OUT</Mode><TypeName>INTEGER</TypeName></Parameter>" +
        "<RoutineBody>BEGIN SET ORDERNO = {1}; END</RoutineBody><OS390OPTIONS><PROCEDURE_TYPE>SQL</PROCEDURE_TYPE><ASUTIME>{2}</ASUTIME><ACTIVE>Y</ACTIVE></OS390OPTIONS></Procedure>";

    /// <summary>
    /// Runs the script with auto-commit and returns its error text, or null when it succeeds.
    /// </summary>
    static string Run(VSConnection c, string ddl)
    {
        string error;
        c.ExecuteScript(ddl, VSTransactionOption.AutoCommit, out error);
        return error;
    }

    [Fact]
    public void ProcedureCreateAndVersionsAddReplaceAlterDrop()
    {
        using (TestServer server = Filled())
        {
            VSConnection c = Connect(server);
            // The example XML carries OS/390 options, so the CREATE names the WLM environment for
            // debug mode and also grants EXECUTE to CLERK.
            Procedure created = Proc(c, File.ReadAllText(ExampleFile("ddl", "zos-addone-proc.xml")));
            string create = c.ProceduresFolderProvider.GetCreateDDL(created);
            Assert.StartsWith("CREATE PROCEDURE SHOP.ADDONE (IN X INTEGER, OUT Y INTEGER)\r\n VERSION V1", create);
            Assert.Contains("WLM ENVIRONMENT FOR DEBUG MODE WLMENV1", create);
            Assert.Contains("GRANT EXECUTE ON PROCEDURE SHOP.ADDONE TO CLERK", create);

            // a procedure without options is created as a native one with no option clauses
            string plain = c.ProceduresFolderProvider.GetCreateDDL(Proc(c, File.ReadAllText(ExampleFile("ddl", "zos-addone-proc.xml")).Replace("<OS390OPTIONS>", "<!--").Replace("</OS390OPTIONS>", "-->")));
            Assert.StartsWith("CREATE PROCEDURE SHOP.ADDONE (IN X INTEGER, OUT Y INTEGER)\r\n VERSION V1", plain);
            Assert.DoesNotContain("WLM ENVIRONMENT", plain);

            // The baseline for the alters below: version V1, body SET ORDERNO = CUST, ASUTIME 0.
            Procedure original = Proc(c, string.Format(NewOrder, "<Version>V1</Version>", "CUST", 0));
            // InvocationMenu AddVersion makes GetAlterDDL emit ADD VERSION with the full parameter
            // list instead of an alter of V1.
            Procedure v2 = Proc(c, string.Format(NewOrder, "<Version>V2</Version><InvocationMenu>AddVersion</InvocationMenu>", "CUST + 1000", 0));
            string add = c.ProceduresFolderProvider.GetAlterDDL(original, v2);
            Assert.StartsWith(" ALTER PROCEDURE SHOP.NEWORDER ADD VERSION V2 (IN CUST INTEGER, OUT ORDERNO INTEGER)", add);
            // a version added to a procedure without a name is rejected with its partial DDL
            Procedure nameless = Proc(c, string.Format(NewOrder, "<Version>V3</Version><InvocationMenu>AddVersion</InvocationMenu>", "CUST", 0).Replace("Name='NEWORDER' ", "Name='' "));
            // The exception carries the DDL built up to the point of failure, with an empty name
            // after "SHOP.".
            VSCreateDDLException rejected = Assert.Throws<VSCreateDDLException>(() => c.ProceduresFolderProvider.GetAlterDDL(original, nameless));
            Assert.StartsWith(" ALTER PROCEDURE SHOP. ADD VERSION V3", rejected.DDL);
            Assert.Null(Run(c, add));
            // The added V2 is inactive, and both of its parameters are recorded under V2.
            Assert.Equal("N", Scalar(server, "SELECT ACTIVE FROM SYSIBM.SYSROUTINES WHERE NAME = 'NEWORDER' AND VERSION = 'V2'"));
            Assert.Equal("2", Scalar(server, "SELECT COUNT(*) FROM SYSIBM.SYSPARMS WHERE NAME = 'NEWORDER' AND VERSION = 'V2'"));

            // Only ASUTIME differs, 0 against 500, so the DDL alters the active version's options
            // and leaves its body alone.
            string alter = c.ProceduresFolderProvider.GetAlterDDL(original, Proc(c, string.Format(NewOrder, "<Version>V1</Version>", "CUST", 500)));
            Assert.StartsWith(" ALTER PROCEDURE SHOP.NEWORDER ALTER  ACTIVE VERSION \r\n ASUTIME LIMIT 500", alter);
            Assert.Null(Run(c, alter));
            Assert.Equal("500", Scalar(server, "SELECT ASUTIME FROM SYSIBM.SYSROUTINES WHERE NAME = 'NEWORDER' AND VERSION = 'V1'"));

            // Only the body differs, so the DDL replaces the active version with its full
            // parameter list.
            string replace = c.ProceduresFolderProvider.GetAlterDDL(original, Proc(c, string.Format(NewOrder, "<Version>V1</Version>", "CUST * 10", 0)));
            Assert.StartsWith(" ALTER PROCEDURE SHOP.NEWORDER REPLACE  ACTIVE VERSION (IN CUST INTEGER", replace);
            Assert.Null(Run(c, replace));
            Assert.Contains("CUST * 10", Scalar(server, "SELECT TEXT FROM SYSIBM.SYSROUTINES WHERE NAME = 'NEWORDER' AND VERSION = 'V1'"));

            // The example XML names version V2, so the drop becomes an ALTER that drops that
            // version rather than a DROP PROCEDURE.
            string drop = c.ProceduresFolderProvider.GetDropDDL(Proc(c, File.ReadAllText(ExampleFile("ddl", "zos-neworder-dropv2.xml"))));
            Assert.StartsWith(" ALTER PROCEDURE SHOP.NEWORDER DROP VERSION V2", drop);
            Assert.Null(Run(c, drop));
            Assert.Equal("0", Scalar(server, "SELECT COUNT(*) FROM SYSIBM.SYSROUTINES WHERE NAME = 'NEWORDER' AND VERSION = 'V2'"));
            // Dropping V1 in the same way fails, and the error text names V1.
            Assert.Contains("V1", Run(c, drop.Replace("V2", "V1")));
        }
    }

    [Fact]
    public void AlterRebuildOfAnExternalProcedureGoesThroughTheBuild()
    {
        using (TestServer server = Filled())
        {
            VSConnection c = Connect(server);
            // Builds ADDONE with Y as INTEGER first, so the rebuild has something to alter; ?? ""
            // counts both null and an empty string as success.
            Assert.Equal("", c.ExecuteScript(Build.Replace("DECIMAL(9,2)", "INTEGER"), "<CONFIG></CONFIG>") ?? "");
            Procedure changed = Proc(c, File.ReadAllText(ExampleFile("ddl", "zos-addone-rebuild.xml")));
            // The original and changed procedures differ only in their body, X + 1 against X + 2.
            Procedure original = Proc(c, File.ReadAllText(ExampleFile("ddl", "zos-addone-rebuild.xml")).Replace("X + 2", "X + 1"));
            string ddl = c.ProceduresFolderProvider.GetAlterDDL(original, changed);
            // The body change yields ALTER REBUILD, run through the same build path as the create.
            Assert.Contains("ALTER REBUILD PROCEDURE SHOP.ADDONE()", ddl);
            Assert.Equal("", c.ExecuteScript(ddl, "<CONFIG></CONFIG>") ?? "");
            Assert.Equal(new[] { "X", "Y" }, Read(c.ProceduresFolderProvider.GetDataReaderDbObjectDetails("SHOP", "ADDONE"), "PARMNAME"));
            // The stored create statement now holds the new body.
            Assert.Contains("X + 2", Scalar(server, "SELECT CREATESTMT FROM SYSIBM.SYSROUTINES_SRC WHERE ROUTINENAME = 'ADDONE'"));
        }
    }

    [Fact]
    public void GrantsAndCommentsAreRecordedInTheCatalog()
    {
        using (TestServer server = Filled())
        {
            VSConnection c = Connect(server);
            Table original = new Table { SchemaName = "SHOP", Name = "CUSTOMER" };
            // CLERK's entry as the catalog gives it: INSERT and SELECT held
            Privilege held = new Privilege { Grantee = "CLERK", GranteeType = "U", SchemaName = "SHOP", Name = "CUSTOMER" };
            // A held privilege is marked with the string loaded for PRIVILEGE_YES, not a literal
            // Y.
            held.Privileges["INSERT"] = IBM.Data.Tools.Utilities.Common.CNLS.loadString("PRIVILEGE_YES");
            held.Privileges["SELECT"] = IBM.Data.Tools.Utilities.Common.CNLS.loadString("PRIVILEGE_YES");
            original.ListOfPrivileges.Add(held);
            Table changed;
            using (StreamReader file = new StreamReader(ExampleFile("ddl", "zos-customer-grant.xml")))
                changed = (Table)new XmlSerializer(typeof(Table), new XmlRootAttribute("Table")).Deserialize(file);
            // Compares the two privilege lists and emits GRANT for what was added and REVOKE for
            // what was taken away, as the asserts below check.
            string grant = c.PrivilegeTableObjectProvider.GetGrantRevokeStatement(original.ListOfPrivileges, changed.ListOfPrivileges, changed);
            Assert.Contains("GRANT SELECT, UPDATE ON TABLE SHOP.CUSTOMER TO BOB", grant);
            Assert.Contains("REVOKE INSERT ON TABLE SHOP.CUSTOMER FROM CLERK BY ALL", grant);
            Assert.Contains("GRANT SELECT ON TABLE SHOP.CUSTOMER TO CLERK   WITH GRANT OPTION", grant);
            Assert.Null(Run(c, grant));
            // Running the script records BOB's new UPDATE privilege in SYSTABAUTH.
            Assert.Equal("Y", Scalar(server, "SELECT UPDATEAUTH FROM SYSIBM.SYSTABAUTH WHERE GRANTEE = 'BOB'"));

            Procedure before = Proc(c, string.Format(NewOrder, "", "CUST", 0));
            Privilege clerk = new Privilege { Grantee = "CLERK", GranteeType = "U", SchemaName = "SHOP", Name = "NEWORDER" };
            clerk.Privileges["EXECUTE"] = IBM.Data.Tools.Utilities.Common.CNLS.loadString("PRIVILEGE_YES");
            before.ListOfPrivileges.Add(clerk);
            Procedure after = Proc(c, File.ReadAllText(ExampleFile("ddl", "zos-neworder-alter.xml")));
            string routine = c.PrivilegeRoutineObjectProvider.GetGrantRevokeStatement(before.ListOfPrivileges, after.ListOfPrivileges, after);
            // For routines the revoke ends with BY ALL RESTRICT.
            Assert.Contains("REVOKE EXECUTE ON PROCEDURE SHOP.NEWORDER FROM CLERK BY ALL RESTRICT", routine);
            Assert.Null(Run(c, routine));
            // After the revoke only ALICE, the grantee given in the changed XML, holds EXECUTE.
            Assert.Equal(new[] { "ALICE" }, Read(c.PrivilegeRoutineObjectProvider.GetDataReaderDbObjectDetails("SHOP", "NEWORDER"), "GRANTEE"));

            string comment = c.ProceduresFolderProvider.GetComments(after);
            // Each comment statement ends with CRLF, @ and CRLF, so two comment scripts can be
            // concatenated into one, as the next line does.
            Assert.Equal("COMMENT ON PROCEDURE SHOP.NEWORDER IS 'places an order, in time'\r\n@\r\n", comment);
            Assert.Null(Run(c, comment + c.TablesFolderProvider.GetComments(new Table { SchemaName = "SHOP", Name = "CUSTOMER", Comment = "buyers" })));
            Assert.Equal("places an order, in time", Scalar(server, "SELECT REMARKS FROM SYSIBM.SYSROUTINES WHERE NAME = 'NEWORDER'"));
            Assert.Equal("buyers", Scalar(server, "SELECT REMARKS FROM SYSIBM.SYSTABLES WHERE NAME = 'CUSTOMER'"));
        }
    }

    [Fact]
    public void AScalarFunctionRunsAsTheCatalogRecordsIt()
    {
        using (TestServer server = Filled())
        {
            VSConnection c = Connect(server);
            VSCommand run = c.FuncFolderProvider.GetRunRoutineCmdScalarUDF("SHOP", "TAX", "TAX");
            run.DbCommandInst.Parameters[0].Value = 100;
            // The argument 100 gives 20, because the example catalog records the body as AMOUNT *
            // 0.2.
            Assert.Equal(20m, Convert.ToDecimal(run.DbCommandInst.ExecuteScalar()));
        }
    }

    [Fact]
    public void TheModelConnectionKeepsItsPlatform()
    {
        using (TestServer server = new TestServer("DB2", "09.01.0005"))
        {
            string xml = Connect(server).GetXml();
            // A version 09 server is recorded with platform OS390 and platform version
            // SERIES_ZOS_V9.
            Assert.Contains("DBPLATFORMNAME=\"OS390\"", xml);
            Assert.Contains("DBPLATFORMVERSION=\"SERIES_ZOS_V9\"", xml);
        }
    }

    // ---- property sheets ----

    static string[] Shown(object sheet)
    {
        // Returns the names of the properties a property grid shows: those marked Browsable(true)
        // as seen through TypeDescriptor.
        return TypeDescriptor.GetProperties(sheet, new Attribute[] { BrowsableAttribute.Yes }).Cast<PropertyDescriptor>().Select(p => p.Name).ToArray();
    }

    [Fact]
    public void TheZosSheetsShowTheirOwnProperties()
    {
        using (TestServer server = new TestServer("DB2", "09.01.0005"))
        {
            VSConnection c = Connect(server);
            Assert.Contains("SubCharDtpe", Shown(new SPPARAMOS390Properties(c)));
            Assert.NotEmpty(Shown(new UDFPARAMOS390Properties(c)));
            Assert.NotEmpty(Shown(new TableColumnPropertiesZ(c)));
            // The z/OS check-constraint sheet hides the Comment property.
            Assert.DoesNotContain("Comment", Shown(new CheckConstraintPropertiesZ(new CheckConstraint())));
            Assert.False(string.IsNullOrEmpty(new UniqueKeyPropertiesZ(new UniqueKey()).GetANewName()));
            TriggerPropertiesZ trigger = new TriggerPropertiesZ(c.DataConn);
            // SetProviderDefaults("NEW") gives the new trigger a body that contains BEGIN ATOMIC.
            trigger.SetProviderDefaults("NEW");
            Assert.Contains("BEGIN ATOMIC", trigger.m_trigger.GetTriggerText());
        }
    }

    // ---- build and scripts ----

    const string Build = "CREATE PROCEDURE SHOP.ADDONE (IN X INTEGER, OUT Y DECIMAL(9,2)) LANGUAGE SQL WLM ENVIRONMENT WLMENV1 BEGIN SET Y = X + 1; END";

    [Fact]
    public void BuildRebuildAndDropThroughDsntpsmpWithTheSavedOptions()
    {
        using (TestServer server = Filled())
        {
            VSConnection c = Connect(server);
            // The build's result is an error string, and an empty one (or null) means success.
            Assert.Equal("", c.ExecuteScript(Build, "<CONFIG></CONFIG>") ?? "");
            Assert.Contains("ADDONE", Read(c.ProceduresFolderProvider.GetDataReaderDbObject(), "PROCNAME"));
            Assert.Equal(new[] { "X", "Y" }, Read(c.ProceduresFolderProvider.GetDataReaderDbObjectDetails("SHOP", "ADDONE"), "PARMNAME"));
            // The build stores the bind options and the build owner that Connect saved on the
            // model.
            Assert.Equal("ISOLATION(CS)", Scalar(server, "SELECT BIND_OPTS FROM SYSIBM.SYSROUTINES_OPTS WHERE ROUTINENAME = 'ADDONE'"));
            Assert.Equal("DEV", Scalar(server, "SELECT BUILDOWNER FROM SYSIBM.SYSROUTINES_OPTS WHERE ROUTINENAME = 'ADDONE'"));

            // A rebuild script is made from Build by replacing CREATE with ALTER REBUILD and
            // changing the body to X + 2.
            Assert.Equal("", c.ExecuteScript(Build.Replace("CREATE", "ALTER REBUILD").Replace("X + 1", "X + 2"), "<CONFIG></CONFIG>") ?? "");
            Assert.Contains("X + 2", Scalar(server, "SELECT CREATESTMT FROM SYSIBM.SYSROUTINES_SRC WHERE ROUTINENAME = 'ADDONE'"));

            // The drop goes through the same config path, after which no catalog row remains.
            Assert.Equal("", c.ExecuteScript("DROP PROCEDURE SHOP.ADDONE", "<CONFIG></CONFIG>") ?? "");
            Assert.Equal("0", Scalar(server, "SELECT COUNT(*) FROM SYSIBM.SYSROUTINES WHERE NAME = 'ADDONE'"));
        }
    }

    [Theory]
    [InlineData("08.01.0005", true)]
    [InlineData("09.01.0005", true)]
    [InlineData("08.01.0005", false)]
    [InlineData("09.01.0005", false)]
    public void GrantAndAlterAfterABuildRunAsPlainStatements(string version, bool build)
    {
        using (TestServer server = Filled(version))
        {
            VSConnection c = Connect(server);
            // Three statements separated by @ lines: the build, a grant and an ALTER of the WLM
            // environment. WLMENV2 can only appear if the ALTER ran after the CREATE.
            string script = Build + "\n@\nGRANT EXECUTE ON PROCEDURE SHOP.ADDONE TO CLERK\n@\nALTER PROCEDURE SHOP.ADDONE WLM ENVIRONMENT WLMENV2\n@\n";
            // The same script runs through the config path or through plain Run, for versions 08
            // and 09.
            string error = build ? c.ExecuteScript(script, "<CONFIG></CONFIG>") : Run(c, script);
            Assert.Equal("", error ?? "");
            Assert.Equal("WLMENV2", Scalar(server, "SELECT WLM_ENVIRONMENT FROM SYSIBM.SYSROUTINES WHERE NAME = 'ADDONE'"));
            Assert.Equal("Y", Scalar(server, "SELECT EXECUTEAUTH FROM SYSIBM.SYSROUTINEAUTH WHERE GRANTEE = 'CLERK' AND SPECIFICNAME = 'ADDONE'"));
        }
    }

    [Theory]
    [InlineData("08.01.0005")]
    [InlineData("09.01.0005")]
    public void ABuildWithNoBuildOwnerSavedRunsAsTheUser(string version)
    {
        using (TestServer server = Filled(version))
        {
            // A null build owner stored on the model.
            VSConnection c = Connect(server, null);
            Assert.Equal("", c.ExecuteScript(Build, "<CONFIG></CONFIG>") ?? "");
            Assert.Equal("1", Scalar(server, "SELECT COUNT(*) FROM SYSIBM.SYSROUTINES WHERE NAME = 'ADDONE'"));
        }
    }

    [Fact]
    public void AFailedBuildReportsTheUtilitysMessages()
    {
        using (TestServer server = Filled())
        {
            VSConnection c = Connect(server);
            Assert.Equal("", c.ExecuteScript(Build, "<CONFIG></CONFIG>") ?? "");
            // The utility's messages come back as the returned string instead of an exception:
            // building the same name again, dropping a missing procedure, or a parameter with no
            // type.
            string again = c.ExecuteScript(Build, "<CONFIG></CONFIG>");
            Assert.Contains("SHOP.ADDONE already exists", again);
            string missing = c.ExecuteScript("DROP PROCEDURE SHOP.NOSUCH", "<CONFIG></CONFIG>");
            Assert.Contains("SHOP.NOSUCH does not exist", missing);
            string broken = c.ExecuteScript("CREATE PROCEDURE SHOP.BAD (IN X) LANGUAGE SQL BEGIN END", "<CONFIG></CONFIG>");
            Assert.Contains("has no name or type", broken);
        }
    }

    [Fact]
    public void ScriptsRunWithTheirOptionsAndRefreshTheWlmEnvironment()
    {
        using (TestServer server = Filled())
        {
            VSConnection c = Connect(server);
            string error;
            // The ScriptOptions comment on the first line asks for a refresh of WLMENV1; the
            // server records it as the content 1 in wlm/WLMENV1.refresh.
            c.ExecuteScript("-- <ScriptOptions WLMRefresh=\"WLMENV1\"/>\n" + Build + "\n@\n", VSTransactionOption.AutoCommit, out error);
            Assert.Null(error);
            Assert.Equal("1", File.ReadAllText(Path.Combine(server.Folder, "wlm", "WLMENV1.refresh")));
            Assert.Equal("1", Scalar(server, "SELECT COUNT(*) FROM SYSIBM.SYSROUTINES WHERE NAME = 'ADDONE'"));

            // Even with errors="off", the failing INSERT's error is still reported, and it names
            // NOSUCH.
            c.ExecuteScript("-- <ScriptOptions errors=\"off\"/>\nINSERT INTO NOSUCH.T VALUES (1)\n@\nCOMMENT ON TABLE SHOP.CUSTOMER IS 'x'\n@\n", VSTransactionOption.AutoCommit, out error);
            Assert.Contains("NOSUCH", error);
        }
    }

    [Fact]
    public void DebugModeIsSetAroundAStatementAndItsFailureIsOnlyTraced()
    {
        using (TestServer server = Filled())
        {
            VSConnection c = Connect(server);
            string error;
            server.Run("CREATE TABLE SHOP.T (A INTEGER)");
            // A config with Debug true runs the UPDATE with no error reported.
            c.ExecuteScript("UPDATE SHOP.T SET A = 1", "<ConfigMisc><Debug>true</Debug></ConfigMisc>", out error);
            Assert.Null(error);
            // SET CURRENT DEBUG MODE runs on its own and returns 0.
            Assert.Equal(0, c.CreateCommand("SET CURRENT DEBUG MODE ALLOW").ExecuteCommand());
            // A statement that fails surfaces as a VSCommandException wrapping the DB2Exception.
            Assert.IsType<DB2Exception>(Assert.Throws<VSCommandException>(() => c.CreateCommand("SELEC 1 FROM SYSIBM.SYSDUMMY1").ExecuteCommand()).InnerException);
        }
    }

    // ---- templates ----

    [Fact]
    public void NewProcedureAndUdfTemplates()
    {
        using (TestServer server = new TestServer("DB2", "09.01.0005"))
        {
            VSConnection c = Connect(server);
            // The NEWPROCEDURE and NEWUDF templates give CREATE PROCEDURE and CREATE FUNCTION
            // skeletons.
            Assert.Contains("CREATE PROCEDURE", c.GenerateScript("NEWPROCEDURE"));
            Assert.Contains("CREATE FUNCTION", c.GenerateScript("NEWUDF"));
        }
    }
}
