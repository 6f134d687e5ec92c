/*
 * Configures a connection for one DB2 LUW server level. After the base setup it installs
 * ProcedureLUWv9 as the procedure folder provider and a DataConnLUW built from the fixed strings
 * "DB2/NT" and "09.00", then marks three provider features on top of the base list. AddConnection
 * wraps the base registration, then loads the schema, tablespace and privilege-group readers,
 * turning any failure or empty result into a VSConnectionException. Debugger commands come from a
 * new DB2UnifiedDebuggerCommandBuilder on each call.
 */
using System;
using ProviderDB2 = IBM.Data.Tools.Provider.DB2;
using common = IBM.Data.Tools.Provider.Common;
using extcommon = IBM.Data.Tools.Extension.Common;
using utilCommon = IBM.Data.Tools.Utilities.Common;

namespace IBM.Data.Tools.Provider.DB2.LUW
{
	public class VSConnectionLUWv9 : VSConnectionLUW
	{
		public VSConnectionLUWv9()
			: base()
		{
		}

		public override void InitializeConnection(common.VSProvider vsProvider, System.Data.Common.DbConnection dbConnection)
		{
			utilCommon.VSTrace.EnterIf(utilCommon.VSTrace.GetTraceSwitch(utilCommon.VSComponent.DataSourceDb2).TraceInfo);
            
            base.InitializeConnection(vsProvider, dbConnection);
			
            // Both assignments come after the base call, so they are the values left in place even
            // if base initialization set these members.
            this.procFolderProvider = new ProcedureLUWv9(this);

			//Create DATACONN Object
		
			this.DataConn = new DataConnLUW(this, "DB2/NT", "09.00");
            utilCommon.VSTrace.ExitIf(utilCommon.VSTrace.GetTraceSwitch(utilCommon.VSComponent.DataSourceDb2).TraceInfo);
        }
				
		public override void SignUpFeatureList()
		{
            utilCommon.VSTrace.EnterIf(utilCommon.VSTrace.GetTraceSwitch(utilCommon.VSComponent.DataSourceDb2).TraceInfo);
            
            base.SignUpFeatureList();

            // PredicateText is marked Preview, not Supported.
            this.ListOfFeatures.SetFeature(common.ProviderFeature.PredicateText, extcommon.SupportEnum.Preview);

            this.ListOfFeatures.SetFeature(common.ProviderFeature.Deterministic, extcommon.SupportEnum.Supported);

            this.ListOfFeatures.SetFeature(common.ProviderFeature.AccessPlan, extcommon.SupportEnum.Supported);
            
            utilCommon.VSTrace.ExitIf(utilCommon.VSTrace.GetTraceSwitch(utilCommon.VSComponent.DataSourceDb2).TraceInfo);
        }

        public override string AddConnection(common.FilterInfo filterInfo)
        {
            if (filterInfo == null)
                throw new ArgumentException("AddConnection");

            string connectionString;
            try
            {
                connectionString = base.AddConnection(filterInfo); 

                // These three loads run only after base.AddConnection succeeds; an exception from
                // any of them is wrapped below, with the original kept as the inner exception.
                this.SchemaObjectProvider.GetDataReaderDbObject();
                this.TablespaceObjectProvider.GetDataReaderDbObject();
                this.PrivilegeGroupObjectProvider.GetDataReaderDbObject();
            }
            catch (Exception e)
            {
                throw new common.VSConnectionException("Could not add connection to VSCache", e);
            }
            // This check sits outside the try, so its exception is not wrapped a second time by
            // the catch above.
            if (connectionString == null || connectionString.Length == 0)
                throw new common.VSConnectionException("Could not add connection to VSCache");
            return connectionString;
        }

		public override common.DebuggerCommandBuilder GetDebuggerCommandBuilder()
		{
			return new ProviderDB2.DB2UnifiedDebuggerCommandBuilder(this);
		}

		/// <summary>
		/// The body is empty, so calling it performs no check and throws nothing.
		/// </summary>
		public override void CheckDebuggerSupport()
		{
          
		}
	}
}
