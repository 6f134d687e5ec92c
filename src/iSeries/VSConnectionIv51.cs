using System.Data.Common;
using IBM.Data.Tools;
using IBM.Data.Tools.Extension.Common;
using IBM.Data.Tools.Utilities.Common;


namespace IBM.Data.Tools.Provider.DB2.iSeries
{
	/// <summary>
	/// Connection for 5.1 servers; it also turns on table compression support.
	/// </summary>
	public class VSConnectionIv51 : VSConnectionI
	{
		int major;
		int minor;
		public VSConnectionIv51()
		{

		}

		/// <summary> 
		/// When all basic object are connected, this function is called to give you a chance to customize the connection
		/// </summary>
		/// <param name="vsProvider">defines all the object providers that can be of value to you</param>
		/// <param name="dbConnection">defines the connection object which was used to connect the database</param>

		public override void InitializeConnection(Common.VSProvider vsProvider, System.Data.Common.DbConnection dbConnection)
		{
			VSTrace.EnterIf(VSTrace.GetTraceSwitch(VSComponent.VSCOMPONENTID1005).TraceInfo);

			// The base call must run first, since the data connection it sets is replaced below.
			base.InitializeConnection (vsProvider, dbConnection);

			//
			// For a 5.1 server, use the iSeries connection object of that release
			// 
			Utilities.Common.UIUtilities.getDBMajorMinorVersion(dbConnection.ServerVersion, out major, out minor);
			// The 5.1 data connection replaces the default one only when the server reports
			// exactly 5.1; any other release keeps whatever the base call set.
			if(major == 5 && minor == 1)
			{
				base.DataConn = new DataConnI(this, "AS", "05.01.0000");

			}
			VSTrace.ExitIf(VSTrace.GetTraceSwitch(VSComponent.VSCOMPONENTID1005).TraceInfo);
		}

		public override void SignUpFeatureList()
		{
			// Base features are registered first so that this setting is added to them and not
			// overwritten.
			base .SignUpFeatureList ();
			ListOfFeatures.SetFeature(Common.ProviderFeature.TABLE_COMPRESS, IBM.Data.Tools.Extension.Common.SupportEnum.Supported );
		}
	}
}
