/*
 * Supports editing DB2 LUW table privileges. It builds a catalog query listing who holds which
 * table privileges, and describes the eight privileges a user can set, with their allowed values
 * and defaults. It also turns privilege lists built by the caller into REVOKE and GRANT script
 * text. GetDbObjectDetails and GenerateGrantRevokeStatement rely on GetSQLCommand, UserPublic and
 * StatementSeparator from VSPrivilegeTableDB2. Bad names make the query builder throw, while the
 * other two methods only log a failure and return what they had built.
 */
using System;
using System.Collections;
using IBM.Data.Tools.Utilities;
using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.Provider.Common;

namespace IBM.Data.Tools.Provider.DB2.LUW
{
	public class PrivilegeTableLUW : VSPrivilegeTableDB2
	{
		public PrivilegeTableLUW(VSConnection vsConnection): base(vsConnection)
		{
		}

		/// <summary>
		/// Null or empty schema and table names are traced and rejected with an ArgumentException,
		/// so the query always filters on both names.
		/// </summary>
		public override VSCommand GetDbObjectDetails(String schemaName, String uniqueName)
		{
			if(schemaName == null || uniqueName == null)
			{
				VSTrace.WriteLineIf(VSTrace.DB2Switch.TraceError,"ArgumentException: GetDbObjectDetails");
				VsaiDB2Trace.FncData(573,UITrace.FE_EXCEPTION_FOUND, "ArgumentException: GetDbObjectDetails");
				throw new System.ArgumentException("GetDbObjectDetails");
			}
			if(uniqueName.Length == 0 || schemaName.Length == 0)
			{
				VSTrace.WriteLineIf(VSTrace.DB2Switch.TraceError,"ArgumentException: GetDbObjectDetails");
				VsaiDB2Trace.FncData(573,UITrace.FE_EXCEPTION_FOUND, "ArgumentException: GetDbObjectDetails");
				throw new System.ArgumentException("GetDbObjectDetails");
			}

			string sqlSelect;
			string sqlSelect1 = "";
			// Each authority column of SYSCAT.TABAUTH is aliased to a lower-case privilege word,
			// one for each privilege offered by GetPrivileges, next to the grantee and grantee
			// type.
			sqlSelect1 += "SELECT GRANTEE, GRANTEETYPE, CONTROLAUTH as control, ALTERAUTH as alter, DELETEAUTH as delete, INDEXAUTH as index, INSERTAUTH as insert, SELECTAUTH as select, REFAUTH as references, UPDATEAUTH as update FROM SYSCAT.TABAUTH";
			// Single quotes in each name are doubled so the name stays inside its string literal,
			// e.g. A'B becomes 'A''B'.
			sqlSelect1 += " WHERE TABSCHEMA='" + schemaName.Replace("'", "''") + "' and TABNAME = '" + uniqueName.Replace("'", "''") + "'";
			sqlSelect1 +="ORDER BY GRANTEETYPE DESC";
			sqlSelect = sqlSelect1;

			// The finished SQL goes to both the error trace and the user-flow trace before the
			// base class wraps it in a command.
			VSTrace.WriteLineIf(VSTrace.DB2Switch.TraceError,sqlSelect);
			VsaiDB2Trace.FncData(573,UITrace.FI_USER_FLOW,sqlSelect);

			return base.GetSQLCommand(sqlSelect);
		}

		/// <summary>
		/// The privilege for table for luw is...
		/// </summary>
		public override ArrayList GetPrivileges()
		{
			// For LUW the order is: Select, Insert, Update, Delete,
			// Control, Alter, Index, References
			ArrayList privileges = new ArrayList();
			try
			{
				// Control takes its choices from GetYesNoPrivilegeList, while every other
				// privilege uses GetYesNoGrantPrivilegeList. Each default is element 1 of its own
				// list, so a list with fewer than two entries throws.
				ArrayList allPrivilegesYN = VSProviderUtil.GetYesNoPrivilegeList();
				ArrayList privilegesYN = VSProviderUtil.GetYesNoGrantPrivilegeList();

				privileges.Add(new VSDBPrivilege("Select", privilegesYN, privilegesYN[1].ToString()));
				privileges.Add(new VSDBPrivilege("Insert", privilegesYN, privilegesYN[1].ToString()));
				privileges.Add(new VSDBPrivilege("Update", privilegesYN, privilegesYN[1].ToString()));
				privileges.Add(new VSDBPrivilege("Delete", privilegesYN, privilegesYN[1].ToString()));
				privileges.Add(new VSDBPrivilege("Control", allPrivilegesYN, allPrivilegesYN[1].ToString()));
				privileges.Add(new VSDBPrivilege("Alter", privilegesYN, privilegesYN[1].ToString()));
				privileges.Add(new VSDBPrivilege("Index", privilegesYN, privilegesYN[1].ToString()));
				privileges.Add(new VSDBPrivilege("References", privilegesYN, privilegesYN[1].ToString()));
			}
			catch(Exception tableEx)
			{
				// A failure is only logged, and the caller gets the privileges added before it,
				// which may be an empty list.
				VSTrace.WriteLineIf(VSTrace.DB2Switch.TraceError,"Error in GetPrivileges in PrivilegeTableLUW");
				VSTrace.WriteLineIf(VSTrace.DB2Switch.TraceError,tableEx.StackTrace);
				VsaiDB2Trace.FncData(572,UITrace.FE_EXCEPTION_FOUND,tableEx.StackTrace);
			}
			return privileges;
		}

		/// <summary>
		/// Generate the GRANT/REVOKE statement for privileges in the explorer
		/// </summary>
		public override String GenerateGrantRevokeStatement
			(String privilegesGrantSQL, String privilegesRevokeSQL, String privilegesWithGrantOptionSQL,
			bool grantExists, bool revokeExists, bool withGrantOptionExists, 
			String identifier, String privilegeType, String objName)
		{
			// sql starts as null, and C# concatenation treats null as empty. The result therefore
			// begins with a line break and StatementSeparator, and it stays null when none of the
			// three flags is set.
			string sql = null;

			try
			{
				// Statements come out in a fixed order: revoke, then grant, then grant with
				// option, each after its own separator line.
				if(revokeExists)
				{
					// The last two characters of the caller's list are dropped before the ON TABLE
					// clause is added. A list shorter than two characters throws here and is
					// caught below.
					privilegesRevokeSQL = privilegesRevokeSQL.Substring(0, privilegesRevokeSQL.Length-2);
					privilegesRevokeSQL += " ON TABLE " + objName + " FROM ";
					// privilegeType is written before the identifier unless the trimmed identifier
					// equals UserPublic.
					if(!identifier.Trim().Equals(UserPublic))
						privilegesRevokeSQL += privilegeType + " ";
					privilegesRevokeSQL += identifier;
					sql += "\r\n" + StatementSeparator + "\r\n" + privilegesRevokeSQL;
				}
				if(grantExists)
				{
					privilegesGrantSQL = privilegesGrantSQL.Substring(0, privilegesGrantSQL.Length-2);
					privilegesGrantSQL += " ON TABLE " + objName + " TO ";
					if(!identifier.Trim().Equals(UserPublic))
						privilegesGrantSQL += privilegeType + " ";
					privilegesGrantSQL += identifier;
					sql += "\r\n" + StatementSeparator + "\r\n" + privilegesGrantSQL;
				}
				if(withGrantOptionExists)
				{
					privilegesWithGrantOptionSQL = privilegesWithGrantOptionSQL.Substring(0, privilegesWithGrantOptionSQL.Length-2);
					privilegesWithGrantOptionSQL += " ON TABLE " + objName + " TO ";
					if(!identifier.Trim().Equals(UserPublic))
						privilegesWithGrantOptionSQL += privilegeType + " ";
					// Only this third statement ends in WITH GRANT OPTION, so privileges in the
					// plain grant list are granted without it.
					privilegesWithGrantOptionSQL += identifier + "   WITH GRANT OPTION";
					sql += "\r\n" + StatementSeparator + "\r\n" + privilegesWithGrantOptionSQL;
				}
			}
			catch(Exception sqlGenEx)
			{
				// Any exception, such as one from a null identifier or a too-short list, is
				// logged. The sql built so far is returned, so later statements can be missing
				// from the script.
				VSTrace.WriteLineIf(VSTrace.DB2Switch.TraceError,"Error in GenerateGrantRevokeStatement in PrivilegeTableLUW");
				VSTrace.WriteLineIf(VSTrace.DB2Switch.TraceError,sqlGenEx.StackTrace);
				VsaiDB2Trace.FncData(571, UITrace.FE_EXCEPTION_FOUND,sqlGenEx.StackTrace);
			}

			return sql;
		}
	}
}
