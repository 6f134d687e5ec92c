/*
 * Defines connection classes for iSeries releases 6.1 and 7.1, each built on its parent.
 * InitializeConnection runs the parent setup first, then installs a DataConnI marked "AS" with its
 * release string, a ProcedureIv54 procedure provider and a SchemaI61 schema provider. The feature
 * lists build on one another: 6.1 adds DECFLOAT to the inherited list, and 7.1 runs the 6.1 list
 * and then adds XML. SignUpFeatureList only adds tracing around the base call.
 */
using System.Data.Common;
using IBM.Data.Tools.DataType.Common;
using IBM.Data.Tools.db2vcmui;
using IBM.Data.Tools.db2vcmui.nongui.utilities;
using IBM.Data.Tools.Extension.Common;
using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.Provider.DB2;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.db2vcxml;

namespace IBM.Data.Tools.Provider.DB2.iSeries
{
	public class VSConnectionIv61 : VSConnectionIv54
	{
		public VSConnectionIv61()
			: base()
		{	
		}

		public override void InitializeConnection(VSProvider vsProvider, System.Data.Common.DbConnection dbConnection)
		{
			VSTrace.EnterIf(VSTrace.GetTraceSwitch(VSComponent.Connection).TraceInfo);

			// The assignments after the base call run last, so whatever the base set up, these are
			// the objects this level keeps.
			base.InitializeConnection(vsProvider, dbConnection);
			DataConn = new DataConnI(this, "AS", "06.01.0000");
			procFolderProvider = new ProcedureIv54(this);
			schemaObjectProvider = new SchemaI61(this);

			VSTrace.ExitIf(VSTrace.GetTraceSwitch(VSComponent.Connection).TraceInfo);
		}

		public override void SignUpFeatureList()
		{
			VSTrace.EnterIf(VSTrace.GetTraceSwitch(VSComponent.Connection).TraceInfo);
			
			base.SignUpFeatureList();
			
			VSTrace.ExitIf(VSTrace.GetTraceSwitch(VSComponent.Connection).TraceInfo);
		}


		protected override void InitializeFeatureList()
		{
			VSTrace.EnterIf(VSTrace.GetTraceSwitch(VSComponent.Connection).TraceInfo);

			// The base features are loaded first, and DECFLOAT is then added with
			// SupportEnum.Both.
			base.InitializeFeatureList();
			//Tweak the feature list
			ListOfDataTypeFeatures.Add(VSDataType.SQL_TYPE_DECFLOAT, SupportEnum.Both);

			VSTrace.ExitIf(VSTrace.GetTraceSwitch(VSComponent.Connection).TraceInfo);
		}
	}

	public class VSConnectionIv71 : VSConnectionIv61
	{
		public VSConnectionIv71()
			: base()
		{	
		}

		public override void InitializeConnection(VSProvider vsProvider, System.Data.Common.DbConnection dbConnection)
		{
			VSTrace.EnterIf(VSTrace.GetTraceSwitch(VSComponent.Connection).TraceInfo);

			// This runs the whole 6.1 setup, whose DataConn and providers are then replaced by
			// 07.01.0000 ones.
			base.InitializeConnection(vsProvider, dbConnection);
			DataConn = new DataConnI(this, "AS", "07.01.0000");
			procFolderProvider = new ProcedureIv54(this);
			schemaObjectProvider = new SchemaI61(this);
 
			VSTrace.ExitIf(VSTrace.GetTraceSwitch(VSComponent.Connection).TraceInfo);
		}

		public override void SignUpFeatureList()
		{
			VSTrace.EnterIf(VSTrace.GetTraceSwitch(VSComponent.Connection).TraceInfo);
			
			base.SignUpFeatureList();
			
			VSTrace.ExitIf(VSTrace.GetTraceSwitch(VSComponent.Connection).TraceInfo);
		}


		protected override void InitializeFeatureList()
		{
			VSTrace.EnterIf(VSTrace.GetTraceSwitch(VSComponent.Connection).TraceInfo);

			// This runs the 6.1 list, which already includes DECFLOAT.
			base.InitializeFeatureList();
			//Tweak the feature list
			try
			{
				// Any exception from Add is swallowed, so the list is left as it was and
				// initialization goes on.
				ListOfDataTypeFeatures.Add(VSDataType.SQL_TYPE_XML, SupportEnum.Both);
			}
			catch
			{
			}

			VSTrace.ExitIf(VSTrace.GetTraceSwitch(VSComponent.Connection).TraceInfo);
		}
	}
}
