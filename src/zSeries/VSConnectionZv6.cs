/*
 * Sets up a zSeries connection for server level 06.00. It runs the shared zSeries setup and then
 * puts in that level's procedure, function, primary-key and unique-key providers.
 */
using IBM.Data.Tools.Extension.Common;
using IBM.Data.Tools.Provider.DB2;
using IBM.Data.Tools.Utilities.Common;

namespace IBM.Data.Tools.Provider.DB2.zSeries
{
	public class VSConnectionZv6 : VSConnectionZ
	{
        public VSConnectionZv6() : base() {}

        public override void InitializeConnection( Common.VSProvider vsProvider, System.Data.Common.DbConnection dbConnection )
        {
            VSTrace.EnterIf( VSTrace.GetTraceSwitch( VSComponent.DB2Conn ).TraceInfo );

            // The base setup runs first, so these assignments replace the providers it installed
            // and are not overwritten by it.
            base.InitializeConnection(vsProvider, dbConnection);
            procFolderProvider = new ProcedureZv6( this );
            funcFolderProvider = new FunctionZv6( this );
            primaryKeysObjectProvider = new PrimaryKeyZv6( this );
            uniqueKeysObjectProvider = new UniqueKeyZv6( this );
            this.DataConn = new DataConnZ(this, "DB2", "06.00");

            VSTrace.ExitIf( VSTrace.GetTraceSwitch( VSComponent.DB2Conn ).TraceInfo );
        }
	}
}
