/*
 * Pairs a VSConnection with a new DB2ConnectionStringBuilder, storing both on the base class for
 * connection-string handling.
 */
using System;
using System.Data.Common;

using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.Provider.Common;

using IBM.Data.DB2;

namespace IBM.Data.Tools.Provider.DB2
{
    public class VSConnectionStringBuilderDB2 : VSConnectionStringBuilder
    {
        public VSConnectionStringBuilderDB2(VSConnection vsConn) : base(vsConn)
        {
            VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.DataEngineeringInt).TraceError,
                "ArgumentException: vsConn");
            DbConnectionStringBuilder dcsb = new DB2ConnectionStringBuilder();
            // The builder is stored through its DbConnectionStringBuilder base type.
            DbConnectionStringBuilderInst = dcsb;
            VsConnectionInst = vsConn;
        }
    }
}
