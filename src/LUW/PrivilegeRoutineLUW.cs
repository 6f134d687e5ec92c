/*
 * Supplies DB2 LUW routine-privilege behaviour. It builds a SYSCAT.ROUTINEAUTH query listing the
 * grantees of one procedure or function, and offers Execute as the only privilege, with
 * yes/no/grant choices. It assembles REVOKE, GRANT and WITH GRANT OPTION text from prepared
 * fragments. It also renders a routine's name as "[SPECIFIC] PROCEDURE|FUNCTION schema.name",
 * which matches the text the statement builder places after ON. All four methods override members
 * of the base class.
 */
using System;
using System.Collections;

using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Utilities.Common;

namespace IBM.Data.Tools.Provider.DB2.LUW
{
	/// <summary>
	/// Privileges on routines for DB2 LUW.
	/// </summary>
	public class PrivilegeRoutineLUW :VSPrivilegeRoutineDB2
	{
		/// <summary>
		/// copies the VSConnection passed in
		/// </summary>
		/// <param name="vsConnection"></param>
		public PrivilegeRoutineLUW( VSConnection vsConnection ):base( vsConnection )
		{
		}

		// query to get privileges on a specific routine
		public override VSCommand GetDbObjectDetails( string schemaName, string uniqueName )
		{
			String query, suffix;

			// Both names must be non-empty. Null or empty input is logged to both traces and then
			// throws ArgumentException, whose message carries the method name rather than the
			// parameter name.
			if ( schemaName == null || schemaName.Length == 0 ) 
			{
				VSTrace.WriteLineIf( VSTrace.GetTraceSwitch(VSComponent.Provider).TraceError, "ArgumentException: GetDbObjectDetails" );
				VsaiDB2Trace.FncData(DB2Component.VsaiDB2SPPrivilegeRoutineLUWGetDbObjectDetails, DBTraceType.Error, "ArgumentException: GetDbObjectDetails");
				throw new ArgumentException( "GetDbObjectDetails" );
			}

			if ( uniqueName == null || uniqueName.Length == 0 ) 
			{
				VSTrace.WriteLineIf( VSTrace.GetTraceSwitch(VSComponent.Provider).TraceError, "ArgumentException: GetDbObjectDetails" );
				VsaiDB2Trace.FncData(DB2Component.VsaiDB2SPPrivilegeRoutineLUWGetDbObjectDetails, DBTraceType.Error, "ArgumentException: GetDbObjectDetails");
				throw new ArgumentException( "GetDbObjectDetails" );
			}

			// Doubling single quotes keeps a name inside its SQL string literal: O'NEIL becomes
			// O''NEIL.
			string escapedSchemaName = schemaName.Replace( "'", "''" );
			string escapedUniqueName = uniqueName.Replace( "'", "''" );

			query = "";
			query += "SELECT GRANTEE, GRANTEETYPE, EXECUTEAUTH AS EXECUTE FROM SYSCAT.ROUTINEAUTH";

			suffix = "";
			
			// get function privileges
			if( VSCacheElementStr.Equals("UDF"))
			{
				// Only the exact value "UDF" selects functions (ROUTINETYPE 'F'), and every other
				// cache element value selects procedures. Rows whose grantee equals the schema
				// name are left out, and grantees are sorted by GRANTEETYPE descending.
				suffix=" WHERE SCHEMA='"+escapedSchemaName+"' and GRANTEE <> '"+escapedSchemaName+"' and SPECIFICNAME = '"+escapedUniqueName+"' and ROUTINETYPE = 'F' ORDER BY GRANTEETYPE DESC";
			}
			// get Procedure privileges
			else 
			{
				suffix=" WHERE SCHEMA='"+escapedSchemaName+"' and GRANTEE <> '"+escapedSchemaName+"' and SPECIFICNAME = '"+escapedUniqueName+"' and ROUTINETYPE = 'P' ORDER BY GRANTEETYPE DESC";
			}   

			query += suffix; 

			// The query is written under the TraceError switch, so it appears whenever error
			// tracing is on, even though it is not an error.
			VSTrace.WriteLineIf( VSTrace.GetTraceSwitch( VSComponent.IBM ).TraceError, query );
			VsaiDB2Trace.FncData(DB2Component.VsaiDB2SPPrivilegeRoutineLUWGetDbObjectDetails, DBTraceType.Info, query);
			return GetSQLCommand(query);
		}

		//Get available privileges for the particular routine
		public override ArrayList GetPrivileges()
		{
			ArrayList privileges = new ArrayList();
			try
			{
				// The default choice is arr[1], so the list needs at least two entries. With
				// fewer, the exception is caught and an empty list is returned.
				ArrayList arr = VSProviderUtil.GetYesNoGrantPrivilegeList();
				privileges.Add( new VSDBPrivilege( "Execute", arr , arr[1].ToString() ) );
			}
			catch( Exception e )
			{
				VSTrace.WriteLineIf( VSTrace.GetTraceSwitch( VSComponent.IBM ).TraceError, "Error in getPrivileges in PrivilegeRoutineLUW" );
				VSTrace.WriteLineIf( VSTrace.GetTraceSwitch( VSComponent.IBM ).TraceError, e.StackTrace );
				VsaiDB2Trace.FncData(DB2Component.VsaiDB2SPPrivilegeRoutineLUWGetPrivileges, DBTraceType.Error, e.StackTrace);
			}			
			return privileges;
		}

		//Generate Grant Revoke statements for privileges on routine
		public override string GenerateGrantRevokeStatement( string privilegesGrantSQL, string privilegesRevokeSQL, string privilegesWithGrantOptionSQL, bool grantExists, bool revokeExists, bool withGrantOptionExists, string identifier, string privilegeType, string objName )
		{
			// Starts as null. In C#, null + string acts as "", so a built result begins with
			// "\r\n" + separator, and the method returns null when no flag is set.
			String statement=null;
			try
			{
				if( revokeExists )
				{
					// Each fragment is expected to end with two throwaway characters, such as ",
					// ": "REVOKE EXECUTE, " becomes "REVOKE EXECUTE". A fragment shorter than two
					// characters throws, and the catch returns only the statements appended before
					// it.
					privilegesRevokeSQL = privilegesRevokeSQL.Substring( 0, privilegesRevokeSQL.Length -2 );
					privilegesRevokeSQL = privilegesRevokeSQL + " ON " + objName + " FROM " ;
					
					// The comparison uses the trimmed identifier, but the untrimmed one is
					// appended. For PUBLIC no type keyword is written. Otherwise the type comes
					// first: "REVOKE EXECUTE, ", objName "SPECIFIC PROCEDURE S.P", type USER and
					// identifier U1 give "REVOKE EXECUTE ON SPECIFIC PROCEDURE S.P FROM USER U1
					// RESTRICT".
					if( !identifier.Trim().Equals( UserPublic ))
					{
						privilegesRevokeSQL = privilegesRevokeSQL + privilegeType + " " ;
					}

					privilegesRevokeSQL = privilegesRevokeSQL + identifier + " RESTRICT" ;
					// Statements are appended in a fixed order (revoke, then grant, then grant
					// with option), each preceded by a line holding StatementSeparator.
					statement = statement + "\r\n" + StatementSeparator + "\r\n" + privilegesRevokeSQL;
				}

				if( grantExists )
				{
					privilegesGrantSQL = privilegesGrantSQL.Substring( 0, privilegesGrantSQL.Length -2 );
					privilegesGrantSQL = privilegesGrantSQL + " ON " + objName + " TO " ;
					
					if( !identifier.Trim().Equals( UserPublic ))
					{
						privilegesGrantSQL = privilegesGrantSQL + privilegeType + " " ;
					}

					privilegesGrantSQL += identifier ;
					statement = statement + "\r\n" + StatementSeparator + "\r\n" + privilegesGrantSQL;
				}
				
				// The grant option gets its own GRANT statement, built the same way but with "
				// WITH GRANT OPTION" appended.
				if( withGrantOptionExists )
				{
					privilegesWithGrantOptionSQL = privilegesWithGrantOptionSQL.Substring( 0, privilegesWithGrantOptionSQL.Length -2 );
					privilegesWithGrantOptionSQL = privilegesWithGrantOptionSQL + " ON " + objName + " TO " ;
					
					if( !identifier.Trim().Equals( UserPublic ))
					{
						privilegesWithGrantOptionSQL = privilegesWithGrantOptionSQL + privilegeType + " " ;
					}

					privilegesWithGrantOptionSQL = privilegesWithGrantOptionSQL + identifier + " WITH GRANT OPTION";
					statement = statement + "\r\n" + StatementSeparator + "\r\n" + privilegesWithGrantOptionSQL;
				}
			}
			catch( Exception e )
			{
				VSTrace.WriteLineIf( VSTrace.GetTraceSwitch( VSComponent.IBM ).TraceError, "Error in GenerateGrantRevokeStatement in PrivilegeRoutineLUW" );
				VSTrace.WriteLineIf( VSTrace.GetTraceSwitch( VSComponent.IBM ).TraceError, e.StackTrace );
				VsaiDB2Trace.FncData(DB2Component.VsaiDB2SPPrivilegeRoutineLUWGenerateGrantRevokeStatement, DBTraceType.Error, e.StackTrace);
			}
			return statement;
		}

		/// <summary>
		/// To get fully qualified routine name, as specific name where one is known
		/// </summary>
		/// <returns>string with fully qualified routine name</returns>
		public override string GetObjectName( ServerCore sc )
		{
			// Stays null when sc is null or is none of the four routine types tested below.
			string objName = null;

			// UserDefinedFunction720 and UserDefinedSystemFunction are tested before UserDefinedFunction, so if
			// either derives from UserDefinedFunction it still takes its own branch.
			if( sc is Procedure )
			{
				Procedure dB2Procedure = sc as Procedure;

				if( dB2Procedure != null )
				{
					// A non-empty specific name is preferred because it identifies one overload.
					// It is tested without trimming, so a blank-but-spaced name still counts.
					// Schema S with specific name SQL1 gives "PROCEDURE" → "SPECIFIC PROCEDURE
					// S.SQL1".
					if( dB2Procedure.GetSpecificName() != null && dB2Procedure.GetSpecificName().Length != 0 )
					{
						objName = "SPECIFIC PROCEDURE";

						// The schema is trimmed only for the emptiness test and appended as
						// stored. A blank schema leaves the name unqualified, as in "SPECIFIC
						// PROCEDURE SQL1".
						if( dB2Procedure.SchemaName != null && dB2Procedure.SchemaName.Trim().Length != 0 )
							objName = objName + " " + dB2Procedure.SchemaName + "." + dB2Procedure.GetSpecificName();
						else
							objName = objName + " " + dB2Procedure.GetSpecificName();
					}
					else
					{
						// With no specific name, the plain routine Name is used, producing
						// "PROCEDURE S.NAME" or just "PROCEDURE NAME".
						objName = "PROCEDURE";

						if( dB2Procedure.SchemaName != null && dB2Procedure.SchemaName.Trim().Length != 0 )
							objName = objName + " " + dB2Procedure.SchemaName + "." + dB2Procedure.Name;
						else
							objName = objName + " " + dB2Procedure.Name;
					}
				}
			    
			}
			else if( sc is UserDefinedFunction720 )
			{
				UserDefinedFunction720 dB2ScalarFunction = sc as UserDefinedFunction720;

				if( dB2ScalarFunction != null )
				{
					// Same format as the procedure branch, with FUNCTION as the keyword.
					if( dB2ScalarFunction.GetSpecificName() != null && dB2ScalarFunction.GetSpecificName().Length != 0 )
					{
						objName = "SPECIFIC FUNCTION";

						if( dB2ScalarFunction.SchemaName != null && dB2ScalarFunction.SchemaName.Trim().Length != 0 )
							objName = objName + " " + dB2ScalarFunction.SchemaName + "." + dB2ScalarFunction.GetSpecificName();
						else
							objName = objName + " " + dB2ScalarFunction.GetSpecificName();
					}
					else
					{
						objName = "FUNCTION";

						if( dB2ScalarFunction.SchemaName != null && dB2ScalarFunction.SchemaName.Trim().Length != 0 )
							objName = objName + " " + dB2ScalarFunction.SchemaName + "." + dB2ScalarFunction.Name;
						else
							objName = objName + " " + dB2ScalarFunction.Name;
					}
				}
			}
			else if( sc is UserDefinedSystemFunction )
			{
				UserDefinedSystemFunction dB2TableFunction = sc as UserDefinedSystemFunction;

				if( dB2TableFunction != null )
				{
					// Identical rules to the previous branch, so this type also renders as
					// FUNCTION rather than any table-specific keyword.
					if( dB2TableFunction.GetSpecificName() != null && dB2TableFunction.GetSpecificName().Length != 0 )
					{
						objName = "SPECIFIC FUNCTION";

						if( dB2TableFunction.SchemaName != null && dB2TableFunction.SchemaName.Trim().Length != 0 )
							objName = objName + " " + dB2TableFunction.SchemaName + "." + dB2TableFunction.GetSpecificName();
						else
							objName = objName + " " + dB2TableFunction.GetSpecificName();
					}
					else
					{
						objName = "FUNCTION";

						if( dB2TableFunction.SchemaName != null && dB2TableFunction.SchemaName.Trim().Length != 0 )
							objName = objName + " " + dB2TableFunction.SchemaName + "." + dB2TableFunction.Name;
						else
							objName = objName + " " + dB2TableFunction.Name;
					}
				}
			}
			else if( sc is UserDefinedFunction )
			{
				UserDefinedFunction dB2Function = sc as UserDefinedFunction;

			       if( dB2Function != null )
			       {
					// Reached only for function types not matched above, and uses the same
					// SPECIFIC-first, schema-optional rules.
					if( dB2Function.GetSpecificName() != null && dB2Function.GetSpecificName().Length != 0 )
					{
						objName = "SPECIFIC FUNCTION";

						if( dB2Function.SchemaName != null && dB2Function.SchemaName.Trim().Length != 0 )
							objName = objName + " " + dB2Function.SchemaName + "." + dB2Function.GetSpecificName();
						else
							objName = objName + " " + dB2Function.GetSpecificName();
					}
					else
					{
						objName = "FUNCTION";

						if( dB2Function.SchemaName != null && dB2Function.SchemaName.Trim().Length != 0 )
							objName = objName + " " + dB2Function.SchemaName + "." + dB2Function.Name;
						else
							objName = objName + " " + dB2Function.Name;
					}
			       }
			}

			// Callers get either null or a string starting with PROCEDURE, FUNCTION or their
			// SPECIFIC forms.
			return objName;
		}
	}
}
