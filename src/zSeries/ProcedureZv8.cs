/*
 * Handles editing and debugging of DB2 for z/OS version 8 stored procedures, on top of ProcedureZ.
 * getModifiedSPOptions reads the old and new procedure as XML through getSPOptions and flags which
 * entries of a fixed option list differ. The flag array it returns is the input to the other three
 * methods. isSPAlterOk decides whether those changes can be applied with ALTER PROCEDURE,
 * getAlterDDL builds that statement, and updateMessagePane lists the changes that cannot be
 * altered. All of them index the same two parallel static arrays by position. The debug overrides
 * pick a launcher from the connection's feature list.
 */
namespace IBM.Data.Tools.Provider.DB2.zSeries
{
    using System;
    using System.Data;
    using System.Data.Common;
    using System.Windows.Forms;
    using System.Xml;
    using IBM.Data.Tools.IBMObjects;
    using IBM.Data.Tools.Provider.Common;
    using IBM.Data.Tools.Provider.Package.Common;
    using IBM.Data.Tools.Utilities.Common;
    using Microsoft.VisualStudio.CommandBars;

    /// <summary>
    /// Procedure handler for z/OS version 8 connections; it reaches the server through the base
    /// class members, such as VsConnectionInst and DbConnection.
    /// </summary>
    public class ProcedureZv8 : ProcedureZ
    {
        /// <summary>
        /// Option names in a fixed order. Each name serves as the XML child element that
        /// getSPOptions reads, and as the marker for a changed option in the array that
        /// getModifiedSPOptions returns. Positions are hard-coded elsewhere: 14 is the SQL body,
        /// entries from 15 on are read from the OS390OPTIONS node, and the switch cases in
        /// getAlterDDL and updateMessagePane use these indices, so inserting or reordering names
        /// shifts all of them.
        /// </summary>
        private static string[] optionsSP = { "PROCNAME", "SPECIFICNAME", "PROCSCHEMA",//3
                                            "DEFINER", "PARM_COUNT", "LANGUAGE",//6
                                            "RESULT_SETS", "PROGRAM_TYPE", "SPECIFICSCHEMA",//9
                                            "VERSION", "ROUTINE_MODIFIER", "LISTING_FILE_NAME",//12
                                            "REFERENCING", "COLUMNS", "SQLBody",//15
                                            "RUNTIMEOPTIONS", "WLM_ENVIRONMENT", "STAY_RESIDENT",//18
                                            "EXTERNAL_SECURITY", "EXTERNAL_NAME", "BUILD_OWNER",//21
                                            "PRECOMPILE_OPTIONS", "COMPILE_OPTIONS", "PRELINK_OPTIONS",//24
                                            "LINK_OPTIONS", "BIND_OPTIONS", "COLLECTION_ID",//27
                                            "SELECTED_BUILT_UTILITY", "ASUTIME",//29
                                            "PROCEDURE_TYPE", "ACTIVE", "SQL_DATA_ACCESS", "ADVANCED_OPTIONS_SPECIFIED" };//33

        /// <summary>
        /// Parallel to optionsSP, with the same 33 entries; true marks an option whose change
        /// isSPAlterOk accepts for ALTER PROCEDURE, which holds at positions 6, 7, 14 to 19, 26, 28
        /// and 31.
        /// </summary>
        private static bool[] modifiableSPOptions = { false, false, false, false, false, false, true, true, false,//8
                                                    false, false, false, false, false, true, true, true, true,//17
                                                    true, true, false, false, false, false, false, false, true,//26
                                                    false, true, false, false, true, false };

        private VSConnection vsConnection;
        public ProcedureZv8(VSConnection vsConnection) : base(vsConnection)
        {
            this.vsConnection = vsConnection;
        }

        /// <summary>
        /// Both out flags are cleared first, so they stay false when the connection supports
        /// neither debugger feature. Quotes in each name become spaces and the result is trimmed,
        /// so a delimited "P1" becomes P1, while a quote inside a name leaves a space. Null names
        /// pass through unchanged.
        /// </summary>
        public override void QueryStatusDebug(string procedureName, string procedureSchema, string specificName, out bool visible, out bool enabled)
        {
            bool flag = false;
            enabled = flag;
            visible = flag;
            if (procedureName != null)
            {
                procedureName = procedureName.Replace("\"", " ").Trim();
            }
            if (procedureSchema != null)
            {
                procedureSchema = procedureSchema.Replace("\"", " ").Trim();
            }
            if (specificName != null)
            {
                specificName = specificName.Replace("\"", " ").Trim();
            }
            // The unified debugger is checked first and takes precedence over the stored procedure
            // debugger.
            if (base.VsConnectionInst.ListOfFeatures.IsFeatureSupported(ProviderFeature.UnifiedDebugger))
            {
                DebugLaunch.QueryStatusLaunchUnifiedDebugger(this, procedureName, procedureSchema, specificName, out visible, out enabled);
            }
            else if (base.VsConnectionInst.ListOfFeatures.IsFeatureSupported(ProviderFeature.StoredProcedureDebugger))
            {
                DebugLaunch.QueryStatusDebug(base.VsConnectionInst, procedureName, procedureSchema, specificName, out visible, out enabled);
            }
        }

        /// <summary>
        /// Names are normalized the same way as in QueryStatusDebug. The unified debugger is
        /// launched when supported; otherwise the other launcher is used, without checking the
        /// StoredProcedureDebugger feature.
        /// </summary>
        public override void LaunchDebugger(string procedureName, string procedureSchema, string specificName)
        {
            if (procedureName != null)
            {
                procedureName = procedureName.Replace("\"", " ").Trim();
            }
            if (procedureSchema != null)
            {
                procedureSchema = procedureSchema.Replace("\"", " ").Trim();
            }
            if (specificName != null)
            {
                specificName = specificName.Replace("\"", " ").Trim();
            }
            if (base.VsConnectionInst.ListOfFeatures.IsFeatureSupported(ProviderFeature.UnifiedDebugger))
            {
                DebugLaunch.LaunchUnifiedDebugger(this, procedureName, procedureSchema, procedureName);
            }
            else
            {
                DebugLaunch.LaunchDebugger(base.VsConnectionInst, procedureName, procedureSchema, procedureName);
            }
        }

        /// <summary>
        /// With the unified debugger the given specific name is used. Otherwise schema and name are
        /// joined by a dot in its place, so schema ADMIN and name P1 give ADMIN.P1.
        /// </summary>
        public override string GenerateMoniker(string name, string schema, string specificName, string connectionGuid, string providerName, string specificSchema, string version)
        {
            if (base.VsConnectionInst.ListOfFeatures.IsFeatureSupported(ProviderFeature.UnifiedDebugger))
            {
                return base.GenerateMoniker(name, schema, specificName, connectionGuid, providerName, specificSchema, version);
            }
            return base.GenerateMoniker(name, schema, schema + "." + name, connectionGuid, providerName, specificSchema, version);
        }

        /// <summary>
        /// Returns an array parallel to optionsSP: a changed option holds its own name and an
        /// unchanged one holds an empty string, so callers test Length &gt; 0. Entries are compared
        /// with ordinal string Equals, which is called on the old value, so each old entry must be
        /// non-null.
        /// </summary>
        public string[] getModifiedSPOptions(Procedure oldSP, Procedure newSP)
        {
            XmlDocument oldSPDoc = new XmlDocument(), newSPDoc = new XmlDocument();
            oldSPDoc.LoadXml(oldSP.GetXML());
            newSPDoc.LoadXml(newSP.GetXML());
            string[] oldSPOptions = getSPOptions(oldSPDoc); // old SP options
            string[] newSPOptions = getSPOptions(newSPDoc); // new SP options
            string[] modifedOptions = new string[optionsSP.Length];
            for (int i = 0; i < optionsSP.Length; i++)
            {
                // The SQL body at index 14 is compared through RoutineBody instead of through the
                // XML value.
                if (i == 14)
                {
                    if (!oldSP.RoutineBody.Equals(newSP.RoutineBody))
                    {
                        modifedOptions[i] = optionsSP[i];
                    }
                    else
                    {
                        modifedOptions[i] = "";
                    }
                }
                else if (!oldSPOptions[i].Equals(newSPOptions[i]))
                {
                    modifedOptions[i] = optionsSP[i];
                }
                else
                {
                    modifedOptions[i] = "";
                }
            }
            return modifedOptions;
        }

        /// <summary>
        /// Opens the connection if it is closed, so that ServerVersion can be read. A server whose
        /// major version is not 8 is rejected outright. Otherwise the change set is accepted only
        /// if every flagged option is marked true in modifiableSPOptions. Example: a change to
        /// WLM_ENVIRONMENT (16) alone returns true, while a change to LANGUAGE (5) returns false.
        /// </summary>
        public bool isSPAlterOk(string[] sModifiedSPOptions)
        {
            DbConnection m_connection = base.DbConnection;
            if (m_connection.State == System.Data.ConnectionState.Closed)
            {
                m_connection.Open();
            }
            int major = 0;
            int minor = 0;
            UIUtilities.getDBMajorMinorVersion(m_connection.ServerVersion, out major, out minor);
            if (major != 8)
            {
                return false;
            }
            for (int i = 0; i < optionsSP.Length; i++)
            {
                if (sModifiedSPOptions[i].Length > 0)
                {
                    if (!modifiableSPOptions[i])
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Purpose : read old sp XML, get all options.
        /// </summary>
        /// <param name="oldSPDoc"></param>
        /// <returns>options of SP in an array of the size of optionsSP</returns>
        public string[] getSPOptions(XmlDocument oldSPDoc)
        {
            // The SP node is read first and the OS390OPTIONS node second. The second pass starts
            // at index 15, so from RUNTIMEOPTIONS onward the OS390OPTIONS values overwrite
            // whatever the SP node supplied, even with empty strings where OS390OPTIONS lacks that
            // child. Entries never visited by a matching node stay null, and when several nodes
            // match one path the last one wins.
            int i = 0;
            XmlNode node = null;
            string temp = null;
            string[] oldSPOptions = new string[optionsSP.Length];
            string[] xPath = { "/NewDataSet/SP", "/NewDataSet/OS390OPTIONS" };

            // for each node in SP and OS390OPTIONS
            for (int j = 0; j < xPath.Length; j++)
            {
                XmlNodeList nodeList = oldSPDoc.DocumentElement.SelectNodes(xPath[j]);
                foreach (XmlNode nodeSP in nodeList)
                {
                    int i1 = 0;
                    if (j != 0)
                    {
                        i1 = 15;
                    }
                    for (i = i1; i < optionsSP.Length; i++)
                    {
                        // Option names are used directly as relative XPath, so each selects a
                        // child element of that name. A missing element and empty text both yield
                        // an empty string.
                        node = nodeSP.SelectSingleNode(optionsSP[i]);
                        if (node != null)
                        {
                            temp = node.InnerText;
                            oldSPOptions[i] = "";
                            if (temp != null && temp.Length != 0)
                            {
                                oldSPOptions[i] = temp;
                            }
                        }
                        else
                        {
                            oldSPOptions[i] = "";
                        }
                    }
                }
            }
            return oldSPOptions;
        }

        /// <summary>
        /// Builds an ALTER PROCEDURE statement from the options that are both flagged and
        /// modifiable, taking values from the new procedure's XML and a few getters. Each clause
        /// starts on a new line. With schema ADMIN, name P1 and only RESULT_SETS changed to 2, the
        /// output is ALTER PROCEDURE ADMIN.P1 followed by a line RESULT SETS 2. Flagged modifiable
        /// options without a switch case add nothing.
        /// </summary>
        public string getAlterDDL(string[] sModifiedSPOptions, Procedure newSP, Procedure oldSP)
        {
            string ddlAlterSP = "";
            try
            {
                string schema = newSP.SchemaName;
                XmlDocument newSPDoc = new XmlDocument();
                newSPDoc.LoadXml(newSP.GetXML());
                // The dot is appended only for a non-blank schema; a null schema concatenates as
                // nothing at the start of the statement.
                if (schema != null && schema.Trim().Length != 0)
                {
                    schema += ".";
                }
                string[] newSPOptions = getSPOptions(newSPDoc); // new SP options
                for (int i = 0; i < optionsSP.Length; i++)
                {
                    if (modifiableSPOptions[i])
                    {
                        if (sModifiedSPOptions[i].Length > 0)
                        {
                            switch (i)
                            {
                                case 6:
                                    ddlAlterSP += "\r\n RESULT SETS " + newSP.GetResultSetCount().ToString();
                                    break;

                                case 15:
                                    // Single quotes are doubled for the SQL string literal, so A'B
                                    // becomes 'A''B'; a null value gives empty quotes.
                                    ddlAlterSP += "\r\n RUN OPTIONS '" + (newSPOptions[i] == null ? null : newSPOptions[i].Replace("'", "''")) + "'";
                                    break;

                                case 16:
                                    ddlAlterSP += "\r\n WLM ENVIRONMENT " + newSPOptions[i];
                                    break;

                                case 17:
                                    if (newSP.GetOptions().IsStayResident())
                                        ddlAlterSP += "\r\n STAY RESIDENT YES";
                                    else
                                        ddlAlterSP += "\r\n STAY RESIDENT NO";
                                    break;

                                case 18:
                                    ddlAlterSP += "\r\n SECURITY " + newSPOptions[i];
                                    break;

                                case 19:
                                    ddlAlterSP += "\r\n EXTERNAL NAME " + newSPOptions[i];
                                    break;

                                // An empty collection ID emits NO COLLID instead of an empty
                                // COLLID clause.
                                case 26:
                                    if (newSPOptions[i].Length > 0)
                                        ddlAlterSP += "\r\n COLLID " + newSPOptions[i];
                                    else
                                        ddlAlterSP += "\r\n NO COLLID ";
                                    break;

                                case 28:
                                    // The limit check uses the procedure's getter, while the
                                    // number written comes from the XML text.
                                    if (newSP.GetOptions().GetAsuTimeLimit() > 0)
                                        ddlAlterSP += "\r\n ASUTIME LIMIT " + newSPOptions[i];
                                    else
                                        ddlAlterSP += "\r\n ASUTIME NO LIMIT ";
                                    break;

                                case 31:
                                    // The stored SQL_DATA_ACCESS text is emitted as the clause
                                    // itself.
                                    ddlAlterSP += "\r\n " + newSPOptions[i] + " ";
                                    break;

                                default:
                                    break;
                            }
                        }
                    }
                }
                if (ddlAlterSP.Length > 0)
                {
                    // The header is prefixed only after all clauses are collected, so an empty
                    // result means there is nothing to alter.
                    ddlAlterSP = "ALTER PROCEDURE " + schema + newSP.Name + ddlAlterSP;
                }
                return ddlAlterSP;
            }
            catch (Exception e)
            {
                // On any failure the message goes to the output pane, and the clauses built so far
                // are returned without the ALTER PROCEDURE header.
                VSServiceProvider.OutputManagerInst.AddMessage(e.Message);
            }
            return ddlAlterSP;
        }

        //prints a detailed message in Message Pane
        public void updateMessagePane(string[] sModifiedSPOptions, Procedure oldSP)
        {
            // Nothing is written when there is no output manager or no flag array.
            if (VSServiceProvider.OutputManagerInst == null)
            {
                return;
            }
            if (sModifiedSPOptions == null)
            {
                return;
            }
            string message = null;
            string[] arg = { "DB2 z/OS V8.1" };
            // The header message is always written, followed by one line for each changed option
            // that cannot be altered.
            message = CNLS.loadString("PROC_DROP_MSG", arg) + "\r\n";
            for (int i = 0; i < optionsSP.Length; i++)
            {
                if (sModifiedSPOptions[i].Length > 0 && !modifiableSPOptions[i])
                {
                    // Known positions map to localized labels. The rest, such as DEFINER,
                    // LANGUAGE, VERSION or ACTIVE, fall to the default and print the raw option
                    // name held in the flag array.
                    switch (i)
                    {
                        case 0:
                            message += " -" + CNLS.loadString("SUMMARY_PROC_NAME") + "\r\n";
                            break;

                        case 1:
                            message += " -" + CNLS.loadString("SUMMARY_SPECIFIC_NAME") + "\r\n";
                            break;

                        case 2:
                            message += " -" + CNLS.loadString("IDS_PARAM_LIKE_OWNER") + "\r\n";
                            break;

                        case 4:
                            message += " -" + CNLS.loadString("ADDING_REMOVING_PROC_PARAMS") + "\r\n";
                            break;

                        case 11:
                            message += " -" + CNLS.loadString("SP_LISTING_FILE_NAME2") + "\r\n";
                            break;

                        case 12:
                            message += " -" + CNLS.loadString("SP_REFERENCING2") + "\r\n";
                            break;

                        case 13:
                            message += " -" + CNLS.loadString("SP_PARAM_MOD") + "\r\n";
                            break;

                        case 20:
                            message += " -" + CNLS.loadString("OS390_BUILDOWNER_OPTIONS_OPTION") + "\r\n";
                            break;

                        case 21:
                            message += " -" + CNLS.loadString("OS390_PRE_COMPILE_OPTIONS_OPTION") + "\r\n";
                            break;

                        case 22:
                            message += " -" + CNLS.loadString("OS390_COMPILE_OPTIONS_OPTION") + "\r\n";
                            break;

                        case 23:
                            message += " -" + CNLS.loadString("OS390_PRELINK_OPTIONS_OPTION") + "\r\n";
                            break;

                        case 24:
                            message += " -" + CNLS.loadString("OS390_LINK_OPTIONS_OPTION") + "\r\n";
                            break;

                        case 25:
                            message += " -" + CNLS.loadString("OS390_BIND_OPTIONS_OPTION") + "\r\n";
                            break;

                        case 27:
                            message += " -" + CNLS.loadString("OS390_BUILUTILITY_OPTIONS_OPTION") + "\r\n";
                            break;

                        default:
                            message += " -" + sModifiedSPOptions[i] + "\r\n";
                            break;
                    }
                }
            }
            VSServiceProvider.OutputManagerInst.AddMessage("\r\n" + message);
        }
    }
}
