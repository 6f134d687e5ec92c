/*
 * Runs DB2 for z/OS work for a Visual Studio data provider connection, sending stored-procedure
 * DDL through a build utility when the connection's XML configuration carries an OS390OPTIONS
 * element. The script paths read that element from base.GetXml(), copy it under a fresh CONFIG
 * root and hand the result to a task that runs the script. ExecuteCommand parses the statement
 * with parseDB2SQL, can probe the utility once with a QUERYLEVEL call, then goes runDB2SQL →
 * tryAnSQLBasedBuild → executeSQL390. executeSQL390 fills thirteen parameters on the caller's
 * command, and validateForZSeriesRun judges success from the last of them. The file also sets
 * debug client information, feature flags and a table of equivalent data types.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.Xml;
using IBM.Data.DB2;
using IBM.Data.Tools.Provider.DB2;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.Extension.Common;
using IBM.Data.Tools.DataType.Common;
using IBM.Data.Tools.Provider.Package.Common;
using IBM.Data.Tools.db2vcxml;
using IBM.Data.Tools.Task.Common;

using Microsoft.VisualStudio.Data;

namespace IBM.Data.Tools.Provider.DB2.zSeries
{
    /// <summary>
    /// z/OS connection whose script and command overrides switch to the build-utility path only
    /// when the configuration contains OS390OPTIONS; otherwise they return early or defer to plain
    /// command execution.
    /// </summary>
    public class VSConnectionZv8 : VSConnectionZ
    {
        /// <summary>
        /// Returns an empty list, not null, when the stored configuration is empty or has no
        /// OS390OPTIONS child; in that case the script is not run and errorMessage stays null. Any
        /// exception, including malformed configuration XML, ends up as its message in
        /// errorMessage.
        /// </summary>
        public override System.Collections.ArrayList ExecuteScript(string script, VSTransactionOption transactionOption, out string errorMessage)
        {
            // Created up front so each early exit and each caught exception still hands the caller
            // a list.
            ArrayList arGenResults = new ArrayList();
            errorMessage = null;
            string config = string.Empty;
            XmlNode ndOs390Options = null;
            XmlDocument docZConfig = null;
            XmlDeclaration xd = null;
            try
            {
                // The connection's own configuration XML; the OS/390 options are read from it, not
                // from any argument.
                config = base.GetXml();
                if (config != null && config.Length > 0)
                {
                    #region Parse out OSE/390 Options

                    XmlDocument xdConfig = new XmlDocument();
                    xdConfig.LoadXml(config);
                    // The path is relative to the document element, so OS390OPTIONS is found only
                    // as a direct child of the root.
                    ndOs390Options = xdConfig.DocumentElement.SelectSingleNode("OS390OPTIONS");

                    #endregion

                    if (ndOs390Options != null)
                    {
                        docZConfig = new XmlDocument();
                        // The declaration is built before any node is added, because XmlDocument
                        // accepts an XML declaration only as its first child.
                        xd = docZConfig.CreateXmlDeclaration("1.0", "UTF-16", "");
                        if (xd == null)
                        {
                            // Without a declaration the base implementation runs the script with
                            // no OS/390 options at all.
                            arGenResults = base.ExecuteScript(script, transactionOption, out errorMessage);
                        }
                        else
                        {
                            docZConfig.AppendChild(xd);
                            // The root takes its name from CacheElem.CONFIG, so the finished
                            // document has the CONFIG/OS390OPTIONS shape that executeSQL390 reads
                            // through its root path.
                            XmlNode root = docZConfig.CreateNode(XmlNodeType.Element, CacheElem.CONFIG.ToString(), "");
                            docZConfig.AppendChild(root);

                            // A deep import is required because XmlDocument refuses to append a
                            // node owned by another document; the copy brings all option children
                            // along.
                            XmlNode newNode = docZConfig.ImportNode(ndOs390Options, true);
                            if (newNode != null)
                            {
                                docZConfig.DocumentElement.AppendChild(newNode);

                                try
                                {
                                    // Passes the wrapped configuration as XML text to the overload
                                    // that takes a config string and an out error message.
                                    arGenResults = ExecuteScript(script, docZConfig.OuterXml, out errorMessage);
                                }
                                catch (Exception e)
                                {
                                    // An error from the inner run is reported through
                                    // errorMessage, and arGenResults stays the empty list.
                                    errorMessage = e.Message;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Covers failures before the inner run, such as LoadXml on malformed configuration
                // or a root with no document element.
                errorMessage = ex.Message;
            }
            return arGenResults;
        }

        /// <summary>
        /// Returns -1 when an OS/390 statement is not a recognised procedure statement, and 0 once
        /// the build path finishes without throwing. Build errors reach the caller as exceptions.
        /// The build path is chosen by a plain substring test on config, not by parsing it.
        /// </summary>
        protected override int ExecuteCommand(VSCommand vsCmd, string config)
        {
            // DataSet that will be returned to the caller.
            DataSet dsResult = null;
            bool bExecuted = false;
            bool bExecutedOkay = false;

            if (config.Contains("OS390OPTIONS"))
            {
                string sql = vsCmd.DbCommandInst.CommandText;
                // sql keeps the full statement for runDB2SQL, while restOfSql is narrowed by
                // parseDB2SQL to the procedure name.
                string restOfSql = string.Copy(sql);
                SPBuildOptions buildOptions = SPBuildOptions.NONE;
                // Used here only as a gate: runDB2SQL parses the statement again and works out its
                // own build option.
                bool bReturn = parseDB2SQL(ref restOfSql, ref buildOptions);
                if (bReturn == false)
                {
                    return -1;
                }

                // One-time probe of the build utility. The flag is cleared only after a successful
                // check, so a failing probe is attempted again on the next command.
                if (bTestForBuildUtility == true)
                {
                    XmlDocument zConfig = null;
                    zConfig = new XmlDocument();
                    zConfig.LoadXml(config);
                    // QUERYLEVEL is the one option that executeSQL390 accepts without SQL text or
                    // a procedure name.
                    dsResult = executeSQL390(vsCmd, null, null, zConfig, SPBuildOptions.QUERYLEVEL);
                    bExecutedOkay = validateForZSeriesRun(vsCmd);
                    if (bExecutedOkay == false)
                    {
                        // With no result set there is nothing to show, so a localised general
                        // error is raised; otherwise the raw XML of the returned data becomes the
                        // exception message.
                        if (dsResult == null)
                        {
                            throw new Exception(CNLS.loadString("GeneralError"));
                        }
                        throw (new Exception(dsResult.GetXml()));
                    }
                    // Cleared only after validateForZSeriesRun has accepted the probe's return
                    // code.
                    bTestForBuildUtility = false;
                    VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.VsaiDataProvider).TraceError, bTestForBuildUtility.ToString());
                    VsaiDB2Trace.FncData(671, 1, bTestForBuildUtility.ToString());
                }

                // Reset so that data from the probe is not mistaken for the build's result.
                dsResult = null;
                // runDB2SQL parses sql again, upgrades BUILD to BUILD_DEBUG in debug mode and
                // calls the build utility through executeSQL390.
                bExecutedOkay = runDB2SQL(vsCmd, sql, config, out dsResult, ref bExecuted);
                // Only a failed build that still returned data is examined; a failure with no data
                // set falls through to return 0 without an exception.
                if (bExecutedOkay == false && dsResult != null)
                {
                    // Turns the rows of the returned data set into readable text; if any comes
                    // back, it is thrown so the caller sees the utility's messages.
                    string errors = ProcessLoadResults(dsResult);
                    if (StringUtil.HasValue(errors))
                    {
                        throw new Exception(errors);
                    }
                    VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.VsaiDataProvider).TraceError, dsResult.GetXml());
                    VsaiDB2Trace.FncData(671, 2, dsResult.GetXml());
                }
                // Reached after success and after any failure that did not throw.
                return 0;
            }

            // Commands whose configuration lacks OS390OPTIONS are checked for a usable command and
            // text, then run directly.
            if (null == vsCmd)
            {
                throw new ArgumentException("ExecuteCommand");
            }

            if (vsCmd.DbCommandInst.CommandText == null)
            {
                throw new ArgumentException("ExecuteCommand");
            }

            if (vsCmd.DbCommandInst.CommandText.Length == 0)
            {
                throw new ArgumentException("ExecuteCommand");
            }
            return vsCmd.ExecuteCommand();
        }

        /// <summary>
        /// Returns the text output of a synchronous script task, or null on any failure, because
        /// every exception after the argument checks is caught and dropped. A null or empty script
        /// raises ArgumentException before that point.
        /// </summary>
        public override string ExecuteScript(string script, string config)
        {
            string dsResult = null;
            // Starts as the caller's config and is replaced only when the stored configuration
            // yields an OS390OPTIONS element to splice in.
            string cfg = config;

            if (script == null)
            {
                throw new ArgumentException("ExecuteScript");
            }
            if (script.Length == 0)
            {
                throw new ArgumentException("ExecuteScript");
            }

            try
            {
                string result = base.GetXml();

                if (result != null && result.Length != 0)
                {
                    #region Parse out OSE/390 Options

                    XmlDocument xdConfig = new XmlDocument();
                    xdConfig.LoadXml(result);
                    XmlNode ndOs390Options;
                    ndOs390Options = xdConfig.DocumentElement.SelectSingleNode("OS390OPTIONS");
                    #endregion

                    if (ndOs390Options != null)
                    {
                        XmlDocument docZConfig = new XmlDocument();
                        XmlDeclaration xd = docZConfig.CreateXmlDeclaration("1.0", "UTF-16", "");
                        if (xd != null)
                        {
                            docZConfig.AppendChild(xd);
                            XmlNode root = docZConfig.CreateNode(XmlNodeType.Element, CacheElem.CONFIG.ToString(), "");
                            docZConfig.AppendChild(root);

                            XmlNode newNode = docZConfig.ImportNode(ndOs390Options, true);
                            if (newNode != null)
                            {
                                docZConfig.DocumentElement.AppendChild(newNode);

                                // Finds where the CONFIG start tag ends in the serialized options
                                // document; anything before it, such as the XML declaration, is
                                // dropped.
                                int iChkStr = docZConfig.OuterXml.IndexOf("<CONFIG>");
                                if (iChkStr >= 0)
                                {
                                    // 8 is the length of "<CONFIG>", so this keeps the
                                    // OS390OPTIONS element plus the closing CONFIG tag; for
                                    // example, "<?xml
                                    // …?><CONFIG><OS390OPTIONS>…</OS390OPTIONS></CONFIG>" gives
                                    // "<OS390OPTIONS>…</OS390OPTIONS></CONFIG>".
                                    string newDoc = docZConfig.OuterXml.Substring(iChkStr + 8, docZConfig.OuterXml.Length - iChkStr - 8);

                                    // Cuts the caller's config before its last closing CONFIG tag
                                    // and appends the options: "<CONFIG><A/></CONFIG>" becomes
                                    // "<CONFIG><A/><OS390OPTIONS>…</OS390OPTIONS></CONFIG>". A
                                    // null config, or one without "</CONFIG>", throws here and the
                                    // method returns null.
                                    cfg = config.Substring(0, config.LastIndexOf("</CONFIG>")) + newDoc;
                                }
                            }
                        }
                    }
                }

                // The script runs as a task under the task manager service, with this connection
                // passed in as the connection to run against.
                TaskServerDataAccess tsd = new TaskServerDataAccess();
                TaskExecuteScript t = tsd.createTaskExecuteScript(script, cfg, VSServiceProvider.TaskManagerInst, this);
                if (t != null)
                {
                    // RunSync blocks until the task ends and hands back its result text; when no
                    // task could be created, dsResult stays null.
                    t.RunSync(out dsResult);
                }
            }
            catch (Exception)
            {
            }

            // Null covers a failed task creation, any swallowed exception and a task that produced
            // no output.
            return dsResult;
        }

        /// <summary>
        /// Returns null without running anything when the stored configuration is empty or has no
        /// OS390OPTIONS child. Otherwise it wraps the options under a CONFIG root and calls the
        /// two-argument overload with that XML as the config.
        /// </summary>
        public override string ExecuteScript(string script)
        {
            string result = null;

            XmlDocument doc = null;
            XmlNode ndOs390Options = null;
            XmlDeclaration xd = null;
            XmlNode nd = null;

            result = base.GetXml();

            if (result == null || result.Length == 0)
            {
                return null;
            }

            #region Parse out OSE/390 Options

            doc = new XmlDocument();
            // Malformed configuration XML is not caught here, so the XmlException reaches the
            // caller.
            doc.LoadXml(result);
            ndOs390Options = doc.DocumentElement.SelectSingleNode("OS390OPTIONS");
            #endregion

            if (ndOs390Options == null)
            {
                return null;
            }

            doc = new XmlDocument();
            xd = doc.CreateXmlDeclaration("1.0", "UTF-16", "");
            if (xd == null)
            {
                VsaiDB2Trace.FncData(672, 3, script);
                // A null config makes the two-argument overload fall back to its own stored
                // configuration for the options splice.
                return ExecuteScript(script, null);
            }
            doc.AppendChild(xd);
            XmlNode root = doc.CreateNode(XmlNodeType.Element, CacheElem.CONFIG.ToString(), "");
            doc.AppendChild(root);

            nd = doc.ImportNode(ndOs390Options, true);
            if (nd == null)
            {
                // A failed import means no usable options, so nothing is run and null is returned.
                return null;
            }

            doc.DocumentElement.AppendChild(nd);

            VsaiDB2Trace.FncData(672, 1, script);
            VsaiDB2Trace.FncData(672, 2, doc.OuterXml);
            // The two-argument overload reads the stored configuration again and splices its
            // OS390OPTIONS element into this document text before the task runs.
            return ExecuteScript(script, doc.OuterXml);
        }

        /// <summary>
        /// Builds the message text for a failed build from the XML of the returned data set, or
        /// returns null when there is no data set or its XML does not load. Each child of the root
        /// adds its element name followed by the inner text of each detail child, one per line.
        /// </summary>
        private string ProcessLoadResults(DataSet AErrors)
        {
            string sReturn = null;
            XmlDocument docErrors = null;
            XmlNodeList ndErrors = null;
            string strError = null;

            if (AErrors == null)
            {
                return sReturn;
            }
            if (!XmlUtil.TryLoadXml(AErrors.GetXml(), out docErrors))
            {
                return sReturn;
            }
            ndErrors = docErrors.DocumentElement.ChildNodes;
            if (ndErrors == null)
            {
                return sReturn;
            }

            // The localised header starts the message, so the result is never empty once the data
            // set's XML has loaded.
            sReturn = CNLS.loadString("SeeErrorDetails") + "\r\n";
            foreach (XmlNode ndError in ndErrors)
            {
                if (ndError == null)
                {
                    continue;
                }
                // Each entry starts as "NAME : ", where NAME is the row element's name, such as a
                // table name from the data set.
                strError = ndError.Name + " : ";
                foreach (XmlNode ndDetail in ndError)
                {
                    if (ndDetail == null)
                    {
                        continue;
                    }
                    // An SQLCODE detail with no text clears whatever has been built for this row
                    // so far, including the name prefix. Details that come after it are still
                    // appended, for example <SQLCODE/><MSG>x</MSG> gives "x\r\n".
                    if (string.Compare(CacheElem.SQLCODE.ToString(), ndDetail.Name) == 0 && !StringUtil.HasValue(ndDetail.InnerText))
                    {
                        strError = "";
                    }
                    else
                    {
                        strError = strError + ndDetail.InnerText + "\r\n";
                    }
                }
                // A row left empty by the SQLCODE rule adds nothing to the message.
                if (StringUtil.HasValue(strError))
                {
                    sReturn += strError;
                }
            }
            return sReturn;
        }

        /// <summary>
        /// Returns true when the text names a procedure and narrows restOfSql to that name.
        /// buildOptions becomes BUILD for CREATE, DESTROY for DROP, or ALTER_REBUILD or
        /// ALTER_REBUILD_DEBUG for ALTER REBUILD [DEBUG]. Keywords are matched without regard to
        /// case, but only single spaces separate tokens: tabs do not split, and repeated spaces
        /// produce empty tokens. Any exception returns false.
        /// </summary>
        private bool parseDB2SQL(ref string restOfSql, ref SPBuildOptions buildOptions)
        {
            bool bReturn = false;
            char[] delimiter = new char[1]; delimiter[0] = ' ';
            string[] strResults = null;
            int iEnd;

            try
            {
                if (restOfSql != null && restOfSql.Length != 0)
                {
                    restOfSql = restOfSql.Trim();
                    if (restOfSql.Length != 0)
                    {
                        // Splits into at most two parts, so strResults[0] is the leading keyword
                        // and the rest stays intact.
                        strResults = restOfSql.Split(delimiter, 2);
                        if (strResults.Length != 0 && strResults[0] != null && strResults[0].Length != 0)
                        {
                            if (String.Compare(strResults[0], "CREATE", true) == 0)
                            {
                                // BUILD with the source replaces the whole procedure.
                                buildOptions = SPBuildOptions.BUILD;
                                // Keeps the remainder with its leading space; the common step
                                // below trims it before looking for PROCEDURE.
                                restOfSql = restOfSql.Substring("CREATE".Length);
                            }
                            else if (String.Compare(strResults[0], "DROP", true) == 0)
                            {
                                // get rid of DROP
                                restOfSql = restOfSql.Substring("DROP".Length);
                                restOfSql = restOfSql.Trim();
                                if (restOfSql.Length != 0)
                                {
                                    // DESTROY is set only when something follows DROP; a bare
                                    // "DROP" leaves buildOptions unchanged.
                                    buildOptions = SPBuildOptions.DESTROY;
                                }
                            }
                            else
                            {
                                try
                                {
                                    // Up to five tokens cover "ALTER REBUILD DEBUG PROCEDURE
                                    // name". Shorter text makes the indexing throw
                                    // IndexOutOfRangeException, which the empty catch absorbs.
                                    // That leaves both refs unchanged, so the PROCEDURE test below
                                    // fails and false is returned.
                                    strResults = restOfSql.Split(delimiter, 5);

                                    if (String.Compare(strResults[0], "ALTER", true) == 0 && String.Compare(strResults[1], "REBUILD", true) == 0 && String.Compare(strResults[2], "PROCEDURE", true) == 0)
                                    {
                                        buildOptions = SPBuildOptions.ALTER_REBUILD;
                                        // 13 is the length of "ALTER REBUILD" with one space,
                                        // which matches only because the token checks above
                                        // already required single spaces.
                                        restOfSql = restOfSql.Substring("ALTER REBUILD".Length);
                                    }
                                    else if (String.Compare(strResults[0], "ALTER", true) == 0 && String.Compare(strResults[1], "REBUILD", true) == 0 && String.Compare(strResults[2], "DEBUG", true) == 0 && String.Compare(strResults[3], "PROCEDURE", true) == 0)
                                    {
                                        buildOptions = SPBuildOptions.ALTER_REBUILD_DEBUG;
                                        // Drops the 19 characters of "ALTER REBUILD DEBUG"; the
                                        // PROCEDURE keyword is stripped by the common step below.
                                        restOfSql = restOfSql.Substring("ALTER REBUILD DEBUG".Length);
                                    }
                                }
                                catch
                                {
                                }
                            }
                        }

                        // we only have "PROCEDURE name ..." left
                        if (restOfSql.Length != 0)
                        {
                            restOfSql = restOfSql.Trim();
                            if (restOfSql.Length != 0)
                            {
                                strResults = restOfSql.Split(delimiter, 2);
                                if (strResults.Length != 0 && strResults[0] != null && strResults[0].Length != 0)
                                {
                                    if (String.Compare(strResults[0], "PROCEDURE", true) == 0)
                                    {
                                        restOfSql = restOfSql.Substring("PROCEDURE".Length);
                                        if (restOfSql.Length != 0)
                                        {
                                            restOfSql = restOfSql.Trim();
                                            if (restOfSql.Length != 0)
                                            {
                                                // The name ends at the first space, newline or
                                                // opening parenthesis. "MYSCHEMA.P1 (IN X INT)"
                                                // gives "MYSCHEMA.P1", and "P1(X INT)" gives "P1". A
                                                // "\r" before "\n" is kept at first and then removed
                                                // by the Trim below.
                                                char[] arTrimChars = new char[3] { ' ', '\n', '(' };
                                                iEnd = restOfSql.IndexOfAny(arTrimChars);
                                                // An index of 0 means the text after PROCEDURE
                                                // starts with "(", with no name, so the result stays
                                                // false.
                                                if (iEnd > 0)
                                                {
                                                    restOfSql = restOfSql.Substring(0, iEnd);
                                                    if (restOfSql.Length != 0)
                                                    {
                                                        restOfSql = restOfSql.Trim();
                                                        if (restOfSql.Length != 0)
                                                        {
                                                            bReturn = true;
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    // No delimiter was found, so the whole trimmed
                                                    // remainder is the procedure name, as in "DROP
                                                    // PROCEDURE P1".
                                                    bReturn = true;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
                // Any unexpected failure while parsing counts as an unrecognised statement.
                bReturn = false;
            }

            return bReturn;
        }

        /// <summary>
        /// Checks the return code of the z/OS build utility
        /// </summary>
        /// <returns>true if the build utility succeeded</returns>
        private bool validateForZSeriesRun(VSCommand vsCmd)
        {
            bool retVal = false;
            decimal returnCode;

            TraceSwitch traceSwitch = VSTrace.GetTraceSwitch(VSComponent.DB2Prov);
            VSTrace.EnterIf(traceSwitch != null ? traceSwitch.TraceInfo : false);
            try
            {
                if (vsCmd == null)
                {
                    VSTrace.WriteLineIf(traceSwitch != null ? traceSwitch.TraceError : false, "vsCmd == null");
                    VsaiDB2Trace.FncData(670, 1, "vsCmd == null");
                    throw new ArgumentNullException("vsCmd");
                }
                if (vsCmd.DbCommandInst.Parameters.Count != 13)
                {
                    VSTrace.WriteLineIf(traceSwitch != null ? traceSwitch.TraceError : false, string.Format("Parameter count {0} is unexpected for z/OS build utility", vsCmd.DbCommandInst.Parameters.Count));
                    VsaiDB2Trace.FncData(670, 2, string.Format("Parameter count {0} is unexpected for z/OS build utility", vsCmd.DbCommandInst.Parameters.Count));
                    throw new System.Exception(CNLS.loadString("GeneralError"));
                }
                returnCode = Convert.ToDecimal(vsCmd.DbCommandInst.Parameters[12].Value);
                // 0 and 4 are accepted outright. Other values pass only when they fall in the
                // inclusive range 1.15 to 1.21, so 1.18 passes while 1.22 and 8 fail.
                if (returnCode == 4m || returnCode == 0m)
                {
                    retVal = true;
                }
                else
                {
                    if (returnCode >= 1.15m)
                    {
                        retVal = returnCode <= 1.21m;
                    }
                    else
                    {
                        retVal = false;
                    }
                }
            }
            finally
            {
                // Runs even when one of the throws above fires, so the trace exit always matches
                // the entry.
                VSTrace.ExitIf(traceSwitch != null ? traceSwitch.TraceInfo : false);
            }
            return retVal;
        }

        /// <summary>
        /// Reuses the caller's command to call SYSPROC.WLM_REFRESH for the given environment name.
        /// Its command text and parameter list are replaced and stay that way after return.
        /// errMessage starts empty and gains a leading space plus the text of the OUTPUT column
        /// from the first row of an OUTPUT table, if one is returned.
        /// </summary>
        public override void handleWLMRefresh(VSCommand vsCmd, string wlmEnvName, out string errMessage)
        {
            CommandType ctOriginal;

            DB2Parameter zPara;
            errMessage = "";
            vsCmd.DbCommandInst.CommandText = "SYSPROC.WLM_REFRESH";
            vsCmd.DbCommandInst.CommandType = CommandType.StoredProcedure;
            ctOriginal = vsCmd.DbCommandInst.CommandType;
            // Any parameters left from an earlier call must go, because the procedure call is
            // built from four positional parameters.
            vsCmd.DbCommandInst.Parameters.Clear();
            zPara = new DB2Parameter();
            zPara.DB2Type = DB2Type.VarChar;
            zPara.Direction = ParameterDirection.Input;
            zPara.Value = wlmEnvName;
            zPara.Size = 32;
            vsCmd.DbCommandInst.Parameters.Add(zPara);
            zPara = new DB2Parameter();
            zPara.DB2Type = DB2Type.VarChar;
            zPara.Size = 4;
            zPara.Direction = ParameterDirection.Input;
            // The second input is a fixed four-space string, sized to match its 4-character
            // parameter.
            zPara.Value = "    ";
            vsCmd.DbCommandInst.Parameters.Add(zPara);
            zPara = new DB2Parameter();
            zPara.DB2Type = DB2Type.VarChar;
            zPara.Size = 120;
            zPara.Direction = ParameterDirection.Output;
            vsCmd.DbCommandInst.Parameters.Add(zPara);
            zPara = new DB2Parameter();
            zPara.DB2Type = DB2Type.Integer;
            zPara.Direction = ParameterDirection.Output;
            vsCmd.DbCommandInst.Parameters.Add(zPara);
            // GetDataTable runs the call; a table that has no DataSet is wrapped in a new one so
            // the lookup below works either way.
            DataTable refreshErrors = vsCmd.GetDataTable();
            DataSet errors = null;
            if (refreshErrors.DataSet != null)
            {
                errors = refreshErrors.DataSet;
            }
            else
            {
                errors = new DataSet();
                errors.Tables.Add(refreshErrors);
            }
            if (errors != null)
            {
                if (errors.Tables.Count != 0)
                {
                    if (errors.Tables["OUTPUT"] != null)
                    {
                        if (errors.Tables["OUTPUT"].Rows.Count > 0)
                        {
                            DataRow row = errors.Tables["OUTPUT"].Rows[0];
                            if (row["OUTPUT"] != null)
                            {
                                errMessage = errMessage + " " + (string)row["OUTPUT"];
                            }
                        }
                    }
                }
            }
            // Sets back the command type saved in ctOriginal.
            vsCmd.DbCommandInst.CommandType = ctOriginal;
        }

        /// <summary>
        /// Returns false without running anything when sql or config is empty or the statement does
        /// not parse. bExecuted becomes true only when the build utility's return code passes
        /// validateForZSeriesRun.
        /// </summary>
        private bool runDB2SQL(VSCommand vsCmd, string sql, string config, out DataSet dsResult, ref bool bExecuted)
        {
            string strProc = null;
            SPBuildOptions spBuildOptions = SPBuildOptions.NONE;
            bool returnValue = false;
            bExecuted = false;
            dsResult = null;

            if (sql == null || sql.Length == 0)
            {
                return returnValue;
            }
            if (config == null || config.Length == 0)
            {
                return returnValue;
            }

            strProc = sql;
            spBuildOptions = SPBuildOptions.NONE;
            returnValue = parseDB2SQL(ref strProc, ref spBuildOptions);
            if (returnValue == false)
            {
                return returnValue;
            }

            // Only a plain BUILD is upgraded in debug mode; DESTROY and the ALTER REBUILD options
            // keep their parsed value.
            if (isDebugMode(config))
            {
                if (spBuildOptions == SPBuildOptions.BUILD)
                {
                    spBuildOptions = SPBuildOptions.BUILD_DEBUG;
                }
            }

            // The full statement goes in as the build source and the parsed name as the procedure
            // to build.
            returnValue = tryAnSQLBasedBuild(vsCmd, sql, strProc, config, spBuildOptions, out dsResult);
            if (returnValue == true)
            {
                bExecuted = true;
            }
            return returnValue;
        }

        /// <summary>
        /// Runs the build only when the statement, the procedure name and the config are all
        /// non-empty, and otherwise returns false with no data set. Malformed config XML makes
        /// LoadXml throw to the caller.
        /// </summary>
        private bool tryAnSQLBasedBuild(VSCommand vsCmd, string sDB2SQL, string spProc, string config, SPBuildOptions buildOption, out DataSet dsResult)
        {
            bool bReturnValue = false;
            dsResult = null;

            if (null != sDB2SQL && 0 != sDB2SQL.Length)
            {
                if (null != spProc && 0 != spProc.Length)
                {
                    if (null != config && 0 != config.Length)
                    {
                        XmlDocument doc = null;
                        doc = new XmlDocument();
                        doc.LoadXml(config);
                        dsResult = executeSQL390(vsCmd, sDB2SQL, spProc, doc, buildOption);
                        // Success comes from the return code left in the command's output
                        // parameter, not from the data set.
                        bReturnValue = validateForZSeriesRun(vsCmd);
                    }
                }
            }
            return bReturnValue;
        }

        /// <summary>
        /// Calls the z/OS build utility for the stored procedure.
        /// </summary>
        /// <param name="vsCmd"></param>
        /// <param name="sql"></param>
        /// <param name="procName"></param>
        /// <param name="doc"></param>
        /// <param name="buildOptions"></param>
        /// <returns></returns>
        public DataSet executeSQL390(VSCommand vsCmd, string sql, string procName, XmlDocument doc, SPBuildOptions buildOptions)
        {
            DataSet retDataSet = null;
            VSTrace.EnterIf(VSTrace.GetTraceSwitch(VSComponent.VsaiDataProvider).TraceInfo);
            VsaiDB2Trace.FncEntry(669);

            if (buildOptions == default(SPBuildOptions))
            {
                return retDataSet;
            }
            if (buildOptions != SPBuildOptions.QUERYLEVEL)
            {
                if (procName == null || procName.Length == 0)
                {
                    return retDataSet;
                }
            }
            if (buildOptions == SPBuildOptions.BUILD || buildOptions == SPBuildOptions.REBUILD || buildOptions == SPBuildOptions.BUILD_DEBUG)
            {
                if (doc == null)
                {
                    return retDataSet;
                }
            }

            // Relies on InitializeConnection having set DataConn to a DataConnZ; the owner and
            // user name used below come from it.
            DataConnZ dataConn = DataConn as DataConnZ;
            // The prefix under which every option is looked up, giving paths such as
            // CONFIG/OS390OPTIONS/BIND_OPTIONS.
            string root = CacheElem.CONFIG.ToString() + "/" + Options390.OS390OPTIONS.ToString() + "/";
            VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.VsaiDataProvider).TraceError, root);
            VsaiDB2Trace.FncData(669, 17, root);
            if (doc != null)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.VsaiDataProvider).TraceError, doc.OuterXml);
                VsaiDB2Trace.FncData(669, 16, doc.OuterXml);
            }

            string buildUtility = null;
            if (doc != null)
            {
                // The utility named in the configuration comes first; OS390Settings and then the
                // fixed default are used only when it is absent or empty.
                buildUtility = XmlUtil.GetValue(doc, root + Options390.BUILD_UTILITY.ToString());
            }
            string sql_stmt = "CALL ";
            if (buildUtility != null && buildUtility.Length != 0)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.VsaiDataProvider).TraceError, buildUtility);
                sql_stmt += buildUtility;
                VsaiDB2Trace.FncData(669, 15, sql_stmt);
            }
            else
            {
                bool bFound = OS390Settings.TryGetBuildUtility(out buildUtility);
                if (bFound == false || buildUtility == null || buildUtility.Length == 0)
                {
                    buildUtility = "SYSPROC.DSNTPSMP";
                }
                sql_stmt += buildUtility;
            }
            // Thirteen markers, matching the thirteen parameters added below in the same order,
            // since they bind by position.
            sql_stmt += " (?,?,?,?,?,?,?,?,?,?,?,?,?)";
            VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.VsaiDataProvider).TraceError, sql_stmt);
            VsaiDB2Trace.FncData(669, 14, sql_stmt);

            string option = null;
            DbParameterCollection col = vsCmd.DbCommandInst.Parameters;
            // Cleared so that parameters from an earlier call do not shift positions;
            // validateForZSeriesRun depends on a count of exactly 13.
            col.Clear();

            DB2Parameter db2Parameter = new DB2Parameter();
            db2Parameter.DB2Type = DB2Type.VarChar;
            db2Parameter.Size = 20;
            db2Parameter.Direction = ParameterDirection.Input;
            // The option is sent as its enum name, for example "BUILD_DEBUG".
            db2Parameter.Value = buildOptions.ToString();
            col.Add(db2Parameter);
            VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.VsaiDataProvider).TraceError, (string)db2Parameter.Value);
            VsaiDB2Trace.FncData(669, 13, (string)db2Parameter.Value);

            db2Parameter = new DB2Parameter();
            db2Parameter.DB2Type = DB2Type.VarChar;
            db2Parameter.Size = 27;
            db2Parameter.Direction = ParameterDirection.Input;
            // A name that contains a dot after its first character is already qualified and is
            // sent as is. Otherwise it is prefixed with the build owner or, failing that, the user
            // name: "P1" with owner "DEV" becomes "DEV.P1". With neither set, the value stays
            // unassigned.
            if (procName != null && procName.Length != 0)
            {
                int idx = 0;
                idx = procName.IndexOf(".");
                if (idx > 0)
                {
                    db2Parameter.Value = procName;
                }
                else
                {
                    if (dataConn.Options.BuildOwner != null && dataConn.Options.BuildOwner.Length != 0)
                    {
                        db2Parameter.Value = dataConn.Options.BuildOwner + "." + procName;
                    }
                    else
                    {
                        if (dataConn.UserName != null && dataConn.UserName.Length != 0)
                        {
                            db2Parameter.Value = dataConn.UserName + "." + procName;
                        }
                    }
                }
            }
            else
            {
                db2Parameter.Value = "";
            }
            VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.VsaiDataProvider).TraceError, (string)db2Parameter.Value);
            VsaiDB2Trace.FncData(669, 12, (string)db2Parameter.Value);
            col.Add(db2Parameter);

            db2Parameter = new DB2Parameter();
            db2Parameter.DB2Type = DB2Type.VarChar;
            db2Parameter.Size = 32672;
            db2Parameter.Direction = ParameterDirection.Input;
            // Build options send the statement unchanged as the procedure source; the ALTER
            // options rewrite it; every other option sends an empty string.
            if (buildOptions == SPBuildOptions.BUILD || buildOptions == SPBuildOptions.REBUILD || buildOptions == SPBuildOptions.BUILD_DEBUG)
            {
                db2Parameter.Value = sql;
            }
            else
            {
                if (buildOptions == SPBuildOptions.ALTER_REBUILD)
                {
                    // Swaps the 13-character "ALTER REBUILD" prefix for "CREATE", so "ALTER
                    // REBUILD PROCEDURE P1 …" becomes "CREATE PROCEDURE P1 …". The offset assumes
                    // the command text starts with those words with no leading whitespace, because
                    // only parseDB2SQL's copy was trimmed.
                    sql = "CREATE" + sql.Substring(13);
                    db2Parameter.Value = sql;
                }
                else
                {
                    if (buildOptions == SPBuildOptions.ALTER_REBUILD_DEBUG)
                    {
                        // Same rewrite for the 19-character "ALTER REBUILD DEBUG" prefix.
                        sql = "CREATE" + sql.Substring(19);
                        db2Parameter.Value = sql;
                    }
                    else
                    {
                        db2Parameter.Value = "";
                    }
                }
            }
            col.Add(db2Parameter);
            VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.VsaiDataProvider).TraceError, (string)db2Parameter.Value);
            VsaiDB2Trace.FncData(669, 11, (string)db2Parameter.Value);

            db2Parameter = new DB2Parameter();
            db2Parameter.DB2Type = DB2Type.VarChar;
            db2Parameter.Size = 1024;
            db2Parameter.Direction = ParameterDirection.Input;
            option = null;
            // The bind, compiler, precompiler, prelink and link options all follow one pattern:
            // the configured text if present, otherwise an empty string, never null.
            if (doc != null)
            {
                option = XmlUtil.GetValue(doc, root + Options390.BIND_OPTIONS.ToString());
            }
            if (option != null && option.Length != 0)
            {
                db2Parameter.Value = option;
            }
            else
            {
                db2Parameter.Value = "";
            }
            col.Add(db2Parameter);
            VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.VsaiDataProvider).TraceError, (string)db2Parameter.Value);
            VsaiDB2Trace.FncData(669, 10, (string)db2Parameter.Value);

            db2Parameter = new DB2Parameter();
            db2Parameter.DB2Type = DB2Type.VarChar;
            db2Parameter.Size = 225;
            db2Parameter.Direction = ParameterDirection.Input;
            option = null;
            if (doc != null)
            {
                option = XmlUtil.GetValue(doc, root + Options390.COMPILER_OPTIONS.ToString());
            }
            if (option != null && option.Length != 0)
            {
                db2Parameter.Value = option;
            }
            else
            {
                db2Parameter.Value = "";
            }
            col.Add(db2Parameter);
            VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.VsaiDataProvider).TraceError, (string)db2Parameter.Value);
            VsaiDB2Trace.FncData(669, 9, (string)db2Parameter.Value);

            db2Parameter = new DB2Parameter();
            db2Parameter.DB2Type = DB2Type.VarChar;
            db2Parameter.Size = 225;
            db2Parameter.Direction = ParameterDirection.Input;
            option = null;
            if (doc != null)
            {
                option = XmlUtil.GetValue(doc, root + Options390.PRECOMPILER_OPTIONS.ToString());
            }
            if (option != null && option.Length != 0)
            {
                db2Parameter.Value = option;
            }
            else
            {
                db2Parameter.Value = "";
            }
            col.Add(db2Parameter);
            VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.VsaiDataProvider).TraceError, (string)db2Parameter.Value);
            VsaiDB2Trace.FncData(669, 8, (string)db2Parameter.Value);

            db2Parameter = new DB2Parameter();
            db2Parameter.DB2Type = DB2Type.VarChar;
            db2Parameter.Size = 225;
            db2Parameter.Direction = ParameterDirection.Input;
            option = null;
            if (doc != null)
            {
                option = XmlUtil.GetValue(doc, root + Options390.PRELINK_OPTIONS.ToString());
            }
            if (option != null && option.Length != 0)
            {
                db2Parameter.Value = option;
            }
            else
            {
                db2Parameter.Value = "";
            }
            col.Add(db2Parameter);
            VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.VsaiDataProvider).TraceError, (string)db2Parameter.Value);
            VsaiDB2Trace.FncData(669, 7, (string)db2Parameter.Value);

            db2Parameter = new DB2Parameter();
            db2Parameter.DB2Type = DB2Type.VarChar;
            db2Parameter.Size = 225;
            db2Parameter.Direction = ParameterDirection.Input;
            option = null;
            if (doc != null)
            {
                option = XmlUtil.GetValue(doc, root + Options390.LINK_OPTIONS.ToString());
            }
            if (option != null && option.Length != 0)
            {
                db2Parameter.Value = option;
            }
            else
            {
                db2Parameter.Value = "";
            }
            col.Add(db2Parameter);
            VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.VsaiDataProvider).TraceError, (string)db2Parameter.Value);
            VsaiDB2Trace.FncData(669, 6, (string)db2Parameter.Value);

            db2Parameter = new DB2Parameter();
            db2Parameter.DB2Type = DB2Type.VarChar;
            // This input and the next one are always sent empty.
            db2Parameter.Size = 32672;
            db2Parameter.Direction = ParameterDirection.Input;
            db2Parameter.Value = "";
            col.Add(db2Parameter);
            VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.VsaiDataProvider).TraceError, (string)db2Parameter.Value);
            VsaiDB2Trace.FncData(669, 5, (string)db2Parameter.Value);

            db2Parameter = new DB2Parameter();
            db2Parameter.DB2Type = DB2Type.VarChar;
            db2Parameter.Size = 80;
            db2Parameter.Direction = ParameterDirection.Input;
            db2Parameter.Value = "";
            col.Add(db2Parameter);
            VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.VsaiDataProvider).TraceError, (string)db2Parameter.Value);
            VsaiDB2Trace.FncData(669, 4, (string)db2Parameter.Value);

            db2Parameter = new DB2Parameter();
            db2Parameter.DB2Type = DB2Type.VarChar;
            db2Parameter.Size = 8;
            db2Parameter.Direction = ParameterDirection.Input;
            // The owner comes from the connection's build owner, then the BUILD_OWNER text in the
            // configuration, then the user name, and finally an empty string.
            if (dataConn.Options.BuildOwner != null && dataConn.Options.BuildOwner.Length != 0)
            {
                db2Parameter.Value = dataConn.Options.BuildOwner;
            }
            else
            {
                // This reads doc without a null check, so it depends on callers that reach this
                // point supplying a configuration document.
                if (doc.SelectSingleNode("CONFIG/OS390OPTIONS/BUILD_OWNER") != null && doc.SelectSingleNode("CONFIG/OS390OPTIONS/BUILD_OWNER").FirstChild != null)
                {
                    db2Parameter.Value = doc.SelectSingleNode("CONFIG/OS390OPTIONS/BUILD_OWNER").FirstChild.Value;
                }
                else
                {
                    if (dataConn.UserName != null && dataConn.UserName.Length != 0)
                    {
                        db2Parameter.Value = dataConn.UserName;
                    }
                    else
                    {
                        db2Parameter.Value = "";
                    }
                }
            }
            col.Add(db2Parameter);
            VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.VsaiDataProvider).TraceError, (string)db2Parameter.Value);
            VsaiDB2Trace.FncData(669, 3, (string)db2Parameter.Value);

            db2Parameter = new DB2Parameter();
            db2Parameter.DB2Type = DB2Type.VarChar;
            db2Parameter.Size = 18;
            db2Parameter.Direction = ParameterDirection.Input;
            option = null;
            if (doc != null)
            {
                // Unlike the CALL target above, this value does not consult OS390Settings; it
                // falls straight back to the fixed default.
                option = XmlUtil.GetValue(doc, root + Options390.BUILD_UTILITY.ToString());
            }
            if (option != null && option.Length != 0)
            {
                db2Parameter.Value = option;
            }
            else
            {
                db2Parameter.Value = "SYSPROC.DSNTPSMP";
            }
            col.Add(db2Parameter);
            VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.VsaiDataProvider).TraceError, (string)db2Parameter.Value);
            VsaiDB2Trace.FncData(669, 2, (string)db2Parameter.Value);

            db2Parameter = new DB2Parameter();
            db2Parameter.DB2Type = DB2Type.VarChar;
            db2Parameter.Size = 225;
            // The only output parameter, at index 12; validateForZSeriesRun reads the utility's
            // return code from it.
            db2Parameter.Direction = ParameterDirection.Output;
            col.Add(db2Parameter);

            vsCmd.DbCommandInst.CommandText = sql_stmt;
            // In the default command mode the call really runs and its table is wrapped in a data
            // set. In any other mode the statement is only validated, the text is collected in
            // SQLValidateResult, and null is returned.
            if (base.vsDbCommandInstOption == default(VSDbCommandInstOption))
            {
                DataTable dt = vsCmd.GetDataTable();
                if (dt.DataSet != null)
                {
                    retDataSet = dt.DataSet;
                }
                else
                {
                    retDataSet = new DataSet();
                    retDataSet.Tables.Add(dt);
                }
            }
            else
            {
                if (base.SQLValidateResult == null)
                {
                    base.SQLValidateResult = new StringBuilder();
                }
                base.SQLValidateResult.Append(vsCmd.ValidateSQL());
            }

            if (retDataSet != null)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.VsaiDataProvider).TraceError, retDataSet.GetXml());
                VsaiDB2Trace.FncData(669, 1, retDataSet.GetXml());
            }
            VSTrace.ExitIf(VSTrace.GetTraceSwitch(VSComponent.VsaiDataProvider).TraceInfo);
            return retDataSet;
        }

        /// <summary>
        /// Does nothing; the connection-specific objects are created in InitializeConnection.
        /// </summary>
        public VSConnectionZv8()
        {
        }

        #region VSConnection

        /// <summary>
        /// After base setup, replaces DataConn with a DataConnZ and installs the ProcedureZv8
        /// folder provider. executeSQL390 casts DataConn to DataConnZ, so this must run before any
        /// build.
        /// </summary>
        public override void InitializeConnection(VSProvider vsProvider, DbConnection dbConnection)
        {
            VSTrace.EnterIf(VSTrace.GetTraceSwitch(VSComponent.DB2Prov).TraceInfo);
            VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.VsaiDataProvider).TraceError, "InitializeConnection -> VSConnectionDB2.cs");
            base.InitializeConnection(vsProvider, dbConnection);
            VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.VsaiDataProvider).TraceError, "InitializeConnection -> base.InitializeConnection");
            this.DataConn = new DataConnZ(this, "DB2", "08.01.0005");
            this.procFolderProvider = new ProcedureZv8(this);
            VSTrace.ExitIf(VSTrace.GetTraceSwitch(VSComponent.DB2Prov).TraceInfo);
        }


        /// <summary>
        /// Creates no session commands, so both command outs are null. Debugging on this target is
        /// set up only through client information on the open DB2 connection.
        /// </summary>
        public override void InitializeDebug(int sessionID, out VSCommand setSessionCommand, out VSCommand cleanupSessionCommand, out string daemonHost, out ushort daemonPort)
        {
            VSTrace.EnterIf(VSTrace.GetTraceSwitch(VSComponent.DB2Prov).TraceInfo);
            daemonHost = null;
            daemonPort = 0;
            setSessionCommand = null;
            cleanupSessionCommand = null;
            // The daemon host and port come from the OS/390 settings when they are present and
            // from the general debugging defaults otherwise.
            if (!OS390Settings.TryGetDaemonHost(out daemonHost))
            {
                daemonHost = DebuggingSettings.DefaultDaemonHost;
            }
            if (!OS390Settings.TryGetDaemonPort(out daemonPort))
            {
                daemonPort = DebuggingSettings.DefaultDaemonPort;
            }

            /*
             * z/OS debugging needs the daemon address and the session passed as client information.
             */

            string applicationInformation = string.Format("DB2DEBUGD-{0}:{1}", daemonHost, daemonPort);
            // For example, session 7 gives the workstation value "SESSION-7", while the
            // application information carries the daemon as "DB2DEBUGD-host:port".
            string workstation = string.Format("SESSION-{0}", sessionID);
            VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.DB2Prov).TraceInfo, string.Format("applicationInformation={0}", applicationInformation));
            VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.DB2Prov).TraceInfo, string.Format("workstation={0}", workstation));
            VsaiDB2Trace.FncData(668, 1, string.Format("applicationInformation={0}", applicationInformation));
            VsaiDB2Trace.FncData(668, 2, string.Format("workstation={0}", workstation));
            ((DB2Connection)DbConnectionInst).ClientApplicationInformation = applicationInformation;
            ((DB2Connection)DbConnectionInst).ClientWorkStation = workstation;
            VSTrace.ExitIf(VSTrace.GetTraceSwitch(VSComponent.DB2Prov).TraceInfo);
        }

        /// <summary>
        /// Starts from the base feature list and then overrides these entries; the settings made
        /// here replace whatever the base chose.
        /// </summary>
        public override void SignUpFeatureList()
        {
            base.SignUpFeatureList();
            ListOfFeatures.SetFeature(ProviderFeature.IBMDBGlobalNamedCursor, SupportEnum.NotSupported);
            ListOfFeatures.SetFeature(ProviderFeature.CLPSupport, SupportEnum.NotSupported);
            ListOfFeatures.SetFeature(ProviderFeature.DebugSupport, SupportEnum.NotSupported);
            ListOfFeatures.SetFeature(ProviderFeature.IBMDBZvDebugSupport, SupportEnum.NotSupported);
            ListOfFeatures.SetFeature(ProviderFeature.IBMDBZVDBServerListOfProtocols, SupportEnum.NotSupported);
            ListOfFeatures.SetFeature(ProviderFeature.IBMDBPROCEDURE_NAME_SIZE, SupportEnum.Supported);
            ListOfFeatures.SetFeature(ProviderFeature.IBMDBRemoteCompileSupport, SupportEnum.Supported);
        }

        /// <summary>
        /// Adds, only for keys the base has not already registered, the types each DB2 type counts
        /// as equivalent to. The mapping runs one way: SMALLINIT lists INTEGER, DECIMAL and FLOAT,
        /// but INTEGER does not list SMALLINIT, and FLOAT lists only itself.
        /// </summary>
        protected override void InitializeFeatureList()
        {
            VSTrace.EnterIf(VSTrace.GetTraceSwitch(VSComponent.DB2Prov).TraceInfo);
            base.InitializeFeatureList();
            List<string> arrTypesEq_SMALLINT = new List<string>();
            arrTypesEq_SMALLINT.Add(VSDataType.SQL_TYPE_SMALLINIT);
            arrTypesEq_SMALLINT.Add(VSDataType.SQL_TYPE_INTEGER);
            arrTypesEq_SMALLINT.Add(VSDataType.SQL_TYPE_DECIMAL);
            arrTypesEq_SMALLINT.Add(VSDataType.SQL_TYPE_FLOAT);
            if (!ListOfEquivalentTypes.ContainsKey(VSDataType.SQL_TYPE_SMALLINIT))
            {
                ListOfEquivalentTypes.Add(VSDataType.SQL_TYPE_SMALLINIT, arrTypesEq_SMALLINT);
            }

            List<string> arrTypesEq_INTEGER = new List<string>();
            arrTypesEq_INTEGER.Add(VSDataType.SQL_TYPE_INTEGER);
            arrTypesEq_INTEGER.Add(VSDataType.SQL_TYPE_DECIMAL);
            arrTypesEq_INTEGER.Add(VSDataType.SQL_TYPE_FLOAT);
            if (!ListOfEquivalentTypes.ContainsKey(VSDataType.SQL_TYPE_INTEGER))
            {
                ListOfEquivalentTypes.Add(VSDataType.SQL_TYPE_INTEGER, arrTypesEq_INTEGER);
            }

            List<string> arrTypesEq_NUMBERIC = new List<string>();
            arrTypesEq_NUMBERIC.Add(VSDataType.SQL_TYPE_SMALLINIT);
            arrTypesEq_NUMBERIC.Add(VSDataType.SQL_TYPE_INTEGER);
            arrTypesEq_NUMBERIC.Add(VSDataType.SQL_TYPE_DECIMAL);
            arrTypesEq_NUMBERIC.Add(VSDataType.SQL_TYPE_FLOAT);
            // The DECIMAL key gets the full numeric list, the same members as the SMALLINIT entry.
            if (!ListOfEquivalentTypes.ContainsKey(VSDataType.SQL_TYPE_DECIMAL))
            {
                ListOfEquivalentTypes.Add(VSDataType.SQL_TYPE_DECIMAL, arrTypesEq_NUMBERIC);
            }

            List<string> arrTypesEq_FLOAT = new List<string>();
            arrTypesEq_FLOAT.Add(VSDataType.SQL_TYPE_FLOAT);
            if (!ListOfEquivalentTypes.ContainsKey(VSDataType.SQL_TYPE_FLOAT))
            {
                ListOfEquivalentTypes.Add(VSDataType.SQL_TYPE_FLOAT, arrTypesEq_FLOAT);
            }

            List<string> arrTypesEq_Char = new List<string>();
            arrTypesEq_Char.Add(VSDataType.SQL_TYPE_VARCHAR);
            arrTypesEq_Char.Add(VSDataType.SQL_TYPE_CHAR);
            // VARCHAR and CHAR map to each other, as do GRAPHIC and VARGRAPHIC below.
            if (!ListOfEquivalentTypes.ContainsKey(VSDataType.SQL_TYPE_VARCHAR))
            {
                ListOfEquivalentTypes.Add(VSDataType.SQL_TYPE_VARCHAR, arrTypesEq_Char);
            }

            List<string> arrTypesEq_CHAR = new List<string>();
            arrTypesEq_CHAR.Add(VSDataType.SQL_TYPE_VARCHAR);
            arrTypesEq_CHAR.Add(VSDataType.SQL_TYPE_CHAR);
            if (!ListOfEquivalentTypes.ContainsKey(VSDataType.SQL_TYPE_CHAR))
            {
                ListOfEquivalentTypes.Add(VSDataType.SQL_TYPE_CHAR, arrTypesEq_CHAR);
            }

            List<string> arrTypesEq_GRAPHICAL = new List<string>();
            arrTypesEq_GRAPHICAL.Add(VSDataType.SQL_TYPE_GRAPHIC);
            arrTypesEq_GRAPHICAL.Add(VSDataType.SQL_TYPE_VARGRAPHIC);
            if (!ListOfEquivalentTypes.ContainsKey(VSDataType.SQL_TYPE_GRAPHIC))
            {
                ListOfEquivalentTypes.Add(VSDataType.SQL_TYPE_GRAPHIC, arrTypesEq_GRAPHICAL);
            }

            List<string> arrTypesEq_Graphic = new List<string>();
            arrTypesEq_Graphic.Add(VSDataType.SQL_TYPE_GRAPHIC);
            arrTypesEq_Graphic.Add(VSDataType.SQL_TYPE_VARGRAPHIC);
            if (!ListOfEquivalentTypes.ContainsKey(VSDataType.SQL_TYPE_VARGRAPHIC))
            {
                ListOfEquivalentTypes.Add(VSDataType.SQL_TYPE_VARGRAPHIC, arrTypesEq_Graphic);
            }
            VSTrace.ExitIf(VSTrace.GetTraceSwitch(VSComponent.DB2Prov).TraceInfo);
        }

        #endregion

        /// <summary>
        /// Returns a Zv8UnifiedDebuggerCommandBuilder only when the server debugging feature is
        /// marked supported, and null otherwise. This class does not set that feature itself, so
        /// the answer depends on the base feature list.
        /// </summary>
        public override DebuggerCommandBuilder GetDebuggerCommandBuilder()
        {
            if (ListOfFeatures.IsFeatureSupported(ProviderFeature.IBMDBServerZvDebuggingSupport))
            {
                return new Zv8UnifiedDebuggerCommandBuilder(this);
            } else
            {
                return null;
            }
        }
    }
}
