 /*
  * Builds the catalog queries, CREATE and DROP DDL text and debugger calls for stored procedures.
  * Both catalog queries read SYSCAT.ROUTINES left-joined to SYSIBM.SYSDEPENDENCIES to pick up a
  * bound package name, wrapped in a derived table TEMP so that filters and ordering use the
  * aliased outer column names. The two CREATE builders share the inherited validationErrors field.
  * Each resets it, appends name problems, and lets the privilege helpers append to it from their
  * catch blocks. If anything was recorded, each throws VSCreateDDLException carrying the DDL built
  * so far.
  */
 #region Imports

using System;
using System.Data.Odbc;
using System.Windows.Forms;
using System.Xml.Serialization;
using IBM.Data.Tools;
using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Provider.DB2;
using System.Xml.Schema;
#endregion

namespace IBM.Data.Tools.Provider.DB2.LUW
{
    /// <summary>
    /// Overrides the inherited procedure reader, DDL and debug members. The connection goes to the
    /// base constructor and is also kept here for the platform and server version check in
    /// GetCreateDDL.
    /// </summary>
    public class ProcedureLUWv9 : ProcedureLUW
    {
        /// <summary>
        /// Read only by GetCreateDDL, for DbPlatformName and ServerVersion.
        /// </summary>
        private VSConnection vsConn;

        public ProcedureLUWv9(VSConnection vsConnection) : base(vsConnection)
        {
            vsConn = vsConnection;
        }

        /// <summary>
        /// Same projection as GetDbObject() but without ROUTINEID. The whereClause is appended
        /// after the TEMP alias, so it must start with " where" and may name only outer columns
        /// such as PROCSCHEMA or SPECIFICNAME. Because of the LEFT OUTER JOIN, a procedure with no
        /// package dependency still returns a row with a null PACKAGENAME, and VERSION is always an
        /// empty string.
        /// </summary>
        private VSCommand GetSPCommand(string whereClause)
        {
            return base.GetSQLCommand("SELECT RTRIM(PROCSCHEMA) as PROCSCHEMA, RTRIM(PROCNAME) as PROCNAME, " +
                "SPECIFICNAME, DEFINER, " +
                "parm_count, FENCED, LANGUAGE, CLASS, JAR_ID, PARM_STYLE, CONTAINS_SQL, PROGRAM_TYPE, " +
                "RESULT_SETS, REMARKS, " +
                "PACKAGENAME, DEBUG_MODE, VERSION, RTRIM(SPECIFICSCHEMA) AS SPECIFICSCHEMA " +
                "FROM (SELECT ROUTINESCHEMA AS PROCSCHEMA, ROUTINENAME AS PROCNAME, " +
                "SPECIFICNAME, DEFINER, PARM_COUNT, FENCED, LANGUAGE, CLASS, JAR_ID, PP.PARAMETER_STYLE AS PARM_STYLE, " +
                "SQL_DATA_ACCESS AS CONTAINS_SQL, PROGRAMTYPE AS PROGRAM_TYPE, " +
                "RESULT_SETS, REMARKS, " +
                "BNAME AS PACKAGENAME, DEBUG_MODE, '' AS VERSION, ROUTINESCHEMA AS SPECIFICSCHEMA " +
                "FROM SYSCAT.ROUTINES PP LEFT OUTER JOIN SYSIBM.SYSDEPENDENCIES PD ON (ROUTINETYPE = 'P' AND PD.DSCHEMA = PP.ROUTINESCHEMA AND PD.DNAME = PP.SPECIFICNAME AND PD.BTYPE = 'K') " +
                ") AS TEMP  " + whereClause + " ORDER BY PROCNAME, PROCSCHEMA");
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a single-quoted SQL literal, e.g.
        /// A'B becomes A''B. Null stays null, and string concatenation then turns it into an empty
        /// literal ''.
        /// </summary>
        private static string EscapeLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        #region IDbObjectReader Members

        public override VSCommand GetDbObject()
        {
            // The filter text from the base Filter refers to the aliased PROCSCHEMA and PROCNAME
            // columns. It may be null or empty when no filter is set.
            string whereClause = base.Filter.GetFilterString("PROCSCHEMA", "PROCNAME");

            // A non-empty filter is assumed to already start with "where", so the SQLJ exclusion
            // is joined with "and". Otherwise the where clause is created here.
            if (base.Filter.ExcludeSystemSchemas)
            {
                //Exclude procedures within SQLJ schema
                if (whereClause != null && whereClause.Length != 0)
                {
                    whereClause += " and PROCSCHEMA not in 'SQLJ'";
                }
                else
                {
                    whereClause = " where PROCSCHEMA not in 'SQLJ' ";
                }
            }

            // The inner select keeps only ROUTINETYPE = 'P' rows, and ROUTINEID is carried through
            // both levels. Results are ordered by name and then by schema, so same-named
            // procedures in different schemas sit together.
            return base.GetSQLCommand("SELECT RTRIM(PROCSCHEMA) as PROCSCHEMA, RTRIM(PROCNAME) as PROCNAME, " +
                "SPECIFICNAME, DEFINER, " +
                "parm_count, FENCED, LANGUAGE, CLASS, JAR_ID, PARM_STYLE, CONTAINS_SQL, ROUTINEID AS ROUTINEID, PROGRAM_TYPE, " +
                "RESULT_SETS, REMARKS, " +
                "PACKAGENAME, DEBUG_MODE, VERSION, RTRIM(SPECIFICSCHEMA) AS SPECIFICSCHEMA " +
                "FROM (SELECT ROUTINESCHEMA AS PROCSCHEMA, ROUTINENAME AS PROCNAME, " +
                "SPECIFICNAME, DEFINER, PARM_COUNT, FENCED, LANGUAGE, CLASS, JAR_ID, PP.PARAMETER_STYLE AS PARM_STYLE, " +
                "SQL_DATA_ACCESS AS CONTAINS_SQL, PROGRAMTYPE AS PROGRAM_TYPE, " +
                "RESULT_SETS, REMARKS, " +
                "BNAME AS PACKAGENAME, DEBUG_MODE, '' AS VERSION, ROUTINESCHEMA AS SPECIFICSCHEMA, ROUTINEID " +
                "FROM SYSCAT.ROUTINES PP LEFT OUTER JOIN SYSIBM.SYSDEPENDENCIES PD ON (ROUTINETYPE = 'P' AND PD.DSCHEMA = PP.ROUTINESCHEMA AND PD.DNAME = PP.SPECIFICNAME AND PD.BTYPE = 'K') where ROUTINETYPE = 'P' " +
                ") AS TEMP  " + whereClause + " ORDER BY PROCNAME, PROCSCHEMA");
        }

        /// <summary>
        /// Looks up one procedure by schema and specific name, escaping both inputs. RTRIM applies
        /// only to the catalog columns, so the arguments must match exactly and must not carry
        /// trailing blanks.
        /// </summary>
        public override VSCommand GetDbObject(string schemaName, string uniqueName)
        {
            VSCommand getSpCommand = null;

            getSpCommand = GetSPCommand(" where RTRIM(PROCSCHEMA) = '" + EscapeLiteral(schemaName) + "' and RTRIM(SPECIFICNAME) = '" + EscapeLiteral(uniqueName) + "'");
            return getSpCommand;
        }

        #endregion

        #region IDbObject Members

        public override string GetCreateDDL(IProcedure dbObject)
        {
            // Reset first, because ProcessPrivilege and the checks below append to this shared
            // field during this call.
            validationErrors = "";

            // dbObject must be a Procedure whose Parent is a DataConn. Otherwise proc or conn is
            // null and the calls below fail.
            Procedure proc = dbObject as Procedure;
            DataConn conn = proc.Parent as DataConn;

            // Becomes a prefix for the SPECIFIC name: "S" becomes "S.", while a blank schema keeps
            // no dot.
            String procOwner = proc.SchemaName;

            if (procOwner != null && procOwner.Trim().Length != 0)
                procOwner += ".";

            //Make sure the procedure has a name
            if (!IBM.Data.Tools.db2vcxml.StringUtil.HasValue(proc.Name))
            {
                validationErrors = validationErrors + CNLS.loadString("USER_ERROR_PROC_NAME") + "\r\n";
            }

            string nameErrors = "";
            // GetSignature returns the name-and-parameter signature and reports problems through
            // the out string. These problems are collected rather than thrown, so every error
            // reaches the final exception together.
            string procName = proc.GetSignature(conn.VsConnInst, out nameErrors);
            if (nameErrors != null && nameErrors.Length != 0)
            {
                validationErrors += nameErrors;
            }

            string ddlStmt = "CREATE PROCEDURE " + procName + "\r\n";

            // On the UW platform the major and minor versions decide the verb. A 9.7 or 10.1
            // server gets CREATE OR REPLACE, while a 9.5 server keeps plain CREATE.
            if (vsConn.DataConn.DbPlatformName.Equals("UW"))
            {
                int version = 0, release = 0;
                IBM.Data.Tools.Utilities.Common.UIUtilities.getDBMajorMinorVersion(vsConn.DataConn.ServerVersion, out version, out release);
                if (version > 9 || (version == 9 && release >= 7))
                    ddlStmt = "CREATE OR REPLACE PROCEDURE " + procName + "\r\n";
            }

            // The RESULT SETS clause is added only for a nonzero count.
            if (proc.GetResultSetCount() != 0)
                ddlStmt = ddlStmt + " RESULT SETS " + proc.GetResultSetCount().ToString() + "\r\n";

            if (proc.GetSpecificName() != null && proc.GetSpecificName().Length != 0)
                ddlStmt = ddlStmt + " SPECIFIC " + procOwner + proc.GetSpecificName() + "\r\n";

            // RoutineBody is appended verbatim, so it must supply every remaining clause and the
            // body itself.
            ddlStmt += proc.RoutineBody;

            // May return partial DDL and add to validationErrors when the privilege provider
            // throws.
            string privileges = ProcessPrivilege(conn, proc);

            // The parameter scan runs only when there is privilege text to place.
            if (IBM.Data.Tools.db2vcxml.StringUtil.HasValue(privileges))
            {
                bool suppressErrors = false;
                foreach (object key in proc.GetParameters().Keys)
                {
                    ProcedureParam param = (ProcedureParam)proc.GetParameters()[key];
                    if (param == null)
                        continue;

                    // A REAL or FLOAT parameter sets suppression at once and ends the scan.
                    if (param.TypeName.ToUpper().Equals("REAL") || param.TypeName.ToUpper().Equals("FLOAT"))
                    {
                        suppressErrors = true;
                        break;
                    }

                    // The supported type list is fetched again for each parameter, and names are
                    // compared upper-cased. Any parameter type not in the list sets suppression
                    // and stops the scan.
                    String[] types = conn.VsConnInst.GetSupportedDataTypes().ToArray();
                    bool blnExists = false;
                    for (int i = 0; i < types.Length; i++)
                    {
                        if (param.TypeName.ToUpper().Equals(types[i].ToString().ToUpper()))//Found Matching DataType
                        {
                            blnExists = true;
                            break;
                        }
                    }
                    if (!blnExists)
                    {
                        suppressErrors = true;
                        break;
                    }
                }

                // Suppression applies only when no specific name is set. The layout is then: the
                // CREATE statement, a separator, an errors-off script comment, the privileges, a
                // separator, an errors-on comment, and a final separator.
                if (suppressErrors && (proc.GetSpecificName() == null || proc.GetSpecificName().Trim().Length == 0))
                {
                    ddlStmt = ddlStmt + "\r\n" + Core.StatementSeparator;
                    //turn off backend errors because the error check treats all text as an error
                    ddlStmt += "\r\n-- <ScriptOptions errors= \"off\"/>";
                    ddlStmt += privileges;
                    ddlStmt = ddlStmt + "\r\n" + Core.StatementSeparator;
                    //turn back on
                    ddlStmt += "\r\n-- <ScriptOptions errors= \"on\"/>";
                    ddlStmt = ddlStmt + "\r\n" + Core.StatementSeparator;
                }
                else
                {
                    // Normal case: the privileges follow the CREATE text directly and end with one
                    // separator.
                    ddlStmt += privileges;
                    ddlStmt = ddlStmt + "\r\n" + Core.StatementSeparator;
                }
            }

            // Any recorded error is traced and thrown together with the DDL built so far, so the
            // caller still has the text.
            if (validationErrors != null && validationErrors.Length != 0)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.DataSvcCommand).TraceError, validationErrors);
                VsaiDB2Trace.FncData(VsaiDB2FCE.CREATE_DDL, VsaiDB2TraceCommonNLS.VSAI_RETURN_DATA, validationErrors);
                throw new VSCreateDDLException(validationErrors, ddlStmt);
            }
            return ddlStmt;
        }

        /// <summary>
        /// Get the DDL definition to alter an existing stored procedure.
        /// </summary>
        /// <param name="oldSP"> Original stored procedure definition.</param>
        /// <param name="dbObject"> Modified stored procedure definition.</param>
        /// <returns> DDL statement to alter a stored procedure.</returns>
        public string GetCreateDDLForAlter(Procedure oldSP, IProcedure dbObject)
        {
            // Reset for the same reason as in GetCreateDDL: the privilege helper appends to this
            // field.
            validationErrors = "";
            Procedure proc = dbObject as Procedure;
            DataConn conn = proc.Parent as DataConn;

            String procOwner = proc.SchemaName;

            if (procOwner != null && procOwner.Trim().Length != 0)
                procOwner += ".";

            //Make sure the procedure has a name
            if (!IBM.Data.Tools.db2vcxml.StringUtil.HasValue(proc.Name))
            {
                validationErrors = validationErrors + CNLS.loadString("USER_ERROR_PROC_NAME") + "\r\n";
            }

            string nameErrors = "";
            string procName = proc.GetSignature(conn.VsConnInst, out nameErrors);
            if (nameErrors != null && nameErrors.Length != 0)
            {
                validationErrors += nameErrors;
                // Name errors are traced here as soon as they are found, in addition to being
                // collected.
                IBM.Data.Tools.Utilities.Common.VsaiDB2Trace.FncData(VsaiDB2FCE.ALTER_DDL, VsaiDB2TraceCommonNLS.VSAI_RETURN_DATA, nameErrors);
            }

            // Always uses CREATE OR REPLACE, with no platform or version check, unlike
            // GetCreateDDL.
            string ddlStmt = "CREATE OR REPLACE PROCEDURE " + procName + "\r\n";

            if (proc.GetResultSetCount() != 0)
                ddlStmt = ddlStmt + " RESULT SETS " + proc.GetResultSetCount().ToString() + "\r\n";

            if (proc.GetSpecificName() != null && proc.GetSpecificName().Length != 0)
                ddlStmt = ddlStmt + " SPECIFIC " + procOwner + proc.GetSpecificName() + "\r\n";

            ddlStmt += proc.RoutineBody;

            // Builds grant and revoke statements from the difference between the old and new
            // privilege lists, not from the full current list.
            string privileges = ProcessPrivileges(oldSP, proc);

            if (IBM.Data.Tools.db2vcxml.StringUtil.HasValue(privileges))
            {
                bool suppressErrors = false;
                // Same type scan as in GetCreateDDL: a REAL, FLOAT or unsupported parameter type
                // switches on the errors-off wrapping when there is no specific name.
                foreach (object key in proc.GetParameters().Keys)
                {
                    ProcedureParam param = (ProcedureParam)proc.GetParameters()[key];
                    if (param == null)
                        continue;

                    if (param.TypeName.ToUpper().Equals("REAL") || param.TypeName.ToUpper().Equals("FLOAT"))
                    {
                        suppressErrors = true;
                        break;
                    }

                    String[] types = conn.VsConnInst.GetSupportedDataTypes().ToArray();
                    bool blnExists = false;
                    for (int i = 0; i < types.Length; i++)
                    {
                        if (param.TypeName.ToUpper().Equals(types[i].ToString().ToUpper()))//Found Matching DataType
                        {
                            blnExists = true;
                            break;
                        }
                    }
                    if (!blnExists)
                    {
                        suppressErrors = true;
                        break;
                    }
                }

                if (suppressErrors && (proc.GetSpecificName() == null || proc.GetSpecificName().Trim().Length == 0))
                {
                    ddlStmt = ddlStmt + "\r\n" + Core.StatementSeparator;
                    //turn off backend errors because the error check treats all text as an error
                    ddlStmt += "\r\n-- <ScriptOptions errors= \"off\"/>";
                    ddlStmt += privileges;
                    ddlStmt = ddlStmt + "\r\n" + Core.StatementSeparator;
                    //turn back on
                    ddlStmt += "\r\n-- <ScriptOptions errors= \"on\"/>";
                    ddlStmt = ddlStmt + "\r\n" + Core.StatementSeparator;
                }
                else
                {
                    ddlStmt += privileges;
                    ddlStmt = ddlStmt + "\r\n" + Core.StatementSeparator;
                }
            }
            //Now return the resulting DDL

            if (validationErrors != null && validationErrors.Length != 0)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.DataSvcCommand).TraceError, validationErrors);
                // Traced under the exception-data category before the throw, which carries the
                // partial DDL.
                VsaiDB2Trace.FncData(VsaiDB2FCE.ALTER_DDL, VsaiDB2TraceCommonNLS.VSAI_EXCEPTION_DATA, validationErrors);
                throw new VSCreateDDLException(validationErrors, ddlStmt);
            }
            return ddlStmt;
        }


        #region Alter stored procedure functions
        /// <summary>
        /// Asks the routine privilege provider for statements covering the procedure's whole
        /// privilege list. A VSCreateDDLException with a non-empty message adds a localized header
        /// and the message to validationErrors and keeps the exception's partial DDL. One with an
        /// empty message adds nothing. Any other exception is traced and swallowed, and the buffer
        /// is returned as it stands.
        /// </summary>
        private string ProcessPrivilege(DataConn dataConn, Procedure ownerRoutine)
        {
            string buffer = "";
            try
            {
                if (dataConn != null && dataConn.VsConnInst != null)
                {
                    VSPrivilege vp = dataConn.VsConnInst.PrivilegeRoutineObjectProvider;
                    if (vp != null)
                    {
                        buffer += vp.GetGrantRevokeStatement(ownerRoutine.ListOfPrivileges, ownerRoutine);
                    }
                }
            }
            catch (VSCreateDDLException e)
            {
                if (e.Message != null)
                {
                    if (e.Message.Length != 0)
                    {
                        validationErrors = validationErrors + CNLS.loadString("USER_ERROR_PRIVILEGE_DEF") + "\r\n";
                        validationErrors = validationErrors + e.Message + "\r\n";
                        buffer = buffer + e.DDL;

                        // Trace privilege exception if thrown
                        IBM.Data.Tools.Utilities.Common.VsaiDB2Trace.FncData(VsaiDB2FCE.PROCESS_PRIVILEGE, VsaiDB2TraceCommonNLS.VSAI_RETURN_DATA, e.Message);
                    }
                }
            }
            catch (System.Exception e)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.CommonPropertiesWin).TraceError, e.StackTrace);
                IBM.Data.Tools.Utilities.Common.VsaiDB2Trace.FncData(VsaiDB2FCE.PROCESS_PRIVILEGE, VsaiDB2TraceCommonNLS.VSAI_EXCEPTION_DATA, e.StackTrace);
            }
            return buffer;
        }

        /// <summary>
        /// Statements are produced only when both lists are non-null and the new list has at least
        /// one entry. When the new list is empty, no statements are produced. Exceptions are
        /// handled as in ProcessPrivilege.
        /// </summary>
        private string ProcessPrivileges(Procedure oldOwnerRoutine, Procedure ownerRoutine)
        {
            string buffer = "";
            DataConn dataConn = ownerRoutine.Parent as DataConn;

            try
            {
                if ((oldOwnerRoutine.ListOfPrivileges != null) && (ownerRoutine.ListOfPrivileges != null) && (ownerRoutine.ListOfPrivileges.Count > 0))
                {
                    VSPrivilege vp = dataConn.VsConnInst.PrivilegeRoutineObjectProvider;
                    if (vp != null)
                    {
                        buffer += vp.GetGrantRevokeStatement(oldOwnerRoutine.ListOfPrivileges, ownerRoutine.ListOfPrivileges, ownerRoutine);
                    }
                }
            }
            catch (VSCreateDDLException e)
            {
                if (e.Message != null)
                {
                    if (e.Message.Length != 0)
                    {
                        validationErrors = validationErrors + CNLS.loadString("USER_ERROR_PRIVILEGE_DEF") + "\r\n";
                        validationErrors = validationErrors + e.Message + "\r\n";
                        buffer = buffer + e.DDL;

                        // Trace privilege exception if thrown
                        IBM.Data.Tools.Utilities.Common.VsaiDB2Trace.FncData(VsaiDB2FCE.PROCESS_PRIVILEGES, VsaiDB2TraceCommonNLS.VSAI_RETURN_DATA, e.Message);
                    }
                }
            }
            catch (System.Exception e)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.CommonPropertiesWin).TraceError, e.StackTrace);
                IBM.Data.Tools.Utilities.Common.VsaiDB2Trace.FncData(VsaiDB2FCE.PROCESS_PRIVILEGES, VsaiDB2TraceCommonNLS.VSAI_RETURN_DATA, e.StackTrace);
            }
            return buffer;
        }

        #endregion
        public override string GetDropDDL(IProcedure dbObject)
        {
            string terminator;
            string procOwner;
            Procedure proc = dbObject as Procedure;

            string ddlStmt = "DROP ";

            // The configured script terminator is used when one is set, otherwise "@".
            if (!IBM.Data.Tools.db2vcxml.ScriptSettings.TryGetStatementTerminator(out terminator))
            {
                terminator = "@";
            }

            procOwner = proc.SchemaName;
            if (procOwner != null && procOwner.Trim().Length != 0)
                procOwner += ".";

            // The specific name is used with the schema prefix when present. Without it, the
            // quoted name is used instead. For example, schema S with specific name SQL1 gives
            // "DROP SPECIFIC PROCEDURE S.SQL1", then a line holding the terminator.
            if (proc.GetSpecificName() != null && proc.GetSpecificName().Length != 0)
            {
                ddlStmt = ddlStmt + "SPECIFIC PROCEDURE " + procOwner + proc.GetSpecificName() + "\r\n";
            }
            else
            {
                ddlStmt = ddlStmt + "PROCEDURE ";
                if (proc.SchemaName != null && proc.SchemaName.Length != 0)
                    ddlStmt = ddlStmt + proc.SchemaName + ".";
                ddlStmt = ddlStmt + proc.GetQuotedName() + "\r\n";
            }

            ddlStmt = ddlStmt + terminator + "\r\n";

            return ddlStmt;
        }

        public override string GetDropSource(IProcedure dbObject)
        {
            // "-- " sits only before the first DDL line, so the DROP statement is commented out
            // and the terminator line is not. The result then goes through GenerateDrop.
            string dropStmt = "-- " + GetDropDDL(dbObject);
            return VSProviderUtil.GenerateDrop(dropStmt);
        }

        #endregion

        #region IDebuggable members
        /// <summary>
        /// Double quotes become spaces and the ends are trimmed, so "\"P1\"" becomes "P1". An inner
        /// quote stays as a space: A"B becomes "A B". Null names pass through unchanged.
        /// </summary>
        public override void QueryStatusDebug(string procedureName, string procedureSchema,
                                              string specificName, out bool visible, out bool enabled)
        {
            // Replace double quotes and trim surrounding spaces
            if (procedureName != null)
            {
                procedureName = procedureName.Replace("\"", " ").Trim();
            }
            if (procedureSchema != null)
            {
                procedureSchema = procedureSchema.Replace("\"", " ").Trim();
            }

            //Same for specific name as well...
            if (specificName != null)
            {
                specificName = specificName.Replace("\"", " ").Trim();
            }
            DebugLaunch.QueryStatusLaunchUnifiedDebugger(this, procedureName, procedureSchema, specificName, out visible, out enabled);
        }

        /// <summary>
        /// Uses the same name normalization as QueryStatusDebug, so the status query and the launch
        /// see identical names.
        /// </summary>
        public override void LaunchDebugger(string procedureName, string procedureSchema, string specificName)
        {
            // Replace double quotes and trim surrounding spaces
            if (procedureName != null)
            {
                procedureName = procedureName.Replace("\"", " ").Trim();
            }
            if (procedureSchema != null)
            {
                procedureSchema = procedureSchema.Replace("\"", " ").Trim();
            }

            //Same for specific name as well...
            if (specificName != null)
            {
                specificName = specificName.Replace("\"", " ").Trim();
            }
            IBM.Data.Tools.Utilities.Common.DebugLaunch.LaunchUnifiedDebugger(this, procedureName, procedureSchema, specificName);
        }

        #endregion
    }
}
