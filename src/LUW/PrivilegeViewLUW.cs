/*
 * Supports editing DB2 LUW view privileges, in the same way as the table variant but over a
 * smaller set of privileges. It queries the catalog for the grantees of one view, lists the five
 * privileges a user can set with their allowed values and defaults, and turns privilege lists
 * built by the caller into REVOKE and GRANT text. Query building throws on bad names, while
 * privilege listing and statement generation only log failures and return partial results.
 */
using System;
using System.Collections;
using IBM.Data.Tools.Utilities;
using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.Provider.Common;

namespace IBM.Data.Tools.Provider.DB2.LUW
{
	public class PrivilegeViewLUW : VSPrivilegeViewDB2
	{
		public PrivilegeViewLUW(VSConnection vsConnection): base(vsConnection)
		{
		}

		/// <summary>
		/// Null or empty schema and view names are traced and then rejected with an
		/// ArgumentException before any SQL is built.
		/// </summary>
		public override VSCommand GetDbObjectDetails(String schemaName, String uniqueName)
		{

			if(schemaName == null || uniqueName == null)
			{
				VSTrace.WriteLineIf(VSTrace.DB2Switch.TraceError,"ArgumentException: GetDbObjectDetails");
				VsaiDB2Trace.FncData(569,UITrace.FE_EXCEPTION_FOUND, "ArgumentException: GetDbObjectDetails");
				throw new System.ArgumentException("GetDbObjectDetails");
			}
			if(uniqueName.Length == 0 || schemaName.Length == 0)
			{
				VSTrace.WriteLineIf(VSTrace.DB2Switch.TraceError,"ArgumentException: GetDbObjectDetails");
				VsaiDB2Trace.FncData(569,UITrace.FE_EXCEPTION_FOUND, "ArgumentException: GetDbObjectDetails");
				throw new System.ArgumentException("GetDbObjectDetails");
			}

			string sqlSelect;
			string sqlSelect1 = "";
			// Only the control, delete, insert, select and update authorities are selected, one
			// column for each privilege GetPrivileges offers for a view. The rows still come from
			// SYSCAT.TABAUTH, filtered by schema and view name.
			sqlSelect1 += "SELECT GRANTEE, GRANTEETYPE, CONTROLAUTH as control, DELETEAUTH as delete, INSERTAUTH as insert, SELECTAUTH as select, UPDATEAUTH as update FROM SYSCAT.TABAUTH";
			// Doubling single quotes keeps a name such as A'B inside its literal as 'A''B'.
			sqlSelect1 += " WHERE TABSCHEMA='" + schemaName.Replace("'", "''") + "' and TABNAME = '" + uniqueName.Replace("'", "''") + "'";
			sqlSelect1 +="ORDER BY GRANTEETYPE DESC";
			sqlSelect = sqlSelect1;

			// The SQL is written to the error and user-flow traces, then handed to GetSQLCommand
			// in the base class.
			VSTrace.WriteLineIf(VSTrace.DB2Switch.TraceError,sqlSelect);
			VsaiDB2Trace.FncData(569,UITrace.FI_USER_FLOW,sqlSelect);

			return base.GetSQLCommand(sqlSelect);
		}

		/// <summary>
		/// The privilege for view for luw is...
		/// columns here are:
		/// Select, Insert, Update, Delete, Control
		/// </summary>
		public override ArrayList GetPrivileges()
		{
			// For LUW the order is: Select, Insert, Update, Delete, Control
			ArrayList privileges = new ArrayList();
			try
			{
				// Control uses the list from GetYesNoPrivilegeList and the other four use
				// GetYesNoGrantPrivilegeList. Each takes element 1 of its list as the default,
				// which needs at least two entries.
				ArrayList allPrivilegesYN = VSProviderUtil.GetYesNoPrivilegeList();
				ArrayList privilegesYN = VSProviderUtil.GetYesNoGrantPrivilegeList();

				privileges.Add(new VSDBPrivilege("Select", privilegesYN, privilegesYN[1].ToString()));
				privileges.Add(new VSDBPrivilege("Insert", privilegesYN, privilegesYN[1].ToString()));
				privileges.Add(new VSDBPrivilege("Update", privilegesYN, privilegesYN[1].ToString()));
				privileges.Add(new VSDBPrivilege("Delete", privilegesYN, privilegesYN[1].ToString()));
				privileges.Add(new VSDBPrivilege("Control", allPrivilegesYN, allPrivilegesYN[1].ToString()));
			}
			catch(Exception viewEx)
			{
				// If a list or privilege cannot be built, the error is traced and the list built
				// up to that point is returned.
				VSTrace.WriteLineIf(VSTrace.DB2Switch.TraceError,"Error in GetPrivileges in PrivilegeViewLUW");
				VSTrace.WriteLineIf(VSTrace.DB2Switch.TraceError,viewEx.StackTrace);
				VsaiDB2Trace.FncData(568, UITrace.FE_EXCEPTION_FOUND,viewEx.StackTrace);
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
			// The statements are appended to a null string, which concatenation treats as empty,
			// so the method returns null when no flag is set.
			string sql = null;
			try
			{
				// Revoke comes first, then grant, then grant with option, and each statement is
				// preceded by a line break, StatementSeparator and another line break.
				if(revokeExists)
				{
					// Two trailing characters are cut from the caller's list. A shorter list
					// throws, and the exception ends generation in the catch below.
					privilegesRevokeSQL = privilegesRevokeSQL.Substring(0, privilegesRevokeSQL.Length-2);
					// The view is named with ON TABLE in each statement, just as a table is.
					privilegesRevokeSQL += " ON TABLE " + objName + " FROM ";
					// privilegeType is left out only when the trimmed identifier matches
					// UserPublic.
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
					// WITH GRANT OPTION is appended only to this statement, so those privileges
					// are granted separately from the plain grant list.
					privilegesWithGrantOptionSQL += identifier + "   WITH GRANT OPTION";

					sql += "\r\n" + StatementSeparator + "\r\n" + privilegesWithGrantOptionSQL;
				}
			}
			catch(Exception sqlGenEx)
			{
				// The error is logged and the partial sql is returned, so statements after the
				// failing one are absent.
				VSTrace.WriteLineIf(VSTrace.DB2Switch.TraceError,"Error in GenerateGrantRevokeStatement in PrivilegeViewLUW");
				VSTrace.WriteLineIf(VSTrace.DB2Switch.TraceError,sqlGenEx.StackTrace);
				VsaiDB2Trace.FncData(570,UITrace.FE_EXCEPTION_FOUND,sqlGenEx.StackTrace);
			}
			return sql;
		}
	}
}
