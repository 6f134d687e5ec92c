/*
 * Runs DB2 commands and scripts against a z/OS server. Statements of the form CREATE or DROP
 * PROCEDURE are sent through a build-utility stored procedure instead of being executed directly.
 * The ExecuteScript overloads copy the OS390OPTIONS element out of the connection's own XML
 * (GetXml) into a CONFIG document and pass it with the script to a task runner. ExecuteCommand
 * takes that CONFIG text: it checks the statement with testBuild390, probes the utility once per
 * instance with a QUERYLEVEL call (tracked by bTestForBuildUtility), then runs the real call
 * through wasThisBuildUtility, executeBuildUtility and executeSQL390. executeSQL390 fills the
 * command with thirteen positional parameters, and PSStatusCheckZ reads the last one as the return
 * code. InitializeConnection installs z/OS object providers and enables features according to the
 * server version, and the remaining members adjust feature lists, data type names, schema SQL,
 * refresh and script templates.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using System.Windows.Forms;
using System.Xml;
using IBM.Data.DB2;
using IBM.Data.Tools.db2vcmui;
using IBM.Data.Tools.db2vcxml;
using IBM.Data.Tools.DataType.Common;
using IBM.Data.Tools.Extension.Common;
using IBM.Data.Tools.ModelExtension.Common;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Provider.Package.Common;
using IBM.Data.Tools.Task.Common;
using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.Provider.DB2;

namespace IBM.Data.Tools.Provider.DB2.zSeries
{
    /// <summary>
    /// A DB2 connection for z/OS servers. It replaces the base class's script and command execution
    /// with a path through the build utility, and it supplies z/OS object providers, feature
    /// settings and type-name mappings.
    /// </summary>
    public class VSConnectionZ : VSConnectionDB2
    {
        /// <summary>Cleared once the build utility answered a QUERYLEVEL call on this connection.</summary>
        protected bool bTestForBuildUtility = true;

        /// <summary>
        /// Runs the script with a CONFIG document that holds only the OS390OPTIONS element from
        /// GetXml. When GetXml is empty or has no OS390OPTIONS child, nothing runs: the method
        /// returns the empty list created below, and errorMessage stays null.
        /// </summary>
        public override System.Collections.ArrayList ExecuteScript(string script, VSTransactionOption transactionOption, out string errorMessage)
        {
            System.Collections.ArrayList retArray;
            errorMessage = null;

            retArray = new System.Collections.ArrayList();
            try
            {
                string manXml = this.GetXml();
                if (manXml != null && manXml.Length > 0)
                {
                    XmlDocument zManXmlDoc = new XmlDocument();
                    // With no resolver, loading the XML does not fetch external DTDs or entities.
                    zManXmlDoc.XmlResolver = null;
                    zManXmlDoc.LoadXml(manXml);

                    // This relative path finds OS390OPTIONS only as a direct child of the root
                    // element, not deeper in the tree.
                    XmlNode zNode = zManXmlDoc.DocumentElement.SelectSingleNode("OS390OPTIONS");
                    if (zNode != null)
                    {
                        XmlDocument newDoc = new XmlDocument();
                        XmlDeclaration xmldecl = newDoc.CreateXmlDeclaration("1.0", "UTF-16", "");
                        if (xmldecl != null)
                        {
                            newDoc.AppendChild(xmldecl);
                            // Builds a root element named after CacheElem.CONFIG, which gives
                            // <CONFIG><OS390OPTIONS>…</OS390OPTIONS></CONFIG>. That is the shape
                            // that the CONFIG/OS390OPTIONS/... paths in executeSQL390 read.
                            XmlNode newNode = newDoc.CreateNode(XmlNodeType.Element, CacheElem.CONFIG.ToString(), "");
                            newDoc.AppendChild(newNode);
                            // A node from another XmlDocument must be imported before it can be
                            // appended. The deep import copies all of its descendants as well.
                            XmlNode impNode = newDoc.ImportNode(zNode, true);
                            if (impNode != null)
                            {
                                newDoc.DocumentElement.AppendChild(impNode);

                                try
                                {
                                    // Delegates to the overload that takes a configuration string.
                                    // The inner catch turns a failed run into errorMessage without
                                    // writing a trace entry.
                                    retArray = ExecuteScript(script, newDoc.OuterXml, out errorMessage);
                                }
                                catch (System.Exception se)
                                {
                                    errorMessage = se.Message;
                                }
                            }
                        }
                        else
                        {
                            // The base overload runs here only when CreateXmlDeclaration returns
                            // null.
                            retArray = base.ExecuteScript(script, transactionOption, out errorMessage);
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                // Failures in GetXml or in loading its XML are reported through errorMessage and a
                // trace entry, not thrown. The caller still gets back the list as it stood at the
                // time.
                errorMessage = e.Message;
                VsaiDB2Trace.FncData(666, 1, e.Message);
            }
            return retArray;
        }

        /// <summary>
        /// Returns 0 on success and -1 when a configuration with OS390OPTIONS comes with text that
        /// is not a PROCEDURE statement that testBuild390 accepts. Build-utility failures are
        /// thrown as exceptions. Any configuration without OS390OPTIONS runs the command directly.
        /// A null config throws on the Contains call.
        /// </summary>
        protected override int ExecuteCommand(VSCommand vsCmd, string config)
        {
            DataSet ds = null;
            bool isBatched = false;

            if (config.Contains("OS390OPTIONS"))
            {
                string commandText = vsCmd.DbCommandInst.CommandText;
                bool bCreateSP = false;
                // origCmdText is the copy that testBuild390 reduces to the procedure name, so
                // commandText keeps the full statement for the real build call.
                string origCmdText = string.Copy(commandText);
                SPBuildOptions buildOptions = SPBuildOptions.NONE;
                // Only the pass or fail result is used here. wasThisBuildUtility parses the
                // statement again to get the name and the build option.
                if (!testBuild390(ref origCmdText, ref buildOptions))
                    return -1;

                if (bTestForBuildUtility)
                {
                    XmlDocument doc = null;
                    doc = new XmlDocument();
                    doc.XmlResolver = null;
                    doc.LoadXml(config);
                    // The probe sends null SQL and a null name. executeSQL390 accepts a missing
                    // name only for QUERYLEVEL.
                    ds = executeSQL390(vsCmd, null, null, doc, SPBuildOptions.QUERYLEVEL);

                    // PSStatusCheckZ reads the return code from the parameters that the probe call
                    // has just filled on this same vsCmd.
                    bCreateSP = PSStatusCheckZ(vsCmd);
                    if (!bCreateSP)
                    {
                        // The exception message is the probe's result set as XML, or a generic
                        // localized error when no DataSet came back.
                        if (ds == null)
                            throw new Exception(CNLS.loadString("GeneralError"));
                        throw new Exception(ds.GetXml());
                    }

                    bTestForBuildUtility = false;
                    VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.MGR).TraceError, bTestForBuildUtility.ToString());
                    VsaiDB2Trace.FncData(665, 1, bTestForBuildUtility.ToString());
                }

                ds = null;
                // This call runs the actual build or drop. It returns true when the utility
                // reported one of the accepted return codes.
                bCreateSP = wasThisBuildUtility(vsCmd, commandText, config, out ds, ref isBatched);
                // Success, or no result set at all, ends the call with 0. Only a failed status
                // that comes with a DataSet goes on to the message building below.
                if (bCreateSP || ds == null)
                    return 0;

                // getResultStatus turns the result rows into one text. Any value it returns is
                // thrown as the error message.
                string resultSetValue = getResultStatus(ds);
                if (StringUtil.HasValue(resultSetValue))
                {
                    throw new Exception(resultSetValue);
                }
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.MGR).TraceError, ds.GetXml());
                VsaiDB2Trace.FncData(665, 2, ds.GetXml());
                return 0;
            }
            else
            {
                // this code path is for commands other than the build utility
                if (vsCmd == null || vsCmd.DbCommandInst.CommandText == null
                    || vsCmd.DbCommandInst.CommandText.Length == 0)
                    throw new ArgumentException("ExecuteCommand");
                // Only the non-build path checks vsCmd and its command text. The result is
                // whatever VSCommand.ExecuteCommand returns.
                return (vsCmd.ExecuteCommand());
            }
        }

        /// <summary>
        /// Merges OS390OPTIONS from GetXml into the caller's config before it runs the script as a
        /// task. It returns the task's output string, or null when anything throws, because the
        /// catch below discards every exception. An empty script throws before the try.
        /// </summary>
        public override string ExecuteScript(string script, string config)
        {
            string retString = null;
            string input = config;
            if (script == null || script.Length == 0)
            {
                throw new System.ArgumentException("ExecuteScript");
            }
            try
            {
                string manXml = this.GetXml();
                if (manXml != null && manXml.Length > 0)
                {
                    XmlDocument zManXmlDoc = new XmlDocument();
                    zManXmlDoc.XmlResolver = null;
                    zManXmlDoc.LoadXml(manXml);

                    XmlNode zNode = zManXmlDoc.DocumentElement.SelectSingleNode("OS390OPTIONS");
                    if (zNode != null)
                    {
                        XmlDocument newDoc = new XmlDocument();
                        XmlDeclaration xmldecl = newDoc.CreateXmlDeclaration("1.0", "UTF-16", "");
                        if (xmldecl != null)
                        {
                            newDoc.AppendChild(xmldecl);
                            XmlNode newNode = newDoc.CreateNode(XmlNodeType.Element, CacheElem.CONFIG.ToString(), "");
                            newDoc.AppendChild(newNode);
                            XmlNode impNode = newDoc.ImportNode(zNode, true);
                            if (impNode != null)
                            {
                                newDoc.DocumentElement.AppendChild(impNode);

                                // Eight is the length of "<CONFIG>". For example, when newDoc is
                                // "<?xml …?><CONFIG><OS390OPTIONS>X</OS390OPTIONS></CONFIG>",
                                // lastPart becomes "<OS390OPTIONS>X</OS390OPTIONS></CONFIG>".
                                int pos = newDoc.OuterXml.IndexOf("<CONFIG>");
                                if (pos >= 0)
                                {
                                    string lastPart = newDoc.OuterXml.Substring(pos + 8, newDoc.OuterXml.Length - pos - 8);
                                    // Cuts config before its last "</CONFIG>" and appends
                                    // lastPart. For example, "<CONFIG><A/></CONFIG>" becomes
                                    // "<CONFIG><A/><OS390OPTIONS>X</OS390OPTIONS></CONFIG>". A
                                    // config without "</CONFIG>" makes Substring throw, so the
                                    // method returns null.
                                    input = config.Substring(0, config.LastIndexOf("</CONFIG>")) + lastPart;
                                }
                            }
                        }
                    }
                }

                // The script runs synchronously through the task manager. retString stays null if
                // no task is created.
                TaskServerDataAccess da = new TaskServerDataAccess();
                TaskExecuteScript tScript = da.createTaskExecuteScript(script,
                    input, VSServiceProvider.TaskManagerInst, this);
                if (tScript != null)
                    tScript.RunSync(out retString);
            }
            catch (Exception)
            {
            }
            return retString;
        }

        /// <summary>
        /// Runs the script with a CONFIG document built from the OS390OPTIONS element in GetXml. It
        /// returns null without running anything when GetXml is empty or has no OS390OPTIONS child.
        /// </summary>
        public override string ExecuteScript(string script)
        {
            string manXml = this.GetXml();
            if (manXml != null && manXml.Length > 0)
            {
                XmlDocument zManXmlDoc = new XmlDocument();
                zManXmlDoc.XmlResolver = null;
                zManXmlDoc.LoadXml(manXml);

                XmlNode zNode = zManXmlDoc.DocumentElement.SelectSingleNode("OS390OPTIONS");
                if (zNode != null)
                {
                    XmlDocument newDoc = new XmlDocument();
                    XmlDeclaration xmldecl = newDoc.CreateXmlDeclaration("1.0", "UTF-16", "");
                    if (xmldecl == null)
                    {
                        // Without a declaration, the script runs with a null configuration.
                        return ExecuteScript(script, null);
                    }
                    newDoc.AppendChild(xmldecl);
                    XmlNode newNode = newDoc.CreateNode(XmlNodeType.Element, CacheElem.CONFIG.ToString(), "");
                    newDoc.AppendChild(newNode);
                    XmlNode impNode = newDoc.ImportNode(zNode, true);
                    if (impNode != null)
                    {
                        newDoc.DocumentElement.AppendChild(impNode);

                        return ExecuteScript(script, newDoc.OuterXml);
                    }
                }
            }
            // This null means that the script was not run, because no OS390OPTIONS element was
            // found.
            return null;
        }


        /// <summary>
        /// Turns a build-utility DataSet into an error text. It starts with the localized
        /// "SeeErrorDetails" line, then adds one block for each child of the DataSet XML root. It
        /// returns null when ds is null or its XML does not load.
        /// </summary>
        private string getResultStatus(DataSet ds)
        {
            XmlDocument resultSet390Doc;
            XmlNodeList nodeList;
            XmlNode xNode;
            string retString = null;
            string consolidated = null;

            if (ds != null)
            {
                resultSet390Doc = new XmlDocument();
                // TryLoadXml passes back its own document through the out argument, so the
                // instance created just above is replaced.
                if (XmlUtil.TryLoadXml(ds.GetXml(), out resultSet390Doc))
                {
                    nodeList = resultSet390Doc.DocumentElement.ChildNodes;
                    if (nodeList != null)
                    {
                        retString = CNLS.loadString("SeeErrorDetails") + "\r\n";
                        IEnumerator xchildenum = nodeList.GetEnumerator();
                        while (xchildenum.MoveNext())
                        {
                            xNode = (XmlNode)xchildenum.Current;
                            if (xNode != null)
                            {
                                // Each block starts with the child element's name, for example
                                // "Table : ", and then gets each inner element's text on its own
                                // line.
                                consolidated = xNode.Name + " : ";
                                IEnumerator ienum = xNode.GetEnumerator();
                                while (ienum.MoveNext())
                                {
                                    XmlNode childNode = (XmlNode)ienum.Current;
                                    if (childNode == null)
                                        continue;
                                    // An empty ReturnStatus element clears the block built so far,
                                    // including the name prefix. For example,
                                    // <ReturnStatus/><MSG>x</MSG> contributes only "x\r\n".
                                    if (string.Compare(CacheElem.ReturnStatus.ToString(), childNode.Name) == 0
                                        && !StringUtil.HasValue(childNode.InnerText))
                                    {
                                        consolidated = "";
                                    }
                                    else
                                    {
                                        consolidated = consolidated + childNode.InnerText + "\r\n";
                                    }
                                }
                                // A block that is still empty after the loop adds nothing to the
                                // result.
                                if (StringUtil.HasValue(consolidated))
                                    retString = retString + consolidated;
                            }
                        }
                    }
                }
            }
            return retString;
        }

        #region Private Methods Section
        /// <summary>
        /// Parses "CREATE PROCEDURE name ..." or "DROP PROCEDURE name ..." and leaves commandText holding
        /// only the procedure name. For example, "CREATE PROCEDURE S.P (IN X INT)" leaves commandText as
        /// "S.P" and buildOptions as BUILD. It returns false when the text does not reach a
        /// PROCEDURE keyword followed by a name.
        /// </summary>
        private bool testBuild390(ref string commandText, ref SPBuildOptions buildOptions)
        {
            bool bRetVal = false;
            char[] chopper = { ' ' };
            string[] results = null;
            try
            {
                if (commandText == null)
                    return bRetVal;
                if (commandText.Length == 0)
                    return bRetVal;
                commandText = commandText.Trim();
                if (commandText == null)
                    return bRetVal;
                if (commandText.Length == 0)
                    return bRetVal;

                // The split uses spaces only, with at most two parts. So "CREATE\nPROCEDURE P"
                // fails the keyword checks and gives false.
                results = commandText.Split(chopper, 2);

                if ((results != null) && (results.Length != 0)
                    && (results[0] != null) && (results[0].Length != 0))
                {
                    // The third argument makes the comparison case-insensitive, so "create" and
                    // "Create" are both accepted.
                    if (string.Compare(results[0], "CREATE", true) == 0)
                    {
                        buildOptions = SPBuildOptions.BUILD;
                        commandText = commandText.Substring("CREATE".Length);
                    }
                    else if (string.Compare(results[0], "DROP", true) == 0)
                    {
                        // DESTROY is set only if text follows DROP. Text that starts with neither
                        // keyword passes on unchanged, so a bare "PROCEDURE P" is also accepted,
                        // and buildOptions keeps the value it came in with.
                        commandText = commandText.Substring("DROP".Length);
                        commandText = commandText.Trim();
                        if ((commandText != null) && (commandText.Length != 0))
                            buildOptions = SPBuildOptions.DESTROY;
                    }
                }

                if (commandText == null)
                    return bRetVal;
                if (commandText.Length == 0)
                    return bRetVal;
                commandText = commandText.Trim();
                if (commandText == null)
                    return bRetVal;
                if (commandText.Length == 0)
                    return bRetVal;

                // A second split checks that the next word, after any CREATE or DROP has been
                // removed, is PROCEDURE.
                results = commandText.Split(chopper, 2);

                if ((results == null) || (results.Length == 0))
                    return bRetVal;

                if ((results[0] == null) || (results[0].Length == 0))
                    return bRetVal;

                if (string.Compare(results[0], "PROCEDURE", true) != 0)
                    return bRetVal;

                // Removes the keyword. For "PROCEDURE S.P (IN X INT)" this leaves " S.P (IN X
                // INT)", which is trimmed next.
                commandText = commandText.Substring("PROCEDURE".Length);
                if (commandText == null)
                    return bRetVal;
                if (commandText.Length == 0)
                    return bRetVal;
                commandText = commandText.Trim();
                if (commandText == null)
                    return bRetVal;
                if (commandText.Length == 0)
                    return bRetVal;
                // The name ends at the first space, newline or opening parenthesis. If one of
                // these is the first character (ret == 0), or none is found (ret < 0), commandText stays as
                // the whole remaining text.
                int ret = commandText.IndexOfAny(new char[] { ' ', '\n', '(' });
                if (ret > 0)
                {
                    commandText = commandText.Substring(0, ret);
                    if (commandText == null)
                        return bRetVal;
                    if (commandText.Length == 0)
                        return bRetVal;
                    commandText = commandText.Trim();
                    if (commandText == null)
                        return bRetVal;
                    if (commandText.Length == 0)
                        return bRetVal;
                }

                bRetVal = true;
            }
            catch
            {
                // Any exception while parsing is reported as false, meaning the text is not a
                // procedure statement.
                bRetVal = false;
            }
            return bRetVal;
        }

        /// <summary>
        /// Returns true when the 13th parameter, the build utility's result code, is 0 or 4, or
        /// lies from 1.15 to 1.21 inclusive. For example, 4 gives true, 8 gives false and 1.18
        /// gives true. The command must hold exactly the thirteen parameters that executeSQL390
        /// adds. Any other count throws.
        /// </summary>
        private bool PSStatusCheckZ(VSCommand vsCmd)
        {
            System.Diagnostics.TraceSwitch traceSwitch = VSTrace.GetTraceSwitch(VSComponent.Provider);
            bool bRetVal;
            decimal returnCode;

            VSTrace.EnterIf(traceSwitch != null && traceSwitch.TraceInfo);
            bRetVal = false;
            try
            {
                if (vsCmd == null)
                {
                    VSTrace.WriteLineIf(traceSwitch != null && traceSwitch.TraceError, "vsCmd == null");
                    VsaiDB2Trace.FncData(664, 2, "vsCmd == null");
                    throw new ArgumentNullException("vsCmd");
                }

                if (vsCmd.DbCommandInst.Parameters.Count != 13)
                {
                    string message = string.Format("Parameter count {0} is unexpected for z/OS build utility",
                        vsCmd.DbCommandInst.Parameters.Count);
                    VSTrace.WriteLineIf(traceSwitch != null && traceSwitch.TraceError, message);
                    VsaiDB2Trace.FncData(664, 1, message);
                    throw new Exception(CNLS.loadString("GeneralError"));
                }

                // Convert.ToDecimal turns a null value into 0, which counts as success. A DBNull
                // value or text that is not a number throws, and the exception leaves the method
                // after the finally block writes the exit trace.
                returnCode = Convert.ToDecimal(vsCmd.DbCommandInst.Parameters[12].Value);
                if (returnCode == 4 || returnCode == 0)
                    bRetVal = true;
                else
                    bRetVal = (returnCode >= 1.15m) && (returnCode <= 1.21m);
            }
            finally
            {
                VSTrace.ExitIf(traceSwitch != null && traceSwitch.TraceInfo);
            }
            return bRetVal;
        }

        /// <summary>
        /// Calls SYSPROC.WLM_REFRESH for the named WLM environment on vsCmd, and puts the OUTPUT
        /// text of the first result row into errMessage after a leading space. The command's
        /// existing parameters are cleared. Only its CommandType is put back at the end, so
        /// CommandText and the four parameters stay set to the refresh call.
        /// </summary>
        public override void handleWLMRefresh(VSCommand vsCmd, string wlmEnvName, out string errMessage)
        {
            DB2Parameter dbParam;
            DataTable refreshStatus;
            DataSet ds;
            CommandType oldCommandType;

            errMessage = "";
            // The command type is saved so that it can be restored once the stored procedure has
            // run.
            oldCommandType = vsCmd.DbCommandInst.CommandType;
            vsCmd.DbCommandInst.CommandText = "SYSPROC.WLM_REFRESH";
            vsCmd.DbCommandInst.CommandType = CommandType.StoredProcedure;

            vsCmd.DbCommandInst.Parameters.Clear();

            // The parameters are positional, in this order: environment name (VARCHAR 32), a
            // four-space input, an output VARCHAR 120 and an output INTEGER.
            dbParam = new DB2Parameter();
            dbParam.DB2Type = DB2Type.VarChar;
            dbParam.Direction = ParameterDirection.Input;
            dbParam.Value = wlmEnvName;
            dbParam.Size = 32;
            vsCmd.DbCommandInst.Parameters.Add(dbParam);

            dbParam = new DB2Parameter();
            dbParam.DB2Type = DB2Type.VarChar;
            dbParam.Size = 4;
            dbParam.Direction = ParameterDirection.Input;
            dbParam.Value = "    ";
            vsCmd.DbCommandInst.Parameters.Add(dbParam);

            dbParam = new DB2Parameter();
            dbParam.DB2Type = DB2Type.VarChar;
            dbParam.Size = 120;
            dbParam.Direction = ParameterDirection.Output;
            vsCmd.DbCommandInst.Parameters.Add(dbParam);

            dbParam = new DB2Parameter();
            dbParam.DB2Type = DB2Type.Integer;
            dbParam.Direction = ParameterDirection.Output;
            vsCmd.DbCommandInst.Parameters.Add(dbParam);

            // GetDataTable runs the call. A table that belongs to no DataSet is wrapped in a new
            // one, so that both cases can be looked up by table name below.
            refreshStatus = vsCmd.GetDataTable();
            ds = null;
            if (refreshStatus.DataSet != null)
            {
                ds = refreshStatus.DataSet;
            }
            else
            {
                ds = new DataSet();
                ds.Tables.Add(refreshStatus);
            }

            // A message is added only when a table named OUTPUT exists and has at least one row.
            // Otherwise errMessage stays empty.
            if (ds != null && ds.Tables.Count > 0 && ds.Tables["OUTPUT"] != null
                && ds.Tables["OUTPUT"].Rows.Count > 0)
            {
                DataRow dr = ds.Tables["OUTPUT"].Rows[0];
                if (dr["OUTPUT"] != null)
                {
                    errMessage = errMessage + " " + (string)dr["OUTPUT"];
                }
            }
            vsCmd.DbCommandInst.CommandType = oldCommandType;
        }

        /// <summary>
        /// Returns false without calling the utility when the text or the options are empty, or
        /// when testBuild390 rejects the text. Otherwise it returns the build status and sets
        /// isBatched to true on success. results stays null unless the utility ran.
        /// </summary>
        private bool wasThisBuildUtility(VSCommand vsCmd, string orgCmdText, string opOptionsEtc, out DataSet results, ref bool isBatched)
        {
            SPBuildOptions buildOptions = SPBuildOptions.NONE;
            bool bRetVal = false;
            string procName;

            isBatched = false;
            results = null;
            if ((orgCmdText == null) || (orgCmdText.Length == 0))
                return bRetVal;
            if ((opOptionsEtc == null) || (opOptionsEtc.Length == 0))
                return bRetVal;

            // procName is the copy that testBuild390 reduces to the bare name. orgCmdText stays
            // the full statement that is sent as the SQL text.
            procName = orgCmdText;
            bRetVal = testBuild390(ref procName, ref buildOptions);
            if (!bRetVal)
                return bRetVal;

            bRetVal = executeBuildUtility(vsCmd, orgCmdText, procName, opOptionsEtc, buildOptions, out results);
            if (bRetVal)
                isBatched = true;
            return bRetVal;
        }

        /// <summary>
        /// Parses config as XML, runs the utility through executeSQL390, and takes its success from
        /// PSStatusCheckZ. A config that is not well-formed throws from LoadXml. Empty arguments
        /// return false, with results left null.
        /// </summary>
        private bool executeBuildUtility(VSCommand vsCmd, string sql, string procName, string config,
            SPBuildOptions buildOptions, out DataSet results)
        {
            bool bRetVal = false;
            XmlDocument doc;

            results = null;
            if ((sql == null) || (sql.Length == 0))
                return bRetVal;
            if ((procName == null) || (procName.Length == 0))
                return bRetVal;
            if ((config == null) || (config.Length == 0))
                return bRetVal;

            doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(config);
            results = executeSQL390(vsCmd, sql, procName, doc, buildOptions);
            // The status comes from the output parameter on vsCmd, not from the returned DataSet.
            bRetVal = PSStatusCheckZ(vsCmd);
            return bRetVal;
        }

        // This procedure calls the build utility passing all parameters including options
        public DataSet executeSQL390(VSCommand vsCmd, string sql, string procName, XmlDocument doc,
            SPBuildOptions buildOptions)
        {
            // Returns the utility's result as a DataSet, or null when the argument checks fail, in
            // which case the command is left untouched.
            DataSet dsRet = null;
            DataConnZ vsConnection;

            VSTrace.EnterIf(VSTrace.GetTraceSwitch(VSComponent.MGR).TraceInfo);
            VsaiDB2Trace.FncEntry(663);

            string buildOpt;
            string fieldValue;
            string command;
            DB2Parameter dbParam;
            DbParameterCollection dataparam;

            #region Check Arguments
            // The enum's zero value means there is nothing to build, so no call is made.
            if (buildOptions == 0)
                return dsRet;
            if (buildOptions != SPBuildOptions.QUERYLEVEL)
            {
                if ((procName == null) || (procName.Length == 0))
                    return dsRet;
            }
            // Options that compile or recompile need the configuration document. DESTROY and
            // QUERYLEVEL can run without it.
            if (buildOptions == SPBuildOptions.BUILD || buildOptions == SPBuildOptions.REBUILD
                || buildOptions == SPBuildOptions.BUILD_DEBUG)
            {
                if (doc == null)
                    return dsRet;
            }
            #endregion

            #region Set up Connection Variables
            // The owner and user name steps below read Options and UserName from this value
            // without a null check, so DataConn must be a DataConnZ.
            vsConnection = DataConn as DataConnZ;
            // The path prefix for every option read from doc, for example CONFIG/OS390OPTIONS/
            // followed by BUILD_UTILITY.
            buildOpt = CacheElem.CONFIG.ToString() + "/" + Options390.OS390OPTIONS.ToString() + "/";
            VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.MGR).TraceError, buildOpt);
            VsaiDB2Trace.FncData(663, 17, buildOpt);
            if (doc != null)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.MGR).TraceError, doc.OuterXml);
                VsaiDB2Trace.FncData(663, 16, doc.OuterXml);
            }
            #endregion

            #region Set up Final Command
            fieldValue = null;
            if (doc != null)
                fieldValue = XmlUtil.GetValue(doc, buildOpt + Options390.BUILD_UTILITY.ToString());
            command = "CALL ";
            if ((fieldValue != null) && (fieldValue.Length != 0))
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.MGR).TraceError, fieldValue);
                command += fieldValue;
                VsaiDB2Trace.FncData(663, 15, command);
            }
            else
            {
                // The CALL target comes first from the document's BUILD_UTILITY, then from
                // OS390Settings, and last from SYSPROC.DSNTPSMP. With no value in either source,
                // the command is "CALL SYSPROC.DSNTPSMP (?,?,…)".
                if (!OS390Settings.TryGetBuildUtility(out fieldValue)
                    || (fieldValue == null) || (fieldValue.Length == 0))
                    fieldValue = "SYSPROC.DSNTPSMP";
                command += fieldValue;
            }
            // Thirteen markers match the thirteen parameters added below in the same order. The
            // binding is by position, so adding, removing or reordering a parameter breaks the
            // call and the count check in PSStatusCheckZ.
            command += " (?,?,?,?,?,?,?,?,?,?,?,?,?)";
            VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.MGR).TraceError, command);
            VsaiDB2Trace.FncData(663, 14, command);
            dataparam = vsCmd.DbCommandInst.Parameters;
            // Clearing the collection removes the caller's parameters, so that positions start at
            // zero.
            dataparam.Clear();
            #endregion

            #region Build Parameters
            #region Build-Options
            dbParam = new DB2Parameter();
            dbParam.DB2Type = DB2Type.VarChar;
            dbParam.Size = 20; dbParam.Direction = ParameterDirection.Input;
            // The enum's name is sent as text, for example "BUILD", "DESTROY" or "QUERYLEVEL".
            dbParam.Value = buildOptions.ToString(); dataparam.Add(dbParam);
            VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.MGR).TraceError, (string)dbParam.Value);
            VsaiDB2Trace.FncData(663, 13, (string)dbParam.Value);
            #endregion

            #region Sql Procedure Name
            dbParam = new DB2Parameter();
            dbParam.DB2Type = DB2Type.VarChar;
            dbParam.Size = 27; dbParam.Direction = ParameterDirection.Input;
            // A name with a dot after its first character is sent as it is. Otherwise it is
            // prefixed with BuildOwner, or failing that with UserName. For example, "P" with no
            // BuildOwner and user "U1" becomes "U1.P". An empty name is sent as an empty string.
            if ((procName == null) || (procName.Length == 0))
                dbParam.Value = "";
            else if (procName.IndexOf(".") > 0)
                dbParam.Value = procName;
            else if ((vsConnection.Options.BuildOwner != null) && (vsConnection.Options.BuildOwner.Length != 0))
                dbParam.Value = vsConnection.Options.BuildOwner + "." + procName;
            else if ((vsConnection.UserName != null) && (vsConnection.UserName.Length != 0))
                dbParam.Value = vsConnection.UserName + "." + procName;
            VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.MGR).TraceError, (string)dbParam.Value);
            VsaiDB2Trace.FncData(663, 12, (string)dbParam.Value);
            dataparam.Add(dbParam);
            #endregion

            #region Set up Sql Statement
            dbParam = new DB2Parameter();
            dbParam.DB2Type = DB2Type.VarChar;
            dbParam.Size = 32672; dbParam.Direction = ParameterDirection.Input;
            // The statement text is sent only for the three build options. DESTROY and QUERYLEVEL
            // send an empty string.
            if (buildOptions == SPBuildOptions.BUILD || buildOptions == SPBuildOptions.REBUILD
                || buildOptions == SPBuildOptions.BUILD_DEBUG)
                dbParam.Value = sql;
            else
                dbParam.Value = "";
            dataparam.Add(dbParam);
            VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.MGR).TraceError, (string)dbParam.Value);
            VsaiDB2Trace.FncData(663, 11, (string)dbParam.Value);
            #endregion

            #region Bind Options
            dbParam = new DB2Parameter();
            dbParam.DB2Type = DB2Type.VarChar;
            dbParam.Size = 1024; dbParam.Direction = ParameterDirection.Input;
            if (doc != null)
                fieldValue = XmlUtil.GetValue(doc, buildOpt + Options390.BIND_OPTIONS.ToString());
            // An option missing from the document is sent as an empty string rather than null.
            if (fieldValue == null) fieldValue = "";
            dbParam.Value = fieldValue; dataparam.Add(dbParam);
            VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.MGR).TraceError, (string)dbParam.Value);
            VsaiDB2Trace.FncData(663, 10, (string)dbParam.Value);
            #endregion

            #region Compiler Options
            dbParam = new DB2Parameter();
            dbParam.DB2Type = DB2Type.VarChar;
            dbParam.Size = 225; dbParam.Direction = ParameterDirection.Input;
            if (doc != null)
                fieldValue = XmlUtil.GetValue(doc, buildOpt + Options390.COMPILER_OPTIONS.ToString());
            if (fieldValue == null) fieldValue = "";
            dbParam.Value = fieldValue; dataparam.Add(dbParam);
            VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.MGR).TraceError, (string)dbParam.Value);
            VsaiDB2Trace.FncData(663, 9, (string)dbParam.Value);
            #endregion

            #region Precompiler Options
            dbParam = new DB2Parameter();
            dbParam.DB2Type = DB2Type.VarChar;
            dbParam.Size = 225; dbParam.Direction = ParameterDirection.Input;
            if (doc != null)
                fieldValue = XmlUtil.GetValue(doc, buildOpt + Options390.PRECOMPILER_OPTIONS.ToString());
            if (fieldValue == null) fieldValue = "";
            dbParam.Value = fieldValue; dataparam.Add(dbParam);
            VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.MGR).TraceError, (string)dbParam.Value);
            VsaiDB2Trace.FncData(663, 8, (string)dbParam.Value);
            #endregion

            #region Prelink Options
            dbParam = new DB2Parameter();
            dbParam.DB2Type = DB2Type.VarChar;
            dbParam.Size = 225; dbParam.Direction = ParameterDirection.Input;
            if (doc != null)
                fieldValue = XmlUtil.GetValue(doc, buildOpt + Options390.PRELINK_OPTIONS.ToString());
            if (fieldValue == null) fieldValue = "";
            dbParam.Value = fieldValue; dataparam.Add(dbParam);
            VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.MGR).TraceError, (string)dbParam.Value);
            VsaiDB2Trace.FncData(663, 7, (string)dbParam.Value);
            #endregion

            #region Link Options
            dbParam = new DB2Parameter();
            dbParam.DB2Type = DB2Type.VarChar;
            dbParam.Size = 225; dbParam.Direction = ParameterDirection.Input;
            if (doc != null)
                fieldValue = XmlUtil.GetValue(doc, buildOpt + Options390.LINK_OPTIONS.ToString());
            if (fieldValue == null) fieldValue = "";
            dbParam.Value = fieldValue; dataparam.Add(dbParam);
            VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.MGR).TraceError, (string)dbParam.Value);
            VsaiDB2Trace.FncData(663, 6, (string)dbParam.Value);
            #endregion

            #region Alter Statement
            dbParam = new DB2Parameter();
            dbParam.DB2Type = DB2Type.VarChar;
            dbParam.Size = 32672; dbParam.Direction = ParameterDirection.Input;
            // The ALTER statement and the source data set parameters are always sent empty.
            dbParam.Value = ""; dataparam.Add(dbParam);
            VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.MGR).TraceError, (string)dbParam.Value);
            VsaiDB2Trace.FncData(663, 5, (string)dbParam.Value);
            #endregion

            #region Source Data Set
            dbParam = new DB2Parameter();
            dbParam.DB2Type = DB2Type.VarChar;
            dbParam.Size = 80; dbParam.Direction = ParameterDirection.Input;
            dbParam.Value = ""; dataparam.Add(dbParam);
            VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.MGR).TraceError, (string)dbParam.Value);
            VsaiDB2Trace.FncData(663, 4, (string)dbParam.Value);
            #endregion

            #region Build Owner
            // The owner is taken first from Options.BuildOwner, then from the document's
            // BUILD_OWNER text, then from UserName, and is empty if none of these is set. Name
            // qualification above does not consult BUILD_OWNER in the document.
            dbParam = new DB2Parameter();
            dbParam.DB2Type = DB2Type.VarChar;
            dbParam.Size = 8; dbParam.Direction = ParameterDirection.Input;
            if ((vsConnection.Options.BuildOwner != null) && (vsConnection.Options.BuildOwner.Length != 0))
            {
                dbParam.Value = vsConnection.Options.BuildOwner;
            }
            else
            {
                // This path is absolute from the document node. FirstChild.Value holds the
                // element's text when its first child is a text node.
                XmlNode ownerNode = (doc == null) ? null : doc.SelectSingleNode("CONFIG/OS390OPTIONS/BUILD_OWNER");
                if ((ownerNode != null) && (ownerNode.FirstChild != null))
                    dbParam.Value = ownerNode.FirstChild.Value;
                else if ((vsConnection.UserName != null) && (vsConnection.UserName.Length != 0))
                    dbParam.Value = vsConnection.UserName;
                else
                    dbParam.Value = "";
            }
            dataparam.Add(dbParam);
            VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.MGR).TraceError, (string)dbParam.Value);
            VsaiDB2Trace.FncData(663, 3, (string)dbParam.Value);
            #endregion

            #region Build Utility
            dbParam = new DB2Parameter();
            dbParam.DB2Type = DB2Type.VarChar;
            dbParam.Size = 18; dbParam.Direction = ParameterDirection.Input;
            if (doc != null)
                fieldValue = XmlUtil.GetValue(doc, buildOpt + Options390.BUILD_UTILITY.ToString());
            // This fallback skips OS390Settings, so when the document names no utility, this
            // parameter is SYSPROC.DSNTPSMP even if the CALL target came from OS390Settings.
            if ((fieldValue == null) || (fieldValue.Length == 0))
                fieldValue = "SYSPROC.DSNTPSMP";
            dbParam.Value = fieldValue; dataparam.Add(dbParam);
            VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.MGR).TraceError, (string)dbParam.Value);
            VsaiDB2Trace.FncData(663, 2, (string)dbParam.Value);
            #endregion

            #region Result Code
            // The only output parameter. PSStatusCheckZ reads it at index 12 after the call.
            dbParam = new DB2Parameter();
            dbParam.DB2Type = DB2Type.VarChar;
            dbParam.Size = 225;
            dbParam.Direction = ParameterDirection.Output;
            dataparam.Add(dbParam);
            #endregion
            #endregion

            // The caller's command text is replaced and is not restored after the call.
            vsCmd.DbCommandInst.CommandText = command;
            // GetDataTable runs the CALL. A table that belongs to no DataSet is wrapped in a new
            // one, as in handleWLMRefresh.
            DataTable dataTable = vsCmd.GetDataTable();
            if (dataTable.DataSet != null)
            {
                dsRet = dataTable.DataSet;
            }
            else
            {
                dsRet = new DataSet();
                dsRet.Tables.Add(dataTable);
            }
            if (dsRet != null)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.MGR).TraceError, dsRet.GetXml());
                VsaiDB2Trace.FncData(663, 1, dsRet.GetXml());
            }
            VSTrace.ExitIf(VSTrace.GetTraceSwitch(VSComponent.MGR).TraceInfo);
            return (dsRet);
        }
        #endregion

        public VSConnectionZ()
            : base()
        {

        }

        // application call
        public override void InitializeConnection(VSProvider vsProvider, DbConnection dbConnection)
        {

            VSTrace.EnterIf(VSTrace.GetTraceSwitch(VSComponent.Provider).TraceInfo);
            VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.MGR).TraceError,
                "InitializeConnection -> VSConnectionZ.cs");
            // The base set-up runs first, so that the providers assigned below replace whatever it
            // installed.
            base.InitializeConnection(vsProvider, dbConnection);
            VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.MGR).TraceError,
				"InitializeConnection -> base.InitializeConnection(vsProvider, dbConnection)");

            // Created outside the try, because the version check below also needs it. An exception
            // from its constructor leaves this method.
            ProcedureZ zprocprovider = new ProcedureZ(this);

            // If one constructor throws, the catch swallows the error. Providers assigned before
            // that point keep their z/OS versions, and the later ones keep the values that the
            // base class set.
            try
            {
                // tables
                tablesFolderProvider = new TableZ(this);

                // views
                viewsFolderProvider = new ViewZ(this);

                // stored proc
                procFolderProvider = zprocprovider;

                // function
                funcFolderProvider = new FunctionZ(this);

                // index
                indexObjectProvider = new IndexZ(this);

                // trigger
                triggerObjectProvider = new TriggerZ(this);

                // primary
                primaryKeysObjectProvider = new PrimaryKeyZ(this);

                // unique
                uniqueKeysObjectProvider = new UniqueKeyZ(this);

                // foreign
                foreignKeysObjectProvider = new ForeignKeyZ(this);

                // constraints
                constraintsObjectProvider = new ConstraintZ(this);

                // data type
                VsDataTypeInst = new VSDataTypeZ(this);

                // privileges
                privilegeUserObjectProvider = new PrivilegeUserZ(this);
                privilegeGroupObjectProvider = new PrivilegeGroupZ(this);
                privilegeTableObjectProvider = new VSPrivilegeTableZ(this);
                privilegeViewObjectProvider = new VSPrivilegeViewZ(this);
                privilegeRoutineObjectProvider = new VSPrivilegeRoutineZ(this);
                // schema
                schemaObjectProvider = new SchemaZ(this);
            }
            catch
            {

            }

            try
            {
                string serverVersion;
                int debugLevel;
                string ntServ;
                string pLang;
                string osVer;
                // The features are enabled only when CheckDebugLevel succeeds and the version text
                // parses as a number. For example, "10" enables both features and "7" enables
                // neither. Any exception leaves the features unchanged.
                if (zprocprovider.CheckDebugLevel(out debugLevel, out ntServ, out serverVersion, out pLang, out osVer))
                {
                    float ver = 0;
                    if (float.TryParse(serverVersion, out ver))
                    {
                        if (ver >= 8.2)
                        {
                            ListOfFeatures.SetFeature(ProviderFeature.QueryBuilder, SupportEnum.Supported);
                        }
                        if (ver >= 9.1) // adding instance object
                        {
                            ListOfFeatures.SetFeature(ProviderFeature.InstanceObjectsDB2, SupportEnum.Supported);
                        }
                    }
                }
            }
            catch
            {

            }

            VSTrace.ExitIf(VSTrace.GetTraceSwitch(VSComponent.Provider).TraceInfo);
        }

        public override void SignUpFeatureList()
        {

            // The base list is applied first, so that the settings below take precedence for the
            // same features.
            base.SignUpFeatureList();
            // Stored procedure Features
            ListOfFeatures.SetFeature(ProviderFeature.BinaryTypeForDebug, SupportEnum.Supported);
            ListOfFeatures.SetFeature(ProviderFeature.ProcedureDebug, SupportEnum.Supported);
            ListOfFeatures.SetFeature(ProviderFeature.Zlocator, SupportEnum.Supported);
            ListOfFeatures.SetFeature(ProviderFeature.OutParameterAllowed, SupportEnum.Supported);

            // Feature
            ListOfFeatures.SetFeature(ProviderFeature.FormatSQLOnTyping,
                                        SupportEnum.NotSupported);
            ListOfFeatures.SetFeature(ProviderFeature.Limit0Rows,
                                         SupportEnum.NotSupported);
            ListOfFeatures.SetFeature(ProviderFeature.Limit1Row,
                                         SupportEnum.NotSupported);
            ListOfFeatures.SetFeature(ProviderFeature.LanguageSpecificSupport,
                                        SupportEnum.NotSupported);

            ListOfFeatures.SetFeature(ProviderFeature.SingleResultSetSupport, SupportEnum.Supported);
            ListOfFeatures.SetFeature(ProviderFeature.MultiResultSetSupport, SupportEnum.Supported);
            ListOfFeatures.SetFeature(ProviderFeature.FunctionsWithNoParenthesis,
                                        SupportEnum.NotSupported);
            ListOfFeatures.SetFeature(ProviderFeature.ParametersInQueries, SupportEnum.Supported);

            ListOfModelFeatures.SetFeature(ModelFeature.DA_DetermineIPCLPortNumber,
                                            SupportEnum.NotSupported);
        }

        protected override void InitializeFeatureList()
        {
            VSTrace.EnterIf(VSTrace.GetTraceSwitch(VSComponent.Provider).TraceInfo);

            // The base class fills the list, and this override then removes the type names that
            // are not offered for z/OS.
            base.InitializeFeatureList();
            //data types
            if ((ListOfDataTypeFeatures != null) && (ListOfDataTypeFeatures.Count != 0))
            {
                // Remove datatypes
                try
                {
                    // All removals share one try block, so an exception from any Remove silently
                    // skips those after it.
                    ListOfDataTypeFeatures.Remove("BIGINT");
                    ListOfDataTypeFeatures.Remove(VSDataType.SQL_TYPE_BINARY);
                    ListOfDataTypeFeatures.Remove(VSDataType.SQL_TYPE_LONGVARBINARY);
                    ListOfDataTypeFeatures.Remove(VSDataType.SQL_TYPE_VARBINARY);
                    ListOfDataTypeFeatures.Remove("XML");
                    ListOfDataTypeFeatures.Remove("DATALINK");
                    ListOfDataTypeFeatures.Remove("BIGSERIAL");
                    ListOfDataTypeFeatures.Remove("TIMESTAMPWITHTIMEZONE");
                    ListOfDataTypeFeatures.Remove("SERIAL");
                    ListOfDataTypeFeatures.Remove("INT8");
                    ListOfDataTypeFeatures.Remove("SERIAL8");
                    ListOfDataTypeFeatures.Remove("MONEY");
                    ListOfDataTypeFeatures.Remove("DATETIME");
                    ListOfDataTypeFeatures.Remove("TEXT");
                    ListOfDataTypeFeatures.Remove("BYTE");
                    ListOfDataTypeFeatures.Remove("CHAR1");
                    ListOfDataTypeFeatures.Remove("SMALLFLOAT");
                    ListOfDataTypeFeatures.Remove("NULL");
                    ListOfDataTypeFeatures.Remove("INTERVALYEARMONTH");
                    ListOfDataTypeFeatures.Remove("INTERVALDAYFRACTION");
                    ListOfDataTypeFeatures.Remove("NCHAR");
                    ListOfDataTypeFeatures.Remove("NVARCHAR");
                    ListOfDataTypeFeatures.Remove("SET");
                    ListOfDataTypeFeatures.Remove("MULTISET");
                    ListOfDataTypeFeatures.Remove("LIST");
                    ListOfDataTypeFeatures.Remove("ROW");
                    ListOfDataTypeFeatures.Remove("SQLUDTVAR");
                    ListOfDataTypeFeatures.Remove("SQLUDTFIXED");
                    ListOfDataTypeFeatures.Remove("SMARTLOBLOCATOR");
                    ListOfDataTypeFeatures.Remove("BOOLEAN");
                    ListOfDataTypeFeatures.Remove("OTHER");
                }
                catch
                {
                }
            }

            VSTrace.ExitIf(VSTrace.GetTraceSwitch(VSComponent.Provider).TraceInfo);
        }

        // application call
        public override string SetCurrentSchemaSQL
        {
            get
            {
                // The text ends after the equals sign, so it is only a prefix: a value must be
                // appended before the statement can run.
                return "set current sqlid = ";
            }
        }

        // application call
        public override string GetCurrentSchemaSQL
        {
            get
            {
                // Reads the CURRENT SQLID special register, the same register that
                // SetCurrentSchemaSQL assigns.
                return "values current sqlid ";
            }
        }

        // application call
        public override void PreRefresh()
        {
            try
            {
                // With filter information, each row of the first FolderOptions table gives a
                // folder name in column 1 and a selected flag in column 0. Only the tables, views,
                // procedures and functions folders are matched.
                FilterInfo info = ConnFilterInfo;

                if (info != null && info.FolderOptions != null)
                {
                    foreach (DataRow row in info.FolderOptions.Tables[0].Rows)
                    {
                        // refresh each folder that is selected in the filter
                        if (string.Compare(row[1].ToString(),
                            tablesFolderProvider.FolderName) == 0
                            && Convert.ToBoolean(row[0]))
                            tablesFolderProvider.PreRefresh();

                        if (string.Compare(row[1].ToString(),
                            viewsFolderProvider.FolderName) == 0
                            && Convert.ToBoolean(row[0]))
                            viewsFolderProvider.PreRefresh();

                        if (string.Compare(row[1].ToString(),
                            ProceduresFolderProvider.FolderName) == 0
                            && Convert.ToBoolean(row[0]))
                            ProceduresFolderProvider.PreRefresh();

                        if (string.Compare(row[1].ToString(),
                            FuncFolderProvider.FolderName) == 0
                            && Convert.ToBoolean(row[0]))
                            FuncFolderProvider.PreRefresh();
                    }

                }
                else
                {
                    // all objects are shown
                    tablesFolderProvider.PreRefresh();
                    // Without a filter, the tables, views and procedures folders are refreshed.
                    // The functions folder is not refreshed in this branch.
                    viewsFolderProvider.PreRefresh();
                    procFolderProvider.PreRefresh();
                }
            }
            catch (Exception e)
            {
                // Any failure during the refresh is rethrown, wrapped in a VSProviderException.
                throw new VSProviderException("Error executing table", e);
            }
        }

        // application call
        public override Object GetDbTypeAsObjectFromDatabaseType(string databaseTypeStr)
        {
            // Maps a z/OS catalog type name to its provider type object. The names LONGVAR,
            // TIMESTMP and DECFLOAT are first rewritten to the keys that the lookup uses, for
            // example "timestmp" becomes "TIMESTAMP". An unknown name returns null, and an empty
            // name throws.
            if (databaseTypeStr == null || databaseTypeStr.Length == 0)
                throw new System.ArgumentException("GetDbTypeFromDatabaseType");

            // Special case because names are differents depending on the clases of DB2.
            if (string.Compare(databaseTypeStr.ToUpper(), "LONGVAR") == 0)
            {
                databaseTypeStr = "LONGVARCHAR";
            }
            else if (string.Compare(databaseTypeStr.ToUpper(), VSDataType.SQL_TYPE_TIMESTAMP_WITH_TIMEZONE) == 0)
            {
                databaseTypeStr = VSDataType.SQL_TYPE_TIMESTAMP_WITH_TIMEZONE;
            }
            else if (string.Compare(databaseTypeStr.ToUpper(), "TIMESTMP") == 0)
            {
                databaseTypeStr = "TIMESTAMP";
            }
            else if (string.Compare(databaseTypeStr.ToUpper(), "DECFLOAT") == 0)
            {
                databaseTypeStr = "DECIMALFLOAT";
            }
            Object type;
            // The lookup key is upper-cased, so the rewrites above and the dictionary keys must be
            // upper-case.
            VsProviderInst.
                ListOfDatabaseTypeToDbTypeAsObjectInst.TryGetValue(databaseTypeStr.ToUpper(), out type);
            return type;
        }

        // application call -- generate script templates
        public override string GenerateScript(string scriptType)
        {
            // The match is exact and case-sensitive. Only NEWPROCEDURE and NEWUDF get z/OS
            // templates, and every other type uses the base class's template.
            string action;
            switch ((action = scriptType))
            {
                case "NEWPROCEDURE":
                    {
                        return GetResource("zOSProcedure");
                    }
                case "NEWUDF":
                    {
                        return GetResource("zOSUDF");
                    }
                default:
                    {

                        return base.GenerateScript(scriptType);
                    }
            }
        }

        private static string GetResource(string inStr)
        {
            // ResourceManager.GetString returns null when no resource has this name.
            return zSeriesResource.ResourceManager.GetString(inStr);
        }
    }
}
