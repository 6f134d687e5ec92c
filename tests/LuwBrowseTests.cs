/*
 * Fills an LUW server with a fixed set of catalog rows, connects through the provider the way the
 * IDE does, and checks what each object provider reads back. Filled and Connect are the shared
 * setup, and every test calls them in that order. Each test then calls one provider's reader and
 * compares a single column, read through Read, with values taken from the Catalog rows. Each
 * server is disposed by the test's using block, so its connections are used only inside that
 * block.
 */
using System;
using System.Collections.Generic;
using IBM.Data.DB2;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Provider.DB2;
using Microsoft.VisualStudio.Data;
using Xunit;
using static TestServer;

/// <summary>An LUW connection made as the IDE makes it, and its providers browsing the catalog.</summary>
public class LuwBrowseTests
{
    /// <summary>
    /// These rows seed every filled server. They hold two schemas, one tablespace and bufferpool,
    /// and four SYSCAT.TABLES rows: BIGORDERS is a view (TYPE 'V', no TBSPACE) and HR.STAFF is the
    /// one table outside SHOP. Columns, keys, constraints, one trigger, procedure GETORDERS and
    /// function TAX follow, each routine keyed by its specific name, then grants and one SYSWS row.
    /// The same routine parameters appear in PROCPARMS, FUNCPARMS, ROUTINEPARMS and
    /// SYSIBM.SYSROUTINEPARMS, so a provider reading any of these tables finds them. The tests'
    /// expected values come straight from these rows, so renaming or adding a row changes several
    /// asserts.
    /// </summary>
    internal static readonly string[] Catalog =
    {
        "INSERT INTO SYSCAT.SCHEMATA (SCHEMANAME, OWNER, OWNERTYPE, DEFINER, CREATE_TIME, REMARKS) VALUES ('SHOP', 'DB2ADMIN', 'U', 'DB2ADMIN', '2010-01-01 00:00:00', 'the shop')",
        "INSERT INTO SYSCAT.SCHEMATA (SCHEMANAME, OWNER, OWNERTYPE, DEFINER, CREATE_TIME) VALUES ('HR', 'DB2ADMIN', 'U', 'DB2ADMIN', '2010-01-01 00:00:00')",
        "INSERT INTO SYSCAT.TABLESPACES (TBSPACE, OWNER, TBSPACEID, TBSPACETYPE, DATATYPE, PAGESIZE, EXTENTSIZE, PREFETCHSIZE, BUFFERPOOLID) VALUES ('USERSPACE1', 'SYSIBM', 2, 'S', 'A', 4096, 32, 32, 1)",
        "INSERT INTO SYSCAT.BUFFERPOOLS (BPNAME, BUFFERPOOLID, NPAGES, PAGESIZE) VALUES ('IBMDEFAULTBP', 1, 1000, 4096)",
        "INSERT INTO SYSCAT.TABLES (TABSCHEMA, TABNAME, OWNER, DEFINER, TYPE, STATUS, COLCOUNT, TBSPACE, CREATE_TIME, REMARKS) VALUES ('SHOP', 'CUSTOMER', 'DB2ADMIN', 'DB2ADMIN', 'T', 'N', 2, 'USERSPACE1', '2010-01-01 00:00:00', 'customers')",
        "INSERT INTO SYSCAT.TABLES (TABSCHEMA, TABNAME, OWNER, DEFINER, TYPE, STATUS, COLCOUNT, TBSPACE, CREATE_TIME) VALUES ('SHOP', 'ORDERS', 'DB2ADMIN', 'DB2ADMIN', 'T', 'N', 3, 'USERSPACE1', '2010-01-01 00:00:00')",
        "INSERT INTO SYSCAT.TABLES (TABSCHEMA, TABNAME, OWNER, DEFINER, TYPE, STATUS, COLCOUNT, CREATE_TIME) VALUES ('SHOP', 'BIGORDERS', 'DB2ADMIN', 'DB2ADMIN', 'V', 'N', 2, '2010-01-01 00:00:00')",
        "INSERT INTO SYSCAT.TABLES (TABSCHEMA, TABNAME, OWNER, DEFINER, TYPE, STATUS, COLCOUNT, TBSPACE, CREATE_TIME) VALUES ('HR', 'STAFF', 'DB2ADMIN', 'DB2ADMIN', 'T', 'N', 1, 'USERSPACE1', '2010-01-01 00:00:00')",
        "INSERT INTO SYSCAT.COLUMNS (TABSCHEMA, TABNAME, COLNAME, COLNO, TYPESCHEMA, TYPENAME, LENGTH, SCALE, NULLS, KEYSEQ, IDENTITY, GENERATED, HIDDEN) VALUES ('SHOP', 'CUSTOMER', 'ID', 0, 'SYSIBM', 'INTEGER', 4, 0, 'N', 1, 'N', ' ', ' ')",
        "INSERT INTO SYSCAT.COLUMNS (TABSCHEMA, TABNAME, COLNAME, COLNO, TYPESCHEMA, TYPENAME, LENGTH, SCALE, NULLS, IDENTITY, GENERATED, HIDDEN, REMARKS) VALUES ('SHOP', 'CUSTOMER', 'NAME', 1, 'SYSIBM', 'VARCHAR', 40, 0, 'Y', 'N', ' ', ' ', 'full name')",
        "INSERT INTO SYSCAT.COLUMNS (TABSCHEMA, TABNAME, COLNAME, COLNO, TYPESCHEMA, TYPENAME, LENGTH, SCALE, NULLS, KEYSEQ, IDENTITY, GENERATED, HIDDEN) VALUES ('SHOP', 'ORDERS', 'ORDERNO', 0, 'SYSIBM', 'INTEGER', 4, 0, 'N', 1, 'N', ' ', ' ')",
        "INSERT INTO SYSCAT.COLUMNS (TABSCHEMA, TABNAME, COLNAME, COLNO, TYPESCHEMA, TYPENAME, LENGTH, SCALE, NULLS, IDENTITY, GENERATED, HIDDEN) VALUES ('SHOP', 'ORDERS', 'CUSTID', 1, 'SYSIBM', 'INTEGER', 4, 0, 'Y', 'N', ' ', ' ')",
        "INSERT INTO SYSCAT.COLUMNS (TABSCHEMA, TABNAME, COLNAME, COLNO, TYPESCHEMA, TYPENAME, LENGTH, SCALE, NULLS, IDENTITY, GENERATED, HIDDEN) VALUES ('SHOP', 'ORDERS', 'AMOUNT', 2, 'SYSIBM', 'DECIMAL', 9, 2, 'Y', 'N', ' ', ' ')",
        "INSERT INTO SYSCAT.COLUMNS (TABSCHEMA, TABNAME, COLNAME, COLNO, TYPESCHEMA, TYPENAME, LENGTH, SCALE, NULLS, IDENTITY, GENERATED, HIDDEN) VALUES ('SHOP', 'BIGORDERS', 'ORDERNO', 0, 'SYSIBM', 'INTEGER', 4, 0, 'N', 'N', ' ', ' ')",
        "INSERT INTO SYSCAT.COLUMNS (TABSCHEMA, TABNAME, COLNAME, COLNO, TYPESCHEMA, TYPENAME, LENGTH, SCALE, NULLS, IDENTITY, GENERATED, HIDDEN) VALUES ('SHOP', 'BIGORDERS', 'AMOUNT', 1, 'SYSIBM', 'DECIMAL', 9, 2, 'Y', 'N', ' ', ' ')",
        "INSERT INTO SYSCAT.VIEWS (VIEWSCHEMA, VIEWNAME, OWNER, DEFINER, SEQNO, VIEWCHECK, READONLY, VALID, QUALIFIER, TEXT) VALUES ('SHOP', 'BIGORDERS', 'DB2ADMIN', 'DB2ADMIN', 1, 'N', 'N', 'Y', 'SHOP', 'CREATE VIEW SHOP.BIGORDERS AS SELECT ORDERNO, AMOUNT FROM SHOP.ORDERS WHERE AMOUNT > 100')",
        "INSERT INTO SYSCAT.INDEXES (INDSCHEMA, INDNAME, OWNER, DEFINER, TABSCHEMA, TABNAME, COLNAMES, UNIQUERULE, COLCOUNT, INDEXTYPE, USER_DEFINED, REMARKS) VALUES ('SHOP', 'PK_CUSTOMER', 'DB2ADMIN', 'DB2ADMIN', 'SHOP', 'CUSTOMER', '+ID', 'P', 1, 'REG', 0, NULL)",
        "INSERT INTO SYSCAT.INDEXES (INDSCHEMA, INDNAME, OWNER, DEFINER, TABSCHEMA, TABNAME, COLNAMES, UNIQUERULE, COLCOUNT, INDEXTYPE, USER_DEFINED, REMARKS) VALUES ('SHOP', 'IX_NAME', 'DB2ADMIN', 'DB2ADMIN', 'SHOP', 'CUSTOMER', '+NAME', 'D', 1, 'REG', 1, 'by name')",
        "INSERT INTO SYSCAT.INDEXCOLUSE (INDSCHEMA, INDNAME, COLNAME, COLSEQ, COLORDER) VALUES ('SHOP', 'PK_CUSTOMER', 'ID', 1, 'A')",
        "INSERT INTO SYSCAT.INDEXCOLUSE (INDSCHEMA, INDNAME, COLNAME, COLSEQ, COLORDER) VALUES ('SHOP', 'IX_NAME', 'NAME', 1, 'A')",
        "INSERT INTO SYSCAT.TABCONST (CONSTNAME, TABSCHEMA, TABNAME, OWNER, DEFINER, TYPE, ENFORCED) VALUES ('PK_CUSTOMER', 'SHOP', 'CUSTOMER', 'DB2ADMIN', 'DB2ADMIN', 'P', 'Y')",
        "INSERT INTO SYSCAT.TABCONST (CONSTNAME, TABSCHEMA, TABNAME, OWNER, DEFINER, TYPE, ENFORCED) VALUES ('UK_NAME', 'SHOP', 'CUSTOMER', 'DB2ADMIN', 'DB2ADMIN', 'U', 'Y')",
        "INSERT INTO SYSCAT.TABCONST (CONSTNAME, TABSCHEMA, TABNAME, OWNER, DEFINER, TYPE, ENFORCED) VALUES ('FK_CUST', 'SHOP', 'ORDERS', 'DB2ADMIN', 'DB2ADMIN', 'F', 'Y')",
        "INSERT INTO SYSCAT.TABCONST (CONSTNAME, TABSCHEMA, TABNAME, OWNER, DEFINER, TYPE, ENFORCED) VALUES ('CK_AMOUNT', 'SHOP', 'ORDERS', 'DB2ADMIN', 'DB2ADMIN', 'K', 'Y')",
        "INSERT INTO SYSCAT.KEYCOLUSE (CONSTNAME, TABSCHEMA, TABNAME, COLNAME, COLSEQ) VALUES ('PK_CUSTOMER', 'SHOP', 'CUSTOMER', 'ID', 1)",
        "INSERT INTO SYSCAT.KEYCOLUSE (CONSTNAME, TABSCHEMA, TABNAME, COLNAME, COLSEQ) VALUES ('UK_NAME', 'SHOP', 'CUSTOMER', 'NAME', 1)",
        "INSERT INTO SYSCAT.KEYCOLUSE (CONSTNAME, TABSCHEMA, TABNAME, COLNAME, COLSEQ) VALUES ('FK_CUST', 'SHOP', 'ORDERS', 'CUSTID', 1)",
        "INSERT INTO SYSCAT.REFERENCES (CONSTNAME, TABSCHEMA, TABNAME, OWNER, DEFINER, REFKEYNAME, REFTABSCHEMA, REFTABNAME, COLCOUNT, DELETERULE, UPDATERULE, FK_COLNAMES, PK_COLNAMES) VALUES ('FK_CUST', 'SHOP', 'ORDERS', 'DB2ADMIN', 'DB2ADMIN', 'PK_CUSTOMER', 'SHOP', 'CUSTOMER', 1, 'C', 'A', ' CUSTID', ' ID')",
        "INSERT INTO SYSCAT.CHECKS (CONSTNAME, OWNER, DEFINER, TABSCHEMA, TABNAME, QUALIFIER, TYPE, TEXT) VALUES ('CK_AMOUNT', 'DB2ADMIN', 'DB2ADMIN', 'SHOP', 'ORDERS', 'SHOP', 'C', 'AMOUNT >= 0')",
        "INSERT INTO SYSCAT.TRIGGERS (TRIGSCHEMA, TRIGNAME, OWNER, DEFINER, TABSCHEMA, TABNAME, TRIGTIME, TRIGEVENT, GRANULARITY, VALID, CREATE_TIME, QUALIFIER, TEXT, REMARKS) VALUES ('SHOP', 'TR_ORDERS', 'DB2ADMIN', 'DB2ADMIN', 'SHOP', 'ORDERS', 'A', 'I', 'R', 'Y', '2010-01-02 00:00:00', 'SHOP', 'CREATE TRIGGER SHOP.TR_ORDERS AFTER INSERT ON SHOP.ORDERS FOR EACH ROW UPDATE SHOP.CUSTOMER SET NAME = NAME', 'audit')",
        "INSERT INTO SYSCAT.PROCEDURES (PROCSCHEMA, PROCNAME, SPECIFICNAME, DEFINER, PARM_COUNT, ORIGIN, CREATE_TIME, DETERMINISTIC, FENCED, LANGUAGE, PARM_STYLE, RESULT_SETS, VALID, CONTAINS_SQL, TEXT) VALUES ('SHOP', 'GETORDERS', 'SQL100101', 'DB2ADMIN', 2, 'Q', '2010-01-01 00:00:00', 'N', 'N', 'SQL', 'SQL', 1, 'Y', 'R', 'CREATE PROCEDURE SHOP.GETORDERS (IN CUST INTEGER, OUT N INTEGER) BEGIN END')",
        "INSERT INTO SYSCAT.PROCPARMS (PROCSCHEMA, PROCNAME, SPECIFICNAME, ORDINAL, PARMNAME, TYPESCHEMA, TYPENAME, LENGTH, SCALE, PARM_MODE) VALUES ('SHOP', 'GETORDERS', 'SQL100101', 1, 'CUST', 'SYSIBM', 'INTEGER', 4, 0, 'IN')",
        "INSERT INTO SYSCAT.PROCPARMS (PROCSCHEMA, PROCNAME, SPECIFICNAME, ORDINAL, PARMNAME, TYPESCHEMA, TYPENAME, LENGTH, SCALE, PARM_MODE) VALUES ('SHOP', 'GETORDERS', 'SQL100101', 2, 'N', 'SYSIBM', 'INTEGER', 4, 0, 'OUT')",
        "INSERT INTO SYSCAT.ROUTINES (ROUTINESCHEMA, ROUTINENAME, ROUTINETYPE, OWNER, DEFINER, SPECIFICNAME, ROUTINEID, ORIGIN, PARM_COUNT, LANGUAGE, DETERMINISTIC, FENCED, SQL_DATA_ACCESS, RESULT_SETS, VALID, PARAMETER_STYLE, CREATE_TIME, DEBUG_MODE, TEXT) VALUES ('SHOP', 'GETORDERS', 'P', 'DB2ADMIN', 'DB2ADMIN', 'SQL100101', 1, 'Q', 2, 'SQL', 'N', 'N', 'M', 1, 'Y', 'SQL', '2010-01-01 00:00:00', 'ALLOW', 'CREATE PROCEDURE SHOP.GETORDERS (IN CUST INTEGER, OUT N INTEGER) BEGIN END')",
        "INSERT INTO SYSCAT.ROUTINEPARMS (ROUTINESCHEMA, ROUTINENAME, SPECIFICNAME, PARMNAME, ROWTYPE, ORDINAL, TYPESCHEMA, TYPENAME, LENGTH, SCALE) VALUES ('SHOP', 'GETORDERS', 'SQL100101', 'CUST', 'P', 1, 'SYSIBM', 'INTEGER', 4, 0)",
        "INSERT INTO SYSCAT.ROUTINEPARMS (ROUTINESCHEMA, ROUTINENAME, SPECIFICNAME, PARMNAME, ROWTYPE, ORDINAL, TYPESCHEMA, TYPENAME, LENGTH, SCALE) VALUES ('SHOP', 'GETORDERS', 'SQL100101', 'N', 'O', 2, 'SYSIBM', 'INTEGER', 4, 0)",
        "INSERT INTO SYSCAT.FUNCTIONS (METHOD, FUNCSCHEMA, FUNCNAME, SPECIFICNAME, DEFINER, FUNCID, RETURN_TYPE, ORIGIN, TYPE, PARM_COUNT, CREATE_TIME, LANGUAGE, BODY, REMARKS) VALUES ('N', 'SHOP', 'TAX', 'SQL100102', 'DB2ADMIN', 1, 4, 'Q', 'S', 1, '2010-01-01 00:00:00', 'SQL', 'RETURN AMT * 0.2', 'tax')",
        "INSERT INTO SYSCAT.FUNCPARMS (FUNCSCHEMA, FUNCNAME, SPECIFICNAME, ROWTYPE, ORDINAL, PARMNAME, TYPESCHEMA, TYPENAME, LENGTH, SCALE) VALUES ('SHOP', 'TAX', 'SQL100102', 'P', 1, 'AMT', 'SYSIBM', 'DECIMAL', 9, 2)",
        "INSERT INTO SYSCAT.FUNCPARMS (FUNCSCHEMA, FUNCNAME, SPECIFICNAME, ROWTYPE, ORDINAL, PARMNAME, TYPESCHEMA, TYPENAME, LENGTH, SCALE) VALUES ('SHOP', 'TAX', 'SQL100102', 'C', 0, NULL, 'SYSIBM', 'DECIMAL', 9, 2)",
        "INSERT INTO SYSCAT.ROUTINES (ASSIGN_FUNCTION, RESULT_COLS, ROUTINESCHEMA, ROUTINENAME, ROUTINETYPE, OWNER, DEFINER, SPECIFICNAME, ROUTINEID, ORIGIN, FUNCTIONTYPE, PARM_COUNT, LANGUAGE, DETERMINISTIC, FENCED, SQL_DATA_ACCESS, VALID, PARAMETER_STYLE, CREATE_TIME, TEXT, REMARKS) VALUES ('N', 1, 'SHOP', 'TAX', 'F', 'DB2ADMIN', 'DB2ADMIN', 'SQL100102', 2, 'Q', 'S', 1, 'SQL', 'Y', 'N', 'C', 'Y', 'SQL', '2010-01-01 00:00:00', 'CREATE FUNCTION SHOP.TAX (AMT DECIMAL(9,2)) RETURNS DECIMAL(9,2) RETURN AMT * 0.2', 'tax')",
        "INSERT INTO SYSCAT.ROUTINEPARMS (ROUTINESCHEMA, ROUTINENAME, SPECIFICNAME, PARMNAME, ROWTYPE, ORDINAL, TYPESCHEMA, TYPENAME, LENGTH, SCALE) VALUES ('SHOP', 'TAX', 'SQL100102', 'AMT', 'P', 1, 'SYSIBM', 'DECIMAL', 9, 2)",
        "INSERT INTO SYSCAT.ROUTINEPARMS (ROUTINESCHEMA, ROUTINENAME, SPECIFICNAME, PARMNAME, ROWTYPE, ORDINAL, TYPESCHEMA, TYPENAME, LENGTH, SCALE) VALUES ('SHOP', 'TAX', 'SQL100102', NULL, 'C', 0, 'SYSIBM', 'DECIMAL', 9, 2)",
        "INSERT INTO SYSCAT.DBAUTH (GRANTOR, GRANTEE, GRANTEETYPE, DBADMAUTH, CONNECTAUTH) VALUES ('SYSIBM', 'DB2ADMIN', 'U', 'Y', 'Y')",
        "INSERT INTO SYSCAT.DBAUTH (GRANTOR, GRANTEE, GRANTEETYPE, DBADMAUTH, CONNECTAUTH) VALUES ('SYSIBM', 'CLERKS', 'G', 'N', 'Y')",
        "INSERT INTO SYSCAT.TABAUTH (GRANTOR, GRANTEE, GRANTEETYPE, TABSCHEMA, TABNAME, CONTROLAUTH, ALTERAUTH, DELETEAUTH, INDEXAUTH, INSERTAUTH, SELECTAUTH, REFAUTH, UPDATEAUTH) VALUES ('DB2ADMIN', 'ALICE', 'U', 'SHOP', 'CUSTOMER', 'N', 'N', 'N', 'N', 'Y', 'G', 'N', 'Y')",
        "INSERT INTO SYSCAT.TABAUTH (GRANTOR, GRANTEE, GRANTEETYPE, TABSCHEMA, TABNAME, CONTROLAUTH, ALTERAUTH, DELETEAUTH, INDEXAUTH, INSERTAUTH, SELECTAUTH, REFAUTH, UPDATEAUTH) VALUES ('DB2ADMIN', 'CLERKS', 'G', 'SHOP', 'BIGORDERS', 'N', 'N', 'N', 'N', 'N', 'Y', 'N', 'N')",
        "INSERT INTO SYSCAT.ROUTINEAUTH (GRANTOR, GRANTEE, GRANTEETYPE, SCHEMA, SPECIFICNAME, ROUTINETYPE, EXECUTEAUTH) VALUES ('DB2ADMIN', 'ALICE', 'U', 'SHOP', 'SQL100101', 'P', 'Y')",
        "INSERT INTO SYSWS.DTWSPRJ95 (ID, SVCNAME, SVCINFO) VALUES ('1', 'ORDERSERVICE', '<service/>')",
        "INSERT INTO SYSIBM.SYSROUTINEPARMS (ROUTINESCHEMA, ROUTINENAME, ROUTINETYPE, SPECIFICNAME, PARMNAME, ROWTYPE, ORDINAL, TYPESCHEMA, TYPENAME, LENGTH, SCALE) VALUES ('SHOP', 'GETORDERS', 'P', 'SQL100101', 'CUST', 'P', 1, 'SYSIBM', 'INTEGER', 4, 0)",
        "INSERT INTO SYSIBM.SYSROUTINEPARMS (ROUTINESCHEMA, ROUTINENAME, ROUTINETYPE, SPECIFICNAME, PARMNAME, ROWTYPE, ORDINAL, TYPESCHEMA, TYPENAME, LENGTH, SCALE) VALUES ('SHOP', 'GETORDERS', 'P', 'SQL100101', 'N', 'O', 2, 'SYSIBM', 'INTEGER', 4, 0)",
        "INSERT INTO SYSIBM.SYSROUTINEPARMS (ROUTINESCHEMA, ROUTINENAME, ROUTINETYPE, SPECIFICNAME, PARMNAME, ROWTYPE, ORDINAL, TYPESCHEMA, TYPENAME, LENGTH, SCALE) VALUES ('SHOP', 'TAX', 'F', 'SQL100102', 'AMT', 'P', 1, 'SYSIBM', 'DECIMAL', 9, 2)",
        "INSERT INTO SYSIBM.SYSROUTINEPARMS (ROUTINESCHEMA, ROUTINENAME, ROUTINETYPE, SPECIFICNAME, PARMNAME, ROWTYPE, ORDINAL, TYPESCHEMA, TYPENAME, LENGTH, SCALE) VALUES ('SHOP', 'TAX', 'F', 'SQL100102', NULL, 'C', 0, 'SYSIBM', 'DECIMAL', 9, 2)"
    };

    /// <summary>An LUW server of the version with the catalog rows above.</summary>
    static TestServer Filled(string version)
    {
        // The platform string is fixed and only the version varies, so the version alone chooses
        // the connection class; for example 09.05.0000 is expected to give VSConnectionLUWv95.
        TestServer server = new TestServer("DB2/LINUXX8664", version);
        // The catalog is loaded inside Filled, before any connection is made, so the first read of
        // every provider already sees all rows.
        server.Run(Catalog);
        return server;
    }

    /// <summary>The provider's connection on the server, added with the IDE's filter.</summary>
    static VSConnection Connect(TestServer server, string schemas = null, string tableTypes = null)
    {
        // The connection is made first, and AddConnection then receives the filter; a null schema
        // or table type filter is passed through unchanged.
        VSConnection c = server.Connect();
        // A schema filter narrows the tables list but not the schemas list: with SHOP, the tables
        // list drops HR.STAFF while the schemas list still returns HR and SHOP.
        c.AddConnection(new FilterInfo { SchemaFilter = schemas, TableTypesFilter = tableTypes });
        return c;
    }

    /// <summary>
    /// Each row pairs a server version with the connection class expected for it and the platform
    /// version written into the connection's XML. The 8.2 row maps to V8 and every 9.x row maps to
    /// V9, even though each 9.x release gets its own class.
    /// </summary>
    [Theory]
    [InlineData("08.02.0000", "VSConnectionLUW", "V8")]
    [InlineData("09.00.0000", "VSConnectionLUWv9", "V9")]
    [InlineData("09.01.0000", "VSConnectionLUWv91", "V9")]
    [InlineData("09.05.0000", "VSConnectionLUWv95", "V9")]
    [InlineData("09.07.0000", "VSConnectionLUWv97", "V9")]
    public void ConnectionOfEachVersion(string version, string className, string modelVersion)
    {
        using (TestServer server = Filled(version))
        {
            VSConnection c = Connect(server);
            // The full name is checked rather than a base type, because each version's class is
            // expected to differ even where the XML model version is the same.
            Assert.Equal("IBM.Data.Tools.Provider.DB2.LUW." + className, c.GetType().FullName);
            // Every version lists INTEGER and none lists ROWID, so the type list is specific to
            // LUW rather than shared with another platform.
            Assert.Contains("INTEGER", c.GetSupportedDataTypes());
            Assert.DoesNotContain("ROWID", c.GetSupportedDataTypes());
            // DECFLOAT is expected only from 9.5 on, decided by a string comparison. "08.02.0000"
            // and "09.01.0000" sort before "09.05", so the type is absent; "09.05.0000" sorts
            // after, because it has the same prefix and is longer, so the type is present.
            Assert.Equal(version.CompareTo("09.05") >= 0, c.GetSupportedDataTypes().Contains("DECFLOAT"));
            Assert.Contains("XML", c.DataTypesThatCannotBeSetAsPKey);
            // The connection's own reader is expected to yield one row. Its User is DB2ADMIN and
            // its ServerVersion equals the exact version string given to Filled.
            DataReader row = c.GetDataReaderDbObject();
            Assert.True(row.Read());
            Assert.Equal("DB2ADMIN", Convert.ToString(row.GetItem("User")));
            Assert.Equal(version, Convert.ToString(row.GetItem("ServerVersion")));
            // The XML is expected to name the platform UW for every LUW version, while the model
            // version differs by release.
            Assert.Contains("DBPLATFORMNAME=\"UW\"", c.GetXml());
            Assert.Contains("DBPLATFORMVERSION=\"" + modelVersion + "\"", c.GetXml());
        }
    }

    /// <summary>
    /// All of these readers run under a SHOP schema filter on a 9.7 server. The last two asserts
    /// open new connections on the same server to try table type filters.
    /// </summary>
    [Fact]
    public void SchemasTablespacesTablesAndViews()
    {
        using (TestServer server = Filled("09.07.0000"))
        {
            VSConnection c = Connect(server, "SHOP");
            // Schemas come back in name order, HR before SHOP, even though the SHOP row is
            // inserted first.
            Assert.Equal(new[] { "HR", "SHOP" }, Read(c.SchemaObjectProvider.GetDataReaderDbObject(), "SCHEMANAME"));
            // Only USERSPACE1 exists in SYSCAT.TABLESPACES, and the BIGORDERS view has no
            // tablespace.
            Assert.Equal(new[] { "USERSPACE1" }, Read(c.TablespaceObjectProvider.GetDataReaderDbObject(), "TBSPACE"));
            // the schema filter keeps HR.STAFF out; views are not tables
            Assert.Equal(new[] { "CUSTOMER", "ORDERS" }, Read(c.TablesFolderProvider.GetDataReaderDbObject(), "TABNAME"));
            // Column details are keyed by schema and table name and come back in COLNO order, so
            // ID (0) comes before NAME (1) and not in name order.
            Assert.Equal(new[] { "ID", "NAME" }, Read(c.TablesFolderProvider.GetDataReaderDbObjectDetails("SHOP", "CUSTOMER"), "COLNAME"));
            // The views folder takes only the TYPE 'V' row, the reverse of the tables folder.
            Assert.Equal(new[] { "BIGORDERS" }, Read(c.ViewsFolderProvider.GetDataReaderDbObject(), "TABNAME"));
            // ORDERNO (COLNO 0) comes before AMOUNT (1) here too, which is the reverse of
            // alphabetical order.
            Assert.Equal(new[] { "ORDERNO", "AMOUNT" }, Read(c.ViewsFolderProvider.GetDataReaderDbObjectDetails("SHOP", "BIGORDERS"), "COLNAME"));
            // The view's source is the TEXT stored in SYSCAT.VIEWS, checked only by its prefix.
            Assert.StartsWith("CREATE VIEW SHOP.BIGORDERS", c.ViewsFolderProvider.GetSource("SHOP", "BIGORDERS"));

            // a table type filter of another kind lists none
            Assert.Empty(Read(Connect(server, null, "S(LUW)").TablesFolderProvider.GetDataReaderDbObject(), "TABNAME"));
            // a trailing comma before the marker lists the types named
            Assert.Equal(new[] { "CUSTOMER", "ORDERS" }, Read(Connect(server, "SHOP", "T,(LUW)").TablesFolderProvider.GetDataReaderDbObject(), "TABNAME"));
        }
    }

    /// <summary>
    /// All objects are read under the same 9.7 connection with no filters. Details are asked for by
    /// schema and table, and SHOP.CUSTOMER carries the index and key cases, while SHOP.ORDERS
    /// carries the foreign key, the check and the trigger.
    /// </summary>
    [Fact]
    public void IndexesKeysConstraintsAndTriggers()
    {
        using (TestServer server = Filled("09.07.0000"))
        {
            VSConnection c = Connect(server);
            // Both CUSTOMER indexes are listed, the primary key index first, whatever their
            // UNIQUERULE or USER_DEFINED values.
            Assert.Equal(new[] { "PK_CUSTOMER", "IX_NAME" }, Read(c.IndexObjectProvider.GetDataReaderDbObjectDetails("SHOP", "CUSTOMER"), "INDNAME"));
            // The primary key reader returns column names from KEYCOLUSE, not the constraint name.
            Assert.Equal(new[] { "ID" }, Read(c.PrimaryKeysObjectProvider.GetDataReaderDbObjectDetails("SHOP", "CUSTOMER"), "COLNAME"));
            // Only the TYPE 'U' constraint is listed, although PK_CUSTOMER is also unique.
            Assert.Equal(new[] { "UK_NAME" }, Read(c.UniqueKeysObjectProvider.GetDataReaderDbObjectDetails("SHOP", "CUSTOMER"), "CONSTNAME"));
            // The foreign key row for ORDERS joins SYSCAT.REFERENCES to name the referenced table.
            DataReader fk = c.ForeignKeysObjectProvider.GetDataReaderDbObjectDetails("SHOP", "ORDERS");
            Assert.True(fk.Read());
            Assert.Equal("CUSTOMER", Convert.ToString(fk.GetItem("REFTABNAME")));
            // The delete rule is exposed under the name DELETE_RULE and carries the raw catalog
            // code 'C' stored for FK_CUST.
            Assert.Equal("C", Convert.ToString(fk.GetItem("DELETE_RULE")));
            // two catalog tables share the ORDER BY names: the stand-in reads them as DB2 does
            Assert.Equal(new[] { "AMOUNT >= 0" }, Read(c.ConstraintsObjectProvider.GetDataReaderDbObjectDetails("SHOP", "ORDERS"), "TEXT"));
            // The trigger is found through the table it is defined on (SHOP.ORDERS), not through
            // its own schema.
            Assert.Equal(new[] { "TR_ORDERS" }, Read(c.TriggerObjectProvider.GetDataReaderDbObjectDetails("SHOP", "ORDERS"), "TRIGNAME"));
        }
    }

    /// <summary>
    /// inMode is what each version reports for the first procedure parameter. On 8.2 it is the
    /// PROCPARMS PARM_MODE, 'IN' then 'OUT'. On 9.7 it is the ROUTINEPARMS ROWTYPE, 'P' then 'O'.
    /// The expected second value is derived from the first.
    /// </summary>
    [Theory]
    [InlineData("08.02.0000", "IN")]
    [InlineData("09.07.0000", "P")]
    public void ProceduresAndFunctions(string version, string inMode)
    {
        using (TestServer server = Filled(version))
        {
            VSConnection c = Connect(server);
            // Procedures are listed by PROCNAME, but every detail and source call below is keyed
            // by the specific name SQL100101.
            Assert.Equal(new[] { "GETORDERS" }, Read(c.ProceduresFolderProvider.GetDataReaderDbObject(), "PROCNAME"));
            Assert.Equal(new[] { inMode, inMode == "IN" ? "OUT" : "O" }, Read(c.ProceduresFolderProvider.GetDataReaderDbObjectDetails("SHOP", "SQL100101"), "PARM_MODE"));
            Assert.StartsWith("CREATE PROCEDURE SHOP.GETORDERS", c.ProceduresFolderProvider.GetSource("SHOP", "SQL100101"));
            Assert.Equal(new[] { "TAX" }, Read(c.FuncFolderProvider.GetDataReaderDbObject(), "FUNCNAME"));
            // Contains is used because the function's detail rows can also hold the result row
            // (ROWTYPE 'C'), whose PARMNAME is NULL.
            Assert.Contains("AMT", Read(c.FuncFolderProvider.GetDataReaderFunctionDetails("SHOP", "SQL100102"), "PARMNAME"));
            // The source is expected to start with the CREATE FUNCTION text stored for TAX.
            Assert.StartsWith("CREATE FUNCTION SHOP.TAX", c.FuncFolderProvider.GetSource("SHOP", "SQL100102"));
            // Only 9.7 runs the module case; 8.2 returns here after the common checks.
            if (version != "09.07.0000")
                return;

            // 9.7: a function in a module is read from its own schema's module, not a same-named one elsewhere
            server.Run("INSERT INTO SYSCAT.MODULES (MODULESCHEMA, MODULENAME, MODULEID, OWNER, OWNERTYPE, MODULETYPE) VALUES ('HR', 'CALC', 6, 'DB2ADMIN', 'U', 'M')",
                "INSERT INTO SYSCAT.MODULES (MODULESCHEMA, MODULENAME, MODULEID, OWNER, OWNERTYPE, MODULETYPE) VALUES ('SHOP', 'CALC', 7, 'DB2ADMIN', 'U', 'M')",
                "INSERT INTO SYSIBM.SYSROUTINEPARMS (ROUTINESCHEMA, ROUTINENAME, ROUTINEMODULENAME, ROUTINEMODULEID, ROUTINETYPE, SPECIFICNAME, PARMNAME, ROWTYPE, ORDINAL, TYPESCHEMA, TYPENAME, LENGTH, SCALE) VALUES ('SHOP', 'HALF', 'CALC', 7, 'F', 'SQL100104', 'X', 'P', 1, 'SYSIBM', 'INTEGER', 4, 0)");
            // The schema argument is written as schema and module joined by a dot. CALC exists in
            // HR (id 6) and in SHOP (id 7), and only the parameter row with module id 7 matches,
            // giving the single parameter X. These rows are inserted after Connect, and the assert
            // expects them to be seen.
            Assert.Equal(new[] { "X" }, Read(c.FuncFolderProvider.GetDataReaderFunctionDetails("SHOP.CALC", "SQL100104"), "PARMNAME"));
        }
    }

    /// <summary>
    /// Grants are read from DBAUTH, TABAUTH and ROUTINEAUTH on a 9.7 server. Each privilege detail
    /// reader is keyed the way its object is, by table or view name, or by the routine's specific
    /// name.
    /// </summary>
    [Fact]
    public void UsersGroupsPrivilegesAndWebServices()
    {
        using (TestServer server = Filled("09.07.0000"))
        {
            VSConnection c = Connect(server);
            // The users are the GRANTEETYPE 'U' grantees of the auth rows, one entry each in name
            // order; note that the column here is named "user" in lower case.
            Assert.Equal(new[] { "ALICE", "DB2ADMIN" }, Read(c.PrivilegeUserObjectProvider.GetDataReaderDbObject(), "user"));
            // CLERKS has grants in both DBAUTH and TABAUTH but is listed once, as the only 'G'
            // grantee.
            Assert.Equal(new[] { "CLERKS" }, Read(c.PrivilegeGroupObjectProvider.GetDataReaderDbObject(), "GROUP"));
            // The SELECT column carries the raw SELECTAUTH code, and 'G' here is not turned into Y
            // or N.
            Assert.Equal(new[] { "G" }, Read(c.PrivilegeTableObjectProvider.GetDataReaderDbObjectDetails("SHOP", "CUSTOMER"), "SELECT"));
            Assert.Equal(new[] { "CLERKS" }, Read(c.PrivilegeViewObjectProvider.GetDataReaderDbObjectDetails("SHOP", "BIGORDERS"), "GRANTEE"));
            // Routine privileges are keyed by the specific name SQL100101, like the procedure
            // details.
            Assert.Equal(new[] { "Y" }, Read(c.PrivilegeRoutineObjectProvider.GetDataReaderDbObjectDetails("SHOP", "SQL100101"), "EXECUTE"));
            // The web service list is read from the SYSWS row inserted with the catalog.
            Assert.Equal(new[] { "ORDERSERVICE" }, Read(c.WebServiceFolderProvider.GetDataReaderDbObject(), "SVCNAME"));
        }
    }

    /// <summary>
    /// GetDbObjectDetails, unlike the reader methods above, is expected to throw ArgumentException
    /// when it gets unusable names.
    /// </summary>
    [Fact]
    public void EmptyNamesTakeTheCodesErrorPath()
    {
        using (TestServer server = Filled("09.07.0000"))
        {
            VSConnection c = Connect(server);
            // An empty table name is refused.
            Assert.Throws<ArgumentException>(() => c.TablesFolderProvider.GetDbObjectDetails("SHOP", ""));
            // A null schema is refused as well.
            Assert.Throws<ArgumentException>(() => c.TriggerObjectProvider.GetDbObjectDetails(null, "ORDERS"));
            // The privilege provider refuses an empty table name in the same way.
            Assert.Throws<ArgumentException>(() => c.PrivilegeTableObjectProvider.GetDbObjectDetails("SHOP", ""));
            // A schema that begins with the dot, so nothing comes before the module part, is
            // refused just as an empty schema is.
            Assert.Throws<ArgumentException>(() => c.ProceduresFolderProvider.GetDbObjectDetails(".MOD", "SQL100101"));
        }
    }
}
