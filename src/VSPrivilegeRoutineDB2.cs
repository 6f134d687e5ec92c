using IBM.Data.Tools.Provider.Common;

namespace IBM.Data.Tools.Provider.DB2
{
    /// <summary>
    /// Shared base for routine privilege handling, extended by the z/OS subclass.
    /// </summary>
    public class VSPrivilegeRoutineDB2 : VSPrivilegeDB2
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="vsConnection">VSConnection that provides access to the database</param>
        public VSPrivilegeRoutineDB2(VSConnection vsConnection)
            : base(vsConnection)
        {
        }
    }
}
