/*
 * Sets up a zSeries connection for level 07.00. It keeps the providers from the base setup and
 * records only that level, and it marks the view and function check options as unsupported.
 */
using IBM.Data.Tools.Extension.Common;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Provider.DB2;
using IBM.Data.Tools.Utilities.Common;

namespace IBM.Data.Tools.Provider.DB2.zSeries
{
	public class VSConnectionZv7 : VSConnectionZ
	{
        public VSConnectionZv7() : base() {}

        public override void InitializeConnection( Common.VSProvider vsProvider, System.Data.Common.DbConnection dbConnection )
        {
            VSTrace.EnterIf( VSTrace.GetTraceSwitch( VSComponent.DB2Conn ).TraceInfo );

            base.InitializeConnection(vsProvider, dbConnection);
            this.DataConn = new DataConnZ(this, "DB2", "07.00");

            VSTrace.ExitIf( VSTrace.GetTraceSwitch( VSComponent.DB2Conn ).TraceInfo );
        }

		/// <summary>
		/// The base registration runs first, so the two settings below override any value it gave
		/// for these features.
		/// </summary>
		public override void SignUpFeatureList()
		{
			base.SignUpFeatureList();

            //	First of all, we need to explicitly tell the front end whether we support these features or not.
			ListOfFeatures.SetFeature( ProviderFeature.ViewWithCheckOption, SupportEnum.NotSupported);
			ListOfFeatures.SetFeature( ProviderFeature.FunctionWithCheckOption, SupportEnum.NotSupported);
		}
	}
}
