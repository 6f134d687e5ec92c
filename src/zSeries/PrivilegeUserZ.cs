/*
 * Specializes the DB2 user-privilege lookup for zSeries. It builds one catalog query that lists
 * grantees, traces the SQL text, and hands it to the inherited command builder.
 */
using System;
using Microsoft.VisualStudio;

using IBM.Data.Tools.Extension.Common;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Utilities.Common;

namespace IBM.Data.Tools.Provider.DB2.zSeries
{
	/// <summary>
	/// Summary description for PrivilegeUserZ.
	/// </summary>
	public class PrivilegeUserZ : PrivilegeUserDB2
	{
		public PrivilegeUserZ( VSConnection vsConnection ) : base( vsConnection ) { }

        /// <summary>
        /// Overrides the inherited lookup so that it reads the zSeries SYSIBM authorization tables
        /// instead of the base query.
        /// </summary>
        public override VSCommand GetDbObject()
        {
            VSTrace.EnterIf( VSTrace.GetTraceSwitch( VSComponent.DB2PrivilegeHelp ).TraceInfo );
            // UNION merges the grantees from each authorization table and drops duplicates, so a
            // user granted rights in several tables appears once. Each part except the
            // SYSSCHEMAAUTH one keeps only rows whose GRANTEETYPE is a single blank. FOR FETCH
            // ONLY WITH UR makes the cursor read-only and reads with uncommitted-read isolation.
            String sSqlCmd = "SELECT A.GRANTEE as user " +
                "FROM SYSIBM.SYSCOLAUTH A " +
                "WHERE A.GRANTEETYPE=' ' " +
                "UNION " +
                "SELECT A.GRANTEE as user " +
                "FROM SYSIBM.SYSDBAUTH A " +
                "WHERE A.GRANTEETYPE=' ' " +
                "UNION " +
                "SELECT A.GRANTEE as user " +
                "FROM SYSIBM.SYSPACKAUTH A " +
                "WHERE A.GRANTEETYPE=' ' " +
                "UNION " +
                "SELECT A.GRANTEE as user " +
                "FROM SYSIBM.SYSPLANAUTH A " +
                "WHERE A.GRANTEETYPE=' ' " +
                "UNION " +
                "SELECT A.GRANTEE as user " +
                "FROM SYSIBM.SYSRESAUTH A " +
                "WHERE A.GRANTEETYPE=' ' " +
                "UNION " +
                "SELECT A.GRANTEE as user " +
                "FROM SYSIBM.SYSTABAUTH A " +
                "WHERE A.GRANTEETYPE=' ' " +
                "UNION " +
                "SELECT A.GRANTEE as user " +
                "FROM SYSIBM.SYSUSERAUTH A " +
                "WHERE A.GRANTEETYPE=' ' " +
                "UNION " +
                "SELECT A.GRANTEE as user " +
                "FROM SYSIBM.SYSSCHEMAAUTH A " +
                "UNION " +
                "SELECT A.GRANTEE as user " +
                "FROM SYSIBM.SYSROUTINEAUTH A " +
                "WHERE A.GRANTEETYPE=' ' " +
                "FOR FETCH ONLY WITH UR";
            // The SQL text is written under the error-level switch and also to the DB2 function
            // trace.
            VSTrace.WriteLineIf( VSTrace.GetTraceSwitch( VSComponent.DB2PrivilegeHelp ).TraceError, sSqlCmd );
            VsaiDB2Trace.FncData( "vsProvider_GetData23", VsaiDB2Trace.step, sSqlCmd );
            // The base class turns the SQL text into the command object that this method returns.
            return base.GetSQLCommand( sSqlCmd );
        }
	}
}
