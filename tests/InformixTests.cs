using System;
using System.Collections.Generic;
using IBM.Data.DB2;
using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Provider.DB2.Informix;
using IBM.Data.Tools.Utilities.Common;
using Microsoft.VisualStudio.Data;
using Xunit;

/// <summary>Issue 8: an Informix connection made as the IDE makes it, its catalog and its DDL.</summary>
public class InformixTests
{
    static readonly string[] Catalog =
    {
        "INSERT INTO informix.systables (tabname, owner, tabid, ncols, tabtype) VALUES ('customer', 'shop', 100, 2, 'T')",
        "INSERT INTO informix.systables (tabname, owner, tabid, ncols, tabtype) VALUES ('orders', 'shop', 101, 2, 'T')",
        "INSERT INTO informix.syscolumns (colname, tabid, colno, coltype, collength) VALUES ('id', 100, 1, 262, 4)",
        "INSERT INTO informix.syscolumns (colname, tabid, colno, coltype, collength) VALUES ('name', 100, 2, 13, 40)",
        "INSERT INTO informix.sysusers (username, usertype) VALUES ('alice', 'C')"
    };

    static TestServer Filled(string version)
    {
        TestServer server = new TestServer("IDS/UNIX64", version);
        server.Run(Catalog);
        return server;
    }

    /// <summary>The provider's connection on the server; the DB2Connection stays open.</summary>
    static VSConnection Connect(TestServer server)
    {
        IfxVSProvider provider = new IfxVSProvider();
        provider.SignUpFeatureList();
        DB2Connection connection = new DB2Connection(server.ConnectionString("informix"));
        connection.Open();
        return provider.CreateConnection(connection);
    }

    static List<string> Read(DataReader reader, string column)
    {
        List<string> values = new List<string>();
        while (reader.Read())
            values.Add(Convert.ToString(reader.GetItem(column)).Trim());
        return values;
    }

    static T Model<T>(VSConnection c, T routine) where T : Routine
    {
        routine.Parent = c.DataConn;
        return routine;
    }

    [Theory]
    [InlineData("11.50.0000", typeof(ProcedureIfx))]
    [InlineData("11.70.0000", typeof(ProcedureIfx1170))]
    public void J1_J3_ConnectionAndItsProcedureProvider(string version, Type procedures)
    {
        using (TestServer server = Filled(version))
        {
            VSConnection c = Connect(server);
            Assert.IsType<VSConnectionIfx>(c);
            Assert.Equal(procedures, c.ProceduresFolderProvider.GetType());
            Assert.IsType<FunctionIfx>(c.FuncFolderProvider);
            Assert.IsType<TriggerIfx>(c.TriggerObjectProvider);
            Assert.Contains("DataConnIfx", c.GetXml());
            Assert.Contains("DBPLATFORM_INFORMIX", c.GetXml());
            DataReader row = c.GetDataReaderDbObject();
            Assert.True(row.Read());
            Assert.Equal(version, Convert.ToString(row.GetItem("ServerVersion")));
        }
    }

    [Fact]
    public void J8_J9_J16_TablesColumnsAndUsers()
    {
        using (TestServer server = Filled("11.70.0000"))
        {
            VSConnection c = Connect(server);
            Assert.Equal(new[] { "customer", "orders" }, Read(c.TablesFolderProvider.GetDataReaderDbObject(), "TABNAME"));
            Assert.Equal(new[] { "id", "name" }, Read(c.TablesFolderProvider.GetDataReaderDbObjectDetails("shop", "customer"), "COLNAME"));
            Assert.Contains("alice", Read(c.PrivilegeUserObjectProvider.GetDataReaderDbObject(), "USER"));
        }
    }

    [Fact]
    public void J20_ProcedureCreateDropAndAlter()
    {
        using (TestServer server = Filled("11.50.0000"))
        {
            VSConnection c = Connect(server);
            Procedure p = Model(c, new Procedure());
            p.Name = "addone";
            p.SchemaName = "shop";
            p.ReturnsClause = "RETURNING INTEGER";
            p.RoutineModifiers = "NOT VARIANT";
            p.RoutineBody = "RETURN 1;";
            p.Comment = "adds one";
            string create = c.ProceduresFolderProvider.GetCreateDDL(p);
            Assert.StartsWith("CREATE PROCEDURE shop.", create);
            Assert.Contains("RETURNING INTEGER\r\n WITH (NOT VARIANT)\r\nRETURN 1;\r\nEND PROCEDURE \r\nDOCUMENT 'adds one'", create);

            p.SetSpecificName("addone1");
            Assert.StartsWith("DROP SPECIFIC PROCEDURE shop.addone1\r\n", c.ProceduresFolderProvider.GetDropDDL(p));

            // a changed body is dropped and created again
            Procedure changed = Model(c, new Procedure());
            changed.Name = p.Name; changed.SchemaName = p.SchemaName; changed.SetSpecificName("addone1");
            changed.ReturnsClause = p.ReturnsClause; changed.RoutineModifiers = p.RoutineModifiers;
            changed.RoutineBody = "RETURN 2;";
            string alter = c.ProceduresFolderProvider.GetAlterDDL(p, changed);
            Assert.Contains("DROP SPECIFIC PROCEDURE shop.addone1", alter);
            Assert.Contains("RETURN 2;", alter);
        }
    }

    [Fact]
    public void J36_ProcedureOn1170SetsTheDebugMode()
    {
        using (TestServer server = Filled("11.70.0000"))
        {
            VSConnection c = Connect(server);
            Procedure p = Model(c, new Procedure());
            p.Name = "noop";
            p.SchemaName = "shop";
            p.RoutineBody = "RETURN;";
            Assert.StartsWith("SET ENVIRONMENT DEBUGMODE 'ON'", c.ProceduresFolderProvider.GetCreateDDL(p));
            p.DebugModeOption = Routine.DebugModeOptions.DisableDebugMode;
            Assert.StartsWith("SET ENVIRONMENT DEBUGMODE 'OFF'", c.ProceduresFolderProvider.GetCreateDDL(p));

            // no name: the errors come with the DDL
            p.Name = "";
            VSCreateDDLException e = Assert.Throws<VSCreateDDLException>(() => c.ProceduresFolderProvider.GetCreateDDL(p));
            Assert.Contains("CREATE PROCEDURE", e.DDL);
        }
    }

    [Fact]
    public void J20_FunctionCreateWithItsReturningClause()
    {
        using (TestServer server = Filled("11.50.0000"))
        {
            VSConnection c = Connect(server);
            UserDefinedFunction f = Model(c, new UserDefinedFunction());
            f.Name = "half";
            f.SchemaName = "shop";
            f.RoutineBody = "RETURN 1.5;";
            ProcedureParam result = new ProcedureParam();
            result.DataTypeStyle = CNLS.loadString("IDS_PARAM_SPECIFY_DTYPE_SQL");
            result.TypeName = "DECIMAL";
            result.Length = 8;
            result.Scale = 2;
            f.ReturnColumns.Add(1, result);
            string create = c.FuncFolderProvider.GetCreateDDL(f);
            Assert.StartsWith("CREATE FUNCTION shop.", create);
            Assert.Contains("RETURNING DECIMAL(8,2)\r\n", create);
            Assert.Equal("RETURNING DECIMAL(8,2)", f.ReturnsClause);
            Assert.StartsWith("DROP FUNCTION shop.", c.FuncFolderProvider.GetDropDDL(f));
        }
    }

    [Fact]
    public void J23_J24_TriggerAndForeignKeyClauses()
    {
        using (TestServer server = Filled("11.50.0000"))
        {
            VSConnection c = Connect(server);
            Trigger t = new Trigger();
            t.Name = "trg";
            t.SchemaName = "shop";
            t.SetTableSchema("shop");
            t.SetTableName("orders");
            t.SetEvent(CNLS.loadString("TRIG_VIEW_TRIGGER_EVENT_INSERT"));
            t.SetNewRow("n");
            t.SetTriggerText("FOR EACH ROW (INSERT INTO shop.log VALUES (n.id))");
            string create = c.TriggerObjectProvider.GetCreateDDL(t);
            Assert.Contains("INSERT ON ", create);
            Assert.Contains("REFERENCING NEW AS n", create);
            Assert.Contains("FOR EACH ROW (INSERT INTO shop.log VALUES (n.id))", create);
            Assert.StartsWith("DROP TRIGGER ", c.TriggerObjectProvider.GetDropDDL(t));

            ForeignKey fk = new ForeignKey();
            fk.Name = "fk_cust";
            fk.AddColumn("custid");
            fk.SetRefSchema("shop");
            fk.SetRefTableName("customer");
            fk.AddRefColumn("id");
            fk.SetDeleteAction("CASCADE");
            string clause = c.ForeignKeysObjectProvider.GetCreateDDL(fk);
            Assert.Contains("FOREIGN KEY (custid)", clause);
            Assert.Contains("REFERENCES shop.customer (id)", clause);
            Assert.Contains("ON DELETE CASCADE", clause);
            Assert.Contains("CONSTRAINT fk_cust", clause);
        }
    }
}
