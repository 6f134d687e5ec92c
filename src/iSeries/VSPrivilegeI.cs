/*
 * Adds no members besides its constructor, which passes the connection to VSPrivilegeDB2, so all
 * behaviour is inherited.
 */
using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Provider.DB2;

namespace IBM.Data.Tools.Provider.DB2.iSeries 
{
    /// <summary>
    /// VSPrivilege for iSeries.
    /// </summary>
    public class VSPrivilegeI : VSPrivilegeDB2
    {
        public VSPrivilegeI(VSConnection vsConnection) : base(vsConnection){ }
    }
}
