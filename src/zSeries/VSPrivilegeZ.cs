/*
 * Declares a subclass of VSPrivilegeDB2 whose only member, a constructor, passes the VSConnection
 * unchanged to the base constructor, so all behaviour is inherited.
 */
using Microsoft.VisualStudio.Data;
using IBM.Data.Tools.Extension.Common;
using IBM.Data.Tools.Provider.Common;

namespace IBM.Data.Tools.Provider.DB2.zSeries
{
    public class VSPrivilegeZ : VSPrivilegeDB2
    {
        // Constructors
        public VSPrivilegeZ(IBM.Data.Tools.Provider.Common.VSConnection vsConnection) : base(vsConnection)
        {
        }	
    }
}
