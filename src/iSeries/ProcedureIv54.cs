/*
 * Adapts stored-procedure handling to a DB2 for i connection in three ways. It strips double
 * quotes from names before handing them to the unified debugger. It builds CREATE PROCEDURE DDL
 * from a procedure object, collecting problems in the inherited validationErrors field and
 * throwing once at the end with the generated text attached. It builds catalog queries over the
 * QSYS2 views: a filter taken from the inherited Filter object, or from a schema and specific
 * name, becomes an "and ..." fragment placed after the fixed ROUTINE_TYPE = 'PROCEDURE' condition,
 * and the SQL is then passed to GetSQLCommand.
 */
using System;
using System.Collections.Generic;
using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.db2vcmui;
using IBM.Data.Tools.db2vcmui.nongui;
using IBM.Data.Tools.db2vcmui.gui;

namespace IBM.Data.Tools.Provider.DB2.iSeries
{
    public class ProcedureIv54 : ProcedureI
    {

        //-----------------------------------------------------------
        //                      Constructor
        //----------------------------------------------------------- 
        #region Constructor

        public ProcedureIv54(IBM.Data.Tools.Provider.Common.VSConnection connection)
            : base(connection) {
        }

        #endregion Constructor


        //-----------------------------------------------------------
        //                      Overrides
        //----------------------------------------------------------- 
        #region Overrides

        /// <summary>
        /// Check if procedure support naming clause
        /// </summary>
        /// <returns>True</returns>
        public override bool SupportsSpecificName()
        {
            // This is always true for this connection type, and GetCreateDDL below writes a
            // SPECIFIC clause whenever the procedure has a specific name set.
            return true;
        }

        /// <summary>
        /// Query the status of the Procedure on the Debug Procedure process. 
        /// </summary>
        /// <param name="procedureName">procedure to check</param>
        /// <param name="procedureSchema">the procedures's schema</param>
        /// <param name="specificName">the procedures's specific name</param>
        /// <param name="visible">visible status</param>
        /// <param name="enabled">enabled status</param>
        public override void QueryStatusDebug(string procedureName, string procedureSchema,
                string specificName, out bool visible, out bool enabled)
        {
            // Each double quote becomes a space and the result is trimmed, so "P1" reaches the
            // debugger as P1, while "A""B" becomes A  B with spaces where the inner quotes were;
            // null names pass through unchanged.
            if (procedureName != null)
                procedureName = procedureName.Replace("\"", " ").Trim();
            if (procedureSchema != null)
                procedureSchema = procedureSchema.Replace("\"", " ").Trim();
            if (specificName != null)
                specificName = specificName.Replace("\"", " ").Trim(); 

            // The debugger helper fills both out parameters; this override adds only the name
            // clean-up.
            DebugLaunch.QueryStatusLaunchUnifiedDebugger(this, procedureName, procedureSchema, specificName, out visible, out enabled);
        }

        /// <summary>
        /// Launch the debugger with the Procedure.
        /// </summary>
        /// <param name="procedureName">Procedure to startup</param>
        /// <param name="procedureSchema">the procedures's schema</param>
        /// <param name="specificName">the procedures's specific name</param>
        public override void LaunchDebugger(string procedureName, string procedureSchema, string specificName)
        {
            // Uses the same quote stripping as QueryStatusDebug, so the status query and the
            // launch see identical names for the same procedure.
            if (procedureName != null)
                procedureName = procedureName.Replace("\"", " ").Trim();
            if (procedureSchema != null)
                procedureSchema = procedureSchema.Replace("\"", " ").Trim();
            if (specificName != null)
                specificName = specificName.Replace("\"", " ").Trim();

            DebugLaunch.LaunchUnifiedDebugger(this, procedureName, procedureSchema, specificName);
        }

        /// <summary>
        /// Clauses are written in this order: CREATE PROCEDURE with signature, optional RESULT
        /// SETS, LANGUAGE SQL, optional SPECIFIC, WLM ENVIRONMENT and RUN OPTIONS, the debug-mode
        /// clause, the body, then any grant statements, each ending with CRLF except the body.
        /// </summary>
        public override String GetCreateDDL(IProcedure dbObject)
        {
            String genDDL = "";
            // validationErrors is a field, so it must be cleared on each call or messages from an
            // earlier procedure would be thrown again.
            validationErrors = "";//reset

            // The cast has no null check, so dbObject must be a Procedure whose Parent is a
            // DataConn; any other object fails on the next lines.
            IBMObjects.Procedure proc = dbObject as IBMObjects.Procedure;
            IBMObjects.DataConn dataConn = proc.Parent as IBMObjects.DataConn;
            // The quoted schema is used only to qualify the SPECIFIC clause; the qualification of
            // the procedure name itself comes from GetSignature.
            String specificQualifier = proc.GetQuotedSchemaName();
            String tempDDL = "";

            // A dot is added only for a non-blank schema, so schema S1 and specific name P1 give
            // SPECIFIC S1.P1; a null qualifier concatenates as empty text and leaves the name
            // unqualified.
            if (specificQualifier != null && specificQualifier.Trim().Length != 0)
            {
                specificQualifier = specificQualifier + ".";
            }

            // A missing name is recorded instead of thrown, so generation continues and the caller
            // receives every message together.
            if (!db2vcxml.StringUtil.HasValue(proc.Name))
            {
                validationErrors = validationErrors + CNLS.loadString("USER_ERROR_PROC_NAME") + "\r\n";
            }

            //name qualification
            String alProcName = proc.GetSignature(dataConn.VsConnInst, out tempDDL);
            if (tempDDL != null && tempDDL.Length != 0)
            {
                validationErrors = validationErrors + tempDDL;
            }
            genDDL = "CREATE PROCEDURE " + alProcName + "\r\n";

            // The clause is left out for a count of zero; a count of 2 yields " RESULT SETS 2".
            if (proc.GetResultSetCount() != 0)
            {
                genDDL = genDDL + " RESULT SETS " + proc.GetResultSetCount().ToString() + "\r\n";
            }

            genDDL = genDDL + "LANGUAGE SQL\r\n";

            if (proc.GetSpecificName() != null && proc.GetSpecificName().Trim().Length != 0)
            {
                genDDL = genDDL + " SPECIFIC " + specificQualifier + proc.GetSpecificName() + "\r\n";
            }

            // Each options clause needs both the options object and a value: WLM ENVIRONMENT is
            // tested trimmed but written as stored, and RUN OPTIONS is tested only for length and
            // written inside single quotes.
            if (proc.GetOptions() != null && proc.GetOptions().GetWlmEnvironment() != null && proc.GetOptions().GetWlmEnvironment().Trim().Length != 0)
            {
                genDDL = genDDL + "WLM ENVIRONMENT " + proc.GetOptions().GetWlmEnvironment() + "\r\n";
            }

            if (proc.GetOptions() != null && proc.GetOptions().GetRunOptions() != null && proc.GetOptions().GetRunOptions().Length != 0)
            {
                genDDL = genDDL + "RUN OPTIONS '" + proc.GetOptions().GetRunOptions() + "'\r\n";
            }

            // Any other DebugModeOption value adds no debug clause.
            switch (proc.DebugModeOption)
            {
                case IBMObjects.Routine.DebugModeOptions.AllowDebugMode:
                    genDDL = genDDL + "ALLOW DEBUG MODE\r\n";
                    break;
                case IBMObjects.Routine.DebugModeOptions.DisallowDebugMode:
                    genDDL = genDDL + "DISALLOW DEBUG MODE\r\n";
                    break;
                case IBMObjects.Routine.DebugModeOptions.DisableDebugMode:
                    genDDL = genDDL + "DISABLE DEBUG MODE\r\n";
                    break;
            }

            // The body is appended as stored, with no line end added after it before the grants.
            genDDL = genDDL + proc.RoutineBody;
            String grantDDL = generateGrantRevokeStatement_ForPrivileges(dataConn, proc);

            // Grants are appended only when there is grant text; otherwise the DDL ends with the
            // body.
            if (db2vcxml.StringUtil.HasValue(grantDDL))
            {
                // grants may fail when a parameter type is not supported as is
                bool errorsOff = false;
                // The scan stops at the first parameter whose type is REAL or FLOAT, or is not
                // among the connection's supported type names, and sets errorsOff; for parameters
                // INTEGER then FLOAT it passes INTEGER and stops at FLOAT.
                System.Collections.IEnumerator keys = proc.GetParameters().Keys.GetEnumerator();

                while (keys.MoveNext())
                {
                    IBMObjects.ProcedureParam parmObj = (IBMObjects.ProcedureParam)proc.GetParameters()[keys.Current];
                    if (parmObj == null)
                        continue;

                    String typeName = parmObj.TypeName.ToUpper();
                    if (typeName.Equals("REAL") || typeName.Equals("FLOAT"))
                    {
                        errorsOff = true;
                        break;
                    }

                    // The supported list is fetched again for each parameter, and the match is
                    // case-insensitive because both sides are uppercased.
                    string[] supportedTypes = dataConn.VsConnInst.GetSupportedDataTypes().ToArray();
                    bool isSupported = false;
                    for (int i = 0; i < supportedTypes.Length; i++)
                    {
                        if (typeName.Equals(supportedTypes[i].ToString().ToUpper()))
                            isSupported = true;
                    }

                    if (!isSupported)
                    {
                        errorsOff = true;
                        break;
                    }
                }

                // Only when a problem type was found and the procedure has no specific name are
                // the grants wrapped in ScriptOptions errors off and on markers, each preceded by
                // a statement separator; otherwise the grants are followed by a single separator.
                if (errorsOff && (proc.GetSpecificName() == null || proc.GetSpecificName().Trim().Length == 0))
                {
                    genDDL = genDDL + "\r\n" + IBMObjects.Core.StatementSeparator;
                    genDDL = genDDL + "\r\n-- <ScriptOptions errors= \"off\"/>";
                    genDDL = genDDL + grantDDL;
                    genDDL = genDDL + "\r\n" + IBMObjects.Core.StatementSeparator;
                    genDDL = genDDL + "\r\n-- <ScriptOptions errors= \"on\"/>";
                    genDDL = genDDL + "\r\n" + IBMObjects.Core.StatementSeparator;
                }
                else
                {
                    genDDL = genDDL + grantDDL;
                    genDDL = genDDL + "\r\n" + IBMObjects.Core.StatementSeparator;
                }
            }

            // The throw comes only after the DDL is complete, so the exception carries both the
            // collected messages and the generated text.
            if (validationErrors.Length > 0)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.UI_PROD_TXT_VIEW).TraceError, validationErrors);
                VsaiDB2Trace.FncData(519, 1, validationErrors);
                throw new VSCreateDDLException(validationErrors, genDDL);
            }

            return genDDL;
        }

        #endregion Overrides

        #region Queries

        /// <summary>
        /// The filter string arrives as a WHERE clause, but the base query already has one, so a
        /// leading "where" in any case, after leading whitespace, becomes "and"; " WHERE RTNSCHEMA
        /// = 'A'" turns into "and RTNSCHEMA = 'A'".
        /// </summary>
        public override VSCommand GetDbObject()
        {
            String additionalFilters = null;
            if (base.Filter != null)
            {
                additionalFilters = base.Filter.GetFilterString("RTNSCHEMA", "SPECNAME");
                if (additionalFilters != null)
                {
                    if (additionalFilters.TrimStart().StartsWith("where", StringComparison.InvariantCultureIgnoreCase))
                        additionalFilters = "and" + additionalFilters.TrimStart().Substring("where".Length);
                }
            }

            // When there is no Filter, null is passed and concatenates into the query as empty
            // text.
            return GetDbObject(additionalFilters);
        }

        public override VSCommand GetDbObject(string schemaName, string uniqueName)
        {
            // RTRIM on the catalog columns lets trimmed names match, single quotes in the values
            // are doubled, and the trailing space keeps the fragment apart from ORDER BY.
            String strAdditionalFilters = "and RTRIM(RTNSCHEMA) = '" + EscapeSqlLiteral(schemaName) + "' and RTRIM(SPECNAME) = '" + EscapeSqlLiteral(uniqueName) + "' ";

            return (GetDbObject(strAdditionalFilters));
        }

        /// <summary>
        /// The filter must be null or start with "and" and end in whitespace, because it is placed
        /// between the WHERE condition and ORDER BY with no separators added.
        /// </summary>
        VSCommand GetDbObject(string filter)
        { 
           // Catalog columns get fixed result aliases: DATAACCESS words become letters (NONE to N,
           // CONTAINS to C, READS to R, MODIFIES to M), a null external language means SQL, and
           // VERSION is the constant '0'.
           string baseSQL = "SELECT RTNSCHEMA as PROCSCHEMA, RTNNAME as PROCNAME, SPECNAME as SPECIFICNAME, " +
                "SPECSCHEMA as SPECIFICSCHEMA, DEFINER as DEFINER, " +
                "IN_PARMS + OUT_PARMS + INOUT_PARMS as PARM_COUNT, " +
                "DETERMINE as DETERMINISTIC, CASE WHEN EXTERNAL_LANGUAGE IS NULL THEN 'SQL' ELSE " +
                "EXTERNAL_LANGUAGE END as LANGUAGE, EXTERNAL_NAME as IMPLEMENTATION, " +
                "PARM_STYLE as PARM_STYLE, CASE DATAACCESS WHEN 'NONE' THEN 'N' WHEN 'CONTAINS' THEN 'C' WHEN 'READS' THEN 'R' WHEN 'MODIFIES' THEN 'M' END as CONTAINS_SQL, RESULTS as RESULT_SETS, REMARKS as REMARKS, DEBUG_MODE as DEBUG_MODE, " +
                   "'0' as VERSION " +
                "FROM QSYS2.SYSROUTINE WHERE ROUTINE_TYPE = 'PROCEDURE' " + 
                filter +
                "ORDER BY PROCNAME, PROCSCHEMA";

            return GetSQLCommand(baseSQL);
        }


        /// <summary>
        /// This matches GetDbObject but filters on RTNSCHEMA and RTNNAME, the routine name rather
        /// than the specific name, and feeds the per-parameter detail query.
        /// </summary>
        public override VSCommand GetDbObjectDetails()
        {
            String additionalFilters = null;
            if (base.Filter != null)
            {
                additionalFilters = base.Filter.GetFilterString("RTNSCHEMA", "RTNNAME");
                if (additionalFilters != null)
                {
                    if (additionalFilters.TrimStart().StartsWith("where", StringComparison.InvariantCultureIgnoreCase))
                        additionalFilters = "and" + additionalFilters.TrimStart().Substring("where".Length);

                }
            }

            return GetSQLCommand(getDetailedQueryString(additionalFilters));
        }

        public override VSCommand GetDbObjectDetails(string schemaName, string uniqueName)
        {
            // Null or empty names are rejected, with a trace entry, before any SQL is built.
            if(schemaName == null || schemaName.Length == 0 || uniqueName == null || uniqueName.Length == 0)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.UI_WIDGET_SCHEMA).TraceError, "ArgumentException: GetDbObjectDetails");
                VsaiDB2Trace.FncData(520, 1, "ArgumentException: GetDbObjectDetails");
                throw new System.ArgumentException("GetDbObjectDetails");
            }

            // Columns carry the PROC alias here because the detail query joins several catalog
            // views.
            String strAdditionalFilters = "and RTRIM(PROC.RTNSCHEMA) = '" + EscapeSqlLiteral(schemaName) + "' and RTRIM(PROC.SPECNAME) = '" + EscapeSqlLiteral(uniqueName) + "' ";
            return (GetSQLCommand(getDetailedQueryString(strAdditionalFilters)));
        }

        /// <summary>
        /// Returns one row per parameter from QSYS2.SYSPARMS, left-joined to its routine, its
        /// user-defined type and SYSIBM.SQLPROCEDURECOLS, ordered by specific name and then ordinal
        /// so that each procedure's parameters arrive grouped and in position order. A procedure
        /// with no parameters yields no rows.
        /// </summary>
        string getDetailedQueryString(string filter)
        {
            // A null filter becomes empty, so the query still runs straight into a valid ORDER BY.
            if(filter == null)
                filter = "";

            return "SELECT RTNSCHEMA AS PROCSCHEMA, RTNNAME AS PROCNAME, PARM.SPECIFIC_NAME AS SPECIFICNAME, " + 
                "PARM.SPECIFIC_SCHEMA AS SPECIFICSCHEMA, PARAMETER_NAME AS PARMNAME, PARM.DATA_TYPE AS TYPENAME, " +
                "USER_DEFINED_TYPE_SCHEMA AS UDSCHEMA, DATA_TYPE_NAME AS UDTYPE, SOURCE_TYPE AS SOURCETYPE, " +
                "PARM.IS_NULLABLE AS NULLS, PARM.CHARACTER_MAXIMUM_LENGTH AS LENGTH, " +
                "PARM.NUMERIC_PRECISION AS PRECISION, PARM.NUMERIC_SCALE AS SCALE, PARAMETER_MODE AS PARM_MODE, " +
                "CASE AS_LOCATOR WHEN 'YES' THEN 'Y' WHEN 'NO' THEN 'N' END AS AS_LOCATOR, PARM.CCSID AS CODEPAGE, " +
                "PARM.ORDINAL_POSITION AS ORDINAL, SQLCOLS.DATA_TYPE AS ISBINARYDATA, " +
                "CASE WHEN PROC.EXTERNAL_LANGUAGE IS NULL THEN 'SQL' ELSE PROC.EXTERNAL_LANGUAGE END AS LANGUAGE, " +
                "DEBUG_MODE AS DEBUG_MODE " +
            "FROM QSYS2.SYSPARMS PARM " +
                "LEFT OUTER JOIN QSYS2.SYSROUTINE  PROC ON (PARM.SPECIFIC_SCHEMA = PROC.SPECSCHEMA AND " +
                "PARM.SPECIFIC_NAME = PROC.SPECNAME) " +
                "LEFT OUTER JOIN QSYS2.SYSTYPES TYPES ON " +
                "(DATA_TYPE_SCHEMA = TYPES.USER_DEFINED_TYPE_SCHEMA AND DATA_TYPE_NAME = TYPES.USER_DEFINED_TYPE_NAME) " +
                "LEFT OUTER JOIN SYSIBM.SQLPROCEDURECOLS SQLCOLS " +
                "ON (PARM.SPECIFIC_SCHEMA = SQLCOLS.PROCEDURE_SCHEM AND PARM.SPECIFIC_NAME = SQLCOLS.PROCEDURE_NAME AND PARM.PARAMETER_NAME = SQLCOLS.COLUMN_NAME) " +
            "WHERE ROUTINE_TYPE = 'PROCEDURE' " + filter +
            "ORDER BY SPECIFICNAME, ORDINAL ASC";
        }

        /// <summary>
        /// Doubles each single quote so that A'B becomes A''B inside a SQL literal; null stays null
        /// and concatenates as empty text.
        /// </summary>
        static string EscapeSqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// The version argument is ignored, and the lookup uses only the owner and the name.
        /// </summary>
        public override VSCommand GetSourceSQL(string owner, string uniqueName, string version)
        {
            return GetSourceSQL(owner, uniqueName);
        }
        #endregion
    }
}
