// The IDE's part in debugging a procedure and in learning its result sets, and no more: the
// IDE's debugger is a stand-in that records what it is asked to start (VisualStudioIde); its
// check of the server's debugger sets the connection's debugger features; its session with the
// server (session setup, the session manager and a client of it) runs the connection's own
// debugger commands on the server.
using System;
using System.Data;
using System.Linq;
using System.Text;
using IBM.Data.DB2;
using IBM.Data.Tools.Extension.Common;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Provider.Package.Common;
using IBM.Data.Tools.Provider.DB2.zSeries;
using IBM.Data.Tools.Utilities.Common;
using Microsoft.VisualStudio.Shell.Interop;
using VisualStudioIde;

static class Debug
{
    const int SessionId = 1;

    /// <summary>debug "cs" schema procedure [specific name]; resultsets "cs" schema specific name</summary>
    public static int Run(VSProvider provider, string[] args)
    {
        return Program.OnConnection(provider, args[2], c =>
        {
            if (args[1] == "resultsets")
                return ResultSets(c, args[3], args[4]);
            return DebugProcedure(c, args[3], args[4], args.Length > 5 ? args[5] : args[4]);
        });
    }

    static int DebugProcedure(VSConnection c, string schema, string name, string specificName)
    {
        DebuggerStandIn debugger = StartIde(c);
        VSProc procedures = c.ProceduresFolderProvider;
        bool visible, enabled;
        procedures.QueryStatusDebug(name, schema, specificName, out visible, out enabled);
        Console.WriteLine("debug command: " + (visible ? "visible" : "hidden") + ", " + (enabled ? "enabled" : "disabled"));
        if (!enabled)
            return 1;
        procedures.LaunchDebugger(name, schema, specificName);
        foreach (VsDebugTargetInfo4 target in debugger.Launched)
            Console.WriteLine("debugger started: " + target.bstrExe + " " + target.bstrArg + " (" + target.bstrOptions + ")");
        Session(c);
        return 0;
    }

    /// <summary>The IDE's debugger and its check of the connection's server.</summary>
    public static DebuggerStandIn StartIde(VSConnection c)
    {
        DebuggerStandIn debugger = new DebuggerStandIn();
        VSServiceProvider.SetService(typeof(SVsShellDebugger).GUID, debugger);
        DebugSupportCheck check = new DebugSupportCheck();
        VSServiceProvider.SetService(new Guid("f9df2ec1-2e0f-46c8-9f04-f633ab14bce0"), check);
        c.CheckDebuggerSupport();
        if (!check.Checked)
            check.CheckDebugSupport(c);
        return debugger;
    }

    /// <summary>
    /// The debugger's session with the server: the session set, the session manager started or
    /// looked up and pinged, a client of it that sends requests and commands and receives the
    /// reports, and all of it ended again.
    /// </summary>
    public static void Session(VSConnection c)
    {
        VSCommand setSession, cleanupSession;
        string host;
        ushort port;
        c.InitializeDebug(SessionId, out setSession, out cleanupSession, out host, out port);
        DB2Connection db2 = (DB2Connection)c.DbConnectionInst;
        Console.WriteLine("session " + SessionId + ": daemon " + (host ?? "-") + ":" + port + ", client information "
            + (db2.ClientApplicationInformation ?? "-") + ", workstation " + (db2.ClientWorkStation ?? "-"));
        if (setSession != null)
        {
            setSession.ExecuteCommand();
            Console.WriteLine(setSession.DbCommandInst.CommandText + ": RESULT " + setSession.DbCommandInst.Parameters["RESULT"].Value);
        }
        DebuggerCommandBuilder builder = c.GetDebuggerCommandBuilder();
        Console.WriteLine("command builder: " + (builder == null ? "none" : builder.GetType().Name));
        if (builder != null)
        {
            if (host == null)
            {
                host = IBM.Data.Tools.db2vcxml.DebuggingSettings.DefaultDaemonHost;
                port = IBM.Data.Tools.db2vcxml.DebuggingSettings.DefaultDaemonPort;
            }
            VSCommand run = builder.GetRunSessionManagerCommand();
            if (run != null)
                Call(run, "PORT", (int)port, "IDLETIMEOUT", 60);
            VSCommand lookup = builder.GetLookupSessionManagerCommand();
            if (lookup != null)
            {
                Call(lookup);
                if (!(lookup.DbCommandInst.Parameters["HOST"].Value is DBNull))
                {
                    host = (string)lookup.DbCommandInst.Parameters["HOST"].Value;
                    port = (ushort)Convert.ToInt32(lookup.DbCommandInst.Parameters["PORT"].Value);
                }
            }
            string client = Reply(Call(builder.GetInitializeClientCommand(), "HOST", host, "PORT", (int)port, "XMLREQUEST", Xml("<Request session=\"" + SessionId + "\"/>")), "XMLREPLY");
            string id = client.Contains("<Client id=\"") ? client.Split(new[] { "<Client id=\"" }, StringSplitOptions.None)[1].Split('"')[0] : "0";
            Call(builder.GetPingSessionManagerCommand(), "HOST", host, "PORT", (int)port);
            Call(builder.GetSendClientRequestsCommand(), "HOST", host, "PORT", (int)port, "XMLREQUEST", Xml("<Request client=\"" + id + "\"><SetBreakpoint line=\"3\"/><Run/></Request>"));
            Call(builder.GetSendClientCommandsCommand(), "HOST", host, "PORT", (int)port, "XMLREQUEST", Xml("<Request client=\"" + id + "\"><SetVariable name=\"CUST\"/></Request>"),
                "XMLDATA", Xml("<Value>42</Value>"), "BINDATA", new byte[] { 0, 0, 0, 42 });
            Call(builder.GetRecvClientReportsCommand(), "HOST", host, "PORT", (int)port, "XMLREQUEST", Xml("<Request client=\"" + id + "\"/>"));
            Call(builder.GetTerminateClientCommand(), "HOST", host, "PORT", (int)port, "XMLREQUEST", Xml("<Request client=\"" + id + "\"/>"));
            Call(builder.GetEndSessionManagerCommand(), "HOST", host, "PORT", (int)port);
        }
        if (cleanupSession != null)
        {
            cleanupSession.ExecuteCommand();
            Console.WriteLine(cleanupSession.DbCommandInst.CommandText + ": RESULT " + cleanupSession.DbCommandInst.Parameters["RESULT"].Value);
        }
    }

    /// <summary>Runs a debugger command with the named values; prints its outputs.</summary>
    static VSCommand Call(VSCommand command, params object[] values)
    {
        for (int i = 0; i < values.Length; i += 2)
            command.DbCommandInst.Parameters[(string)values[i]].Value = values[i + 1];
        command.ExecuteCommand();
        StringBuilder line = new StringBuilder(command.DbCommandInst.CommandText + ":");
        foreach (System.Data.Common.DbParameter p in command.DbCommandInst.Parameters)
        {
            if (p.Direction != ParameterDirection.Input)
                line.Append(" " + p.ParameterName + "=" + Reply(command, p.ParameterName));
        }
        Console.WriteLine(line);
        return command;
    }

    static string Reply(VSCommand command, string parameter)
    {
        object value = command.DbCommandInst.Parameters[parameter].Value;
        byte[] bytes = value as byte[];
        if (bytes != null && parameter == "BINDATA")
            return BitConverter.ToString(bytes);
        return bytes != null ? Encoding.UTF8.GetString(bytes) : Convert.ToString(value);
    }

    static byte[] Xml(string text)
    {
        return Encoding.UTF8.GetBytes(text);
    }

    /// <summary>
    /// A procedure's result sets as the designers derive them; where running the procedure
    /// fails, the result set dialog opens and the user's part accepts it.
    /// </summary>
    static int ResultSets(VSConnection c, string schema, string specificName)
    {
        Program.AnswerDialogs(c.DbConnectionInst.ConnectionString);
        DataSet resultSets = c.ProceduresFolderProvider.DeriveResultSetsDS(schema, specificName);
        if (resultSets == null || resultSets.Tables.Count == 0)
            Console.WriteLine("no result sets");
        foreach (DataTable table in resultSets == null ? new DataTable[0] : resultSets.Tables.Cast<DataTable>())
        {
            Console.WriteLine("result set " + table.TableName + ":");
            foreach (DataRow row in table.Rows)
            {
                Console.WriteLine("  " + row["ColumnName"] + " " + (table.Columns.Contains("DataTypeName") ? row["DataTypeName"] : row["DataType"])
                    + (table.Columns.Contains("RSName") ? " (" + row["RSName"] + ")" : ""));
            }
        }
        return 0;
    }

    /// <summary>
    /// The IDE debugger's check of a connection's server: where the server answers the unified
    /// debugger's session manager, the connection offers the unified debugger; on z/OS it reports
    /// the debugger's level.
    /// </summary>
    class DebugSupportCheck : ICheckDebugSupport
    {
        public bool Checked;

        public void CheckDebugSupport(VSConnection connection)
        {
            Checked = true;
            ProcedureZ zProcedures = connection.ProceduresFolderProvider as ProcedureZ;
            int rc;
            string platform, version, level, build;
            if (zProcedures != null && zProcedures.CheckDebugLevel(out rc, out platform, out version, out level, out build))
                Console.WriteLine("debugger level: " + platform + " " + version + " " + level + " " + build);
            VSCommand ping = connection.CreateCommand("SYSPROC.DBG_PingSessionManager", CommandType.StoredProcedure);
            foreach (string name in new[] { "HOST", "PORT", "XMLREPLY" })
            {
                VSParameter p = ping.CreateParameter();
                p.DbParameterInst.ParameterName = name;
                p.DbParameterInst.Direction = name == "XMLREPLY" ? ParameterDirection.Output : ParameterDirection.Input;
                ping.DbCommandInst.Parameters.Add(p.DbParameterInst);
            }
            try
            {
                ping.ExecuteCommand();
            }
            catch (DB2Exception e)
            {
                Console.WriteLine("unified debugger: none (" + e.Message + ")");
                return;
            }
            Console.WriteLine("unified debugger: yes");
            connection.ListOfFeatures.SetFeature(ProviderFeature.UnifiedDebugger, SupportEnum.Supported);
            connection.ListOfFeatures.SetFeature(ProviderFeature.GenerateCommandTextForUnifiedDebugger, SupportEnum.Supported);
            if (zProcedures != null)
                connection.ListOfFeatures.SetFeature(ProviderFeature.IBMDBServerZvDebuggingSupport, SupportEnum.Supported);
        }
    }
}
