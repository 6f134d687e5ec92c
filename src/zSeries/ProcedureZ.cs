/*
 * Reads DB2 for z/OS catalog tables to list stored procedures, their parameters, stored source and
 * inactive versions, and builds CREATE, DROP, COMMENT and GRANT scripts from a Procedure model.
 * Catalog reads build SQL text that ends in a derived table aliased TEMP, so callers' conditions
 * and filters can use its column aliases such as PROCSCHEMA and PROCNAME. String values are placed
 * in that text through escapeSqlLiteral. CREATE text is put together from small getCodeFor*
 * helpers in a fixed clause order, and validation problems collected in the validationErrors field
 * along the way turn into a VSCreateDDLException at the end. Execution sends the script together
 * with an XML option set, and the debugger level is fetched once through a stored procedure call,
 * then cached in the debuggerLevel field.
 */
using System;
using System.Xml;

using IBM.Data.Tools;
using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.db2vcxml;

using IBM.Data.DB2;

namespace IBM.Data.Tools.Provider.DB2.zSeries
{
	/// <summary>
	/// Stored procedure support for DB2 on z/OS.
	/// </summary>
	public class ProcedureZ: VSProcDB2
	{
		/// <summary>
		/// Sets PROCNAME as the name column, which matches the alias the catalog queries here give
		/// to SYSROUTINES.NAME, and creates the z/OS parameter property object that
		/// CreateUIParamPropertyInst also recreates.
		/// </summary>
		public ProcedureZ(VSConnection vsConnection) : base(vsConnection)
		{
			NameColumnName = "PROCNAME";
			UIParamPropertiesInst = new SPPARAMOS390Properties(VsConnectionInst);
		}
		public override void CreateUIParamPropertyInst()
		{
			UIParamPropertiesInst = new SPPARAMOS390Properties(VsConnectionInst);
		}
		public override VSCommand GetDbObject(string schemaName, string uniqueName)
		{
			// Matches on SPECIFICNAME here, while the details overload below matches PROCNAME.
			// RTRIM on the column side means trailing blanks in the stored values are ignored, but
			// the arguments themselves are not trimmed.
			string condition = $" where RTRIM(PROCSCHEMA) = '{escapeSqlLiteral(schemaName)}' and RTRIM(SPECIFICNAME) = '{escapeSqlLiteral(uniqueName)}'";
			return getProcedureCommand(condition);
		}
		private VSCommand getProcedureCommand(string condition)
		{
			// The LEFT OUTER JOINs keep procedures that have no SYSROUTINES_OPTS or SYSJAVAOPTS
			// row, and give them null build and bind columns. ROUTINETYPE = 'P' limits the result
			// to procedures. The condition is placed after the TEMP alias, so it must bring its
			// own leading " where" and refer to the outer column names.
			string sqlText = $@"SELECT PROCSCHEMA, PROCNAME, SPECIFICNAME, DEFINER, PARM_COUNT, FENCED, LANGUAGE, IMPLEMENTATION, CLASS, JAR_SCHEMA, JAR_ID, PARM_STYLE, CONTAINS_SQL, PROGRAM_TYPE, RESULT_SETS, REMARKS, COLLID, WLM_ENVIRONMENT, BUILDSCHEMA, BUILDNAME, BUILDOWNER, PRECOMPILE_OPTS, COMPILE_OPTS, PRELINK_OPTS, LINK_OPTS, BIND_OPTS, DEBUG_MODE, SPECIFICSCHEMA, JBUILDSCHEMA, JBUILDNAME, JBUILDOWNER, JBIND_OPTS, ASUTIME, SQLDATAACCESS ,EXTERNAL_SECURITY, STAYRESIDENT, RUNOPTS FROM (SELECT PP.SCHEMA AS PROCSCHEMA, PP.NAME AS PROCNAME, SPECIFICNAME, PP.CREATEDBY AS DEFINER, PARM_COUNT, DETERMINISTIC, FENCED, LANGUAGE, EXTERNAL_NAME AS IMPLEMENTATION, CLASS, PP.JARSCHEMA AS JAR_SCHEMA, PP.JAR_ID, PARAMETER_STYLE AS PARM_STYLE, SQL_DATA_ACCESS AS CONTAINS_SQL, PROGRAM_TYPE, RESULT_SETS, REMARKS, PP.COLLID AS COLLID, WLM_ENVIRONMENT, OPTS.BUILDSCHEMA, OPTS.BUILDNAME, OPTS.BUILDOWNER, PRECOMPILE_OPTS, OPTS.DEBUG_MODE AS DEBUG_MODE, PP.SCHEMA AS SPECIFICSCHEMA, COMPILE_OPTS, PRELINK_OPTS, LINK_OPTS, OPTS.BIND_OPTS, JJ.BUILDSCHEMA AS JBUILDSCHEMA, JJ.BUILDNAME AS JBUILDNAME, JJ.BUILDOWNER AS JBUILDOWNER, JJ.BIND_OPTS AS JBIND_OPTS  , PP.ASUTIME, SQL_DATA_ACCESS AS SQLDATAACCESS ,PP.EXTERNAL_SECURITY, PP.STAYRESIDENT, PP.RUNOPTS FROM SYSIBM.SYSROUTINES PP LEFT OUTER JOIN SYSIBM.SYSROUTINES_OPTS OPTS ON (PP.SCHEMA = OPTS.SCHEMA AND PP.NAME = ROUTINENAME) LEFT OUTER JOIN SYSIBM.SYSJAVAOPTS JJ ON (PP.JARSCHEMA = JJ.JARSCHEMA AND PP.JAR_ID = JJ.JAR_ID)  where ROUTINETYPE = 'P') AS TEMP {condition} ORDER BY PROCNAME, PROCSCHEMA";
			return GetSQLCommand(sqlText);
		}

		public override VSCommand GetDbObject()
		{
			// When Filter is null, filterString is null, and C# interpolation turns null into an
			// empty string, so the query lists every procedure.
			string filterString = Filter?.GetFilterString("PROCSCHEMA", "PROCNAME");
			// Selects a shorter column list than getProcedureCommand and exposes the options debug
			// mode as DEBUG_MODE_EXT instead of DEBUG_MODE.
			string sqlText = $@"SELECT PROCSCHEMA, PROCNAME, SPECIFICNAME, DEFINER, PARM_COUNT, FENCED, LANGUAGE, CLASS, JAR_SCHEMA, JAR_ID, PARM_STYLE, CONTAINS_SQL, PROGRAM_TYPE, RESULT_SETS, REMARKS, COLLID, WLM_ENVIRONMENT, BUILDSCHEMA, BUILDNAME, BUILDOWNER, PRECOMPILE_OPTS, COMPILE_OPTS, PRELINK_OPTS, LINK_OPTS, BIND_OPTS, DEBUG_MODE_EXT,JBUILDSCHEMA, JBUILDNAME, JBUILDOWNER, JBIND_OPTS FROM (SELECT PP.SCHEMA AS PROCSCHEMA, PP.NAME AS PROCNAME, SPECIFICNAME, PP.CREATEDBY AS DEFINER, PARM_COUNT, DETERMINISTIC, FENCED, LANGUAGE, EXTERNAL_NAME AS IMPLEMENTATION, CLASS, PP.JARSCHEMA AS JAR_SCHEMA, PP.JAR_ID, PARAMETER_STYLE AS PARM_STYLE, SQL_DATA_ACCESS AS CONTAINS_SQL, PROGRAM_TYPE, RESULT_SETS, REMARKS, PP.COLLID AS COLLID, WLM_ENVIRONMENT, OPTS.BUILDSCHEMA, OPTS.BUILDNAME, OPTS.BUILDOWNER, PRECOMPILE_OPTS, COMPILE_OPTS, PRELINK_OPTS, LINK_OPTS, OPTS.BIND_OPTS, OPTS.DEBUG_MODE AS DEBUG_MODE_EXT,JJ.BUILDSCHEMA AS JBUILDSCHEMA, JJ.BUILDNAME AS JBUILDNAME, JJ.BUILDOWNER AS JBUILDOWNER, JJ.BIND_OPTS AS JBIND_OPTS FROM SYSIBM.SYSROUTINES PP LEFT OUTER JOIN SYSIBM.SYSROUTINES_OPTS OPTS ON (PP.SCHEMA = OPTS.SCHEMA AND PP.NAME = ROUTINENAME) LEFT OUTER JOIN SYSIBM.SYSJAVAOPTS JJ ON (PP.JARSCHEMA = JJ.JARSCHEMA AND PP.JAR_ID = JJ.JAR_ID)  where ROUTINETYPE = 'P') AS TEMP {filterString} ORDER BY PROCNAME, PROCSCHEMA";
			return GetSQLCommand(sqlText);
		}

		public override VSCommand GetDbObjectDetails()
		{
			// With no filter, prepareDetailsSql gets null and returns parameters for every
			// procedure.
			string filterString = Filter?.GetFilterString("PROCSCHEMA", "PROCNAME");

			return GetSQLCommand(prepareDetailsSql(filterString));
		}

		public override VSCommand GetDbObjectDetails(string schemaName, string uniqueName)
		{
			// Each of the four checks below rejects a null or empty argument with the same trace
			// and the same ArgumentException, before any SQL is built.
			string condition;
			if (schemaName == null)
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Proc).TraceError, "ArgumentException: GetDbObjectDetails");
				VsaiDB2Trace.FncData(628, 1, "ArgumentException: GetDbObjectDetails");
				throw new ArgumentException("GetDbObjectDetails");
			}
			if (schemaName.Length == 0)
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Proc).TraceError, "ArgumentException: GetDbObjectDetails");
				VsaiDB2Trace.FncData(628, 1, "ArgumentException: GetDbObjectDetails");
				throw new ArgumentException("GetDbObjectDetails");
			}
			if (uniqueName == null)
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Proc).TraceError, "ArgumentException: GetDbObjectDetails");
				VsaiDB2Trace.FncData(628, 1, "ArgumentException: GetDbObjectDetails");
				throw new ArgumentException("GetDbObjectDetails");
			}
			if (uniqueName.Length == 0)
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Proc).TraceError, "ArgumentException: GetDbObjectDetails");
				VsaiDB2Trace.FncData(628, 1, "ArgumentException: GetDbObjectDetails");
				throw new ArgumentException("GetDbObjectDetails");
			}
			condition = String.Concat(" where RTRIM(PROCSCHEMA) = '", escapeSqlLiteral(schemaName), "' and RTRIM(PROCNAME) = '", escapeSqlLiteral(uniqueName), "'");
			// The details SQL is built twice, once for the trace record and once for the command,
			// and both calls give the same text.
			VsaiDB2Trace.FncData(628, 2, prepareDetailsSql(condition));
			return GetSQLCommand(prepareDetailsSql(condition));
		}

		private string prepareDetailsSql(string condition)
		{
			// A null condition becomes empty, which leaves the query without a WHERE clause after
			// TEMP.
			if (condition == null)
				condition = "";

			// ROWTYPE 'P' maps to IN and 'O' to OUT, and any other value is reported as INOUT.
			// Sorting by SPECIFICNAME and then ORDINAL keeps each procedure's parameters together
			// and in declaration order.
			return "SELECT PROCSCHEMA, PROCNAME, SPECIFICNAME, PARMNAME, TYPENAME, UDSCHEMA, DATATYPEID, SOURCETYPEID, LENGTH, SCALE, PARM_MODE, COLLID, AS_LOCATOR, ENCODING_SCHEME, ROWTYPE, ORDINAL, ISBINARYDATA FROM (SELECT PARMS.SCHEMA AS PROCSCHEMA, PARMS.NAME AS PROCNAME, PARMS.SPECIFICNAME AS SPECIFICNAME, PARMNAME, TYPENAME, TYPESCHEMA AS UDSCHEMA, DATATYPEID, SOURCETYPEID, LENGTH, SCALE, CASE ROWTYPE WHEN 'P' THEN 'IN' WHEN 'O' THEN 'OUT' ELSE 'INOUT' END AS PARM_MODE, ROUT.COLLID AS COLLID, LOCATOR AS AS_LOCATOR, ENCODING_SCHEME, ROWTYPE, ORDINAL, PARMS.SUBTYPE AS ISBINARYDATA FROM SYSIBM.SYSPARMS PARMS, SYSIBM.SYSROUTINES ROUT WHERE ROUT.ROUTINETYPE = 'P' AND ROUT.SPECIFICNAME = PARMS.SPECIFICNAME AND ROUT.SCHEMA = PARMS.SCHEMA ) AS TEMP " + condition + " ORDER BY TEMP.SPECIFICNAME, TEMP.ORDINAL ASC ";
		}

		/// <summary>
		/// Doubles every single quote so a value can sit inside a SQL string literal, for example
		/// O'Brien becomes O''Brien. A null value comes back null.
		/// </summary>
		private static string escapeSqlLiteral(string value)
		{
			if (value == null)
				return null;
			return value.Replace("'", "''");
		}

		protected override void customizeVSDataTableDetails(ref System.Data.DataTable dt)
		{
			if (dt == null)
				throw new ArgumentException("customizeVSDataTable");
			// The base columns are added first and then the three z/OS detail columns are
			// appended.
			base.customizeVSDataTableDetails(ref dt);
			VSProc.addVSDataTableItem(dt, "ORDINAL");
			VSProc.addVSDataTableItem(dt, "MODULENAME");
			VSProc.addVSDataTableItem(dt, "ARRAY_LENGTH");
		}

		public override string GetCreateDDL(IProcedure dbObject)
		{
			// validationErrors is reset before anything else, because generateGrant also appends
			// to it during this call. Without the reset, errors from an earlier call would carry
			// over and throw again.
			validationErrors = "";
			string completeSql;

			// Requires a Procedure whose Parent is a DataConn. Otherwise sp or conn is null and
			// the member access below throws.
			Procedure sp = dbObject as Procedure;
			DataConn conn = sp.Parent as DataConn;
			if (!StringUtil.HasValue(sp.Name))
			{
				validationErrors += CNLS.loadString("USER_ERROR_PROC_NAME") + "\r\n";
			}
			string nameErrors = "";
			// GetSignature supplies the qualified name and parameter list after CREATE PROCEDURE,
			// and any problems it finds with the name are collected into validationErrors.
			string setSchema = sp.GetSignature(conn.VsConnInst, out nameErrors);
			if (nameErrors != null)
			{
				if (nameErrors.Length != 0)
				{
					validationErrors += nameErrors;
				}
			}

			// Clauses are appended in a fixed order: signature, RESULT SETS, EXTERNAL NAME,
			// LANGUAGE SQL, COLLID, WLM ENVIRONMENT, ASUTIME, data access, RUN OPTIONS, STAY
			// RESIDENT, SECURITY, then the routine body. LANGUAGE SQL is emitted in every case.
			completeSql = "CREATE PROCEDURE " + setSchema + "\r\n";
			completeSql += getCodeForResultSets(sp);
			completeSql += getCodeForExternalName(sp);
			completeSql += " LANGUAGE SQL\r\n";
			// A blank or missing collection id produces NO COLLID. Any other value is emitted
			// unquoted, as in " COLLID MYCOLL".
			if (sp.GetOptions() != null && sp.GetOptions().GetCollectionId() != null && sp.GetOptions().GetCollectionId().Trim().Length != 0)
			{
				completeSql += " COLLID " + sp.GetOptions().GetCollectionId() + "\r\n";
			}
			else
			{
				completeSql += " NO COLLID \r\n";
			}
			// WLM ENVIRONMENT is omitted when the value is null or only blanks.
			if (sp.GetOptions() != null && sp.GetOptions().GetWlmEnvironment() != null && sp.GetOptions().GetWlmEnvironment().Trim().Length != 0)
			{
				completeSql += " WLM ENVIRONMENT " + sp.GetOptions().GetWlmEnvironment() + "\r\n";
			}
			if (sp.GetOptions() != null)
			{
				completeSql += getCodeForAsuTimeLimit(sp);
			}
			if (sp.GetOptions() != null && sp.GetOptions().GetSqlDataAccess() != null)
			{
				completeSql += getCodeForSQLDataAccess(sp);
			}
			completeSql += getCodeForRunOptions(sp);
			completeSql += getCodeForStayResident(sp);
			completeSql += getCodeForSecurity(sp);
			// The ScriptOptions block and the grant statements come after the routine body. That
			// places them after the CREATE statement in the generated script.
			completeSql += sp.RoutineBody;
			//Generate the wlm env option
			completeSql += GeneateTheWLMEnvScriptOption(sp);

			//Grant privilege
			string grantStmts = generateGrant(conn, sp);
			// The grant text is added only when StringUtil.HasValue accepts it.
			if (StringUtil.HasValue(grantStmts))
			{
				completeSql += grantStmts;
			}

			// The exception carries completeSql, so a caller can still show the generated text
			// alongside the errors.
			if (validationErrors != null && validationErrors.Length != 0)
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.DDL).TraceError, validationErrors);
				VsaiDB2Trace.FncData(627, 1, validationErrors);
				throw new VSCreateDDLException(validationErrors, completeSql);
			}

			VsaiDB2Trace.FncData(627, 2, completeSql);
			return completeSql;
		}


		/// <summary>
		/// Emits a statement separator, a "-- &lt;ScriptOptions WLMRefresh=... /&gt;" line and
		/// another separator whenever options exist, even when the WLM environment is blank. A null
		/// environment gives WLMRefresh="".
		/// </summary>
		public string GeneateTheWLMEnvScriptOption(Procedure sp)
		{
			string completeSql = "";
			if (sp == null)
				return "";
			if (sp.GetOptions() == null)
				return "";

			completeSql = $"\r\n{statementSeparator}\r\n-- <ScriptOptions WLMRefresh=\"{sp.GetOptions().GetWlmEnvironment()}\" />\r\n{statementSeparator}";
			return completeSql;
		}

		/// <summary>
		/// Returns an empty string when the connection, its VsConnInst or the privilege provider is
		/// missing.
		/// </summary>
		private string generateGrant(DataConn conn, Procedure sp)
		{
			VSPrivilege priv = null;
			string completeSql = "";
			try
			{
				if (conn != null)
					if (conn.VsConnInst != null)
					{
						priv = conn.VsConnInst.PrivilegeRoutineObjectProvider;
						if (priv != null)
							completeSql += priv.GetGrantRevokeStatement(sp.ListOfPrivileges, sp);
					}
			}
			catch (IBM.Data.Tools.Provider.Common.VSCreateDDLException cddle)
			{
				// A VSCreateDDLException with a message adds a localized header and that message
				// to validationErrors, which makes GetCreateDDL throw later. It also keeps the
				// partial DDL carried by the exception. Any other exception is only traced.
				if (cddle.Message != null)
					if (cddle.Message.Length != 0)
					{
						validationErrors = validationErrors + CNLS.loadString("USER_ERROR_PRIVILEGE_DEF") + "\r\n";
						validationErrors = validationErrors + cddle.Message + "\r\n";
						completeSql += cddle.DDL;
						VsaiDB2Trace.FncData(626, 1, validationErrors);
					}
			}
			catch (Exception e)
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.More).TraceError, e.StackTrace);
				VsaiDB2Trace.FncData(626, 2, e.StackTrace);
			}

			VsaiDB2Trace.FncData(626, 3, completeSql);
			return completeSql;
		}



		/// <summary>
		/// Builds GRANT/REVOKE text from the difference between two privilege lists. It does so
		/// only when both lists exist and are non-empty; otherwise it returns an empty string.
		/// </summary>
		private string generateGrant(Procedure destSp, IBM.Data.Tools.IBMObjects.Procedure sourceSp)
		{
			VSPrivilege priv;
			string completeSql = "";
			// If sourceSp has no DataConn parent, conn is null. The resulting exception is caught
			// below, and the method returns an empty string.
			DataConn conn = sourceSp.Parent as DataConn;

			try
			{
				if (destSp.ListOfPrivileges != null)
					if (destSp.ListOfPrivileges.Count > 0)
						if (sourceSp.ListOfPrivileges != null)
							if (sourceSp.ListOfPrivileges.Count > 0)
							{
								priv = conn.VsConnInst.PrivilegeRoutineObjectProvider;
								if (priv != null)
									completeSql += priv.GetGrantRevokeStatement(destSp.ListOfPrivileges, sourceSp.ListOfPrivileges, sourceSp);
							}
			}
			catch (Exception e)
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.More).TraceError, e.Message);
				VsaiDB2Trace.FncData(625, 1, e.Message);
			}

			VsaiDB2Trace.FncData(625, 2, completeSql);
			return completeSql;
		}

		public override VSCommand GetDbObjectDrop(string schemaName, string uniqueName)
		{
			// Null or empty names are rejected before the drop command is built.
			if (schemaName == null)
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Drop).TraceError, "ArgumentException: GetDbObjectDrop");
				VsaiDB2Trace.FncData(624, 1, "ArgumentException: GetDbObjectDrop");
				throw new ArgumentException("GetDbObjectDrop");
			}
			if (schemaName.Length == 0)
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Drop).TraceError, "ArgumentException: GetDbObjectDrop");
				VsaiDB2Trace.FncData(624, 1, "ArgumentException: GetDbObjectDrop");
				throw new ArgumentException("GetDbObjectDrop");
			}
			if (uniqueName == null)
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Drop).TraceError, "ArgumentException: GetDbObjectDrop");
				VsaiDB2Trace.FncData(624, 1, "ArgumentException: GetDbObjectDrop");
				throw new ArgumentException("GetDbObjectDrop");
			}
			if (uniqueName.Length == 0)
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Drop).TraceError, "ArgumentException: GetDbObjectDrop");
				VsaiDB2Trace.FncData(624, 1, "ArgumentException: GetDbObjectDrop");
				throw new ArgumentException("GetDbObjectDrop");
			}
			string sqlText = "drop procedure ";
			// Both parts go through FormatModelIdentifier, and the result takes the form "drop
			// procedure <schema>.<name>".
			string formattedModelName = SQLIdentifierFormatter.FormatModelIdentifier(schemaName);
			string uniqueModelName = SQLIdentifierFormatter.FormatModelIdentifier(uniqueName);

			return GetSQLCommand(sqlText + formattedModelName + "." + uniqueModelName);
		}

		public override string GetDropDDL(IProcedure dbObject)
		{
			string completeSql = "DROP ";
			Procedure sp = dbObject as Procedure;
			string stmtEnd;
			// Falls back to "@" when no statement terminator is configured.
			if (!IBM.Data.Tools.db2vcxml.ScriptSettings.TryGetStatementTerminator(out stmtEnd))
				stmtEnd = "@";
			string fmtSchemaName = sp.GetQuotedSchemaName();

			// The schema and its dot are added only when the quoted schema is non-blank, so a
			// blank schema gives an unqualified name.
			if (fmtSchemaName == null)
				fmtSchemaName = "";
			else
			{
				if (fmtSchemaName.Trim().Length != 0)
				{
					fmtSchemaName = fmtSchemaName + ".";
				}
			}
			// With schema "S", name P and terminator "@", this gives "DROP PROCEDURE S.P", then
			// "@", then "COMMIT", then "@", each on its own line. The schema part is quoted by
			// GetQuotedSchemaName, while sp.Name is used as it is.
			completeSql = completeSql + @"PROCEDURE " + fmtSchemaName + sp.Name + "\r\n" + stmtEnd + "\r\nCOMMIT\r\n" + stmtEnd + "\r\n";
			return completeSql;
		}

		public override string GetDropSource(IProcedure dbObject)
		{
			// Produces the same statements as GetDropDDL, but with the DROP and the COMMIT
			// prefixed by "-- ", so the script does nothing until they are uncommented.
			string completeSql = "-- Uncomment drop and commit to drop the procedure \r\n\r\n -- DROP ";
			Procedure sp = dbObject as Procedure;
			string stmtEnd;
			if (!IBM.Data.Tools.db2vcxml.ScriptSettings.TryGetStatementTerminator(out stmtEnd))
				stmtEnd = "@";
			string fmtSchemaName = sp.GetQuotedSchemaName();

			if (fmtSchemaName == null)
				fmtSchemaName = "";
			else
			{
				if (fmtSchemaName.Trim().Length != 0)
				{
					fmtSchemaName = fmtSchemaName + ".";
				}
			}
			completeSql = completeSql + @"PROCEDURE " + fmtSchemaName + sp.Name + "\r\n" + stmtEnd + "\r\n-- COMMIT\r\n" + stmtEnd + "\r\n";
			return VSProviderUtil.GenerateDrop(completeSql);
		}

		public override VSCommand GetSourceSQL(string owner, string uniqueName)
		{
			// Rows with SEQNO greater than zero are returned in SEQNO order, so the CREATESTMT
			// pieces come back in the sequence they are stored.
			return GetSQLCommand($"select CREATESTMT as TEXT from SYSIBM.SYSROUTINES_SRC where ROUTINENAME = '{escapeSqlLiteral(uniqueName)}' and SCHEMA = '{escapeSqlLiteral(owner)}' and SEQNO > 0 order by SEQNO");
		}

		public override int ExecuteCreateObject(IProcedure dbObject, string sql)
		{
			int retCode;

			if (dbObject == null)
				throw new ArgumentException("ExecuteCreateObject");
			if (sql == null)
				throw new ArgumentException("ExecuteCreateObject");
			if (sql.Length == 0)
				throw new ArgumentException("ExecuteCreateObject");

			try
			{
				string result = null;
				string csSetXml = null;
				// If the procedure has no options, csSetXml stays null and LoadXml throws. The
				// catch below wraps that in VSExecuteDDLException.
				IBM.Data.Tools.IBMObjects.zProcedureOptions csSet = ((Procedure)dbObject).GetOptions();
				if (csSet != null)
				{
					csSetXml = csSet.GetWrapperXml(false);
				}
				XmlDocument csSetDoc = new XmlDocument();
				// The option XML is parsed on both paths, so malformed option XML fails before the
				// script is executed, even though only the debug path uses the parsed document.
				csSetDoc.LoadXml(csSetXml);
				// Unless the debug mode is AllowDebugMode, the option set is sent as it is. When it is,
				// a DEBUG_SYMBOL=True element is sent first and the option set is imported after
				// it.
				if (((Routine)dbObject).DebugModeOption != Routine.DebugModeOptions.AllowDebugMode)
				{
					string reply = "<" + CacheElem.START_CONSTRAINT_SET + ">" + csSetXml + "</" + CacheElem.START_CONSTRAINT_SET + ">";
					result = VsConnectionInst.ExecuteScript(sql, reply);
				}
				else
				{
					string debugReq = "<" + CacheElem.START_CONSTRAINT_SET + "><" + CacheElem.DEBUG_SYMBOL + ">" + bool.TrueString + "</" + CacheElem.DEBUG_SYMBOL + "></" + CacheElem.START_CONSTRAINT_SET + ">";
					XmlDocument debugRequestDoc = new XmlDocument();
					debugRequestDoc.LoadXml(debugReq);
					// ImportNode is required because XmlDocument does not accept a node that
					// belongs to another document in AppendChild.
					XmlNode node = debugRequestDoc.ImportNode(csSetDoc.DocumentElement, true);
					if (node != null)
						debugRequestDoc.DocumentElement.AppendChild(node);
					result = VsConnectionInst.ExecuteScript(sql, debugRequestDoc.OuterXml);
				}

				// An empty or null reply from ExecuteScript leads to AddNodeToTree, and a failure
				// there returns -1 instead of throwing. Any non-empty reply returns 0 without
				// adding a node.
				if (result == null || result.Length == 0)
				{
					try
					{
						retCode = AddNodeToTree();
					}
					catch
					{
						retCode = -1;
					}
				}
				else
				{
					retCode = 0;
				}

			}
			catch (Exception e)
			{
				throw new VSExecuteDDLException("Could not ExecuteCreateObject", e);
			}

			return retCode;
		}


		/// <summary>
		/// Follows the same steps as ExecuteCreateObject, using the options and debug mode of
		/// newDbObject. The old object is only checked for null, and sql is passed on without being
		/// checked.
		/// </summary>
		public override int ExecuteAlterObject(IProcedure oldDbObject, IProcedure newDbObject, string sql)
		{
			int retCode;
			if (oldDbObject == null)
				throw new ArgumentException("ExecuteAlterObject");
			if (newDbObject == null)
				throw new ArgumentException("ExecuteAlterObject");

			try
			{
				string result = null;
				string csSetXml = null;
				IBM.Data.Tools.IBMObjects.zProcedureOptions csSet = ((Procedure)newDbObject).GetOptions();
				if (csSet != null)
				{
					csSetXml = csSet.GetWrapperXml(false);
				}
				XmlDocument csSetDoc = new XmlDocument();
				csSetDoc.LoadXml(csSetXml);
				if (((Routine)newDbObject).DebugModeOption != Routine.DebugModeOptions.AllowDebugMode)
				{
					string reply = "<" + CacheElem.START_CONSTRAINT_SET + ">" + csSetXml + "</" + CacheElem.START_CONSTRAINT_SET + ">";
					result = VsConnectionInst.ExecuteScript(sql, reply);
				}
				else
				{
					string debugReq = "<" + CacheElem.START_CONSTRAINT_SET + "><" + CacheElem.DEBUG_SYMBOL + ">" + bool.TrueString + "</" + CacheElem.DEBUG_SYMBOL + "></" + CacheElem.START_CONSTRAINT_SET + ">";
					XmlDocument debugRequestDoc = new XmlDocument();
					debugRequestDoc.LoadXml(debugReq);
					XmlNode node = debugRequestDoc.ImportNode(csSetDoc.DocumentElement, true);
					if (node != null)
						debugRequestDoc.DocumentElement.AppendChild(node);
					result = VsConnectionInst.ExecuteScript(sql, debugRequestDoc.OuterXml);
				}
				if (result == null || result.Length == 0)
				{
					try
					{
						retCode = AddNodeToTree();
					}
					catch
					{
						retCode = -1;
					}
				}
				else
				{
					retCode = 0;
				}
			}
			catch (Exception e)
			{
				throw new VSExecuteDDLException("Could not ExecuteAlterObject", e);
			}

			return retCode;
		}

		public override string GetComments(IProcedure dbObject)
		{
			// Starts as null. C# string concatenation treats null as empty, so the result is
			// either null or exactly the generated COMMENT statement.
			string dossComments = null;
			try
			{
				VSTrace.EnterIf(VSTrace.GetTraceSwitch(VSComponent.DDL).TraceInfo);
				VsaiDB2Trace.FncEntry(623);

				IProcedure newSp = dbObject;
				if (newSp == null)
				{
					VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.DDL).TraceError, "Table object is null");
					VsaiDB2Trace.FncData(623, 1, "Table object is null");
					return null;
				}

				string stmtEnd;
				if (!IBM.Data.Tools.db2vcxml.ScriptSettings.TryGetStatementTerminator(out stmtEnd))
					stmtEnd = "@";

				// A comment made only of blanks produces no statement, so the method returns null.
				if (newSp.Comment != null)
					if (newSp.Comment.Trim().Length != 0)
						dossComments += generateCommentOnSp(newSp, stmtEnd);
			}
			catch (Exception e)
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.DDL).TraceError, "Error in code generation for comments");
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.DDL).TraceError, e.Message);
				VsaiDB2Trace.FncData(623, 2, e.StackTrace);
			}

			VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.DDL).TraceError, dossComments);
			VsaiDB2Trace.FncData(623, 3, dossComments);
			return dossComments;
		}

		public override string GetComments(IProcedure oldDbObject, IProcedure newDbObject)
		{
			string dossComments = null;
			try
			{
				string stmtEnd;
				VSTrace.EnterIf(VSTrace.GetTraceSwitch(VSComponent.DDL).TraceInfo);
				VsaiDB2Trace.FncEntry(623);
				IProcedure oldSp = oldDbObject, newSp = newDbObject;

				if (oldSp == null || newSp == null)
				{
					VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.DDL).TraceError, "Procedure object is null ");
					VsaiDB2Trace.FncData(623, 4, "Procedure object is null ");
					return null;
				}

				if (!IBM.Data.Tools.db2vcxml.ScriptSettings.TryGetStatementTerminator(out stmtEnd))
					stmtEnd = "@";

				// A COMMENT statement is produced only when IsPropertyChanged reports a difference
				// between the old and new comment text.
				if (IBM.Data.Tools.Utilities.Common.UIUtilities.IsPropertyChanged(oldSp.Comment, newSp.Comment))
				{
					dossComments += generateCommentOnSp(newSp, stmtEnd);
				}
			}
			catch (Exception e)
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.DDL).TraceError, "Error in code generation for comments");
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.DDL).TraceError, e.Message);
				VsaiDB2Trace.FncData(623, 5, e.StackTrace);
			}

			VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.DDL).TraceError, dossComments);
			VsaiDB2Trace.FncData(623, 6, dossComments);
			return dossComments;
		}

		private string generateCommentOnSp(IProcedure sp, string stmtEnd)
		{
			// Returns null only when both arguments are null. A null sp with a non-null terminator
			// reaches sp.SchemaName and throws.
			if (sp == null && stmtEnd == null)
				return null;

			string dossComments = "";
			// Produces text such as "COMMENT ON PROCEDURE <qualified name> IS '<formatted
			// comment>'" followed by the terminator on its own line.
			dossComments = dossComments + "COMMENT ON PROCEDURE " + IBM.Data.Tools.db2vcmui.nongui.utilities.NameFormatter.FormatQualifiedName(sp.SchemaName, sp.Name, null) + " IS '" + SQLIdentifierFormatter.FormatUserComment(sp.Comment) + "'\r\n" + stmtEnd + "\r\n";

			return dossComments;
		}

		public string getCodeForAsuTimeLimit(Procedure sp)
		{
			string sqlCode = "";
			if (sp == null)
				return "";
			if (sp.GetOptions() == null)
				return "";
			// Any positive limit is emitted, for example 500 gives " ASUTIME LIMIT 500". Zero or a
			// negative value gives " ASUTIME NO LIMIT".
			if (sp.GetOptions().GetAsuTimeLimit() > 0)
				sqlCode = sqlCode + " ASUTIME LIMIT " + sp.GetOptions().GetAsuTimeLimit().ToString() + "\r\n"; 
			else
				sqlCode = sqlCode + " ASUTIME NO LIMIT \r\n"; 
			return sqlCode;
		}
		public string getCodeForSQLDataAccess(Procedure sp)
		{
			string sqlCode = "";
			if (sp == null)
				return "";
			if (sp.GetOptions() == null)
				return sqlCode;
			if (sp.GetOptions().GetSqlDataAccess() == null)
				return sqlCode;
			// The stored value is appended verbatim, with no leading space or keyword added, so it
			// has to hold the complete clause text.
			sqlCode += sp.GetOptions().GetSqlDataAccess() + "\r\n";
			return sqlCode;
		}

		public string getCodeForResultSets(Procedure sp)
		{
			string sqlCode = "";
			if (sp == null)
				return "";
			// Always emitted, including " RESULT SETS 0" when the count is zero.
			sqlCode += " RESULT SETS " + sp.GetResultSetCount().ToString() + "\r\n";
			return sqlCode;
		}

		public string getCodeForExternalName(Procedure sp)
		{
			string sqlCode = "";
			// There is no null check on sp here, so a null sp throws. A null, empty or blank
			// external name produces no clause.
			if (sp.GetOptions() == null)
				return sqlCode;
			if (sp.GetOptions().GetExternalName() == null)
				return sqlCode;
			if (String.IsNullOrEmpty(sp.GetOptions().GetExternalName().Trim()))
				return sqlCode;
			sqlCode += " EXTERNAL NAME " + sp.GetOptions().GetExternalName() + " \r\n";
			return sqlCode;
		}

		public string getCodeForRunOptions(Procedure sp)
		{
			string sqlCode = "";
			if (sp.GetOptions() == null)
				return sqlCode;
			if (sp.GetOptions().GetRunOptions() == null)
				return sqlCode;
			// Only null or empty values are skipped, so a value made only of blanks still yields
			// RUN OPTIONS with that value in single quotes.
			if (String.IsNullOrEmpty(sp.GetOptions().GetRunOptions()))
				return sqlCode;
			sqlCode += " RUN OPTIONS '" + sp.GetOptions().GetRunOptions() + "'\r\n";
			return sqlCode;
		}

		public string getCodeForSecurity(Procedure sp)
		{
			string sqlCode = "";
			if (sp.GetOptions() == null)
				return sqlCode;
			if (sp.GetOptions().GetSecurity() == null)
				return sqlCode;
			// A blank value yields no clause. Any other value is emitted unquoted after SECURITY.
			if (String.IsNullOrEmpty(sp.GetOptions().GetSecurity().Trim()))
				return sqlCode;
			sqlCode += " SECURITY " + sp.GetOptions().GetSecurity() + "\r\n";
			return sqlCode;
		}

		public string getCodeForStayResident(Procedure sp)
		{
			string sqlCode = "";
			if (sp.GetOptions() == null)
			{
				return sqlCode;
			}
			// Whenever options exist, exactly one of STAY RESIDENT YES or STAY RESIDENT NO is
			// emitted.
			if (sp.GetOptions().IsStayResident())
			{
				sqlCode += " STAY RESIDENT YES\r\n";
			}
			else
			{
				sqlCode += " STAY RESIDENT NO \r\n";
			}           
			return sqlCode;
		}

		public override VSCommand GetVersionRoutineCmd(string schemaName, string routineName, string specificName)
		{
			VSTrace.EnterIf(VSTrace.GetTraceSwitch(VSComponent.Drop).TraceInfo);
			VsaiDB2Trace.FncEntry(622);

			// All three names must be non-null and non-empty, and each failure throws the same
			// ArgumentException.
			if (schemaName == null)
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Drop).TraceError, "ArgumentException: GetRunRoutineCmd");
				VsaiDB2Trace.FncData(622, 1, "ArgumentException: GetRunRoutineCmd");
				throw new ArgumentException("GetVersionRoutineCmd");
			}
			if (schemaName.Length == 0)
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Drop).TraceError, "ArgumentException: GetRunRoutineCmd");
				VsaiDB2Trace.FncData(622, 1, "ArgumentException: GetRunRoutineCmd");
				throw new ArgumentException("GetVersionRoutineCmd");
			}
			if (routineName == null)
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Drop).TraceError, "ArgumentException: GetRunRoutineCmd");
				VsaiDB2Trace.FncData(622, 1, "ArgumentException: GetRunRoutineCmd");
				throw new ArgumentException("GetVersionRoutineCmd");
			}
			if (routineName.Length == 0)
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Drop).TraceError, "ArgumentException: GetRunRoutineCmd");
				VsaiDB2Trace.FncData(622, 1, "ArgumentException: GetRunRoutineCmd");
				throw new ArgumentException("GetVersionRoutineCmd");
			}
			if (specificName == null)
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Drop).TraceError, "ArgumentException: GetRunRoutineCmd");
				VsaiDB2Trace.FncData(622, 1, "ArgumentException: GetRunRoutineCmd");
				throw new ArgumentException("GetVersionRoutineCmd");
			}
			if (specificName.Length == 0)
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Drop).TraceError, "ArgumentException: GetRunRoutineCmd");
				VsaiDB2Trace.FncData(622, 1, "ArgumentException: GetRunRoutineCmd");
				throw new ArgumentException("GetVersionRoutineCmd");
			}

			VSCommand cmd=null;
			try
			{
				// Filters on OWNER rather than SCHEMA, and keeps only procedure rows whose ORIGIN
				// and ACTIVE are both 'N'. The command is created directly through CreateCommand,
				// and a failure there is wrapped in VSProviderException.
				cmd = VsConnectionInst.CreateCommand("SELECT  PROCSCHEMA, PROCNAME, SPECIFICNAME, DEFINER, PARM_COUNT, CREATEDBY, CREATEDTS, FENCED, LANGUAGE,  IMPLEMENTATION, CLASS, JAR_SCHEMA, JAR_ID, PARM_STYLE, CONTAINS_SQL, PROGRAM_TYPE, RESULT_SETS, REMARKS, COLLID, WLM_ENVIRONMENT, BUILDSCHEMA, BUILDNAME, BUILDOWNER, PRECOMPILE_OPTS, COMPILE_OPTS, PRELINK_OPTS, LINK_OPTS, BIND_OPTS, JBUILDSCHEMA, JBUILDNAME, JBUILDOWNER, JBIND_OPTS, DEBUG_MODE, VERSION, ORIGIN, SPECIFICSCHEMA  ,ASUTIME, ACTIVE  ,EXTERNAL_SECURITY, STAYRESIDENT, RUNOPTS  ,BIND_OPTS, BUILDOWNER, BUILDNAME , COMPILE_OPTS, LINK_OPTS, PRECOMPILE_OPTS, PRELINK_OPTS FROM " +
					"(SELECT PP.SCHEMA AS PROCSCHEMA, PP.NAME AS PROCNAME, SPECIFICNAME, PP.CREATEDBY AS DEFINER, PARM_COUNT, DETERMINISTIC, FENCED, LANGUAGE, EXTERNAL_NAME AS IMPLEMENTATION, CLASS, PP.JARSCHEMA AS JAR_SCHEMA, PP.JAR_ID, PARAMETER_STYLE AS PARM_STYLE, SQL_DATA_ACCESS AS CONTAINS_SQL, CREATEDBY, CREATEDTS, PROGRAM_TYPE, RESULT_SETS, REMARKS, PP.COLLID AS COLLID, WLM_ENVIRONMENT, OPTS.BUILDSCHEMA, OPTS.BUILDNAME, OPTS.BUILDOWNER, PRECOMPILE_OPTS, COMPILE_OPTS, PRELINK_OPTS, LINK_OPTS, OPTS.BIND_OPTS, JJ.BUILDSCHEMA AS JBUILDSCHEMA, JJ.BUILDNAME AS JBUILDNAME, JJ.BUILDOWNER AS JBUILDOWNER, JJ.BIND_OPTS AS JBIND_OPTS, PP.DEBUG_MODE, PP.VERSION, PP.ORIGIN, PP.SCHEMA AS SPECIFICSCHEMA  , PP.ASUTIME, PP.ACTIVE  ,PP.EXTERNAL_SECURITY, PP.STAYRESIDENT, PP.RUNOPTS FROM SYSIBM.SYSROUTINES PP LEFT OUTER JOIN SYSIBM.SYSROUTINES_OPTS OPTS ON (PP.SCHEMA = OPTS.SCHEMA AND PP.NAME = ROUTINENAME) LEFT OUTER JOIN SYSIBM.SYSJAVAOPTS JJ ON (PP.JARSCHEMA = JJ.JARSCHEMA AND PP.JAR_ID = JJ.JAR_ID)  where owner='" + escapeSqlLiteral(schemaName) + "' and name='" + escapeSqlLiteral(routineName) + "' and routinetype='P' and origin='N' and Active='N') AS TEMP " + " ORDER BY PROCNAME, PROCSCHEMA");
			}
			catch(Exception e)
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Drop).TraceError, "GetRunRoutineCmd failed:"+e.Message);
				VsaiDB2Trace.FncData(622, 1, e.Message);
				throw new VSProviderException("GetRunRoutineCmd failed:",e);
			}
			VsaiDB2Trace.FncData(622, 2, cmd.DbCommandInst.CommandText);
			VSTrace.ExitIf(VSTrace.GetTraceSwitch(VSComponent.Drop).TraceInfo);
			return cmd;
		}

		public override bool SupportsVersion(IProcedure sp)
		{
			// A Procedure supports versions only when its source type is not external. Any other
			// IProcedure is left to the base class.
			if (sp is Procedure)
			{
				return !IsExternal((Procedure)sp);
			}
			else
			{
				return base.SupportsVersion(sp);
			}
		}
		/// <summary>
		/// Compares the options' kind value with zProcedureOptions.SourceTypeEXTERNAL, ignoring case. sp.GetOptions() must not be null.
		/// </summary>
		protected static bool IsExternal(Procedure sp)
		{
			if (string.Compare(sp.GetOptions().GetSourceType(), zProcedureOptions.SourceTypeEXTERNAL, true) == 0)
				return true;
			else
				return false;

		}
		public override string GetDefaultVersion(IProcedure sp)
		{
			if (sp is Procedure)
			{
				// External procedures get an empty default version, and all other procedures use
				// the base class default.
				if (IsExternal((Procedure)sp))
				{
					return "";
				}
			}
			return base.GetDefaultVersion(sp);
		}
		/// <summary>
		/// Calling a stored procedure by specific name is not supported.
		/// </summary>
		/// <returns></returns>
		public override bool SupportsSpecificName()
		{
			return false;
		}



		#region Debug Level
		/// <summary>
		/// Only the first call runs DB2DEBUG.DEBUGGERLEVEL. After a parse that does not throw, the
		/// reply fields are stored in debuggerLevel, and later calls answer from that cache.
		/// </summary>
		public virtual bool CheckDebugLevel(out int rc, out string platform, out string version, out string level, out string build)
		{
			bool ret = false;
			VSCommand debuggerLevelCommand;
			rc = 0;
			platform = "";
			version = "";
			level = "";
			build = "";
			if (debuggerLevel.checked_)
			{
				// On the cached path, rc is left at 0 and the stored code only decides the return
				// value. The other outputs are filled only when the stored code was 0.
				ret = debuggerLevel.rc == 0;
				if (ret)
				{
					platform = debuggerLevel.platform;
					version = debuggerLevel.version;
					level = debuggerLevel.level;
					build = debuggerLevel.build;
				}

				return ret;
			}

			debuggerLevelCommand = buildDebuggerLevelCommand();
			try
			{
				string debuggerLevelReply;
				// Sends an empty request. A DbException or InvalidOperationException returns false
				// without setting checked_, so the next call tries again. Other exceptions, such
				// as XML parse errors, propagate to the caller.
				CallDebuggerLevelCommand(debuggerLevelCommand, "", out debuggerLevelReply);
				parseDebuggerReply(debuggerLevelReply, out rc, out platform, out version, out level, out build);
				debuggerLevel.checked_ = true;
				debuggerLevel.rc = rc;
				debuggerLevel.platform = platform;
				debuggerLevel.version = version;
				debuggerLevel.level = level;
				debuggerLevel.build = build;
				ret = rc == 0;
			}
			catch (System.Data.Common.DbException )
			{
				ret = false;
			}
			catch (System.InvalidOperationException)
			{
				ret = false;
			}
			return ret;
		}
		private void parseDebuggerReply(string debuggerLevelReply, out int rc, out string platform, out string version, out string level, out string build)
		{
			bool result = false;
			rc = 0;
			platform = "";
			version = "";
			level = "";
			build = "";

			XmlDocument doc = new XmlDocument();
			// Clearing XmlResolver stops LoadXml from fetching any external resources that the
			// reply refers to.
			doc.XmlResolver = null;

			// Expects a reply shaped as PSMDReply/Reply with an rc attribute, and a ServerInfo
			// child carrying platform, version, level and build attributes.
			doc.LoadXml(debuggerLevelReply);

			XmlNode rcElem = doc.SelectSingleNode("/PSMDReply/Reply/@rc");
			if (rcElem != null)
			{
				string s = rcElem.Value;
				// When the rc attribute is missing or not an integer, the method returns here with
				// rc at 0 and every string output empty.
				result = Int32.TryParse(s, out rc);
			}
			if (!result)
				return;
			// A non-zero code leaves the ServerInfo fields empty. Each field that is present is
			// then read on its own, and a missing attribute stays an empty string.
			if (rc != 0)
				return;

			XmlNode platformElem = doc.SelectSingleNode("/PSMDReply/Reply/ServerInfo/@platform");
			if (null != platformElem)
			{
				platform = platformElem.Value;
			}

			XmlNode versionElem = doc.SelectSingleNode("/PSMDReply/Reply/ServerInfo/@version");
			if (null != versionElem)
			{
				version = versionElem.Value;
			}

			XmlNode levelElem = doc.SelectSingleNode("/PSMDReply/Reply/ServerInfo/@level");
			if (null != levelElem)
			{
				level = levelElem.Value;
			}

			XmlNode buildElem = doc.SelectSingleNode("/PSMDReply/Reply/ServerInfo/@build");
			if (null != buildElem)
			{
				build = buildElem.Value;
			}

			return;
		}
		protected virtual VSCommand buildDebuggerLevelCommand()
		{
			// The parameter names set below, REQUESTXML and REPLYXML, must match the names
			// CallDebuggerLevelCommand indexes by.
			VSCommand debuggerLevelCommand = this.VsConnectionInst.CreateCommand("DB2DEBUG.DEBUGGERLEVEL");

			debuggerLevelCommand.DbCommandInst.CommandText = "DB2DEBUG.DEBUGGERLEVEL"
;
			debuggerLevelCommand.DbCommandInst.CommandType = System.Data.CommandType.StoredProcedure;

			VSParameter requestParam = debuggerLevelCommand.CreateParameter();
			requestParam.DbParameterInst.ParameterName = "REQUESTXML";
			((DB2Parameter)requestParam.DbParameterInst).DB2Type = DB2Type.VarChar;
			// Both request and reply are VarChar parameters of size 4000.
			requestParam.DbParameterInst.Size = 4000;
			requestParam.DbParameterInst.Direction = System.Data.ParameterDirection.Input;
			requestParam.DbParameterInst.Value = null;
			debuggerLevelCommand.DbCommandInst.Parameters.Add(requestParam.DbParameterInst);


			VSParameter replyParam = debuggerLevelCommand.CreateParameter();
			replyParam.DbParameterInst.ParameterName = "REPLYXML";
			((DB2Parameter)replyParam.DbParameterInst).DB2Type = DB2Type.VarChar;
			replyParam.DbParameterInst.Size = 4000;
			replyParam.DbParameterInst.Direction = System.Data.ParameterDirection.Output;
			replyParam.DbParameterInst.Value = null;
			debuggerLevelCommand.DbCommandInst.Parameters.Add(replyParam.DbParameterInst);
			return debuggerLevelCommand;
		}

		protected virtual void CallDebuggerLevelCommand(VSCommand debuggerLevelCommand, string request, out string reply)
		{
			// The reply parameter is cleared before execution, and after ExecuteNonQuery its
			// output value is cast to string.
			debuggerLevelCommand.DbCommandInst.Parameters["REQUESTXML"].Value = request;
			debuggerLevelCommand.DbCommandInst.Parameters["REPLYXML"].Value = null;
			debuggerLevelCommand.DbCommandInst.ExecuteNonQuery();
			reply = (string)debuggerLevelCommand.DbCommandInst.Parameters["REPLYXML"].Value;
		}
		/// <summary>
		/// Holds the result of the first successful debugger level query. Because checked_ defaults
		/// to false, the first call on each instance always queries the server.
		/// </summary>
		struct debuggerLevelInformation
		{
			public bool checked_;
			public int rc;
			public string platform;
			public string version;
			public string level;
			public string build;
		}
		private debuggerLevelInformation debuggerLevel; 

		#endregion Debug Level
	}
}
