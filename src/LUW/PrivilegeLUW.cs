/*
 * Supplies the Db2 for LUW privilege class, which adds only a constructor passing the connection
 * to VSPrivilegeDB2.
 */
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.Utilities.Common;

namespace IBM.Data.Tools.Provider.DB2.LUW
{
    public class PrivilegeLUW : VSPrivilegeDB2
    {
        public PrivilegeLUW(VSConnection vsConnection) : base(vsConnection)
        {
        }
    }    
}
