/*
 * Builds the SQL text and DDL scripts that a DB2 procedure provider uses for stored procedures,
 * and runs those scripts. It produces catalog queries that list procedures and their parameters,
 * CREATE, ALTER and DROP scripts, and debugger launch calls. Catalog queries wrap a join over
 * SYSIBM.SYSROUTINES in a derived table named TEMP, so a caller's filter can use aliased columns
 * such as PROCSCHEMA. GetCreateDDL and GetAlterDDL reset the inherited validationErrors field, and
 * constructAlterPrivilegesSql can add to it. When errors were collected, those two methods throw
 * VSCreateDDLException carrying the script built so far. ExecuteCreateObject and
 * ExecuteAlterObject run a script and refresh the tree only when no error text comes back.
 */
using System;
using System.Xml;

using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.db2vcxml;

namespace IBM.Data.Tools.Provider.DB2.zSeries
{
	public partial class ProcedureZv9 : ProcedureZ
	{
		public ProcedureZv9(VSConnection vsConnection) : base (vsConnection)
		{
		}

		#region GET SQLs
		/// <summary>
		/// Doubles single quotes so that a value can be placed inside a SQL string literal
		/// </summary>
		private static string EscapeLiteral(string value)
		{
			// A null value passes through unchanged. String concatenation treats null as empty, so
			// a null name becomes the literal '' in the filters below.
			if (value == null)
				return null;
			// Example: AB'C becomes AB''C, which keeps the quote inside the literal instead of
			// ending it.
			return value.Replace("'", "''");
		}

		/// <summary>
		/// Shared by both GetDbObject overloads. The filter is placed after the TEMP alias and
		/// before ORDER BY, so it must be null, empty, or start with " where" and use the outer
		/// column names.
		/// </summary>
		private VSCommand GetProcedureCommand(string filter)
		{
			// The inner query keeps only rows with ROUTINETYPE 'P' and ACTIVE 'Y' or blank. The
			// two LEFT OUTER JOINs keep procedures that have no SYSROUTINES_OPTS or SYSJAVAOPTS
			// row, and leave those columns null. Rows are sorted by PROCNAME, then PROCSCHEMA.
			return base.GetSQLCommand("SELECT  PROCSCHEMA, PROCNAME, SPECIFICNAME, DEFINER, PARM_COUNT, FENCED, LANGUAGE,  IMPLEMENTATION, CREATEDBY, CREATEDTS, CLASS, JAR_SCHEMA, JAR_ID, PARM_STYLE, CONTAINS_SQL, PROGRAM_TYPE, RESULT_SETS, REMARKS, COLLID, WLM_ENVIRONMENT, BUILDSCHEMA, BUILDNAME, BUILDOWNER, PRECOMPILE_OPTS, COMPILE_OPTS, PRELINK_OPTS, LINK_OPTS, BIND_OPTS, JBUILDSCHEMA, JBUILDNAME, JBUILDOWNER, JBIND_OPTS, DEBUG_MODE, DEBUG_MODE_EXT, VERSION, ORIGIN, SPECIFICSCHEMA  ,ASUTIME, ACTIVE, SQLDATAACCESS  ,EXTERNAL_SECURITY, STAYRESIDENT, RUNOPTS  ,BIND_OPTS, BUILDOWNER, BUILDNAME , COMPILE_OPTS, LINK_OPTS, PRECOMPILE_OPTS, PRELINK_OPTS FROM (SELECT PP.SCHEMA AS PROCSCHEMA, PP.NAME AS PROCNAME, SPECIFICNAME, PP.CREATEDBY AS DEFINER, PARM_COUNT, DETERMINISTIC, FENCED, LANGUAGE, EXTERNAL_NAME AS IMPLEMENTATION, CLASS, PP.JARSCHEMA AS JAR_SCHEMA, PP.JAR_ID, PARAMETER_STYLE AS PARM_STYLE, SQL_DATA_ACCESS AS CONTAINS_SQL, CREATEDBY, CREATEDTS, PROGRAM_TYPE, RESULT_SETS, REMARKS, PP.COLLID AS COLLID, WLM_ENVIRONMENT, OPTS.BUILDSCHEMA, OPTS.BUILDNAME, OPTS.BUILDOWNER, PRECOMPILE_OPTS, COMPILE_OPTS, PRELINK_OPTS, LINK_OPTS, OPTS.BIND_OPTS, JJ.BUILDSCHEMA AS JBUILDSCHEMA, JJ.BUILDNAME AS JBUILDNAME, JJ.BUILDOWNER AS JBUILDOWNER, JJ.BIND_OPTS AS JBIND_OPTS, PP.DEBUG_MODE, OPTS.DEBUG_MODE AS DEBUG_MODE_EXT, PP.VERSION, PP.ORIGIN, PP.SCHEMA AS SPECIFICSCHEMA  , PP.ASUTIME, PP.ACTIVE, PP.SQL_DATA_ACCESS AS SQLDATAACCESS ,PP.EXTERNAL_SECURITY, PP.STAYRESIDENT, PP.RUNOPTS FROM SYSIBM.SYSROUTINES PP LEFT OUTER JOIN SYSIBM.SYSROUTINES_OPTS OPTS ON (PP.SCHEMA = OPTS.SCHEMA AND PP.NAME = ROUTINENAME) LEFT OUTER JOIN SYSIBM.SYSJAVAOPTS JJ ON (PP.JARSCHEMA = JJ.JARSCHEMA AND PP.JAR_ID = JJ.JAR_ID)  where ROUTINETYPE = 'P' and (PP.ACTIVE = 'Y' or PP.ACTIVE = '')) AS TEMP " + filter + " ORDER BY PROCNAME, PROCSCHEMA");
		}

		/// <summary>
		/// GetDbObject - the SQL to retrieve all DB2 procedures for a particular schema and procedure name
		/// </summary>
		/// <param name="schemaName"></param>
		/// <param name="uniqueName"></param>
		/// <returns></returns>
		public override VSCommand GetDbObject(string schemaName, string uniqueName)
		{
			// uniqueName is compared with SPECIFICNAME, not PROCNAME. Both values are escaped
			// before they are quoted.
			string filter = " where PROCSCHEMA = '" + EscapeLiteral(schemaName) + "' and SPECIFICNAME = '" + EscapeLiteral(uniqueName) + "'";
			return GetProcedureCommand(filter);
		}

		/// <summary>
		/// Gets the IBM.Data.DB2 command to delete a routine
		/// </summary>
		/// <param name="schemaName">The name of the schema</param>
		/// <param name="uniqueName">The name of the procedure</param>
		/// <returns>The IBM.Data.DB2 command</returns>
		public override VSCommand GetDbObjectDrop(string schemaName, string uniqueName)
		{
			// Both names must be non-null and non-empty. Otherwise the failure is traced and an
			// ArgumentException is thrown before any SQL is built.
			if (schemaName == null || schemaName.Length == 0 || uniqueName == null || uniqueName.Length == 0)
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Commands).TraceError, "ArgumentException: GetDbObjectDrop");
				VsaiDB2Trace.FncData(633, 1, "ArgumentException: GetDbObjectDrop");
				throw new ArgumentException("GetDbObjectDrop");
			}
			string text = "drop procedure ";
			// Both parts go through SQLIdentifierFormatter.FormatModelIdentifier and are joined
			// with a dot, giving drop procedure <schema>.<name>.
			string s = text + SQLIdentifierFormatter.FormatModelIdentifier(schemaName) + "." + SQLIdentifierFormatter.FormatModelIdentifier(uniqueName);
			return GetSQLCommand(s);
		}

		/// <summary>
		/// Gets the command to drop a version of a routine
		/// </summary>
		/// <param name="schemaName">The name of the schema</param>
		/// <param name="uniqueName">The name of the procedure</param>
		/// <param name="versionID">The version to drop</param>
		/// <returns>The IBM.Data.DB2 command</returns>
		public override VSCommand GetDbObjectDrop(string schemaName, string uniqueName, string versionID)
		{
			// Same precondition as the two-argument overload. versionID is not checked.
			if (schemaName == null || schemaName.Length == 0 || uniqueName == null || uniqueName.Length == 0)
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Commands).TraceError, "ArgumentException: GetDbObjectDrop");
				VsaiDB2Trace.FncData(633, 2, "ArgumentException: GetDbObjectDrop");
				throw new ArgumentException("GetDbObjectDrop");
			}

			// Here the schema is used as given, without the identifier formatter. The dot is added
			// only when the schema is not all whitespace.
			string text = schemaName;
			if (text.Trim().Length != 0)
				text += ".";

			// Example: schema S, name P, version V1 gives " ALTER PROCEDURE S.P DROP VERSION V1"
			// plus CRLF.
			string s = " ALTER PROCEDURE " + text + uniqueName + " DROP VERSION " + versionID + "\r\n";
			return GetSQLCommand(s);
		}
		#endregion

		/// <summary>
		/// Generate DROP DDL for a given Procedure
		/// </summary>
		/// <param name="dbObject"></param>
		/// <param name="version"></param>
		/// <returns></returns>
		public override string GetDropSource(IProcedure dbObject, string version)
		{
			// The text ends in "--", so the ALTER statement that follows sits on a commented line.
			// The COMMIT is also commented, and only the terminator lines are left active.
			string sText = "-- Uncomment drop and commit to drop the procedure \r\n\r\n --";
			Procedure procedure = dbObject as Procedure;

			string terminator;
			// Falls back to "@" when the script settings supply no statement terminator.
			if (!ScriptSettings.TryGetStatementTerminator(out terminator))
				terminator = "@";

			//get the schemaName for the ALTER DROP VERSION command
			//if schemaName is set then add a '.'
			string schemaName = procedure.SchemaName;
			// A null or blank schema adds no prefix, because null concatenates as empty text.
			if (schemaName != null && schemaName.Trim().Length != 0)
				schemaName = schemaName + ".";

			// Example with schema S, name P, version V2 and terminator "@": the commented ALTER
			// PROCEDURE S.P DROP VERSION V2 line, then "@", "-- COMMIT" and "@" on separate lines.
			// The result goes through VSProviderUtil.GenerateDrop.
			sText = sText
				+ " ALTER PROCEDURE " + schemaName + procedure.Name +
				" DROP VERSION " + version + "\r\n" +
				terminator + "\r\n-- COMMIT\r\n" +
				terminator + "\r\n";

			return VSProviderUtil.GenerateDrop(sText);
		}

		/// <summary>
		/// Generates the SQL used to retrieve the source of a procedure
		/// </summary>
		/// <param name="owner"> Schema name</param>
		/// <param name="uniqueName"> Procedure name</param>
		/// <param name="version"> Procedure version</param>
		/// <returns> SQL For Get Source</returns>
		public override VSCommand GetSourceSQL(string owner, string uniqueName, string version)
		{
			// A source query is built only for a non-blank version. A null or whitespace version
			// returns null, so callers must handle a missing command.
			if (version != null)
			{
				if (version.Trim().Length > 0)
				{
					// Matches on NAME, SCHEMA and VERSION, with each value escaped, and returns
					// only the TEXT column.
					return GetSQLCommand("select TEXT from SYSIBM.SYSROUTINES where NAME = '" + EscapeLiteral(uniqueName) + "' and SCHEMA = '" + EscapeLiteral(owner) + "' and VERSION = '" + EscapeLiteral(version) + "'");
				}
			}
			return null;
		}

		/// <summary>
		/// Overrides GetDbObject - the SQL to retrieve all DB2 procedures
		/// matching the current filter, or all procedures
		/// </summary>
		/// <returns></returns>
		public override VSCommand GetDbObject()
		{
			// With no Filter set, the filter stays null and every active procedure is listed.
			string filter = null;
			if (Filter != null)
			{
				// The filter is built over the alias names PROCSCHEMA and PROCNAME, which exist
				// only in the TEMP derived table of GetProcedureCommand.
				filter = Filter.GetFilterString("PROCSCHEMA", "PROCNAME");
			}
			return GetProcedureCommand(filter);
		}

		/// <summary>
		/// Generates DDL to create a procedure
		/// </summary>
		/// <param name="dbObject"></param>
		/// <returns></returns>
		public override string GetCreateDDL(IProcedure dbObject)
		{
			//determine name of procedure
			validationErrors = "";
			// validationErrors was just cleared, so errors from an earlier call are not reported
			// again. Errors are collected instead of thrown at once, so the partial script can
			// travel with the final exception.
			Procedure procedure = dbObject as Procedure;

			// The parent DataConn supplies the connection that GetSignature and the privilege
			// provider use.
			DataConn currDataConn = procedure.Parent as DataConn;

			if (!StringUtil.HasValue(procedure.Name))
			{
				validationErrors = validationErrors + CNLS.loadString("USER_ERROR_PROC_NAME") + "\r\n";
			}

			string signatureErrors = "";
			// GetSignature returns the name with its parameter list and reports problems through
			// the out argument. Those problems are appended to the collected errors.
			string procName = procedure.GetSignature(currDataConn.VsConnInst, out signatureErrors);
			if (signatureErrors != null && signatureErrors.Length != 0)
			{
				validationErrors += signatureErrors;
			}

			// Chooses the clause set. The procedure counts as external only when it has options
			// and ProcedureZ.IsExternal holds.
			bool externeel = procedure.GetOptions() != null && ProcedureZ.IsExternal(procedure);
			// Clause order for a native procedure: VERSION, result sets, debug mode, LANGUAGE SQL,
			// WLM, ASUTIME, data access, body. For an external one: result sets, external name,
			// FENCED, LANGUAGE SQL, COLLID, WLM, ASUTIME, data access, run options, stay resident,
			// security, body.
			string sReturn = "CREATE PROCEDURE " + procName + "\r\n";

			if (!externeel)
				sReturn += getCodeForVersion(procedure);
			sReturn += getCodeForResultSets(procedure);
			if (externeel)
				sReturn += getCodeForExternalName(procedure);
			if (externeel)
				sReturn += "FENCED \r\n";
			if (!externeel)
				sReturn += getCodeForDebugMode(procedure);
			sReturn += "LANGUAGE SQL\r\n";
			if (externeel)
				sReturn += getCodeForCollid(procedure);
			sReturn += getCodeForWLMEnv(procedure);
			// The ASUTIME and data-access clauses need options. Data access also needs a non-null
			// GetSqlDataAccess value.
			if (procedure.GetOptions() != null)
				sReturn += getCodeForAsuTimeLimit(procedure);
			if (procedure.GetOptions() != null && procedure.GetOptions().GetSqlDataAccess() != null)
				sReturn += getCodeForSQLDataAccess(procedure);
			if (externeel)
				sReturn += getCodeForRunOptions(procedure);
			if (externeel)
				sReturn += getCodeForStayResident(procedure);
			if (externeel)
				sReturn += getCodeForSecurity(procedure);

			// The routine body ends the CREATE statement, followed by the inherited
			// statementSeparator.
			sReturn = sReturn + procedure.RoutineBody + "\r\n" + statementSeparator + "\r\n";

			// Grant and revoke text is appended after the CREATE. Privilege errors land in
			// validationErrors instead of propagating.
			string privileges = constructAlterPrivilegesSql(currDataConn, procedure);
			if (StringUtil.HasValue(privileges))
				sReturn += privileges;

			// For external procedures, the text from GeneateTheWLMEnvScriptOption comes last,
			// after the privileges.
			if (externeel)
				sReturn += GeneateTheWLMEnvScriptOption(procedure);

			// Any collected error, including name, signature and privilege errors, turns into a
			// VSCreateDDLException that carries the complete script.
			if (validationErrors != null && validationErrors.Length != 0)
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.ProcedureProvider).TraceError, validationErrors);
				VsaiDB2Trace.FncData(632, 1, validationErrors);
				throw new VSCreateDDLException(validationErrors, sReturn);
			}

			VsaiDB2Trace.FncData(632, 2, sReturn);
			return sReturn;
		}

		#region construct DDL for privileges
		/// <summary>
		/// Construct DDL for privileges
		/// </summary>
		/// <param name="currDataConn"></param>
		/// <param name="procedure"></param>
		/// <returns></returns>
		private string constructAlterPrivilegesSql(DataConn currDataConn, Procedure procedure)
		{
			// Stays empty when the connection, its instance or its privilege provider is missing,
			// so callers skip the privilege section.
			string sReturn = "";
			try
			{
				if (currDataConn != null && currDataConn.VsConnInst != null)
				{
					VSPrivilege privilegeProvider = currDataConn.VsConnInst.PrivilegeRoutineObjectProvider;
					if (privilegeProvider != null)
					{
						// Grant and revoke statements come from the procedure's ListOfPrivileges.
						sReturn += privilegeProvider.GetGrantRevokeStatement(procedure.ListOfPrivileges, procedure);
					}
				}
			}
			catch (VSCreateDDLException vsex)
			{
				// A VSCreateDDLException with a message adds a header line and the message to
				// validationErrors, and keeps its partial DDL. The calling method then throws
				// after finishing the rest of the script. An exception with an empty message is
				// dropped.
				if (vsex.Message != null && vsex.Message.Length > 0)
				{
					// check for errors
					validationErrors += CNLS.loadString("USER_ERROR_PRIVILEGE_DEF") + "\r\n";
					validationErrors += vsex.Message + "\r\n";
					sReturn += vsex.DDL;
					VsaiDB2Trace.FncData(631, 1, validationErrors);
				}
			}
			catch (Exception ex)
			{
				// Any other exception is only traced. The method returns whatever was built before
				// it.
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Filters).TraceError, ex.StackTrace);
				VsaiDB2Trace.FncData(631, 2, ex.StackTrace);
			}
			VsaiDB2Trace.FncData(631, 3, sReturn);
			return sReturn;
		}
		#endregion

		#region launch debugger
		/// <summary>
		/// Queries whether the unified debugger can be launched for a procedure
		/// </summary>
		/// <param name="procedureName"></param>
		/// <param name="procedureSchema"></param>
		/// <param name="specificName"></param>
		/// <param name="visible"></param>
		/// <param name="enabled"></param>
		public override void QueryStatusDebug(string procedureName, string procedureSchema, string specificName, out bool visible, out bool enabled)
		{
			bool flag;
			// Both outputs start false, so any early return leaves the debug command hidden and
			// disabled.
			enabled = flag = false;
			visible = flag;

			// Double quotes become spaces and the result is trimmed. Example: a quoted "P1"
			// becomes P1, and A"B becomes A B.
			if (procedureName != null)
				procedureName = procedureName.Replace("\"", " ").Trim();
			if (procedureSchema != null)
				procedureSchema = procedureSchema.Replace("\"", " ").Trim();
			if (specificName != null)
				specificName = specificName.Replace("\"", " ").Trim();

			// The debugger status is queried only when the connection reports UnifiedDebugger
			// support.
			if (!VsConnectionInst.ListOfFeatures.IsFeatureSupported(ProviderFeature.UnifiedDebugger))
				return;

			DebugLaunch.QueryStatusLaunchUnifiedDebugger(this, procedureName, procedureSchema, specificName, out visible, out enabled);
		}

		/// <summary>
		/// Launch the unified debugger for a procedure
		/// </summary>
		/// <param name="procedureName"></param>
		/// <param name="procedureSchema"></param>
		/// <param name="specificName"></param>
		public override void LaunchDebugger(string procedureName, string procedureSchema, string specificName)
		{
			// Same quote stripping as QueryStatusDebug, so both calls see identical names.
			if (procedureName != null)
				procedureName = procedureName.Replace("\"", " ").Trim();
			if (procedureSchema != null)
				procedureSchema = procedureSchema.Replace("\"", " ").Trim();
			if (specificName != null)
				specificName = specificName.Replace("\"", " ").Trim();

			DebugLaunch.LaunchUnifiedDebugger(this, procedureName, procedureSchema, specificName);
		}

		/// <summary>
		/// Launch the unified debugger for a version of a procedure
		/// </summary>
		/// <param name="procedureName"></param>
		/// <param name="procedureSchema"></param>
		/// <param name="specificName"></param>
		/// <param name="version"></param>
		public override void LaunchDebugger(string procedureName, string procedureSchema, string specificName, string version)
		{
			if (procedureName != null)
				procedureName = procedureName.Replace("\"", " ").Trim();
			if (procedureSchema != null)
				procedureSchema = procedureSchema.Replace("\"", " ").Trim();
			if (specificName != null)
				specificName = specificName.Replace("\"", " ").Trim();

			// The version is passed on without normalization.
			DebugLaunch.LaunchUnifiedDebugger(this, procedureName, procedureSchema, specificName, version);
		}
		#endregion

		/// <summary>
		/// override Abstract method required to Execute a create of the object
		/// </summary>
		public override int ExecuteCreateObject(IProcedure dbObject, string sql)
		{
			// Result: 0 when the script returns error text, -1 when updating the tree throws, and
			// otherwise the value from AddNodeToTree.
			int count = 0;

			// The object must be non-null and the SQL non-empty. Otherwise the else branch throws
			// ArgumentException.
			if (null != dbObject && null != sql && sql.Length > 0)
			{
				try
				{
					string stmtSQL = null;
					// The options' wrapper XML, from GetWrapperXml(false), is the body sent along
					// with scripts for external sources.
					zProcedureOptions opts = ((Procedure) dbObject).GetOptions();
					if (opts != null)
						stmtSQL = opts.GetWrapperXml(false);

					XmlDocument body = new XmlDocument();
					// Any exception in this block, including one from parsing the wrapper XML, is
					// rethrown as VSExecuteDDLException by the outer catch.
					body.LoadXml(stmtSQL);
					string sError = null;

					// Two choices combine here. Sources other than EXTERNAL always run through
					// ExecuteScriptNative. EXTERNAL sources run through ExecuteScript with status
					// XML, and its shape depends on whether debug mode is allowed.
					if (((Routine)dbObject).DebugModeOption != Routine.DebugModeOptions.AllowDebugMode)
					{
						// The comparison with "EXTERNAL" ignores case.
						if (string.Compare(opts.GetSourceType(), "EXTERNAL", true) != 0)
						{
							sError = VsConnectionInst.ExecuteScriptNative(sql);
						}
						else
						{
							// Without debug mode, the wrapper XML is placed as text inside a
							// single EDITSQLSTATUS element.
							string resultStr = "<" + CacheElem.EDITSQLSTATUS + ">" + stmtSQL + "</" + CacheElem.EDITSQLSTATUS + ">";
							sError = VsConnectionInst.ExecuteScript(sql, resultStr);
						}
					}
					else
					{
						// With debug mode, the status root holds an EDITSQLERRORS element whose
						// value is "True".
						string rootName = "<" + CacheElem.EDITSQLSTATUS + "><" + CacheElem.EDITSQLERRORS + ">" + bool.TrueString + "</" + CacheElem.EDITSQLERRORS + "></" + CacheElem.EDITSQLSTATUS + ">";

						XmlDocument sqlResultSet = new XmlDocument();
						sqlResultSet.LoadXml(rootName);

						if (string.Compare(opts.GetSourceType(), "EXTERNAL", true) != 0)
						{
							sError = VsConnectionInst.ExecuteScriptNative(sql);
						}
						else
						{
							// ImportNode is required because XmlDocument does not accept a node
							// that belongs to another document. The imported copy of the wrapper
							// root is appended under the status root.
							XmlNode oBody = sqlResultSet.ImportNode(body.DocumentElement, true);
							if (null != oBody)
								sqlResultSet.DocumentElement.AppendChild(oBody);
							sError = VsConnectionInst.ExecuteScript(sql, sqlResultSet.OuterXml);
						}
					}

					// Null or empty error text means success, and only then is the tree updated.
					if (sError == null || sError.Length == 0)
					{
						try
						{
							count = AddNodeToTree();
						}
						catch
						{
							// A tree failure is swallowed and reported as -1, so a statement that
							// already succeeded does not throw.
							count = -1;
							// eat if cannot create tree
						}
					}
				}
				catch (Exception ex)
				{
					throw new VSExecuteDDLException("Could not ExecuteCreateObject", ex);
				}
			}
			else
			{
				throw new ArgumentException("ExecuteCreateObject");
			}
			return count;
		}

		/// <summary>
		///  override Abstract method required to Execute a alter of the object
		/// </summary>
		public override int ExecuteAlterObject(IProcedure oldDbObject, IProcedure newDbObject, string sql)
		{
			// Mirrors ExecuteCreateObject, but the options and debug mode come from newDbObject.
			// Only the two objects are checked, and sql is passed on as given.
			int count = 0;

			if (null != oldDbObject && null != newDbObject)
			{
				try
				{
					string stmtSQL = null;
					// A cast failure here or an XML parse error below surfaces as
					// VSExecuteDDLException.
					zProcedureOptions opts = ((Procedure) newDbObject).GetOptions();
					if (opts != null)
						stmtSQL = opts.GetWrapperXml(false);

					XmlDocument body = new XmlDocument();
					body.LoadXml(stmtSQL);
					string sError = null;

					// Same choice as in ExecuteCreateObject: only EXTERNAL sources get status XML,
					// and debug mode decides its shape.
					if (((Routine)newDbObject).DebugModeOption != Routine.DebugModeOptions.AllowDebugMode)
					{
						if (string.Compare(opts.GetSourceType(), "EXTERNAL", true) != 0)
						{
							sError = VsConnectionInst.ExecuteScriptNative(sql);
						}
						else
						{
							string resultStr = "<" + CacheElem.EDITSQLSTATUS + ">" + stmtSQL + "</" + CacheElem.EDITSQLSTATUS + ">";
							sError = VsConnectionInst.ExecuteScript(sql, resultStr);
						}
					}
					else
					{
						string rootName = "<" + CacheElem.EDITSQLSTATUS + "><" + CacheElem.EDITSQLERRORS + ">" + bool.TrueString + "</" + CacheElem.EDITSQLERRORS + "></" + CacheElem.EDITSQLSTATUS + ">";

						XmlDocument sqlResultSet = new XmlDocument();
						sqlResultSet.LoadXml(rootName);

						if (string.Compare(opts.GetSourceType(), "EXTERNAL", true) != 0)
						{
							sError = VsConnectionInst.ExecuteScriptNative(sql);
						}
						else
						{
							// The node is imported before it is appended, as in
							// ExecuteCreateObject.
							XmlNode oBody = sqlResultSet.ImportNode(body.DocumentElement, true);
							if (null != oBody)
								sqlResultSet.DocumentElement.AppendChild(oBody);
							sError = VsConnectionInst.ExecuteScript(sql, sqlResultSet.OuterXml);
						}
					}

					if (sError == null || sError.Length == 0)
					{
						try
						{
							count = AddNodeToTree();
						}
						catch
						{
							// -1 means the alter ran but the tree node could not be added.
							count = -1;
							// eat if cannot create tree
						}
					}
				}
				catch (Exception ex)
				{
					throw new VSExecuteDDLException("Could not ExecuteAlterObject", ex);
				}
			}
			else
			{
				throw new ArgumentException("ExecuteAlterObject");
			}
			return count;
		}

		#region CODE GENERATION
		public string getCodeForDebugMode(Procedure sp)
		{
			string text = "";
			if (sp == null)
			{
				return "";
			}

			// Only the three listed options produce a clause. Any other value yields an empty
			// string.
			switch (sp.DebugModeOption)
			{
				case Routine.DebugModeOptions.AllowDebugMode:
					text += "ALLOW DEBUG MODE \r\n";
					break;
				case Routine.DebugModeOptions.DisallowDebugMode:
					text += "DISALLOW DEBUG MODE \r\n";
					break;
				case Routine.DebugModeOptions.DisableDebugMode:
					text += "DISABLE DEBUG MODE \r\n";
					break;
			}
			return text;
		}

		public string getCodeForVersion(Procedure sp)
		{
			string text = "";
			if (sp == null)
			{
				return "";
			}
			// Example: version V2 gives " VERSION V2 " plus CRLF. A null or empty version adds
			// nothing.
			if (sp.GetVersion() != null && sp.GetVersion().Length != 0)
			{
				text = text + " VERSION " + sp.GetVersion() + " \r\n";
			}
			return text;
		}

		public string getCodeForCollid(Procedure sp)
		{
			string text = "";
			zProcedureOptions options = sp.GetOptions();
			// A missing or blank collection id leaves the COLLID clause out.
			if (options != null && options.GetCollectionId() != null && options.GetCollectionId().Trim().Length != 0)
			{
				text = text + "COLLID " + options.GetCollectionId() + "\r\n";
			}
			return text;
		}

		public string getCodeForSecurity(Procedure sp)
		{
			string text = "";
			zProcedureOptions options = sp.GetOptions();
			if (options != null && options.GetSecurity() != null && options.GetSecurity().Trim().Length != 0)
			{
				text = text + "SECURITY " + options.GetSecurity() + "\r\n";
			}
			return text;
		}

		public string getCodeForStayResident(Procedure sp)
		{
			string text = "";
			zProcedureOptions options = sp.GetOptions();
			if (options != null)
			{
				// Whenever options exist, the clause is written as either YES or NO, so an
				// external CREATE always states residency.
				if (options.IsStayResident())
					text += " STAY RESIDENT YES\r\n";
				else
					text += " STAY RESIDENT NO \r\n";
			}
			return text;
		}

		public string getCodeForWLMEnv(Procedure sp)
		{
			string result = "";
			bool external = false;
			// External here means the source type matches zProcedureOptions.SourceTypeEXTERNAL,
			// ignoring case.
			if (sp.GetOptions() != null && string.Compare(sp.GetOptions().GetSourceType(), zProcedureOptions.SourceTypeEXTERNAL, true) == 0)
			{
				external = true;
			}

			zProcedureOptions options = sp.GetOptions();
			if (external)
			{
				if (options != null && options.GetWlmEnvironment() != null && options.GetWlmEnvironment().Trim().Length != 0)
				{
					result = result + "WLM ENVIRONMENT " + options.GetWlmEnvironment() + "\r\n";
				}
			}
			else if (sp.DebugModeOption == Routine.DebugModeOptions.AllowDebugMode
				|| sp.DebugModeOption == Routine.DebugModeOptions.DisallowDebugMode)
			{
				if (options != null && options.GetWlmEnvironment() != null && options.GetWlmEnvironment().Trim().Length != 0)
				{
					result = result + "WLM ENVIRONMENT FOR DEBUG MODE " + options.GetWlmEnvironment() + "\r\n";
				}
			}
			return result;
		}

		public string getDropAndRecreateDDL(Procedure oldSP, Procedure newSP)
		{
			string text = "";
			// The drop of the old procedure is placed between ScriptOptions comments that turn
			// errors off and then on, each followed by a separator. The CREATE for the new
			// procedure follows.
			text += "\r\n" + statementSeparator + "\r\n";
			text += "-- <ScriptOptions errors= \"off\"/>";
			text = text + "\r\n" + statementSeparator + "\r\n";
			text += GetDropDDL(oldSP);
			text += "-- <ScriptOptions errors= \"on\"/>";
			text = text + "\r\n" + statementSeparator + "\r\n";
			// GetCreateDDL clears validationErrors, and it may throw VSCreateDDLException out of
			// this method.
			text += GetCreateDDL(newSP);
			return text;
		}

		/// <summary>
		/// Generate Alter DDL for a given Procedure
		/// </summary>
		/// <param name="oldDbObject"></param>
		/// <param name="newDbObject"></param>
		/// <returns></returns>
		public override string GetAlterDDL(IProcedure oldDbObject, IProcedure newDbObject)
		{
			// ddl starts null. Later += calls work because C# concatenation treats null as empty
			// text.
			string ddl = null;
			validationErrors = "";
			string alterDDL = "";
			try
			{
				Procedure newSP = newDbObject as Procedure;
				Procedure oldSP = oldDbObject as Procedure;
				// Returns null before any validation when either object is not a Procedure.
				if (oldSP == null || newSP == null)
				{
					return null;
				}

				DataConn currDataConn = newSP.Parent as DataConn;
				if (!StringUtil.HasValue(newSP.Name))
				{
					validationErrors = validationErrors + CNLS.loadString("USER_ERROR_PROC_NAME") + "\r\n";
				}

				string signatureErrors = "";
				string newSignature = newSP.GetSignature(currDataConn.VsConnInst, out signatureErrors);
				if (signatureErrors != null && signatureErrors.Length != 0)
				{
					validationErrors += signatureErrors;
				}

				// Builds "S.P", or just "P" when the schema is null or blank. This name is used in
				// every ALTER statement below.
				string schemaAndProc = "";
				string sSchemaName = newSP.SchemaName;
				if (sSchemaName != null && sSchemaName.Trim().Length != 0)
				{
					schemaAndProc = schemaAndProc + sSchemaName + ".";
				}
				schemaAndProc += newSP.Name;

				// Adding a version produces only the ADD VERSION text, no drop-and-recreate or
				// alter text; its validation errors are thrown below as on the other paths.
				if (newSP.InvocationMenu == Procedure.InvocationMenus.AddVersion)
				{
					ddl = Get_AddVersionDDL(oldSP, newSP, schemaAndProc, newSignature);
				}

				else if (newSP.IsDefinitionChanged(oldSP))
				{
					ddl += getDropAndRecreateDDL(oldSP, newSP);
				}
				else
				{
					zProcedureOptions oldOptions = oldSP.GetOptions();
					zProcedureOptions newOptions = newSP.GetOptions();

					// The external branch is chosen by the old options' source type. Each option
					// that differs adds its clause. WLM environment is compared ignoring case, and
					// the other options use !=.
					if (string.Compare(oldOptions.GetSourceType(), zProcedureOptions.SourceTypeEXTERNAL, true) == 0)
					{
						string options = "";
						if (oldSP.GetResultSetCount() != newSP.GetResultSetCount() || isSQLBodyDirty(oldSP, newSP))
							options += getCodeForResultSets(newSP);
						if (string.Compare(oldOptions.GetWlmEnvironment(), newOptions.GetWlmEnvironment(), true) != 0)
							options = options + " " + getCodeForWLMEnv(newSP);
						if (oldOptions.GetAsuTimeLimit() != newOptions.GetAsuTimeLimit())
							options += getCodeForAsuTimeLimit(newSP);
						if (oldOptions.GetSqlDataAccess() != newOptions.GetSqlDataAccess())
							options = options + " " + getCodeForSQLDataAccess(newSP);
						if (oldOptions.GetExternalName() != newOptions.GetExternalName())
							options += getCodeForExternalName(newSP);
						if (oldOptions.GetCollectionId() != newOptions.GetCollectionId())
							options += getCodeForCollid(newSP);
						if (oldOptions.GetRunOptions() != newOptions.GetRunOptions())
							options += getCodeForRunOptions(newSP);
						if (oldOptions.IsStayResident() != newOptions.IsStayResident())
							options += getCodeForStayResident(newSP);
						if (oldOptions.GetSecurity() != newOptions.GetSecurity())
							options += getCodeForSecurity(newSP);

						// An ALTER PROCEDURE statement is written only if at least one changed
						// clause was collected.
						if (options != null && options.Trim().Length != 0)
						{
							alterDDL = alterDDL + " ALTER PROCEDURE " + schemaAndProc + " \r\n" + options;
						}

						// A changed body or debug mode also appends, after a separator, the
						// rebuild statement from GetRebuildDDL.
						if (isSQLBodyDirty(oldSP, newSP) || oldSP.DebugModeOption != newSP.DebugModeOption)
						{
							alterDDL = alterDDL + "\r\n" + statementSeparator + "\r\n" + GetRebuildDDL(newSP);
						}

						if (alterDDL != null && alterDDL.Length != 0)
						{
							ddl += alterDDL;
						}
					}
					else
					{
						// A version change, ignoring case, assigns the ADD VERSION script. The
						// ALTER text built below is appended to it.
						if (string.Compare(oldSP.GetVersion(), newSP.GetVersion(), true) != 0)
						{
							ddl = Get_AddVersionDDL(oldSP, newSP, schemaAndProc, newSignature);
						}

						string text2 = "";
						if (oldSP.DebugModeOption != newSP.DebugModeOption)
							text2 += getCodeForDebugMode(newSP);
						if (oldSP.GetResultSetCount() != newSP.GetResultSetCount() || isSQLBodyDirty(oldSP, newSP))
							text2 += getCodeForResultSets(newSP);
						if (string.Compare(oldOptions.GetWlmEnvironment(), newOptions.GetWlmEnvironment(), true) != 0)
							text2 = text2 + " " + getCodeForWLMEnv(newSP);
						if (oldOptions.GetAsuTimeLimit() != newOptions.GetAsuTimeLimit())
							text2 += getCodeForAsuTimeLimit(newSP);
						if (oldOptions.GetSqlDataAccess() != newOptions.GetSqlDataAccess())
							text2 = text2 + " " + getCodeForSQLDataAccess(newSP);

						// Chooses the version clause. A non-active old version is named by the new
						// version number, giving " VERSION V2". Otherwise the text is " ACTIVE
						// VERSION ".
						string text4;
						if (!oldOptions.IsActiveVersion())
							text4 = " VERSION " + newSP.GetVersion();
						else
							text4 = " ACTIVE VERSION ";

						// A changed body produces ALTER ... REPLACE with the parameter list, the
						// changed clauses and the new body. Otherwise clause changes alone give
						// ALTER ... ALTER. Example: only the debug mode changes on the active
						// version of S.P, giving " ALTER PROCEDURE S.P ALTER  ACTIVE VERSION ",
						// the DISALLOW DEBUG MODE line, then the separator.
						if (isSQLBodyDirty(oldSP, newSP))
						{
							ddl = ddl + " ALTER PROCEDURE " + schemaAndProc + " REPLACE " + text4 + "(" + newSP.GetParameterList() + ") \r\n";
							if (text2.Length != 0)
							{
								ddl = ddl + text2 + "\r\n";
							}
							ddl = ddl + newSP.RoutineBody + "\r\n" + statementSeparator + "\r\n";
						}
						else if (text2.Trim().Length != 0)
						{
							ddl = ddl + " ALTER PROCEDURE " + schemaAndProc + " ALTER " + text4 + "\r\n";
							ddl += text2;
							ddl = ddl + "\r\n" + statementSeparator + "\r\n";
						}
					}

					// Privilege changes between the old and new procedure are appended on both the
					// external and native ALTER paths.
					string privileges = constructAlterPrivilegesSql(oldSP, newSP);
					if (privileges != null && privileges.Trim().Length > 0)
					{
						ddl = ddl + "\n\r" + privileges;
					}
				}
			}
			catch (VSCreateDDLException ex)
			{
				// The DDL carried by the exception is kept. Execution then goes on to the
				// validation check.
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.ProcedureProvider).TraceError, ex.StackTrace);
				ddl += ex.DDL;
				VsaiDB2Trace.FncData(630, 1, ex.StackTrace);
			}
			catch (Exception ex)
			{
				// Other exceptions are only traced. The DDL built so far is returned unless
				// validation errors were collected.
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.ProcedureProvider).TraceError, ex.StackTrace);
				VsaiDB2Trace.FncData(630, 2, ex.StackTrace);
			}

			// Collected errors are thrown together with the partial script, in the same way as
			// GetCreateDDL.
			if (validationErrors != null && validationErrors.Length != 0)
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.ProcedureProvider).TraceError, validationErrors);
				VsaiDB2Trace.FncData(630, 3, validationErrors);
				throw new VSCreateDDLException(validationErrors, ddl);
			}

			VsaiDB2Trace.FncData(630, 4, ddl);
			return ddl;
		}

		/// <summary>
		/// Generates the DDL to rebuild a native SQL procedure
		/// </summary>
		private string GetRebuildDDL(Procedure sp)
		{
			string text;
			// Only DisallowDebugMode rebuilds without DEBUG. AllowDebugMode and DisableDebugMode
			// both produce ALTER REBUILD DEBUG PROCEDURE.
			if (sp.DebugModeOption != Routine.DebugModeOptions.DisallowDebugMode)
				text = "ALTER REBUILD DEBUG PROCEDURE ";
			else
				text = "ALTER REBUILD PROCEDURE ";

			// The schema and name are joined with a dot and followed by an empty parameter list.
			text = text + sp.SchemaName + "." + sp.Name + "()\r\n";
			text += " LANGUAGE SQL\r\n";
			text += sp.RoutineBody;
			// The WLM script option text follows the body, as at the end of an external CREATE.
			text += GeneateTheWLMEnvScriptOption(sp);
			return text;
		}

		public string Get_AddVersionDDL(Procedure oldSP, Procedure newSP, string newSP_FullName, string newSignature)
		{
			string text = "";
			string options = "";
			// The debug mode, result sets, WLM and ASUTIME clauses are always asked for, and a
			// clause with nothing to write adds nothing.
			options += getCodeForDebugMode(newSP);
			options += getCodeForResultSets(newSP);
			options += getCodeForWLMEnv(newSP);
			options += getCodeForAsuTimeLimit(newSP);

			// Example: name S.P, version V2, parameter list "IN A INT" gives " ALTER PROCEDURE S.P
			// ADD VERSION V2 (IN A INT) ". The clauses, the body and a separator follow.
			text = text + " ALTER PROCEDURE " + newSP_FullName + " ADD VERSION " + newSP.GetVersion() + " (" + newSP.GetParameterList() + ") \r\n";
			if (options != null && options.Length != 0)
			{
				text += options;
			}
			text = text + newSP.RoutineBody + "\r\n" + statementSeparator + "\r\n";

			// Privilege changes from old to new are appended after the ADD VERSION statement.
			string privileges = constructAlterPrivilegesSql(oldSP, newSP);
			if (privileges != null && privileges.Trim().Length > 0)
			{
				text = text + "\n\r" + privileges;
			}
			return text;
		}

		public override string GetDropDDL(IProcedure dbObject)
		{
			// Unlike GetDropSource, nothing is commented out here, so the DROP and COMMIT run when
			// the script runs.
			string text = "DROP ";
			Procedure sp = dbObject as Procedure;

			string terminator;
			if (!ScriptSettings.TryGetStatementTerminator(out terminator))
				terminator = "@";

			string schemaName = sp.SchemaName;
			if (schemaName != null && schemaName.Trim().Length != 0)
				schemaName += ".";

			// Under the DropVersion menu, the "DROP " start is replaced by an ALTER ... DROP
			// VERSION using the procedure's version. Example with terminator "@": "DROP PROCEDURE
			// S.P", "@", "COMMIT", "@" on separate lines.
			if (sp.InvocationMenu != Procedure.InvocationMenus.DropVersion)
			{
				text = text + "PROCEDURE " + schemaName + sp.Name + "\r\n" + terminator + "\r\nCOMMIT\r\n" + terminator + "\r\n";
			}
			else
			{
				text = " ALTER PROCEDURE " + schemaName + sp.Name + " DROP VERSION " + sp.GetVersion() + "\r\n" + terminator + "\r\nCOMMIT\r\n" + terminator + "\r\n";
			}
			return text;
		}
		#endregion

		#region parameter SQLs
		public override VSCommand GetDbObjectDetails()
		{
			// Uses the same filter columns as the procedure list, so both queries select the same
			// procedures.
			string filter = null;
			if (Filter != null)
			{
				filter = Filter.GetFilterString("PROCSCHEMA", "PROCNAME");
			}
			return GetSQLCommand(GetParameterQuery(filter));
		}

		public override VSCommand GetDbObjectDetails(string schemaName, string uniqueName)
		{
			// Both names are required. Otherwise the failure is traced and an ArgumentException is
			// thrown.
			if (schemaName == null || schemaName.Length == 0 || uniqueName == null || uniqueName.Length == 0)
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.ProcedureParameters).TraceError, "ArgumentException: GetDbObjectDetails");
				VsaiDB2Trace.FncData(629, 1, "ArgumentException: GetDbObjectDetails");
				throw new ArgumentException("GetDbObjectDetails");
			}
			// RTRIM on both columns lets padded catalog values match. Unlike GetDbObject(schema,
			// uniqueName), uniqueName is compared with PROCNAME here.
			string filter = " where RTRIM(PROCSCHEMA) = '" + EscapeLiteral(schemaName) + "' and RTRIM(PROCNAME) = '" + EscapeLiteral(uniqueName) + "'";
			return GetSQLCommand(GetParameterQuery(filter));
		}

		private string GetParameterQuery(string filter)
		{
			// A null filter becomes empty, so all active procedures' parameters are returned.
			if (filter == null)
			{
				filter = "";
			}
			// Parameters join routines on specific name, version and schema, so only parameters of
			// active versions appear. ROWTYPE 'P' maps to IN, 'O' to OUT, and anything else to
			// INOUT. Ordering by SPECIFICNAME and ORDINAL keeps each procedure's parameters
			// together and in position order.
			return "SELECT PROCSCHEMA, PROCNAME, SPECIFICNAME, PARMNAME, TYPENAME, UDSCHEMA, DATATYPEID, SOURCETYPEID, LENGTH, SCALE, PARM_MODE, COLLID, AS_LOCATOR, ENCODING_SCHEME, ROWTYPE, ORDINAL, ISBINARYDATA FROM (SELECT PARMS.SCHEMA AS PROCSCHEMA, PARMS.NAME AS PROCNAME, PARMS.SPECIFICNAME AS SPECIFICNAME, PARMNAME, TYPENAME, TYPESCHEMA AS UDSCHEMA, DATATYPEID, SOURCETYPEID, LENGTH, SCALE, CASE ROWTYPE WHEN 'P' THEN 'IN' WHEN 'O' THEN 'OUT' ELSE 'INOUT' END AS PARM_MODE, ROUT.COLLID AS COLLID, LOCATOR AS AS_LOCATOR, ENCODING_SCHEME, ROWTYPE, ORDINAL, PARMS.SUBTYPE AS ISBINARYDATA FROM SYSIBM.SYSPARMS PARMS, SYSIBM.SYSROUTINES ROUT WHERE ROUT.ROUTINETYPE = 'P' AND ROUT.SPECIFICNAME = PARMS.SPECIFICNAME AND ROUT.VERSION = PARMS.VERSION And (ROUT.ACTIVE = 'Y' or ROUT.ACTIVE='') AND ROUT.SCHEMA = PARMS.SCHEMA ) AS TEMP " + filter + " ORDER BY TEMP.SPECIFICNAME, TEMP.ORDINAL ASC ";
		}

		public override VSCommand GetSetCurrentRoutineVersion(string version)
		{
			// The version is bound through a parameter marker instead of being concatenated into
			// the statement text.
			VSCommand command = VsConnectionInst.CreateCommand("SET CURRENT ROUTINE VERSION = ?");
			VSParameter parameter = command.CreateParameter();
			command.DbCommandInst.Parameters.Add(parameter.DbParameterInst);
			// A null version is sent as an empty string.
			parameter.DbParameterInst.Value = (version != null) ? version : "";
			return command;
		}
		#endregion
	}
}
