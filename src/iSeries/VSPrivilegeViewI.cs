/*
 * Supplies the iSeries view privilege logic. It offers four editable privileges and builds REVOKE,
 * GRANT and WITH GRANT OPTION text in the same way as the table variant, using " ON TABLE " and
 * the inherited StatementSeparator. GetDbObjectDetails yields null rather than a catalog query, so
 * callers must handle a missing command for views. Errors in the two builder methods are traced
 * and swallowed.
 */
using System;
using System.Collections;

using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Provider.DB2;

namespace IBM.Data.Tools.Provider.DB2.iSeries 
{
    /// <summary>
    /// Represents the  VSPrivilegeViewI  object for DB2 iSeries
    /// </summary>
    public class VSPrivilegeViewI : VSPrivilegeViewDB2
    {
        public VSPrivilegeViewI(VSConnection vsConnection) : base(vsConnection){ }

        #region override Methods
        /// <summary>
        /// GetPrivileges : Method to get the list of privilege types  
        /// </summary>       
        /// <returns>List of privlege types as list of YES and NO list's.</returns>
        public override ArrayList GetPrivileges()
        {
            // Created before the try block so that a partial list is still returned if an entry
            // fails to build.
            ArrayList arr = new ArrayList();
            try
            {
                ArrayList YesNoList = VSProviderUtil.GetYesNoPrivilegeList();
                ArrayList YesNoGrantList = VSProviderUtil.GetYesNoGrantPrivilegeList();
                // The four entries are Select, Insert, Update and Delete, in that order. Each uses
                // the shared YesNoGrantList as its choices and defaults to the entry that
                // PrivilegeList.No indexes.
                arr.Add(new VSDBPrivilege ("Select", YesNoGrantList, YesNoGrantList[(int)VSProviderUtil.PrivilegeList.No].ToString()));
                arr.Add(new VSDBPrivilege ("Insert", YesNoGrantList, YesNoGrantList[(int)VSProviderUtil.PrivilegeList.No].ToString()));
                arr.Add(new VSDBPrivilege ("Update", YesNoGrantList, YesNoGrantList[(int)VSProviderUtil.PrivilegeList.No].ToString()));
                arr.Add(new VSDBPrivilege ("Delete", YesNoGrantList, YesNoGrantList[(int)VSProviderUtil.PrivilegeList.No].ToString()));
            }
            catch (Exception e)
            {
                // These messages go to the IBMDB2I switch and to the DB2 function trace, and the
                // exception is not rethrown.
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.IBMDB2I).TraceError, "Error in GetPrivileges in VSPrivilegeViewI");
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.IBMDB2I).TraceError, e.StackTrace);
                VsaiDB2Trace.FncData(VsaiDB2Trace.vsaiDB2FC.VSPrivilegeViewI_GetPrivileges, VsaiDB2Trace.vsaiDB2Rs.Error_2, e.StackTrace);
            }
            return arr; 
        }

        /// <summary>
        /// GenerateGrantRevokeStatement
        /// </summary>
        /// <param name="privilegesGrantSQL">grant sql</param>
        /// <param name="privilegesRevokeSQL">revoke sql</param>
        /// <param name="privilegesWithGrantOptionSQL">grant with grant sql</param>
        /// <param name="grantExists">true : if grant present</param>
        /// <param name="revokeExists">true : if revoke present</param>
        /// <param name="withGrantOptionExists">true : if withgrant present</param>
        /// <param name="identifier">AUTHID</param>
        /// <param name="privilegeType">priviledge type</param>
        /// <param name="objName">object name</param>
        /// <returns>string containing revoke sql, grant sql and withgrant sql</returns>
        public override string GenerateGrantRevokeStatement(string privilegesGrantSQL,
                                                    string privilegesRevokeSQL,
                                                    string privilegesWithGrantOptionSQL,
                                                    bool grantExists,
                                                    bool revokeExists,
                                                    bool withGrantOptionExists,
                                                    string identifier,
                                                    string privilegeType,
                                                    string objName)
        {
            // Null plus text yields text, so the result starts with "\r\n", the separator and
            // "\r\n" when any flag is set, and stays null when none is.
            string GrantRevokeSQLPrivilege = null;
            try
            {
                if (revokeExists)
                {
                    // The last two characters of the caller's list are removed. For example,
                    // "REVOKE SELECT, " with view "S.V" and identifier "U1" becomes "REVOKE SELECT
                    // ON TABLE S.V FROM U1".
                    privilegesRevokeSQL = privilegesRevokeSQL.Substring(0, privilegesRevokeSQL.Length - 2);
                    privilegesRevokeSQL = privilegesRevokeSQL + " ON TABLE " + objName + " FROM " ;
                    privilegesRevokeSQL = privilegesRevokeSQL + identifier;
                    GrantRevokeSQLPrivilege = GrantRevokeSQLPrivilege + "\r\n" + StatementSeparator + "\r\n" + privilegesRevokeSQL;
                }

                // GRANT follows REVOKE, so a privilege present in both lists ends up granted.
                if (grantExists)
                {
                    privilegesGrantSQL = privilegesGrantSQL.Substring(0, privilegesGrantSQL.Length - 2);
                    privilegesGrantSQL = privilegesGrantSQL + " ON TABLE " + objName + " TO "  ;
                    privilegesGrantSQL = privilegesGrantSQL + identifier;
                    GrantRevokeSQLPrivilege = GrantRevokeSQLPrivilege + "\r\n" + StatementSeparator + "\r\n" + privilegesGrantSQL;
                }

                // The WITH GRANT OPTION statement is appended last, with three spaces before the
                // clause.
                if (withGrantOptionExists)
                {
                    privilegesWithGrantOptionSQL = privilegesWithGrantOptionSQL.Substring(0, privilegesWithGrantOptionSQL.Length - 2);
                    privilegesWithGrantOptionSQL = privilegesWithGrantOptionSQL + " ON TABLE " + objName + " TO "  ;
                    privilegesWithGrantOptionSQL = privilegesWithGrantOptionSQL + identifier + "   WITH GRANT OPTION";
                    GrantRevokeSQLPrivilege = GrantRevokeSQLPrivilege + "\r\n" + StatementSeparator + "\r\n" + privilegesWithGrantOptionSQL;
                }
            }
            catch (Exception e)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.IBMDB2I).TraceError, "Error in GenerateGrantRevokeStatement in VSPrivilegeViewI");
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.IBMDB2I).TraceError, e.StackTrace);
                VsaiDB2Trace.FncData(VsaiDB2Trace.vsaiDB2FC.VSPrivilegeViewI_GenerateGrantRevokeStatement, VsaiDB2Trace.vsaiDB2Rs.Error_2, e.StackTrace);
            }
            // After an exception this returns the statements built before the failing branch, or
            // null.
            return GrantRevokeSQLPrivilege;
        }
        #endregion

        /// <summary>
        /// GetDbObjectDetails
        /// </summary>
        /// <param name="schemaName">schema</param>
        /// <param name="uniqueName">object name</param>
        public override VSCommand GetDbObjectDetails(string schemaName, string uniqueName)
        {
         // No privilege query command is produced for views, whatever schema and name are passed.
         return null;
        }
    }
}
