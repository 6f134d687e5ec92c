/*
 * Supplies the iSeries table privilege logic. GetPrivileges gives the privileges a designer can
 * edit. GenerateGrantRevokeStatement turns privilege lists that a caller has already assembled
 * into REVOKE, GRANT and WITH GRANT OPTION statements joined by the inherited StatementSeparator.
 * GetDbObjectDetails builds a catalog query that reads the current privileges of each grantee from
 * sysibm.sqltableprivileges. The first two methods trace and swallow their errors.
 * GetDbObjectDetails instead throws ArgumentException when the schema or name is missing.
 */
using System;
using System.Collections;

using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Provider.DB2;

namespace IBM.Data.Tools.Provider.DB2.iSeries
{
    /// <summary>
    /// Represents the  VSPrivilegeTableI  object for DB2 iSeries
    /// </summary>
    public class VSPrivilegeTableI : VSPrivilegeTableDB2
    {
         public VSPrivilegeTableI(VSConnection vsConnection) : base(vsConnection){ }

        #region override Methods
        /// <summary>
        /// GetPrivileges : Method to get the list of privilege types  
        /// </summary>       
        /// <returns>List of privlege types as list of YES and NO list's.</returns>
        public override ArrayList GetPrivileges()
        {
            // Created outside the try block so that the privileges added before a failure are
            // still returned.
            ArrayList arr = new ArrayList();
            try
            {
                // Only YesNoGrantList feeds the entries below, and all seven privileges share that
                // one list instance as their choices.
                ArrayList YesNoList = VSProviderUtil.GetYesNoPrivilegeList();
                ArrayList YesNoGrantList = VSProviderUtil.GetYesNoGrantPrivilegeList();
                // The entries are Select, Insert, Update, Delete, Alter, Index and References, in
                // that order. Each one starts at the entry that PrivilegeList.No indexes, so
                // nothing is granted by default.
                arr.Add(new VSDBPrivilege ("Select", YesNoGrantList, YesNoGrantList[(int)VSProviderUtil.PrivilegeList.No].ToString()));
                arr.Add(new VSDBPrivilege ("Insert", YesNoGrantList, YesNoGrantList[(int)VSProviderUtil.PrivilegeList.No].ToString()));
                arr.Add(new VSDBPrivilege ("Update", YesNoGrantList, YesNoGrantList[(int)VSProviderUtil.PrivilegeList.No].ToString()));
                arr.Add(new VSDBPrivilege ("Delete", YesNoGrantList, YesNoGrantList[(int)VSProviderUtil.PrivilegeList.No].ToString()));
                arr.Add(new VSDBPrivilege ("Alter", YesNoGrantList, YesNoGrantList[(int)VSProviderUtil.PrivilegeList.No].ToString()));
                arr.Add(new VSDBPrivilege("Index", YesNoGrantList, YesNoGrantList[(int)VSProviderUtil.PrivilegeList.No].ToString()));
                arr.Add(new VSDBPrivilege("References", YesNoGrantList, YesNoGrantList[(int)VSProviderUtil.PrivilegeList.No].ToString()));
            }
            catch (Exception e)
            {
                // Tracing goes through the IBMDB2I switch, so these messages appear only when that
                // component's error tracing is on.
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.IBMDB2I).TraceError, "Error in GetPrivileges in VSPrivilegeTableI");
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.IBMDB2I).TraceError, e.StackTrace);
                VsaiDB2Trace.FncData(VsaiDB2Trace.vsaiDB2FC.VSPrivilegeTableI_GetPrivileges, VsaiDB2Trace.vsaiDB2Rs.Error_2, e.StackTrace);

            }
            // The result holds seven entries on success and fewer if the loop above threw.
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
            // Starts as null and each branch appends to it. Because C# concatenates null as empty
            // text, the result begins with "\r\n", the separator and "\r\n". If no flag is set,
            // null is returned.
            string GrantRevokeSQLPrivilege = null;
            try
            {
                if (revokeExists)
                {
                    // The last two characters of the caller's list are cut before the ON clause is
                    // added. For "REVOKE SELECT, ", object "S.T" and identifier "U1", the
                    // statement becomes "REVOKE SELECT ON TABLE S.T FROM U1". A list shorter than
                    // two characters throws, and the catch then returns the statements built so
                    // far.
                    privilegesRevokeSQL = privilegesRevokeSQL.Substring(0, privilegesRevokeSQL.Length - 2);
                    privilegesRevokeSQL = privilegesRevokeSQL + " ON TABLE " + objName + " FROM ";
                    privilegesRevokeSQL = privilegesRevokeSQL + identifier;
                    GrantRevokeSQLPrivilege = GrantRevokeSQLPrivilege + "\r\n" + StatementSeparator + "\r\n" + privilegesRevokeSQL;
                }

                // GRANT is appended after REVOKE, so a privilege that appears in both lists is
                // first revoked and then granted again.
                if (grantExists)
                {
                    privilegesGrantSQL = privilegesGrantSQL.Substring(0, privilegesGrantSQL.Length - 2);
                    privilegesGrantSQL = privilegesGrantSQL + " ON TABLE " + objName + " TO " ;
                    privilegesGrantSQL = privilegesGrantSQL + identifier;
                    GrantRevokeSQLPrivilege = GrantRevokeSQLPrivilege + "\r\n" + StatementSeparator + "\r\n" + privilegesGrantSQL;
                }

                // Uses the same trimming and ON TABLE ... TO form as GRANT, then appends "WITH
                // GRANT OPTION" after three spaces. It always comes last in the combined text.
                if (withGrantOptionExists)
                {
                    privilegesWithGrantOptionSQL = privilegesWithGrantOptionSQL.Substring(0, privilegesWithGrantOptionSQL.Length - 2);
                    privilegesWithGrantOptionSQL = privilegesWithGrantOptionSQL + " ON TABLE " + objName + " TO " ;
                    privilegesWithGrantOptionSQL = privilegesWithGrantOptionSQL + identifier + "   WITH GRANT OPTION";
                    GrantRevokeSQLPrivilege = GrantRevokeSQLPrivilege + "\r\n" + StatementSeparator + "\r\n" + privilegesWithGrantOptionSQL;
                }
            }
            catch (Exception e)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.IBMDB2I).TraceError, "Error in GrantRevokeStatement in VSPrivilegeTableI");
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.IBMDB2I).TraceError, e.StackTrace);
                VsaiDB2Trace.FncData(VsaiDB2Trace.vsaiDB2FC.VSPrivilegeTableI_GenerateGrantRevokeStatement, VsaiDB2Trace.vsaiDB2Rs.Error_2, e.StackTrace);
            }

            // On an exception this returns whatever statements were appended before the failing
            // branch, or null if none were.
            return GrantRevokeSQLPrivilege;
        }
        #endregion

        /// <summary>
        /// Returns the object's privilege by querying the sysibm.sqltableprivileges view.
        /// </summary>
        /// <param name="schemaName">Object's schema name</param>
        /// <param name="uniqueName">Object's unique name</param>
        /// <returns>VSCommand object.</returns>
        /// <exception cref="System.ArgumentException">Thrown when schemaName or uniqueName length is 0 or null.</exception>
        public override VSCommand GetDbObjectDetails(string schemaName, string uniqueName)
        {
            // A null or empty schema is rejected before any SQL is built, and the error is traced
            // on the IBMDB2Connect switch.
            if ((schemaName == null) || (schemaName.Length == 0))
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.IBMDB2Connect).TraceError, "ArgumentException: GetDbObjectDetails");
                throw new ArgumentException ("GetDbObjectDetails");
            }

            // The same check applies to the object name, and it throws the same message.
            if ((uniqueName == null) || (uniqueName.Length == 0))
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.IBMDB2Connect).TraceError, "ArgumentException: GetDbObjectDetails");
                throw new ArgumentException ("GetDbObjectDetails");
            }
            // Doubling single quotes keeps names such as O'NEIL (becoming O''NEIL) inside the
            // quoted literals that the query repeats for each join.
            schemaName = schemaName.Replace("'", "''");
            uniqueName = uniqueName.Replace("'", "''");
            string strSQLGrant =  String.Empty;
            string pos = strSQLGrant;

            // Produces one row per grantee of the object. Each privilege column is 'G' when it is
            // grantable, 'Y' when it is granted, and 'N' otherwise. The LEFT OUTER JOINs keep a
            // grantee even when it lacks a given privilege. The granteetype and control columns
            // are constants. The INDEX join takes the schema and table from g.
            strSQLGrant =  pos +  "SELECT g.GRANTEE, 'U' AS granteetype, 'N' AS control, CASE WHEN alt.PRIVILEGE IS NOT NULL AND alt.IS_GRANTABLE = 'YES' THEN 'G' WHEN alt.PRIVILEGE IS NOT NULL THEN 'Y' ELSE 'N' END AS alter, CASE WHEN del.PRIVILEGE IS NOT NULL AND del.IS_GRANTABLE = 'YES' THEN 'G' WHEN del.PRIVILEGE IS NOT NULL THEN 'Y' ELSE 'N' END AS delete, CASE WHEN idx.PRIVILEGE IS NOT NULL AND idx.IS_GRANTABLE = 'YES' THEN 'G' WHEN idx.PRIVILEGE IS NOT NULL THEN 'Y' ELSE 'N' END AS index, CASE WHEN ins.PRIVILEGE IS NOT NULL AND ins.IS_GRANTABLE = 'YES' THEN 'G' WHEN ins.PRIVILEGE IS NOT NULL THEN 'Y' ELSE 'N' END AS insert, CASE WHEN sel.PRIVILEGE IS NOT NULL AND sel.IS_GRANTABLE = 'YES' THEN 'G' WHEN sel.PRIVILEGE IS NOT NULL THEN 'Y' ELSE 'N' END AS select, CASE WHEN ref.PRIVILEGE IS NOT NULL AND ref.IS_GRANTABLE = 'YES' THEN 'G' WHEN ref.PRIVILEGE IS NOT NULL THEN 'Y' ELSE 'N' END AS references, CASE WHEN upd.PRIVILEGE IS NOT NULL AND upd.IS_GRANTABLE = 'YES' THEN 'G' WHEN upd.PRIVILEGE IS NOT NULL THEN 'Y' ELSE 'N' END AS update "  +  " FROM " +  " (SELECT distinct (grantee), TABLE_SCHEM, TABLE_NAME FROM sysibm.sqltableprivileges WHERE TABLE_SCHEM='" + schemaName + "' and TABLE_NAME='" + uniqueName +   "') g LEFT OUTER JOIN sysibm.sqltableprivileges alt ON alt.TABLE_SCHEM = '" + schemaName +   "' AND alt.TABLE_NAME ='" + uniqueName +   "' AND g.GRANTEE = alt.GRANTEE and alt.PRIVILEGE = 'ALTER' LEFT OUTER JOIN sysibm.sqltableprivileges del ON del.TABLE_SCHEM = '" + schemaName +   "' AND del.TABLE_NAME ='" + uniqueName +   "' AND g.GRANTEE = del.GRANTEE and del.PRIVILEGE = 'DELETE' LEFT OUTER JOIN sysibm.sqltableprivileges idx ON idx.TABLE_SCHEM = g.TABLE_SCHEM AND idx.TABLE_NAME = g.TABLE_NAME AND g.GRANTEE = idx.GRANTEE and idx.PRIVILEGE = 'INDEX' LEFT OUTER JOIN sysibm.sqltableprivileges ins ON ins.TABLE_SCHEM = '" + schemaName +   "' AND ins.TABLE_NAME ='" + uniqueName +   "' AND g.GRANTEE = ins.GRANTEE and ins.PRIVILEGE = 'INSERT' LEFT OUTER JOIN sysibm.sqltableprivileges sel ON sel.TABLE_SCHEM = '" + schemaName +   "' AND sel.TABLE_NAME ='" + uniqueName +   "' AND g.GRANTEE = sel.GRANTEE and sel.PRIVILEGE = 'SELECT' LEFT OUTER JOIN sysibm.sqltableprivileges ref ON ref.TABLE_SCHEM = '" + schemaName +   "' AND ref.TABLE_NAME ='" + uniqueName +   "' AND g.GRANTEE = ref.GRANTEE and ref.PRIVILEGE = 'REFERENCES' LEFT OUTER JOIN sysibm.sqltableprivileges upd ON upd.TABLE_SCHEM = '" + schemaName +   "' AND upd.TABLE_NAME ='" + uniqueName +   "' AND g.GRANTEE = upd.GRANTEE and upd.PRIVILEGE = 'UPDATE' " ;
            string order =  String.Empty ;     
            strSQLGrant += order;
            // The full query text is written under the error trace level of the IBMDB2I switch, so
            // it is logged whenever error tracing is on.
            VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.IBMDB2I).TraceError, strSQLGrant);

            // The text is wrapped by the base class into a VSCommand and is not executed here.
            return base.GetSQLCommand(strSQLGrant);
        }
    }
}
