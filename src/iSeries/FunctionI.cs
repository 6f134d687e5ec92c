/*
 * Builds SQL commands that read DB2 for i function metadata from the QSYS2 catalog views, renaming
 * catalog columns to aliases such as FUNCSCHEMA, FUNCNAME and SPECIFICNAME. The listing and detail
 * queries wrap the catalog in a derived table named TEMP, so that filter strings and where clauses
 * written against those aliases can be appended after it. The run commands open "Select
 * schema.name(", let the inherited fixRunRtnCmd work on the command, and then close it with "from
 * SYSIBM.SYSDUMMY1". The customize overrides add any expected columns that are missing from result
 * tables, and GetDropDDL writes DROP text ended by the script terminator.
 */
using System;
using System.Data;
using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.db2vcxml;

namespace IBM.Data.Tools.Provider.DB2.iSeries
{
	/// <summary>
	/// iSeries operations that return functions.
	/// </summary>
	public class FunctionI : VSFuncDB2
	{
		#region Constructors

		/// <summary>
		/// Constructor with connection for isiSeries.
		/// </summary>
		/// <param name="vsConnection">The connection.</param>
		public FunctionI(VSConnection vsConnection) : base(vsConnection)
		{
			// Both limits are assigned after the base constructor has run, so 128 replaces any
			// value the base set for them.
			UIMaxLength = 128;
			UIColumnMaxLength = 128;
		}

		#endregion

		#region Methods and functions

		/// <summary>
		/// Creates a command object to retrieve the source of a function.
		/// </summary>
		/// <param name="owner">Schema.</param>
		/// <param name="uniqueName">Module specific name.</param>
		/// <returns>A command object</returns>
		public override VSCommand GetSourceSQL(string owner, string uniqueName)
		{
			string strSQL = null;
            VsaiDB2Trace.FncProbe(504, 201);
			// Both values go into quoted literals through EscapeLiteral, so a name like O'HARA
			// becomes O''HARA and stays inside its literal. Matching is exact on ROUTINE_NAME and
			// ROUTINE_SCHEMA with no trimming, and the definition column is returned under the
			// alias text.
			strSQL = "select ROUTINE_DEFINITION as text from QSYS2.SYSROUTINES where ROUTINE_NAME = '" + EscapeLiteral(uniqueName) + "' and ROUTINE_SCHEMA = '" + EscapeLiteral(owner) + "'";
			return GetSQLCommand(strSQL);
		}

		/// <summary>
		/// Creates a command object to function names.
		/// </summary>
		/// <returns>Command object.</returns>
		public override VSCommand GetDbObject()
		{
			string strWhere = null;

            // When there is no filter, strWhere stays null, and C# concatenates null as an empty
            // string, so the query lists every function. The filter is built on FUNCSCHEMA and
            // SPECIFICNAME, which exist only as aliases inside TEMP.
            if (base.Filter != null)
                strWhere = base.Filter.GetFilterString("FUNCSCHEMA", "SPECIFICNAME");			

            // The CASE turns SQL_DATA_ACCESS values NONE, CONTAINS, READS and MODIFIES into N, C,
            // R and M, and any other value gives NULL. PARM_COUNT adds input parameters to result
            // count, so 2 inputs and 1 result give 3. Rows are sorted by name first, then schema.
            return GetSQLCommand("SELECT FUNCSCHEMA, FUNCNAME, SPECIFICNAME, DEFINER, ORIGIN, TYPE, PARM_COUNT, " +
                  "CASE CONTAINS_SQL WHEN 'NONE' THEN 'N' WHEN 'CONTAINS' THEN 'C' WHEN 'READS' THEN 'R' " +
                  "WHEN 'MODIFIES' THEN 'M' END, LANGUAGE, IMPLEMENTATION, DETERMINISTIC, PARM_STYLE, " +
                  "NULLCALL, FINAL_CALL, SCRATCHPAD, DBINFO, EXTERNAL_ACTION, RESULT_COLS, PARALLELIZABLE, REMARKS " +
                  "FROM (SELECT ROUTINE_SCHEMA AS FUNCSCHEMA, ROUTINE_NAME AS FUNCNAME, SPECIFIC_NAME AS SPECIFICNAME, " +
                  "ROUTINE_DEFINER AS DEFINER, FUNCTION_ORIGIN AS ORIGIN, FUNCTION_TYPE AS TYPE, IN_PARMS + NUMBER_OF_RESULTS AS " +
                  "PARM_COUNT, SQL_DATA_ACCESS AS CONTAINS_SQL, EXTERNAL_LANGUAGE AS LANGUAGE, EXTERNAL_NAME AS IMPLEMENTATION, " +
                  "IS_DETERMINISTIC AS DETERMINISTIC, PARAMETER_STYLE AS PARM_STYLE, IS_NULL_CALL AS NULLCALL, FINAL_CALL, " +
                  "SCRATCH_PAD AS SCRATCHPAD, DBINFO, EXTERNAL_ACTION, NUMBER_OF_RESULTS AS RESULT_COLS, PARALLELIZABLE, LONG_COMMENT AS REMARKS " +
                  "FROM QSYS2.SYSFUNCS) AS TEMP " + strWhere + " ORDER BY FUNCNAME, FUNCSCHEMA");
        }

		/// <summary>
		/// Gets the command for functino details given schmea and specific function name.
		/// </summary>
		/// <param name="schemaName">The schema.</param>
		/// <param name="uniqueName">Specific function name.</param>
		/// <returns>Command</returns>
		public override VSCommand GetDbObjectDetails(string schemaName, string uniqueName)
		{
			// Both arguments must be non-empty. Null or "" is traced and throws ArgumentException
			// before any SQL is built.
			if ((schemaName == null) || (schemaName.Length == 0))
			{
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Db2Func).TraceError, "ArgumentException: GetDbObjectDetails");
                VsaiDB2Trace.FncData(509,1,"ArgumentException: GetDbObjectDetails");
				throw new ArgumentException("GetDbObjectDetails");
			}
			if ((uniqueName == null) || (uniqueName.Length == 0)) {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Db2Func).TraceError, "ArgumentException: GetDbObjectDetails");
                VsaiDB2Trace.FncData(509,1,"ArgumentException: GetDbObjectDetails");
				throw new ArgumentException("GetDbObjectDetails");
			}
			// RTRIM strips trailing blanks from the stored catalog values only. The incoming names
			// are used as given, so an argument with trailing spaces finds no rows. The clause
			// starts with a space because it is appended directly after "AS TEMP".
			string tmp = " where RTRIM(FUNCSCHEMA) = '" + EscapeLiteral(schemaName) + "' and RTRIM(SPECIFICNAME) = '" + EscapeLiteral(uniqueName) + "'";
			return GetSQLCommand(GetDbObjectDetailsCmdText(tmp));
		}


		/// <summary>
		/// Gets the command for functino details given schmea and specific function name.
		/// </summary>
		/// <returns>Command</returns>
		public override VSCommand GetDbObjectDetails()
		{
            string strWhere = null;

            // Unlike GetDbObject, this filter is applied to FUNCNAME rather than SPECIFICNAME.
            // With no filter, the parameters of every row are returned.
            if (base.Filter != null)
                strWhere = base.Filter.GetFilterString("FUNCSCHEMA", "FUNCNAME");

			return GetSQLCommand(GetDbObjectDetailsCmdText(strWhere));
		}

		/// <summary>
		/// Give where clause appends to base select command.
		/// </summary>
		/// <param name="whereClause">Where clause, may be null.</param>
		/// <returns>Base command with where clause appended.</returns>
		private string GetDbObjectDetailsCmdText(string whereClause)
		{
			// A null clause becomes empty, which leaves the base query unfiltered.
			if (whereClause == null) 
				whereClause = "";

			// Each row is one parameter from SYSPARMS. The left joins keep a parameter even when
			// no SYSFUNCS or SYSTYPES row matches, and in that case the columns from those views
			// come back NULL. AS_LOCATOR is reduced from YES/NO to Y/N, and sorting by
			// SPECIFICNAME then ORDINAL groups each function's parameters in position order.
			return "SELECT FUNCSCHEMA, FUNCNAME, SPECIFICNAME, PARMNAME, TYPENAME, " +
				"UDSCHEMA, UDTYPE, SOURCETYPE, ROWTYPE, LENGTH, PRECISION, SCALE, " +
				"CASE AS_LOCATOR WHEN 'YES' THEN 'Y' WHEN 'NO' THEN 'N' END, CODEPAGE, ORDINAL " +
				"FROM (SELECT ROUTINE_SCHEMA AS FUNCSCHEMA, ROUTINE_NAME AS FUNCNAME, PARM.SPECIFIC_NAME AS SPECIFICNAME, " +
				"PARAMETER_NAME AS PARMNAME, DATA_TYPE AS TYPENAME, USER_DEFINED_TYPE_SCHEMA AS UDSCHEMA, DATA_TYPE_NAME AS UDTYPE, " +
				"SOURCE_TYPE AS SOURCETYPE, ROW_TYPE AS ROWTYPE, PARM.CHARACTER_MAXIMUM_LENGTH AS LENGTH, PARM.NUMERIC_PRECISION AS PRECISION, " +
				"PARM.NUMERIC_SCALE AS SCALE, AS_LOCATOR, PARM.CCSID AS CODEPAGE, ORDINAL_POSITION AS ORDINAL FROM QSYS2.SYSPARMS PARM " +
				"LEFT OUTER JOIN QSYS2.SYSFUNCS PROC ON (PARM.SPECIFIC_SCHEMA = PROC.SPECIFIC_SCHEMA AND PARM.SPECIFIC_NAME = PROC.SPECIFIC_NAME) " +
				"LEFT OUTER JOIN QSYS2.SYSTYPES TYPES ON (DATA_TYPE_SCHEMA = TYPES.USER_DEFINED_TYPE_SCHEMA AND DATA_TYPE_NAME = TYPES.USER_DEFINED_TYPE_NAME)) " +
				"AS TEMP " + whereClause + " ORDER BY SPECIFICNAME, ORDINAL ASC";
		}

		/// <summary>
		/// Escapes a value for use inside a quoted SQL string literal.
		/// </summary>
		/// <param name="value">The value, may be null.</param>
		/// <returns>The escaped value.</returns>
		private static string EscapeLiteral(string value)
		{
			// Null passes through unchanged, and it then concatenates as an empty literal.
			if (value == null)
				return null;

			// Only the single quote is doubled, which is the one character that ends a quoted SQL
			// string literal.
			return value.Replace("'", "''");
		}

		/// <summary>
		/// Provides the command to use to run a routinte from the "Tools->Database Tools->Run Function..."
		/// </summary>
		/// <param name="schemaName"></param>
		/// <param name="specificName"></param>
		/// <param name="spName"></param>
		/// <returns>SQL of the form select spName() from SYSIBM.SYSDUMMY1</returns>
		public override VSCommand GetRunRoutineCmdScalarUDF(string schemaName, string specificName, string spName)
		{
            VSTrace.EnterIf(VSTrace.GetTraceSwitch(VSComponent.Db2Func).TraceInfo);
            VsaiDB2Trace.FncEntry(508);

            // Only schemaName and specificName are checked. spName is placed into the call text
            // without any check.
            if (schemaName == null || schemaName.Length == 0)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Db2Func).TraceError, "ArgumentException: GetRunRoutineCmd");
                VsaiDB2Trace.FncData(508, 1, "ArgumentException: GetRunRoutineCmd");
                throw new ArgumentException("GetDeriveResultSetRoutineCmd");
            }

            if (specificName == null || specificName.Length == 0)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Db2Func).TraceError, "ArgumentException: GetRunRoutineCmd");
                VsaiDB2Trace.FncData(508, 1, "ArgumentException: GetRunRoutineCmd");
                throw new ArgumentException("GetDeriveResultSetRoutineCmd");
            }

            VSCommand cmd = null;
            try
            {
                VSConnection conn = VsConnectionInst;
                // The call text uses the raw schemaName before its double quotes are replaced.
                // fixRunRtnCmd gets copies in which each double quote becomes a space and the ends
                // are trimmed, so "MYLIB" in quotes arrives as MYLIB.
                cmd = conn.CreateCommand("Select " + schemaName + "." + spName + "(" , CommandType.Text); 
                schemaName = schemaName.Replace("\"", " ");
                specificName = specificName.Replace("\"", " ");

                // The call sits between the open parenthesis and the closing text, so anything it
                // appends to the command text ends up inside the argument list.
                fixRunRtnCmd(ref cmd, schemaName.Trim(), specificName.Trim());

                // SYSIBM.SYSDUMMY1 has one row, so the scalar function is evaluated once and the
                // select returns a single value.
                cmd.DbCommandInst.CommandText += ") from SYSIBM.SYSDUMMY1";
            }
            catch (Exception ex)
            {
                // Any failure inside the try, including from CreateCommand or fixRunRtnCmd, is
                // traced and rethrown as VSProviderException with the original as inner exception.
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Db2Func).TraceError, "GetRunRoutineCmd failed:" + ex.Message);
                VsaiDB2Trace.FncData(508, 2, ex.Message);
                throw new VSProviderException("GetRunRoutineCmd failed:", ex);
            }
            VSTrace.ExitIf(VSTrace.GetTraceSwitch(VSComponent.Db2Func).TraceInfo);
            return cmd;
		}

		/// <summary>
		/// Provides the command to use to run a routinte from the "Tools->Database Tools->Run Function..."<br/>
		/// </summary>
		/// <param name="schemaName"></param>
		/// <param name="specificName"></param>
		/// <returns>SQL of the form select SpecificName() from SYSIBM.SYSDUMMY1</returns>
		public override VSCommand GetRunRoutineCmdScalarUDF(string schemaName, string specificName)
		{
            // This overload calls the function by specificName and passes both names to
            // fixRunRtnCmd unchanged, with no quote stripping or trimming, unlike the overload
            // above.
            VSTrace.EnterIf(VSTrace.GetTraceSwitch(VSComponent.Db2Func).TraceInfo);
            VsaiDB2Trace.FncEntry(508);

            if (schemaName == null || schemaName.Length == 0)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Db2Func).TraceError, "ArgumentException: GetRunRoutineCmd");
                VsaiDB2Trace.FncData(508, 3, "ArgumentException: GetRunRoutineCmd");
                throw new ArgumentException("GetDeriveResultSetRoutineCmd");
            }

            if (specificName == null || specificName.Length == 0)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Db2Func).TraceError, "ArgumentException: GetRunRoutineCmd");
                VsaiDB2Trace.FncData(508, 3, "ArgumentException: GetRunRoutineCmd");
                throw new ArgumentException("GetDeriveResultSetRoutineCmd");
            }

            VSCommand cmd = null;
            try
            {
                VSConnection conn = VsConnectionInst;
                cmd = conn.CreateCommand("Select " + schemaName + "." + specificName + "(" , CommandType.Text);
                fixRunRtnCmd(ref cmd, schemaName, specificName);
                cmd.DbCommandInst.CommandText += ") from SYSIBM.SYSDUMMY1";
            }
            catch (Exception ex)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Db2Func).TraceError, "GetRunRoutineCmd failed:" + ex.Message);
                VsaiDB2Trace.FncData(508, 4, ex.Message);
                throw new VSProviderException("GetRunRoutineCmd failed:", ex);
            }
            VSTrace.ExitIf(VSTrace.GetTraceSwitch(VSComponent.Db2Func).TraceInfo);
            return cmd;
		}

        protected override void customizeVSDataTable(ref DataTable dt)
        {
            // A null table is rejected before the base customization runs.
            if (dt == null)
                throw new ArgumentException("customizeVSDataTable");

            // The base customization runs first, so only the columns still missing afterwards are
            // added below.
            base.customizeVSDataTable(ref dt);

            // Each of the seven checks adds its column only if it is absent and sets it to "" in
            // every existing row. Columns that are already present are left untouched.
            if (dt.Columns["FENCED"] == null)
            {
                dt.Columns.Add("FENCED");
                foreach (DataRow dr in dt.Rows)
                {
                    dr["FENCED"] = "";
                }
            }
            if (dt.Columns["CLASS"] == null)
            {
                dt.Columns.Add("CLASS");
                foreach (DataRow dr in dt.Rows)
                {
                    dr["CLASS"] = "";
                }
            }
            if (dt.Columns["CONTAINS_SQL"] == null)
            {
                dt.Columns.Add("CONTAINS_SQL");
                foreach (DataRow dr in dt.Rows)
                {
                    dr["CONTAINS_SQL"] = "";
                }
            }
            if (dt.Columns["JAR_ID"] == null)
            {
                dt.Columns.Add("JAR_ID");
                foreach (DataRow dr in dt.Rows)
                {
                    dr["JAR_ID"] = "";
                }
            }
            if (dt.Columns["REMARKS"] == null)
            {
                dt.Columns.Add("REMARKS");
                foreach (DataRow dr in dt.Rows)
                {
                    dr["REMARKS"] = "";
                }
            }
            if (dt.Columns["LANGUAGE"] == null)
            {
                dt.Columns.Add("LANGUAGE");
                foreach (DataRow dr in dt.Rows)
                {
                    dr["LANGUAGE"] = "";
                }
            }
            if (dt.Columns["PARM_STYLE"] == null)
            {
                dt.Columns.Add("PARM_STYLE");
                foreach (DataRow dr in dt.Rows)
                {
                    dr["PARM_STYLE"] = "";
                }
            }
        }

        protected override void customizeVSDataTableDetails(ref DataTable dt)
        {
            // This has the same null rule as customizeVSDataTable, and its exception message also
            // names customizeVSDataTable.
            if (dt == null)
                throw new ArgumentException("customizeVSDataTable");

            // The base detail customization runs first, so the checks below add only the columns
            // that are still missing.
            base.customizeVSDataTableDetails(ref dt);

            // Missing columns are added the same way here, except that CODEPAGE and LENGTH are
            // filled with 0 while the others get "".
            if (dt.Columns["SOURCETYPE"] == null)
            {
                dt.Columns.Add("SOURCETYPE");
                foreach (DataRow dr in dt.Rows)
                {
                    dr["SOURCETYPE"] = "";
                }
            }
            if (dt.Columns["CODEPAGE"] == null)
            {
                dt.Columns.Add("CODEPAGE");
                foreach (DataRow dr in dt.Rows)
                {
                    dr["CODEPAGE"] = 0;
                }
            }
            if (dt.Columns["AS_LOCATOR"] == null)
            {
                dt.Columns.Add("AS_LOCATOR");
                foreach (DataRow dr in dt.Rows)
                {
                    dr["AS_LOCATOR"] = "";
                }
            }
            if (dt.Columns["UDSCHEMA"] == null)
            {
                dt.Columns.Add("UDSCHEMA");
                foreach (DataRow dr in dt.Rows)
                {
                    dr["UDSCHEMA"] = "";
                }
            }
            if (dt.Columns["LENGTH"] == null)
            {
                dt.Columns.Add("LENGTH");
                foreach (DataRow dr in dt.Rows)
                {
                    dr["LENGTH"] = 0;
                }
            }
        }

        public override string GetDropDDL(IFunction dbObject)
        {
            string terminator;
            // When the script settings give no terminator, "@" is used.
            if (!ScriptSettings.TryGetStatementTerminator(out terminator))
                terminator = "@";

            // The object is cast with as, so only a UserDefinedFunction supplies the schema and
            // name fields read below.
            UserDefinedFunction func = dbObject as UserDefinedFunction;

            string schemaPrefix = func.SchemaName;
            // A dot is added to the prefix only when the schema is non-blank after trimming. A
            // blank or null schema leaves the name unqualified.
            if (schemaPrefix != null && schemaPrefix.Trim().Length > 0)
                schemaPrefix += ".";

            //Build command
            string strDDL = "DROP ";
            // The specific name is preferred because it identifies one overload. With schema LIB
            // and specific name F1, the result is "DROP SPECIFIC FUNCTION LIB.F1", a CRLF, then
            // the terminator and another CRLF.
            if (func.GetSpecificName() != null && func.GetSpecificName().Length > 0)
            {
                strDDL += "SPECIFIC FUNCTION " + schemaPrefix + func.GetSpecificName() + "\r\n";
            }
            else
            {
                strDDL += "FUNCTION ";
                // This branch checks only the length of SchemaName without trimming, so a schema
                // made only of spaces still gets a dot here, unlike schemaPrefix.
                if (func.SchemaName != null && func.SchemaName.Length > 0)
                    strDDL += func.SchemaName + ".";
                strDDL += func.Name + "\r\n";
            }

            // The terminator goes on its own line after the statement, followed by a line break.
            strDDL += terminator + "\r\n";
            return strDDL;
        }
    }
#endregion
}
