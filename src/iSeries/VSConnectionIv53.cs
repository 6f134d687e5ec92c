/*
 * Sets up a connection for one specific iSeries server level. It runs the base initialization
 * first and then replaces its DataConn with a DataConnI built from this connection and the fixed
 * "AS" and "05.03.0000" values. Each call is wrapped in enter and exit traces.
 */
using System.Data.Common;

using IBM.Data.Tools.Provider;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Provider.DB2;
using IBM.Data.Tools.DataType.Common;
using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.Property;
using IBM.Data.Tools.Utilities.Common;

namespace IBM.Data.Tools.Provider.DB2.iSeries 
{
    public class VSConnectionIv53 : VSConnectionI
    {
        public VSConnectionIv53()
        { }

        public override void InitializeConnection(VSProvider vsProvider, DbConnection dbConnection)
        {
            VSTrace.EnterIf(VSTrace.GetTraceSwitch(VSComponent.IBMDB2Connect).TraceInfo);

            base.InitializeConnection(vsProvider, dbConnection);
            // This must follow the base call, or the base initialization would overwrite the
            // DataConn assigned here.
            base.DataConn = new DataConnI(this, "AS", "05.03.0000");

            VSTrace.ExitIf(VSTrace.GetTraceSwitch(VSComponent.IBMDB2Connect).TraceInfo);
        }
    }
}
