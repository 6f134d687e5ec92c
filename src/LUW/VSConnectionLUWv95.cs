/*
 * Sets up a connection with the "09.05" version string and ProcedureLUWv9, adds Deterministic and
 * AccessPlan support to the base features, and registers DECFLOAT as a supported data type.
 * VSConnectionLUWv97 derives from this class, so its InitializeConnection, SignUpFeatureList and
 * InitializeFeatureList run inside the later class's calls through base.
 */
using System;
using ProviderDB2 = IBM.Data.Tools.Provider.DB2;
using common = IBM.Data.Tools.Provider.Common;
using extcommon = IBM.Data.Tools.Extension.Common;
using utilCommon = IBM.Data.Tools.Utilities.Common;

namespace IBM.Data.Tools.Provider.DB2.LUW
{
	public class VSConnectionLUWv95 : VSConnectionLUW
	{
		public VSConnectionLUWv95()
			: base()
		{
		}

		public override void InitializeConnection(common.VSProvider vsProvider, System.Data.Common.DbConnection dbConnection)
		{
			utilCommon.VSTrace.EnterIf(utilCommon.VSTrace.GetTraceSwitch(utilCommon.VSComponent.DataSourceDb2).TraceInfo);
            
            base.InitializeConnection(vsProvider, dbConnection);
			
            this.procFolderProvider = new ProcedureLUWv9(this);

			//Create DATACONN Object
		
			this.DataConn = new DataConnLUW(this, "DB2/NT", "09.05");
            utilCommon.VSTrace.ExitIf(utilCommon.VSTrace.GetTraceSwitch(utilCommon.VSComponent.DataSourceDb2).TraceInfo);
        }
				
		public override void SignUpFeatureList()
		{
            utilCommon.VSTrace.EnterIf(utilCommon.VSTrace.GetTraceSwitch(utilCommon.VSComponent.DataSourceDb2).TraceInfo);
            
            base.SignUpFeatureList();

            // PredicateText is not set here, unlike in the 9.0 and 9.1 classes, so it keeps
            // whatever value the base list holds.
            this.ListOfFeatures.SetFeature(common.ProviderFeature.Deterministic, extcommon.SupportEnum.Supported);

            this.ListOfFeatures.SetFeature(common.ProviderFeature.AccessPlan, extcommon.SupportEnum.Supported);

            utilCommon.VSTrace.ExitIf(utilCommon.VSTrace.GetTraceSwitch(utilCommon.VSComponent.DataSourceDb2).TraceInfo);
        }
        
        protected override void InitializeFeatureList()
        {
            utilCommon.VSTrace.EnterIf(utilCommon.VSTrace.GetTraceSwitch(utilCommon.VSComponent.DataSourceDb2).TraceInfo);
            base.InitializeFeatureList();

            // A null type list is skipped rather than created, and DECFLOAT is then not
            // registered.
            if (this.ListOfDataTypeFeatures != null)
            {
                try
                {
		            // Any exception from Add is swallowed, so a failed registration does not stop
		            // the method and the exit trace still runs.
		            this.ListOfDataTypeFeatures.Add("DECFLOAT", extcommon.SupportEnum.Supported);
                }
                catch {}
            }
            utilCommon.VSTrace.ExitIf(utilCommon.VSTrace.GetTraceSwitch(utilCommon.VSComponent.DataSourceDb2).TraceInfo);
        }

		public override common.DebuggerCommandBuilder GetDebuggerCommandBuilder()
		{
			return new ProviderDB2.DB2UnifiedDebuggerCommandBuilder(this);
		}

		public override void CheckDebuggerSupport()
		{
		}
	}
}
