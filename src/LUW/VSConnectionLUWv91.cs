/*
 * Sets up a connection of the same shape as VSConnectionLUWv9. It differs only in the version
 * string "09.01" given to DataConnLUW and in having no AddConnection override, so the base one is
 * used unchanged; ProcedureLUWv9 still serves as the procedure folder provider.
 */
using System;
using ProviderDB2 = IBM.Data.Tools.Provider.DB2;
using common = IBM.Data.Tools.Provider.Common;
using extcommon = IBM.Data.Tools.Extension.Common;
using utilCommon = IBM.Data.Tools.Utilities.Common;

namespace IBM.Data.Tools.Provider.DB2.LUW
{
	public class VSConnectionLUWv91 : VSConnectionLUW
	{
		public VSConnectionLUWv91()
			: base()
		{
		}

		public override void InitializeConnection(common.VSProvider vsProvider, System.Data.Common.DbConnection dbConnection)
		{
			utilCommon.VSTrace.EnterIf(utilCommon.VSTrace.GetTraceSwitch(utilCommon.VSComponent.DataSourceDb2).TraceInfo);
            
            base.InitializeConnection(vsProvider, dbConnection);
			
            // This is set after base initialization, so it replaces any provider the base
            // assigned.
            this.procFolderProvider = new ProcedureLUWv9(this);

			//Create DATACONN Object
		
			this.DataConn = new DataConnLUW(this, "DB2/NT", "09.01");
            utilCommon.VSTrace.ExitIf(utilCommon.VSTrace.GetTraceSwitch(utilCommon.VSComponent.DataSourceDb2).TraceInfo);
        }
				
		public override void SignUpFeatureList()
		{
            utilCommon.VSTrace.EnterIf(utilCommon.VSTrace.GetTraceSwitch(utilCommon.VSComponent.DataSourceDb2).TraceInfo);
            
            base.SignUpFeatureList();

            // These are the same three feature settings as the 9.0 class, with PredicateText still
            // at Preview.
            this.ListOfFeatures.SetFeature(common.ProviderFeature.PredicateText, extcommon.SupportEnum.Preview);

            this.ListOfFeatures.SetFeature(common.ProviderFeature.Deterministic, extcommon.SupportEnum.Supported);

            this.ListOfFeatures.SetFeature(common.ProviderFeature.AccessPlan, extcommon.SupportEnum.Supported);

            utilCommon.VSTrace.ExitIf(utilCommon.VSTrace.GetTraceSwitch(utilCommon.VSComponent.DataSourceDb2).TraceInfo);
        }

		public override common.DebuggerCommandBuilder GetDebuggerCommandBuilder()
		{
			return new ProviderDB2.DB2UnifiedDebuggerCommandBuilder(this);
		}

		/// <summary>
		/// The body is empty, so no debugger check runs for this class.
		/// </summary>
		public override void CheckDebuggerSupport()
		{
		}
	}
}
