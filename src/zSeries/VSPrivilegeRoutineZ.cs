/*
 * Supplies the z/OS routine side of privilege editing: a catalog query against
 * SYSIBM.SYSROUTINEAUTH that reads existing EXECUTE grants for a procedure or function, a
 * one-entry Execute privilege list, a "PROCEDURE"/"FUNCTION"-prefixed object reference, and
 * GRANT/REVOKE script text. The choice between function and procedure comes from the inherited
 * VSCacheElementStr in the query and from the runtime type of the object in GetObjectName. Blank
 * input to the query builder throws ArgumentException, while failures in the privilege list and
 * script builder are only traced and swallowed, so callers get an empty list or partial text
 * instead.
 */
using System;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.IBMObjects;

namespace IBM.Data.Tools.Provider.DB2.zSeries
{
    /// <summary>
    /// Implementation of the VSPrivilegeRoutine interface for the z/OS Server
    /// </summary>
    public class VSPrivilegeRoutineZ : VSPrivilegeRoutineDB2
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="vsConnection">VSConnection that provides access to the database</param>
        public VSPrivilegeRoutineZ(VSConnection vsConnection)
            : base(vsConnection)
        {
        }

        /// <summary>
        /// Gets a command for obtaining the privileges for an object
        /// </summary>
        /// <param name="schemaName">Name of the schema</param>
        /// <param name="uniqueName">Name of the database object</param>
        /// <returns>VSCommand object</returns>
        public override VSCommand GetDbObjectDetails(string schemaName, string uniqueName)
        {
            // Both names must be non-null and non-empty; an empty string is rejected the same way
            // as null.
            if (schemaName == null || schemaName.Length == 0 || uniqueName == null || uniqueName.Length == 0)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.ProviderLayer).TraceError, "ArgumentException: GetDbObjectDetails");
                VsaiDB2Trace.FncData(681, (uint)CDE.CDE_ERROR, "ArgumentException: GetDbObjectDetails");
                throw new ArgumentException("GetDbObjectDetails");
            }

            // Single quotes are doubled so the names stay inside SQL string literals, e.g. O'NEIL
            // becomes O''NEIL.
            string safeSchemaName = schemaName.Replace("'", "''");
            string safeUniqueName = uniqueName.Replace("'", "''");
            string privilegesSQL = "";
            string selectSQL = "";
            privilegesSQL += "SELECT GRANTEE, GRANTEETYPE, EXECUTEAUTH AS EXECUTE FROM SYSIBM.SYSROUTINEAUTH";
            // When VSCacheElementStr is "UDF", only function rows (ROUTINETYPE 'F') are read,
            // ordered by GRANTEETYPE descending; otherwise only procedure rows ('P') whose
            // GRANTEETYPE is blank. Both branches skip grants whose grantee equals the schema
            // name.
            if (VSCacheElementStr.Equals("UDF"))
            {    
                selectSQL = " WHERE SCHEMA='" + safeSchemaName + "' and GRANTEE <> '"+ safeSchemaName+"' and SPECIFICNAME = '" + safeUniqueName + "' and ROUTINETYPE = 'F'ORDER BY GRANTEETYPE DESC";
            }
            else
            {
                selectSQL = " WHERE SCHEMA='" + safeSchemaName + "' and GRANTEE <> '" + safeSchemaName + "' and SPECIFICNAME = '" + safeUniqueName + "' and ROUTINETYPE = 'P' and GRANTEETYPE = ''";
            }
            
            privilegesSQL += selectSQL;

            VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.UILayer).TraceError, privilegesSQL);
            VsaiDB2Trace.FncData(681, (uint)CDE.CDE_PARM, privilegesSQL);
            // The finished text is traced before being wrapped by the inherited GetSQLCommand.
            return GetSQLCommand(privilegesSQL);
        }

        /// <summary>
        /// Gets the privileges
        /// </summary>
        /// <returns>ArrayList of VSPrivileges</returns>
        public override System.Collections.ArrayList GetPrivileges()
        {
            System.Collections.ArrayList privs = new System.Collections.ArrayList();

            try
            {
                System.Collections.ArrayList yesNoWithGrantPriv = VSProviderUtil.GetYesNoGrantPrivilegeList();
                // Routines expose a single Execute privilege whose default is element 1 of the
                // yes/no/grant choice list; a list with fewer than two entries throws, which is
                // caught below and leaves the returned list empty.
                privs.Add(new VSDBPrivilege("Execute", yesNoWithGrantPriv, yesNoWithGrantPriv[1].ToString()));

            }
            catch (Exception e)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.UILayer).TraceError, "Error in GetPrivileges in VSPrivilegeRoutineZ");
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.UILayer).TraceError, e.StackTrace);
                VsaiDB2Trace.FncData(680, (uint)CDE.CDE_ERROR, e.StackTrace);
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
            // Starts as null, so if no flag is set the method returns null; string concatenation
            // treats the null as empty for the first appended statement.
            string GRANT_REVOKE_SQL = null;
            try
            {
                // Statements are appended in a fixed order of REVOKE, then GRANT, then WITH GRANT
                // OPTION, each preceded by CRLF, StatementSeparator and CRLF, so the result begins
                // with a separator.
                if (revokeExists)
                {
                    // Each input list is expected to end with DB2Constants.COMMASEPARATOR, which
                    // is cut off; e.g. a revoke list "REVOKE EXECUTE" plus separator with objName
                    // "PROCEDURE S.P" and identifier U gives "REVOKE EXECUTE ON PROCEDURE S.P FROM
                    // U BY ALL RESTRICT". A list shorter than the separator makes Substring throw.
                    privilegesRevokeSQL = privilegesRevokeSQL.Substring(0, privilegesRevokeSQL.Length - DB2Constants.COMMASEPARATOR.Length);
                    privilegesRevokeSQL = privilegesRevokeSQL + " ON " + objName + " FROM ";
                    privilegesRevokeSQL = privilegesRevokeSQL + identifier + " BY ALL RESTRICT";
                    GRANT_REVOKE_SQL = GRANT_REVOKE_SQL + "\r\n" + StatementSeparator + "\r\n" + privilegesRevokeSQL;
                }

                if (grantExists)
                {
                    privilegesGrantSQL = privilegesGrantSQL.Substring(0, privilegesGrantSQL.Length - DB2Constants.COMMASEPARATOR.Length);
                    privilegesGrantSQL = privilegesGrantSQL + " ON " + objName + " TO ";
                    privilegesGrantSQL += identifier;
                    GRANT_REVOKE_SQL = GRANT_REVOKE_SQL + "\r\n" + StatementSeparator + "\r\n" + privilegesGrantSQL;
                }

                // Grants with the grant option are emitted as a separate statement rather than
                // merged into the plain GRANT.
                if (withGrantOptionExists)
                {
                    privilegesWithGrantOptionSQL = privilegesWithGrantOptionSQL.Substring(0, privilegesWithGrantOptionSQL.Length - DB2Constants.COMMASEPARATOR.Length);
                    privilegesWithGrantOptionSQL = privilegesWithGrantOptionSQL + " ON " + objName + " TO ";
                    privilegesWithGrantOptionSQL = privilegesWithGrantOptionSQL + identifier + " WITH GRANT OPTION";
                    GRANT_REVOKE_SQL = GRANT_REVOKE_SQL + "\r\n" + StatementSeparator + "\r\n" + privilegesWithGrantOptionSQL;
                }
            }
            catch (Exception e)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.UILayer).TraceError, "Error in GenerateGrantRevokeStatement in VSPrivilegeRoutineZ");
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.UILayer).TraceError, e.StackTrace);
                VsaiDB2Trace.FncData(679, (uint)CDE.CDE_ERROR, e.StackTrace);
            }

            VsaiDB2Trace.FncData(679, (uint)CDE.CDE_PARM, GRANT_REVOKE_SQL);
            return GRANT_REVOKE_SQL;
        }

        /// <summary>
        /// Builds the object reference used in statements: "PROCEDURE" or "FUNCTION", then
        /// schema.name, or just the name when the schema is null or only whitespace, e.g. schema S
        /// and name P give "PROCEDURE S.P". Any other ServerCore type returns null.
        /// </summary>
        public override String GetObjectName(ServerCore privilege)
        {
            string privSQL = null;
            Procedure proc = null;
            UserDefinedFunction func = null;

            if (privilege is Procedure)
            {
                // The preceding type check already guarantees a non-null cast here, so the null
                // test never fails.
                proc = privilege as Procedure;
                if (proc != null)
                {
                    privSQL = "PROCEDURE";
                    if (proc.SchemaName != null && proc.SchemaName.Trim().Length > 0)
                        privSQL = privSQL + " " + proc.SchemaName + "." + proc.Name;
                    else privSQL = privSQL + " " + proc.Name;
                }
            }
            else if (privilege is UserDefinedFunction)
            {
                func = privilege as UserDefinedFunction;
                if (func != null)
                {
                    privSQL = "FUNCTION";
                    if (func.SchemaName != null && func.SchemaName.Trim().Length > 0)
                        privSQL = privSQL + " " + func.SchemaName + "." + func.Name;
                    else
                        privSQL = privSQL + " " + func.Name;
                }
            }
            // The name parts are inserted unquoted, exactly as the object holds them.
            return privSQL;
        }
    }
}
