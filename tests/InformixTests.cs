/*
 * Drives the Informix provider end to end against a TestServer seeded with a small catalog. The
 * catalog holds a shop schema with two tables and a view, their columns, indexes, constraints, a
 * trigger, a user, a group, table and routine privileges, and routines including an overloaded
 * function. Each test creates a new server at a given version and connects through IfxVSProvider.
 * It then reads objects back through the connection's folder and object providers, or builds model
 * objects and checks the DDL the providers generate, often running that DDL and reading the
 * catalog again. The version decides which procedure provider is used, and with it the debug-mode
 * and alter behaviour.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IBM.Data.DB2;
using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Provider.DB2.Informix;
using IBM.Data.Tools.Utilities.Common;
using Microsoft.VisualStudio.Data;
using Xunit;
using static TestServer;

/// <summary>An Informix connection made as the IDE makes it, its catalog and its DDL.</summary>
public class InformixTests
{
    /// <summary>
    /// Rows go straight into the system tables, so their ids must agree: tabid 100 is customer, 101
    /// is orders and 102 is the view rich. Constraint 1 is customer's primary key on index '
    /// 100_1', leading space included, and constraint 2 references it from orders. The view text is
    /// split over two rows inserted out of seqno order, and trigger 1's body is split by datakey.
    /// The last row grants execute on bump by looking up its procid.
    /// </summary>
    static readonly string[] Catalog =
    {
        "INSERT INTO informix.systables (tabname, owner, tabid, ncols, tabtype) VALUES ('customer', 'shop', 100, 2, 'T')",
        "INSERT INTO informix.systables (tabname, owner, tabid, ncols, tabtype) VALUES ('orders', 'shop', 101, 2, 'T')",
        "INSERT INTO informix.syscolumns (colname, tabid, colno, coltype, collength) VALUES ('id', 100, 1, 262, 4)",
        "INSERT INTO informix.syscolumns (colname, tabid, colno, coltype, collength) VALUES ('name', 100, 2, 13, 40)",
        "INSERT INTO informix.sysusers (username, usertype) VALUES ('alice', 'C')",
        "INSERT INTO informix.sysusers (username, usertype) VALUES ('clerks', 'G')",
        "INSERT INTO informix.systables (tabname, owner, tabid, ncols, tabtype) VALUES ('rich', 'shop', 102, 1, 'V')",
        "INSERT INTO informix.syscolumns (colname, tabid, colno, coltype, collength) VALUES ('name', 102, 1, 13, 40)",
        "INSERT INTO informix.sysviews (tabid, seqno, viewtext) VALUES (102, 1, 'from \"shop\".customer x0 where (x0.id > 100 ) ; ')",
        "INSERT INTO informix.sysviews (tabid, seqno, viewtext) VALUES (102, 0, 'create view \"shop\".rich (name) as select x0.name ')",
        "INSERT INTO informix.syscolumns (colname, tabid, colno, coltype, collength) VALUES ('orderno', 101, 1, 258, 4)",
        "INSERT INTO informix.syscolumns (colname, tabid, colno, coltype, collength) VALUES ('custid', 101, 2, 2, 4)",
        "INSERT INTO informix.sysindexes (idxname, owner, tabid, idxtype, clustered, part1) VALUES (' 100_1', 'shop', 100, 'U', ' ', 1)",
        "INSERT INTO informix.sysindexes (idxname, owner, tabid, idxtype, clustered, part1) VALUES ('ix_cust', 'shop', 101, 'D', ' ', 2)",
        "INSERT INTO informix.sysconstraints (constrid, constrname, owner, tabid, constrtype, idxname) VALUES (1, 'pk_customer', 'shop', 100, 'P', ' 100_1')",
        "INSERT INTO informix.sysconstraints (constrid, constrname, owner, tabid, constrtype, idxname) VALUES (2, 'fk_cust', 'shop', 101, 'R', 'ix_cust')",
        "INSERT INTO informix.sysconstraints (constrid, constrname, owner, tabid, constrtype) VALUES (3, 'ck_id', 'shop', 100, 'C')",
        "INSERT INTO informix.sysreferences (constrid, \"primary\", ptabid, updrule, delrule) VALUES (2, 1, 100, 'R', 'C')",
        "INSERT INTO informix.syschecks (constrid, type, seqno, checktext) VALUES (3, 'T', 0, '(id > 0 )')",
        "INSERT INTO informix.systriggers (trigid, trigname, owner, tabid, event, new) VALUES (1, 'tr_orders', 'shop', 101, 'I', 'n')",
        "INSERT INTO informix.systrigbody (trigid, datakey, seqno, data) VALUES (1, 'D', 0, 'create trigger \"shop\".tr_orders insert on \"shop\".orders referencing new as n')",
        "INSERT INTO informix.systrigbody (trigid, datakey, seqno, data) VALUES (1, 'A', 0, ' for each row (delete from \"shop\".log )')",
        "INSERT INTO informix.sysroutinelangs (langid, langname) VALUES (2, 'SPL')",
        "INSERT INTO informix.systabauth (grantor, grantee, tabid, tabauth) VALUES ('shop', 'alice', 100, 's--idx---')",
        "CREATE PROCEDURE shop.bump(pct DECIMAL(5,2), OUT total INTEGER) LET total = 1; END PROCEDURE DOCUMENT 'bumps'",
        "CREATE FUNCTION shop.half(x INTEGER) RETURNING DECIMAL(8,2) AS h RETURN x / 2; END FUNCTION",
        "CREATE FUNCTION shop.half(x FLOAT) RETURNING FLOAT RETURN x / 2; END FUNCTION",
        "INSERT INTO informix.sysprocauth (grantor, grantee, procid, procauth) SELECT 'shop', 'alice', procid, 'e' FROM informix.sysprocedures WHERE procname = 'bump'"
    };

    /// <summary>
    /// Creates a server for platform IDS/UNIX64 at the given version and runs the whole catalog on
    /// it; callers dispose it through using.
    /// </summary>
    static TestServer Filled(string version)
    {
        TestServer server = new TestServer("IDS/UNIX64", version);
        server.Run(Catalog);
        return server;
    }

    /// <summary>The provider's connection on the server; the DB2Connection stays open.</summary>
    static VSConnection Connect(TestServer server)
    {
        // Goes through IfxVSProvider, so the connection object and its folder providers are the
        // Informix ones, as ConnectionAndItsProcedureProvider checks.
        return server.Connect(new IfxVSProvider(), "informix");
    }

    /// <summary>
    /// Sets the routine's Parent to the connection's DataConn and returns the same object, so a
    /// routine can be made and attached in one expression.
    /// </summary>
    static T Model<T>(VSConnection c, T routine) where T : Routine
    {
        routine.Parent = c.DataConn;
        return routine;
    }

    /// <summary>
    /// Version 11.50 gets ProcedureIfx and 11.70 gets ProcedureIfx1170. The function and trigger
    /// providers and the connection XML are the same for both, and the connection's own reader
    /// reports the server version in its first row.
    /// </summary>
    [Theory]
    [InlineData("11.50.0000", typeof(ProcedureIfx))]
    [InlineData("11.70.0000", typeof(ProcedureIfx1170))]
    public void ConnectionAndItsProcedureProvider(string version, Type procedures)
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
    public void TablesColumnsAndUsers()
    {
        using (TestServer server = Filled("11.70.0000"))
        {
            VSConnection c = Connect(server);
            // Only the two tables are listed, so rich, which has tabtype V, is left out. Details
            // for shop.customer list its two columns.
            Assert.Equal(new[] { "customer", "orders" }, Read(c.TablesFolderProvider.GetDataReaderDbObject(), "TABNAME"));
            Assert.Equal(new[] { "id", "name" }, Read(c.TablesFolderProvider.GetDataReaderDbObjectDetails("shop", "customer"), "COLNAME"));
            Assert.Contains("alice", Read(c.PrivilegeUserObjectProvider.GetDataReaderDbObject(), "USER"));
        }
    }

    [Fact]
    public void ProcedureCreateDropAndAlter()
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
            // Parameter sizes become part of their types: MONEY with length 10 and scale 2 is
            // written MONEY(10, 2), and LVARCHAR with 200 is written LVARCHAR(200).
            p.AddParameter(new ProcedureParam { Name = "amt", TypeName = "MONEY", Length = 10, Scale = 2 });
            p.AddParameter(new ProcedureParam { Name = "note", TypeName = "LVARCHAR", Length = 200 });
            string create = c.ProceduresFolderProvider.GetCreateDDL(p);
            Assert.StartsWith("CREATE PROCEDURE shop.", create);
            Assert.Contains("(amt MONEY(10, 2), note LVARCHAR(200))", create);
            // a procedure named by its signature, as the explorer lists it, is created under its name
            p.Name = "addone(money, lvarchar)";
            Assert.Contains("shop.\"addone\" (amt", c.ProceduresFolderProvider.GetCreateDDL(p));
            p.Name = "addone";
            // This is checked on the DDL built before the rename. The returning clause, WITH
            // (modifiers), body, END PROCEDURE and DOCUMENT each stand on their own CRLF-separated
            // line.
            Assert.Contains("RETURNING INTEGER\r\n WITH (NOT VARIANT)\r\nRETURN 1;\r\nEND PROCEDURE \r\nDOCUMENT 'adds one'", create);
            // an apostrophe in the comment or the listing file stays inside its literal
            p.Comment = "O'Brien's";
            p.ListingFileName = "/tmp/o'brien.lst";
            // Each apostrophe is doubled inside the DOCUMENT and WITH LISTING IN literals. Both
            // values are then reset so later DDL does not carry them.
            Assert.Contains("DOCUMENT 'O''Brien''s'\r\nWITH LISTING IN '/tmp/o''brien.lst'\r\n", c.ProceduresFolderProvider.GetCreateDDL(p));
            p.Comment = "adds one";
            p.ListingFileName = null;

            // With a specific name set, the drop names the specific routine rather than the
            // overloaded name.
            p.SetSpecificName("addone1");
            Assert.StartsWith("DROP SPECIFIC PROCEDURE shop.addone1\r\n", c.ProceduresFolderProvider.GetDropDDL(p));

            // a changed body is dropped and created again
            Procedure changed = Model(c, new Procedure());
            changed.Name = p.Name; changed.SchemaName = p.SchemaName; changed.SetSpecificName("addone1");
            changed.ReturnsClause = p.ReturnsClause; changed.RoutineModifiers = p.RoutineModifiers;
            changed.RoutineBody = "RETURN 2;";
            // Name, schema, specific name, returns clause and modifiers match p, so the body is
            // the only difference the alter has to act on.
            string alter = c.ProceduresFolderProvider.GetAlterDDL(p, changed);
            Assert.Contains("DROP SPECIFIC PROCEDURE shop.addone1", alter);
            Assert.Contains("RETURN 2;", alter);
        }
    }

    [Fact]
    public void ProcedureOn1170SetsTheDebugMode()
    {
        using (TestServer server = Filled("11.70.0000"))
        {
            VSConnection c = Connect(server);
            Procedure p = Model(c, new Procedure());
            p.Name = "noop";
            p.SchemaName = "shop";
            p.RoutineBody = "RETURN;";
            // On 11.70 the create DDL begins by setting the debug mode: ON by default, and OFF
            // once DisableDebugMode is chosen.
            Assert.StartsWith("SET ENVIRONMENT DEBUGMODE 'ON'", c.ProceduresFolderProvider.GetCreateDDL(p));
            p.DebugModeOption = Routine.DebugModeOptions.DisableDebugMode;
            Assert.StartsWith("SET ENVIRONMENT DEBUGMODE 'OFF'", c.ProceduresFolderProvider.GetCreateDDL(p));

            // no name: the errors come with the DDL
            p.Name = "";
            // The exception carries the DDL it produced in its DDL property, so a caller can still
            // show the statement next to the errors.
            VSCreateDDLException e = Assert.Throws<VSCreateDDLException>(() => c.ProceduresFolderProvider.GetCreateDDL(p));
            Assert.Contains("CREATE PROCEDURE", e.DDL);
        }
    }

    [Fact]
    public void FunctionCreateWithItsReturningClause()
    {
        using (TestServer server = Filled("11.50.0000"))
        {
            VSConnection c = Connect(server);
            UserDefinedFunction f = Model(c, new UserDefinedFunction());
            f.Name = "half";
            f.SchemaName = "shop";
            f.RoutineBody = "RETURN 1.5;";
            // The returned value is a ProcedureParam keyed 1 in ReturnColumns, with its style set
            // to the localized text for an SQL type. DECIMAL with length 8 and scale 2 prints as
            // DECIMAL(8,2), without the space that parameter sizes get.
            ProcedureParam result = new ProcedureParam();
            result.DataTypeStyle = CNLS.loadString("IDS_PARAM_SPECIFY_DTYPE_SQL");
            result.TypeName = "DECIMAL";
            result.Length = 8;
            result.Scale = 2;
            f.ReturnColumns.Add(1, result);
            string create = c.FuncFolderProvider.GetCreateDDL(f);
            Assert.StartsWith("CREATE FUNCTION shop.", create);
            Assert.Contains("RETURNING DECIMAL(8,2)\r\n", create);
            // Building the create DDL also stores the clause in the function's ReturnsClause.
            Assert.Equal("RETURNING DECIMAL(8,2)", f.ReturnsClause);
            Assert.StartsWith("DROP FUNCTION shop.", c.FuncFolderProvider.GetDropDDL(f));
        }
    }

    [Fact]
    public void TriggerAndForeignKeyClauses()
    {
        using (TestServer server = Filled("11.50.0000"))
        {
            VSConnection c = Connect(server);
            Trigger t = new Trigger();
            t.Name = "trg";
            t.SchemaName = "shop";
            t.SetTableSchema("shop");
            t.SetTableName("orders");
            // The event is set by its localized display text and comes out in the DDL as INSERT
            // ON.
            t.SetEvent(CNLS.loadString("TRIG_VIEW_TRIGGER_EVENT_INSERT"));
            t.SetNewRow("n");
            t.SetTriggerText("FOR EACH ROW (INSERT INTO shop.log VALUES (n.id))");
            string create = c.TriggerObjectProvider.GetCreateDDL(t);
            Assert.Contains("INSERT ON ", create);
            Assert.Contains("REFERENCING NEW AS n", create);
            Assert.Contains("FOR EACH ROW (INSERT INTO shop.log VALUES (n.id))", create);
            Assert.StartsWith("DROP TRIGGER ", c.TriggerObjectProvider.GetDropDDL(t));
            // the stand-in records the trigger, drops it, and fails on a table that is not there
            server.Run(create);
            // Running the DDL adds trg beside tr_orders from the catalog, and after the drop only
            // tr_orders is left.
            Assert.Contains("trg", Read(c.TriggerObjectProvider.GetDataReaderDbObjectDetails("shop", "orders"), "TRIGNAME"));
            server.Run(c.TriggerObjectProvider.GetDropDDL(t));
            Assert.Equal(new[] { "tr_orders" }, Read(c.TriggerObjectProvider.GetDataReaderDbObjectDetails("shop", "orders"), "TRIGNAME"));
            t.SetTableName("nosuch");
            Assert.Equal("42S02", Assert.Throws<DB2Exception>(() => server.Run(c.TriggerObjectProvider.GetCreateDDL(t))).SqlState);

            ForeignKey fk = new ForeignKey();
            fk.Name = "fk_cust";
            fk.AddColumn("custid");
            fk.SetRefSchema("shop");
            fk.SetRefTableName("customer");
            fk.AddRefColumn("id");
            fk.SetDeleteAction("CASCADE");
            // For a foreign key the provider produces a clause rather than a whole statement. The
            // clause carries the constraint name, the columns, the referenced table and columns,
            // and the delete action. The drop source is only an SQL comment line followed by the @
            // terminator.
            string clause = c.ForeignKeysObjectProvider.GetCreateDDL(fk);
            Assert.Contains("FOREIGN KEY (custid)", clause);
            Assert.Contains("REFERENCES shop.customer (id)", clause);
            Assert.Contains("ON DELETE CASCADE", clause);
            Assert.Contains("CONSTRAINT fk_cust", clause);
            Assert.Equal("-- DROP FOREIGN KEY fk_cust\r\n@\r\n", c.ForeignKeysObjectProvider.GetDropSource(fk));
            // a changed key that names no referenced table is refused, not dropped without its ADD
            ForeignKey changed = new ForeignKey { Name = "fk_cust", OriginalName = "fk_cust", ActionFlag = ForeignKey.ACTION_FLAG.MODIFIED.ToString() };
            changed.AddColumn("custid");
            changed.SetRefSchema("shop");
            changed.AddRefColumn("id");
            // A modified key with a referenced schema and column but no referenced table name
            // makes GetAlterDDL throw VSCreateDDLException.
            Assert.Throws<VSCreateDDLException>(() => c.ForeignKeysObjectProvider.GetAlterDDL(fk, changed));
            // the clause in the table's ALTER TABLE, as the designer sends it, after the old key is dropped
            server.Run("ALTER TABLE shop.orders DROP CONSTRAINT fk_cust");
            Assert.Empty(Read(c.ForeignKeysObjectProvider.GetDataReaderDbObjectDetails("shop", "orders"), "CONSTNAME"));
            server.Run("ALTER TABLE shop.orders ADD CONSTRAINT" + clause);
            // Rows trims every value, so the delete rule reads C as stored in sysreferences, and
            // the key maps custid to customer's id.
            Assert.Equal(new[] { "fk_cust|custid|id|C" }, Rows(c.ForeignKeysObjectProvider.GetDataReaderDbObjectDetails("shop", "orders"))
                .Select(r => r["CONSTNAME"] + "|" + r["FKCOLUMN_NAME"] + "|" + r["PKCOLUMN_NAME"] + "|" + r["DELETE_RULE"]).ToArray());
        }
    }

    /// <summary>
    /// Runs the query on a plain DB2Connection outside the provider and joins each row's values
    /// with a bar, so catalog rows compare as strings such as alice|E. The caller opens the
    /// connection first.
    /// </summary>
    static List<string> Rows(DB2Connection db, string sql)
    {
        List<string> rows = new List<string>();
        DB2Command command = db.CreateCommand();
        command.CommandText = sql;
        using (System.Data.IDataReader reader = command.ExecuteReader())
            while (reader.Read())
            {
                object[] values = new object[reader.FieldCount];
                reader.GetValues(values);
                rows.Add(string.Join("|", values));
            }
        return rows;
    }

    [Theory]
    [InlineData("11.50.0000")]
    [InlineData("11.70.0000")]
    public void BrowseViewsKeysTriggersRoutinesAndPrivileges(string version)
    {
        using (TestServer server = Filled(version))
        {
            VSConnection c = Connect(server);
            // The listed view text is the two sysviews rows joined in seqno order, so seqno 0's
            // create comes first even though it was inserted second. The listing's TEXT ends at
            // the semicolon, while GetSource returns the same text with one trailing space.
            const string text = "create view \"shop\".rich (name) as select x0.name from \"shop\".customer x0 where (x0.id > 100 ) ;";
            Assert.Equal(new[] { text }, Read(c.ViewsFolderProvider.GetDataReaderDbObject(), "TEXT"));
            Assert.Equal(text + " ", c.ViewsFolderProvider.GetSource("shop", "rich"));
            Assert.Equal(new[] { "name" }, Read(c.ViewsFolderProvider.GetDataReaderDbObjectDetails("shop", "rich"), "COLNAME"));
            // Indexes, primary keys, foreign keys and check constraints are read per table; the
            // check text comes from the syschecks row.
            Assert.Contains("ix_cust", Read(c.IndexObjectProvider.GetDataReaderDbObjectDetails("shop", "orders"), "INDNAME"));
            Assert.Equal(new[] { "pk_customer" }, Read(c.PrimaryKeysObjectProvider.GetDataReaderDbObjectDetails("shop", "customer"), "CONSTNAME"));
            Assert.Equal(new[] { "customer" }, Read(c.ForeignKeysObjectProvider.GetDataReaderDbObjectDetails("shop", "orders"), "REFTABNAME"));
            Assert.Equal(new[] { "(id > 0 )" }, Read(c.ConstraintsObjectProvider.GetDataReaderDbObjectDetails("shop", "customer"), "TEXT"));
            // The trigger text is its D body row followed directly by its A row.
            Assert.Equal(new[] { "create trigger \"shop\".tr_orders insert on \"shop\".orders referencing new as n for each row (delete from \"shop\".log )" },
                Read(c.TriggerObjectProvider.GetDataReaderDbObjectDetails("shop", "orders"), "TEXT"));

            // routines: the list with signatures, one overload, its parameters, return values and source
            // a row per grantee, as the list's outer join on sysprocauth gives them (public and alice)
            Assert.Equal(new[] { "bump(decimal,out integer)", "bump(decimal,out integer)" }, Read(c.ProceduresFolderProvider.GetDataReaderDbObject(), "SIGNATURE"));
            // Both half overloads appear, told apart by their signatures, and are sorted before
            // comparing so the listing order does not matter.
            Assert.Equal(new[] { "half(float)", "half(integer)" }, Read(c.FuncFolderProvider.GetDataReaderDbObject(), "SIGNATURE").OrderBy(s => s));
            // REMARKS carries the DOCUMENT text, repeated on each grantee row.
            Assert.Equal(new[] { "bumps", "bumps" }, Read(c.ProceduresFolderProvider.GetDataReaderDbObject(), "REMARKS"));
            // Parameter rows give name, type, length, scale and mode. The INTEGER's length is
            // replaced by 0 before comparing, so only the DECIMAL's 5 and 2 are checked, and the
            // OUT parameter reports mode OUT.
            Assert.Equal(new[] { "pct DECIMAL 5 2 IN", "total INTEGER 0 0 OUT" },
                Rows(c.ProceduresFolderProvider.GetDataReaderDbObjectDetails("shop", "bump(decimal,out integer)")).Select(r => r["PARMNAME"] + " " + r["TYPENAME"].ToString().ToUpper() + " "
                    + (r["TYPENAME"].ToString() == "INTEGER" || r["TYPENAME"].ToString() == "integer" ? "0" : r["LENGTH"]) + " " + r["SCALE"] + " " + r["PARM_MODE"]).ToArray());
            // For a function, the details add the return value as a row with ROWTYPE R, named h
            // from the AS clause, after the parameter rows.
            Assert.Equal(new[] { "x integer IN", "h DECIMAL R" }, Rows(c.FuncFolderProvider.GetDataReaderDbObjectDetails("shop", "half(integer)"))
                .Select(r => (r["PARMNAME"] + " " + r["TYPENAME"] + " " + r["ROWTYPE"]).Trim()).ToArray());
            // GetSource takes the signature and returns the routine text as it was created.
            Assert.StartsWith("CREATE PROCEDURE shop.bump(", c.ProceduresFolderProvider.GetSource("shop", "bump(decimal,out integer)"));
            Assert.EndsWith("RETURN x / 2; END FUNCTION", c.FuncFolderProvider.GetSource("shop", "half(float)"));

            // users, roles and the privileges held on a table and a procedure
            Assert.Equal(new[] { "clerks" }, Read(c.PrivilegeGroupObjectProvider.GetDataReaderDbObject(), "GROUP"));
            // The SELECT column holds the raw tabauth string of alice's row in the catalog.
            Assert.Equal(new[] { "s--idx---" }, Read(c.PrivilegeTableObjectProvider.GetDataReaderDbObjectDetails("shop", "customer"), "SELECT"));
            // Alice's execute grant was inserted into sysprocauth by the catalog.
            Assert.Contains("alice", Read(c.PrivilegeRoutineObjectProvider.GetDataReaderDbObjectDetails("shop", "bump(decimal,out integer)"), "GRANTEE"));

            // a decimal parameter whose name also stands inside an earlier word of the routine text
            server.Run("CREATE FUNCTION shop.rate(r DECIMAL(6,3)) RETURNING INTEGER RETURN 1; END FUNCTION");
            // The return row is filtered out, so only the parameter r is compared: it must report
            // length 6 and scale 3.
            Assert.Equal(new[] { "r 6 3 IN" }, Rows(c.FuncFolderProvider.GetDataReaderDbObjectDetails("shop", "rate(decimal)"))
                .Where(r => r["ROWTYPE"].ToString() != "R").Select(r => r["PARMNAME"] + " " + r["LENGTH"] + " " + r["SCALE"] + " " + r["ROWTYPE"]).ToArray());
            // a parameter of a plain character type
            server.Run("CREATE PROCEDURE shop.tag(code CHAR(4)) LET code = 'x'; END PROCEDURE");
            // The CHAR(4) parameter reports length 4, while the signature used to look it up lists
            // the type as char with no size.
            Assert.Equal(new[] { "code CHAR 4 IN" }, Rows(c.ProceduresFolderProvider.GetDataReaderDbObjectDetails("shop", "tag(char)"))
                .Select(r => r["PARMNAME"] + " " + r["TYPENAME"].ToString().ToUpper() + " " + r["LENGTH"] + " " + r["PARM_MODE"]).ToArray());
            // a signature whose types carry a size is split into its name and its whole type list
            Assert.Equal(new[] { "tag", "char(4),integer" }, ((ProcedureIfx)c.ProceduresFolderProvider).getProcNameParamTypes("tag(char(4),integer)"));
            // The routine-privilege provider and the function provider split a signature the same
            // way: into the name before the outer parentheses and the whole text inside them,
            // commas within sizes included.
            Assert.Equal(new[] { "tag", "char(4),integer" }, ((PrivilegeRoutineIfx)c.PrivilegeRoutineObjectProvider).getProcNameParamTypes("tag(char(4),integer)"));
            Assert.Equal(new[] { "rate", "decimal(6,3)" }, ((FunctionIfx)c.FuncFolderProvider).getFuncNameParamTypes("rate(decimal(6,3))"));

            // with no filter set the procedures are listed all the same
            c.ProceduresFolderProvider.Filter = null;
            // Even with a null Filter, the listing includes tag, created above.
            Assert.Contains("tag(char)", Read(c.ProceduresFolderProvider.GetDataReaderDbObject(), "SIGNATURE"));
        }
    }

    /// <summary>
    /// Copies a provider reader into a DataTable so values can be looked up by column name. Columns
    /// are taken from the first row, so an empty reader gives an empty list. Each value becomes a
    /// trimmed string, with null and DBNull turned into empty strings.
    /// </summary>
    static List<System.Data.DataRow> Rows(DataReader reader)
    {
        System.Data.DataTable table = new System.Data.DataTable();
        while (reader.Read())
        {
            if (table.Columns.Count == 0)
                for (int i = 0; i < reader.ItemCount; i++)
                    table.Columns.Add(reader.GetName(i));
            object[] values = new object[reader.ItemCount];
            for (int i = 0; i < reader.ItemCount; i++)
                values[i] = Convert.ToString(reader.GetItem(i)).Trim();
            table.Rows.Add(values);
        }
        return table.Rows.Cast<System.Data.DataRow>().ToList();
    }

    [Fact]
    public void AlterInPlaceGrantsAndScriptTemplates()
    {
        using (TestServer server = Filled("11.70.0000"))
        {
            VSConnection c = Connect(server);
            // only the modifiers changed: ALTER PROCEDURE in place on 11.70
            Procedure before = Model(c, new Procedure()), after = Model(c, new Procedure());
            foreach (Procedure p in new[] { before, after })
            {
                p.Name = "bump"; p.SchemaName = "shop"; p.RoutineBody = "LET total = 1;"; p.SetSpecificName("bump");
            }
            before.RoutineModifiers = "NOT VARIANT";
            after.RoutineModifiers = "VARIANT";
            string alter = c.ProceduresFolderProvider.GetAlterDDL(before, after);
            Assert.Contains("ALTER PROCEDURE shop.bump\r\n WITH (MODIFY VARIANT)", alter);
            Assert.DoesNotContain("DROP", alter);
            // ExecuteScript is expected to return an empty string for this script. Afterwards, the
            // deep details of bump report its routine modifier as true.
            Assert.Equal("", c.ExecuteScript(alter, null));
            Assert.Contains("<ROUTINE_MODIFIER>true</ROUTINE_MODIFIER>", c.ProceduresFolderProvider.GetXmlDbObjectDetailsDeep("shop", "bump(decimal,out integer)"));

            // nothing but privileges changed: grants only
            after.RoutineModifiers = "NOT VARIANT";
            // The grantee is marked NEW and given EXECUTE with the localized yes text. With the
            // modifiers equal again, the alter is only the GRANT on the specific procedure and
            // contains no CREATE.
            Privilege alice = new Privilege { Grantee = "alice", GranteeType = "U", ActionFlag = "NEW" };
            alice.Privileges.Add("EXECUTE", CNLS.loadString("PRIVILEGE_YES"));
            after.ListOfPrivileges.Add(alice);
            string grants = c.ProceduresFolderProvider.GetAlterDDL(before, after);
            Assert.EndsWith("GRANT EXECUTE ON SPECIFIC PROCEDURE shop.bump TO \"alice\"", grants);
            Assert.DoesNotContain("CREATE", grants);
            // the modifiers and the privileges changed: the ALTER and then the grant
            after.RoutineModifiers = "VARIANT";
            // With both changes, the ALTER comes first, then the @ terminator, then the GRANT,
            // separated by CRLFs.
            string both = c.ProceduresFolderProvider.GetAlterDDL(before, after);
            Assert.Contains("WITH (MODIFY VARIANT)\r\n\r\n@\r\nGRANT EXECUTE ON SPECIFIC PROCEDURE shop.bump TO \"alice\"\r\n@", both);

            // the IDS templates of the new-object scripts
            foreach (string type in new[] { "NEWINDEX", "NEWPROCEDURE", "NEWQUERY", "NEWSCRIPT", "NEWTABLE", "NEWTRIGGER", "NEWUDF", "NEWVIEW" })
            {
                // Each listed script type is supported and yields a non-empty template, while
                // NEWSEQUENCE is not supported.
                Assert.True(c.SupportsScriptType(type));
                Assert.False(string.IsNullOrEmpty(c.GenerateScript(type)), type);
            }
            Assert.Contains("CREATE PROCEDURE", c.GenerateScript("NEWPROCEDURE").ToUpper());
            Assert.False(c.SupportsScriptType("NEWSEQUENCE"));
        }
    }

    [Fact]
    public void OnIds1150AProcedureAsTheCatalogHoldsItIsAlteredInPlace()
    {
        using (TestServer server = Filled("11.50.0000"))
        {
            VSConnection c = Connect(server);
            // the original and its copy in the designer, both from the catalog's row; only the modifiers changed
            string bump = Read(c.ProceduresFolderProvider.GetDataReaderDbObject(), "SIGNATURE").First(s => s.StartsWith("bump"));
            Procedure before = Model(c, new Procedure()), after = Model(c, new Procedure());
            string row = c.ProceduresFolderProvider.GetXmlDbObjectDetailsDeep("shop", bump);
            before.SetXML(row);
            after.SetXML(row);
            after.RoutineModifiers = "HANDLESNULLS";
            // On 11.50 this alter also stays in place, as an ALTER PROCEDURE ending with the
            // HANDLESNULLS modifier and no DROP.
            string alter = c.ProceduresFolderProvider.GetAlterDDL(before, after);
            Assert.Contains("ALTER PROCEDURE shop.bump", alter);
            Assert.Contains("HANDLESNULLS)", alter);
            Assert.DoesNotContain("DROP", alter);
            // with a grant besides, the grant follows the ALTER
            Privilege alice = new Privilege { Grantee = "alice", GranteeType = "U", ActionFlag = "NEW" };
            alice.Privileges.Add("EXECUTE", CNLS.loadString("PRIVILEGE_YES"));
            after.ListOfPrivileges.Add(alice);
            // Adding a grant keeps the ALTER and appends the GRANT after the @ terminator.
            Assert.Contains("HANDLESNULLS)\r\n\r\n@\r\nGRANT EXECUTE ON ", c.ProceduresFolderProvider.GetAlterDDL(before, after));
        }
    }

    [Theory]
    [InlineData("11.50.0000")]
    [InlineData("11.70.0000")]
    public void AProcedureAlterThatCannotReachTheServerIsRefused(string version)
    {
        using (TestServer server = Filled(version))
        {
            VSConnection c = Connect(server);
            Procedure before = Model(c, new Procedure()), after = Model(c, new Procedure());
            foreach (Procedure p in new[] { before, after })
            {
                p.Name = "bump"; p.SchemaName = "shop"; p.RoutineBody = "LET total = 1;"; p.SetSpecificName("bump");
            }
            before.RoutineModifiers = "NOT VARIANT";
            after.RoutineModifiers = "VARIANT";
            // the connection was closed and the server is gone: the alter fails, it is no empty script
            c.DbConnectionInst.Close();
            System.IO.File.Delete(System.IO.Path.Combine(server.Folder, "server.ini"));
            VSCreateDDLException e = Assert.Throws<VSCreateDDLException>(() => c.ProceduresFolderProvider.GetAlterDDL(before, after));
            Assert.Contains("could not be found", e.Message);
        }
    }

    [Fact]
    public void DdlRunsOnTheStandInAndGrantsAreRecorded()
    {
        // A second, plain DB2Connection on the same server reads the catalog directly, to confirm
        // what the provider's scripts did.
        using (TestServer server = Filled("11.50.0000"))
        using (DB2Connection db = new DB2Connection(server.ConnectionString()))
        {
            VSConnection c = Connect(server);
            db.Open();
            // a function created with a grant, its SPL body run whole
            UserDefinedFunction f = Model(c, new UserDefinedFunction());
            // The specific name third_int is what the catalog queries below filter on. The EXECUTE
            // privilege uses the localized grant text, and the catalog then shows alice|E.
            f.Name = "third"; f.SchemaName = "shop"; f.SetSpecificName("third_int");
            f.AddParameter(new ProcedureParam { Name = "x", TypeName = "INTEGER" });
            f.ReturnColumns.Add(1, new ProcedureParam { DataTypeStyle = CNLS.loadString("IDS_PARAM_SPECIFY_DTYPE_SQL"), TypeName = "INTEGER" });
            f.RoutineBody = "DEFINE y INTEGER;\r\nLET y = x / 3;\r\nRETURN y;";
            Privilege alice = new Privilege { Grantee = "alice", GranteeType = "U", ActionFlag = "NEW" };
            alice.Privileges.Add("EXECUTE", CNLS.loadString("PRIVILEGE_GRANT"));
            f.ListOfPrivileges.Add(alice);
            // The whole create script, grant included, runs through one ExecuteScript call, and
            // the sysprocbody query checks that the multi-line body arrived.
            Assert.Equal("", c.ExecuteScript(c.FuncFolderProvider.GetCreateDDL(f), null));
            Assert.Contains("RETURN y;", string.Join("", Rows(db, "SELECT data FROM informix.sysprocbody b, informix.sysprocedures p WHERE b.procid = p.procid AND specificname = 'third_int'")));
            Assert.Contains("alice|E", Rows(db, "SELECT grantee, procauth FROM informix.sysprocauth a, informix.sysprocedures p WHERE a.procid = p.procid AND specificname = 'third_int'"));

            // an overload dropped by its signature
            UserDefinedFunction half = Model(c, new UserDefinedFunction());
            // Dropping by the signature half(float) removes only that overload, so only the
            // integer one is left.
            half.Name = "half(float)"; half.SchemaName = "shop";
            Assert.Equal("", c.ExecuteScript(c.FuncFolderProvider.GetDropDDL(half), null));
            Assert.Equal(new[] { "integer" }, Rows(db, "SELECT ifx_param_types(procid) FROM informix.sysprocedures WHERE procname = 'half'"));

            // table grants and revokes
            Table customer = new Table { SchemaName = "shop", Name = "customer" };
            // Bob gets SELECT with the grant text and UPDATE with the plain yes text. The
            // statement is built from an empty list of old privileges and the table's new list.
            Privilege bob = new Privilege { Grantee = "bob", GranteeType = "U", ActionFlag = "NEW" };
            bob.Privileges.Add("SELECT", CNLS.loadString("PRIVILEGE_GRANT"));
            bob.Privileges.Add("UPDATE", CNLS.loadString("PRIVILEGE_YES"));
            customer.ListOfPrivileges.Add(bob);
            string grants = c.PrivilegeTableObjectProvider.GetGrantRevokeStatement(new List<IPrivilege>(), customer.ListOfPrivileges, customer);
            // Alice's REVOKE is appended after the @ terminator so both run as one script, and the
            // tabauth strings are compared exactly as the catalog holds them.
            Assert.Equal("", c.ExecuteScript(grants + "\r\n@\r\nREVOKE INSERT, DELETE ON shop.customer FROM alice", null));
            Assert.Equal(new[] { "alice|s----x---", "bob|Su-------" }, Rows(db, "SELECT grantee, tabauth FROM informix.systabauth WHERE tabid = 100 ORDER BY grantee"));
        }
    }

    /// <summary>The sheet's rows as a PropertyGrid shows them: display name = value.</summary>
    static Dictionary<string, object> Sheet(object sheet)
    {
        // Only properties marked Browsable(true) are collected, keyed by the descriptor's Name.
        Dictionary<string, object> rows = new Dictionary<string, object>();
        foreach (System.ComponentModel.PropertyDescriptor p in System.ComponentModel.TypeDescriptor.GetProperties(sheet, new Attribute[] { System.ComponentModel.BrowsableAttribute.Yes }))
            rows[p.Name] = p.GetValue(sheet);
        return rows;
    }

    [Fact]
    public void InformixPropertySheets()
    {
        using (TestServer server = Filled("11.70.0000"))
        {
            VSConnection c = Connect(server);
            // The lower-case name pct is shown in quotes on both the procedure and the function
            // parameter sheets, while the type shows as DECIMAL.
            ProcedureParam param = new ProcedureParam { Name = "pct", TypeName = "DECIMAL", Length = 5, Scale = 2 };
            Dictionary<string, object> sp = Sheet(new SPParamPropertiesIfx(param));
            Assert.Equal("\"pct\"", sp["Name"]);   // a lower-case name is shown delimited
            Assert.Equal("DECIMAL", sp["DataType"]);
            Dictionary<string, object> udf = Sheet(new UDFPARAMPropertiesIfx(param));
            Assert.Equal("\"pct\"", udf["Name"]);
            Assert.Contains("DECIMAL", Sheet(new RoutineReturnTypePropertiesIfx(param)).Values);

            // The trigger sheet is built on the connection's DataConn, then given the trigger as
            // ContainedObject, and shows its name in quotes.
            Trigger trigger = new Trigger { Name = "tr_orders", SchemaName = "shop" };
            trigger.SetNewRow("n");
            TriggerPropertiesIfx trig = new TriggerPropertiesIfx(c.DataConn);
            trig.ContainedObject = trigger;
            Assert.Contains("\"tr_orders\"", Sheet(trig).Values);

            // The foreign key sheet shows the referenced table. The check constraint sheet shows
            // ck_id without quotes.
            ForeignKey fk = new ForeignKey { Name = "fk_cust" };
            fk.SetRefSchema("shop"); fk.SetRefTableName("customer");
            Assert.Contains("customer", Sheet(new ForeignKeyPropertiesIfx(fk)).Values);
            Assert.Equal("fk_cust", fk.Name);   // wrapping an existing key keeps its name
            Assert.Equal("ck_id", Sheet(new CheckConstraintPropertiesIfx(new CheckConstraint { Name = "ck_id", TextExpression = "(id > 0)" }))["Name"]);

            // Setting Name through the property descriptor, as a grid edit would, writes through
            // to the Column that the sheet wraps.
            IBM.Data.Tools.Provider.DB2.TableColumnPropertiesIfx column = new IBM.Data.Tools.Provider.DB2.TableColumnPropertiesIfx(c);
            System.ComponentModel.PropertyDescriptor name = System.ComponentModel.TypeDescriptor.GetProperties(column)["Name"];
            name.SetValue(column, "amount");
            Assert.Equal("amount", ((Column)column.ContainedObject).Name);
        }
    }
}
