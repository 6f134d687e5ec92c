/*
 * Builds DB2 catalog queries and DDL text for stored procedures, and passes debugger requests on
 * to DebugLaunch. The listing queries get their WHERE clause from Filter and can leave out the
 * SQLJ schema. The single-object queries match on schema and specific name, with quotes doubled by
 * EscapeLiteral. GetCreateDDL builds CREATE PROCEDURE text from a Procedure and adds grant
 * statements from GetPrivilegesDDL. Problems from both are gathered in the validationErrors
 * member, which GetCreateDDL clears first. If any are found, it throws VSCreateDDLException
 * carrying the DDL built so far. The debug methods turn double quotes in names into spaces before
 * passing them on.
 */
using System;
using System.Collections;
using System.Diagnostics;

using IBM.Data.DB2;
using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.db2vcxml;

namespace IBM.Data.Tools.Provider.DB2.LUW
{
	/// <summary>
	/// Represent an stored procedure (for Server) a stored procedure function or a table function (for client).
	/// </summary>
	public class ProcedureLUW : VSProcDB2
	{
		#region Constructors
		/// <summary>
		/// Initialize VSProcDB2 object.
		/// </summary>
		/// <param name="vsConnection">Connection.</param>
		public ProcedureLUW(VSConnection vsConnection) : base(vsConnection)
		{
		}
		#endregion Constructors

		#region Public methods
		/// <summary>
		///  Returns the command to retrieve the source text of a routine.
		/// </summary>
		/// <returns>VSCommand to select information.</returns>
		public override VSCommand GetSourceSQL(string owner, string uniqueName)
		{		

			// The query looks the routine up by specific name, not by routine name, so it finds a
			// single overload. Each value is embedded as a literal with its single quotes doubled,
			// so O'BRIEN is sent as 'O''BRIEN'.
			return this.GetSQLCommand ("select text from syscat.routines where specificname = '" + EscapeLiteral(uniqueName) + "' and routineschema = '" + EscapeLiteral(owner) + "'");
		}

		/// <summary>
		///  Returns the command to retrieve an object.
		/// </summary>
		/// <returns>VSCommand to select table information.</returns>
		public override VSCommand GetDbObject()
		{
			// Without a Filter, sqlWhere stays null, which C# concatenates as empty text, so every
			// procedure is listed.
			string sqlWhere = null;

			// A non-empty filter string must already hold its WHERE keyword, because the exclusion
			// below only appends an AND term to it.
			if (Filter!=null)
				sqlWhere = Filter.GetFilterString("PROCSCHEMA", "PROCNAME");

			if (Filter != null && Filter.ExcludeSystemSchemas == true)
			{
				// The SQLJ exclusion either opens a new WHERE clause or extends the filter clause,
				// so the query never gets two WHERE keywords.
				if(sqlWhere == null || sqlWhere.Length == 0)
					sqlWhere = " where PROCSCHEMA not in 'SQLJ' ";
				else
					sqlWhere += " and PROCSCHEMA not in 'SQLJ'";
			}

			// The inner query left-joins SYSIBM.SYSDEPENDENCIES rows of BTYPE 'K' to expose BNAME
			// as PACKAGENAME, and keeps procedures without such a row with a null package name.
			// The filter applies to the derived table TEMP, so it can refer to PACKAGENAME. Rows
			// are sorted by name, then schema.
			return GetSQLCommand(" SELECT RTRIM(PROCSCHEMA) as PROCSCHEMA, " +
								   "         RTRIM(PROCNAME) as PROCNAME, " +
								   "         SPECIFICNAME, " +
								   "         DEFINER, " +
								   "         parm_count, " +
								   "         FENCED, " +
								   "         LANGUAGE, " +
								   "         CLASS, " +
								   "         JAR_ID, " +
								   "         PARM_STYLE, " +
								   "         CONTAINS_SQL " + 
								   ",        PROGRAM_TYPE, " +
								   "         RESULT_SETS, " +
								   "         REMARKS, " +
								   "         PACKAGENAME " +
								" FROM " +
								   " ( " +
								   " SELECT PROCSCHEMA, " +
								   "        PROCNAME, " +
								   "        SPECIFICNAME, " +
								   "        DEFINER, " +
								   "        PARM_COUNT, " +
								   "        FENCED, " +
								   "        LANGUAGE, " +
								   "        CLASS, " +
								   "        JAR_ID, " +
								   "        PARM_STYLE, " +
								   "        CONTAINS_SQL, " + 
								   "        PROGRAM_TYPE, " +
								   "        RESULT_SETS, " +
								   "        REMARKS, " +
								   "        BNAME AS PACKAGENAME " +
								   " FROM SYSCAT.PROCEDURES PP " +
								   "           LEFT OUTER JOIN " +
								   "      SYSIBM.SYSDEPENDENCIES PD " + 
                                   "           ON (PD.DSCHEMA = PP.PROCSCHEMA AND PD.DNAME = PP.SPECIFICNAME AND PD.BTYPE = 'K') " +
								   " ) AS TEMP " +
								   " " + sqlWhere + " ORDER BY PROCNAME, PROCSCHEMA");
		}

		/// <summary>
		///  Returns the command to retrieve an object.
		/// </summary>
		/// <param name="schemaName">Schema name.</param>
		/// <param name="uniqueName">Routine specific name.</param>
		/// <returns>VSCommand to select information.</returns>
		public override VSCommand GetDbObject (string schemaName, string uniqueName)
		{
			// The catalog columns are right-trimmed before comparison, but the arguments are not,
			// so an argument with trailing blanks finds nothing.
			string sqlWhere = " where RTRIM(PROCSCHEMA) = '" + EscapeLiteral(schemaName) + "' and RTRIM(SPECIFICNAME) = '" + EscapeLiteral(uniqueName) +"'";
			
			// The private overload returns the same columns as the listing query, so the caller
			// can read one row the same way as a listed one.
			return GetDbObject(sqlWhere);
		}

		/// <summary>
		/// sqlWhere must be empty or start with its own WHERE keyword, since it is pasted straight
		/// after the derived table.
		/// </summary>
		private VSCommand GetDbObject(string sqlWhere)
		{
			return GetSQLCommand("" +
								   "SELECT RTRIM(PROCSCHEMA) as PROCSCHEMA, " +
								   "       RTRIM(PROCNAME) as PROCNAME, " +
								   "       SPECIFICNAME, " +
								   "       DEFINER, " +
								   "       parm_count, " +
								   "       FENCED, " +
								   "       LANGUAGE, " +
								   "       CLASS, " +
								   "       JAR_ID, " +
								   "       PARM_STYLE, " +
								   "       CONTAINS_SQL " + 
								   ",      PROGRAM_TYPE, " +
								   "       RESULT_SETS, " +
								   "       REMARKS, " +
								   "       PACKAGENAME " +
								   " FROM " +
								   " ( " +
								   " SELECT PROCSCHEMA, " +
								   "        PROCNAME, " +
								   "        SPECIFICNAME, " +
								   "        DEFINER, " +
								   "        PARM_COUNT, " +
								   "        FENCED, " +
								   "        LANGUAGE, " +
								   "        CLASS, " +
								   "        JAR_ID, " +
								   "        PARM_STYLE, " +
								   "        CONTAINS_SQL, " +
								   "        PROGRAM_TYPE, " +
								   "        RESULT_SETS, " +
								   "        REMARKS," +
								   "        BNAME AS PACKAGENAME " +
								   " FROM SYSCAT.PROCEDURES PP " +
								   "           LEFT OUTER JOIN " +
								   "      SYSIBM.SYSDEPENDENCIES PD " + 
                                   "           ON (PD.DSCHEMA = PP.PROCSCHEMA AND PD.DNAME = PP.SPECIFICNAME AND PD.BTYPE = 'K') " +
								   " ) AS TEMP " +
								   " " + sqlWhere + " ORDER BY PROCNAME, PROCSCHEMA");		
		}

		/// <summary>
		///  Returns the command to retrieve detail information of an object.
		/// </summary>
		/// <param name="schemaName">Schema name.</param>
		/// <param name="uniqueName">Routine specific name.</param>
		/// <returns>VSCommand to select table information.</returns>
		public override VSCommand GetDbObjectDetails(string schemaName, string uniqueName)
		{
			// Null or empty names throw an ArgumentException after tracing. The single-object
			// GetDbObject overload has no such check.
			if (schemaName == null || schemaName.Length == 0 || uniqueName == null || uniqueName.Length == 0)
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.DB2VSPROVIDER).TraceError, "ArgumentException: GetDbObjectDetails");
				VsaiDB2Trace.FncData(577, 1, "ArgumentException: GetDbObjectDetails");
				throw new ArgumentException("GetDbObjectDetails");
			}
		 
			string sqlWhere = " where RTRIM(PROCSCHEMA) = '" + EscapeLiteral(schemaName)  + "' and RTRIM(SPECIFICNAME) = '" + EscapeLiteral(uniqueName) +"'";
			
			return GetSQLCommand(GetDbObjDetailsCommand(sqlWhere));
		}

		/// <summary>
		///  Returns the command to retrieve detail information of tobject.
		/// </summary>
		/// <returns>VSCommand to select detail information.</returns>
		public override VSCommand GetDbObjectDetails()
		{
			// Uses the same filter logic as GetDbObject(), so the detail rows cover the same
			// procedures as the listing.
			string sqlWhere = null;
			
			if (Filter!=null)
				sqlWhere = Filter.GetFilterString("PROCSCHEMA", "PROCNAME");

			if (Filter != null && Filter.ExcludeSystemSchemas == true)
			{
				if(sqlWhere == null || sqlWhere.Length == 0)
					sqlWhere = " where PROCSCHEMA not in 'SQLJ' ";
				else
					sqlWhere += " and PROCSCHEMA not in 'SQLJ'";
			}

			return GetSQLCommand(GetDbObjDetailsCommand(sqlWhere));
		}

		/// <summary>
		/// Returns query text rather than a command, and turns a null clause into empty text. The
		/// query gives one row per parameter from SYSCAT.PROCPARMS. The left join to
		/// SYSCAT.DATATYPES adds SOURCENAME as SOURCETYPE when a matching type row exists, and null
		/// otherwise. CODEPAGE is selected twice, the second copy as ISBINARYDATA, so callers get
		/// both columns from one value. Within a schema, rows are sorted by ORDINAL.
		/// </summary>
		private string GetDbObjDetailsCommand(string sqlWhere)
		{
			if(sqlWhere == null)
				sqlWhere = "";

			return       " SELECT RTRIM(PROCSCHEMA) as PROCSCHEMA, " +
				         "        RTRIM(PROCNAME)  as PROCNAME, " +
				         "        RTRIM(PARMNAME) as PARMNAME, " +
				         "        SPECIFICNAME, " +
				         "        ORDINAL, " +
				         "        PP.TYPENAME, " +
				         "        PP.TYPESCHEMA AS UDSCHEMA, " +
				         "        SOURCENAME  AS SOURCETYPE, " +
				         "        PP.NULLS, " +
				         "        PP.LENGTH, " +
				         "        PP.SCALE, " +
				         "        PARM_MODE, " +
				         "        AS_LOCATOR, " +
				         "        PP.CODEPAGE, " +
						 "        PP.CODEPAGE AS ISBINARYDATA, " +
				         "        DBCS_CODEPAGE " +
					 "        FROM SYSCAT.PROCPARMS PP " +
					 "           LEFT OUTER JOIN SYSCAT.DATATYPES DD ON (DD.TYPESCHEMA =  PP.TYPESCHEMA AND DD.TYPENAME = PP.TYPENAME) " +
				         "           " + sqlWhere + " ORDER BY PROCSCHEMA, PROCSCHEMA, ORDINAL";		
		}

		/// <summary>
		/// Doubles single quotes so a value can sit inside an SQL string literal. Null stays null
		/// and so concatenates as empty text.
		/// </summary>
		private static string EscapeLiteral(string value)
		{
			return (value == null) ? null : value.Replace("'", "''");
		}

		/// <summary>
        /// Returns DDL to create an Stored procedure.
		/// </summary>
		/// <param name="dbObject">Procedure object used to create the DDL.</param>
		/// <returns>Stored proc DDL.</returns>
		public override string GetCreateDDL (IProcedure dbObject)
		{
			// Must be reset first, because GetPrivilegesDDL appends to the same member. Errors
			// left from an earlier call would otherwise make this call throw.
			validationErrors = "";

			// dbObject must be a Procedure whose Parent is a DataConn. The next lines read both
			// without null checks.
			Procedure oProc = dbObject as Procedure;
			DataConn dataConn  = oProc.Parent as DataConn;
			string schemaName  = oProc.SchemaName;

			// Adds a dot only to a non-blank schema, so the SPECIFIC clause reads, for example,
			// X.S1. A blank schema leaves the specific name unqualified.
			if (schemaName != null && schemaName.Trim().Length != 0)
				schemaName += ".";

			// A missing name records a localized error, but building goes on, so the exception
			// thrown later still carries the DDL.
			if (!IBM.Data.Tools.db2vcxml.StringUtil.HasValue(oProc.Name))
				validationErrors = validationErrors + CNLS.loadString("USER_ERROR_PROC_NAME") + "\r\n";

			string nameErrors = "";
			// GetSignature supplies the name text used after CREATE PROCEDURE. Any errors it
			// reports are added to validationErrors.
			string procName = oProc.GetSignature(dataConn.VsConnInst, out nameErrors);
			if (nameErrors != null && nameErrors.Length != 0)
				validationErrors += nameErrors;

			// Example: with signature P1(IN A INT), 2 result sets, specific name S1 and schema X,
			// the text becomes CREATE PROCEDURE P1(IN A INT), then RESULT SETS 2, then SPECIFIC
			// X.S1, one per line, followed by the routine body.
			string prStmt = "CREATE PROCEDURE " + procName + "\r\n";

			// The RESULT SETS clause is written only when the count is positive.
			if (oProc.GetResultSetCount() > 0)
				prStmt += " RESULT SETS " + oProc.GetResultSetCount().ToString() + "\r\n";

			if (oProc.GetSpecificName() != null && oProc.GetSpecificName().Length != 0)
				prStmt += " SPECIFIC " + schemaName + oProc.GetSpecificName() + "\r\n";

			// The routine body is appended as given. No terminator is added here.
			prStmt += oProc.RoutineBody;
			string privileges = GetPrivilegesDDL(dataConn, oProc);

			if (IBM.Data.Tools.db2vcxml.StringUtil.HasValue(privileges))
			{
				// A parameter of a floating point or unsupported type may make the grants fail.
				bool unsupportedType = false;
				// Stops at the first parameter whose type is REAL or FLOAT, or is not in the
				// connection's supported type list. Null entries are skipped.
				IEnumerator parmNames = oProc.GetParameters().Keys.GetEnumerator();
				while (parmNames.MoveNext())
				{
					ProcedureParam procParm = (ProcedureParam)oProc.GetParameters()[parmNames.Current];
					if (procParm == null)
						continue;

					if (procParm.TypeName.ToUpper().Equals("REAL") || procParm.TypeName.ToUpper().Equals("FLOAT"))
					{
						unsupportedType = true;
						break;
					}

					// The supported types are fetched again for each parameter. The comparison
					// ignores case because both sides are upper-cased.
					string[] types = dataConn.VsConnInst.GetSupportedDataTypes().ToArray();
					bool foundType = false;
					for (int i = 0; i < types.Length; i++)
					{
						if (procParm.TypeName.ToUpper().Equals(types[i].ToString().ToUpper()))
							foundType = true;
					}

					if (!foundType)
					{
						unsupportedType = true;
						break;
					}
				}

				// When such a parameter exists and there is no specific name, the grants are
				// wrapped between script options that turn errors off and back on, each with its
				// own separator, so a failing grant does not stop the script. Otherwise the grants
				// are followed by one separator.
				if (unsupportedType && (oProc.GetSpecificName() == null || oProc.GetSpecificName().Trim().Length == 0))
				{
					prStmt += "\r\n" + Core.StatementSeparator;
					prStmt += "\r\n-- <ScriptOptions errors= \"off\"/>";
					prStmt += privileges;
					prStmt += "\r\n" + Core.StatementSeparator;
					prStmt += "\r\n-- <ScriptOptions errors= \"on\"/>";
					prStmt += "\r\n" + Core.StatementSeparator;
				}
				else
				{
					prStmt += privileges;
					prStmt += "\r\n" + Core.StatementSeparator;
				}
			}

			// Any gathered error is traced and thrown together with the full text built so far, so
			// callers can still show or save the DDL.
			if(validationErrors != null && validationErrors.Length != 0)
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.DB2VSPROVIDER).TraceError, validationErrors);
				VsaiDB2Trace.FncData(576, 1, validationErrors);
				VsaiDB2Trace.FncData(576, 2, prStmt);
				throw new VSCreateDDLException(validationErrors, prStmt);
			}

			return prStmt;
		}

		/// <summary>
		/// Asks the connection's routine privilege provider for grant and revoke text from
		/// ListOfPrivileges. With no connection or no provider, the result is empty. A
		/// VSCreateDDLException with a message adds a localized header and that message to
		/// validationErrors and keeps its partial DDL, so GetCreateDDL will throw. Any other
		/// exception is only traced, and the text gathered so far is returned.
		/// </summary>
		private string GetPrivilegesDDL(DataConn dataConn, Procedure proc)
		{
			string result = "";
			try
			{
				if (dataConn != null && dataConn.VsConnInst != null)
				{
					VSPrivilege privilegeProvider = dataConn.VsConnInst.PrivilegeRoutineObjectProvider;
					if (privilegeProvider != null)
						result += privilegeProvider.GetGrantRevokeStatement(proc.ListOfPrivileges, proc);
				}
			}
			catch (VSCreateDDLException ex)
			{
				if (ex.Message != null && ex.Message.Length != 0)
				{
					validationErrors = validationErrors + CNLS.loadString("USER_ERROR_PRIVILEGE_DEF") + "\r\n";
					validationErrors = validationErrors + ex.Message + "\r\n";
					result += ex.DDL;
					VsaiDB2Trace.FncData(575, 1, ex.Message);
				}
			}
			catch (Exception ex)
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.DB2VSPRIVILEGE).TraceError, ex.StackTrace);
				VsaiDB2Trace.FncData(575, 2, ex.StackTrace);
			}
			return result;
		}

		/// <summary>
		/// Produces grant and revoke text for the change from the old privilege list to the new
		/// one. It does this only when both lists are non-empty, and otherwise returns empty text.
		/// Errors are handled as in GetPrivilegesDDL.
		/// </summary>
		private string GetPrivilegesAlterDDL(Procedure oldProc, Procedure newProc)
		{
			string result = "";
			DataConn dataConn = newProc.Parent as DataConn;
			try
			{
				if (oldProc.ListOfPrivileges != null && oldProc.ListOfPrivileges.Count > 0 &&
					newProc.ListOfPrivileges != null && newProc.ListOfPrivileges.Count > 0)
				{
					VSPrivilege privilegeProvider = dataConn.VsConnInst.PrivilegeRoutineObjectProvider;
					if (privilegeProvider != null)
						result += privilegeProvider.GetGrantRevokeStatement(oldProc.ListOfPrivileges, newProc.ListOfPrivileges, newProc);
				}
			}
			catch (VSCreateDDLException ex)
			{
				if (ex.Message != null && ex.Message.Length != 0)
				{
					validationErrors = validationErrors + CNLS.loadString("USER_ERROR_PRIVILEGE_DEF") + "\r\n";
					validationErrors = validationErrors + ex.Message + "\r\n";
					result += ex.DDL;
					VsaiDB2Trace.FncData(574, 1, ex.Message);
				}
			}
			catch (Exception ex)
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.DB2VSPRIVILEGE).TraceError, ex.StackTrace);
				VsaiDB2Trace.FncData(574, 2, ex.StackTrace);
			}
			return result;
		}
		#endregion Public Methods

		#region Drop
		/// <summary>
        /// Returns a DDL to drop an Stored procedure.
		/// </summary>
		/// <param name="dbObject">Procedure object used to create the DDL.</param>
		/// <returns>Stored proc DDL.</returns>
		public override string GetDropDDL (IProcedure dbObject)
		{
			string drStmt = "DROP ";
			string paramDelim;
			Procedure oProc = dbObject as Procedure;

			// The statement terminator comes from the script settings, with "@" as the fallback.
			if (!IBM.Data.Tools.db2vcxml.ScriptSettings.TryGetStatementTerminator(out paramDelim))
				paramDelim = "@";

			string schemaName = oProc.SchemaName;
			if ((schemaName != null) && (schemaName.Trim().Length != 0))
				schemaName = schemaName + ".";

			// The specific name is used when present, because it names exactly one overload.
			// Example: "DROP SPECIFIC PROCEDURE X.S1" followed by the terminator on its own line.
			if ((oProc.GetSpecificName() != null) && (oProc.GetSpecificName().Length != 0))
			{
				drStmt = drStmt + "SPECIFIC PROCEDURE " + schemaName + oProc.GetSpecificName() + "\r\n";
			}
			else
			{
				// Without a specific name, the drop uses the quoted procedure name, prefixed by
				// the schema when the schema is non-empty.
				drStmt += "PROCEDURE ";
				if ((oProc.SchemaName != null) && (oProc.SchemaName.Length != 0))
					drStmt += oProc.SchemaName + ".";
				drStmt += oProc.GetQuotedName() + "\r\n";
			}
							
			drStmt = drStmt + paramDelim + "\r\n";
							
			return drStmt;
		}

		/// <summary>
		/// Returns the commented drop statement of a Stored procedure.
		/// </summary>
		/// <param name="dbObject">Procedure object used to create the DDL.</param>
		/// <returns>Drop source.</returns>
		public override string GetDropSource (IProcedure dbObject)
		{
			// "-- " is put only at the start of the whole string, so only the DROP line is
			// commented, not the terminator line after it. The result then goes to GenerateDrop.
			string dropSource = "-- " + GetDropDDL(dbObject);
			return VSProviderUtil.GenerateDrop(dropSource);
		}
		#endregion Drop

		#region Alter
		/// <summary>
        /// Returns the default version of the Stored procedure.
		/// </summary>
		/// <param name="obj">SP object used to create the DDL.</param>
		/// <returns>Stored proc version.</returns>
		public override string GetDefaultVersion(IProcedure obj)
		{
			// Procedures have no default version here, so empty text is returned.
			return "";
		}
		#endregion Alter

		#region Debug
		///<summary>
		///Query the status of the debug buttons based on the current cursor position in the SQL/Java program
		/// and whether or not the server has a debug manager running.</summary>
		///<param name="procedureName">Unqualified procedure name.</param>
		///<param name="procedureSchema">Procedure schema.</param>
		///<param name="specificName">Procedure specific name.</param>
		///<param name="visible">Visible status of the debug buttons.</param>
		///<param name="enabled">Enabled status of the debug buttons.</param>
		public override void QueryStatusDebug(string procedureName, string procedureSchema, string specificName, out bool visible, out bool enabled)
		{
			// Both outputs start as false; DebugLaunch then sets their final values.
			visible = enabled = false;
			if (procedureName != null)
			{
				// Double quotes become spaces and the ends are trimmed, so "P1" with quotes
				// becomes P1.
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
			DebugLaunch.QueryStatusDebug(base.VsConnectionInst, procedureName, procedureSchema, specificName, out visible, out enabled);
		}

		///<summary>Launch the procedure in the debugger.</summary>
		///<param name="procedureName">Unqualified procedure name.</param>
		///<param name="procedureSchema">Procedure schema.</param>
		///<param name="specificName">Procedure specific name.</param>
		public override void LaunchDebugger(string procedureName, string procedureSchema, string specificName)
		{
			// Names are normalized the same way as in QueryStatusDebug, so both calls pass
			// identical names to DebugLaunch.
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
			DebugLaunch.LaunchDebugger(base.VsConnectionInst, procedureName, procedureSchema, specificName);
		}
		#endregion Debug
	}
}
