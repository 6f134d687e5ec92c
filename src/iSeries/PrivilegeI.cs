using System;
using System.Collections;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.Utilities.Common;

namespace IBM.Data.Tools.Provider.DB2.iSeries
{
    /// <summary>
    /// VSPrivilegeRoutine for iSeries
    /// </summary>
    public class VSPrivilegeRoutineI : VSPrivilegeRoutineDB2
    {
        /// <summary>
        /// Class Constructor
        /// </summary>
        /// <param name="vsConnection">VSConnection</param>
        public VSPrivilegeRoutineI(VSConnection vsConnection)
            : base(vsConnection)
        {
        }

        /// <summary>
        /// Get the routine privileges that can be granted or revoked to/from a user
        /// </summary>
        /// <returns>ArrayList of VSDBPrivilege objects</returns>
        public override ArrayList GetPrivileges()
        {
            // An empty list is returned when building the privilege list fails, because the catch
            // block only traces the error.
            ArrayList arrPrivileges = new ArrayList();
            try
            {
                // The second entry of the yes/no list is used as the initial state of each
                // privilege, so this list must hold at least two entries or the indexer throws
                // into the catch below.
                ArrayList yesNo = VSProviderUtil.GetYesNoGrantPrivilegeList();

                // Only Execute and Alter are offered for routines on this platform; the names are
                // passed as they stand and must match what the grant and revoke builders expect.
                arrPrivileges.Add(new VSDBPrivilege("Execute", yesNo, yesNo[1].ToString()));
                arrPrivileges.Add(new VSDBPrivilege("Alter", yesNo, yesNo[1].ToString()));
            }
            catch (Exception e)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.PROVIDER_NUODL).TraceError, "Error in GetPrivileges in VSPrivilegeRoutineI");
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.PROVIDER_NUODL).TraceError, e.StackTrace);
                VsaiDB2Trace.FncData(544, 1, e.StackTrace);
            }

            return arrPrivileges;
        }

        /// <summary>
        /// Generate Grant/Revoke privilege SQL for iSeries
        /// </summary>
        /// <param name="privilegesGrantSQL">privilegesGrantSQL</param>
        /// <param name="privilegesRevokeSQL">privilegesRevokeSQL</param>
        /// <param name="privilegesWithGrantOptionSQL">privilegesWithGrantOptionSQL</param>
        /// <param name="grantExists">true if grantExists, otherwise false</param>
        /// <param name="revokeExists">true if revokeExists, otherwise false</param>
        /// <param name="withGrantOptionExists">true if withGrantOptionExists, otherwise false</param>
        /// <param name="identifier">identifier (user or group name)</param>
        /// <param name="privilegeType">privilege type</param>
        /// <param name="objName">object name</param>
        /// <returns>Grant/Revoke SQL string</returns>
        public override string GenerateGrantRevokeStatement(string privilegesGrantSQL, string privilegesRevokeSQL,
          string privilegesWithGrantOptionSQL, bool grantExists, bool revokeExists, bool withGrantOptionExists,
          string identifier, string privilegeType, string objName)
        {
            // Starts as null, and concatenating null yields an empty string, so every statement
            // that is added begins with a line break and a separator line.
            string privilegeSQL = null;

            try
            {
                // Revoke is emitted before the grant statements so that a privilege removed and
                // then granted again ends up granted.
                if (revokeExists)
                {
                    // The last two characters of each incoming privilege list are dropped, which
                    // assumes it ends with a two-character list separator; a string shorter than
                    // two characters throws and is caught below.
                    privilegesRevokeSQL = privilegesRevokeSQL.Substring(0, privilegesRevokeSQL.Length-2);
                    privilegesRevokeSQL += " ON " + objName + " FROM " ;
                    privilegesRevokeSQL += identifier;

                    // Each statement is placed on its own line between separator lines, so the
                    // result can be split and run one statement at a time.
                    privilegeSQL = privilegeSQL + "\r\n" + StatementSeparator + "\r\n" + privilegesRevokeSQL;
                }
                if (grantExists)
                {
                    privilegesGrantSQL = privilegesGrantSQL.Substring(0, privilegesGrantSQL.Length-2);
                    privilegesGrantSQL += " ON " + objName + " TO " ;
                    privilegesGrantSQL += identifier;

                    privilegeSQL = privilegeSQL + "\r\n" + StatementSeparator + "\r\n" + privilegesGrantSQL;
                }
                // Privileges given with grant option are a separate GRANT statement from plain
                // grants, because the clause applies to the whole statement.
                if (withGrantOptionExists)
                {
                    privilegesWithGrantOptionSQL = privilegesWithGrantOptionSQL.Substring(0, privilegesWithGrantOptionSQL.Length-2);
                    privilegesWithGrantOptionSQL += " ON " + objName + " TO " ;
                    privilegesWithGrantOptionSQL += identifier + " WITH GRANT OPTION";

                    privilegeSQL = privilegeSQL + "\r\n" + StatementSeparator + "\r\n" + privilegesWithGrantOptionSQL;
                }
            }
            catch (Exception e)
            {
                // On failure, whatever SQL was built before the exception is returned, and it may
                // be partial or null.
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.PROVIDER_NUODL).TraceError, "Error in GenerateGrantRevokeStatement in VSPrivilegeRoutineI");
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.PROVIDER_NUODL).TraceError, e.StackTrace);
                VsaiDB2Trace.FncData(543, 1, e.StackTrace);
            }
            return privilegeSQL;
        }

        /// <summary>
        /// Get Object Name and Object type for iSeries
        /// </summary>
        /// <param name="sc">Routine object</param>
        /// <returns>Object Name and Object Type string</returns>
        public override string GetObjectName(ServerCore sc)
        {
            // Null is returned when the routine is neither of the two handled types.
            string objecttype = null;
            Procedure uproc = sc as Procedure;
            UserDefinedFunction ufun = sc as UserDefinedFunction;

            if (uproc != null)
            {
                // When a specific name is present, the SPECIFIC form is used because it identifies
                // one overload exactly; otherwise the plain routine name is used.
                if (uproc.GetSpecificName() != null && uproc.GetSpecificName().Length != 0)
                {
                    objecttype = "SPECIFIC PROCEDURE";
                    // The schema qualifier is added only when it is not blank after trimming;
                    // otherwise the name is left unqualified.
                    if (uproc.SchemaName != null && uproc.SchemaName.Trim().Length>0)
                        objecttype = objecttype + " " + uproc.SchemaName + "." + uproc.GetSpecificName();
                    else
                        objecttype = objecttype + " " + uproc.GetSpecificName();
                }
                else
                {
                    objecttype = "PROCEDURE";
                    if (uproc.SchemaName != null && uproc.SchemaName.Trim().Length>0)
                        objecttype = objecttype + " " + uproc.SchemaName + "." + uproc.Name;
                    else
                        objecttype = objecttype + " " + uproc.Name;
                }
            }
            else if (ufun != null)
            {
                // Functions follow the same rules as procedures: use the specific name when it is
                // set, and qualify with the schema only when it is non-blank.
                if (ufun.GetSpecificName() != null && ufun.GetSpecificName().Length != 0)
                {
                    objecttype = "SPECIFIC FUNCTION";
                    if (ufun.SchemaName != null && ufun.SchemaName.Trim().Length>0)
                        objecttype = objecttype + " " + ufun.SchemaName + "." + ufun.GetSpecificName();
                    else
                        objecttype = objecttype + " " + ufun.GetSpecificName();
                }
                else
                {
                    objecttype = "FUNCTION";
                    if (ufun.SchemaName != null && ufun.SchemaName.Trim().Length>0)
                        objecttype = objecttype + " " + ufun.SchemaName + "." + ufun.Name;
                    else
                        objecttype = objecttype + " " + ufun.Name;
                }
            }
            return objecttype;
        }

        /// <summary>
        /// Get Routine Database object details
        /// </summary>
        /// <param name="schemaName">Schema Name</param>
        /// <param name="uniqueName">Routine Specific Name</param>
        /// <returns>VSCommand</returns>
        public override VSCommand GetDbObjectDetails(string schemaName, string uniqueName)
        {
            //No Op for iSeries
            return null;
        }
    }

    /// <summary>
    /// PrivilegeUser Class for iSeries
    /// </summary>
    public class PrivilegeUserI:PrivilegeUserDB2
    {
        /// <summary>
        /// Class Constructor
        /// </summary>
        /// <param name="vsConnection">VSConnection</param>
        public PrivilegeUserI(VSConnection vsConnection):base(vsConnection)
        {
        }

        /// <summary>
        /// Get SQLCommand to check if user exists in the database
        /// </summary>
        /// <returns>VSCommand</returns>
        public override VSCommand GetDbObject()
        {
            //No Op for i series
            return null;
        }
    }

    /// <summary>
    /// PrivilegeGroup Class for iSeries
    /// </summary>
    public class PrivilegeGroupI:PrivilegeGroupDB2
    {
        /// <summary>
        /// Class Constructor
        /// </summary>
        /// <param name="vsConnection">VSConnection</param>
        public PrivilegeGroupI(VSConnection vsConnection):base(vsConnection)
        {
        }

        /// <summary>
        /// Get SQLCommand to check if group exists in the database
        /// </summary>
        /// <returns>VSCommand</returns>
        public override VSCommand GetDbObject()
        {
            //No Op for i
            return null;
        }
    }
}
