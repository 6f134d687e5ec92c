/*
 * Sets up a DB2 connection for z/OS servers and carries out stored-procedure builds through a
 * build-utility procedure. Initialization replaces the provider objects, registers feature and
 * data-type flags (some depending on server probes), and fills type-equivalence lists. Any command
 * whose config contains OS390OPTIONS follows a set path: getActionType reduces the statement to an
 * action and a procedure name, handle390SPOperations picks the build option, executeSQL390 fills
 * thirteen positional parameters and calls the utility, and isBuildSuccessful reads the last
 * parameter's return code. Other commands run directly, between SET CURRENT DEBUG MODE statements.
 * The script overloads merge the connection's OS390OPTIONS XML into the config before handing the
 * script to a task.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.Text;
using System.Xml;

using IBM.Data.DB2;
using IBM.Data.Tools.DataType.Common;
using IBM.Data.Tools.db2vcxml;
using IBM.Data.Tools.Extension.Common;
using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Provider.Package.Common;
using IBM.Data.Tools.Task.Common;
using IBM.Data.Tools.Utilities.Common;

namespace IBM.Data.Tools.Provider.DB2.zSeries
{
    /// <summary>
    /// CLSCompliant(false) is needed because InitializeDebug exposes an out ushort parameter, and
    /// ushort is not a CLS-compliant type.
    /// </summary>
    [CLSCompliant(false)]
    public class VSConnectionZv9 : VSConnectionZ
    {
        /// <summary>
        /// The base initialization runs first, so the provider objects, DataConn and feature flags
        /// assigned after it are the ones left in place when this method returns.
        /// </summary>
        public override void InitializeConnection(VSProvider vsProvider, DbConnection dbConnection)
        {
            VSTrace.EnterIf( VSTrace.GetTraceSwitch( VSComponent.zSeries).TraceInfo );

            // First call base class.
            base.InitializeConnection(vsProvider, dbConnection);   // some things may need to be reset..

            // Providers - begin
            indexObjectProvider = new IndexZv9(this);
            procFolderProvider = new ProcedureZv9(this);
            tablesFolderProvider = new TableZv9(this);
            // Providers - end

            DataConn = new DataConnZ(this, "DB2", "09.01.0005");

            // Each probe passes the feature enum's name, upper-cased, to the factory. The cast
            // needs DbConnectionInst to be a DB2Connection, or it throws InvalidCastException.
            if (VSProviderFactory.isZOSFeatureSupported((DB2Connection)DbConnectionInst, ProviderFeature.ZOS_IDENTITY.ToString().ToUpper()))
            {
                this.ListOfFeatures.SetFeature(ProviderFeature.IDENTITY_BUILTIN, SupportEnum.Supported);
            }

            if (VSProviderFactory.isZOSFeatureSupported((DB2Connection)DbConnectionInst, ProviderFeature.ZOS_ALTER_PROCEDURE.ToString().ToUpper()))
            {
                ListOfFeatures.SetFeature(ProviderFeature.ALTER_PROCEDURE, SupportEnum.Supported);
            }

            // Support for the XML data type is what turns on the three comment-on-alter flags; the
            // same probe runs again below to register the XML type itself.
            if (VSProviderFactory.isZOSFeatureSupported((DB2Connection)DbConnectionInst, ProviderFeature.XML_DATATYPE.ToString().ToUpper()))
            {
                this.ListOfFeatures.SetFeature(ProviderFeature.COMMENT_ALTER_INDEX, SupportEnum.Supported);
                this.ListOfFeatures.SetFeature(ProviderFeature.COMMENT_ALTER_TABLE, SupportEnum.Supported);
                this.ListOfFeatures.SetFeature(ProviderFeature.COMMENT_ALTER_VIEW, SupportEnum.Supported);
            }

            // These entries add to ListOfDataTypeFeatures and only when the server probe succeeds,
            // so an unprobed type keeps whatever the base registered for it.
            if (VSProviderFactory.isZOSFeatureSupported((DB2Connection)DbConnectionInst, ProviderFeature.DECFLOAT_DATATYPE.ToString().ToUpper()))
            {
                ListOfDataTypeFeatures.Add("DECFLOAT", SupportEnum.Supported);
            }

            if (VSProviderFactory.isZOSFeatureSupported((DB2Connection)DbConnectionInst, ProviderFeature.XML_DATATYPE.ToString().ToUpper()))
            {
                ListOfDataTypeFeatures.Add("XML", SupportEnum.Supported);
            }

            // A single probe enables both BINARY and VARBINARY together.
            if (VSProviderFactory.isZOSFeatureSupported((DB2Connection)DbConnectionInst, ProviderFeature.BIN_DATATYPE.ToString().ToUpper()))
            {
                ListOfDataTypeFeatures.Add(VSDataType.SQL_TYPE_BINARY, SupportEnum.Supported);
                ListOfDataTypeFeatures.Add(VSDataType.SQL_TYPE_VARBINARY, SupportEnum.Supported);
            }

            VSTrace.ExitIf( VSTrace.GetTraceSwitch( VSComponent.zSeries).TraceInfo );
        }

        /// <summary>
        /// Sets up the connection for a debug session: it picks a debug daemon host and port and
        /// writes them, along with the session id, into the DB2 client information fields. No
        /// set-up or clean-up commands are produced.
        /// </summary>
        public override void InitializeDebug(int sessionID, out VSCommand setSessionCommand,
            out VSCommand cleanupSessionCommand, out string daemonHost, out ushort daemonPort)
        {
            VSTrace.EnterIf( VSTrace.GetTraceSwitch( VSComponent.zSeries).TraceInfo );
            
            // C# requires every out parameter to be assigned on every path; the two commands stay
            // null for all callers.
            daemonHost = null;
            daemonPort = 0;
            setSessionCommand = null;
            cleanupSessionCommand = null;

            // A stored host from the settings takes priority; the TryGet call's value is replaced
            // by the default only when it reports failure.
            if (!db2vcxml.OS390Settings.TryGetDaemonHost(out daemonHost))
            {
                // no host stored for current connection, we use the default host for debugging
                daemonHost = DebuggingSettings.DefaultDaemonHost;
            }
            if (!db2vcxml.OS390Settings.TryGetDaemonPort(out daemonPort))
            {
                // no port stored for current connection, we use the default port for debugging
                daemonPort = DebuggingSettings.DefaultDaemonPort;
            }

            // With host "dbghost", port 8000 and session 7 these become "DB2DEBUGD-dbghost:8000"
            // and "SESSION-7". They are stored below as the connection's
            // ClientApplicationInformation and ClientWorkStation.
            string applicationInformation = String.Format("DB2DEBUGD-{0}:{1}", daemonHost, daemonPort);
            string workstation = String.Format("SESSION-{0}", sessionID);

            VSTrace.WriteLineIf( VSTrace.GetTraceSwitch( VSComponent.zSeries).TraceInfo, string.Format("applicationInformation={0}", applicationInformation) );
            VSTrace.WriteLineIf( VSTrace.GetTraceSwitch( VSComponent.zSeries).TraceInfo, string.Format("workstation={0}", workstation) );
            
            VsaiDB2Trace.FncData(673, 1, string.Format("applicationInformation={0}", applicationInformation));
            VsaiDB2Trace.FncData(673, 2, string.Format("workstation={0}", workstation));

            ((DB2Connection)DbConnectionInst).ClientApplicationInformation = applicationInformation;
            ((DB2Connection)DbConnectionInst).ClientWorkStation = workstation;

            VSTrace.ExitIf( VSTrace.GetTraceSwitch( VSComponent.zSeries).TraceInfo );
        }

        /// <summary>
        /// The base list is filled first, and this override then sets its own values for ten
        /// features. Three of them are explicitly set to NotSupported.
        /// </summary>
        public override void SignUpFeatureList()
        {
            base.SignUpFeatureList();        
            
            ListOfFeatures.SetFeature(ProviderFeature.BUILD_PL_OBJECT, SupportEnum.Supported);
            ListOfFeatures.SetFeature(ProviderFeature.HAS_PROCEDURE_OPTIONS, SupportEnum.Supported);
            ListOfFeatures.SetFeature(ProviderFeature.FUNCT_OPTION_CLAUSE, SupportEnum.Supported);
            ListOfFeatures.SetFeature(ProviderFeature.SPECIFIC_FUNCT_NAME, SupportEnum.Supported);
            ListOfFeatures.SetFeature(ProviderFeature.ALTER_FUNCTION, SupportEnum.NotSupported);
            ListOfFeatures.SetFeature(ProviderFeature.OBTAIN_RESULT_SET_FROM_CALL, SupportEnum.NotSupported);
            ListOfFeatures.SetFeature(ProviderFeature.DEBUG_ERROR, SupportEnum.NotSupported);
            ListOfFeatures.SetFeature(ProviderFeature.PRIVATE_TABLESPACES, SupportEnum.Supported);
            ListOfFeatures.SetFeature(ProviderFeature.NATIVE_SQL_PROCEDURE, SupportEnum.Supported);
            ListOfFeatures.SetFeature(ProviderFeature.ROUTINE_VERSIONS, SupportEnum.Supported);
        }

        /// <summary>
        /// Builds lists of equivalent SQL types. Each key is added only when absent, so a list the
        /// base already registered for that key is kept unchanged.
        /// </summary>
        protected override void InitializeFeatureList()
        {
            VSTrace.EnterIf( VSTrace.GetTraceSwitch( VSComponent.zSeries).TraceInfo );

            base.InitializeFeatureList();
            
            // The SQL_TYPE_SMALLINIT key lists itself, INTEGER, DECIMAL and FLOAT.
            List<string> sqlTypeSmallint = new List<string>();
            sqlTypeSmallint.Add(VSDataType.SQL_TYPE_SMALLINIT);
            sqlTypeSmallint.Add(VSDataType.SQL_TYPE_INTEGER);
            sqlTypeSmallint.Add(VSDataType.SQL_TYPE_DECIMAL);
            sqlTypeSmallint.Add(VSDataType.SQL_TYPE_FLOAT);
            if (!ListOfEquivalentTypes.ContainsKey(VSDataType.SQL_TYPE_SMALLINIT))
                ListOfEquivalentTypes.Add(VSDataType.SQL_TYPE_SMALLINIT, sqlTypeSmallint);

            // The INTEGER list leaves out SQL_TYPE_SMALLINIT, so the relation is one-way:
            // SMALLINIT lists INTEGER, but INTEGER does not list SMALLINIT.
            List<string> sqlTypeInteger = new List<string>();
            sqlTypeInteger.Add(VSDataType.SQL_TYPE_INTEGER);
            sqlTypeInteger.Add(VSDataType.SQL_TYPE_DECIMAL);
            sqlTypeInteger.Add(VSDataType.SQL_TYPE_FLOAT);
            if (!ListOfEquivalentTypes.ContainsKey(VSDataType.SQL_TYPE_INTEGER))
                ListOfEquivalentTypes.Add(VSDataType.SQL_TYPE_INTEGER, sqlTypeInteger);

            // DECIMAL lists all four numeric types, including SMALLINIT.
            List<string> sqlTypeDecimal = new List<string>();
            sqlTypeDecimal.Add(VSDataType.SQL_TYPE_SMALLINIT);
            sqlTypeDecimal.Add(VSDataType.SQL_TYPE_INTEGER);
            sqlTypeDecimal.Add(VSDataType.SQL_TYPE_DECIMAL);
            sqlTypeDecimal.Add(VSDataType.SQL_TYPE_FLOAT);
            if (!ListOfEquivalentTypes.ContainsKey(VSDataType.SQL_TYPE_DECIMAL))
                ListOfEquivalentTypes.Add(VSDataType.SQL_TYPE_DECIMAL, sqlTypeDecimal);

            // FLOAT lists only itself, so no other numeric type is given as equivalent to it.
            List<string> sqlTypeFloat = new List<string>();
            sqlTypeFloat.Add(VSDataType.SQL_TYPE_FLOAT);
            if (!ListOfEquivalentTypes.ContainsKey(VSDataType.SQL_TYPE_FLOAT))
                ListOfEquivalentTypes.Add(VSDataType.SQL_TYPE_FLOAT, sqlTypeFloat);

            // VARCHAR and CHAR list each other, and so do GRAPHIC and VARGRAPHIC below; character
            // and graphic types are never mixed.
            List<string> sqlTypeString = new List<string>();
            sqlTypeString.Add(VSDataType.SQL_TYPE_VARCHAR);
            sqlTypeString.Add(VSDataType.SQL_TYPE_CHAR);
            if (!ListOfEquivalentTypes.ContainsKey(VSDataType.SQL_TYPE_VARCHAR))
                ListOfEquivalentTypes.Add(VSDataType.SQL_TYPE_VARCHAR, sqlTypeString);

            List<string> sqlTypeChar = new List<string>();
            sqlTypeChar.Add(VSDataType.SQL_TYPE_VARCHAR);
            sqlTypeChar.Add(VSDataType.SQL_TYPE_CHAR);
            if (!ListOfEquivalentTypes.ContainsKey(VSDataType.SQL_TYPE_CHAR))
                ListOfEquivalentTypes.Add(VSDataType.SQL_TYPE_CHAR, sqlTypeChar);

            List<string> sqlTypeGraphic = new List<string>();
            sqlTypeGraphic.Add(VSDataType.SQL_TYPE_GRAPHIC);
            sqlTypeGraphic.Add(VSDataType.SQL_TYPE_VARGRAPHIC);
            if (!ListOfEquivalentTypes.ContainsKey(VSDataType.SQL_TYPE_GRAPHIC))
                ListOfEquivalentTypes.Add(VSDataType.SQL_TYPE_GRAPHIC, sqlTypeGraphic);

            List<string> sqlTypeVargraphic = new List<string>();
            sqlTypeVargraphic.Add(VSDataType.SQL_TYPE_GRAPHIC);
            sqlTypeVargraphic.Add(VSDataType.SQL_TYPE_VARGRAPHIC);
            if (!ListOfEquivalentTypes.ContainsKey(VSDataType.SQL_TYPE_VARGRAPHIC))
                ListOfEquivalentTypes.Add(VSDataType.SQL_TYPE_VARGRAPHIC, sqlTypeVargraphic);
            
            // Any exception that Add raises for BIGINT is swallowed, so the exit trace still runs
            // and initialization carries on.
            try
            {
                ListOfDataTypeFeatures.Add(VSDataType.SQL_TYPE_BIGINT, SupportEnum.Supported);
            }
            catch
            {}
            
            VSTrace.ExitIf( VSTrace.GetTraceSwitch( VSComponent.zSeries).TraceInfo );
        }

        #region Public Methods

        #region ExecuteScript
        // Execute a script against the host.
        public override ArrayList ExecuteScript(string script, VSTransactionOption transactionOption,
                    out string errorMessage)
        {
            // On every exit errorMessage is either null or the message of a caught exception, and
            // ret is returned as it stands at that point.
            errorMessage = null;
            ArrayList ret = new ArrayList();
            try
            {
                // When the connection's XML is empty, or has no OS390OPTIONS child directly under
                // its root element, the script is not run and an empty list is returned.
                string outputStr = GetXml();
                if (outputStr == null || outputStr.Length == 0)
                {
                    return ret;
                }

                XmlDocument outermostDoc = new XmlDocument();
                outermostDoc.LoadXml(outputStr);
                XmlNode os390Options = outermostDoc.DocumentElement.SelectSingleNode("OS390OPTIONS");
                if (os390Options == null)
                {
                    return ret;
                }

                // Builds a fresh document of the form <?xml version="1.0"
                // encoding="UTF-16"?><CONFIG><OS390OPTIONS>…</OS390OPTIONS></CONFIG>.
                // CacheElem.CONFIG.ToString() yields the enum member name as the element name.
                XmlDocument providerOptions = new XmlDocument();
                XmlDeclaration xmldecl = providerOptions.CreateXmlDeclaration("1.0", "UTF-16", "");
                providerOptions.AppendChild(xmldecl);
                XmlNode configElem = providerOptions.CreateNode(XmlNodeType.Element, CacheElem.CONFIG.ToString(), "");
                providerOptions.AppendChild(configElem);
                // ImportNode with deep=true copies the subtree into providerOptions; appending a
                // node owned by another document directly would throw.
                XmlNode node = providerOptions.ImportNode(os390Options, true);
                providerOptions.DocumentElement.AppendChild(node);

                try
                {
                    // When no statement terminator is configured, "@" is used.
                    string terminator = null;
                    db2vcxml.ScriptSettings.TryGetStatementTerminator(out terminator);
                    if (terminator == null || terminator.Length == 0)
                    {
                        terminator = "@";
                    }

                    // Only the terminator's first character is used for the split. For example,
                    // with "@" the text "CREATE …@--ScriptOptions WLMRefresh@" yields three
                    // segments, and the second one triggers the options path.
                    string[] lines = script.Split(new char[] { terminator[0] });
                    // The OS390OPTIONS config goes along only when the script asks for a WLM
                    // refresh. Otherwise the three-argument overload gets a null config.
                    if (this.ContainsWLMRefreshOption(lines))
                    {
                        ret = ExecuteScript(script, providerOptions.OuterXml, out errorMessage);
                    }
                    else
                    {
                        ret = ExecuteScript(script, null, out errorMessage);
                    }
                }
                catch (Exception ex)
                {
                    errorMessage = ex.Message;
                }
            }
            catch (Exception e)
            {
                errorMessage = e.Message;
            }
            return ret;
        }

        /// <summary>
        /// Returns true as soon as any one segment contains both "ScriptOptions" and "WLMRefresh".
        /// The search is case-sensitive, and the two words split across different segments do not
        /// count.
        /// </summary>
        private bool ContainsWLMRefreshOption(string[] lines)
        {
            for( int i=0; i<lines.Length; i++)
            {
                if (lines[i].IndexOf("ScriptOptions") > -1 && lines[i].IndexOf("WLMRefresh") > -1)
                {
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region execute command methods
        /// <summary>
        /// config must not be null, because Contains is called on it before anything else. A config
        /// containing OS390OPTIONS sends the statement to the build utility; any other config runs
        /// the command directly.
        /// </summary>
        protected override int ExecuteCommand(VSCommand vsCmd, string config)
        {        
            if ( config.Contains( "OS390OPTIONS") )
            {
                DataSet ds = null;
                bool bHandled = false;
                string script = vsCmd.DbCommandInst.CommandText;
                bool bRetVal = false;
                // parseStmt is rewritten through ref by getActionType and ends up as the procedure
                // name, while script keeps the full statement for the build call.
                string parseStmt = string.Copy(script);
                SPBuildOptions buildOptions = SPBuildOptions.NONE;

                // A statement that does not parse as a procedure action returns -1 and nothing is
                // sent to the server.
                if (!this.getActionType(ref parseStmt, ref buildOptions))
                {
                    return -1;
                }

                // When the flag is set, the utility is first called with QUERYLEVEL and no SQL or
                // name, as a probe. A failing return code throws, using the result XML when a
                // DataSet came back. On success the flag is cleared, so the probe runs again only
                // if something sets it anew.
                if (true == this.bTestForBuildUtility)
                {
                    XmlDocument cfgXml = new XmlDocument();
                    cfgXml.LoadXml(config);
                    // QUERYLEVEL is the one option that passes executeSQL390's checks without a
                    // procedure name. The parsed config still supplies the owner lookup for
                    // parameter 11.
                    ds = this.executeSQL390(vsCmd, null, null, cfgXml, SPBuildOptions.QUERYLEVEL);
                    bRetVal = this.isBuildSuccessful(vsCmd);
                    if (!bRetVal)
                    {
                        if (ds != null)
                            throw new Exception(ds.GetXml());
                        else
                            throw new Exception(CNLS.loadString("GeneralError"));
                    }

                    this.bTestForBuildUtility = false;
                    VSTrace.WriteLineIf( VSTrace.GetTraceSwitch( VSComponent.Provider).TraceError, this.bTestForBuildUtility.ToString() );
                    VsaiDB2Trace.FncData(676, 1, this.bTestForBuildUtility.ToString());
                }

                ds = null;
                // This pass sends the real build. A failure throws only when displayMeaningfulRes
                // yields a message that db2vcxml.StringUtil.HasValue accepts. Otherwise the result
                // is only traced and 0 is still returned.
                bRetVal = this.handle390SPOperations(vsCmd, script, config, out ds, ref bHandled);
                if (!bRetVal && ds != null)
                {
                    string message = displayMeaningfulRes(ds);
                    if (db2vcxml.StringUtil.HasValue(message))
                    {
                        throw new Exception(message);
                    }
                    VSTrace.WriteLineIf( VSTrace.GetTraceSwitch( VSComponent.Provider).TraceError, ds.GetXml() );
                    VsaiDB2Trace.FncData(676, 2, ds.GetXml());
                }
                return 0;
            }

            // Applies only to the direct path: a null command, or one with no text, throws
            // ArgumentException.
            if (vsCmd == null || vsCmd.DbCommandInst == null ||
                vsCmd.DbCommandInst.CommandText == null || vsCmd.DbCommandInst.CommandText.Length == 0)
            {
                VsaiDB2Trace.FncData(676, 3, "ExecuteCommand" );
                throw new ArgumentException("ExecuteCommand");
            }

            bool bDebuggingMode = this.isDebugMode(config);

            try
            {
                // In debug mode, SET CURRENT DEBUG MODE ALLOW runs on the same transaction as the
                // command, before the command itself. A failure here is only traced and does not
                // stop the command.
                if (bDebuggingMode)
                {
                    try
                    {
                        VSCommand setDebugModeCommand =
                            CreateCommand("SET CURRENT DEBUG MODE ALLOW");
                        setDebugModeCommand.DbCommandInst.CommandType = CommandType.Text;
                        setDebugModeCommand.DbCommandInst.Transaction = vsCmd.DbCommandInst.Transaction;
                        setDebugModeCommand.ExecuteCommand();
                    }
                    catch (VSCommandException vse)
                    {
                        VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Provider).TraceError, vse.ToString());
                        VsaiDB2Trace.FncData(676, 4, vse.Message);
                        // Although failed to set the debug mode for debugging comments on SP,
                        // this message should not be shown to the end users.
                    }
                }
                // The result comes from the command's own ExecuteCommand; the finally block still
                // runs after it returns or throws.
                return vsCmd.ExecuteCommand();
            }
            finally
            {
                // DISALLOW is always issued, whether or not debug mode was enabled and even if the
                // command threw. Its own failure is only traced, so the command's result or
                // exception passes through unchanged.
                try
                {
                    VSCommand setDebugModeCommand =
                        CreateCommand("SET CURRENT DEBUG MODE DISALLOW");
                    setDebugModeCommand.DbCommandInst.CommandType = CommandType.Text;
                    setDebugModeCommand.DbCommandInst.Transaction = vsCmd.DbCommandInst.Transaction;
                    setDebugModeCommand.ExecuteCommand();
                }
                catch (VSCommandException vse)
                {
                    VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Provider).TraceError, vse.ToString());
                    VsaiDB2Trace.FncData(676, 5, vse.Message);
                    // Although failed to set the debug mode for debugging comments on SP,
                    // this message should not be shown to the end users.
                }
            }
        }
        
        /// <summary>
        /// A null or empty script throws. A null or empty config goes to the base's single-argument
        /// ExecuteScript, so the overload below does not recurse back into this method.
        /// </summary>
        public override string ExecuteScript(string script, string config)
        {
            if ( script == null || script.Length == 0 )
            {
                throw new ArgumentException("ExecuteScript");
            }

            if (config == null || config.Length == 0) // config is the configure option DOM
            {
                return base.ExecuteScript(script);
            }

            string output = null;
            string sqlStmt = config;

            try
            {
                // Any OS390OPTIONS element in the connection's XML is copied into a new <CONFIG>
                // wrapper, the same way the list-returning ExecuteScript does it.
                string outputStr = GetXml();
                if (outputStr != null && outputStr.Length != 0)
                {
                    XmlDocument outermostDoc = new XmlDocument();
                    outermostDoc.LoadXml(outputStr);
                    XmlNode os390Options = outermostDoc.DocumentElement.SelectSingleNode("OS390OPTIONS");

                    if (os390Options != null)
                    {
                        XmlDocument providerOptions = new XmlDocument();
                        XmlDeclaration xmldecl = providerOptions.CreateXmlDeclaration("1.0", "UTF-16", "");
                        providerOptions.AppendChild(xmldecl);
                        XmlNode configElem = providerOptions.CreateNode(XmlNodeType.Element, CacheElem.CONFIG.ToString(), "");
                        providerOptions.AppendChild(configElem);

                        // gets the retrieved DB2 debug view node
                        XmlNode node = providerOptions.ImportNode(os390Options, true);
                        providerOptions.DocumentElement.AppendChild(node);

                        // The value 8 is the length of "<CONFIG>". For example, a config of
                        // "<CONFIG><A/></CONFIG>" becomes "<CONFIG><A/>" followed by
                        // "<OS390OPTIONS>…</OS390OPTIONS></CONFIG>", which merges both sets of
                        // children under a single root.
                        int CONFIG = providerOptions.OuterXml.IndexOf("<CONFIG>");

                        if (CONFIG >= 0)
                        {
                            string inside = providerOptions.OuterXml.Substring(CONFIG + 8,
                                providerOptions.OuterXml.Length - CONFIG - 8);

                            // config must contain "</CONFIG>". Otherwise LastIndexOf returns -1,
                            // Substring throws, and the empty catch below makes the method return
                            // null.
                            sqlStmt = config.Substring(0, config.LastIndexOf("</CONFIG>")) + inside;
                        }
                    }
                }

                // The script and the merged config go to a task that runs synchronously. The
                // task's output is the return value; it stays null if no task is created or if
                // anything throws.
                TaskServerDataAccess TaskDataAccessInst = new TaskServerDataAccess();
                TaskExecuteScript runScriptTask = TaskDataAccessInst.createTaskExecuteScript(
                    script, sqlStmt, VSServiceProvider.TaskManagerInst, this);

                if (runScriptTask != null)
                {
                    runScriptTask.RunSync(out output);
                }
            }
            catch (Exception)
            {
            }

            return output;
        }

        /// <summary>
        /// Passing a null config routes through the overload above straight to the base's
        /// single-argument ExecuteScript.
        /// </summary>
        public override string ExecuteScript(string script)
        {
            return ExecuteScript(script, null);
        }

        /// <summary>
        /// Turns a result DataSet into readable text. It returns null for a null DataSet or XML
        /// that will not load. Otherwise it returns a localized header line followed by one line
        /// for each row element under the DataSet root.
        /// </summary>
        protected string displayMeaningfulRes(DataSet ds)
        {
            string result = null;
            if (ds == null)
            {
                return result;
            }

            XmlDocument resultDoc;
            if (!db2vcxml.XmlUtil.TryLoadXml(ds.GetXml(), out resultDoc))
            {
                return result;
            }

            XmlNodeList nodes = resultDoc.DocumentElement.ChildNodes;
            if (nodes == null)
            {
                return result;
            }

            // Once the XML loads, the header is always present, even if no row contributes any
            // text.
            result = CNLS.loadString("SeeErrorDetails") + "\r\n";
            foreach (XmlNode node in nodes)
            {
                if (node == null)
                {
                    continue;
                }

                // Each row starts as "RowName : " and gets every column's text appended, each
                // followed by CRLF. For example, columns RC="8" and TEXT="x" give "RowName :
                // 8\r\nx\r\n".
                string nodeText = node.Name + " : ";
                foreach (XmlNode child in node)
                {
                    if (child == null)
                    {
                        continue;
                    }

                    // A MESSAGE column whose text is not accepted by HasValue throws away
                    // everything collected so far for the row, and later columns are still
                    // appended. For example, A="x", MESSAGE="", B="y" leaves "y\r\n".
                    if (string.Compare(CacheElem.MESSAGE.ToString(), child.Name) == 0 &&
                        !db2vcxml.StringUtil.HasValue(child.InnerText))
                    {
                        nodeText = "";
                    }
                    else
                    {
                        nodeText = nodeText + child.InnerText + "\r\n";
                    }
                }

                // A row is added only when its text is accepted by HasValue, so a row whose empty
                // MESSAGE came last contributes nothing.
                if (db2vcxml.StringUtil.HasValue(nodeText))
                {
                    result += nodeText;
                }
            }
            return result;
        }

        /// <summary>
        /// Parses a leading action and the procedure name. On success it returns true, leaves
        /// parseStmt holding only the name, and sets buildOptions to the action. For example,
        /// "CREATE PROCEDURE S.P1 (IN X INT) …" gives BUILD and "S.P1", and "DROP PROCEDURE S.P1"
        /// gives DESTROY and "S.P1". Any other leading keyword returns false.
        /// </summary>
        protected bool getActionType(ref string parseStmt, ref SPBuildOptions buildOptions)
        {
            bool bRetVal = false;
            char[] separators = new char[] { ' ' };
            string[] words = null;

            try
            {
                if (parseStmt == null || parseStmt.Length == 0)
                {
                    return bRetVal;
                }
                parseStmt = parseStmt.Trim();
                if (parseStmt == null || parseStmt.Length == 0)
                {
                    return bRetVal;
                }

                // Words are split on single spaces only, so a tab or a doubled space after the
                // keyword stops it from matching. For example, "CREATE\tPROCEDURE" is read as one
                // word.
                words = parseStmt.Split(separators, 2);
                if (words != null && words.Length != 0 && words[0] != null && words[0].Length != 0)
                {
                    if (string.Compare(words[0], "CREATE", true) == 0)
                    {
                        buildOptions = SPBuildOptions.BUILD;
                        // Removes the 6 characters of "CREATE"; the trimming further down drops
                        // the space that follows.
                        parseStmt = parseStmt.Substring(6);
                    }
                    else if (string.Compare(words[0], "DROP", true) == 0)
                    {
                        // DROP counts as DESTROY only if something follows it. "DROP" on its own
                        // leaves an empty string, which then returns false.
                        parseStmt = parseStmt.Substring(4);
                        parseStmt = parseStmt.Trim();
                        if (parseStmt != null && parseStmt.Length != 0)
                        {
                            buildOptions = SPBuildOptions.DESTROY;
                        }
                    }
                    else
                    {
                        // The substrings removed below match the word lengths only because the
                        // split on single spaces already guaranteed exactly one space between the
                        // keywords. A statement with too few words throws IndexOutOfRange here;
                        // the throw is swallowed and buildOptions is left unchanged.
                        try
                        {
                            words = parseStmt.Split(separators, 5);
                            if (string.Compare(words[0], "ALTER", true) == 0 &&
                                string.Compare(words[1], "REBUILD", true) == 0 &&
                                string.Compare(words[2], "PROCEDURE", true) == 0)
                            {
                                buildOptions = SPBuildOptions.ALTER_REBUILD;
                                parseStmt = parseStmt.Substring("ALTER REBUILD".Length);
                            }
                            else if (string.Compare(words[0], "ALTER", true) == 0 &&
                                string.Compare(words[1], "REBUILD", true) == 0 &&
                                string.Compare(words[2], "DEBUG", true) == 0 &&
                                string.Compare(words[3], "PROCEDURE", true) == 0)
                            {
                                buildOptions = SPBuildOptions.ALTER_REBUILD_DEBUG;
                                parseStmt = parseStmt.Substring("ALTER REBUILD DEBUG".Length);
                            }
                        }
                        catch
                        {
                        }
                    }
                }

                if (parseStmt == null || parseStmt.Length == 0)
                {
                    return bRetVal;
                }
                parseStmt = parseStmt.Trim();
                if (parseStmt == null || parseStmt.Length == 0)
                {
                    return bRetVal;
                }

                // The next word must be PROCEDURE, compared without regard to case. A statement
                // that starts directly with PROCEDURE also gets here and returns true with
                // buildOptions unchanged.
                words = parseStmt.Split(separators, 2);
                if (words == null || words.Length == 0 || words[0] == null || words[0].Length == 0 ||
                    string.Compare(words[0], "PROCEDURE", true) != 0)
                {
                    return bRetVal;
                }

                parseStmt = parseStmt.Substring("PROCEDURE".Length);
                if (parseStmt == null || parseStmt.Length == 0)
                {
                    return bRetVal;
                }
                parseStmt = parseStmt.Trim();
                if (parseStmt == null || parseStmt.Length == 0)
                {
                    return bRetVal;
                }

                // The name ends at the first space, newline or '('. With no such character, or
                // with '(' at position 0, the whole rest is taken as the name. For example,
                // "S.P1\r\n(…" is cut at '\n' to "S.P1\r", which the trim turns into "S.P1".
                int nameEnd = parseStmt.IndexOfAny(new char[] { ' ', '\n', '(' });
                if (nameEnd > 0)
                {
                    parseStmt = parseStmt.Substring(0, nameEnd);
                    if (parseStmt == null || parseStmt.Length == 0)
                    {
                        return bRetVal;
                    }
                    parseStmt = parseStmt.Trim();
                    if (parseStmt == null || parseStmt.Length == 0)
                    {
                        return bRetVal;
                    }
                }
                bRetVal = true;
            }
            catch
            {
                bRetVal = false;
            }
            return bRetVal;
        }

        // Checks the return code of the build utility.
        private bool isBuildSuccessful(VSCommand vsCmd)
        {
            TraceSwitch traceSwitch = VSTrace.GetTraceSwitch(VSComponent.zSeries);
            VSTrace.EnterIf(traceSwitch != null ? traceSwitch.TraceInfo : false);
            bool bRetVal = false;
            try
            {
                if (vsCmd == null)
                {
                    VSTrace.WriteLineIf(traceSwitch != null ? traceSwitch.TraceError : false, "vsCmd == null");
                    VsaiDB2Trace.FncData(675, 1, "vsCmd == null");
                    throw new ArgumentNullException("vsCmd");
                }

                // The count has to be exactly the 13 parameters that executeSQL390 adds, so this
                // check must run after that method has filled the command.
                if (vsCmd.DbCommandInst.Parameters.Count != 13)
                {
                    string message = string.Format("Parameter count {0} is unexpected for z/OS build utility",
                        vsCmd.DbCommandInst.Parameters.Count);
                    VSTrace.WriteLineIf(traceSwitch != null ? traceSwitch.TraceError : false, message);
                    VsaiDB2Trace.FncData(675, 2, message);
                    throw new Exception(CNLS.loadString("GeneralError"));
                }

                // The 13th parameter is the utility's output, converted with Convert.ToDecimal; a
                // string is parsed using the current culture.
                decimal returnCode = Convert.ToDecimal(vsCmd.DbCommandInst.Parameters[12].Value);
                // Return codes 0 and 4 succeed, and so does any value from 1.15 to 1.21 inclusive.
                // For example, "1.2" succeeds, while "1.1", "2" and "8" fail.
                if (returnCode == 4 || returnCode == 0)
                {
                    bRetVal = true;
                }
                else if (returnCode >= 1.15m)
                {
                    bRetVal = returnCode <= 1.21m;
                }
                else
                {
                    bRetVal = false;
                }
            }
            finally
            {
                // The exit trace runs even when one of the checks above throws.
                VSTrace.ExitIf(traceSwitch != null ? traceSwitch.TraceInfo : false);
            }
            return bRetVal;
        }
        #endregion

        #endregion

        #region Public Properties

        /// <summary>
        /// Calls SYSPROC.WLM_REFRESH for the named environment, reusing vsCmd, whose existing
        /// parameters are cleared, so vsCmd must not be null. Any text found in the first row of an
        /// OUTPUT table is appended to errMessage after a leading space; a result of "refreshed"
        /// gives " refreshed". With no such row, errMessage stays empty.
        /// </summary>
        public override void handleWLMRefresh(VSCommand vsCmd, string wlmEnvName, out string errMessage)
        {
            errMessage = "";
            vsCmd.DbCommandInst.CommandText = "SYSPROC.WLM_REFRESH";
            vsCmd.DbCommandInst.CommandType = CommandType.StoredProcedure;
            CommandType oldCommandType = vsCmd.DbCommandInst.CommandType;

            vsCmd.DbCommandInst.Parameters.Clear();
            DB2Parameter db2Param = null;
            
            /* parameter 1 */ 
            db2Param = new DB2Parameter();
            // The four parameters are positional: the environment name (up to 32 characters), a
            // 4-blank input, a 120-character output message and an integer output.
            db2Param.DB2Type = DB2Type.VarChar;
            db2Param.Direction = ParameterDirection.Input;
            db2Param.Value = wlmEnvName;
            db2Param.Size = 32;
            vsCmd.DbCommandInst.Parameters.Add(db2Param);
            
            /* parameter 2 */ 
            db2Param = new DB2Parameter();
            db2Param.DB2Type = DB2Type.VarChar;
            db2Param.Size = 4;
            db2Param.Direction = ParameterDirection.Input;
            db2Param.Value = "    ";
            vsCmd.DbCommandInst.Parameters.Add(db2Param);

            /* parameter 3 */ 
            db2Param = new DB2Parameter();
            db2Param.DB2Type = DB2Type.VarChar;
            db2Param.Size = 120;
            db2Param.Direction = ParameterDirection.Output;
            vsCmd.DbCommandInst.Parameters.Add(db2Param);
            
            /* parameter 4 */
            db2Param = new DB2Parameter();
            db2Param.DB2Type = DB2Type.Integer;
            db2Param.Direction = ParameterDirection.Output;
            vsCmd.DbCommandInst.Parameters.Add(db2Param);
            
            // GetDataTable runs the call. A table that does not belong to a DataSet is wrapped in
            // a new one, so the lookup by table name below works either way.
            DataTable dt = vsCmd.GetDataTable();
            DataSet dataSet = null;
            
            if (dt.DataSet == null)
            {
                dataSet = new DataSet();
                dataSet.Tables.Add(dt);
            }
            else
            {
                dataSet = dt.DataSet;
            }
            // The message is read only from a table named OUTPUT, from its first row and its
            // OUTPUT column; any other result shape leaves errMessage unchanged.
            if (dataSet != null && dataSet.Tables.Count > 0 &&
                dataSet.Tables["OUTPUT"] != null && dataSet.Tables["OUTPUT"].Rows.Count > 0)
            {
                DataRow row = dataSet.Tables["OUTPUT"].Rows[0];
                if (row["OUTPUT"] != null)
                {
                    errMessage = errMessage + " " + (string)row["OUTPUT"];
                }
            }
            vsCmd.DbCommandInst.CommandType = oldCommandType;
        }

        /// <summary>
        /// Parses the statement again to get the action and the procedure name. In debug mode it
        /// switches BUILD to BUILD_DEBUG and ALTER_REBUILD to ALTER_REBUILD_DEBUG; DESTROY is left
        /// as it is. bHandled becomes true only when the build succeeds.
        /// </summary>
        protected bool handle390SPOperations(VSCommand vsCmd, string statementToExecute, 
            string config, out DataSet ds, ref bool bHandled)
        {
            bool bRetVal = false;
            // Both outputs are reset first, so a false return from an early exit always comes with
            // a null ds and bHandled false.
            bHandled = false;
            ds = null;

            if (statementToExecute == null || statementToExecute.Length == 0)
            {
                return bRetVal;
            }
            if (config == null || config.Length == 0)
            {
                return bRetVal;
            }

            string procName = statementToExecute;
            SPBuildOptions SPOperation = SPBuildOptions.NONE;
            bRetVal = this.getActionType(ref procName, ref SPOperation);
            if (bRetVal)
            {
                if (this.isDebugMode(config))
                {
                    if (SPOperation == SPBuildOptions.BUILD)
                    {
                        SPOperation = SPBuildOptions.BUILD_DEBUG;
                    }
                    else if (SPOperation == SPBuildOptions.ALTER_REBUILD)
                    {
                        SPOperation = SPBuildOptions.ALTER_REBUILD_DEBUG;
                    }
                }
                bRetVal = handle390SPOperations(vsCmd, statementToExecute, procName, config, SPOperation, out ds);
                if (bRetVal)
                {
                    bHandled = true;
                }
            }
            return bRetVal;
        }

        /// <summary>
        /// Parses config as XML and runs the utility. Malformed XML throws from LoadXml and reaches
        /// the caller. The success check reads the 13 parameters that executeSQL390 fills in, so
        /// the two calls must stay in this order.
        /// </summary>
        private bool handle390SPOperations(VSCommand vsCmd, string sql, string procName,
            string config, SPBuildOptions opType, out DataSet ds)
        {
            bool bRetVal = false;
            ds = null;
            if (sql == null || sql.Length == 0 || procName == null || procName.Length == 0)
            {
                return bRetVal;
            }
            if (config == null || config.Length == 0)
            {
                return bRetVal;
            }
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(config);
            ds = this.executeSQL390(vsCmd, sql, procName, doc, opType);
            bRetVal = this.isBuildSuccessful(vsCmd);
            return bRetVal;
        }

        // This function runs the build utility against the mainframe.
        public DataSet executeSQL390(VSCommand vsCmd, string sql, string procName,
                                              XmlDocument doc, SPBuildOptions buildOptions)
        {
            // Early returns: NONE always; any option other than QUERYLEVEL without a procedure
            // name; and the build or rebuild options without a config document. DESTROY may go on
            // with a null document.
            VSTrace.EnterIf( VSTrace.GetTraceSwitch( VSComponent.Provider).TraceInfo );
            VsaiDB2Trace.FncEntry(674);

            DataSet ds = null;

            if (buildOptions == SPBuildOptions.NONE)
            {
                return ds;
            }
            if (buildOptions != SPBuildOptions.QUERYLEVEL && (procName == null || procName.Length == 0))
            {
                return ds;
            }
            if ((buildOptions == SPBuildOptions.BUILD || buildOptions == SPBuildOptions.REBUILD ||
                 buildOptions == SPBuildOptions.BUILD_DEBUG || buildOptions == SPBuildOptions.ALTER_REBUILD ||
                 buildOptions == SPBuildOptions.ALTER_REBUILD_DEBUG) && doc == null)
            {
                return ds;
            }

            DataConnZ dbConn = this.DataConn as DataConnZ;
            
            // Options are read from paths such as "CONFIG/OS390OPTIONS/BIND_OPTIONS", which
            // matches the layout the ExecuteScript overloads build.
            string optionPath = CacheElem.CONFIG.ToString() + "/" + Options390.OS390OPTIONS.ToString() + "/";
            VSTrace.WriteLineIf( VSTrace.GetTraceSwitch( VSComponent.Provider).TraceError, optionPath);
            VsaiDB2Trace.FncData(674, 17, optionPath);
            if (doc != null)
            {
                VSTrace.WriteLineIf( VSTrace.GetTraceSwitch( VSComponent.Provider).TraceError, doc.OuterXml);
                VsaiDB2Trace.FncData(674, 16, doc.OuterXml);
            }

            string optionValue = null;
            if (doc != null)
            {
                optionValue = db2vcxml.XmlUtil.GetValue(doc, optionPath + Options390.PROC_NAME.ToString());
            }

            // The CALL target is the PROC_NAME option if it is set, otherwise the build utility
            // from the settings, otherwise "SYSPROC.DSNTPSMP". With neither option nor setting the
            // text becomes "CALL SYSPROC.DSNTPSMP (?,…?)" with 13 markers.
            string storedProc = "CALL ";
            if (optionValue != null && optionValue.Length != 0)
            {
                VSTrace.WriteLineIf( VSTrace.GetTraceSwitch( VSComponent.Provider).TraceError, optionValue);
                storedProc += optionValue;
                VsaiDB2Trace.FncData(674, 15, storedProc);
            }
            else
            {
                if (!db2vcxml.OS390Settings.TryGetBuildUtility(out optionValue) || optionValue == null || optionValue.Length == 0)
                {
                    optionValue = "SYSPROC.DSNTPSMP";
                }
                storedProc += optionValue;
            }

            // sets up dummy place holders for DB2 build utility
            storedProc += " (?,?,?,?,?,?,?,?,?,?,?,?,?)";

            // The thirteen markers are positional, so the parameters below must be added in
            // exactly this order, and isBuildSuccessful relies on the total being 13.
            VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Provider).TraceError, storedProc);
            VsaiDB2Trace.FncData(674, 14, storedProc);

            // Any parameters left on the command from earlier use are removed before the thirteen
            // are added.
            DbParameterCollection parameters = vsCmd.DbCommandInst.Parameters;

            parameters.Clear();
            DB2Parameter param = null;
            
            /* parameter 1 */                
            param = new DB2Parameter();
            param.DB2Type = DB2Type.VarChar;
            param.Size = 20;
            param.Direction = ParameterDirection.Input;
            // Parameter 1 is the option's enum name, such as "BUILD_DEBUG" or "QUERYLEVEL".
            param.Value = buildOptions.ToString();
            parameters.Add(param);                
            VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Provider).TraceError, (string)param.Value);
            VsaiDB2Trace.FncData(674, 13, (string)param.Value);

            /* parameter 2 */
            param = new DB2Parameter();
            param.DB2Type = DB2Type.VarChar;
            param.Size = 27;
            param.Direction = ParameterDirection.Input;
            // Parameter 2 is the qualified name. It is empty without a name, and a name with a '.'
            // after its first character is used as given. Otherwise BuildOwner is prefixed, or
            // else UserName; for example "P1" with user "U1" becomes "U1.P1". If none of these
            // apply, Value is never set.
            if (procName == null || procName.Length == 0)
            {
                param.Value = "";
            }
            else if (procName.IndexOf(".") > 0)
            {
                param.Value = procName;
            }
            else if (dbConn.Options.BuildOwner != null && dbConn.Options.BuildOwner.Length != 0)
            {
                param.Value = dbConn.Options.BuildOwner + "." + procName;
            }
            else if (dbConn.UserName != null && dbConn.UserName.Length != 0)
            {
                param.Value = dbConn.UserName + "." + procName;
            }
            VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Provider).TraceError, (string)param.Value);
            VsaiDB2Trace.FncData(674, 12, (string)param.Value);
            parameters.Add(param);

            string runtimeOptions = null;

            /* parameter 3 */
            param = new DB2Parameter();
            param.DB2Type = DB2Type.VarChar;
            param.Size = 32672;
            param.Direction = ParameterDirection.Input;
            // Parameter 3 carries the SQL text. Build options send the statement unchanged,
            // DESTROY and QUERYLEVEL send an empty string, and the ALTER REBUILD forms are
            // rewritten as CREATE statements.
            if (buildOptions == SPBuildOptions.BUILD || buildOptions == SPBuildOptions.REBUILD ||
                buildOptions == SPBuildOptions.BUILD_DEBUG)
            {
                param.Value = sql;
            }
            else if (buildOptions == SPBuildOptions.ALTER_REBUILD)
            {
                // Example: "ALTER REBUILD PROCEDURE S.P1 …" becomes "CREATE PROCEDURE S.P1 …".
                sql = "CREATE" + sql.Substring("ALTER REBUILD".Length);
                param.Value = sql;
            }
            else if (buildOptions == SPBuildOptions.ALTER_REBUILD_DEBUG)
            {
                // Example: "ALTER REBUILD DEBUG PROCEDURE S.P1" leaves " DEBUG PROCEDURE S.P1",
                // then " PROCEDURE S.P1", then "CREATE PROCEDURE S.P1". A statement promoted to
                // the debug option without the DEBUG word skips the strip and gives the same kind
                // of result.
                string rest = sql.Substring("ALTER REBUILD".Length);
                if (rest.TrimStart().StartsWith("DEBUG ", StringComparison.OrdinalIgnoreCase))
                {
                    rest = rest.TrimStart().Substring("DEBUG".Length);
                }
                sql = "CREATE" + rest;
                param.Value = sql;
            }
            else
            {
                param.Value = "";
            }
            parameters.Add(param);
            VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Provider).TraceError, (string)param.Value);
            VsaiDB2Trace.FncData(674, 11, (string)param.Value);

            /* parameter 4 */
            param = new DB2Parameter();
            param.DB2Type = DB2Type.VarChar;
            param.Size = 1024;
            param.Direction = ParameterDirection.Input;
            // Parameters 4 to 8 carry bind, compiler, precompiler, prelink and link options. When
            // there is a document, a missing or empty option is sent as an empty string.
            if (doc != null)
            {
                optionValue = db2vcxml.XmlUtil.GetValue(doc, optionPath + Options390.BIND_OPTIONS.ToString());
            }
            param.Value = (optionValue == null || optionValue.Length == 0) ? "" : optionValue;
            parameters.Add(param);        
            VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Provider).TraceError, (string)param.Value);
            VsaiDB2Trace.FncData(674, 10, (string)param.Value);

            /* parameter 5 */
            param = new DB2Parameter();
            param.DB2Type = DB2Type.VarChar;
            param.Size = 225;
            param.Direction = ParameterDirection.Input;
            if (doc != null)
            {
                optionValue = db2vcxml.XmlUtil.GetValue(doc, optionPath + Options390.COMPILER_OPTIONS.ToString());
            }
            param.Value = (optionValue == null || optionValue.Length == 0) ? "" : optionValue;
            parameters.Add(param);
            VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Provider).TraceError, (string)param.Value);
            VsaiDB2Trace.FncData(674, 9, (string)param.Value);

            /* parameter 6 */
            param = new DB2Parameter();
            param.DB2Type = DB2Type.VarChar;
            param.Size = 225;
            param.Direction = ParameterDirection.Input;
            if (doc != null)
            {
                optionValue = db2vcxml.XmlUtil.GetValue(doc, optionPath + Options390.PRECOMPILER_OPTIONS.ToString());
            }
            param.Value = (optionValue == null || optionValue.Length == 0) ? "" : optionValue;
            parameters.Add(param);
            VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Provider).TraceError, (string)param.Value);
            VsaiDB2Trace.FncData(674, 8, (string)param.Value);

            /* parameter 7 */
            param = new DB2Parameter();
            param.DB2Type = DB2Type.VarChar;
            param.Size = 225;
            param.Direction = ParameterDirection.Input;
            if (doc != null)
            {
                optionValue = db2vcxml.XmlUtil.GetValue(doc, optionPath + Options390.PRELINK_OPTIONS.ToString());
            }
            param.Value = (optionValue == null || optionValue.Length == 0) ? "" : optionValue;
            parameters.Add(param);
            VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Provider).TraceError, (string)param.Value);
            VsaiDB2Trace.FncData(674, 7, (string)param.Value);

            /* parameter 8 */
            param = new DB2Parameter();
            param.DB2Type = DB2Type.VarChar;
            param.Size = 225;
            param.Direction = ParameterDirection.Input;
            if (doc != null)
            {
                optionValue = db2vcxml.XmlUtil.GetValue(doc, optionPath + Options390.LINK_OPTIONS.ToString());
            }
            param.Value = (optionValue == null || optionValue.Length == 0) ? "" : optionValue;
            parameters.Add(param);
            VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Provider).TraceError, (string)param.Value);
            VsaiDB2Trace.FncData(674, 6, (string)param.Value);

            /* parameter 9 */
            param = new DB2Parameter();
            param.DB2Type = DB2Type.VarChar;
            param.Size = 32672;
            param.Direction = ParameterDirection.Input;
            // runtimeOptions is still null at this point, so parameter 9 is sent as an empty
            // string.
            if (runtimeOptions == null)
            {
                runtimeOptions = "";
            }
            param.Value = runtimeOptions;
            parameters.Add(param);
            VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Provider).TraceError, (string)param.Value);
            VsaiDB2Trace.FncData(674, 5, (string)param.Value);

            /* parameter 10 */
            param = new DB2Parameter();
            param.DB2Type = DB2Type.VarChar;
            param.Size = 80;
            param.Direction = ParameterDirection.Input;
            param.Value = "";
            parameters.Add(param);
            VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Provider).TraceError, (string)param.Value);
            VsaiDB2Trace.FncData(674, 4, (string)param.Value);

            /* parameter 11 */
            param = new DB2Parameter();
            param.DB2Type = DB2Type.VarChar;
            param.Size = 8;
            param.Direction = ParameterDirection.Input;
            // The owner is chosen in this order: the connection's BuildOwner, then the text of
            // CONFIG/OS390OPTIONS/BUILD_OWNER, then UserName, then an empty string. When
            // BuildOwner is empty the document is read, so it must not be null at that point.
            if (dbConn.Options.BuildOwner != null && dbConn.Options.BuildOwner.Length != 0)
            {
                param.Value = dbConn.Options.BuildOwner;
            }
            else if (doc.SelectSingleNode("CONFIG/OS390OPTIONS/BUILD_OWNER") != null &&
                     doc.SelectSingleNode("CONFIG/OS390OPTIONS/BUILD_OWNER").FirstChild != null)
            {
                param.Value = doc.SelectSingleNode("CONFIG/OS390OPTIONS/BUILD_OWNER").FirstChild.Value;
            }
            else if (dbConn.UserName != null && dbConn.UserName.Length != 0)
            {
                param.Value = dbConn.UserName;
            }
            else
            {
                param.Value = "";
            }
            parameters.Add(param);
            VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Provider).TraceError, (string)param.Value);
            VsaiDB2Trace.FncData(674, 3, (string)param.Value);

            /* parameter 12 */
            param = new DB2Parameter();
            param.DB2Type = DB2Type.VarChar;
            param.Size = 18;
            param.Direction = ParameterDirection.Input;
            // Parameter 12 repeats the PROC_NAME option or falls back to "SYSPROC.DSNTPSMP".
            // Unlike the CALL target, it does not consult the build-utility setting.
            if (doc != null)
            {
                optionValue = db2vcxml.XmlUtil.GetValue(doc, optionPath + Options390.PROC_NAME.ToString());
            }
            param.Value = (optionValue == null || optionValue.Length == 0) ? "SYSPROC.DSNTPSMP" : optionValue;
            parameters.Add(param);
            VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Provider).TraceError, (string)param.Value);
            VsaiDB2Trace.FncData(674, 2, (string)param.Value);

            /* parameter 13 */
            param = new DB2Parameter();
            // This output parameter is the last one, index 12, and isBuildSuccessful reads the
            // return code from it.
            param.DB2Type = DB2Type.VarChar;
            param.Size = 225;
            param.Direction = ParameterDirection.Output;
            parameters.Add(param);

            // The command text is set only after every parameter is in place, so the CALL and its
            // markers go out together.
            vsCmd.DbCommandInst.CommandText = storedProc;

            // In validation mode the call is only validated: the result is appended to
            // SQLValidateResult, which is created on first use, and ds stays null. Otherwise
            // GetDataTable executes the call, and a stand-alone table is wrapped in a DataSet so
            // callers can use GetXml.
            if (this.vsDbCommandInstOption != VSDbCommandInstOption.NONE)
            {
                if (this.SQLValidateResult == null)
                {
                    this.SQLValidateResult = new StringBuilder();
                }
                this.SQLValidateResult.Append(vsCmd.ValidateSQL());
            }
            else
            {
                DataTable dt = vsCmd.GetDataTable();
                if (dt.DataSet != null)
                {
                    ds = dt.DataSet;
                }
                else
                {
                    ds = new DataSet();
                    ds.Tables.Add(dt);
                }
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Provider).TraceError, ds.GetXml());
                VsaiDB2Trace.FncData(674, 1, ds.GetXml());
            }

            // The returned DataSet is the one the callers pass to isBuildSuccessful's error
            // handling and to displayMeaningfulRes.
            if (ds != null)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Provider).TraceError, ds.GetXml());
                VsaiDB2Trace.FncData(674, 1, ds.GetXml());
            }

            VSTrace.ExitIf( VSTrace.GetTraceSwitch( VSComponent.Provider).TraceInfo );
            
            return ds;
        }       
        #endregion
    }
}
