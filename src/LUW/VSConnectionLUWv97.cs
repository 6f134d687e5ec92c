/*
 * Builds on VSConnectionLUWv95: each override calls that class first and then applies the 9.7
 * changes on top. Initialization replaces the procedure provider and DataConn set by the parent
 * and adds function and routine-privilege providers. DataConn now takes the version the server
 * reports instead of a fixed string.
 */
using System;
using common = IBM.Data.Tools.Provider.Common;
using extcommon = IBM.Data.Tools.Extension.Common;
using utilCommon = IBM.Data.Tools.Utilities.Common;

namespace IBM.Data.Tools.Provider.DB2.LUW
{
	public class VSConnectionLUWv97 : VSConnectionLUWv95
	{
		public VSConnectionLUWv97()
			: base()
		{
		}

		public override void InitializeConnection(common.VSProvider vsProvider, System.Data.Common.DbConnection dbConnection)
		{
			utilCommon.VSTrace.EnterIf(utilCommon.VSTrace.GetTraceSwitch(utilCommon.VSComponent.DataSourceDb2).TraceInfo);
            
            base.InitializeConnection(vsProvider, dbConnection);
			
            // The parent has just set ProcedureLUWv9 and a DataConn for "09.05"; these assignments
            // replace them.
            this.procFolderProvider = new ProcedureLUWv97(this);
			this.funcFolderProvider = new FunctionLUWv97(this);

			//Create DATACONN Object
		
			this.DataConn = new DataConnLUW(this, "DB2/NT", dbConnection.ServerVersion);
			this.privilegeRoutineObjectProvider = new PrivilegeRoutineLUW97(this);

            utilCommon.VSTrace.ExitIf(utilCommon.VSTrace.GetTraceSwitch(utilCommon.VSComponent.DataSourceDb2).TraceInfo);
        }
				
		public override void SignUpFeatureList()
		{
            utilCommon.VSTrace.EnterIf(utilCommon.VSTrace.GetTraceSwitch(utilCommon.VSComponent.DataSourceDb2).TraceInfo);
            base.SignUpFeatureList();
            // OwnerName is added after the parent's Deterministic and AccessPlan settings.
            this.ListOfFeatures.SetFeature(common.ProviderFeature.OwnerName, extcommon.SupportEnum.Supported);

            utilCommon.VSTrace.ExitIf(utilCommon.VSTrace.GetTraceSwitch(utilCommon.VSComponent.DataSourceDb2).TraceInfo);
        }

        protected override void InitializeFeatureList()
        {
            utilCommon.VSTrace.EnterIf(utilCommon.VSTrace.GetTraceSwitch(utilCommon.VSComponent.DataSourceDb2).TraceInfo);
            base.InitializeFeatureList();

            // The parent's InitializeFeatureList has already tried to add DECFLOAT, so this Add
            // may meet an existing entry; the empty catch keeps any resulting exception from
            // escaping.
            if (this.ListOfDataTypeFeatures != null)
            {
                try
                {
                    this.ListOfDataTypeFeatures.Add("DECFLOAT", extcommon.SupportEnum.Supported);
                }
                catch { }
            }

            utilCommon.VSTrace.ExitIf(utilCommon.VSTrace.GetTraceSwitch(utilCommon.VSComponent.DataSourceDb2).TraceInfo);
        }

		public override common.DebuggerCommandBuilder GetDebuggerCommandBuilder()
		{
			return new DB2UnifiedDebuggerCommandBuilder(this);
		}

		public override void CheckDebuggerSupport()
		{
		}

    }
}
