/*
 * Adapts the DB2 unified debugger command builder for zSeries so that it returns no
 * run-session-manager command; everything else comes from the base builder.
 */
using Microsoft.Win32; 
using Microsoft.VisualStudio;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Utilities.Common;
 

namespace IBM.Data.Tools.Provider.DB2.zSeries
{
    public class Zv8UnifiedDebuggerCommandBuilder: DB2UnifiedDebuggerCommandBuilder
    {
        public Zv8UnifiedDebuggerCommandBuilder(VSConnectionDB2 connection ):base(connection)
		{
		}

       
        public override VSCommand GetRunSessionManagerCommand()
        {
            return null;
        }
  
    }
}
