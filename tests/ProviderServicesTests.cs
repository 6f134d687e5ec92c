/*
 * Checks the DB2 and Informix providers' services against a TestServer: how server type names map
 * to DB2Type, DbType, framework types and CAST text, how connection strings are read and rebuilt,
 * what data adapters with generated commands write back, and how procedure parameters are derived
 * from catalog rows. Most tests go through OnConnection, which opens a DB2Connection, wraps it in
 * a VSConnection from a DB2VSProvider and runs the test body while it is open. The Informix test
 * connects through server.Connect with its own provider instead, and the last test builds a
 * connection of another client with no server.
 */
using System;
using System.Data;
using System.Data.Common;
using IBM.Data.DB2;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Provider.DB2;
using IBM.Data.Tools.Provider.DB2.Informix;
using Xunit;

/// <summary>Parameter type maps, connection strings, data adapters and derived parameters.</summary>
public class ProviderServicesTests
{
    /// <summary>
    /// Generic so the body can hand back a value, or a dummy 0, that is checked after the
    /// connection is closed.
    /// </summary>
    static T OnConnection<T>(TestServer server, Func<DB2VSProvider, VSConnection, T> action)
    {
        DB2VSProvider provider = new DB2VSProvider();
        // Runs before CreateConnection, so the provider's feature list is signed up before the
        // VSConnection is built from it.
        provider.SignUpFeatureList();
        using (DB2Connection connection = new DB2Connection(server.ConnectionString()))
        {
            connection.Open();
            // The result is returned before the using block disposes the DB2Connection, so
            // anything that needs the open connection must be computed inside action.
            return action(provider, provider.CreateConnection(connection));
        }
    }

    /// <summary>
    /// Builds a parameter of the given server type and size and returns the CAST type text the
    /// connection writes for it; for example "VARCHAR" with size 50 gives "VARCHAR(50)".
    /// </summary>
    static string Cast(VSConnection c, string typeName, int size)
    {
        VSParameter p = new VSCommand("", CommandType.Text, c).CreateParameter();
        // The type is set first and Size after it, and GetCastAsStringForType reads both from the
        // parameter.
        c.SetParameterTypeFromDatabaseType(typeName, ref p);
        p.DbParameterInst.Size = size;
        return c.GetCastAsStringForType(p);
    }

    [Fact]
    public void Db2TypeMapsFollowTheServerTypeName()
    {
        using (TestServer server = new TestServer("DB2/LINUXX8664", "09.07.0000"))
            OnConnection(server, (provider, c) =>
            {
                // Names match regardless of case, a synonym such as CHARACTER VARYING maps to
                // VarChar, and an unknown name falls back to VarChar instead of throwing.
                Assert.Equal(DB2Type.LongVarChar, c.GetDbTypeAsObjectFromDatabaseType("long varchar"));
                Assert.Equal(DB2Type.VarChar, c.GetDbTypeAsObjectFromDatabaseType("CHARACTER VARYING"));
                Assert.Equal(DB2Type.VarChar, c.GetDbTypeAsObjectFromDatabaseType("NOSUCHTYPE"));
                Assert.Equal("VARCHAR(50)", Cast(c, "VARCHAR", 50));
                Assert.Equal("INTEGER", Cast(c, "INTEGER", 4));
                Assert.Equal("TIMESTAMP(6)", Cast(c, "TIMESTAMP", 6));
                // With time zone the precision sits after TIMESTAMP with a space; size 0 leaves
                // the precision out entirely.
                Assert.Equal("TIMESTAMP (12) WITH TIME ZONE", Cast(c, "TIMESTAMP WITH TIME ZONE", 12));
                Assert.Equal("TIMESTAMP WITH TIME ZONE", Cast(c, "TIMESTAMP WITH TIME ZONE", 0));
                // no mapping of the connection's own: the IDE's value stays
                Assert.Equal(DbType.Int32, c.GetProviderDBType(DbType.Int32, "INTEGER"));
                Assert.Equal("x", c.GetFrameworkType("x", "INTEGER"));

                // A parameter wrapping a SqlParameter still gets the default cast VARCHAR(254),
                // but setting its type from a DB2 name throws VSProviderException.
                VSParameter other = new VSParameter(new System.Data.SqlClient.SqlParameter());
                Assert.Equal("VARCHAR(254)", c.GetCastAsStringForType(other));
                Assert.Throws<VSProviderException>(() => c.SetParameterTypeFromDatabaseType("INTEGER", ref other));
                // A null parameter, an empty type name and a null type name are each refused with
                // ArgumentException.
                VSParameter none = null;
                Assert.Throws<ArgumentException>(() => c.SetParameterTypeFromDatabaseType("INTEGER", ref none));
                Assert.Throws<ArgumentException>(() => c.SetParameterTypeFromDatabaseType("", ref other));
                Assert.Throws<ArgumentException>(() => c.GetDbTypeAsObjectFromDatabaseType(null));
                return 0;
            });
    }

    [Fact]
    public void TimestampCastKeepsItsPrecisionOnlyWhereThePlatformTakesIt()
    {
        // On this platform and version a size of 6 is dropped: TIMESTAMP casts without precision.
        using (TestServer server = new TestServer("DB2", "09.01.0005"))
            Assert.Equal("TIMESTAMP", OnConnection(server, (provider, c) => Cast(c, "TIMESTAMP", 6)));
    }

    [Fact]
    public void InformixTypeMapsNameTheDbTypeAndFrameworkType()
    {
        using (TestServer server = new TestServer("IDS/UNIX64", "11.70.0000"))
        {
            // Connected with an IfxVSProvider under the "informix" name, not through OnConnection.
            VSConnection c = server.Connect(new IfxVSProvider(), "informix");
            Assert.Equal(DbType.Currency, c.GetProviderDBType(null, "MONEY"));
            Assert.Equal(DB2Type.Decimal, c.GetDbTypeAsObjectFromDatabaseType("MONEY"));
            Assert.Equal(DB2Type.Integer, c.GetDbTypeAsObjectFromDatabaseType("serial8"));
            Assert.Equal(typeof(long), c.GetFrameworkType(null, "SERIAL8"));
            Assert.Equal("System.TimeSpan", c.GetFrameworkType(null, "TIME"));
            // LVARCHAR casts as VARCHAR, with the size added only when it is nonzero.
            Assert.Equal("VARCHAR", Cast(c, "LVARCHAR", 0));
            Assert.Equal("VARCHAR(100)", Cast(c, "LVARCHAR", 100));
            Assert.Equal("INTEGER", Cast(c, "SERIAL", 4));
            // GetProviderDBType takes only the upper-case MONEY here, while
            // GetDbTypeAsObjectFromDatabaseType above took lower-case serial8.
            Assert.Throws<Exception>(() => c.GetProviderDBType(null, "money"));
            Assert.Throws<Exception>(() => c.GetFrameworkType(null, null));
            Assert.Throws<ArgumentException>(() => c.GetDbTypeAsObjectFromDatabaseType(""));
        }
    }

    [Fact]
    public void ConnectionStringIsReadAndRebuiltByTheDb2Builder()
    {
        using (TestServer server = new TestServer("DB2/LINUXX8664", "09.07.0000"))
        {
            string built = OnConnection(server, (provider, c) =>
            {
                VSConnectionStringBuilder builder = c.CreateVSConnectionStringBuilder();
                Assert.IsType<VSConnectionStringBuilderDB2>(builder);
                Assert.Same(c, builder.VsConnectionInst);
                DbConnectionStringBuilder keys = builder.DbConnectionStringBuilderInst;
                // Loading the server's string makes its keys readable; CurrentSchema stays null
                // until set, and setting it appends ";CurrentSchema=SHOP" to the rebuilt string.
                keys.ConnectionString = server.ConnectionString();
                Assert.Equal("db2admin", keys["uid"]);
                Assert.Null(keys["CurrentSchema"]);
                keys["CurrentSchema"] = "SHOP";
                return keys.ConnectionString;
            });
            Assert.EndsWith(";CurrentSchema=SHOP", built);
            string error;
            // The rebuilt string is proved by a fresh connection through TestConn; error carries
            // the message shown if it fails.
            Assert.True(new DB2VSProvider().TestConn(built, out error), error);
        }
    }

    [Fact]
    public void DataAdapterFillsAndWritesBackThroughGeneratedCommands()
    {
        using (TestServer server = new TestServer("DB2/LINUXX8664", "09.07.0000"))
        {
            server.Run("CREATE TABLE SHOP.CUSTOMER (ID INTEGER NOT NULL PRIMARY KEY, NAME VARCHAR(40))",
                "INSERT INTO SHOP.CUSTOMER VALUES (1, 'Ann')", "INSERT INTO SHOP.CUSTOMER VALUES (2, 'Bob')");
            string names = OnConnection(server, (provider, c) =>
            {
                // The insert, update and delete commands are generated from the SELECT, with
                // quoted schema, table and column names and positional '?' markers.
                DbDataAdapter da = provider.CreateDASetAllCommands(new VSCommand("SELECT * FROM SHOP.CUSTOMER", CommandType.Text, c)).DbDataAdapterInst;
                Assert.Equal("INSERT INTO \"SHOP\".\"CUSTOMER\" (\"ID\", \"NAME\") VALUES (?, ?)", da.InsertCommand.CommandText);
                DataTable table = new DataTable();
                da.Fill(table);
                table.Rows[0]["NAME"] = "Anne";
                table.Rows[1].Delete();
                table.Rows.Add(3, "Cy");
                // One modified, one deleted and one added row give 3; refilling and sorting by ID
                // then yields "1:Anne,3:Cy".
                Assert.Equal(3, da.Update(table));

                table = new DataTable();
                da.Fill(table);
                return string.Join(",", Array.ConvertAll(table.Select("", "ID"), r => r["ID"] + ":" + r["NAME"]));
            });
            Assert.Equal("1:Anne,3:Cy", names);
        }
    }

    [Fact]
    public void DataAdapterSetsOnlyTheAskedCommand()
    {
        using (TestServer server = new TestServer("DB2/LINUXX8664", "09.07.0000"))
        {
            server.Run("CREATE TABLE SHOP.T (ID INTEGER NOT NULL PRIMARY KEY, V INTEGER)");
            OnConnection(server, (provider, c) =>
            {
                VSCommand select = new VSCommand("SELECT * FROM SHOP.T", CommandType.Text, c);
                // Each CreateDASet...Command call sets only its own command, leaving the others
                // null.
                DbDataAdapter insert = provider.CreateDASetInsertCommand(select).DbDataAdapterInst;
                Assert.NotNull(insert.InsertCommand);
                Assert.Null(insert.UpdateCommand);
                Assert.StartsWith("UPDATE \"SHOP\".\"T\" SET", provider.CreateDASetUpdateCommand(select).DbDataAdapterInst.UpdateCommand.CommandText);
                Assert.Null(provider.CreateDASetDeleteCommand(select).DbDataAdapterInst.InsertCommand);
                // The adapter's SelectCommand is the command's own DbCommand object, not a copy.
                Assert.Same(select.DbCommandInst, provider.CreateDataAdapter(select).DbDataAdapterInst.SelectCommand);
                Assert.Throws<ArgumentException>(() => provider.CreateDASetAllCommands(null));
                Assert.Throws<ArgumentException>(() => provider.CreateDASetInsertCommand(null));
                Assert.Throws<ArgumentException>(() => provider.CreateDASetUpdateCommand(null));
                Assert.Throws<ArgumentException>(() => provider.CreateDASetDeleteCommand(null));
                return 0;
            });
        }
    }

    [Fact]
    public void ProcedureParametersAreDerivedFromTheCatalog()
    {
        using (TestServer server = new TestServer("DB2/LINUXX8664", "09.07.0000"))
        {
            // Catalog rows for SHOP.GETORDERS: CUST with ROWTYPE 'P' at ordinal 1 and N with
            // ROWTYPE 'B' at ordinal 2.
            server.Run(
                "INSERT INTO SYSCAT.ROUTINES (ROUTINESCHEMA, ROUTINENAME, ROUTINETYPE, SPECIFICNAME) VALUES ('SHOP', 'GETORDERS', 'P', 'SQL100101')",
                "INSERT INTO SYSCAT.ROUTINEPARMS (ROUTINESCHEMA, ROUTINENAME, SPECIFICNAME, PARMNAME, ROWTYPE, ORDINAL, TYPESCHEMA, TYPENAME, LENGTH, SCALE) VALUES ('SHOP', 'GETORDERS', 'SQL100101', 'CUST', 'P', 1, 'SYSIBM', 'INTEGER', 4, 0)",
                "INSERT INTO SYSCAT.ROUTINEPARMS (ROUTINESCHEMA, ROUTINENAME, SPECIFICNAME, PARMNAME, ROWTYPE, ORDINAL, TYPESCHEMA, TYPENAME, LENGTH, SCALE) VALUES ('SHOP', 'GETORDERS', 'SQL100101', 'N', 'B', 2, 'SYSIBM', 'VARCHAR', 20, 0)");
            OnConnection(server, (provider, c) =>
            {
                VSCommand call = new VSCommand("SHOP.GETORDERS", CommandType.StoredProcedure, c);
                provider.DeriveParameters(ref call);
                DB2ParameterCollection ps = (DB2ParameterCollection)call.DbCommandInst.Parameters;
                // The derived set is the two catalog parameters plus a return value placed first,
                // so CUST sits at index 1 and the 'B' row becomes InputOutput at index 2.
                Assert.Equal(3, ps.Count);
                Assert.Equal(ParameterDirection.ReturnValue, ps[0].Direction);
                Assert.Equal("CUST", ps[1].ParameterName);
                Assert.Equal(ParameterDirection.InputOutput, ps[2].Direction);
                Assert.Equal("VARCHAR(20)", c.GetCastAsStringForType(new VSParameter(ps[2])));

                VSCommand missing = new VSCommand("SHOP.NOPE", CommandType.StoredProcedure, c);
                // An unknown procedure surfaces the server's DB2Exception with SQLCODE -440
                // instead of an empty list.
                Assert.Equal(-440, Assert.Throws<DB2Exception>(() => provider.DeriveParameters(ref missing)).SqlCode);
                VSCommand none = null;
                Assert.Throws<ArgumentException>(() => provider.DeriveParameters(ref none));
                return 0;
            });
        }
    }

    /// <summary>A connection of another client, as the IDE could hand the provider.</summary>
    sealed class OtherClientConnection : VSConnection
    {
        /// <summary>
        /// Returns no reader; this is the only member the class supplies.
        /// </summary>
        public override Microsoft.VisualStudio.Data.DataReader GetDataReaderDbObject() { return null; }
    }

    [Fact]
    public void ANonDb2CommandIsLeftAloneByDeriveButRefusedByTheAdapter()
    {
        DB2VSProvider provider = new DB2VSProvider();
        VSConnection c = new OtherClientConnection();
        // Initialized with a SqlConnection, so commands on this connection carry no DB2 command.
        c.InitializeConnection(provider, new System.Data.SqlClient.SqlConnection());
        VSCommand other = new VSCommand("P", CommandType.StoredProcedure, c);
        // Deriving leaves the parameters empty without throwing, while building an adapter for the
        // same command throws InvalidCastException.
        provider.DeriveParameters(ref other);
        Assert.Empty(other.DbCommandInst.Parameters);
        Assert.Throws<InvalidCastException>(() => provider.CreateDataAdapter(other));
    }
}
