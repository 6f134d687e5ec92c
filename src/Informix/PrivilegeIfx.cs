using System.Data.Common;
using System.Windows.Forms;

using IBM.Data.Tools.Extension.Common;
using IBM.Data.DB2;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.Provider.DB2;

namespace IBM.Data.Tools.Provider.DB2.Informix
{
	/// <summary>
	/// Represents the Informix privilege users.
	/// </summary>
	public class PrivilegeUserIfx : PrivilegeUserDB2
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PrivilegeUserIfx"/> class.
		/// </summary>
		/// <param name="vsConnection">The <see cref="VSConnection"/></param>
		public PrivilegeUserIfx(VSConnection vsConnection): base(vsConnection)
		{
		}


		/// <summary>
		/// Get all the Informix users using the SQL.
		/// </summary>
		/// <returns>
		/// A VSCommand with the list of users.
		/// </returns>
		public override VSCommand GetDbObject()
		{
			
			string sql;

			VSTrace.EnterIf(VSTrace.GetTraceSwitch(VSComponent.DB2UDB).TraceInfo);
			// The inner UNION gathers every grantee from each authorization catalog plus every
			// sysusers entry, and UNION drops duplicates. sysusers rows typed 'G' stay tagged 'G'
			// and all other types become 'U'; the outer filter keeps only 'U', so group names from
			// sysusers never appear in this list.
			sql = 
				"select username as \"USER\" from " + 
				"(select distinct grantee as username, 'U' as usertype from informix.systabauth " + 
				"union select distinct grantee as username, 'U' as usertype  from informix.sysprocauth " + 
				"union select distinct grantee as username, 'U' as usertype from informix.sysfragauth " +
				"union select distinct grantee as username, 'U' as usertype from informix.syslangauth " + 
				"union select distinct grantee as username, 'U' as usertype from informix.sysroleauth " + 
				"union select distinct grantee as username, 'U' as usertype from informix.sysxtdtypeauth " + 
				"union select distinct username, case when usertype ='G' then 'G' else 'U'  end from informix.sysusers" +
				") where usertype = 'U'";

			// The statement is written only when the error trace level is on.
			VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.DB2UDB).TraceError, sql);
			// 239 and 1 are passed unchanged to the DB2 trace; the group query uses 240.
			VsaiDB2Trace.FncData (239, 1, sql);

			// The query is only built here; the base class wraps it in a command, and it runs
			// later.
			return base.GetSQLCommand (sql);
		}		
	}


	/// <summary>
	/// Represents the Informix privilege groups.
	/// </summary>
	public class PrivilegeGroupIfx : PrivilegeGroupDB2
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PrivilegeGroupIfx"/> class.
		/// </summary>
		/// <param name="vsConnection">The <see cref="VSConnection"/></param>
		public PrivilegeGroupIfx(VSConnection vsConnection) : base(vsConnection)
		{
		}


		/// <summary>
		/// Get all the Informix groups using the SQL.
		/// </summary>
		/// <returns>
		/// A VSCommand with the list of groups.
		/// </returns>
		public override VSCommand GetDbObject()
		{
			string sql;

			VSTrace.EnterIf(VSTrace.GetTraceSwitch(VSComponent.DB2UDB).TraceInfo);
			// Only sysusers is read, so a group is listed even when it holds no granted privilege.
			sql = 
				"select distinct(username) as \"GROUP\" from informix.sysusers where usertype = 'G'"; 						
			
			VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.DB2UDB).TraceError, sql);
			VsaiDB2Trace.FncData (240, 1, sql);

			return base.GetSQLCommand(sql);
		}
	}
	
}
