/*
 * Builds the SQL commands a zSeries DB2 connection uses to list, describe, show, drop and run
 * user-defined functions, and adjusts the tables those queries return. The listing query joins
 * SYSIBM.SYSROUTINES to its routine and Java option tables. It reports PARM_COUNT as parameters
 * plus result columns and maps PARM_STYLE codes D to DB2SQL and G or N to DB2GENRL, leaving other
 * codes NULL. Parameter details for both the filtered list and the single-function lookups come
 * from SYSIBM.SYSPARMS through getFunctionDetailsSql. Name values enter string literals through
 * escapeLiteral, while drop statements format them as identifiers. The run commands wrap parameter
 * markers from fixRunRtnCmd in a SELECT against SYSIBM.SYSDUMMY1.
 */
using System;
using System.Data;
using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.db2vcxml;
namespace IBM.Data.Tools.Provider.DB2.zSeries
{
    /// <summary>
    ///  The zSeries implementation for the VSFunction class.
    /// </summary>
    public class FunctionZ : VSFuncDB2
    {
        public FunctionZ(VSConnection vsConnection)
            : base(vsConnection)
        {
            // Runs after the base constructor, so VsConnectionInst can be read here; the zSeries
            // parameter-properties object replaces whatever the base type would use.
            this.UIParamPropertiesInst = new zSeries.UDFPARAMOS390Properties(this.VsConnectionInst);

        }

        public override void CreateUIParamPropertyInst()
        {
            // Rebuilds the same zSeries parameter-properties object on the current connection,
            // matching what the constructor sets.
            this.UIParamPropertiesInst = new zSeries.UDFPARAMOS390Properties(this.VsConnectionInst);
        }

        #region GetSourceSql
        /// <summary>
        /// Get the source code of the routine
        /// </summary>
        /// <param name="owner">The name of the schema the routine belongs to.</param>
        /// <param name="uniqueName">The specific name of the routine.</param>
        /// <returns></returns>


        public override VSCommand GetSourceSQL(string owner, string uniqueName)
        {
            // The routine's specific name is matched against NAME and the schema against CREATOR,
            // with TYPE='F' limiting rows to functions. Both values are quoted literals, so an
            // owner of O'NEIL becomes 'O''NEIL'.
            return base.GetSQLCommand("SELECT TEXT FROM SYSIBM.SYSVIEWS WHERE TYPE='F' AND NAME ='" + escapeLiteral(uniqueName) + "' and CREATOR = '" + escapeLiteral(owner) + "'");
        }
        #endregion GetSourceSql

        #region FunctionObjectList
        /// <summary>
        /// Retrieves db2 functions for all schemas.
        /// </summary>
        /// <returns>VSCommand containing the command to reteive the data.</returns>
        public override VSCommand GetDbObject()
        {
            //filter structure should contain the following filter items: 
            //FUNCSCHEMA, SPECIFICNAME
            string filter = (Filter == null) ? null : Filter.GetFilterString("FUNCSCHEMA", "SPECIFICNAME");
            //escaping is needed for LIKE clause; it is already done In FilterCollection class.
            return GetSQLCommand(@"SELECT FUNCSCHEMA, FUNCNAME, SPECIFICNAME, DEFINER, 
                ORIGIN, TYPE, PARM_COUNT, FENCED, CONTAINS_SQL, LANGUAGE, CLASS, JAR_SCHEMA, 
                JAR_ID, NULLCALL, 
                CASE PARM_STYLE WHEN 'D' THEN 'DB2SQL' WHEN 'G' THEN 'DB2GENRL' WHEN 'N' THEN 
                'DB2GENRL' END AS PARM_STYLE, RESULT_COLS, REMARKS, COLLID, WLM_ENVIRONMENT, 
                BUILDSCHEMA, BUILDNAME, BUILDOWNER, PRECOMPILE_OPTS, COMPILE_OPTS, PRELINK_OPTS, 
                LINK_OPTS, BIND_OPTS, JBUILDSCHEMA, JBUILDNAME, JBUILDOWNER, JBIND_OPTS FROM 
                (SELECT FF.SCHEMA AS FUNCSCHEMA, FF.NAME AS FUNCNAME, SPECIFICNAME, CREATEDBY 
                AS DEFINER, ORIGIN, FUNCTION_TYPE AS TYPE, PARM_COUNT+RESULT_COLS AS PARM_COUNT, 
                FENCED, SQL_DATA_ACCESS AS CONTAINS_SQL, LANGUAGE, CLASS, FF.JARSCHEMA AS JAR_SCHEMA, 
                FF.JAR_ID, NULL_CALL AS NULLCALL, CAST (PARAMETER_STYLE AS CHAR(8)) AS PARM_STYLE, RESULT_COLS, 
                REMARKS, COLLID, WLM_ENVIRONMENT, OPTS.BUILDSCHEMA, OPTS.BUILDNAME, OPTS.BUILDOWNER, 
                PRECOMPILE_OPTS, COMPILE_OPTS, PRELINK_OPTS, LINK_OPTS, OPTS.BIND_OPTS, 
                JJ.BUILDSCHEMA AS JBUILDSCHEMA, JJ.BUILDNAME AS JBUILDNAME, JJ.BUILDOWNER AS JBUILDOWNER, 
                JJ.BIND_OPTS AS JBIND_OPTS FROM SYSIBM.SYSROUTINES FF LEFT OUTER JOIN 
                SYSIBM.SYSROUTINES_OPTS OPTS ON (FF.SCHEMA = OPTS.SCHEMA AND NAME = ROUTINENAME) 
                LEFT OUTER JOIN SYSIBM.SYSJAVAOPTS JJ ON (FF.JARSCHEMA = JJ.JARSCHEMA 
                AND FF.JAR_ID = JJ.JAR_ID) where  ROUTINETYPE = 'F') AS TEMP " + filter + @" ORDER BY 
                FUNCNAME, FUNCSCHEMA"
                 );
        }
        #endregion FunctionObjectList

        #region FunctionObjectListDetails
        /// <summary>
        /// Returns a list of all db2 functions matching the filter.
        /// </summary>
        /// <returns>A list of all schemaobjects.</returns>

        public override VSCommand GetDbObjectDetails()
        {
            //filter structure should contain the following filter items: 
            //FUNCSCHEMA, FUNCNAME
            string filter = (Filter == null) ? null : Filter.GetFilterString("FUNCSCHEMA", "FUNCNAME");
            //escaping is needed for LIKE clause; it is already done In FilterCollection class.           
            return GetSQLCommand(
                getFunctionDetailsSql(filter));
        }
        #endregion FunctionObjectListDetails

        #region GetFunctionDetails
        /// <summary>
        /// Retrieves detailed information for specified db2 function object.
        /// </summary>
        /// <param name="schemaName">Owner name</param>
        /// <param name="uniqueName">Unique name</param>
        /// <returns>A list of all schemaobjects.</returns>

        public override VSCommand GetFunctionDetails(string schemaName, string uniqueName)
        {
            //filter structure should contain the following filter items: 
            //FUNCSCHEMA, FUNCNAME
            string filter = (Filter == null) ? null : Filter.GetFilterString("FUNCSCHEMA", "FUNCNAME");
            //escaping is needed for LIKE clause; it is already done In FilterCollection class.
            filter = " where RTRIM(FUNCSCHEMA) = '" + escapeLiteral(schemaName) + "' and RTRIM(SPECIFICNAME) = '" + escapeLiteral(uniqueName) + "'";

            // The WHERE text is appended after the derived TEMP table, so it compares the renamed
            // FUNCSCHEMA and SPECIFICNAME columns rather than the SYSPARMS column names.
            return GetSQLCommand(
                getFunctionDetailsSql(filter));
        }
        #endregion

        #region
        /// <summary>
        /// Retrieves drop ddl statement
        /// </summary>
        /// <param name="schemaName">Schema name.</param>
        /// <param name="uniqueName">Specific name.</param>
        /// <returns>Drop DDL statement.</returns>

        public override VSCommand GetDbObjectDrop(string schemaName, string uniqueName)
        {
            // Either name being null or empty stops the call before any SQL is built; the error is
            // traced to both trace channels and then thrown.
            if (schemaName == null || schemaName.Length == 0 ||
                uniqueName == null || uniqueName.Length == 0)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.DB2).TraceError, "ArgumentException: GetDbObjectDrop");
                VsaiDB2Trace.FncData(VsaiDB2ServiceTraceID.FncGetDbObjectDrop, (uint)CDE.CDE_ERROR, "ArgumentException: GetDbObjectDrop");
                throw new ArgumentException("GetDbObjectDrop");
            }

            // Names here are identifiers rather than string literals, so they go through
            // SQLIdentifierFormatter instead of escapeLiteral; schema S and name N give "drop
            // specific function " plus the formatted S, a dot and the formatted N.
            return GetSQLCommand("drop specific function "
                + SQLIdentifierFormatter.FormatModelIdentifier(schemaName) + "."
                + SQLIdentifierFormatter.FormatModelIdentifier(uniqueName));
        }
        #endregion

        #region database-specific data massaging
        #region customizeVSDataTable
        /// <summary>
        /// Customize the data table.
        /// Adds the columns the are DB2 specific to the DataTable.
        /// </summary>
        /// <param name="dt">DataTable to customize.</param>
        protected override void customizeVSDataTable(ref DataTable dt)
        {
            // A null table is rejected; otherwise the base customization runs first, so the checks
            // below see any columns it added.
            if (dt == null)
                throw new ArgumentException("customizeVSDataTable");
            else
                base.customizeVSDataTable(ref dt);

            // The column is added only when neither the query nor the base customization supplied
            // it, which leaves existing PARM_STYLE values untouched.
            if (dt.Columns["PARM_STYLE"] != null)
                return;

            dt.Columns.Add("PARM_STYLE");

            foreach (DataRow row in dt.Rows)
            {
                if (dt.Columns["PARM_STYLE"] == null)
                    return;

                // Each existing row gets an empty string, so consumers reading PARM_STYLE find
                // text rather than DBNull.
                row["PARM_STYLE"] = "";
            }
        }
        #endregion customizeVSDataTable

        #region customizeVSDataTableDetails
        /// <summary>
        /// Customize the data table.
        /// Adds the columns the are DB2 specific to the DataTable.
        /// </summary>
        /// <param name="dt">DataTable to customize.</param>
        protected override void customizeVSDataTableDetails(ref DataTable dt)
        {
            // Same contract as customizeVSDataTable: a null table throws, and the base details
            // customization always runs before the columns below are checked.
            if (dt == null)
                throw new ArgumentException("customizeVSDataTable");
            else
                base.customizeVSDataTableDetails(ref dt);


            // The details SQL selects SOURCETYPEID but no SOURCETYPE column, so unless the base
            // added one, it is created here and filled with empty strings.
            if (dt.Columns["SOURCETYPE"] == null)
            {
                dt.Columns.Add("SOURCETYPE");

                foreach (DataRow row in dt.Rows)
                {
                    row["SOURCETYPE"] = "";
                }
            }

            // CODEPAGE is not selected by getFunctionDetailsSql either; when still missing it is
            // added and every row is set to 0.
            if (dt.Columns["CODEPAGE"] != null)
                return;

            dt.Columns.Add("CODEPAGE");

            foreach (DataRow row in dt.Rows)
            {
                if (dt.Columns["CODEPAGE"] == null)
                    return;

                row["CODEPAGE"] = 0;
            }
        }
        #endregion customizeVSDataTableDetails

        #endregion database-specific data massaging


        #region GetFunctionDetails
        /// <summary>
        /// Retrieves detailed information for specified db2 function object.
        /// </summary>
        /// <param name="schemaName">Schema name.</param>
        /// <param name="uniqueName">uniqueName</param>
        /// <returns>A list of all schemaobjects.</returns>		

        public override VSCommand GetDbObjectDetails(string schemaName, string uniqueName)
        {
            // Rejects a null or empty schema or specific name before building the query; this path
            // traces under the zSeries switch.
            if (schemaName == null || schemaName.Length == 0 ||
                uniqueName == null || uniqueName.Length == 0)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.zSeries).TraceError, "ArgumentException: GetDbObjectDetails");
                VsaiDB2Trace.FncData(VsaiDB2ServiceTraceID.FncGetDbObjectDetails, (uint)CDE.CDE_ERROR, "ArgumentException: GetDbObjectDetails");
                throw new ArgumentException("GetDbObjectDetails");
            }

            // Exact match on both names after RTRIM, with single quotes doubled by escapeLiteral;
            // any Filter on the instance plays no part in this lookup.
            string filter = " where RTRIM(FUNCSCHEMA) = '" + escapeLiteral(schemaName) + "' and RTRIM(SPECIFICNAME) = '" + escapeLiteral(uniqueName) + "'";

            return GetSQLCommand(
                getFunctionDetailsSql(filter));
        }
        #endregion


        #region getFunctionDetails sql
        private string getFunctionDetailsSql(string filter)
        {
            // A null filter becomes empty, so the query returns parameter rows for every function
            // in SYSPARMS.
            if (filter == null)
            {
                filter = "";
            }


            // Callers pass filter text that starts with "where", since TEMP has no WHERE clause of
            // its own. Ordering by SPECIFICNAME and then ORDINAL keeps each function's parameters
            // together and in declared position order, and LOCATOR and TYPESCHEMA are renamed
            // AS_LOCATOR and UDSCHEMA.
            return "SELECT FUNCSCHEMA, FUNCNAME, " +
                        "SPECIFICNAME , PARMNAME , TYPENAME , " +
                        "UDSCHEMA, DATATYPEID , SOURCETYPEID , ORDINAL , ROWTYPE , LENGTH , " +
                        "SCALE , AS_LOCATOR, ENCODING_SCHEME " +
                        "FROM (SELECT SCHEMA AS FUNCSCHEMA, NAME AS FUNCNAME, SPECIFICNAME , PARMNAME , " +
                            "TYPENAME , TYPESCHEMA AS UDSCHEMA, DATATYPEID , SOURCETYPEID , " +
                            "ROWTYPE , LENGTH , SCALE , LOCATOR AS AS_LOCATOR, ENCODING_SCHEME, " +
                            "ORDINAL FROM SYSIBM.SYSPARMS " +
                            "WHERE ROUTINETYPE = 'F') AS TEMP " + filter + " ORDER BY TEMP.SPECIFICNAME, TEMP.ORDINAL ASC";
        }
        #endregion getFunctionDetails sql

        private static string escapeLiteral(string value)
        {
            // Doubles each single quote so the value can sit inside an SQL string literal, turning
            // IT'S into IT''S. Null is returned as null, which string concatenation places between
            // the quotes as an empty literal.
            return (value == null) ? null : value.Replace("'", "''");
        }

        #region
        /// <summary>
        /// Get Resultset routine command
        /// </summary>
        /// <param name="schemaName"></param>
        /// <param name="specificName"></param>
        /// <returns></returns>
        public override VSCommand GetRunRoutineCmdScalarUDF(string schemaName, string specificName,
            string spName)
        {
            // The trace enter here pairs with the exit before the return; a thrown exception
            // leaves without the exit call.
            VSTrace.EnterIf(VSTrace.GetTraceSwitch(VSComponent.DB2).TraceInfo);
            // Argument checks sit outside the try, so they surface as ArgumentException rather
            // than being wrapped in VSProviderException.
            if (schemaName == null || schemaName.Length == 0
                || specificName == null || specificName.Length == 0)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.DB2).TraceError, "ArgumentException: GetRunRoutineCmd");
                VsaiDB2Trace.FncData(VsaiDB2ServiceTraceID.FncGetRunRoutineCmdTableUDF, (uint)CDE.CDE_ERROR, "ArgumentException: GetRunRoutineCmd");
                throw new ArgumentException("GetDeriveResultSetRoutineCmd");
            }
            VSCommand cmdRunRtn = null;
            try
            {
                // The command text is built open-ended: "Select " + schema + "." + spName + "(" is
                // extended by fixRunRtnCmd and closed below. The schema and spName go into the
                // text exactly as given.
                cmdRunRtn = this.VsConnectionInst.CreateCommand("Select " + schemaName + "." + spName + "(",
                       System.Data.CommandType.Text);

                // parse names to strip off delimiters
                schemaName = schemaName.Replace("\"", " ").Trim();
                // Double quotes are replaced by spaces and the result trimmed, so "MYSCHEMA"
                // becomes MYSCHEMA. This happens after the command text was created, so the SELECT
                // keeps the delimited form while fixRunRtnCmd receives bare names.
                specificName = specificName.Replace("\"", " ").Trim();
                // add param marker for requried number of params
                fixRunRtnCmd(ref cmdRunRtn, schemaName, specificName);

                // Closes the argument list and selects from SYSIBM.SYSDUMMY1, giving "Select S.F("
                // + markers + ") from SYSIBM.SYSDUMMY1", which evaluates the scalar function once.
                cmdRunRtn.DbCommandInst.CommandText += ") from SYSIBM.SYSDUMMY1";
            }
            catch (Exception ex)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.DB2).TraceError, "GetRunRoutineCmd failed:" + ex.Message);
                VsaiDB2Trace.FncData(VsaiDB2ServiceTraceID.FncGetRunRoutineCmdTableUDF, 2, ex.StackTrace);
                // Any failure inside the try is traced and rethrown as VSProviderException with
                // the original exception as its inner exception.
                throw new VSProviderException("GetRunRoutineCmd failed:", ex);

            }
            VSTrace.ExitIf(VSTrace.GetTraceSwitch(VSComponent.DB2).TraceInfo);
            return cmdRunRtn;
        }
        /// <summary>
        /// Get Resultset routine command
        /// </summary>
        /// <param name="schemaName"></param>
        /// <param name="specificName"></param>
        /// <returns></returns>
        public override VSCommand GetRunRoutineCmdScalarUDF(string schemaName, string specificName)
        {
            VSTrace.EnterIf(VSTrace.GetTraceSwitch(VSComponent.DB2).TraceInfo);
            if (schemaName == null || schemaName.Length == 0
                || specificName == null || specificName.Length == 0)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.DB2).TraceError, "ArgumentException: GetRunRoutineCmd");
                VsaiDB2Trace.FncData(VsaiDB2ServiceTraceID.FncGetRunRoutineCmdTableUDF, 3, "ArgumentException: GetRunRoutineCmd");
                throw new ArgumentException("GetDeriveResultSetRoutineCmd");
            }
            VSCommand cmdRunRtn = null;
            try
            {
                // In this overload the specific name is also the invoked function name, and
                // delimiters are not stripped before fixRunRtnCmd receives the names.
                cmdRunRtn = this.VsConnectionInst.CreateCommand("Select " + schemaName + "." + specificName + "(",
                       System.Data.CommandType.Text);

                // add param marker for requried number of params
                fixRunRtnCmd(ref cmdRunRtn, schemaName, specificName);

                // Same closing as the three-argument overload, so the command evaluates one scalar
                // call against SYSIBM.SYSDUMMY1.
                cmdRunRtn.DbCommandInst.CommandText += ") from SYSIBM.SYSDUMMY1";
            }
            catch (Exception ex)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.DB2).TraceError, "GetRunRoutineCmd failed:" + ex.Message);
                VsaiDB2Trace.FncData(VsaiDB2ServiceTraceID.FncGetRunRoutineCmdTableUDF, 4, ex.StackTrace);
                // The failure is wrapped the same way as in the other overload; only the trace
                // codes passed to FncData differ.
                throw new VSProviderException("GetRunRoutineCmd failed:", ex);

            }
            VSTrace.ExitIf(VSTrace.GetTraceSwitch(VSComponent.DB2).TraceInfo);
            return cmdRunRtn;
        }

        public override string GetDropDDL(IFunction dbObject)
        {
            string ddl = "DROP ";
            // The body reads UserDefinedFunction members, so the argument is used through this
            // cast.
            UserDefinedFunction udf = dbObject as UserDefinedFunction;
            string newline = "\r\n";
            string terminator;
            // The statement terminator comes from the script settings when one is configured;
            // otherwise "@" is used.
            if (!ScriptSettings.TryGetStatementTerminator(out terminator))
            {
                terminator = "@";
            }
            string prefix = udf.SchemaName;
            // A dot is appended only when the schema has non-blank text, so a missing schema
            // yields an unqualified name.
            if (prefix != null && prefix.Trim().Length > 0)
            {
                prefix += ".";
            }
            // The specific name is preferred because it identifies one overload. Schema S and
            // specific name SQL1 give "DROP SPECIFIC FUNCTION S.SQL1" followed by CRLF.
            if (udf.GetSpecificName() != null && udf.GetSpecificName().Length > 0)
            {
                ddl = ddl + "SPECIFIC FUNCTION " + prefix + udf.GetSpecificName() + newline;
            }
            else
            {
                // Without a specific name the statement drops by function name. Schema S and name
                // F give "DROP FUNCTION S.F" plus CRLF.
                ddl += "FUNCTION ";
                if (udf.SchemaName != null && udf.SchemaName.Length > 0)
                {
                    ddl += udf.SchemaName + ".";
                }
                ddl = ddl + udf.Name + newline;
            }
            // The terminator is placed on its own line after the statement, so with the default
            // the result ends in "\r\n@\r\n".
            return ddl + terminator + newline;
        }
        #endregion GetFunctionDetails
    }
}
