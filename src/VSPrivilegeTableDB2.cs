using IBM.Data.Tools.Provider.Common;

namespace IBM.Data.Tools.Provider.DB2
{
    /// <summary>
    /// Shared base for table privilege handling; the LUW, iSeries and z/OS subclasses each
    /// override the privilege list, statement generation and catalog query.
    /// </summary>
    public class VSPrivilegeTableDB2 : VSPrivilegeDB2
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="vsConnection">VSConnection that provides access to the database</param>
        public VSPrivilegeTableDB2(VSConnection vsConnection)
            : base(vsConnection)
        {
        }

    }
}
