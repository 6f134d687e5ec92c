/*
 * Sets up a connection to an iSeries 5.2 server by running the shared base setup and then giving
 * it a DataConnI for release 05.02.0000.
 */
using System.Data.Common;
using IBM.Data.Tools;
using IBM.Data.Tools.Utilities.Common;

namespace IBM.Data.Tools.Provider.DB2.iSeries
{
	public class VSConnectionIv52 : VSConnectionI
	{
		public VSConnectionIv52()
		{
		}

        public override void InitializeConnection(Common.VSProvider vsProvider, System.Data.Common.DbConnection dbConnection)
		{
			VSTrace.EnterIf(VSTrace.GetTraceSwitch(VSComponent.VSCOMPONENTID1005).TraceInfo);

			// Must run before the assignment below, so any DataConn the base setup leaves is
			// replaced by the 5.2 object.
			base.InitializeConnection (vsProvider, dbConnection);

			//
			// Use the iSeries connection object of the 5.2 release
			// 
			base.DataConn = new DataConnI(this, "AS", "05.02.0000");
			VSTrace.ExitIf(VSTrace.GetTraceSwitch(VSComponent.VSCOMPONENTID1005).TraceInfo);
		}
	}
}
