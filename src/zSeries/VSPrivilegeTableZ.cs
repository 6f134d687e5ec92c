using System;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Utilities.Common;

namespace IBM.Data.Tools.Provider.DB2.zSeries
{
    /// <summary>
    /// Implementation of the VSPrivilegeTable interface for the z/OS Server
    /// </summary>
    public class VSPrivilegeTableZ : VSPrivilegeTableDB2
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="vsConnection">VSConnection that provides access to the database</param>
        public VSPrivilegeTableZ(VSConnection vsConnection)
            : base(vsConnection)
        {
        }

        /// <summary>
        /// Gets the privileges
        /// </summary>
        /// <returns>ArrayList of VSPrivileges</returns>
        public override System.Collections.ArrayList GetPrivileges()
        {
            // The list is returned even when building it fails part way, so callers may get fewer
            // entries than expected rather than an exception.
            System.Collections.ArrayList privs = new System.Collections.ArrayList();

            try
            {
                // The result of this call is discarded; only the list with a grant option is used
                // for table privileges.
                VSProviderUtil.GetYesNoPrivilegeList();
                System.Collections.ArrayList yesNoWithGrantPriv = VSProviderUtil.GetYesNoGrantPrivilegeList();

                // Every privilege starts at the second entry of the choice list, so that list must
                // hold at least two entries or this throws and the list stays empty.
                privs.Add(new VSDBPrivilege("Select", yesNoWithGrantPriv, yesNoWithGrantPriv[1].ToString()));
                privs.Add(new VSDBPrivilege("Insert", yesNoWithGrantPriv, yesNoWithGrantPriv[1].ToString()));
                privs.Add(new VSDBPrivilege("Update", yesNoWithGrantPriv, yesNoWithGrantPriv[1].ToString()));
                privs.Add(new VSDBPrivilege("Delete", yesNoWithGrantPriv, yesNoWithGrantPriv[1].ToString()));
                privs.Add(new VSDBPrivilege("Trigger", yesNoWithGrantPriv, yesNoWithGrantPriv[1].ToString()));
                privs.Add(new VSDBPrivilege("Alter", yesNoWithGrantPriv, yesNoWithGrantPriv[1].ToString()));
                // The order here is the order the privileges appear in the editor; the names match
                // the column aliases read back from the catalog query.
                privs.Add(new VSDBPrivilege("Index", yesNoWithGrantPriv, yesNoWithGrantPriv[1].ToString()));
                privs.Add(new VSDBPrivilege("References", yesNoWithGrantPriv, yesNoWithGrantPriv[1].ToString()));
            }
            catch (Exception e)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.UILayer).TraceError, "Error in GetPrivileges in VSPrivilegeTableZ");
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.UILayer).TraceError, e.StackTrace);
                VsaiDB2Trace.FncData(687, (uint)CDE.CDE_ERROR, e.StackTrace);
            }
            return privs;
        }

        /// <summary>
        /// Generates the GRANT or REVOKE statement for revoking all the privileges of a particular type for the list of objects
        /// </summary>
        /// <param name="privilegesGrantSQL">Input privileges list for GRANT SQL</param>
        /// <param name="privilegesRevokeSQL">Input privileges list for REVOKE SQL</param>
        /// <param name="privilegesWithGrantOptionSQL">Input privileges list for WITH GRANT OPTION SQL</param>
        /// <param name="grantExists">Flag to denote whether GRANT privileges exist</param>
        /// <param name="revokeExists">Flag to denote whether REVOKE privileges exist</param>
        /// <param name="withGrantOptionExists">Flag to denote whether WITH GRANT OPTION privileges exist</param>
        /// <param name="identifier">Input class (user/group)</param>
        /// <param name="privilegeType">Input privilege type</param>
        /// <param name="objName">Database object name</param>
        /// <returns>Returns the GRANT or REVOKE statement</returns>
        public override string GenerateGrantRevokeStatement(string privilegesGrantSQL, string privilegesRevokeSQL, string privilegesWithGrantOptionSQL, bool grantExists, bool revokeExists, bool withGrantOptionExists, string identifier, string privilegeType, string objName)
        {
            // Starts as null, so if no flag is set the method returns null rather than an empty
            // string.
            string GRANT_REVOKE_SQL = null;
            try
            {
                // The REVOKE is emitted before the GRANT statements so that rights removed and
                // rights granted again in one edit end up granted.
                if (revokeExists)
                {
                    // Each privilege list arrives with a trailing separator; for example "SELECT,
                    // INSERT, " loses its last COMMASEPARATOR before the ON clause is added. A
                    // list shorter than the separator makes Substring throw.
                    privilegesRevokeSQL = privilegesRevokeSQL.Substring(0, privilegesRevokeSQL.Length - DB2Constants.COMMASEPARATOR.Length);
                    privilegesRevokeSQL = privilegesRevokeSQL + " ON TABLE " + objName + " FROM ";
                    // BY ALL removes the privilege whatever grantor gave it, not only grants made
                    // by the current user.
                    privilegesRevokeSQL = privilegesRevokeSQL + identifier + " BY ALL";
                    // Every statement, including the first, is preceded by a line break and the
                    // separator, so the result begins with a separator line.
                    GRANT_REVOKE_SQL = GRANT_REVOKE_SQL + "\r\n" + StatementSeparator + "\r\n" + privilegesRevokeSQL;
                }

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
                    // Privileges chosen with the grant option get their own GRANT statement,
                    // separate from plain grants to the same identifier.
                    privilegesWithGrantOptionSQL = privilegesWithGrantOptionSQL + identifier + "   WITH GRANT OPTION";
                    GRANT_REVOKE_SQL = GRANT_REVOKE_SQL + "\r\n" + StatementSeparator + "\r\n" + privilegesWithGrantOptionSQL;
                }
            }
            catch (Exception e)
            {
                // Errors are only traced; the caller receives whatever statements were built
                // before the failure, possibly null.
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.UILayer).TraceError, "Error in GenerateGrantRevokeStatement in VSPrivilegeTableZ");
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.UILayer).TraceError, e.StackTrace);
                VsaiDB2Trace.FncData(686, (uint)CDE.CDE_ERROR, e.StackTrace);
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
            // An empty schema or object name is rejected before any SQL is built.
            if (schemaName == null || schemaName.Length == 0 || uniqueName == null || uniqueName.Length == 0)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.ProviderLayer).TraceError, "ArgumentException: GetDbObjectDetails");
                VsaiDB2Trace.FncData(685, (uint)CDE.CDE_ERROR, "ArgumentException: GetDbObjectDetails");
                throw new ArgumentException("GetDbObjectDetails");
            }

            string privilegesSQL = "";
            // The aliases give each authority column the same name as the privilege in
            // GetPrivileges, which is how rows are matched to editor entries.
            privilegesSQL += "SELECT GRANTEE, GRANTEETYPE, TRIGGERAUTH as trigger, ALTERAUTH as alter, DELETEAUTH as delete, INDEXAUTH as index, INSERTAUTH as insert, SELECTAUTH as select, REFERENCESAUTH as references, UPDATEAUTH as update FROM SYSIBM.SYSTABAUTH";
            // Single quotes are doubled so names containing a quote stay inside the string
            // literal. The GRANTEETYPE filter keeps only rows whose grantee type is blank.
            privilegesSQL += " WHERE TCREATOR='" + schemaName.Replace("'", "''") + "' and TTNAME = '" + uniqueName.Replace("'", "''") + "' and GRANTEETYPE = ''";

            // The generated query is written to the error trace level as well as the parameter
            // trace.
            VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.UILayer).TraceError, privilegesSQL);
            VsaiDB2Trace.FncData(685, (uint)CDE.CDE_PARM, privilegesSQL);

            return GetSQLCommand(privilegesSQL);
        }
    }
}
