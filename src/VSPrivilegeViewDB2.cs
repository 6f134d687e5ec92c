using IBM.Data.Tools.Provider.Common;

namespace IBM.Data.Tools.Provider.DB2
{
    /// <summary>
    /// Shared base for view privilege handling, extended by the LUW, iSeries, z/OS and Informix
    /// subclasses.
    /// </summary>
    public class VSPrivilegeViewDB2 : VSPrivilegeDB2
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="vsConnection">VSConnection that provides access to the database</param>
        public VSPrivilegeViewDB2(VSConnection vsConnection)
            : base(vsConnection)
        {
        }
    }
}
