/*
 * Builds Informix catalog queries and GRANT/REVOKE text for tables and views. GetDbObjectDetails
 * joins systabauth to systables for one owner and table name. It returns each grantee, a 'G' or
 * 'U' type from its presence in sysusers, and the TABAUTH value. GetPrivileges supplies the
 * Select, Insert, Update and Delete choices. GenerateGrantRevokeStatement assembles revoke, grant
 * and grant-option statements from prebuilt privilege lists.
 */
namespace IBM.Data.Tools.Provider.DB2.Informix
{
	using System;
	using System.Collections;

	using IBM.Data.Tools.IBMObjects;
	using IBM.Data.Tools.Utilities.Common;
	using IBM.Data.Tools.Provider.Common; 

    public class PrivilegeViewIfx : VSPrivilegeViewDB2
    {
        public PrivilegeViewIfx(VSConnection vsConnection)
            : base(vsConnection)
        {
        }

        /// <summary>
        /// Null or empty arguments are traced and rejected. Unlike the routine query, owner and
        /// tabname are compared without trimming, and no ordering is applied.
        /// </summary>
        public override VSCommand GetDbObjectDetails(string schemaName, string uniqueName)
        {
			if (schemaName == null || uniqueName == null || schemaName.Length == 0 || uniqueName.Length == 0)
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.CommonView).TraceError, "ArgumentException: GetDbObjectDetails");
				throw new ArgumentException("GetDbObjectDetails");
			}
			string sqlString = "";
			// The whole TABAUTH value is returned under the alias "SELECT".
			sqlString = sqlString + @"SELECT GRANTEE as ""GRANTEE"", case when grantee in (select username from informix.sysusers) then 'G'  else 'U' end as ""GRANTEETYPE"", TABAUTH as ""SELECT"" from informix.systabauth a, informix.systables b  where a.tabid = b.tabid ";
			// Single quotes in the owner and table name are doubled so they stay inside the SQL
			// literals.
			String sqlString2d = " AND b.owner='" + schemaName.Replace("'", "''") + "' and b.tabname  = '" + uniqueName.Replace("'", "''") + "'";
			sqlString = sqlString + sqlString2d;
			VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.IfxPrivilegeView).TraceError, sqlString);
			VsaiDB2Trace.FncData( 233, 1, sqlString );
			return GetSQLCommand(sqlString);
        }
		/// <summary>
		/// All four privileges share one yes/no/grant list and default to its element 1. On an
		/// exception, the list holds whatever was added before the failure.
		/// </summary>
		public override System.Collections.ArrayList GetPrivileges()
		{
			System.Collections.ArrayList list = new System.Collections.ArrayList();
			try{
				VSProviderUtil.GetYesNoPrivilegeList();
				ArrayList YN = VSProviderUtil.GetYesNoGrantPrivilegeList();
				list.Add(new VSDBPrivilege("Select", YN, YN[1].ToString()));
				list.Add(new VSDBPrivilege("Insert", YN, YN[1].ToString()));
				list.Add(new VSDBPrivilege("Update", YN, YN[1].ToString()));
				list.Add(new VSDBPrivilege("Delete", YN, YN[1].ToString()));
			}
			catch(Exception e)
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.IfxPrivilegeView).TraceError, "Error in GetPrivileges in PrivilegeViewLUW");
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.IfxPrivilegeView).TraceError, e.StackTrace);
				VsaiDB2Trace.FncData( 234, 1, e.StackTrace );
			}
			return list;
		}

		/// <summary>
		/// Each list loses its last two characters before " ON objName TO/FROM identifier" is
		/// appended. Statements come out in revoke, grant, grant-option order, each preceded by
		/// CRLF, StatementSeparator and CRLF. The result starts with CRLF, or is null when no flag
		/// is set. Three spaces precede WITH GRANT OPTION here.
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
					privilegesWithGrantOptionSQL = privilegesWithGrantOptionSQL + identifier + "   WITH GRANT OPTION";
					returnString = returnString + "\r\n" + StatementSeparator + "\r\n" + privilegesWithGrantOptionSQL;
				}
			}
			catch(Exception e)
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.IfxPrivilegeView).TraceError, "Error in GenerateGrantRevokeStatement in PrivilegeViewLUW");
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.IfxPrivilegeView).TraceError, e.StackTrace);
				VsaiDB2Trace.FncData( 235, 1, e.StackTrace );
			}
			return returnString;
		}

    }//PrivilegeViewIfx
}
