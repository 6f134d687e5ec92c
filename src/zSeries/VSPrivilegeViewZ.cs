using System;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Utilities.Common;

namespace IBM.Data.Tools.Provider.DB2.zSeries
{
    /// <summary>
    /// Implementation of the VSPrivilegeView interface for the z/OS Server
    /// </summary>
    public class VSPrivilegeViewZ : VSPrivilegeViewDB2
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="vsConnection">VSConnection that provides access to the database</param>
        public VSPrivilegeViewZ(VSConnection vsConnection)
            : base(vsConnection)
        {
        }

        /// <summary>
        /// Gets the privileges
        /// </summary>
        /// <returns>ArrayList of VSPrivileges</returns>
        public override System.Collections.ArrayList GetPrivileges()
        {
            // The list is returned even if building it fails, possibly empty.
            System.Collections.ArrayList privs = new System.Collections.ArrayList();

            try
            {

                // The result of this call is unused; view privileges use only the list with a
                // grant option.
                VSProviderUtil.GetYesNoPrivilegeList();
                System.Collections.ArrayList yesNoWithGrantPriv = VSProviderUtil.GetYesNoGrantPrivilegeList();

                // Views offer only the four data privileges; their names match the column aliases
                // in GetDbObjectDetails.
                privs.Add(new VSDBPrivilege("Select", yesNoWithGrantPriv, yesNoWithGrantPriv[1].ToString()));
                privs.Add(new VSDBPrivilege("Insert", yesNoWithGrantPriv, yesNoWithGrantPriv[1].ToString()));
                privs.Add(new VSDBPrivilege("Update", yesNoWithGrantPriv, yesNoWithGrantPriv[1].ToString()));
                privs.Add(new VSDBPrivilege("Delete", yesNoWithGrantPriv, yesNoWithGrantPriv[1].ToString()));

            }
            catch (Exception e)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.UILayer).TraceError, "Error in GetPrivileges in VSPrivilegeViewZ");
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.UILayer).TraceError, e.StackTrace);
                VsaiDB2Trace.FncData(684, (uint)CDE.CDE_ERROR, e.StackTrace);
            }
            return privs;
        }

        /// <summary>
        /// Generates the GRANT or REVOKE statement for revoking all the privileges of a particular type for the list of objects
        /// </summary>
        /// <param name="privilegesGrantSQL">Input privileges list for GRANT SQL</param>
        /// <param name="privilegesRevokeSQL">Input privileges list for REVOKE SQL</param>
        /// <param name="privilegesWithGrantOptionSQL">Input privileges list for WITH_GRANT_OPTION SQL</param>
        /// <param name="grantExists">Flag to denote whether GRANT privileges exist</param>
        /// <param name="revokeExists">Flag to denote whether REVOKE privileges exist</param>
        /// <param name="withGrantOptionExists">Flag to denote whether WITH GRANT OPTION privileges exist</param>
        /// <param name="identifier">Input class (user/group)</param>
        /// <param name="privilegeType">Input privilege type</param>
        /// <param name="objName">Database object name</param>
        /// <returns>Returns the GRANT or REVOKE statement</returns>
        public override string GenerateGrantRevokeStatement(string privilegesGrantSQL, string privilegesRevokeSQL, string privilegesWithGrantOptionSQL, bool grantExists, bool revokeExists, bool withGrantOptionExists, string identifier, string privilegeType, string objName)
        {
            // Stays null when no flag is set.
            string GRANT_REVOKE_SQL = null;
            try
            {
                if (revokeExists)
                {
                    // Drops the trailing separator left by the caller's list, e.g. "SELECT,
                    // UPDATE, " becomes "SELECT, UPDATE". A list shorter than the separator
                    // throws.
                    privilegesRevokeSQL = privilegesRevokeSQL.Substring(0, privilegesRevokeSQL.Length - DB2Constants.COMMASEPARATOR.Length);
                    // Views are addressed with the ON TABLE keyword, the same as tables.
                    privilegesRevokeSQL = privilegesRevokeSQL + " ON TABLE " + objName + " FROM ";
                    privilegesRevokeSQL = privilegesRevokeSQL + identifier + " BY ALL";
                    GRANT_REVOKE_SQL = GRANT_REVOKE_SQL + "\r\n" + StatementSeparator + "\r\n" + privilegesRevokeSQL;
                }
                // GRANT follows REVOKE so rights re-granted in the same edit remain in place.
                if (grantExists)
                {
                    privilegesGrantSQL = privilegesGrantSQL.Substring(0, privilegesGrantSQL.Length - DB2Constants.COMMASEPARATOR.Length);
                    privilegesGrantSQL = privilegesGrantSQL + " ON TABLE " + objName + " TO ";
                    privilegesGrantSQL += identifier;
                    GRANT_REVOKE_SQL = GRANT_REVOKE_SQL + "\r\n" + StatementSeparator + "\r\n" + privilegesGrantSQL;
                }

                if (withGrantOptionExists)
                {
                    privilegesWithGrantOptionSQL = privilegesWithGrantOptionSQL.Substring(0, privilegesWithGrantOptionSQL.Length - DB2Constants.COMMASEPARATOR.Length);
                    privilegesWithGrantOptionSQL = privilegesWithGrantOptionSQL + " ON TABLE " + objName + " TO ";
                    privilegesWithGrantOptionSQL = privilegesWithGrantOptionSQL + identifier + "   WITH GRANT OPTION";
                    GRANT_REVOKE_SQL = GRANT_REVOKE_SQL + "\r\n" + StatementSeparator + "\r\n" + privilegesWithGrantOptionSQL;
                }
            }
            catch (Exception e)
            {
                // Unlike the table version, only the message is traced, not the stack.
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.UILayer).TraceError, "Error in GenerateGrantRevokeStatement in VSPrivilegeViewZ");
                VsaiDB2Trace.FncData(683, (uint)CDE.CDE_ERROR, e.Message);
            }

            return GRANT_REVOKE_SQL;
        }

        /// <summary>
        /// Gets a command for obtaining the privileges for an object
        /// </summary>
        /// <param name="schemaName">Name of the schema</param>
        /// <param name="uniqueName">Name of the database object</param>
        /// <returns>VSCommand object</returns>
        public override VSCommand GetDbObjectDetails(string schemaName, string uniqueName)
        {
            if (schemaName == null || schemaName.Length == 0 || uniqueName == null || uniqueName.Length == 0)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.ProviderLayer).TraceError, "ArgumentException: GetDbObjectDetails");
                VsaiDB2Trace.FncData(682, (uint)CDE.CDE_ERROR, "ArgumentException: GetDbObjectDetails");
                throw new ArgumentException("GetDbObjectDetails");
            }

            string privilegesSQL = "";
            // Views are read from the same table authorization catalog as tables, with only the
            // four data authority columns.
            privilegesSQL += "SELECT GRANTEE, GRANTEETYPE, DELETEAUTH as delete, INSERTAUTH as insert, SELECTAUTH as select, UPDATEAUTH as update FROM SYSIBM.SYSTABAUTH";
            // Quotes are doubled to keep names inside the literals; only rows with a blank grantee
            // type are returned.
            privilegesSQL += " WHERE TCREATOR='" + schemaName.Replace("'", "''") + "' and TTNAME = '" + uniqueName.Replace("'", "''") + "' and GRANTEETYPE = ''";

            VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.UILayer).TraceError, privilegesSQL);
            VsaiDB2Trace.FncData(682, (uint)CDE.CDE_PARM, privilegesSQL);
            return GetSQLCommand(privilegesSQL);
        }
    }
}
