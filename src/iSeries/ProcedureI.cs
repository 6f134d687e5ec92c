/*
 * Provides the DB2 for IBM i stored-procedure support for the provider. It builds catalog queries
 * against the QSYS2 views to list procedures, their parameters and their source, and it generates
 * CREATE, DROP and ALTER procedure scripts. To edit a procedure, getModifiedSPOptions compares the
 * old and new procedure XML and returns an array indexed like columnNames. isSPAlterOk,
 * getAlterDDL and updateMessagePane then read that array to decide between ALTER and
 * drop-and-recreate, and to report the result. GetCreateDDL clears the inherited validationErrors
 * field, and generateGrantRevokeStatement_ForPrivileges adds to it, so the privilege helper must
 * run after that reset.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Data.Common;

using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.Provider.Package.Common;
using IBM.Data.Tools.db2vcxml;

namespace IBM.Data.Tools.Provider.DB2.iSeries
{
	/// <summary>
	/// Overrides the DB2 procedure provider with IBM i catalog queries and script text; the base
	/// class supplies GetSQLCommand, Filter, ScriptSettings and validationErrors.
	/// </summary>
	public class ProcedureI : VSProcDB2
	{
		#region private members
		/// <summary>
		/// Kept so the parameter DDL helpers can pass the connection to GetParameterDDL.
		/// </summary>
		private VSConnection _vsConnection = null;
        /// <summary>
        /// Option names compared between the old and new procedure XML; each name is also the
        /// element looked up under each SP node, and its index is the position used in every
        /// modified-options array.
        /// </summary>
        static private String[] columnNames = { "PROCNAME", "SPECIFICNAME", "PROCSCHEMA", "DEFINER", "PARM_COUNT", "LANGUAGE", "RESULT_SETS", "PROGRAM_TYPE", 
            "SPECIFICSCHEMA", "VERSION", "ROUTINE_MODIFIER", "LISTING_FILE_NAME", "REFERENCING", "COLUMNS", "SQLBody" };
        /// <summary>
        /// Parallel to columnNames, with the same 15 entries: true marks an option whose change
        /// still permits ALTER (PARM_COUNT, RESULT_SETS, PROGRAM_TYPE, COLUMNS); a change to any
        /// other option forces a drop and recreate.
        /// </summary>
        static private bool[] isColNameMemberOptionalToALTER = { false, false, false, false, 
                                                                   true, false, true, true, 
                                                                   false, false, false, false, 
                                                                   false, true, false}; //membership array for optional to alter fields
        #endregion

        /// <summary>
        /// Sets the UI name limits to 128 characters for both object and column names.
        /// </summary>
        public ProcedureI(VSConnection vsConnection)
			: base(vsConnection)
		{
			_vsConnection = vsConnection;
			this.UIMaxLength = 128;
			this.UIColumnMaxLength = 128;
		}

		/// <summary>
		/// Returning false tells callers that IBM i procedures are not addressed by specific name
		/// through this provider.
		/// </summary>
		public override bool SupportsSpecificName()
		{
			return false;
		}

        /// <summary>
        /// Rejects a null procedure and otherwise returns the same text GetCreateDDL builds,
        /// including any validation exception it throws.
        /// </summary>
        public override string GetSource(IProcedure obj)
        {
            if(obj == null)
            {   
                throw new System.ArgumentException("GetSource");
            }

            return GetCreateDDL(obj);
        }        
        /// <summary>
        /// Applies the explorer filter on PROCSCHEMA and PROCNAME if one is set; with no filter the
        /// null string adds nothing to the query and all procedures are listed.
        /// </summary>
        public override VSCommand GetDbObject() 
		{
			string filter = null;
			if (Filter != null)
				filter = Filter.GetFilterString("PROCSCHEMA", "PROCNAME");
            return GetDbIseriesObject(filter);
		}

        #region customizeVSDataTables
        /// <summary>
        /// Runs the base customization first, then adds FENCED, LANGUAGE and PARM_STYLE only if
        /// they are still missing, filling every existing row with an empty string so later readers
        /// never see the column absent.
        /// </summary>
        protected override void customizeVSDataTable(ref DataTable dt)
        {
            if (dt == null)
                throw new System.ArgumentException("customizeVSDataTable");
            base.customizeVSDataTable(ref dt);
            if (dt.Columns["FENCED"] == null)
            {
                dt.Columns.Add("FENCED");
                foreach (DataRow row in dt.Rows)
                    row["FENCED"] = "";
            }
            if (dt.Columns["LANGUAGE"] == null)
            {
                dt.Columns.Add("LANGUAGE");
                foreach (DataRow row in dt.Rows)
                    row["LANGUAGE"] = "";
            }
            if (dt.Columns["PARM_STYLE"] == null)
            {
                dt.Columns.Add("PARM_STYLE");
                foreach (DataRow row in dt.Rows)
                    row["PARM_STYLE"] = "";
            }
        }

        /// <summary>
        /// Unlike the summary table, the three values here are reset on every row whether or not
        /// the column already existed: UDSCHEMA becomes empty, and SCALE and LENGTH become 0.
        /// </summary>
        protected override void customizeVSDataTableDetails(ref DataTable dt)
        {
            if (dt == null)
                throw new System.ArgumentException("customizeVSDataTable");
            base.customizeVSDataTableDetails(ref dt);
            if (dt.Columns["UDSCHEMA"] == null)
                dt.Columns.Add("UDSCHEMA");
            foreach (DataRow row in dt.Rows)
                row["UDSCHEMA"] = "";
            if (dt.Columns["SCALE"] == null)
                dt.Columns.Add("SCALE");
            foreach (DataRow row in dt.Rows)
                row["SCALE"] = 0;
            // Duplicate parameter names crashed the parameter dialog.
            // base.customizeVSDataTableDetails(ref dt); is overridden to assign zero default to len and scale
            if (dt.Columns["LENGTH"] == null)
                dt.Columns.Add("LENGTH");
            foreach (DataRow row in dt.Rows)
               row["LENGTH"]=0;
        }
        #endregion
        /// <summary>
        /// Builds an exact-match filter on trimmed schema and procedure name; the values are placed
        /// inside quoted literals, so each is escaped first.
        /// </summary>
        public override VSCommand GetDbObject(string schemaName, string uniqueName)
        {
            string sqlcmd = " where RTRIM(PROCSCHEMA) = '" + EscapeSqlLiteral(schemaName) + "' "
                            + "and RTRIM(PROCNAME) = '" + EscapeSqlLiteral(uniqueName) + "'";
            return GetDbIseriesObject(sqlcmd);
        }

        /// <summary>
        /// Doubles each single quote so the value stays inside its SQL literal, e.g. O'NEIL becomes
        /// O''NEIL; null passes through as null.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return (value == null) ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// The inner select renames SYSPROCS columns to the names the shared table code expects, so
        /// the caller's filter, which starts with " where", applies to those aliases. PARM_COUNT is
        /// the sum of IN, OUT and INOUT counts. The CASE turns SQL_DATA_ACCESS into one letter, and
        /// any other value yields NULL. Rows are ordered by name, then schema.
        /// </summary>
        private VSCommand GetDbIseriesObject(string filter)
        {
		return GetSQLCommand("SELECT PROCSCHEMA, PROCNAME, SPECIFICNAME, DEFINER," +
				" PARM_COUNT, DETERMINISTIC, LANGUAGE, IMPLEMENTATION, PARM_STYLE, " +
				"CASE CONTAINS_SQL " +
				"WHEN 'NONE' THEN 'N' " +
				"WHEN 'CONTAINS' THEN 'C' " +
				"WHEN 'READS' THEN 'R' " +
				"WHEN 'MODIFIES' THEN 'M' " +
				"END, " +
				"RESULT_SETS, REMARKS FROM (SELECT ROUTINE_SCHEMA AS PROCSCHEMA, ROUTINE_NAME AS PROCNAME, SPECIFIC_NAME AS SPECIFICNAME, ROUTINE_DEFINER AS DEFINER," +
			" IN_PARMS + OUT_PARMS + INOUT_PARMS AS PARM_COUNT, IS_DETERMINISTIC AS DETERMINISTIC, EXTERNAL_LANGUAGE AS LANGUAGE, EXTERNAL_NAME AS IMPLEMENTATION, PARAMETER_STYLE AS PARM_STYLE,"+
			" SQL_DATA_ACCESS AS CONTAINS_SQL, RESULT_SETS, LONG_COMMENT AS REMARKS FROM QSYS2.SYSPROCS) AS TEMP " + filter + 
		" ORDER BY PROCNAME, PROCSCHEMA");
        }

		/// <summary>
		/// Both names must be non-empty, since they form the exact-match filter; an empty value is
		/// traced and rejected with an ArgumentException.
		/// </summary>
		public override VSCommand GetDbObjectDetails(string schemaName, string uniqueName)
		{
			if (schemaName == null || uniqueName == null || schemaName.Length == 0 || uniqueName.Length == 0)
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Provider).TraceError, "ArgumentException: GetDbObjectDetails");
				VsaiDB2Trace.FncData(518, 1, "ArgumentException: GetDbObjectDetails");
				throw new System.ArgumentException("GetDbObjectDetails");
			}
			string sqlcmd = " where RTRIM(PROCSCHEMA) = '" + EscapeSqlLiteral(schemaName) + "' "
				+ "and RTRIM(PROCNAME) = '" + EscapeSqlLiteral(uniqueName) + "'";
			// GetAndExecuteFilterSP only returns the parameter query text; GetSQLCommand wraps
			// that text as the command.
			return GetSQLCommand(GetAndExecuteFilterSP(sqlcmd));
		}

        
        /// <summary>
        /// Same filter handling as GetDbObject, but it returns the parameter query for every
        /// procedure the filter allows.
        /// </summary>
        public override VSCommand GetDbObjectDetails()
        {
            string filter = null;
            if (Filter != null)
                filter = Filter.GetFilterString("PROCSCHEMA", "PROCNAME");
            return GetSQLCommand(GetAndExecuteFilterSP(filter));
        }

		/// <summary>
		/// Returns a DROP SPECIFIC PROCEDURE command, so uniqueName is used as the specific name
		/// here; both parts go through the identifier formatter rather than being joined raw.
		/// </summary>
		public override VSCommand GetDbObjectDrop(string schemaName, string uniqueName)
		{
			if (schemaName == null || uniqueName == null || schemaName.Length == 0 || uniqueName.Length == 0)
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Provider).TraceError, "ArgumentException: GetDbObjectDrop");
				VsaiDB2Trace.FncData(517, 1, "ArgumentException: GetDbObjectDrop");
				throw new System.ArgumentException("GetDbObjectDrop");
			}
			string ddl = "drop specific procedure ";
			// db2 v9 does not allow to drop a newly created Procedure through Server Explorer
			string name1 = SQLIdentifierFormatter.FormatModelIdentifier(schemaName);
			string name2 = SQLIdentifierFormatter.FormatModelIdentifier(uniqueName);
			return GetSQLCommand(ddl + name1 + "." + name2);
		}
		
		#region Retrieve and process the source of an object

        /// <summary>
        /// Builds the parameter-detail query: SYSPARMS is the driving table, so every parameter row
        /// is kept even when the joined procedure, user type or SQLPROCEDURECOLS row is missing,
        /// which leaves those columns NULL. ISBINARYDATA takes the data type that SQLPROCEDURECOLS
        /// reports for the matching parameter name. AS_LOCATOR is shortened to Y or N. Ordering by
        /// SPECIFICNAME and ORDINAL keeps each procedure's parameters together and in declaration
        /// order.
        /// </summary>
        private string GetAndExecuteFilterSP(string filter)
        {
            // A null filter becomes empty, so the query then covers all parameters.
            if (filter == null)
                filter = "";
           
            return "SELECT PROCSCHEMA, PROCNAME, SPECIFICNAME, " +
				"PARMNAME, TYPENAME, UDSCHEMA, UDTYPE, SOURCETYPE, NULLS, " +
				"LENGTH, PRECISION, SCALE, PARM_MODE, " +
				"CASE AS_LOCATOR WHEN 'YES' THEN 'Y' WHEN 'NO' THEN 'N' END, "+
				"CODEPAGE, ORDINAL, ISBINARYDATA "+
                "FROM (SELECT ROUTINE_SCHEMA AS PROCSCHEMA, ROUTINE_NAME AS PROCNAME, PARM.SPECIFIC_NAME AS SPECIFICNAME, " +
                "PARAMETER_NAME AS PARMNAME, PARM.DATA_TYPE AS TYPENAME, USER_DEFINED_TYPE_SCHEMA AS UDSCHEMA, " +
                "DATA_TYPE_NAME AS UDTYPE, SOURCE_TYPE AS SOURCETYPE, PARM.IS_NULLABLE AS NULLS, "+		
				"PARM.CHARACTER_MAXIMUM_LENGTH AS LENGTH, PARM.NUMERIC_PRECISION AS PRECISION, " +        
                "PARM.NUMERIC_SCALE AS SCALE, PARAMETER_MODE AS PARM_MODE, " +
				"AS_LOCATOR, PARM.CCSID AS CODEPAGE, PARM.ORDINAL_POSITION AS ORDINAL, SQLCOLS.DATA_TYPE AS ISBINARYDATA "+

                "FROM QSYS2.SYSPARMS PARM " +

                "LEFT OUTER JOIN QSYS2.SYSPROCS PROC " +
                    "ON (PARM.SPECIFIC_SCHEMA = PROC.SPECIFIC_SCHEMA " +
                    "AND PARM.SPECIFIC_NAME = PROC.SPECIFIC_NAME) "+

                "LEFT OUTER JOIN QSYS2.SYSTYPES TYPES " +
                    "ON (DATA_TYPE_SCHEMA = TYPES.USER_DEFINED_TYPE_SCHEMA " +
                    "AND DATA_TYPE_NAME = TYPES.USER_DEFINED_TYPE_NAME) "+ 

                " LEFT OUTER JOIN SYSIBM.SQLPROCEDURECOLS SQLCOLS ON " +
                " (PARM.SPECIFIC_SCHEMA = SQLCOLS.PROCEDURE_SCHEM AND  "+
                  " PARM.SPECIFIC_NAME = SQLCOLS.PROCEDURE_NAME AND  "+
                  " PARM.PARAMETER_NAME = SQLCOLS.COLUMN_NAME)) "+

                "AS TEMP " + filter + " ORDER BY SPECIFICNAME, ORDINAL ASC";
        }

		#region Drop DDL
		/// <summary>
		/// Emits a DROP and a COMMIT, each followed by the script terminator, which is "@" when no
		/// terminator is configured. With schema S, specific name X and "@", the result is "DROP
		/// SPECIFIC PROCEDURE S.X\r\n@\r\nCOMMIT\r\n@\r\n". The specific name is preferred over the
		/// plain name whenever it is non-empty.
		/// </summary>
		public override String GetDropDDL(IProcedure dbObject)
		{
			string terminator;
			String strDropDDL = "DROP ";
			String schemaName;

			Procedure coreObj = dbObject as Procedure;

			if (!ScriptSettings.TryGetStatementTerminator(out terminator))
				terminator = "@";

			// The dot is added only for a schema with non-blank text, so a missing schema leaves
			// the name unqualified in the SPECIFIC branch.
			schemaName = coreObj.SchemaName;
			if (schemaName != null && schemaName.Trim().Length > 0)
				schemaName += ".";

			if (coreObj.GetSpecificName() != null && coreObj.GetSpecificName().Length > 0)
			{
				strDropDDL += "SPECIFIC PROCEDURE " + schemaName + coreObj.GetSpecificName() +
								"\r\n" + terminator + "\r\nCOMMIT\r\n" + terminator + "\r\n";
			}
			else
			{
				// This branch tests the raw schema length, not trimmed text, before adding it and
				// the dot itself.
				strDropDDL += "PROCEDURE ";
				if (coreObj.SchemaName != null && coreObj.SchemaName.Length > 0)
					strDropDDL += (coreObj.SchemaName + ".");
				strDropDDL += coreObj.Name +
								"\r\n" + terminator + "\r\nCOMMIT\r\n" + terminator + "\r\n";
			}

			return strDropDDL;
		}
		#endregion	

		/// <summary>
		/// Builds the same statements as GetDropDDL, but with DROP and COMMIT commented out so the
		/// script does nothing until a user edits it; the text is then passed through
		/// VSProviderUtil.GenerateDrop.
		/// </summary>
		public override String GetDropSource(IProcedure dbObject)
		{
			string terminator;
			String strDropDDL = "-- Uncomment drop and commit to drop the procedure \r\n\r\n -- DROP ";
			String schemaName;

			Procedure coreObj = dbObject as Procedure;

			if (!ScriptSettings.TryGetStatementTerminator(out terminator))
				terminator = "@";

			schemaName = coreObj.SchemaName;
			if (schemaName != null && schemaName.Trim().Length > 0)
				schemaName += ".";

			if (coreObj.GetSpecificName() != null && coreObj.GetSpecificName().Length > 0)
			{
				strDropDDL += "SPECIFIC PROCEDURE " + schemaName + coreObj.GetSpecificName() +
								"\r\n" + terminator + "\r\n-- COMMIT\r\n" + terminator + "\r\n";
			}
			else
			{
				strDropDDL += "PROCEDURE ";
				if (coreObj.SchemaName != null && coreObj.SchemaName.Length > 0)
					strDropDDL += (coreObj.SchemaName + ".");
				strDropDDL += coreObj.Name +
								"\r\n" + terminator + "\r\n-- COMMIT\r\n" + terminator + "\r\n";
			}

			return VSProviderUtil.GenerateDrop(strDropDDL);
		}
		#endregion

        /// <summary>
        /// Reads the stored routine text from SYSROUTINES by matching uniqueName against
        /// SPECIFIC_NAME and owner against ROUTINE_SCHEMA, with both values escaped.
        /// </summary>
        public override VSCommand GetSourceSQL(String owner, String uniqueName)
        {
            return GetSQLCommand("select ROUTINE_DEFINITION as text from QSYS2.SYSROUTINES" +
                " where SPECIFIC_NAME = '" + EscapeSqlLiteral(uniqueName) +
                "' and ROUTINE_SCHEMA = '" + EscapeSqlLiteral(owner) + "'");
        }

        /// <summary>
        /// Builds the CREATE script in a fixed order: header with signature, RESULT SETS when
        /// non-zero, LANGUAGE SQL, SPECIFIC, WLM ENVIRONMENT, RUN OPTIONS, the routine body, then
        /// any privilege statements. Problems are collected in validationErrors rather than thrown
        /// at once, and they are raised together at the end.
        /// </summary>
        public override String GetCreateDDL(IProcedure dbObject)
        {
            String ddl = "";
            // Cleared here because generateGrantRevokeStatement_ForPrivileges adds to this same
            // field later in the call.
            validationErrors = "";

            // Grab a reference to the underlying storage object
            Procedure coreObj = dbObject as Procedure;
            // The parent connection supplies both the signature formatting and the list of
            // supported data types used below.
            DataConn dataConn = coreObj.Parent as DataConn;

            String owner = coreObj.SchemaName;
            if ((owner != null) && (owner.Trim().Length > 0))
                owner += ".";

            if (!StringUtil.HasValue(coreObj.Name))
                validationErrors += CNLS.loadString("USER_ERROR_PROC_NAME") + "\r\n";

            String nameErrors = "";
            // The signature carries the procedure name; any problems it reports are added to the
            // other validation errors instead of stopping generation.
            String procName = coreObj.GetSignature(dataConn.VsConnInst, out nameErrors);
            if ((nameErrors != null) && (nameErrors.Length > 0))
                validationErrors += nameErrors;

            // Generate CREATE PROCEDURE
            ddl = "CREATE PROCEDURE " + procName + "\r\n";

            // Add dynamic result sets attribute
            if (coreObj.GetResultSetCount() != 0)
                ddl = ddl + " RESULT SETS " + coreObj.GetResultSetCount().ToString() + "\r\n";

            ddl += "LANGUAGE SQL\r\n";

            // A blank specific name is skipped; otherwise it is qualified with the same
            // schema-plus-dot prefix computed above.
            if ((coreObj.GetSpecificName() != null) && (coreObj.GetSpecificName().Trim().Length > 0))
                ddl = ddl + " SPECIFIC " + owner + coreObj.GetSpecificName() + "\r\n";

            if ((coreObj.GetOptions() != null) && (coreObj.GetOptions().GetWlmEnvironment() != null)
                && (coreObj.GetOptions().GetWlmEnvironment().Trim().Length > 0))
                ddl = ddl + "WLM ENVIRONMENT " + coreObj.GetOptions().GetWlmEnvironment() + "\r\n";

            // Generate Run time options
            if ((coreObj.GetOptions() != null) && (coreObj.GetOptions().GetRunOptions() != null)
                && (coreObj.GetOptions().GetRunOptions().Length > 0))
                ddl = ddl + "RUN OPTIONS '" + coreObj.GetOptions().GetRunOptions() + "'\r\n";

            // coreObj.RoutineBody is appended verbatim after the options and is expected to hold the
            // parameter list and body.
            ddl += coreObj.RoutineBody;
            // Returns any GRANT/REVOKE text for the procedure's privileges; on a definition error
            // it also adds to validationErrors and returns the partial text.
            String privDDL = generateGrantRevokeStatement_ForPrivileges(dataConn, coreObj);

            if (StringUtil.HasValue(privDDL))
            {
                // Privileges on procedures with types the server may reject are run with errors off
                bool wrapPrivileges = false;
                // Scans the parameters until the first one that is REAL, FLOAT or not in the
                // connection's supported-type list, compared without regard to case; that one is
                // enough to wrap the privilege statements.
                IEnumerator keys = coreObj.GetParameters().Keys.GetEnumerator();
                while (keys.MoveNext())
                {
                    ProcedureParam param = (ProcedureParam)coreObj.GetParameters()[keys.Current];
                    if (param == null)
                        continue;
                    if (param.TypeName.ToUpper().Equals("REAL") || param.TypeName.ToUpper().Equals("FLOAT"))
                    {
                        wrapPrivileges = true;
                        break;
                    }
                    // The supported-type list is fetched again for each parameter the loop
                    // reaches.
                    string[] supportedTypes = dataConn.VsConnInst.GetSupportedDataTypes().ToArray();
                    bool isSupported = false;
                    for (int l = 0; l < supportedTypes.Length; l++)
                    {
                        if (param.TypeName.ToUpper().Equals(supportedTypes[l].ToString().ToUpper()))
                            isSupported = true;
                    }
                    if (!isSupported)
                    {
                        wrapPrivileges = true;
                        break;
                    }
                }

                // Wrapping happens only when no specific name is set: errors are switched off
                // around the privilege statements and back on afterwards, each marker separated by
                // the core statement separator.
                if (wrapPrivileges && ((coreObj.GetSpecificName() == null) || (coreObj.GetSpecificName().Trim().Length == 0)))
                {
                    ddl = ddl + "\r\n" + Core.StatementSeparator;
                    ddl += "\r\n-- <ScriptOptions errors= \"off\"/>";
                    ddl += privDDL;
                    ddl = ddl + "\r\n" + Core.StatementSeparator;
                    ddl += "\r\n-- <ScriptOptions errors= \"on\"/>";
                    ddl = ddl + "\r\n" + Core.StatementSeparator;
                }
                else
                {
                    ddl += privDDL;
                    ddl = ddl + "\r\n" + Core.StatementSeparator;
                }
            }

			// Any collected error is traced and thrown together with the DDL built so far, so
			// callers can still show the partial script.
			if (validationErrors != null && validationErrors.Length > 0)
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.DDLPROC).TraceError, validationErrors);
				VsaiDB2Trace.FncData(515, 1, validationErrors);
				throw new VSCreateDDLException(validationErrors, ddl);
			}
            return (ddl);
        }

		#region private support functions		
		/// <summary>
		/// Asks the connection's routine privilege provider for the privilege statements; with no
		/// connection or provider it returns an empty string.
		/// </summary>
		protected string generateGrantRevokeStatement_ForPrivileges(DataConn dc, Procedure sp)
		{
			string DDL = "";
			try
			{
				if (dc != null && dc.VsConnInst != null) 
				{
					VSPrivilege priv = dc.VsConnInst.PrivilegeRoutineObjectProvider;
					if(priv != null)
					DDL += priv.GetGrantRevokeStatement(sp.ListOfPrivileges, sp);
				}
			}
			catch (VSCreateDDLException e)
			{
				// A definition error with a message adds a heading and the message to
				// validationErrors and keeps the DDL the exception carries; an error without a
				// message is dropped silently.
				if (e.Message != null && e.Message.Length > 0)
				{
					validationErrors = validationErrors + CNLS.loadString("USER_ERROR_PRIVILEGE_DEF") + "\r\n";
					validationErrors = validationErrors + e.Message + "\r\n";
					DDL += e.DDL;

                    VsaiDB2Trace.FncData(514, 1, e.StackTrace);
				}
			}
			catch (Exception e)
			{
				// Any other failure is only traced, and whatever DDL was built before it is
				// returned.
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.SERVEREXPLORER).TraceError, e.StackTrace);
				VsaiDB2Trace.FncData(514, 2, e.StackTrace);
			}
			return DDL;
		}


		#endregion

        #region PROCEDURE DEBUGGING related functions
        /// <summary>
        /// Procedures here always report version "0".
        /// </summary>
        public override string GetDefaultVersion(IProcedure obj)
        {
            return "0";
        }
        //iSeries debugging enhancements iSeries V10

        /// <summary>
        /// Retrieves the offset of the SQL Body in the procedure text retrieved by getting the syssroutine definition
        /// </summary>
        /// <returns>Offset</returns>

        public override int GetProcedureBodyOffsetForDebugger()
        {
            // The debugger treats the SQL body as starting at offset 1 in the routine text read
            // from SYSROUTINES.
            return 1;
        }

        /// <summary>
        /// get the modified procedure options which are to be dumped in the message pane as a summary message
        /// </summary>
        /// <param name="oldSP">iSP object is it is alteration else pass null</param>
        /// <param name="newSP">iSP object is it is alteration else pass null</param>
        /// <returns>modified/added options</returns>
        public string[] getModifiedSPOptions(Procedure oldSP, Procedure newSP)
        {
            // Both procedures are serialized to XML, and the SP rows under NewDataSet are read
            // into arrays that follow the columnNames order.
            XmlDocument oldDoc = new XmlDocument();
            XmlDocument newDoc = new XmlDocument();
            oldDoc.LoadXml(oldSP.GetXML());
            newDoc.LoadXml(newSP.GetXML());
            string XPath = "/NewDataSet/SP";
            XmlNodeList oldEntries = oldDoc.DocumentElement.SelectNodes(XPath);
            XmlNodeList newEntries = newDoc.DocumentElement.SelectNodes(XPath);
            String[] Oldvalues = getSPOptions(oldEntries);
            String[] Newvalues = getSPOptions(newEntries);
            // Each slot holds the option name when the old and new values differ, and an empty
            // string otherwise, so later code tests a slot with Length > 0.
            String[] modifiedSPOptions = new String[columnNames.Length];
            for (int j = 0; j < columnNames.Length; j++)
            {
                if (!Oldvalues[j].Equals(Newvalues[j]))
                {
                    modifiedSPOptions[j] = columnNames[j];
                }
                else
                {
                    // Index 14 is SQLBody; even when its XML values match, a difference between
                    // the two RoutineBody strings still marks it as modified.
                    if (j == 14)
                    {
                        if (oldSP.RoutineBody.Equals(newSP.RoutineBody))
                        {
                            modifiedSPOptions[j] = "";
                        }
                        else
                        {
                            modifiedSPOptions[j] = columnNames[j];
                        }
                    }
                    else
                    {
                        modifiedSPOptions[j] = "";
                    }
                }
            }
            return modifiedSPOptions;
        }

        /// <summary>
        /// checks if stored procedure ALTER is allowed
        /// </summary>
        /// <param name="sModifiedSPOptions">list of modified option names in Stored Procedure after alteration</param>
        /// <returns>Alteration allowed or not</returns>
        public bool isSPAlterOk(String[] sModifiedSPOptions)
        {
            // Opens the shared connection if it is closed, because the server version is read from
            // it.
            DbConnection conn = DbConnection;
            if (conn.State == System.Data.ConnectionState.Closed)
                conn.Open();
            int version, release;
            version = 0;
            release = 0;
            // For a ServerVersion such as V5R3, version 5 and release 3 fall below 5.4, so ALTER
            // is refused whatever changed.
            UIUtilities.getDBMajorMinorVersion(conn.ServerVersion, out version, out release);

            if ((version < 5) || ((version == 5) && (release < 4)))
                return false;
            
            // ALTER is allowed only if every modified option is flagged optional-to-alter; one
            // changed name, schema or body forces a drop and recreate.
            for (int j = 0; j < columnNames.Length; j++)
            {
                if (sModifiedSPOptions[j].Length <= 0)
                    continue;
                if (!isColNameMemberOptionalToALTER[j])
                    return false;
            }
            return true;
        }      

        /// <summary>
        /// reads the option values of a stored procedure
        /// </summary>
        /// <param name="entries">procedure entries of the procedure's XML</param>
        /// <returns>list of stored procedure option values as an array of string objects</returns>
        private String[] getSPOptions(XmlNodeList entries)
        {
            // If several SP nodes match, each one overwrites the array, so the last node's values
            // win; an element that is missing or empty becomes an empty string.
            XmlNode row = null;
            String nodeValue = null;
            String[] arOptions = new String[columnNames.Length];
            foreach (XmlNode node in entries)
            {
                for (int j = 0; j < columnNames.Length; j++)
                {
                    row = node.SelectSingleNode(columnNames[j]);
                    if (row != null)
                    {
                        nodeValue = row.InnerText;
                        arOptions[j] = "";
                        if (nodeValue != null && nodeValue.Length > 0)
                        {
                            arOptions[j] = nodeValue;
                        }
                    }
                    else
                    {
                        arOptions[j] = "";
                    }
                }
            }
            return arOptions;
        }
        /// <summary>
        /// generates ALTER DDL depending on modification in stored procedure options
        /// </summary>
        /// <param name="sModifiedSPOptions">list of modified option names in Stored Procedure after alteration</param>
        /// <param name="newSP">modified SP object</param>
        /// <param name="oldSP">SP object before alteration</param>
        /// <returns></returns>
        public String getAlterDDL(String[] sModifiedSPOptions, Procedure newSP, Procedure oldSP)
        {
            // Builds ALTER PROCEDURE for the new name. A changed PARM_COUNT (index 4) or COLUMNS
            // (index 13) adds, once, the old parameter types followed by a REPLACE list of the new
            // parameters. RESULT SETS and the debug-mode clause are always appended. The routine
            // body is appended only when a parameter change was found. Any exception is sent to
            // the output pane, and the text built so far is returned.
            String ddl = "";
            try
            {
                String schemaName = newSP.SchemaName;
                String strCommonPart = "";
                String strFollowUpPart = "";
                String procddl = "";
                String strResultSets = "";
                String strDebugMode = "";
                Boolean modFlagActive = false;
                if (schemaName != null && schemaName.Trim().Length > 0) //only a non-blank schema gets the dot, so no stray dot reaches the SQL
                {
                    schemaName = schemaName + ".";
                }
                ddl = "ALTER PROCEDURE " + schemaName + newSP.Name;
                for (int j = 0; j < columnNames.Length; j++)
                {
                    if (sModifiedSPOptions[j].Length <= 0)
                        continue;
                    if (!isColNameMemberOptionalToALTER[j])
                        continue;
                    if ((j != 4) && (j != 13))
                        continue;
                    // Both parts are still empty only on the first qualifying index, so changing
                    // both PARM_COUNT and COLUMNS still adds the parameter section just once.
                    if ((strCommonPart.Length == 0) && (strFollowUpPart.Length == 0))
                    {
                        strCommonPart = generateParamPartOfDDL(oldSP);
                        strFollowUpPart = getBodyPartOfDDL(newSP);
                        procddl = strCommonPart + strFollowUpPart;
                        modFlagActive = true;
                    }
                }
                strResultSets = "\r\n RESULT SETS " + newSP.GetResultSetCount().ToString();
                // A debug-mode value not named in these cases adds no debug clause.
                switch (newSP.DebugModeOption)
                {
                    case Routine.DebugModeOptions.AllowDebugMode:
                        strDebugMode = "\r\n ALLOW DEBUG MODE ";
                        break;

                    case Routine.DebugModeOptions.DisallowDebugMode:
                        strDebugMode = "\r\n DISALLOW DEBUG MODE ";
                        break;

                    case Routine.DebugModeOptions.DisableDebugMode:
                        strDebugMode = "\r\n DISABLE DEBUG MODE ";
                        break;
                }
                ddl = ddl + procddl + strResultSets + strDebugMode;
                if (modFlagActive)
                {
                    ddl = ddl + "\r\n " + newSP.RoutineBody;
                }
            }
            catch (System.Exception ex)
            {
                IBM.Data.Tools.Provider.Package.Common.VSServiceProvider.OutputManagerInst.AddMessage(ex.Message);
            }
            return ddl;
        }  
              

        //display the Modifications on Message Pane

        /// <summary>
        /// displays the modified stored procedure options as a summary message in message pane for the corresponding commit stage action
        /// </summary>
        /// <param name="sModifiedSPOptions"></param>
        /// <param name="oldSP"></param>
        public void updateMessagePane(String[] sModifiedSPOptions, Procedure oldSP)
        {
            // Lists each modified option that cannot be altered, after a localized heading, as the
            // reasons for a drop and recreate; options that ALTER can handle are skipped.
            if (sModifiedSPOptions == null)
            {
                return;
            }

            String summaryMessage = CNLS.loadString("PROC_DROP_MSG", new string[] { "iSeries" }) + "\r\n";
            for (int j = 0; j < columnNames.Length; j++)
            {
                if (sModifiedSPOptions[j].Length <= 0)
                {
                    continue;
                }
                if (isColNameMemberOptionalToALTER[j])
                {
                    continue;
                }
                switch (j)
                {
                    case 0:
                        summaryMessage = summaryMessage + " -" + CNLS.loadString("SUMMARY_PROC_NAME") + "\r\n";
                        break;
                    case 1:
                        summaryMessage = summaryMessage + " -" + CNLS.loadString("SUMMARY_SPECIFIC_NAME") + "\r\n";
                        break;
                    case 2:
                        summaryMessage = summaryMessage + " -" + CNLS.loadString("IDS_PARAM_LIKE_OWNER") + "\r\n";
                        break;
                    case 4:
                        summaryMessage = summaryMessage + " -" + CNLS.loadString("ADDING_REMOVING_PROC_PARAMS") + "\r\n";
                        break;
                    case 11:
                        summaryMessage = summaryMessage + " -" + CNLS.loadString("SP_LISTING_FILE_NAME2") + "\r\n";
                        break;
                    case 12:
                        summaryMessage = summaryMessage + " -" + CNLS.loadString("SP_REFERENCING2") + "\r\n";
                        break;
                    case 13:
                        summaryMessage = summaryMessage + " -" + CNLS.loadString("SP_PARAM_MOD") + "\r\n";
                        break;
                    case 14:
                        summaryMessage = summaryMessage + " -" + CNLS.loadString("SP_SQLBODY_MOD") + "\r\n";
                        break;
                    // Options with no dedicated message are shown by the option name stored in the
                    // modified array.
                    default:
                        summaryMessage = summaryMessage + " -" + sModifiedSPOptions[j] + "\r\n";
                        break;
                }
            }
            if (VSServiceProvider.OutputManagerInst != null)
            {
                VSServiceProvider.OutputManagerInst.AddMessage("\r\n" + summaryMessage);
            }
        }

        #region Edit Data table Functions

        /// <summary>
        /// Builds a parenthesized list of parameter types only. Each GetParameterDDL result has its
        /// mode keyword, name and two more characters removed. For a DDL such as "IN P1 INTEGER",
        /// the prefix length is 2 + 2, and removing 6 characters leaves "INTEGER". Each entry is
        /// followed by " , \r\n    ".
        /// </summary>
        private String generateParamPartOfDDL(Procedure sp)
        {
            IEnumerator iEn = sp.GetParameters().Values.GetEnumerator();
            string strParamDDL = "( " + "\r\n" + "    ";
            string strErrors = "";
            string strType = null;
            while (iEn.MoveNext())
            {
                ProcedureParam spParam = (ProcedureParam)iEn.Current;
                int prefixLength = spParam.Name.Length;
                switch (spParam.Mode)
                {
                    case ProcedureParam.ParamMode.IN:
                    {
                        prefixLength = prefixLength + 2;
                        break;
                    }
                    case ProcedureParam.ParamMode.OUT:
                    {
                        prefixLength = prefixLength + 3;
                        break;
                    }
                    case ProcedureParam.ParamMode.INOUT:
                    {
                        prefixLength = prefixLength + 5;
                        break;
                    }
                }
                strType = spParam.GetParameterDDL(_vsConnection, ref strErrors);
                strType = strType.Remove(0, prefixLength + 2);
                strParamDDL = strParamDDL + strType + " , " + "\r\n" + "    ";
            }
            // With no parameters the text is "( \r\n    "; cutting 6 characters leaves "( ", so
            // the result is "( ) ".
            if (sp.GetParameters().Count <= 0)
            {
                strParamDDL = strParamDDL.Substring(0, (strParamDDL.Length - 6)) + ") ";
                return (strParamDDL);
            }
            // Cutting 8 characters removes the last ", \r\n    " but keeps the space before it,
            // and the list is then closed on a new line.
            strParamDDL = strParamDDL.Substring(0, (strParamDDL.Length - 8)) + "\r\n" + " ) ";
            return (strParamDDL);
        }

        /// <summary>
        /// Builds the REPLACE clause from each parameter's full DDL, mode and name included, using
        /// the same separators and the same 8-character trim as generateParamPartOfDDL; with no
        /// parameters it returns just "\r\n REPLACE".
        /// </summary>
        private String getBodyPartOfDDL(Procedure sp) 
        {
            IEnumerator iEn = sp.GetParameters().Values.GetEnumerator();
            String strReplace = "\r\n" + " REPLACE";
            String strErrors = "";
            if (sp.GetParameters().Count > 0)
            {
                strReplace = strReplace + " ( " + "\r\n" + "    ";
            }
            while (iEn.MoveNext())
            {
                ProcedureParam param = (ProcedureParam)iEn.Current;
                strReplace = strReplace + param.GetParameterDDL(_vsConnection, ref strErrors) + " , " + "\r\n" + "    ";
            }
            if (sp.GetParameters().Count <= 0)
            {
                return (strReplace);
            }
            strReplace = strReplace.Substring(0, (strReplace.Length - 8)) + "\r\n" + " ) ";
            return (strReplace);
        }
        #endregion
        #endregion
    }
}
