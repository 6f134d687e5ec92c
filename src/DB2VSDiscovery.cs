/*
 * Subclasses VSDiscovery with a constructor that only passes the given VSProvider to the base
 * class.
 */
using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.Provider.Common;

namespace IBM.Data.Tools.Provider.DB2
{
    public class DB2VSDiscovery : VSDiscovery
    {
        public DB2VSDiscovery(VSProvider vsProvider)
            : base(vsProvider) { }
    }
}
