using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using IBM.Data.DB2;
using IBM.Data.Tools.Extension.Common;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Provider.DB2;
using IBM.Data.Tools.Provider.DB2.Informix;
using IBM.Data.Tools.Provider.DB2.zSeries;
using IBM.Data.Tools.Provider.Package.Common;
using Microsoft.VisualStudio.Shell.Interop;
using VisualStudioIde;
using Xunit;

/// <summary>Debugging a procedure and a procedure's result sets.</summary>
[Collection("IDE stand-in")]
public class DebuggerTests
{
    /// <summary>
    /// Catalog rows for a LUW server: schema SHOP and procedure SHOP.GETORDERS, specific name
    /// SQL100101, with one IN INTEGER parameter CUST and one dynamic result set. Its text declares
    /// cursor C1 WITH RETURN over ORDERNO and AMOUNT, and cursor C2 without it; the result-set test
    /// expects only C1's columns.
    /// </summary>
    static readonly string[] Luw =
    {
        "INSERT INTO SYSCAT.SCHEMATA (SCHEMANAME, OWNER, OWNERTYPE, DEFINER) VALUES ('SHOP', 'DB2ADMIN', 'U', 'DB2ADMIN')",
        "INSERT INTO SYSCAT.PROCEDURES (PROCSCHEMA, PROCNAME, SPECIFICNAME, DEFINER, PARM_COUNT, ORIGIN, LANGUAGE, PARM_STYLE, RESULT_SETS, VALID, TEXT) VALUES ('SHOP', 'GETORDERS', 'SQL100101', 'DB2ADMIN', 1, 'Q', 'SQL', 'SQL', 1, 'Y', '')",
        "INSERT INTO SYSCAT.ROUTINES (ROUTINESCHEMA, ROUTINENAME, ROUTINETYPE, OWNER, DEFINER, SPECIFICNAME, ROUTINEID, ORIGIN, PARM_COUNT, LANGUAGE, RESULT_SETS, VALID, PARAMETER_STYLE, DEBUG_MODE, TEXT) VALUES ('SHOP', 'GETORDERS', 'P', 'DB2ADMIN', 'DB2ADMIN', 'SQL100101', 1, 'Q', 1, 'SQL', 1, 'Y', 'SQL', 'ALLOW', "
            + "'CREATE PROCEDURE SHOP.GETORDERS (IN CUST INTEGER) DYNAMIC RESULT SETS 1 LANGUAGE SQL BEGIN DECLARE C1 CURSOR WITH RETURN FOR SELECT ORDERNO, AMOUNT FROM SHOP.ORDERS WHERE CUSTID = CUST; DECLARE C2 CURSOR FOR SELECT 1 FROM SHOP.ORDERS; OPEN C1; END')",
        "INSERT INTO SYSCAT.ROUTINEPARMS (ROUTINESCHEMA, ROUTINENAME, SPECIFICNAME, PARMNAME, ROWTYPE, ORDINAL, TYPESCHEMA, TYPENAME, LENGTH, SCALE) VALUES ('SHOP', 'GETORDERS', 'SQL100101', 'CUST', 'P', 1, 'SYSIBM', 'INTEGER', 4, 0)",
        "INSERT INTO SYSCAT.PROCPARMS (PROCSCHEMA, PROCNAME, SPECIFICNAME, ORDINAL, PARMNAME, TYPESCHEMA, TYPENAME, LENGTH, SCALE, PARM_MODE) VALUES ('SHOP', 'GETORDERS', 'SQL100101', 1, 'CUST', 'SYSIBM', 'INTEGER', 4, 0, 'IN')"
    };

    /// <summary>
    /// The IDE's part: its debugger (the stand-in), and its check of the server, which offers the
    /// unified debugger where the server answers the unified debugger's session manager.
    /// </summary>
    static DebuggerStandIn Ide(VSConnection c)
    {
        DebuggerStandIn debugger = new DebuggerStandIn();
        VSServiceProvider.SetService(typeof(SVsShellDebugger).GUID, debugger);
        try
        {
            // The values (null, 0, null) add three new parameters: two inputs and a last output,
            // because the last value is null. Where the server has no such procedure, the call
            // throws VSCommandException, which is caught below and leaves the features as the
            // connection reported them.
            Call(c.CreateCommand("CALL SYSPROC.DBG_PingSessionManager(?, ?, ?)"), null, 0, null);
            // Reached only when the ping returned; on the 8.2 server the ping throws, so
            // UnifiedDebugger stays unsupported, as LuwV8StoredProcedureDebugger asserts.
            c.ListOfFeatures.SetFeature(ProviderFeature.UnifiedDebugger, SupportEnum.Supported);
            c.ListOfFeatures.SetFeature(ProviderFeature.GenerateCommandTextForUnifiedDebugger, SupportEnum.Supported);
            c.ListOfFeatures.SetFeature(ProviderFeature.IBMDBServerZvDebuggingSupport, SupportEnum.Supported);
        }
        catch (VSCommandException)
        {
        }
        return debugger;
    }

    /// <summary>Runs a command with its parameters' values in order (new parameters where it has none); the reply of its last output, as text.</summary>
    static string Call(VSCommand command, params object[] values)
    {
        // A value whose index is past the command's parameters adds a parameter named P0, P1 and
        // so on; it is an Output parameter only when the value is null and last. Otherwise the
        // existing parameter takes the value, with a string turned into UTF-8 bytes where that
        // parameter is Blob-typed.
        for (int i = 0; i < values.Length; i++)
        {
            if (i >= command.DbCommandInst.Parameters.Count)
                command.DbCommandInst.Parameters.Add(new DB2Parameter("P" + i, values[i]) { Direction = values[i] == null && i == values.Length - 1 ? ParameterDirection.Output : ParameterDirection.Input });
            else
                command.DbCommandInst.Parameters[i].Value = values[i] is string && ((DB2Parameter)command.DbCommandInst.Parameters[i]).DB2Type == DB2Type.Blob ? Encoding.UTF8.GetBytes((string)values[i]) : values[i];
        }
        // Any failure surfaces as an exception from here; the v8 test relies on this to expect
        // VSCommandException.
        command.ExecuteCommand();
        // The reply is the last output parameter, or the one named XMLREPLY when the command has
        // one. Last throws InvalidOperationException if no output parameter exists.
        object reply = command.DbCommandInst.Parameters.Cast<DB2Parameter>().Last(p => p.Direction == ParameterDirection.Output && (p.ParameterName == "XMLREPLY" || !command.DbCommandInst.Parameters.Contains("XMLREPLY"))).Value;
        // Byte replies are decoded as UTF-8; a null reply gives an empty string through
        // Convert.ToString.
        return reply is byte[] ? Encoding.UTF8.GetString((byte[])reply) : Convert.ToString(reply);
    }

    [Fact]
    public void LuwUnifiedDebuggerSession()
    {
        using (TestServer server = new TestServer("DB2/LINUXX8664", "09.07.0000"))
        {
            server.Run(Luw);
            VSConnection c = server.Connect();
            bool visible, enabled;
            // Before Ide() sets any feature, the debug item is hidden; the procedure name is
            // passed in double quotes.
            c.ProceduresFolderProvider.QueryStatusDebug("\"GETORDERS\"", "SHOP", "SQL100101", out visible, out enabled);
            Assert.False(visible);
            DebuggerStandIn debugger = Ide(c);
            c.ProceduresFolderProvider.QueryStatusDebug("\"GETORDERS\"", "SHOP", "SQL100101", out visible, out enabled);
            // After a successful ping in Ide(), the same query shows the item and enables it.
            Assert.True(visible && enabled);
            c.ProceduresFolderProvider.LaunchDebugger("\"GETORDERS\"", "SHOP", "SQL100101");
            // Single() also checks that exactly one target was recorded; the argument is the
            // schema-qualified name with the quotes gone.
            Assert.Equal("SHOP.GETORDERS", debugger.Launched.Single().bstrArg);
            // The options hold the debugger kind, the specific name, an empty Version and
            // BodyOffset 0.
            Assert.StartsWith("Debugger=Unified;SpecificName=SQL100101;Version=;BodyOffset=0", debugger.Launched[0].bstrOptions);
            Assert.Contains("/SHOP/GETORDERS/SHOP/SQL100101", debugger.Launched[0].bstrExe);

            DebuggerCommandBuilder b = c.GetDebuggerCommandBuilder();
            Assert.IsType<DB2UnifiedDebuggerCommandBuilder>(b);
            // Starting the session manager on port 4553 with timeout 60 gives rc 0.
            Assert.Contains("rc=\"0\"", Call(b.GetRunSessionManagerCommand(), 4553, 60));
            // A second start on the same port gives rc 4 rather than 0.
            Assert.Contains("rc=\"4\"", Call(b.GetRunSessionManagerCommand(), 4553, 60));
            VSCommand lookup = b.GetLookupSessionManagerCommand();
            // The lookup's reply is the port as text; HOST is read only when the reply is "4553",
            // otherwise host stays null and the next assertion fails.
            string host = Call(lookup) == "4553" ? (string)lookup.DbCommandInst.Parameters["HOST"].Value : null;
            // The expected host is the server folder's name in upper case.
            Assert.Equal(new System.IO.DirectoryInfo(server.Folder).Name.ToUpperInvariant(), host);
            // Initializing a client with session 5 returns client id 1, which the later requests
            // use.
            Assert.Contains("<Client id=\"1\" session=\"5\"/>", Call(b.GetInitializeClientCommand(), host, 4553, "<Request session=\"5\"/>"));
            // The request holds two elements, SetBreakpoint and Run, so two requests are queued.
            Assert.Contains("2 request(s) queued", Call(b.GetSendClientRequestsCommand(), host, 4553, "<Request client=\"1\"><SetBreakpoint/><Run/></Request>"));
            // Sends the XML command, its text value and one binary byte.
            Assert.Contains("1 command(s) queued", Call(b.GetSendClientCommandsCommand(), host, 4553, "<Request client=\"1\"><SetVariable/></Request>", "<V>7</V>", new byte[] { 7 }));
            // Client 9 was never initialized, so the request gives rc 8.
            Assert.Contains("rc=\"8\"", Call(b.GetSendClientRequestsCommand(), host, 4553, "<Request client=\"9\"><Run/></Request>"));
            VSCommand recv = b.GetRecvClientReportsCommand();
            Call(recv, host, 4553, "<Request client=\"1\"/>");
            // The report for the SetVariable command gives the text "<V>7</V>" as 8 bytes and the
            // binary value as 1 byte; the report's XML comes back in the XMLDATA output as bytes.
            Assert.Contains("for=\"SetVariable\" xmlBytes=\"8\" binBytes=\"1\"", Encoding.UTF8.GetString((byte[])recv.DbCommandInst.Parameters["XMLDATA"].Value));
            Assert.Equal(new byte[] { 7 }, recv.DbCommandInst.Parameters["BINDATA"].Value);
            // The first receive drained the queue, so the second finds no reports.
            Assert.Contains("0 report(s)", Call(recv, host, 4553, "<Request client=\"1\"/>"));
            // Client 1 is still registered at this point; it is terminated next.
            Assert.Contains("has 1 client(s)", Call(b.GetPingSessionManagerCommand(), host, 4553));
            Assert.Contains("rc=\"0\"", Call(b.GetTerminateClientCommand(), host, 4553, "<Request client=\"1\"/>"));
            Assert.Contains("rc=\"0\"", Call(b.GetEndSessionManagerCommand(), host, 4553));
            // Once the session manager has ended, the ping gives rc 8.
            Assert.Contains("rc=\"8\"", Call(b.GetPingSessionManagerCommand(), host, 4553));
            // With the debugger service removed, LaunchDebugger throws InvalidOperationException
            // rather than recording a target.
            VSServiceProvider.SetService(typeof(SVsShellDebugger).GUID, null);
            Assert.Throws<InvalidOperationException>(() => c.ProceduresFolderProvider.LaunchDebugger("GETORDERS", "SHOP", "SQL100101"));
        }
    }

    [Fact]
    public void LuwV8StoredProcedureDebugger()
    {
        using (TestServer server = new TestServer("DB2/LINUXX8664", "08.02.0000"))
        {
            VSConnection c = server.Connect();
            DebuggerStandIn debugger = Ide(c);
            // The 8.2 server does not answer the ping, so Ide() leaves the unified debugger
            // unsupported.
            Assert.False(c.IsFeatureSupported(ProviderFeature.UnifiedDebugger));
            VSCommand set, cleanup;
            string host;
            ushort port;
            // Session 12 gets a set-up command and a cleanup command, and no host.
            c.InitializeDebug(12, out set, out cleanup, out host, out port);
            Assert.Null(host);
            set.ExecuteCommand();
            Assert.Equal(0, set.DbCommandInst.Parameters["RESULT"].Value);
            // The set-up command writes debugger.xml under the server folder's debug directory,
            // naming session 12 and user DB2ADMIN.
            Assert.Contains("id=\"12\" user=\"DB2ADMIN\"", System.IO.File.ReadAllText(System.IO.Path.Combine(server.Folder, "debug", "debugger.xml")));
            cleanup.ExecuteCommand();
            Assert.Equal(0, cleanup.DbCommandInst.Parameters["RESULT"].Value);
            cleanup.ExecuteCommand();
            // A second cleanup gives RESULT 1 where the first gave 0.
            Assert.Equal(1, cleanup.DbCommandInst.Parameters["RESULT"].Value);

            DebuggerCommandBuilder b = c.GetDebuggerCommandBuilder();
            // This builder has no session manager lookup or run command, and its client commands
            // are in the DB2DEBUG schema.
            Assert.Null(b.GetLookupSessionManagerCommand());
            Assert.Null(b.GetRunSessionManagerCommand());
            Assert.Equal("DB2DEBUG.DBG_InitializeClient", b.GetInitializeClientCommand().DbCommandInst.CommandText);
            Assert.Contains("<Client id=\"1\"", Call(b.GetInitializeClientCommand(), "ide-host", 4553, "<Request/>"));
            Assert.Contains("rc=\"0\"", Call(b.GetEndSessionManagerCommand(), "ide-host", 4553));

            c.ProceduresFolderProvider.LaunchDebugger("GETORDERS", "SHOP", "SQL100101");
            // With the unified debugger off, the launch names the stored-procedure debugger.
            Assert.StartsWith("Debugger=StoredProcedure;", debugger.Launched.Single().bstrOptions);
            Assert.Throws<VSCommandException>(() => Call(c.CreateCommand("CALL SYSPROC.DBG_PingSessionManager(?, ?, ?)"), "h", 1, null));
        }
        using (TestServer server = new TestServer("DB2/LINUXX8664", "08.02.0008"))
        {
            bool visible, enabled;
            VSConnection c = server.Connect();
            Ide(c);
            // The 08.02.0008 server neither shows nor enables the debug item.
            c.ProceduresFolderProvider.QueryStatusDebug("GETORDERS", "SHOP", "SQL100101", out visible, out enabled);
            Assert.False(visible || enabled);
        }
    }

    [Theory]
    [InlineData("08.01.0005")]
    [InlineData("09.01.0005")]
    public void ZosClientInformationAndLevel(string version)
    {
        using (TestServer server = new TestServer("DB2", version))
        {
            VSConnection c = server.Connect();
            DebuggerStandIn debugger = Ide(c);
            int rc;
            string platform, level, build, serverVersion;
            // The server version is reported as 8.1 or 9.1, following the first two digits of the
            // version given.
            Assert.True(((ProcedureZ)c.ProceduresFolderProvider).CheckDebugLevel(out rc, out platform, out serverVersion, out level, out build));
            Assert.Equal(version.StartsWith("08") ? "8.1" : "9.1", serverVersion);
            VSCommand set, cleanup;
            string host;
            ushort port;
            // On z/OS no set-up command is returned; the session is carried by the connection's
            // client information instead. For example, host "H" gives application information
            // "DB2DEBUGD-H:4553" and workstation "SESSION-7".
            c.InitializeDebug(7, out set, out cleanup, out host, out port);
            Assert.Null(set);
            DB2Connection db2 = (DB2Connection)c.DbConnectionInst;
            Assert.Equal("DB2DEBUGD-" + host + ":4553", db2.ClientApplicationInformation);
            Assert.Equal("SESSION-7", db2.ClientWorkStation);

            DebuggerCommandBuilder b = c.GetDebuggerCommandBuilder();
            // Version 8 gets its own builder class; version 9 shares the LUW unified builder.
            Assert.IsType(version.StartsWith("08") ? typeof(Zv8UnifiedDebuggerCommandBuilder) : typeof(DB2UnifiedDebuggerCommandBuilder), b);
            VSCommand lookup = b.GetLookupSessionManagerCommand();
            Call(lookup);
            // The lookup reports the same host that InitializeDebug returned.
            Assert.Equal(host, lookup.DbCommandInst.Parameters["HOST"].Value);
            // The client joins session 7, the number given to InitializeDebug; a different host
            // gives rc 8.
            Assert.Contains("session=\"7\"", Call(b.GetInitializeClientCommand(), host, (int)port, "<Request/>"));
            Assert.Contains("rc=\"8\"", Call(b.GetInitializeClientCommand(), "elsewhere", (int)port, "<Request/>"));

            c.ProceduresFolderProvider.LaunchDebugger("P1", "DEV", "P1");
            Assert.StartsWith("Debugger=Unified;SpecificName=P1", debugger.Launched.Single().bstrOptions);
        }
        // The "Debugger=no" setting makes the debug level check fail, so no v8 builder is given
        // and a launch throws.
        using (TestServer server = new TestServer("DB2", version, "Debugger=no\n"))
        {
            int rc;
            string platform, level, build, serverVersion;
            VSConnection c = server.Connect();
            Ide(c);
            Assert.False(((ProcedureZ)c.ProceduresFolderProvider).CheckDebugLevel(out rc, out platform, out serverVersion, out level, out build));
            Assert.Null(c.GetDebuggerCommandBuilder() as Zv8UnifiedDebuggerCommandBuilder);
            Assert.Throws<InvalidOperationException>(() => c.ProceduresFolderProvider.LaunchDebugger("P1", "DEV", "P1"));
        }
    }

    [Theory]
    [InlineData("AS", "05.04.0000", "BodyOffset=1", true)]
    [InlineData("IDS/UNIX64", "11.70.0000", "BodyOffset=0", true)]
    [InlineData("IDS/UNIX64", "11.50.0000", null, false)]
    public void IbmiAndInformixLaunch(string type, string version, string offset, bool shown)
    {
        // An AS server connects through the DB2 provider as db2admin; an Informix server connects
        // through the Informix provider as informix.
        using (TestServer server = new TestServer(type, version))
        {
            VSConnection c = server.Connect(type == "AS" ? new DB2VSProvider() : new IfxVSProvider(), type == "AS" ? "db2admin" : "informix");
            DebuggerStandIn debugger = Ide(c);
            bool visible, enabled;
            c.ProceduresFolderProvider.QueryStatusDebug("GETORDERS", "SHOP", "GETORDERS", out visible, out enabled);
            Assert.Equal(shown, visible && enabled);
            c.ProceduresFolderProvider.LaunchDebugger("GETORDERS", "SHOP", "GETORDERS");
            // Where the item is hidden, as on Informix 11.50, the launch records nothing and does
            // not throw.
            Assert.Equal(shown ? 1 : 0, debugger.Launched.Count);
            if (shown)
                Assert.EndsWith(offset, debugger.Launched[0].bstrOptions);
        }
    }

    [Fact]
    public void ResultSetsDerivedByRunningTheProcedure()
    {
        using (TestServer server = new TestServer("DB2/LINUXX8664", "09.07.0000"))
        {
            server.Run(Luw);
            server.Run("CREATE TABLE SHOP.ORDERS (ORDERNO INTEGER, CUSTID INTEGER, AMOUNT DECIMAL(9,2))");
            VSConnection c = server.Connect();
            // The derivation command calls the procedure by its schema-qualified name and binds
            // only CUST as input.
            VSCommand call = c.ProceduresFolderProvider.GetDeriveResultSetRoutineCmd("SHOP", "SQL100101");
            Assert.Equal("SHOP.GETORDERS", call.DbCommandInst.CommandText);
            Assert.Equal("CUST", call.DbCommandInst.Parameters.Cast<DB2Parameter>().Single(p => p.Direction == ParameterDirection.Input).ParameterName);
            DataSet sets = c.ProceduresFolderProvider.DeriveResultSetsDS("SHOP", "SQL100101");
            DataTable set = sets.Tables.Cast<DataTable>().Single();
            // One row per column of C1; C2's column is not listed.
            Assert.Equal(new[] { "ORDERNO", "AMOUNT" }, set.Rows.Cast<DataRow>().Select(r => (string)r["ColumnName"]));
            Assert.Equal("System.Int32", set.Rows[0]["DataType"]);
            // Each row carries the procedure's specific name; an empty specific name throws
            // ArgumentException.
            Assert.Equal("SQL100101", set.Rows[0]["SPECIFICNAME"]);
            Assert.Throws<ArgumentException>(() => c.ProceduresFolderProvider.DeriveResultSetsDS("SHOP", ""));
        }
        using (TestServer server = new TestServer("IDS/UNIX64", "11.70.0000"))
        {
            // The procedure text is split across two sysprocbody rows, joined in seqno order, and
            // its SELECT gives the columns.
            server.Run("INSERT INTO informix.sysprocedures (procname, owner, procid, numargs, isproc, specificname) VALUES ('getorders', 'shop', 10, 0, 't', 'getorders')",
                "INSERT INTO informix.sysprocbody (procid, datakey, seqno, data) VALUES (10, 'T', 1, 'CREATE PROCEDURE shop.getorders() ')",
                "INSERT INTO informix.sysprocbody (procid, datakey, seqno, data) VALUES (10, 'T', 2, 'SELECT tabname, owner FROM informix.systables; END PROCEDURE')");
            VSConnection c = server.Connect(new IfxVSProvider(), "informix");
            DataSet sets = c.ProceduresFolderProvider.DeriveResultSetsDS("shop", "getorders");
            Assert.Equal(new[] { "tabname", "owner" }, sets.Tables[0].Rows.Cast<DataRow>().Select(r => (string)r["ColumnName"]));
            // an SPL procedure's RETURN ... WITH RESUME rows, typed by its RETURNING clause
            server.RunFile("ifx-server.sql");
            // The specific name carries the signature, and the command binds its one integer
            // argument.
            Assert.Equal(1, c.ProceduresFolderProvider.GetDeriveResultSetRoutineCmd("shop", "table_list(integer)").DbCommandInst.Parameters.Count);
            DataTable returned = c.ProceduresFolderProvider.DeriveResultSetsDS("shop", "table_list(integer)").Tables[0];
            // Each row shows its column's name and .NET type, taken from the RETURNING clause.
            Assert.Equal(new[] { "tabname:System.String", "ncols:System.Int32" }, returned.Rows.Cast<DataRow>().Select(r => r["ColumnName"] + ":" + r["DataType"]));
        }
    }

    [Fact]
    public void ResultSetDialogWhenTheCallFails()
    {
        using (TestServer server = new TestServer("DB2/LINUXX8664", "09.07.0000"))
        {
            string shown = null;
            // The callback keeps the title of each form shown while the answers are in place.
            DialogAnswers answers = new DialogAnswers(form => shown = form.Text);
            // Unlike the previous test, SHOP.ORDERS is never created here, so running GETORDERS
            // fails.
            server.Run(Luw);
            VSConnection c = server.Connect();
            DataSet sets = c.ProceduresFolderProvider.DeriveResultSetsDS("SHOP", "SQL100101");
            // Even after the failure, one result set named ResultSet1 comes back, with a
            // ColumnName column.
            Assert.Equal("ResultSet1", sets.Tables.Cast<DataTable>().Single().TableName);
            Assert.True(sets.Tables[0].Columns.Contains("ColumnName"));
            answers.Dispose();
            // The dialog's title names the procedure and its specific name.
            Assert.Equal("SHOP.GETORDERS (SQL100101)", shown);
        }
    }
}
