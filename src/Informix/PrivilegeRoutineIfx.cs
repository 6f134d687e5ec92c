/*
 * Builds Informix catalog queries and GRANT/REVOKE text for routines. GetDbObjectDetails turns an
 * owner and a routine name or signature into a query over sysprocauth and sysprocedures, using
 * getProcNameParamTypes to split the signature. The query returns each grantee, a 'G' or 'U' type
 * from its presence in sysusers, and its procauth value. GetObjectName renders a Procedure or
 * UserDefinedFunction as the object phrase, with getSignatureWithoutMode used for procedures.
 * GenerateGrantRevokeStatement then joins that phrase and a grantee onto prebuilt privilege lists.
 */
namespace IBM.Data.Tools.Provider.DB2.Informix
{
	using System;
	using System.Collections;
	using IBM.Data.Tools.Utilities.Common;
	using IBM.Data.Tools.Provider.Common;
	using IBM.Data.Tools.IBMObjects;

	public class PrivilegeRoutineIfx : VSPrivilegeRoutineDB2
	{
		public PrivilegeRoutineIfx(VSConnection vsConnection) :base(vsConnection){
        }

		/// <summary>
		/// Null or empty arguments are traced and rejected with ArgumentException before any SQL is
		/// built.
		/// </summary>
		public override VSCommand GetDbObjectDetails(string schemaName, string uniqueName)
		{
			if (schemaName == null || uniqueName == null || schemaName.Length == 0 || uniqueName.Length == 0)
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.CommonView).TraceError, "ArgumentException: GetDbObjectDetails");
				throw new ArgumentException("GetDbObjectDetails");
			}

			string sqlString = "";
			string sqlString2 = "";
			// The inherited VSCacheElementStr picks the routine kind: "UDF" keeps ISPROC='f' rows,
			// and any other value keeps ISPROC='t' rows.
			if( VSCacheElementStr.Equals( "UDF" ) ) {
				sqlString += "select grantee as \"GRANTEE\", case when grantee in (select username from informix.sysusers) then 'G'  else 'U' end as  \"GRANTEETYPE\" , procauth as \"EXECUTE\" from informix.sysprocauth a, informix.sysprocedures b  where a.procid = b.procid and ISPROC='f'";
			}
			else {
				sqlString += "select grantee as \"GRANTEE\", case when grantee in (select username from informix.sysusers) then 'G'  else 'U' end as  \"GRANTEETYPE\" , procauth as \"EXECUTE\" from informix.sysprocauth a, informix.sysprocedures b  where a.procid = b.procid and ISPROC='t'";
			}
			
			// A bare name such as "calc" becomes "calc()", so the split below yields ["calc", ""]
			// and the parameter-type filter matches an empty type list.
			if (uniqueName.IndexOf("(") == -1 && uniqueName.IndexOf(")") == -1)
			{
				uniqueName = uniqueName + "()";
			}

			string[] procNameParams = getProcNameParamTypes(uniqueName);
							
			// The second element is null only when the name has no "(", which after the step above
			// happens only if it contains ")" without "(". The whole name is then matched against
			// procname.
			if( procNameParams[1] == null ) {
				sqlString2 = "  and  TRIM(trailing ' ' from owner) = '" + schemaName.Replace("'", "''") + "'\n and TRIM(procname) = '"+ uniqueName.Replace("'", "''") + "'\n" ;
			}
			else {
				// Owner, routine name and ifx_param_types(a.procid) are each compared after
				// trimming trailing blanks. The parameter text must match the catalog's type list
				// exactly, and single quotes are doubled to stay inside the SQL literals.
				sqlString2 = "  and  TRIM(trailing ' ' from owner) = '" + schemaName.Replace("'", "''") + "'\n and TRIM(trailing ' ' from procname) = '"+ procNameParams[0].Replace("'", "''") + "'\n and TRIM(trailing ' ' from ifx_param_types(a.procid)) = '" + procNameParams[1].Replace("'", "''") + "'\n";
			}

			// Descending order on GRANTEETYPE lists 'U' rows before 'G' rows.
			sqlString = sqlString + sqlString2 + " ORDER BY \"GRANTEETYPE\" DESC";
			VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.IfxPrivilegeView).TraceError, sqlString);
			VsaiDB2Trace.FncData( 236, 1, sqlString );
			return GetSQLCommand(sqlString);
                
		}

		/// <summary>
		/// Splits at the first "(" and the last ")": "calc(integer,char)" gives ["calc",
		/// "integer,char"]. With no "(", the first element is the whole signature and the second
		/// stays null.
		/// </summary>
		public string[] getProcNameParamTypes( string signature ) {
			string[] procNameParams = new string[2];
			int index = 0;
			index = signature.IndexOf( "(" );
			if( index != -1 ) {
				procNameParams[0] = signature.Substring( 0, index );
				index++;
				procNameParams[1] = signature.Substring( index, signature.LastIndexOf( ")" ) - index );
			}
			else 
				procNameParams[0] = signature;
			
			return procNameParams;
		}
		/// <summary>
		/// Offers a single "Execute" privilege whose choices come from the yes/no/grant list, with
		/// element 1 as the default. Any exception is traced, and the list is returned empty.
		/// </summary>
		public override System.Collections.ArrayList GetPrivileges()
		{
			System.Collections.ArrayList list = new System.Collections.ArrayList();
			try{
				ArrayList YN = VSProviderUtil.GetYesNoGrantPrivilegeList();
				list.Add(new VSDBPrivilege("Execute", YN, YN[1].ToString()));
			}
			catch(Exception e)
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.IfxPrivilegeView).TraceError, "Error in getPrivileges in PrivilegeRoutineLUW");
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.IfxPrivilegeView).TraceError, e.StackTrace);
				VsaiDB2Trace.FncData( 237, 1, e.StackTrace );
			}
			return list;
		}
		/// <summary>
		/// Each privilege list is expected to end in a two-character separator that Substring
		/// drops. For example, "EXECUTE, " with objName "PROCEDURE own.p" and identifier "user1"
		/// gives "EXECUTE ON PROCEDURE own.p TO user1". The statements come out in revoke, grant,
		/// grant-option order, each preceded by CRLF, StatementSeparator and CRLF. Because
		/// returnString starts null, the result begins with CRLF, and it stays null when no flag is
		/// set. If an exception occurs, whatever was built before it is returned.
		/// </summary>
		public override string GenerateGrantRevokeStatement(string privilegesGrantSQL, string privilegesRevokeSQL, string privilegesWithGrantOptionSQL, bool grantExists, bool revokeExists,bool withGrantOptionExists, string identifier, string privilegeType, string objName)
		{
			string returnString = null;
			try{
				if (revokeExists)
				{
					privilegesRevokeSQL = privilegesRevokeSQL.Substring(0,privilegesRevokeSQL.Length - 2);
					privilegesRevokeSQL = privilegesRevokeSQL + " ON " + objName + " FROM ";
					privilegesRevokeSQL = privilegesRevokeSQL + identifier;
					returnString = returnString + "\r\n" + StatementSeparator + "\r\n" + privilegesRevokeSQL;
				}
				if (grantExists)
				{
					privilegesGrantSQL = privilegesGrantSQL.Substring(0,privilegesGrantSQL.Length - 2);
					privilegesGrantSQL = privilegesGrantSQL + " ON " + objName + " TO ";
					privilegesGrantSQL = privilegesGrantSQL + identifier;
					returnString = returnString + "\r\n" + StatementSeparator + "\r\n" + privilegesGrantSQL;
				}

				if (withGrantOptionExists)
				{
					privilegesWithGrantOptionSQL = privilegesWithGrantOptionSQL.Substring(0,privilegesWithGrantOptionSQL.Length - 2);
					privilegesWithGrantOptionSQL = privilegesWithGrantOptionSQL + " ON " + objName + " TO ";
					privilegesWithGrantOptionSQL = privilegesWithGrantOptionSQL + identifier + " WITH GRANT OPTION";
					returnString = returnString + "\r\n" + StatementSeparator + "\r\n" + privilegesWithGrantOptionSQL;
				}
			}
			catch(Exception e)
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.IfxPrivilegeView).TraceError, "Error in GenerateGrantRevokeStatement in PrivilegeRoutineLUW");
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.IfxPrivilegeView).TraceError, e.StackTrace);
				VsaiDB2Trace.FncData( 238, 1, e.StackTrace );
			}

			return returnString;
		}
		/// <summary>
		/// Returns null when sc is neither a Procedure nor a UserDefinedFunction.
		/// </summary>
		public override string GetObjectName(ServerCore sc)
		{
			Procedure rc = null;
			UserDefinedFunction sn = null;
			string objName = null;
			string name = null;

			// Procedure Object
			if (sc is Procedure)
			{
				rc = sc as Procedure;
				// A non-empty specific name takes precedence and is used as it stands, without a
				// parameter list.
				if (rc.GetSpecificName() != null && rc.GetSpecificName().Length != 0)
				{
					objName = "SPECIFIC PROCEDURE";
					name = rc.GetSpecificName();
				}
				else
				{
					objName = "PROCEDURE";
					// The bare name is used when there are parameters but no returns clause, or
					// when the name is unique. Otherwise the quoted name is followed by its
					// parameter list in parentheses.
					if (rc.GetParameters().Count > 0 && !IBM.Data.Tools.db2vcxml.StringUtil.HasValue(rc.ReturnsClause))
					{
						name = rc.Name;
					}
					else if (rc.IsUniqueName())
					{
						name = rc.Name;
					}
					else
					{
						name = rc.GetQuotedName() + "(" + rc.GetParameterList() + ")";
					}
					// Only procedures with parameters go through mode stripping. A name without
					// "(" passes through it unchanged.
					if (rc.GetParameters().Count > 0)
					{
						name = getSignatureWithoutMode(name);
					}
				}

				// The schema prefix is added only when it is non-blank, giving for example
				// "PROCEDURE own.p" or just "PROCEDURE p".
				if (rc.SchemaName == null || rc.SchemaName.Trim().Length == 0)
				{
					objName = objName + " " + name;
				}
				else
				{
					objName = objName + " " + rc.SchemaName + "." + name;
				}
			}
			// Function object
			else if (sc is UserDefinedFunction)
			{
				sn = sc as UserDefinedFunction;
				if (sn.GetSpecificName() != null && sn.GetSpecificName().Length != 0)
				{
					objName = "SPECIFIC FUNCTION";
					// The specific name is used here, as for procedures, which take
					// GetSpecificName().
					name = sn.GetSpecificName();
				}
				else
				{
					objName = "FUNCTION";
					// Functions choose their name the same way as procedures but skip mode
					// stripping.
					if (sn.GetParameters().Count > 0 && !IBM.Data.Tools.db2vcxml.StringUtil.HasValue(sn.ReturnsClause))
					{
						name = sn.Name;
					}
					else if (sn.IsUniqueName())
					{
						name = sn.Name;
					}
					else
					{
						name = sn.GetQuotedName() + "(" + sn.GetParameterList() + ")";
					}
				}
						
				if (sn.SchemaName == null || sn.SchemaName.Trim().Length == 0)
				{
					objName = objName + " " + name;
				}
				else
				{
					objName = objName + " " + sn.SchemaName + "." + name;
				}
			}
			return objName;
		}

		/// <summary>
		/// Rebuilds a signature with every double quote removed and then quoted afresh. For "p(IN x
		/// INTEGER,OUT y CHAR)" it returns "\"p\"(\"x INTEGER\", \"y CHAR\")". Input without "(" is
		/// returned untouched.
		/// </summary>
		public string getSignatureWithoutMode( string signature ) {
			string new_signature = "";
			string signature_param = "";
			int open_paren_index = 0;
			open_paren_index = signature.IndexOf( "(" );
			if( open_paren_index == -1 ) {
				return signature;
			}
			signature = signature.Replace( "\"", "" );
			// The name is wrapped in quotes, so new_signature is two characters longer than name
			// plus "(".
			new_signature = "\"" + signature.Substring( 0, signature.IndexOf( "(" ) ) + "\"(";
			signature_param += new_signature;
			// Subtracting 2 offsets the added quotes, so the substring starts just after "(".
			// Every ")" is then removed.
			signature = signature.Substring( new_signature.Length - 2 ).Replace( ")", "" );
			string[] params_without_modes = signature.Split( new Char[1]{ ',' } );
			for(int i=0; i<params_without_modes.Length; i++) {
				int ref_index = params_without_modes[i].IndexOf( "references" );
				int blank_index = params_without_modes[i].IndexOf(" ");
				// Text up to the first blank is treated as a mode and dropped, unless "references"
				// appears before that blank. A parameter with no blank is kept whole.
				if( blank_index > -1 && ( ref_index == -1 || blank_index < ref_index ) ) {
					params_without_modes[i] = params_without_modes[i].Substring( blank_index + 1 );
				}
				signature_param = signature_param + "\"" + params_without_modes[i] + "\", ";
			}
			// Removes the trailing ", " left by the loop and closes the parenthesis.
			signature_param = signature_param.Remove(signature_param.Length - 2)+")";
			return signature_param;
            
		}
	}
}
